namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Output arguments for Client.Bind operations when they complete.
    /// </summary>
    public class BindCompleteArgs : ClientCompleteArgs
    {
        /// <summary>
        /// Gets a value indicating if this is a rebind event.
        /// </summary>
        public bool IsRebind { get; internal set; }
    }
}
