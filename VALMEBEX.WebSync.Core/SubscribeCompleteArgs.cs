namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Output arguments for Client.Subscribe operations when they complete.
    /// </summary>
    public class SubscribeCompleteArgs : ClientCompleteArgs
    {
        /// <summary>
        /// Gets a value indicating if this is a resubscribe event.
        /// </summary>
        public bool IsResubscribe { get; internal set; }
    }
}
