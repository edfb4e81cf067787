using System.Net;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Arguments for the request created event.
    /// </summary>
    public class RequestCreatedArgs
    {
        /// <summary>
        /// Gets the object invoking the callback.
        /// </summary>
        public object Sender { get; internal set; }

        /// <summary>
        /// Gets the HTTP request object.
        /// </summary>
        public HttpWebRequest Request { get; internal set; }
    }
}
