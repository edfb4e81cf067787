namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Base parameters common to transfer methods.
    /// </summary>
    public abstract class BaseClientArgs
    {
        /// <summary>
        /// Because this member is internal and abstract, only types in this assembly can derive
        /// concretely from BaseClientArgs.
        /// </summary>
        internal abstract string Source { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseClientArgs"/> class.
        /// </summary>
        protected BaseClientArgs()
        {
            // Retries starts at 3, so a transport failure is retried unless the caller lowers it.
            // Every other property keeps its type default, so RequestTimeout is 0 and Synchronous
            // is null until set.
            Retries = 3;
        }

        /// <summary>
        /// Gets or sets the URL of the WebSync server.
        /// </summary>
        public string RequestUrl { get; set; }

        /// <summary>
        /// Gets or sets the request/response timeout, in milliseconds.
        /// </summary>
        public int RequestTimeout { get; set; }

        /// <summary>
        /// Gets or sets an alternate domain name for the client. This allows the server
        /// to identify clients that have the same source IP address. This name is only
        /// for identification and is not necessarily a domain name.
        /// </summary>
        public string DomainName { get; set; }

        /// <summary>
        /// Gets or sets the number of retries that will be attempted for a method in the
        /// event of a transport failure (such as network failure).
        /// </summary>
        public int Retries { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the client should execute the operation
        /// synchronously.
        /// </summary>
        public bool? Synchronous { get; set; }

        /// <summary>
        /// Gets or sets the callback that is invoked just before a request is sent to the
        /// server. The callback is provided a reference to the request so that the
        /// HttpWebRequest settings may be inspected or otherwise modified.
        /// </summary>
        public SingleCallback<RequestCreatedArgs> OnRequestCreated { get; set; }

        /// <summary>
        /// Gets or sets the transfer method through which to send requests over HTTP/S.
        /// </summary>
        public HttpTransfer HttpTransfer { get; set; }
    }
}
