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
        User,
        // The key sync detail page switches on these names for the same sections.
        DefaultUserInfo = DefaultUser,
        UserInfo = User
    }
}
