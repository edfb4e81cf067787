namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Client arguments for subscribe events before client actions.
    /// </summary>
    public class BeforeSubscribeArgs : GenericClientBeforeEventArgs<SubscribeArgs>
    {
    }
}
