namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Output arguments for Client.Connect operations when they complete.
    /// </summary>
    public class ConnectCompleteArgs : ClientCompleteArgs
    {
        /// <summary>
        /// Gets or sets a value indicating if this is a reconnect event.
        /// </summary>
        public bool IsReconnect { get; internal set; }
    }
}
