namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Input arguments for Client.Disconnect.
    /// </summary>
    public class DisconnectArgs : ClientInputArgs<DisconnectCompleteArgs, DisconnectFailureArgs, DisconnectSuccessArgs>
    {
        /// <summary>
        /// Gets or sets the <see cref="ClientInputArgs{TComplete, TFailure, TSuccess}.OnComplete"/> method.
        /// </summary>
        public override SingleCallback<DisconnectCompleteArgs> OnComplete { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ClientInputArgs{TComplete, TFailure, TSuccess}.OnFailure"/> method.
        /// </summary>
        public override SingleCallback<DisconnectFailureArgs> OnFailure { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ClientInputArgs{TComplete, TFailure, TSuccess}.OnSuccess"/> method.
        /// </summary>
        public override SingleCallback<DisconnectSuccessArgs> OnSuccess { get; set; }
    }
}
