/*
 * Persists per-device keys and authorization data in platform secure storage under two schemes.
 * The older scheme keeps a dictionary of serial numbers to user names in a secure key-value store,
 * plus two byte arrays per serial in secure storage. The newer scheme keeps a JSON container (an
 * index of serial numbers with a deleted flag) and, for each serial, one serialized KeyItemDto
 * under a key derived from that serial. Every newer-scheme write goes through
 * InsertUpdateOrMarkAsDeletedKeyRingStorageDeviceKeyItems, which can merge with the stored copy,
 * rewrites the container and broadcasts a change message. Deletions are soft, with UTC timestamps,
 * so the sync methods can build hashes, export items and later purge them. Each lookup re-reads
 * and re-parses the container from storage rather than caching it.
 */
namespace JalvaVio.App.Core.Parametrization
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using Newtonsoft.Json;
    using Zalvaren.App.Core.CrossPlatformPlugins;
    using Zalvaren.App.Core.Helper;
    using Zalvaren.App.Core.Ioc;
    using ZALVAREN.APP.ServiceInterface;
    using ZALVAREN.APP.ServiceInterface.KeyRingStorage;
    using KeyRingStorage = ZALVAREN.APP.ServiceInterface.KeyRingStorage;
    using Tools.Service.Contract.KeySync.Dtos;
    using Xamarin.Forms;
    using System;
    using Zalvaren.App.Core.Constants;
    using Tools.Service.Contract.KeySync.Helper;
    using Tools.Service.Contract.KeySync.Enums;

    /// <summary>
    /// Key ring storage for JalvaVio app.
    /// </summary>
    public class KeyRingStorageManager : IKeyRingStorage
    {
        /// <summary>
        /// Prefix for the older scheme's random-number entry; the serial number is appended
        /// directly with no separator, so each serial gets its own secure-storage key.
        /// </summary>
        private const string RandomNumberKeyBase = "com.zalvaren.tools.randomnumber.key";
        /// <summary>
        /// Prefix for the older scheme's hash-bytes entry, combined with the serial number the same
        /// way as RandomNumberKeyBase.
        /// </summary>
        private const string HashBytesKeyBase = "com.zalvaren.tools.hashBytes.key";
        /// <summary>
        /// Key of the single older-scheme dictionary that maps each serial number to its user name;
        /// it serves as the index for both byte-array entries.
        /// </summary>
        private const string AllSerialNumbersKey = "com.zalvaren.tools.all.serialnumbers.key";
        /// <summary>
        /// Key in the plain (non-secure) key-value store that holds the last used user name.
        /// </summary>
        private const string LastUsedUserKey = "com.zalvaren.tools.last.used.user.key";
        /// <summary>
        /// Plain key-value store; holds the last used user and the two sync on/off flags.
        /// </summary>
        private readonly IKeyValueStore _keyValueStore;
        /// <summary>
        /// Secure key-value store; holds only the older scheme's serial-number dictionary.
        /// </summary>
        private readonly ISecureKeyValueStore _secureKeyValueStore;
        /// <summary>
        /// Secure byte storage; holds the older byte arrays, the newer container and per-device
        /// JSON, the sync date and the save-preference marker.
        /// </summary>
        private readonly IZalvarenSecureStorage _secureStorage;

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyRingStorageManager" /> class.
        /// </summary>
        public KeyRingStorageManager()
        {
            // Two services come from the app's Ioc container and one from the Xamarin.Forms
            // DependencyService, so both registries must be populated before this constructor
            // runs.
            this._secureStorage = Ioc.Current.GetInstance<IZalvarenSecureStorage>();
            this._secureKeyValueStore = DependencyService.Get<ISecureKeyValueStore>();
            this._keyValueStore = Ioc.Current.GetInstance<IKeyValueStore>();
        }

        /// <summary>
        /// Writes the key into the storage.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="randomNumber">The random number for the key.</param>
        /// <param name="hashBytes">The hash bytes for the key.</param>
        /// <param name="userName">The optional user name for the sensor.</param>
        public void WriteKey(string serialNumber, byte[] randomNumber, byte[] hashBytes, string userName)
        {
            // Older-scheme write: read-modify-write of the index dictionary, then both byte arrays
            // are stored under serial-specific keys.
            var allSerialNumbers = this._secureKeyValueStore.GetSecureProperties(AllSerialNumbersKey);
            if (allSerialNumbers == null)
            {
                allSerialNumbers = new Dictionary<string, string>();
            }

            // A serial that is already present keeps its original user name; a second WriteKey
            // with a different user overwrites the key bytes but not the name. A null user is
            // stored as an empty string.
            if (!allSerialNumbers.ContainsKey(serialNumber))
            {
                allSerialNumbers.Add(serialNumber, userName ?? string.Empty);
            }

            // The dictionary is saved even when nothing was added, so a missing index is created
            // on the first call.
            this._secureKeyValueStore.SaveSecureValue(AllSerialNumbersKey, string.Empty, allSerialNumbers);
            // Existing byte arrays for the same serial are overwritten, not merged.
            this._secureStorage.Store(RandomNumberKeyBase + serialNumber, randomNumber);
            this._secureStorage.Store(HashBytesKeyBase + serialNumber, hashBytes);
        }

        /// <summary>
        /// Searches key in the key storage based on the specified serial number.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="randomNumber">The optional random number for the key.</param>
        /// <param name="hashBytes">The optional hash bytes for the key.</param>
        /// <param name="userName">The optional user name for the sensor.</param>
        /// <returns>Indication whether or not the key was found.</returns>
        public bool SearchKey(string serialNumber, out byte[] randomNumber, out byte[] hashBytes, out string userName)
        {
            // A key counts as found only when all three parts exist: both byte arrays and the
            // index entry. If any one is missing, all out values are null and false is returned.
            var allSerialNumbers = this._secureKeyValueStore.GetSecureProperties(AllSerialNumbersKey);

            if (this._secureStorage.Contains(RandomNumberKeyBase + serialNumber)
                && this._secureStorage.Contains(HashBytesKeyBase + serialNumber)
                && allSerialNumbers != null && allSerialNumbers.ContainsKey(serialNumber))
            {
                // The user name comes from the index dictionary; it can be the empty string when
                // WriteKey was given null.
                allSerialNumbers.TryGetValue(serialNumber, out userName);

                randomNumber = this._secureStorage.Retrieve(RandomNumberKeyBase + serialNumber);
                hashBytes = this._secureStorage.Retrieve(HashBytesKeyBase + serialNumber);

                return true;
            }
            else
            {
                userName = null;
                randomNumber = null;
                hashBytes = null;

                return false;
            }
        }

        /// <summary>
        /// Deletes the key in the key storage based on the specified serial number.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="userName">The optional user name for the sensor.</param>
        public void DeleteKey(string serialNumber, string userName)
        {
            // Each of the three parts is removed independently, so leftovers from an earlier
            // partial write are cleaned up as well. The userName argument is not used by this
            // method.
            var allSerialNumbers = this._secureKeyValueStore.GetSecureProperties(AllSerialNumbersKey);

            // The index is saved only when the serial was actually removed, which avoids a
            // needless rewrite.
            if (allSerialNumbers != null && allSerialNumbers.ContainsKey(serialNumber))
            {
                allSerialNumbers.Remove(serialNumber);
                this._secureKeyValueStore.SaveSecureValue(AllSerialNumbersKey, string.Empty, allSerialNumbers);
            }

            // Contains guards keep Delete from being called for keys that were never written.
            if (this._secureStorage.Contains(RandomNumberKeyBase + serialNumber))
            {
                this._secureStorage.Delete(RandomNumberKeyBase + serialNumber);
            }

            if (this._secureStorage.Contains(HashBytesKeyBase + serialNumber))
            {
                this._secureStorage.Delete(HashBytesKeyBase + serialNumber);
            }
        }

        /// <summary>
        /// Clears all old.
        /// </summary>
        public void ClearAllOld()
        {
            // Removes every older-scheme entry: walks the index, deletes both byte arrays per
            // serial, then drops the index itself. Does nothing when no index exists.
            var allSerialNumbers = this._secureKeyValueStore.GetSecureProperties(AllSerialNumbersKey);

            if (allSerialNumbers != null)
            {
                foreach (var serialNumber in allSerialNumbers)
                {
                    var sn = serialNumber.Key;
                    // Unlike DeleteKey, no Contains check is made here, so Delete is called even
                    // for byte arrays that are already gone.
                    this._secureStorage.Delete(RandomNumberKeyBase + sn);
                    this._secureStorage.Delete(HashBytesKeyBase + sn);
                }

                // The index is removed only after its entries have been used to find the
                // byte-array keys.
                this._secureKeyValueStore.RemoveSecureValue(AllSerialNumbersKey);
            }
        }

        /// <summary>
        /// Get the number of all available key pairs.
        /// </summary>
        /// <returns>
        /// The number of all keys.
        /// </returns>
        public int CountAllAvailableSensorDataOld()
        {
            // Counts index entries only; it does not check that the byte arrays behind them exist.
            // Returns 0 when there is no index.
            var allSerialNumbers = this._secureKeyValueStore.GetSecureProperties(AllSerialNumbersKey);

            if (allSerialNumbers != null)
            {
                return allSerialNumbers.Count;
            }

            return 0;
        }

        /// <summary>
        /// Gets all serial numbers with site and user names.
        /// </summary>
        /// <returns>Serial numbers as key with sites and user names as values.</returns>
        public IDictionary<string, string> GetAllSerialNumbersOld()
        {
            // Returns the stored dictionary as loaded, which may be null when the older scheme was
            // never written.
            return this._secureKeyValueStore.GetSecureProperties(AllSerialNumbersKey);
        }

        /// <summary>
        /// Reads the BluetoothAuthentication.
        /// </summary>
        /// <param name="serialNumber">Serial number of the device containing the authentication data.</param>
        /// <returns>
        /// The BluetoothAuthentication.
        /// </returns>
        public BluetoothAuthentication ReadBluetoothAuthentication(string serialNumber)
        {
            // Returns null when the device entry is missing, soft-deleted or cannot be
            // deserialized.
            var device = this.GetKeyRingStorageDeviceKeyItem(serialNumber);
            if (device == null || device.Deleted)
            {
                return null;
            }

            // A Bluetooth section with a blank pin counts as absent. The null-conditional check
            // also covers a missing section before Deleted is read.
            if (string.IsNullOrWhiteSpace(device.BluetoothInfo?.Pin) || device.BluetoothInfo.Deleted)
            {
                return null;
            }

            return new BluetoothAuthentication
            {
                Pin = device.BluetoothInfo.Pin,
            };
        }

        /// <summary>
        /// Stores the specified BluetoothAuthentication.
        /// </summary>
        /// <param name="serialNumber">Serial number of the device containing the authentication data.</param>
        /// <param name="pin">Pin.</param>
        public void StoreBluetoothAuthentication(string serialNumber, string pin)
        {
            // Follows the shared store pattern: load or create the device, undelete it, compare,
            // and persist only when something differs. This avoids rewriting storage and firing a
            // change message when the pin is unchanged.
            var changed = false;
            var device = this.GetKeyRingStorageDeviceKeyItem(serialNumber);
            if (device == null)
            {
                changed = true;
                // A new device starts at KeyItemVersion.Version1 with just its serial; other
                // fields stay at their defaults.
                device = new KeyItemDto
                {
                    Version = KeyItemVersion.Version1,
                    SerialNumber = serialNumber,
                };
            }

            // Storing data on a soft-deleted device revives it. Only the Bluetooth section's
            // timestamp is refreshed, not the device's own LastChangeDateUtc.
            if (device.Deleted)
            {
                changed = true;
                device.Deleted = false;
            }

            // When the section is created here, it already holds the new pin, so the comparison
            // below finds no difference.
            if (device.BluetoothInfo == null)
            {
                changed = true;
                device.BluetoothInfo = new KeyItemBluetoothInfoDto
                {
                    Pin = pin,
                };
            }

            // The existing Bluetooth section is updated in place, so its advertising key and
            // counter survive a pin change. The TCP and default-user stores, by contrast, replace
            // their section.
            if (device.BluetoothInfo.Deleted || !device.BluetoothInfo.Pin.Equals(pin))
            {
                changed = true;
                device.BluetoothInfo.Deleted = false;
                device.BluetoothInfo.Pin = pin;
            }

            if (changed)
            {
                // The timestamp is stamped on the section, which is what the sync export reports
                // for Bluetooth changes.
                device.BluetoothInfo.LastChangeDateUtc = DateTime.UtcNow;
                this.InsertUpdateOrMarkAsDeletedKeyItem(device);
            }
        }

        /// <summary>
        /// Deleted the specified BluetoothAuthentication.
        /// </summary>
        /// <param name="serialNumber">Serial number of the device containing the authentication data.</param>
        public void DeleteBluetoothAuthentication(string serialNumber)
        {
            // Soft delete: the device stays, only its Bluetooth section is flagged and
            // time-stamped. Returns silently when the device or section is missing. A repeat call
            // stamps a new time again.
            var device = this.GetKeyRingStorageDeviceKeyItem(serialNumber);
            if (device?.BluetoothInfo == null)
            {
                return;
            }

            device.BluetoothInfo.Deleted = true;
            device.BluetoothInfo.LastChangeDateUtc = DateTime.UtcNow;
            this.InsertUpdateOrMarkAsDeletedKeyItem(device);
        }

        /// <summary>
        /// Reads the TcpAuthentication.
        /// </summary>
        /// <param name="serialNumber">Serial number of the device containing the authentication data.</param>
        /// <returns>
        /// The TcpAuthentication.
        /// </returns>
        public TcpAuthentication ReadTcpAuthentication(string serialNumber)
        {
            // Same read rules as the Bluetooth read, applied to the TCP/IP section and its PSK.
            var device = this.GetKeyRingStorageDeviceKeyItem(serialNumber);
            if (device == null || device.Deleted)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(device.TcpIpInfo?.Psk) || device.TcpIpInfo.Deleted)
            {
                return null;
            }

            return new TcpAuthentication
            {
                Psk = device.TcpIpInfo.Psk,
            };
        }

        /// <summary>
        /// Stores the specified TcpAuthentication.
        /// </summary>
        /// <param name="serialNumber">Serial number of the device containing the authentication data.</param>
        /// <param name="psk">Psk.</param>
        public void StoreTcpAuthentication(string serialNumber, string psk)
        {
            // Follows the shared store pattern. For TCP/IP the whole section is replaced on any
            // difference rather than edited in place.
            var changed = false;
            var device = this.GetKeyRingStorageDeviceKeyItem(serialNumber);
            if (device == null)
            {
                changed = true;
                device = new KeyItemDto
                {
                    Version = KeyItemVersion.Version1,
                    SerialNumber = serialNumber,
                };
            }

            if (device.Deleted)
            {
                changed = true;
                device.Deleted = false;
            }

            // A new KeyItemTcpIpInfoDto is created whenever the section is missing, deleted or
            // holds a different PSK. Any other data on the old section is dropped and its Deleted
            // flag ends up false.
            if (device.TcpIpInfo == null || device.TcpIpInfo.Deleted || !device.TcpIpInfo.Psk.Equals(psk))
            {
                changed = true;
                device.TcpIpInfo = new KeyItemTcpIpInfoDto
                {
                    Psk = psk,
                };
            }

            if (changed)
            {
                // Reached for a new device, a revived device or a changed section; in each case
                // the current section gets the fresh timestamp.
                device.TcpIpInfo.LastChangeDateUtc = DateTime.UtcNow;
                this.InsertUpdateOrMarkAsDeletedKeyItem(device);
            }
        }

        /// <summary>
        /// Deleted the specified TcpAuthentication.
        /// </summary>
        /// <param name="serialNumber">Serial number of the device containing the authentication data.</param>
        public void DeleteTcpAuthentication(string serialNumber)
        {
            // Soft delete of the TCP/IP section only, with the same silent return when the device
            // or section is missing.
            var device = this.GetKeyRingStorageDeviceKeyItem(serialNumber);
            if (device?.TcpIpInfo == null)
            {
                return;
            }

            device.TcpIpInfo.Deleted = true;
            device.TcpIpInfo.LastChangeDateUtc = DateTime.UtcNow;
            this.InsertUpdateOrMarkAsDeletedKeyItem(device);
        }

        /// <summary>
        /// Reads the DefaultUserAuthorization.
        /// </summary>
        /// <param name="serialNumber">Serial number of the device containing the authentication data.</param>
        /// <returns>
        /// The DefaultUserAuthorization.
        /// </returns>
        public DefaultUserAuthorization ReadDefaultUserAuthorization(string serialNumber)
        {
            // Same read rules as the other sections: null for a missing or deleted device, section
            // or blank pin.
            var device = this.GetKeyRingStorageDeviceKeyItem(serialNumber);
            if (device == null || device.Deleted)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(device.DefaultUserInfo?.Pin) || device.DefaultUserInfo.Deleted)
            {
                return null;
            }

            return new DefaultUserAuthorization
            {
                Pin = device.DefaultUserInfo.Pin,
            };
        }

        /// <summary>
        /// Stores the specified DefaultUserAuthorization.
        /// </summary>
        /// <param name="serialNumber">Serial number of the device containing the authentication data.</param>
        /// <param name="pin">Pin.</param>
        public void StoreDefaultUserAuthorization(string serialNumber, string pin)
        {
            // Same pattern as the TCP/IP store: the default-user section is replaced wholesale
            // when it is missing, deleted or has another pin.
            var changed = false;
            var device = this.GetKeyRingStorageDeviceKeyItem(serialNumber);
            if (device == null)
            {
                changed = true;
                device = new KeyItemDto
                {
                    Version = KeyItemVersion.Version1,
                    SerialNumber = serialNumber,
                };
            }

            if (device.Deleted)
            {
                changed = true;
                device.Deleted = false;
            }

            // The null check runs first, so Pin.Equals is only reached on an existing section.
            if (device.DefaultUserInfo == null || device.DefaultUserInfo.Deleted || !device.DefaultUserInfo.Pin.Equals(pin))
            {
                changed = true;
                device.DefaultUserInfo = new KeyItemDefaultUserInfoDto
                {
                    Pin = pin,
                };
            }

            if (changed)
            {
                // Stamped after a possible replacement, so the timestamp lands on the section that
                // is actually stored.
                device.DefaultUserInfo.LastChangeDateUtc = DateTime.UtcNow;
                this.InsertUpdateOrMarkAsDeletedKeyItem(device);
            }
        }

        /// <summary>
        /// Deleted the specified DefaultUserAuthorization.
        /// </summary>
        /// <param name="serialNumber">Serial number of the device containing the authentication data.</param>
        public void DeleteDefaultUserAuthorization(string serialNumber)
        {
            // Soft delete of the default-user section; the device and its other sections are
            // untouched.
            var device = this.GetKeyRingStorageDeviceKeyItem(serialNumber);
            if (device?.DefaultUserInfo == null)
            {
                return;
            }

            device.DefaultUserInfo.Deleted = true;
            device.DefaultUserInfo.LastChangeDateUtc = DateTime.UtcNow;
            this.InsertUpdateOrMarkAsDeletedKeyItem(device);
        }

        /// <summary>
        /// Reads the UserAuthorizations.
        /// </summary>
        /// <param name="serialNumber">Serial number of the device containing the authentication data.</param>
        /// <returns>
        /// The UserAuthorizations.
        /// </returns>
        public IEnumerable<UserAuthorization> ReadUserAuthorizations(string serialNumber)
        {
            // Returns an empty list, never null, when there is nothing to report, so callers can
            // enumerate the result directly.
            var device = this.GetKeyRingStorageDeviceKeyItem(serialNumber);
            if (device == null || device.Deleted)
            {
                return new List<UserAuthorization>();
            }

            // UserInfos is dereferenced without a null check here, so this path expects
            // deserialized items to carry a list.
            if (!device.UserInfos.Any())
            {
                return new List<UserAuthorization>();
            }

            // The result is a deferred LINQ query over the loaded DTO, so it is evaluated when
            // enumerated. Soft-deleted users are filtered out.
            return device.UserInfos.Where(x => !x.Deleted).Select(x => new UserAuthorization
            {
                Pin = x.Pin,
                User = x.Username,
                LastUse = x.LastUsageDateUtc,
            });
        }

        /// <summary>
        /// Stores the specified UserAuthorization.
        /// </summary>
        /// <param name="serialNumber">Serial number of the device containing the authentication data.</param>
        /// <param name="pin">Pin.</param>
        /// <param name="user">User.</param>
        public void StoreUserAuthorization(string serialNumber, string pin, string user)
        {
            // Users are matched by exact, case-sensitive user name. A new user entry is appended
            // to the device's list; an existing one is updated.
            var changed = false;
            var device = this.GetKeyRingStorageDeviceKeyItem(serialNumber);
            if (device == null)
            {
                changed = true;
                device = new KeyItemDto
                {
                    Version = KeyItemVersion.Version1,
                    SerialNumber = serialNumber,
                };
            }

            if (device.Deleted)
            {
                changed = true;
                device.Deleted = false;
            }

            // Entries are compared with Username.Equals, so each stored entry needs a non-null
            // user name for the lookup to proceed.
            var userInfo = device.UserInfos.FirstOrDefault(x => x.Username.Equals(user));
            if (userInfo == null)
            {
                changed = true;
                // Only the pin is set at creation; the user name, deleted flag and times are
                // filled in by the changed block below.
                userInfo = new KeyItemUserInfoDto
                {
                    Pin = pin,
                };

                // The entry is added before it is fully filled in; it is completed in place before
                // the device is persisted.
                device.UserInfos.Add(userInfo);
            }

            // An existing user with the same pin on a live device leaves changed false, so nothing
            // is written and LastUsageDateUtc is not refreshed.
            if (!userInfo.Pin.Equals(pin))
            {
                changed = true;
            }

            if (changed)
            {
                // Usage and change times get the same fresh UTC value. The Deleted flag is cleared
                // so a re-stored user becomes visible to ReadUserAuthorizations again.
                userInfo.Pin = pin;
                userInfo.Username = user;
                userInfo.Deleted = false;
                userInfo.LastUsageDateUtc = DateTime.UtcNow;
                userInfo.LastChangeDateUtc = DateTime.UtcNow;
                this.InsertUpdateOrMarkAsDeletedKeyItem(device);
            }
        }

        /// <summary>
        /// Deletes the specified UserAuthorization.
        /// </summary>
        /// <param name="serialNumber">Serial number of the device containing the authentication data.</param>
        /// <param name="user">User.</param>
        public void DeleteUserAuthorization(string serialNumber, string user)
        {
            var device = this.GetKeyRingStorageDeviceKeyItem(serialNumber);
            // The null-conditional covers a missing device; a device with no matching user also
            // ends in the early return.
            var userInfo = device?.UserInfos.FirstOrDefault(x => x.Username.Equals(user));
            if (userInfo == null)
            {
                return;
            }

            // Soft delete of one user entry; the other users on the device remain as they are.
            userInfo.Deleted = true;
            userInfo.LastChangeDateUtc = DateTime.UtcNow;
            this.InsertUpdateOrMarkAsDeletedKeyItem(device);
        }

        /// <summary>
        /// Stores the save authorization preference.
        /// </summary>
        /// <param name="saveIsAllowed">if set to <c>true</c> [save is allowed].</param>
        public void StoreSaveAuthorizationPreference(bool saveIsAllowed)
        {
            // The preference is encoded by the presence of a secure-storage key, not by its
            // content; an empty byte array serves as the marker.
            if (saveIsAllowed)
            {
                this._secureStorage.Store(NormeBexConstants.KeyRingStorage.SaveAuthorizationPreferenceKey, new byte[0]);
            }
            else
            {
                this._secureStorage.Delete(NormeBexConstants.KeyRingStorage.SaveAuthorizationPreferenceKey);
            }
        }

        /// <summary>
        /// Reads the save authorization preference.
        /// </summary>
        /// <returns>The save authorization preference.</returns>
        public bool ReadSaveAuthorizationPreference()
        {
            // True exactly when the marker key exists, whatever bytes it holds.
            return this._secureStorage.Contains(NormeBexConstants.KeyRingStorage.SaveAuthorizationPreferenceKey);
        }

        /// <summary>
        /// Written to the plain key-value store, not to secure storage.
        /// </summary>
        public void StoreLastUsedUser(string user)
        {
            this._keyValueStore.Save(LastUsedUserKey, user);
        }

        /// <summary>
        /// Stores the device name.
        /// </summary>
        /// <param name="serialNumber">Serial number of the device.</param>
        /// <param name="deviceName">Name.</param>
        public void StoreDeviceName(string serialNumber, string deviceName)
        {
            // Device-level field store: it follows the same load-or-create and undelete steps, but
            // stamps the device's own LastChangeDateUtc rather than a section's.
            var changed = false;
            var device = this.GetKeyRingStorageDeviceKeyItem(serialNumber);
            if (device == null)
            {
                changed = true;
                device = new KeyItemDto
                {
                    Version = KeyItemVersion.Version1,
                    SerialNumber = serialNumber,
                };
            }

            if (device.Deleted)
            {
                changed = true;
                device.Deleted = false;
            }

            // This compares by value.
            if (device.DeviceName != deviceName)
            {
                changed = true;
            }

            if (changed)
            {
                // The name is assigned only inside the changed block. A revived device with an
                // equal name still gets rewritten with a new timestamp.
                device.DeviceName = deviceName;
                device.LastChangeDateUtc = DateTime.UtcNow;
                this.InsertUpdateOrMarkAsDeletedKeyItem(device);
            }
        }

        /// <summary>
        /// Stores the device tag.
        /// </summary>
        /// <param name="serialNumber">Serial number of the device.</param>
        /// <param name="deviceTag">Tag.</param>
        public void StoreDeviceTag(string serialNumber, string deviceTag)
        {
            // Same device-level pattern as StoreDeviceName, for the device tag; string inequality
            // compares by value.
            var changed = false;
            var device = this.GetKeyRingStorageDeviceKeyItem(serialNumber);
            if (device == null)
            {
                changed = true;
                device = new KeyItemDto
                {
                    Version = KeyItemVersion.Version1,
                    SerialNumber = serialNumber,
                };
            }

            if (device.Deleted)
            {
                changed = true;
                device.Deleted = false;
            }

            if (device.DeviceTag != deviceTag)
            {
                changed = true;
            }

            if (changed)
            {
                device.DeviceTag = deviceTag;
                device.LastChangeDateUtc = DateTime.UtcNow;
                this.InsertUpdateOrMarkAsDeletedKeyItem(device);
            }
        }

        /// <summary>
        /// Stores the bluetooth protection status.
        /// </summary>
        /// <param name="serialNumber">Serial number of the device.</param>
        /// <param name="status">Status.</param>
        public void StoreBluetoothProtectionStatus(string serialNumber, KeyRingStorage.BluetoothProtection status)
        {
            // Same device-level pattern for the Bluetooth protection status.
            var changed = false;
            var device = this.GetKeyRingStorageDeviceKeyItem(serialNumber);
            if (device == null)
            {
                changed = true;
                device = new KeyItemDto
                {
                    Version = KeyItemVersion.Version1,
                    SerialNumber = serialNumber,
                };
            }

            if (device.Deleted)
            {
                changed = true;
                device.Deleted = false;
            }

            // Enum comparison by value; an equal status on a live device causes no write.
            if (device.BluetoothProtectionStatus != status)
            {
                changed = true;
            }

            if (changed)
            {
                device.BluetoothProtectionStatus = status;
                device.LastChangeDateUtc = DateTime.UtcNow;
                this.InsertUpdateOrMarkAsDeletedKeyItem(device);
            }
        }

        /// <summary>
        /// Stores the parameter protection status.
        /// </summary>
        /// <param name="serialNumber">Serial number of the device.</param>
        /// <param name="status">Status.</param>
        public void StoreParameterProtectionStatus(string serialNumber, KeyRingStorage.ParameterProtection status)
        {
            // Same device-level pattern for the parameter protection status.
            var changed = false;
            var device = this.GetKeyRingStorageDeviceKeyItem(serialNumber);
            if (device == null)
            {
                changed = true;
                device = new KeyItemDto
                {
                    Version = KeyItemVersion.Version1,
                    SerialNumber = serialNumber,
                };
            }

            if (device.Deleted)
            {
                changed = true;
                device.Deleted = false;
            }

            if (device.ParameterProtectionStatus != status)
            {
                changed = true;
            }

            if (changed)
            {
                device.ParameterProtectionStatus = status;
                device.LastChangeDateUtc = DateTime.UtcNow;
                this.InsertUpdateOrMarkAsDeletedKeyItem(device);
            }
        }

        /// <summary>
        /// Stores the tcp ip protection status.
        /// </summary>
        /// <param name="serialNumber">Serial number of the device.</param>
        /// <param name="status">Status.</param>
        public void StoreTcpIpProtectionStatus(string serialNumber, KeyRingStorage.TcpIpProtection status)
        {
            // Same device-level pattern for the TCP/IP protection status.
            var changed = false;
            var device = this.GetKeyRingStorageDeviceKeyItem(serialNumber);
            if (device == null)
            {
                changed = true;
                device = new KeyItemDto
                {
                    Version = KeyItemVersion.Version1,
                    SerialNumber = serialNumber,
                };
            }

            if (device.Deleted)
            {
                changed = true;
                device.Deleted = false;
            }

            if (device.TcpIpProtectionStatus != status)
            {
                changed = true;
            }

            if (changed)
            {
                device.TcpIpProtectionStatus = status;
                device.LastChangeDateUtc = DateTime.UtcNow;
                this.InsertUpdateOrMarkAsDeletedKeyItem(device);
            }
        }

        /// <summary>
        /// Stores the advertising key.
        /// </summary>
        /// <param name="serialNumber">Serial number of the device.</param>
        /// <param name="advertisingKey">Key.</param>
        public void StoreAdvertisingKey(string serialNumber, byte[] advertisingKey)
        {
            // Section-level store on the Bluetooth section, edited in place like the Bluetooth pin
            // store, so the pin is kept when only the key changes.
            var changed = false;
            var device = this.GetKeyRingStorageDeviceKeyItem(serialNumber);
            if (device == null)
            {
                changed = true;
                device = new KeyItemDto
                {
                    Version = KeyItemVersion.Version1,
                    SerialNumber = serialNumber,
                };
            }

            if (device.Deleted)
            {
                changed = true;
                device.Deleted = false;
            }

            // A section created here carries only the advertising key; its pin stays unset.
            if (device.BluetoothInfo == null)
            {
                changed = true;
                device.BluetoothInfo = new KeyItemBluetoothInfoDto
                {
                    AdvertisingKey = advertisingKey,
                };
            }

            // Clears a prior soft delete of the section as well, so storing a key revives the
            // whole Bluetooth section, including any pin still in it.
            if (device.BluetoothInfo.Deleted || !device.BluetoothInfo.AdvertisingKey.Equals(advertisingKey))
            {
                changed = true;
                device.BluetoothInfo.Deleted = false;
                device.BluetoothInfo.AdvertisingKey = advertisingKey;
            }

            if (changed)
            {
                device.BluetoothInfo.LastChangeDateUtc = DateTime.UtcNow;
                this.InsertUpdateOrMarkAsDeletedKeyItem(device);
            }
        }

        /// <summary>
        /// Reads the advertising key.
        /// </summary>
        /// <param name="serialNumber">Serial number of the device.</param>
        /// <returns>
        /// The advertising key. Empty byte[] if nothing was found.
        /// </returns>
        public byte[] ReadAdvertisingKey(string serialNumber)
        {
            // Returns an empty array rather than null when the device or Bluetooth section is
            // missing or deleted.
            var device = this.GetKeyRingStorageDeviceKeyItem(serialNumber);
            if (device == null || device.Deleted)
            {
                return new byte[0];
            }

            if (device.BluetoothInfo == null || device.BluetoothInfo.Deleted)
            {
                return new byte[0];
            }

            // Returned as stored. This is null when the Bluetooth section was created by the pin
            // store and no key was set yet.
            return device.BluetoothInfo.AdvertisingKey;
        }

        /// <summary>
        /// Stores the advertising counter.
        /// </summary>
        /// <param name="serialNumber">Serial number of the device.</param>
        /// <param name="advertisingCounter">Counter.</param>
        public void StoreAdvertisingCounter(string serialNumber, long advertisingCounter)
        {
            // Same in-place Bluetooth-section pattern as the advertising key store, for the
            // counter.
            var changed = false;
            var device = this.GetKeyRingStorageDeviceKeyItem(serialNumber);
            if (device == null)
            {
                changed = true;
                device = new KeyItemDto
                {
                    Version = KeyItemVersion.Version1,
                    SerialNumber = serialNumber,
                };
            }

            if (device.Deleted)
            {
                changed = true;
                device.Deleted = false;
            }

            if (device.BluetoothInfo == null)
            {
                changed = true;
                device.BluetoothInfo = new KeyItemBluetoothInfoDto
                {
                    AdvertisingCounter = advertisingCounter,
                };
            }

            // long.Equals compares numeric values, so storing the same counter on a live section
            // is a no-op.
            if (device.BluetoothInfo.Deleted || !device.BluetoothInfo.AdvertisingCounter.Equals(advertisingCounter))
            {
                changed = true;
                device.BluetoothInfo.Deleted = false;
                device.BluetoothInfo.AdvertisingCounter = advertisingCounter;
            }

            if (changed)
            {
                device.BluetoothInfo.LastChangeDateUtc = DateTime.UtcNow;
                this.InsertUpdateOrMarkAsDeletedKeyItem(device);
            }
        }

        /// <summary>
        /// Reads the advertising counter.
        /// </summary>
        /// <param name="serialNumber">Serial number of the device.</param>
        /// <returns>
        /// The advertising counter.
        /// Returns 0 if nothing was found.
        /// </returns>
        public long ReadAdvertisingCounter(string serialNumber)
        {
            // Returns 0 when the device or section is missing or deleted, so a stored 0 and no
            // data look the same to callers.
            var device = this.GetKeyRingStorageDeviceKeyItem(serialNumber);
            if (device == null || device.Deleted)
            {
                return 0;
            }

            if (device.BluetoothInfo == null || device.BluetoothInfo.Deleted)
            {
                return 0;
            }

            return device.BluetoothInfo.AdvertisingCounter;
        }

        /// <summary>
        /// Stores the sensor serial number in ASCII coding.
        /// </summary>
        /// <param name="serialNumber">Serial number of the device.</param>
        /// <param name="serialNumberAscii">Serial number in ASCII.</param>
        public void StoreSerialNumberAscii(string serialNumber, string serialNumberAscii)
        {
            // Device-level store for the ASCII serial number, following the same pattern as the
            // name and tag stores.
            var changed = false;
            var device = this.GetKeyRingStorageDeviceKeyItem(serialNumber);
            if (device == null)
            {
                changed = true;
                device = new KeyItemDto
                {
                    Version = KeyItemVersion.Version1,
                    SerialNumber = serialNumber,
                };
            }

            if (device.Deleted)
            {
                changed = true;
                device.Deleted = false;
            }

            if (!device.SerialNumberAscii.Equals(serialNumberAscii))
            {
                changed = true;
            }

            // The device-level timestamp is refreshed; no section timestamp is involved.
            if (changed)
            {
                device.SerialNumberAscii = serialNumberAscii;
                device.LastChangeDateUtc = DateTime.UtcNow;
                this.InsertUpdateOrMarkAsDeletedKeyItem(device);
            }
        }

        /// <summary>
        /// Counts from the container's deleted flags alone, without loading any device JSON. This
        /// relies on the writer keeping each container flag equal to its item's Deleted value.
        /// </summary>
        public int CountAllActiveKeyItems()
        {
            var keyRingStorageContainer = this.GetKeyRingStorageContainer();
            return keyRingStorageContainer.SerialNumbers.Count(x => !x.Deleted);
        }

        /// <summary>
        /// Loads all items, including soft-deleted ones, then keeps those whose serial is in the
        /// filter.
        /// </summary>
        public async Task<List<KeyItemDto>> GetKeyItemsAsync(IEnumerable<string> serialNumberFilter)
        {
            var items = await this.GetKeyItemsAsync(true);
            // Contains on an IEnumerable may scan the filter once per item, and a lazy filter is
            // enumerated that many times.
            return items.Where(x => serialNumberFilter.Contains(x.SerialNumber)).ToList();
        }

        /// <summary>
        /// Builds the list from the container, loading each device's JSON through the single-item
        /// reader. Entries whose JSON is missing or unreadable are skipped.
        /// </summary>
        public async Task<List<KeyItemDto>> GetKeyItemsAsync(bool includingDeletedItems)
        {
            // A cold task is created and then started below, so the storage reads run on the
            // default task scheduler rather than on the caller's thread.
            var task = new Task<List<KeyItemDto>>(() =>
            {
                var result = new List<KeyItemDto>();
                var keyRingStorageContainer = this.GetKeyRingStorageContainer();
                foreach (var keyItem in keyRingStorageContainer.SerialNumbers)
                {
                    // With deleted items included, every container entry is loaded regardless of
                    // its flag.
                    if (includingDeletedItems)
                    {
                        var device = this.GetKeyRingStorageDeviceKeyItem(keyItem.SerialNumber);
                        if (device != null)
                        {
                            result.Add(device);
                        }
                    }
                    else
                    {
                        // The container flag is checked first, so soft-deleted devices are skipped
                        // without reading their JSON.
                        if (keyItem.Deleted)
                        {
                            continue;
                        }

                        var device = this.GetKeyRingStorageDeviceKeyItem(keyItem.SerialNumber);
                        // The loaded item's own Deleted flag is checked too, in case it disagrees
                        // with the container entry.
                        if (device != null && device.Deleted == false)
                        {
                            result.Add(device);
                        }
                    }
                }

                return result;
            });

            // Without Start the cold task would never run and the await would not complete.
            task.Start();
            return await task;
        }

        /// <summary>
        /// Purges or rewrites items after a sync, as decided by KeySyncHelper from the full list
        /// including deleted items.
        /// </summary>
        public async Task DoCleanupAfterSuccessfulSyncAsync()
        {
            await Task.Run(async () =>
            {
                // The container is read before the items are loaded so that removals can be
                // applied to this one instance and saved once.
                var keyRingStorageContainer = this.GetKeyRingStorageContainer();

                var allKeyItems = await this.GetKeyItemsAsync(true);

                // Yields two sets used below: items whose storage is physically removed and items
                // that are rewritten.
                var keyItemsToCleanUp = KeySyncHelper.GetAllKeyItemsToCleanUpAfterSuccessfulSync(allKeyItems);

                foreach (var keyItem in keyItemsToCleanUp.CleanedUpKeyItemsToDelete)
                {
                    // Matching is by exact serial string; a serial with no container entry is
                    // ignored.
                    var correspondingKeyRingStorageContainerItem = keyRingStorageContainer.SerialNumbers.FirstOrDefault(x => x.SerialNumber.Equals(keyItem.SerialNumber));
                    if (correspondingKeyRingStorageContainerItem != null)
                    {
                        // The device JSON is deleted and its index entry removed, so the item
                        // disappears from lookups and from later hashes.
                        this._secureStorage.Delete(correspondingKeyRingStorageContainerItem.SecureStorageKey);
                        keyRingStorageContainer.SerialNumbers.Remove(correspondingKeyRingStorageContainerItem);
                    }
                }

                // Saved before the updates because the update path re-reads the container from
                // storage; saving later would let it reload and re-store the removed entries.
                this.StoreKeyRingStorageContainer(keyRingStorageContainer);

                if (keyItemsToCleanUp.CleanedUpKeyItemsToUpdate.Any())
                {
                    // mergeKeyItems is false, so these items overwrite the stored JSON as given
                    // instead of being merged with the local copy.
                    this.InsertUpdateOrMarkAsDeletedKeyItems(keyItemsToCleanUp.CleanedUpKeyItemsToUpdate, false);
                }
            });
        }

        /// <summary>
        /// Hard reset of the newer scheme: clears the last sync date, deletes each device JSON,
        /// then replaces the container with an empty one. Older-scheme entries written by WriteKey
        /// are not touched.
        /// </summary>
        public async Task PhysicalDeleteAllKeyItemsAsync()
        {
            // Runs synchronously before the background work, so the sync date is gone even if the
            // deletion later fails.
            ClearLastKeySyncDate();
            await Task.Run(() =>
            {
                var keyRingStorageContainer = this.GetKeyRingStorageContainer();

                foreach (var keyRingStorageContainerItem in keyRingStorageContainer.SerialNumbers)
                {
                    this._secureStorage.Delete(keyRingStorageContainerItem.SecureStorageKey);
                }

                // Storing the empty container also sends the change message.
                this.CreateAndStoreKeyRingStorageContainer();
            });
        }

        /// <summary>
        /// The hash covers all items, including soft-deleted ones, so a soft delete changes the
        /// hash just like an edit.
        /// </summary>
        public async Task<string> BuildHashForIsKeySyncRequestAsync()
        {
            var allKeyItems = await this.GetKeyItemsAsync(true);

            return KeySyncHasher.GetSHA256Hash(allKeyItems);
        }

        /// <summary>
        /// Builds a sync summary per item, including deleted ones. It copies device-level metadata
        /// but, for each section, only its timestamp (and user names for users); pins, PSKs and
        /// advertising data are not copied.
        /// </summary>
        public async Task<List<KeySyncItemDto>> GetAllKeySyncItemsAsync()
        {
            var allKeyItems = await this.GetKeyItemsAsync(true);
            var allKeySyncItems = new List<KeySyncItemDto>();

            foreach (var keyItem in allKeyItems)
            {
                // Neither the Deleted flag of the item nor that of its sections is copied into the
                // summary.
                var keySyncItem = new KeySyncItemDto
                {
                    Version = keyItem.Version,
                    SerialNumber = keyItem.SerialNumber,
                    DeviceName = keyItem.DeviceName,
                    DeviceTag = keyItem.DeviceTag,
                    BluetoothProtectionStatus = keyItem.BluetoothProtectionStatus,
                    TcpIpProtectionStatus = keyItem.TcpIpProtectionStatus,
                    ParameterProtectionStatus = keyItem.ParameterProtectionStatus,
                    LastChangeDateUtc = keyItem.LastChangeDateUtc,
                };

                // Each section appears in the summary only when it exists on the item; otherwise
                // it stays null.
                if (keyItem.TcpIpInfo != null)
                {
                    keySyncItem.TcpIpInfo = new KeySyncItemTcpIpInfoDto
                    {
                        LastChangeDateUtc = keyItem.TcpIpInfo.LastChangeDateUtc,
                    };
                }

                if (keyItem.BluetoothInfo != null)
                {
                    keySyncItem.BluetoothInfo = new KeySyncItemBluetoothInfoDto
                    {
                        LastChangeDateUtc = keyItem.BluetoothInfo.LastChangeDateUtc,
                    };
                }

                if (keyItem.DefaultUserInfo != null)
                {
                    keySyncItem.DefaultUserInfo = new KeySyncItemDefaultUserInfoDto
                    {
                        LastChangeDateUtc = keyItem.DefaultUserInfo.LastChangeDateUtc,
                    };
                }

                // UserInfos on the summary stays null, not empty, when the item has no users.
                if (keyItem.UserInfos != null && keyItem.UserInfos.Any())
                {
                    keySyncItem.UserInfos = new List<KeySyncItemUserInfoDto>();
                    foreach (var userInfo in keyItem.UserInfos)
                    {
                        keySyncItem.UserInfos.Add(new KeySyncItemUserInfoDto
                        {
                            LastChangeDateUtc = userInfo.LastChangeDateUtc,
                            Username = userInfo.Username,
                        });
                    }
                }

                allKeySyncItems.Add(keySyncItem);
            }

            return allKeySyncItems;
        }

        /// <summary>
        /// Soft-deletes the device and cascades to every section and user that is not already
        /// deleted. Sections already deleted keep their earlier timestamp.
        /// </summary>
        public void MarkAsDeletedKeyItem(KeyItemDto keyItem)
        {
            keyItem.Deleted = true;
            // The device timestamp is always refreshed, even if the device was already flagged as
            // deleted.
            keyItem.LastChangeDateUtc = DateTime.UtcNow;

            if (keyItem.TcpIpInfo != null && keyItem.TcpIpInfo.Deleted == false)
            {
                keyItem.TcpIpInfo.Deleted = true;
                keyItem.TcpIpInfo.LastChangeDateUtc = DateTime.UtcNow;
            }

            if (keyItem.BluetoothInfo != null && keyItem.BluetoothInfo.Deleted == false)
            {
                keyItem.BluetoothInfo.Deleted = true;
                keyItem.BluetoothInfo.LastChangeDateUtc = DateTime.UtcNow;
            }

            if (keyItem.DefaultUserInfo != null && keyItem.DefaultUserInfo.Deleted == false)
            {
                keyItem.DefaultUserInfo.Deleted = true;
                keyItem.DefaultUserInfo.LastChangeDateUtc = DateTime.UtcNow;
            }

            if (keyItem.UserInfos != null && keyItem.UserInfos.Any())
            {
                foreach (var userInfo in keyItem.UserInfos)
                {
                    if (userInfo.Deleted == false)
                    {
                        userInfo.Deleted = true;
                        userInfo.LastChangeDateUtc = DateTime.UtcNow;
                    }
                }
            }

            // Persisted through the merging writer, which also sets the container entry's deleted
            // flag from the item.
            this.InsertUpdateOrMarkAsDeletedKeyItem(keyItem);
        }

        /// <summary>
        /// Persists the caller's item through the same merging path as all other writes.
        /// </summary>
        public void UpdateKeyItem(KeyItemDto selectedKeyItem)
        {
            this.InsertUpdateOrMarkAsDeletedKeyItem(selectedKeyItem);
        }

        /// <summary>
        /// Single-item wrapper that always merges with the stored copy.
        /// </summary>
        public void InsertUpdateOrMarkAsDeletedKeyItem(KeyItemDto keyItem)
        {
            this.InsertUpdateOrMarkAsDeletedKeyItems(new List<KeyItemDto>() { keyItem });
        }

        /// <summary>
        /// Public entry to the writer; mergeKeyItems defaults to true, so stored data is merged
        /// with the incoming items unless a caller opts out.
        /// </summary>
        public void InsertUpdateOrMarkAsDeletedKeyItems(List<KeyItemDto> keyItems, bool mergeKeyItems = true)
        {
            this.InsertUpdateOrMarkAsDeletedKeyRingStorageDeviceKeyItems(keyItems, mergeKeyItems);
        }

        /// <summary>
        /// Resolves a serial to its DTO in three steps: container entry, raw bytes from secure
        /// storage, then UTF-8 JSON parsed to the latest item version. Any missing step returns
        /// null.
        /// </summary>
        private KeyItemDto GetKeyRingStorageDeviceKeyItem(string serialNumber)
        {
            var keyRingStorageContainerItem = this.GetKeyRingStorageKeyItemContainerItem(serialNumber);
            if (keyRingStorageContainerItem == null)
            {
                return null;
            }

            // The storage key is derived from the serial, so it needs no separate lookup.
            var secureStorageValue = this._secureStorage.Retrieve(keyRingStorageContainerItem.SecureStorageKey);
            if (secureStorageValue == null)
            {
                return null;
            }

            var json = Encoding.UTF8.GetString(secureStorageValue, 0, secureStorageValue.Length);
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }

            try
            {
                // KeySyncSerializer handles older stored versions, so callers always receive the
                // latest DTO shape.
                return KeySyncSerializer.DeserializeToLatestVersion(json);
            }
            catch
            {
                // JSON that cannot be parsed is deleted from storage, but the container entry
                // stays. A later write for the same serial will recreate the JSON under the same
                // key.
                this._secureStorage.Delete(keyRingStorageContainerItem.SecureStorageKey);
                return null;
            }
        }

        /// <summary>
        /// The single writer for the newer scheme. It loads the container once, processes each item
        /// in turn, then saves the container once, so a batch sends one change message.
        /// </summary>
        private void InsertUpdateOrMarkAsDeletedKeyRingStorageDeviceKeyItems(List<KeyItemDto> keyItems, bool mergeKeyItems = true)
        {
            // A null or empty batch returns before the container is loaded, so nothing is stored
            // and no message is sent.
            if (keyItems == null || keyItems.Any() == false)
            {
                return;
            }

            var keyRingStorageContainer = this.GetKeyRingStorageContainer();
            foreach (var serverKeyItem in keyItems)
            {
                // Items failing IsValid are skipped without an error; the rest of the batch
                // continues.
                if (serverKeyItem.IsValid() == false)
                {
                    continue;
                }

                // Lookup by exact serial string within the container loaded above.
                var keyRingStorageContainerItem = keyRingStorageContainer.SerialNumbers.FirstOrDefault(x => x.SerialNumber.Equals(serverKeyItem.SerialNumber));
                if (keyRingStorageContainerItem == null)
                {
                    // A new entry takes its deleted flag from the item, keeping the container flag
                    // in step with the stored item.
                    keyRingStorageContainerItem = new KeyItemContainerItemDto(serverKeyItem.SerialNumber, serverKeyItem.Deleted);
                    keyRingStorageContainer.SerialNumbers.Add(keyRingStorageContainerItem);
                }
                else
                {
                    // For an existing entry, the flag is overwritten from the item, so a revived
                    // item also revives its container entry.
                    keyRingStorageContainerItem.Deleted = serverKeyItem.Deleted;
                }

                var storeKeyItem = serverKeyItem;
                // When merging, the stored item is re-read (which re-reads the container from
                // storage) and combined with the incoming one; with no stored copy, the incoming
                // item is written as is.
                if (mergeKeyItems)
                {
                    var localKeyItem = this.GetKeyRingStorageDeviceKeyItem(serverKeyItem.SerialNumber);
                    if (localKeyItem != null)
                    {
                        // KeySyncHelper decides which data wins. The method name suggests the most
                        // recent change timestamps, but the rule lives in that helper.
                        storeKeyItem = KeySyncHelper.MergeKeyItemsToMostRecent(localKeyItem, serverKeyItem);
                    }
                }

                // The item goes through KeySyncSerializer, while the container below uses plain
                // Json.NET; the reader mirrors this split.
                var storeKeyItemAsJson = KeySyncSerializer.Serialize(storeKeyItem);
                var valueToSave = Encoding.UTF8.GetBytes(storeKeyItemAsJson);
                this._secureStorage.Store(keyRingStorageContainerItem.SecureStorageKey, valueToSave);
            }

            // Saved after the loop; if an exception escapes mid-batch, device JSON already written
            // has no matching container save.
            this.StoreKeyRingStorageContainer(keyRingStorageContainer);
        }

        /// <summary>
        /// Loads the whole container for a single lookup; returns null when the serial is not
        /// indexed.
        /// </summary>
        private KeyItemContainerItemDto GetKeyRingStorageKeyItemContainerItem(string serialNumber)
        {
            var keyRingStorageContainer = this.GetKeyRingStorageContainer();
            return keyRingStorageContainer.SerialNumbers.FirstOrDefault(x => x.SerialNumber.Equals(serialNumber));
        }

        /// <summary>
        /// Never returns null. A missing, empty, unreadable or list-less container is replaced by a
        /// new empty one, which is stored at once, so this read can write and send a change
        /// message.
        /// </summary>
        private KeyItemContainerDto GetKeyRingStorageContainer()
        {
            if (this._secureStorage.Contains(NormeBexConstants.KeyRingStorage.KeyRingStorageContainerKey) == false)
            {
                // Contains is checked first so that a missing container is created rather than
                // read.
                return this.CreateAndStoreKeyRingStorageContainer();
            }

            var value = this._secureStorage.Retrieve(NormeBexConstants.KeyRingStorage.KeyRingStorageContainerKey);
            if (value == null)
            {
                return this.CreateAndStoreKeyRingStorageContainer();
            }

            var json = Encoding.UTF8.GetString(value, 0, value.Length);
            if (string.IsNullOrWhiteSpace(json))
            {
                return this.CreateAndStoreKeyRingStorageContainer();
            }

            KeyItemContainerDto keyRingStorageContainer;
            try
            {
                keyRingStorageContainer = JsonConvert.DeserializeObject<KeyItemContainerDto>(json);
            }
            catch
            {
                // On a parse failure the stored container is overwritten with an empty one. Device
                // JSON entries stay in storage but are no longer reachable through lookups.
                return this.CreateAndStoreKeyRingStorageContainer();
            }

            // Covers JSON that parses to null or has no list, so callers can use SerialNumbers
            // without checks.
            if (keyRingStorageContainer?.SerialNumbers == null)
            {
                return this.CreateAndStoreKeyRingStorageContainer();
            }

            return keyRingStorageContainer;
        }

        /// <summary>
        /// Creates the empty container, persists it and returns it, so the first read on a fresh
        /// install leaves a stored container behind.
        /// </summary>
        private KeyItemContainerDto CreateAndStoreKeyRingStorageContainer()
        {
            var keyRingStorageContainer = new KeyItemContainerDto
            {
                SerialNumbers = new List<KeyItemContainerItemDto>(),
            };

            StoreKeyRingStorageContainer(keyRingStorageContainer);
            return keyRingStorageContainer;
        }

        /// <summary>
        /// Sorts the entries with KeyItemContainerItemDto.CompareTo, writes the container as UTF-8
        /// JSON and announces the change.
        /// </summary>
        private void StoreKeyRingStorageContainer(KeyItemContainerDto keyRingStorageContainerDto)
        {
            // Sorted by serial numbers for diff reasons.
            keyRingStorageContainerDto.SerialNumbers = keyRingStorageContainerDto.SerialNumbers.OrderBy(s => s).ToList();

            // Json.NET also writes the get-only SecureStorageKey. Because it has no setter, it is
            // ignored on reading and recomputed from the serial.
            var value = JsonConvert.SerializeObject(keyRingStorageContainerDto);
            var valueToSave = Encoding.UTF8.GetBytes(value);
            this._secureStorage.Store(NormeBexConstants.KeyRingStorage.KeyRingStorageContainerKey, valueToSave);

            // Sent with this manager as the sender after every container save, including saves
            // from reads that reset a damaged container.
            MessagingCenter.Send(this, NormeBexConstants.Messages.KeyRingStorageChanged);
        }

        /// <summary>
        /// The date is stored as Json.NET-serialized JSON in secure storage, and
        /// ReadLastKeySyncDate parses it back.
        /// </summary>
        public void StoreLastKeySyncDate(DateTime lastKeySyncDateTime)
        {
            var lastKeySyncDateTimeAsJson = JsonConvert.SerializeObject(lastKeySyncDateTime);
            var valueToSave = Encoding.UTF8.GetBytes(lastKeySyncDateTimeAsJson);
            this._secureStorage.Store(NormeBexConstants.KeyRingStorage.LastKeySyncDateKey, valueToSave);
        }

        /// <summary>
        /// After this, ReadLastKeySyncDate returns null until a new date is stored.
        /// </summary>
        public void ClearLastKeySyncDate()
        {
            this._secureStorage.Delete(NormeBexConstants.KeyRingStorage.LastKeySyncDateKey);
        }

        /// <summary>
        /// Returns null when the key is missing, its value is null or the text is blank.
        /// </summary>
        public DateTime? ReadLastKeySyncDate()
        {
            if (this._secureStorage.Contains(NormeBexConstants.KeyRingStorage.LastKeySyncDateKey) == false)
            {
                return null;
            }

            var value = this._secureStorage.Retrieve(NormeBexConstants.KeyRingStorage.LastKeySyncDateKey);
            if (value == null)
            {
                return null;
            }

            var json = Encoding.UTF8.GetString(value, 0, value.Length);
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }

            // Unlike the container read, no catch surrounds this parse, so malformed JSON surfaces
            // as a Json.NET exception to the caller.
            return JsonConvert.DeserializeObject<DateTime>(json);
        }

        /// <summary>
        /// Stored in the plain key-value store, not in secure storage.
        /// </summary>
        public void StoreIsAccountKeyItemSyncActive(bool active)
        {
            this._keyValueStore.Save(NormeBexConstants.KeyRingStorage.IsAccountKeyItemSyncActiveKey, active);
        }

        /// <summary>
        /// A missing value is first written as true, so the setting exists in storage after the
        /// first read.
        /// </summary>
        public bool ReadIsAccountKeyItemSyncActive()
        {
            // By default this setting shall be set to "true".
            if (this._keyValueStore.Contains(NormeBexConstants.KeyRingStorage.IsAccountKeyItemSyncActiveKey) == false)
            {
                this.StoreIsAccountKeyItemSyncActive(true);
            }

            // Loaded after the possible default write, so it returns true on a fresh install.
            return this._keyValueStore.Load<bool>(NormeBexConstants.KeyRingStorage.IsAccountKeyItemSyncActiveKey);
        }

        /// <summary>
        /// Plain key-value flag, the counterpart of ReadIsDeviceDataSyncActive.
        /// </summary>
        public void StoreIsDeviceDataSyncActive(bool active)
        {
            this._keyValueStore.Save(NormeBexConstants.KeyRingStorage.IsDeviceDataSyncActiveKey, active);
        }


        /// <summary>
        /// Same default-to-true pattern as ReadIsAccountKeyItemSyncActive: a missing value is
        /// stored as true and then loaded.
        /// </summary>
        public bool ReadIsDeviceDataSyncActive()
        {
            // By default this setting shall be set to "true".
            if (this._keyValueStore.Contains(NormeBexConstants.KeyRingStorage.IsDeviceDataSyncActiveKey) == false)
            {
                this.StoreIsDeviceDataSyncActive(true);
            }

            return this._keyValueStore.Load<bool>(NormeBexConstants.KeyRingStorage.IsDeviceDataSyncActiveKey);
        }

        /// <summary>
        /// The persisted index of devices, serialized as JSON under the container key.
        /// </summary>
        public class KeyItemContainerDto
        {
            /// <summary>
            /// Can be null right after deserialization; GetKeyRingStorageContainer replaces such a
            /// container with an empty one.
            /// </summary>
            public List<KeyItemContainerItemDto> SerialNumbers { get; set; }
        }

        /// <summary>
        /// One index entry: a serial, a deleted flag kept in step with the item, and the derived
        /// storage key of that device's JSON.
        /// </summary>
        public class KeyItemContainerItemDto : IComparable<KeyItemContainerItemDto>
        {
            /// <summary>
            /// Prefix for per-device JSON keys; the serial is appended to it in SecureStorageKey.
            /// </summary>
            private const string KeyRingStorageDeviceKeyItemKeyBase = "com.zalvaren.tools.key.ring.storage.device.key.item.key.";

            /// <summary>
            /// There is no parameterless constructor, so Json.NET builds entries through this one,
            /// matching parameter names to the JSON properties.
            /// </summary>
            public KeyItemContainerItemDto(string serialNumber, bool deleted)
            {
                this.SerialNumber = serialNumber;
                this.Deleted = deleted;
            }

            public string SerialNumber { get; set; }

            public bool Deleted { get; set; }

            /// <summary>
            /// Derived on each access, so changing SerialNumber also changes where the device JSON
            /// is looked up.
            /// </summary>
            public string SecureStorageKey
            {
                get
                {
                    return KeyRingStorageDeviceKeyItemKeyBase + this.SerialNumber;
                }
            }

            /// <summary>
            /// Ordering used when the container is saved: numeric when both serials parse as int,
            /// otherwise ordinal string order.
            /// </summary>
            public int CompareTo(KeyItemContainerItemDto other)
            {
                // Example: "9" and "10" both parse, so 9 < 10 puts "9" first, whereas ordinal
                // order would put "10" first because '1' < '9'.
                if (int.TryParse(this.SerialNumber, out var currentSerialNumber) &&
                    int.TryParse(other.SerialNumber, out var otherSerialNumber))
                {
                    return currentSerialNumber.CompareTo(otherSerialNumber);
                }

                // Used when either serial is not a valid int, such as a serial with letters or one
                // beyond int range.
                return string.Compare(this.SerialNumber, other.SerialNumber, StringComparison.Ordinal);
            }
        }
    }
}
