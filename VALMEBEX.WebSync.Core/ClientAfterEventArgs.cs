using System;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Client arguments for events after client actions.
    /// </summary>
    public class ClientAfterEventArgs : ClientEventArgs
    {
        /// <summary>
        /// Gets the response from the message.
        /// </summary>
        public Message Response { get; internal set; }

        /// <summary>
        /// Gets the latency in milliseconds of the last WebSync transfer.
        /// </summary>
        public int Latency { get; internal set; }

        /// <summary>
        /// Gets an exception which allows client processing.
        /// </summary>
        public Exception Exception { get; internal set; }
    }
}
