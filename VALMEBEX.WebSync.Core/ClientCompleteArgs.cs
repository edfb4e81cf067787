namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Base methods for ClientComplete output objects.
    /// </summary>
    public abstract class ClientCompleteArgs : ClientOutputArgs
    {
    }
}
