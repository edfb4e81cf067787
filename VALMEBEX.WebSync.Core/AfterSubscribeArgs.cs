namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Client arguments for subscribe events after client actions.
    /// </summary>
    public class AfterSubscribeArgs : GenericClientAfterEventArgs<SubscribeArgs>
    {
    }
}
