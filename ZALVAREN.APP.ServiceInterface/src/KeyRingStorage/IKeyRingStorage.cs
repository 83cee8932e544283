using System.Collections.Generic;

namespace ZALVAREN.APP.ServiceInterface.KeyRingStorage
{
    /// <summary>
    /// Credential and device store, keyed by serial number. StoreLastUsedUser and the
    /// save-authorization preference are not tied to a device.
    /// </summary>
    public interface IKeyRingStorage
    {
        /// <summary>
        /// The device specific key contains the PIN and the device's random number as well as
        /// the hash result that was returned by the device.
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <param name="randomNumber"></param>
        /// <param name="hashBytes"></param>
        /// <param name="userName"></param>
        // Does not exist anymore. Pin is stored only
        [System.Obsolete]
        void WriteKey(string serialNumber, byte[] randomNumber, byte[] hashBytes, string userName);

        // This function does not exist anymore. Pin is returned directly
        [System.Obsolete]
        bool SearchKey(string serialNumber, out byte[] randomNumber, out byte[] hashBytes, out string userName);

        // Deletes authentication information which is not valid on device anymore
        // Deletes user becaus ethere is no "deleteUser" at service level
        [System.Obsolete]
        void DeleteKey(string serialNumber, string userName);

        /// <summary>
        /// Read, store and delete operations form one group for each kind of credential, all keyed
        /// by the same serial number.
        /// </summary>
        BluetoothAuthentication ReadBluetoothAuthentication(string serialNumber);

        void StoreBluetoothAuthentication(string serialNumber, string pin);

        void DeleteBluetoothAuthentication(string serialNumber);

        /// <summary>
        /// The advertising key and counter are stored as separate values and have no delete method
        /// here.
        /// </summary>
        void StoreAdvertisingKey(string serialNumber, byte[] advertisingKey);

        byte[] ReadAdvertisingKey(string serialNumber);

        void StoreAdvertisingCounter(string serialNumber, long advertisingCounter);

        long ReadAdvertisingCounter(string serialNumber);

        TcpAuthentication ReadTcpAuthentication(string serialNumber);

        void StoreTcpAuthentication(string serialNumber, string psk);

        void DeleteTcpAuthentication(string serialNumber);

        DefaultUserAuthorization ReadDefaultUserAuthorization(string serialNumber);

        void StoreDefaultUserAuthorization(string serialNumber, string pin);

        void DeleteDefaultUserAuthorization(string serialNumber);

        /// <summary>
        /// A device can have several user entries. DeleteUserAuthorization removes one entry by
        /// user name.
        /// </summary>
        IEnumerable<UserAuthorization> ReadUserAuthorizations(string serialNumber);

        void StoreUserAuthorization(string serialNumber, string pin, string user);

        void DeleteUserAuthorization(string serialNumber, string user);

        void StoreLastUsedUser(string user);

        /// <summary>
        /// This is a global preference for whether credentials may be saved at all.
        /// </summary>
        void StoreSaveAuthorizationPreference(bool saveIsAllowed);

        bool ReadSaveAuthorizationPreference();

        void StoreDeviceName(string serialNumber, string deviceName);

        void StoreDeviceTag(string serialNumber, string deviceTag);

        void StoreSerialNumberAscii(string serialNumber, string serialNumberAscii);

        /// <summary>
        /// Protection status is stored per device, one value for each channel.
        /// </summary>
        void StoreBluetoothProtectionStatus(string serialNumber, BluetoothProtection status);

        void StoreParameterProtectionStatus(string serialNumber, ParameterProtection status);

        void StoreTcpIpProtectionStatus(string serialNumber, TcpIpProtection status);
    }
}
