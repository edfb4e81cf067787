namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Client arguments for unbind events before client actions.
    /// </summary>
    public class BeforeUnbindArgs : GenericClientBeforeEventArgs<UnbindArgs>
    {
    }
}
