namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Client arguments for unsubscribe events before client actions.
    /// </summary>
    public class BeforeUnsubscribeArgs : GenericClientBeforeEventArgs<UnsubscribeArgs>
    {
    }
}
