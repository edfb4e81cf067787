using System.Net;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Arguments for events after the proxy invocation has sent messages to the WebSync server.
    /// </summary>
    public class ProxyArgs : ProxyOutputArgs
    {
        /// <summary>
        /// Gets or sets the server request.
        /// </summary>
        /// <value>The server request.</value>
        public HttpWebRequest ServerRequest { get; set; }
    }
}
