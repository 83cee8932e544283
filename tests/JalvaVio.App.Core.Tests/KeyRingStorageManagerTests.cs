using System.Linq;
using NormeBex.View.ViewModel.MENU;

namespace JalvaVio.App.Core.Tests
{
    public class KeyRingStorageManagerTests
    {
        [Fact]
        public void A_stored_device_key_is_found_by_its_serial_number_until_it_is_removed()
        {
            // Each test gets fresh stores, so no keys carry over.
            var keyRing = MemoryStores.NewKeyRing();

            keyRing.StoreBluetoothAuthentication("SN1", "1234");
            keyRing.StoreUserAuthorization("SN1", "5678", "alice");

            Assert.Equal("1234", keyRing.ReadBluetoothAuthentication("SN1").Pin);
            Assert.Equal("5678", Assert.Single(keyRing.ReadUserAuthorizations("SN1")).Pin);
            Assert.Null(keyRing.ReadBluetoothAuthentication("SN2"));
            // The Bluetooth pin and the user authorization for SN1 make one key item.
            Assert.Equal(1, keyRing.CountAllActiveKeyItems());

            // Removing the Bluetooth pin keeps the user authorization.
            keyRing.DeleteBluetoothAuthentication("SN1");
            Assert.Null(keyRing.ReadBluetoothAuthentication("SN1"));
            Assert.Single(keyRing.ReadUserAuthorizations("SN1"));

            // Marking the item deleted hides its authorizations and drops the active count to 0.
            keyRing.MarkAsDeletedKeyItem(keyRing.GetKeyItemsAsync(false).Result[0]);
            Assert.Empty(keyRing.ReadUserAuthorizations("SN1"));
            Assert.Equal(0, keyRing.CountAllActiveKeyItems());
        }

        [Fact]
        public void A_device_name_and_tag_are_stored_for_a_device_not_yet_in_the_key_ring()
        {
            var keyRing = MemoryStores.NewKeyRing();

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
            keyRing.WriteKey("SN1", new byte[28], new byte[32], null);
            keyRing.WriteKey("SN2", new byte[28], new byte[32], "bob");
            var importer = new KeyRingStorageKeyImporterViewModel(keyRing);
            // A key with a user is listed as the serial followed by the user in parentheses.
            Assert.Equal(new[] { "SN1", "SN2 (bob)" }, importer.OldKeys);

            importer.ImportOldKeys();

            Assert.Equal(0, keyRing.CountAllAvailableSensorDataOld());
            // Imported items carry the bare serial; the user moves into the user authorization.
            Assert.Equal(new[] { "SN1", "SN2" }, keyRing.GetKeyItemsAsync(false).Result.Select(i => i.SerialNumber));
            Assert.Equal("bob", Assert.Single(keyRing.ReadUserAuthorizations("SN2")).User);
        }
    }
}
