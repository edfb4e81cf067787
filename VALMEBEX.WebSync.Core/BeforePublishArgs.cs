namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Client arguments for publish events before client actions.
    /// </summary>
    public class BeforePublishArgs : GenericClientBeforeEventArgs<PublishArgs>
    {
    }
}
