namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Base methods for PublisherComplete output objects.
    /// </summary>
    public abstract class PublisherCompleteArgs : PublisherOutputArgs
    {
    }
}
