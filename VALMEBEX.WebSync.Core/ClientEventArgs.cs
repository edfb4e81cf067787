using System;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Base arguments for client events.
    /// </summary>
    public abstract class ClientEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether to cancel execution of the event.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Gets or sets the client.
        /// </summary>
        public Client Client { get; set; }
    }
}
