namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// A generic single parameter event handler.
    /// </summary>
    /// <typeparam name="T">The type of the event handler parameter.</typeparam>
    /// <param name="args">The single parameter.</param>
    public delegate void SingleCallback<T>(T args);
}
