namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Publisher arguments for publication events after client actions.
    /// </summary>
    public class AfterPublicationArgs : GenericPublisherAfterEventArgs<PublicationArgs>
    {
    }
}
