namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Client arguments for connect events before client actions.
    /// </summary>
    public class BeforeConnectArgs : GenericClientBeforeEventArgs<ConnectArgs>
    {
    }
}
