namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Output arguments for Client.Unsubscribe operations when they have failed.
    /// </summary>
    public class UnsubscribeFailureArgs : ClientFailureArgs
    {
    }
}
