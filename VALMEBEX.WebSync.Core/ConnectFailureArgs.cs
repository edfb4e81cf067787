namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Output arguments for Client.Connect operations when they have failed.
    /// </summary>
    public class ConnectFailureArgs : ClientFailureArgs
    {
        /// <summary>
        /// Gets (or sets in the OnStreamFailure event handler) a value indicating if the
        /// client will automatically reconnect. Defaults to <see cref="P:ConnectArgs.StayConnected"/>
        /// or <see cref="P:ConnectArgs.RepeatOnStreamFailures"/>.
        /// </summary>
        public bool Reconnect { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if this is a reconnect event.
        /// </summary>
        public bool IsReconnect { get; internal set; }
    }
}
