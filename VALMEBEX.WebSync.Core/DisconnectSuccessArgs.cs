namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Output arguments for Client.Disconnect operations when they have succeeded.
    /// </summary>
    public class DisconnectSuccessArgs : ClientSuccessArgs
    {
    }
}
