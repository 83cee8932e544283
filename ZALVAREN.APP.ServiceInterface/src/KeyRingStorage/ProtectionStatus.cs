/*
 * Protection states of a device's Bluetooth, Tcp/Ip and parameter access, as carried by key items.
 * Unknown is 0, the value of any field left unset. Each enum adds alias names that share the value
 * of an existing member, so comparing against either name gives the same result.
 */
namespace ZALVAREN.APP.ServiceInterface.KeyRingStorage
{
    public enum BluetoothProtection
    {
        Unknown = 0,
        Active,
        NotActive,
        NotSupported,
        Protected = Active,
        NotProtected = NotActive
    }

    public enum ParameterProtection
    {
        Unknown = 0,
        ActiveWithPin,
        ActiveWithUser,
        NotActive,
        NotSupported,
        Protected = ActiveWithPin,
        NotProtected = NotActive,
        /// <summary>
        /// Locked and Unlocked are further names for ActiveWithPin and NotActive; ActiveWithUser
        /// has no alias.
        /// </summary>
        Locked = ActiveWithPin,
        Unlocked = NotActive
    }

    public enum TcpIpProtection
    {
        Unknown = 0,
        Active,
        NotActive,
        NotSupported,
        Protected = Active,
        NotProtected = NotActive
    }
}
