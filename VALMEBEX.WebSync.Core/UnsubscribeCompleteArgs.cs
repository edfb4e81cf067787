namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Output arguments for Client.Unsubscribe operations when they complete.
    /// </summary>
    public class UnsubscribeCompleteArgs : ClientCompleteArgs
    {
    }
}
