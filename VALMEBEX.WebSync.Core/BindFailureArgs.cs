namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Output arguments for Client.Bind operations when they have failed.
    /// </summary>
    public class BindFailureArgs : ClientFailureArgs
    {
        /// <summary>
        /// Gets a value indicating if this is a rebind event.
        /// </summary>
        public bool IsRebind { get; internal set; }
    }
}
