using System.ComponentModel;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Base parameters common to transfer methods.
    /// </summary>
    public class ClientArgs : BaseClientArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClientArgs"/> class.
        /// </summary>
        public ClientArgs() : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientArgs"/> class.
        /// </summary>
        /// <param name="requestUrl">The URL of the WebSync server.</param>
        public ClientArgs(string requestUrl)
        {
            // Every instance starts with the default domain key, so a caller that never sets
            // DomainKey still has one to send.
            DomainKey = Constants.DefaultDomainKey;
            // May be null, which is what the parameterless constructor passes.
            RequestUrl = requestUrl;
        }

        /// <summary>
        /// Gets or sets the domain key for the domain of the client.
        /// </summary>
        [Category("Security")]
        public string DomainKey { get; set; }

        /// <summary>
        /// Gets or sets the URL of the WebSync service that will be used for streaming messages. If left
        /// empty, the URL specified in will be used.
        /// </summary>
        [Category("URLs")]
        public string StreamRequestUrl { get; set; }

        /// <summary>
        /// Gets or sets the request/response timeout for the long poll requests, in milliseconds.
        /// </summary>
        [Category("Timeouts")]
        public int StreamRequestTimeout { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the client should ignore the Bayeux Advice.Interval
        /// property for message sending modes. The timeout value specified in the
        /// <see cref="BaseClientArgs.RequestTimeout"/> property will always be used.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(false)]
        public bool IgnoreBayeuxIntervalAdvice { get; set; }

        /// <summary>
        /// Gets or sets a token that you may use to perform server-side validation of a client. You should
        /// decrypt and validate the token on your server before you call any of the Proxy methods.
        /// </summary>
        [Category("Security")]
        public string Token { get; set; }

        /// <summary>
        /// Gets or sets the transfer method through which to send streaming requests over HTTP/S.
        /// </summary>
        public HttpTransfer StreamHttpTransfer { get; set; }

        /// <summary>
        /// Fixed value this argument type reports through the base class's Source member. It is the
        /// same for every instance and cannot be changed by callers.
        /// </summary>
        internal override string Source { get { return "csc"; } }
    }
}
