namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Client arguments for bind events after client actions.
    /// </summary>
    public class AfterBindArgs : GenericClientAfterEventArgs<BindArgs>
    {
    }
}
