using System;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Base arguments for callback events.
    /// </summary>
    public class ProxyOutputArgs : EventArgs
    {
        /// <summary>
        /// Gets the HttpContext.
        /// </summary>
        public System.Web.HttpContext HttpContext { get; set; }

        /// <summary>
        /// Gets the domain key.
        /// </summary>
        public string DomainKey { get; set; }
    }
}
