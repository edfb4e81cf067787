namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Output arguments for Client.Connect operations when they have succeeded.
    /// </summary>
    public class ConnectSuccessArgs : ClientSuccessArgs
    {
        /// <summary>
        /// Gets a value indicating if this is a reconnect event.
        /// </summary>
        public bool IsReconnect { get; internal set; }
    }
}
