namespace Tools.Service.Contract.KeySync.Enums
{
    /// <summary>
    /// Error status of a key sync call; None is success.
    /// </summary>
    public enum KeySyncErrorStatus
    {
        None = 0
    }
}
