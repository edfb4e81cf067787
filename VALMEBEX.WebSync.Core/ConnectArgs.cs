using System.ComponentModel;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Input arguments for Client.Connect.
    /// </summary>
    public class ConnectArgs : ClientInputArgs<ConnectCompleteArgs, ConnectFailureArgs, ConnectSuccessArgs>
    {
        /// <summary>
        /// Gets or sets the <see cref="ClientInputArgs{TComplete, TFailure, TSuccess}.OnComplete"/> method.
        /// </summary>
        public override SingleCallback<ConnectCompleteArgs> OnComplete { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ClientInputArgs{TComplete, TFailure, TSuccess}.OnFailure"/> method.
        /// </summary>
        public override SingleCallback<ConnectFailureArgs> OnFailure { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ClientInputArgs{TComplete, TFailure, TSuccess}.OnSuccess"/> method.
        /// </summary>
        public override SingleCallback<ConnectSuccessArgs> OnSuccess { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Client.OnStreamFailure"/> method.
        /// </summary>
        public SingleCallback<StreamFailureArgs> OnStreamFailure { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Client.OnUnhandledReceive"/> method. This method is invoked when
        /// messages arrive for which there are no explicit channel bindings or callbacks.
        /// </summary>
        public SingleCallback<ReceiveArgs> OnUnhandledReceive { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the client will automatically reconnect after a
        /// disconnection due to all long polls being closed for the append timeout, or a connection timeout
        /// due to an undesirable network state. Use this feature to ensure clients are connected at all
        /// times.
        /// </summary>
        /// <value><c>true</c> if reconnecting should be attempted; otherwise, <c>false</c>.</value>
        [DefaultValue(false)]
        public bool StayConnected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the client will automatically reconnect after a
        /// stream timeout.
        /// </summary>
        /// <value><c>true</c> if reconnecting should be attempted; otherwise, <c>false</c>.</value>
        [DefaultValue(false)]
        [Category("Behavior")]
        public bool RepeatOnStreamFailures { get; set; }

        /// <summary>
        /// Gets a value indicating if this is a reconnect event.
        /// </summary>
        [Browsable(false)]
        internal bool Reconnect { get; set; }
    }
}
