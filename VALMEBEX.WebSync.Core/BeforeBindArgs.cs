namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Client arguments for bind events before client actions.
    /// </summary>
    public class BeforeBindArgs : GenericClientBeforeEventArgs<BindArgs>
    {
    }
}
