namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Output arguments for Client.Subscribe operations when they have failed.
    /// </summary>
    public class SubscribeFailureArgs : ClientFailureArgs
    {
        /// <summary>
        /// Gets a value indicating if this is a resubscribe event.
        /// </summary>
        public bool IsResubscribe { get; internal set; }
    }
}
