using System;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Base arguments for publisher events.
    /// </summary>
    public abstract class PublisherEventArgs : System.EventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether to cancel execution of the event.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Gets or sets the publisher.
        /// </summary>
        public Publisher Publisher { get; set; }
    }
}
