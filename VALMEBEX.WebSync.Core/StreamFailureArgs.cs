namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Output arguments for asynchronous failures that occur to long poll requests.
    /// </summary>
    public class StreamFailureArgs : ClientFailureArgs
    {
        /// <summary>
        /// Gets a value indicating if the client will automatically reconnect after this failure.
        /// </summary>
        public bool WillReconnect { get; internal set; }
    }
}
