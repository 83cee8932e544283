/*
 * Exercises the key ring storage manager over in-memory stores. Each test builds a key ring with
 * MemoryStores.NewKeyRing, writes device keys, names, tags or former-format keys, and reads them
 * back through the same manager. Together the tests cover lookup by serial number, removing the
 * Bluetooth PIN apart from user authorizations, marking a whole key item deleted, and the importer
 * that moves former keys into the key ring. The last test registers a secure storage in the Ioc
 * container before it constructs a KeyRingStorageManager, and it keeps that order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JalvaVio.App.Core.Parametrization;
using JalvaVio.App.Droid.Plugins;
using NormeBex.View.ViewModel.MENU;
using Xamarin.Forms;
using ZALVAREN.Cryptogrphy;
using Zalvaren.App.Core.CrossPlatformPlugins;

namespace JalvaVio.App.Core.Tests
{
    public class KeyRingStorageManagerTests
    {
        [Fact]
        public void A_stored_device_key_is_found_by_its_serial_number_until_it_is_removed()
        {
            // The active count of 1 checked below relies on this key ring starting with no active
            // items.
            var keyRing = MemoryStores.NewKeyRing();

            // A Bluetooth PIN and a user authorization stored under the same serial number make
            // one key item, as the count of 1 shows.
            keyRing.StoreBluetoothAuthentication("SN1", "1234");
            keyRing.StoreUserAuthorization("SN1", "5678", "alice");

            Assert.Equal("1234", keyRing.ReadBluetoothAuthentication("SN1").Pin);
            Assert.Equal("5678", Assert.Single(keyRing.ReadUserAuthorizations("SN1")).Pin);
            // An unknown serial number reads as null, not as an exception.
            Assert.Null(keyRing.ReadBluetoothAuthentication("SN2"));
            Assert.Equal(1, keyRing.CountAllActiveKeyItems());

            // Removing the Bluetooth authentication leaves the user authorization of the same
            // serial number in place.
            keyRing.DeleteBluetoothAuthentication("SN1");
            Assert.Null(keyRing.ReadBluetoothAuthentication("SN1"));
            Assert.Single(keyRing.ReadUserAuthorizations("SN1"));

            // SN1's item is the only one, so index 0 is SN1's. Once it is marked deleted, its
            // authorizations are no longer read and the active count drops to 0.
            keyRing.MarkAsDeletedKeyItem(keyRing.GetKeyItemsAsync(false).Result[0]);
            Assert.Empty(keyRing.ReadUserAuthorizations("SN1"));
            Assert.Equal(0, keyRing.CountAllActiveKeyItems());
        }

        [Fact]
        public void A_device_name_and_tag_are_stored_for_a_device_not_yet_in_the_key_ring()
        {
            var keyRing = MemoryStores.NewKeyRing();

            // Neither serial number has a key item yet, and storing a name or a tag creates one,
            // so each serial number is found exactly once below.
            keyRing.StoreDeviceName("SN1", "Tank 1");
            keyRing.StoreDeviceTag("SN2", "LT-2");

            var items = keyRing.GetKeyItemsAsync(false).Result;
            Assert.Equal("Tank 1", Assert.Single(items, i => i.SerialNumber == "SN1").DeviceName);
            Assert.Equal("LT-2", Assert.Single(items, i => i.SerialNumber == "SN2").DeviceTag);
        }

        [Fact]
        public void The_key_importer_brings_the_former_keys_into_the_key_ring_and_clears_the_former_ones()
        {
            var keyRing = MemoryStores.NewKeyRing();
            // Two keys in the former format, with 28-byte and 32-byte arrays. Only the second one
            // carries a user, and OldKeys shows that user in parentheses after the serial number.
            keyRing.WriteKey("SN1", new byte[28], new byte[32], null);
            keyRing.WriteKey("SN2", new byte[28], new byte[32], "bob");
            var importer = new KeyRingStorageKeyImporterViewModel(keyRing);
            Assert.Equal(new[] { "SN1", "SN2 (bob)" }, importer.OldKeys);

            // After the import, no former entries are counted, both serial numbers are items in
            // writing order, and SN2's user has become its user authorization.
            importer.ImportOldKeys();

            Assert.Equal(0, keyRing.CountAllAvailableSensorDataOld());
            Assert.Equal(new[] { "SN1", "SN2" }, keyRing.GetKeyItemsAsync(false).Result.Select(i => i.SerialNumber));
            Assert.Equal("bob", Assert.Single(keyRing.ReadUserAuthorizations("SN2")).User);
        }

        [Fact]
        public void A_former_keys_random_number_and_hash_read_back_as_written_from_the_hosts_secure_storage()
        {
            // Called only to set up the in-memory stores; the key ring it returns is not used.
            MemoryStores.NewKeyRing();
            // The secure storage that the host registers, over the in-memory secure key-value store.
            var secureStorage = new SecureStorageUsingSecureKeyValueStore();
            // Registered before the manager on the next line is constructed.
            Zalvaren.App.Core.Ioc.Ioc.Current.RegisterSingle<IZalvarenSecureStorage>(secureStorage);
            var keyRing = new KeyRingStorageManager();
            var randomNumber = new byte[] { 0x5A, 0xC3, 0x28, 0xFF, 0x80, 0x07 };
            // The hash is SHA-256 over the random number. Both arrays are written, and then
            // compared byte for byte after SearchKey.
            var hashBytes = CryptoTools.CreateSha256Hash(randomNumber);

            keyRing.WriteKey("SN1", randomNumber, hashBytes, "bob");

            // SearchKey returns true and hands back both arrays through out parameters; the third
            // out value is discarded.
            Assert.True(keyRing.SearchKey("SN1", out var readRandomNumber, out var readHashBytes, out _));
            Assert.Equal(randomNumber, readRandomNumber);
            Assert.Equal(hashBytes, readHashBytes);

            // An entry that the storage wrote before, as UTF-8 text, still reads back.
            DependencyService.Get<ISecureKeyValueStore>().SaveSecureValue("former", string.Empty, new Dictionary<string, string>
            {
                { "com.zalvaren.secure.storage.using.secure.key.value.store.property.key", "{\"User\":\"Jürgen\"}" }
            });
            // An entry saved straight into the key-value store under the property key is seen by
            // Contains, and Retrieve returns the text's UTF-8 bytes. A non-ASCII character takes
            // two bytes.
            Assert.True(secureStorage.Contains("former"));
            Assert.Equal(Encoding.UTF8.GetBytes("{\"User\":\"Jürgen\"}"), secureStorage.Retrieve("former"));
        }
    }
}
