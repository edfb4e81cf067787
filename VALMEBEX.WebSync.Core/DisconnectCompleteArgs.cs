namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Output arguments for Client.Disconnect operations when they complete.
    /// </summary>
    public class DisconnectCompleteArgs : ClientCompleteArgs
    {
    }
}
