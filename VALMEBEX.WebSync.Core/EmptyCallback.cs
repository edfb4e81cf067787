namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// A generic empty callback handler.
    /// </summary>
    public delegate void EmptyCallback();
}
