namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Client arguments for disconnect events before client actions.
    /// </summary>
    public class BeforeDisconnectArgs : GenericClientBeforeEventArgs<DisconnectArgs>
    {
    }
}
