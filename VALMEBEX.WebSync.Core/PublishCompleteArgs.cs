namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Output arguments for Client.Publish operations when they complete.
    /// </summary>
    public class PublishCompleteArgs : ClientCompleteArgs
    {
    }
}
