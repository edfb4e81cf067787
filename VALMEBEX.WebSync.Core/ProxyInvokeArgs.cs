namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Arguments for proxy transfers.
    /// </summary>
    public class ProxyInvokeArgs
    {
        /// <summary>
        /// Gets or sets the callback that is invoked after the proxy invocation completes.
        /// </summary>
        public SingleCallback<AfterProxyArgs> OnAfterProxy { get; set; }

        /// <summary>
        /// Gets or sets the callback that is invoked before the request is sent to the WebSync
        /// server.
        /// </summary>
        public SingleCallback<BeforeProxyArgs> OnBeforeProxy { get; set; }

        /// <summary>
        /// Gets or sets the callback that is invoked after the messages are sent to the WebSync server.
        /// </summary>
        public SingleCallback<ProxyArgs> OnProxy { get; set; }

        /// <summary>
        /// Gets or sets the domain key this message is being coupled with.
        /// </summary>
        public string DomainKey { get; set; }

        /// <summary>
        /// Gets or sets the URL of the WebSync service that the messages will be sent to.
        /// </summary>
        public string RequestUrl { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether client exceptions are thrown.
        /// </summary>
        /// <value><c>true</c> if throw exceptions; otherwise, <c>false</c>.</value>
        public bool ThrowExceptions { get; set; }
    }
}
