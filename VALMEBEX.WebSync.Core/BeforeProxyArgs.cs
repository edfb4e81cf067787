namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Arguments for events before the proxy invocation is begun.
    /// </summary>
    public class BeforeProxyArgs : ProxyOutputArgs
    {
        /// <summary>
        /// Gets the messages.
        /// </summary>
        public Message[] Messages { get; set; }
    }
}
