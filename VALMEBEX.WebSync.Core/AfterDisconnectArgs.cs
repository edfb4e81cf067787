namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Client arguments for disconnect events after client actions.
    /// </summary>
    public class AfterDisconnectArgs : GenericClientAfterEventArgs<DisconnectArgs>
    {
    }
}
