namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Base arguments for publisher events before client actions.
    /// </summary>
    public abstract class PublisherBeforeEventArgs : PublisherEventArgs
    {
    }
}
