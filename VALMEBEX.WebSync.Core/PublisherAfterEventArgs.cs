using System;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Base arguments for publisher events after client actions.
    /// </summary>
    public abstract class PublisherAfterEventArgs : PublisherEventArgs
    {
        /// <summary>
        /// Gets or sets the response from the message.
        /// </summary>
        public Publication[] Response { get; set; }

        /// <summary>
        /// Gets or sets the latency in milliseconds of the last WebSync transfer.
        /// </summary>
        public int Latency { get; set; }

        /// <summary>
        /// Gets or sets an exception which allows client processing.
        /// </summary>
        public Exception Exception { get; set; }
    }
}
