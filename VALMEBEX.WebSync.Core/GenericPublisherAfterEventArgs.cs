namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Generic arguments for publisher events after client actions.
    /// </summary>
    /// <typeparam name="T">The type of original arguments.</typeparam>
    public abstract class GenericPublisherAfterEventArgs<T> : PublisherAfterEventArgs
    {
        /// <summary>
        /// Gets or sets the original arguments being used for the current method call.
        /// </summary>
        public T OriginalArgs { get; set; }
    }
}
