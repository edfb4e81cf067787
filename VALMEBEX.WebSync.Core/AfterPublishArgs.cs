namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Client arguments for publish events after client actions.
    /// </summary>
    public class AfterPublishArgs : GenericClientAfterEventArgs<PublishArgs>
    {
    }
}
