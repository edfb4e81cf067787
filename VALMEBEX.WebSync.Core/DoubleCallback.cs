namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// A generic two parameter event handler.
    /// </summary>
    /// <typeparam name="TSource">The type of the event sender.</typeparam>
    /// <typeparam name="TArgs">The type of the event arguments.</typeparam>
    /// <param name="source">The event sender.</param>
    /// <param name="args">The event arguments.</param>
    public delegate void DoubleCallback<TSource, TArgs>(TSource source, TArgs args);
}
