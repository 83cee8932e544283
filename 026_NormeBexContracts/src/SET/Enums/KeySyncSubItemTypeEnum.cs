namespace NormeBex.Contracts.SET.Enums
{
    /// <summary>
    /// Represents the type of the subdetail for the keys
    /// </summary>
    public enum KeySyncSubItemTypeEnum
    {
        Tcp,
        Bluetooth,
        DefaultUser,
        User
    }
}
