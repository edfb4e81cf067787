namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Client arguments for unsubscribe events after client actions.
    /// </summary>
    public class AfterUnsubscribeArgs : GenericClientAfterEventArgs<UnsubscribeArgs>
    {
    }
}
