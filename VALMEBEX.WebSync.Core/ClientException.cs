using System;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Base exception class.
    /// </summary>
    public class ClientException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClientException"/> class.
        /// </summary>
        /// <param name="message">The message to set in the <see cref="P:ClientException.Message"/> property.</param>
        public ClientException(string message)
            : base(message)
        {
        }
    }
}
