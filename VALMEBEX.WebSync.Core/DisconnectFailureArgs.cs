namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Output arguments for Client.Disconnect operations when they have failed.
    /// </summary>
    public class DisconnectFailureArgs : ClientFailureArgs
    {
    }
}
