namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Client arguments for unbind events after client actions.
    /// </summary>
    public class AfterUnbindArgs : GenericClientAfterEventArgs<UnbindArgs>
    {
    }
}
