namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Output arguments for Client.Publish operations when they have failed.
    /// </summary>
    public class PublishFailureArgs : ClientFailureArgs
    {
    }
}
