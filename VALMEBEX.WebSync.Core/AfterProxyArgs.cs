namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Arguments for events after the proxy invocation has completed.
    /// </summary>
    public class AfterProxyArgs : ProxyOutputArgs
    {
        /// <summary>
        /// Gets the messages.
        /// </summary>
        public Message[] Messages { get; set; }
    }
}
