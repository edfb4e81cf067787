using System.ComponentModel;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Base arguments for Client operations.
    /// </summary>
    public abstract class ClientInputArgs<TComplete, TFailure, TSuccess> : Extensible
        where TComplete : ClientCompleteArgs
        where TFailure : ClientFailureArgs
        where TSuccess : ClientSuccessArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether the client should execute the operation
        /// synchronously.
        /// </summary>
        public bool? Synchronous { get; set; }

        /// <summary>
        /// Gets or sets the URL of the WebSync proxy you would like to direct this call through.
        /// </summary>
        [Category("URLs")]
        public string ProxyUrl { get; set; }

        /// <summary>
        /// Gets or sets the callback that is invoked when the client finishes executing this action.
        /// </summary>
        public abstract SingleCallback<TComplete> OnComplete { get; set; }

        /// <summary>
        /// Gets or sets the callback that is invoked when the server rejected this action for any
        /// reason.
        /// </summary>
        public abstract SingleCallback<TFailure> OnFailure { get; set; }

        /// <summary>
        /// Gets or sets the callback that is invoked when the server successfully completes this action.
        /// </summary>
        public abstract SingleCallback<TSuccess> OnSuccess { get; set; }
    }
}
