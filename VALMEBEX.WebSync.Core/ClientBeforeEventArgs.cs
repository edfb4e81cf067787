namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Client arguments for events before client actions.
    /// </summary>
    public class ClientBeforeEventArgs : ClientEventArgs
    {
    }
}
