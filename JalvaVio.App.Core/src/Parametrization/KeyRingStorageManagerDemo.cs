/*
 * Implements the key ring storage interface without keeping any state. Every store and delete
 * method ignores its arguments, and every read returns a fixed value: null, zero, false or an
 * empty collection. Because nothing is written, a read never reflects an earlier store, whatever
 * the call order. SearchKey is the exception: it always reports a hit, with newly allocated
 * buffers.
 */
using System;
using ZALVAREN.APP.ServiceInterface;

namespace JalvaVio.App.Core.Parametrization
{
    public class KeyRingStorageManagerDemo : ZALVAREN.APP.ServiceInterface.KeyRingStorage.IKeyRingStorage
    {
        /// <summary>
        /// Discards its arguments, so a later SearchKey returns freshly allocated buffers rather
        /// than these bytes or this user name.
        /// </summary>
        public void WriteKey(string serialNumber, byte[] randomNumber, byte[] hashBytes, String userName)
        {
        }

        /// <summary>
        /// Reports a match for any serial number, even one never written, so callers go on as if a
        /// stored key had been found; the serial number is not read.
        /// </summary>
        public bool SearchKey(string serialNumber, out byte[] randomNumber, out byte[] hashBytes, out string userName)
        {
            // The buffer sizes are fixed at 28 bytes for the random number and 32 for the hash,
            // whatever the serial number.
            randomNumber = new byte[28];
            hashBytes = new byte[32];
            userName = "";
            return true;
        }

        public void DeleteKey(string serialNumber, String userName)
        {
        }

        /// <summary>
        /// Null stands for no entry here; StoreBluetoothAuthentication keeps nothing, so this read
        /// yields null even after a store.
        /// </summary>
        public ZALVAREN.APP.ServiceInterface.BluetoothAuthentication ReadBluetoothAuthentication(string serialNumber)
        {
            return null;
        }

        public void StoreBluetoothAuthentication(string serialNumber, string pin)
        {
        }

        public void DeleteBluetoothAuthentication(string serialNumber)
        {
        }

        /// <summary>
        /// Returns null for every serial number, since StoreDefaultUserAuthorization discards the
        /// pin it is given.
        /// </summary>
        public ZALVAREN.APP.ServiceInterface.DefaultUserAuthorization ReadDefaultUserAuthorization(string serialNumber)
        {
            return null;
        }

        public void StoreDefaultUserAuthorization(string serialNumber, string pin)
        {
        }

        public void StoreDeviceName(string serialNumber, string deviceName)
        {
        }

        public void StoreDeviceTag(string serialNumber, string deviceTag)
        {
        }

        public void StoreBluetoothProtectionStatus(string serialNumber, ZALVAREN.APP.ServiceInterface.KeyRingStorage.BluetoothProtection status)
        {
        }

        public void StoreParameterProtectionStatus(string serialNumber, ZALVAREN.APP.ServiceInterface.KeyRingStorage.ParameterProtection status)
        {
        }

        public void StoreTcpIpProtectionStatus(string serialNumber, ZALVAREN.APP.ServiceInterface.KeyRingStorage.TcpIpProtection status)
        {
        }

        public void StoreSerialNumberAscii(string serialNumber, string serialNumberAscii)
        {
        }

        public void StoreAdvertisingKey(string serialNumber, byte[] advertisingKey)
        {
        }

        /// <summary>
        /// StoreAdvertisingKey discards its input, so this read yields null for any serial number.
        /// </summary>
        public byte[] ReadAdvertisingKey(string serialNumber)
        {
            return null;
        }

        public void StoreAdvertisingCounter(string serialNumber, long advertisingCounter)
        {
        }

        /// <summary>
        /// StoreAdvertisingCounter keeps nothing, so the counter read is 0 for every serial number,
        /// even after a store.
        /// </summary>
        public long ReadAdvertisingCounter(string serialNumber)
        {
            return 0;
        }

        public ZALVAREN.APP.ServiceInterface.TcpAuthentication ReadTcpAuthentication(string serialNumber)
        {
            return null;
        }

        public void StoreTcpAuthentication(string serialNumber, string psk)
        {
        }

        public void DeleteTcpAuthentication(string serialNumber)
        {
        }

        public void DeleteDefaultUserAuthorization(string serialNumber)
        {
        }

        /// <summary>
        /// Returns a new empty array rather than null, so callers can enumerate the result
        /// directly; StoreUserAuthorization never adds to it.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ZALVAREN.APP.ServiceInterface.UserAuthorization> ReadUserAuthorizations(string serialNumber)
        {
            return new ZALVAREN.APP.ServiceInterface.UserAuthorization[0];
        }

        public void StoreUserAuthorization(string serialNumber, string pin, string user)
        {
        }

        public void DeleteUserAuthorization(string serialNumber, string user)
        {
        }

        public void StoreLastUsedUser(string user)
        {
        }

        public void StoreSaveAuthorizationPreference(bool saveIsAllowed)
        {
        }

        /// <summary>
        /// Always false, whatever StoreSaveAuthorizationPreference was last given.
        /// </summary>
        public bool ReadSaveAuthorizationPreference()
        {
            return false;
        }
    }
}
