namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Client arguments for connect events after client actions.
    /// </summary>
    public class AfterConnectArgs : GenericClientAfterEventArgs<ConnectArgs>
    {
    }
}
