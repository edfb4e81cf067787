namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Base arguments for Publisher operations.
    /// </summary>
    public abstract class PublisherInputArgs<TComplete, TException>
    {
        /// <summary>
        /// Gets or sets a value indicating whether the client should execute the operation
        /// synchronously.
        /// </summary>
        public bool? Synchronous { get; set; }

        /// <summary>
        /// Gets or sets the callback that is invoked when the client finishes executing this action.
        /// </summary>
        public abstract SingleCallback<TComplete> OnComplete { get; set; }

        /// <summary>
        /// Gets or sets the callback that is invoked when the server rejected this action for any
        /// reason.
        /// </summary>
        public abstract SingleCallback<TException> OnException { get; set; }
    }
}
