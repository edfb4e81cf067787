using System;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Arguments for receive callbacks.
    /// </summary>
    public class ReceiveContentArgs
    {
        /// <summary>
        /// Gets the read content.
        /// </summary>
        public string ReadContent { get; set; }

        /// <summary>
        /// Gets the latency in milliseconds of the last WebSync transfer.
        /// </summary>
        public int Latency { get; set; }

        /// <summary>
        /// Gets an exception which allows client processing.
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// State is carried as an opaque object that this type never reads. SendArgs is settable
        /// only inside this assembly, so callbacks cannot replace the original request arguments.
        /// </summary>
        public object State { get; set; }

        /// <summary>
        /// Gets or sets the original send arguments.
        /// </summary>
        /// <value>The send args.</value>
        public SendContentArgs SendArgs { get; internal set; }
    }
}
