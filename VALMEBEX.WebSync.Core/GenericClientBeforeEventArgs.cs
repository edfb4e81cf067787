namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Client event args with typed method arguments.
    /// </summary>
    public class GenericClientBeforeEventArgs<T> : ClientBeforeEventArgs
    {
        /// <summary>
        /// Gets the arguments being used for the current method call.
        /// </summary>
        public T MethodArgs { get; internal set; }
    }
}
