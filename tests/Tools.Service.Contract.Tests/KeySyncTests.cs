/*
 * Unit tests of the key sync helpers. They cover merging two copies of one item, cleaning up after
 * a sync, hashing and serialisation. Item builds a Version1 item with a serial number and an
 * item-level change date. Older and Newer are one hour apart, so each test decides which copy is
 * newer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tools.Service.Contract.KeySync.Dtos;
using Tools.Service.Contract.KeySync.Enums;
using Tools.Service.Contract.KeySync.Helper;
using Xunit;

namespace Tools.Service.Contract.Tests
{
    public class KeySyncTests
    {
        private static readonly DateTime Older = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly DateTime Newer = Older.AddHours(1);

        private static KeyItemDto Item(string serialNumber, DateTime changed) => new KeyItemDto
        {
            SerialNumber = serialNumber,
            Version = KeyItemVersion.Version1,
            LastChangeDateUtc = changed
        };

        [Fact]
        public void Merge_takes_each_part_and_user_from_the_copy_changed_last()
        {
            // The local copy is newer at item level and for anna, but older for Bluetooth. The
            // incoming copy alone has TCP/IP data and the user ben.
            var local = Item("1", Newer);
            local.DeviceName = "local name";
            local.BluetoothInfo = new KeyItemBluetoothInfoDto { Pin = "local pin", LastChangeDateUtc = Older };
            local.UserInfos.Add(new KeyItemUserInfoDto { Username = "anna", Pin = "1", LastChangeDateUtc = Newer });
            var incoming = Item("1", Older);
            incoming.DeviceName = "incoming name";
            incoming.BluetoothInfo = new KeyItemBluetoothInfoDto { Pin = "incoming pin", LastChangeDateUtc = Newer };
            incoming.TcpIpInfo = new KeyItemTcpIpInfoDto { Psk = "psk", LastChangeDateUtc = Older };
            incoming.UserInfos.Add(new KeyItemUserInfoDto { Username = "anna", Pin = "2", LastChangeDateUtc = Older });
            incoming.UserInfos.Add(new KeyItemUserInfoDto { Username = "ben", Pin = "3", LastChangeDateUtc = Older });

            var merged = KeySyncHelper.MergeKeyItemsToMostRecent(local, incoming);

            // Item-level fields such as the name follow the item date, which is newer locally.
            Assert.Equal("local name", merged.DeviceName);
            Assert.Equal("incoming pin", merged.BluetoothInfo.Pin);
            Assert.Equal("psk", merged.TcpIpInfo.Psk);
            // Anna keeps the local PIN 1 because her local entry is newer; ben is added from the
            // incoming copy.
            Assert.Equal(new[] { "anna:1", "ben:3" }, merged.UserInfos.Select(u => u.Username + ":" + u.Pin));
            // The merged item's most recent date is the latest of all its part and user dates,
            // here Newer.
            Assert.Equal(Newer, merged.MostRecentLastChangeDateUtc);

            // On equal dates the incoming copy wins, so a local write that leaves the date alone
            // (an undelete) is kept.
            var stored = Item("1", Older);
            stored.Deleted = true;
            var written = Item("1", Older);
            // Both dates are Older, so the incoming copy, which is not deleted, wins.
            Assert.False(KeySyncHelper.MergeKeyItemsToMostRecent(stored, written).Deleted);
        }

        [Fact]
        public void Cleanup_after_a_sync_drops_deleted_items_and_deleted_parts()
        {
            var deleted = Item("1", Older);
            deleted.Deleted = true;
            var withDeletedParts = Item("2", Older);
            withDeletedParts.TcpIpInfo = new KeyItemTcpIpInfoDto { Deleted = true };
            withDeletedParts.BluetoothInfo = new KeyItemBluetoothInfoDto { Pin = "1" };
            withDeletedParts.UserInfos.Add(new KeyItemUserInfoDto { Username = "anna", Deleted = true });
            withDeletedParts.UserInfos.Add(new KeyItemUserInfoDto { Username = "ben" });
            var untouched = Item("3", Older);

            // The result splits the items into those to delete and those to update.
            var result = KeySyncHelper.GetAllKeyItemsToCleanUpAfterSuccessfulSync(new List<KeyItemDto> { deleted, withDeletedParts, untouched });

            Assert.Equal(new[] { "1" }, result.CleanedUpKeyItemsToDelete.Select(k => k.SerialNumber));
            // Item 3 has nothing deleted and appears in neither list, so the single update is item
            // 2 with its deleted parts removed.
            var updated = Assert.Single(result.CleanedUpKeyItemsToUpdate);
            Assert.Null(updated.TcpIpInfo);
            Assert.NotNull(updated.BluetoothInfo);
            Assert.Equal(new[] { "ben" }, updated.UserInfos.Select(u => u.Username));
        }

        [Fact]
        public void Hash_ignores_the_order_of_the_items_but_not_a_deletion()
        {
            var a = Item("1", Older);
            var b = Item("2", Older);
            var hash = KeySyncHasher.GetSHA256Hash(new[] { a, b });

            Assert.Equal(hash, KeySyncHasher.GetSHA256Hash(new[] { b, a }));
            // 64 lowercase hex characters are the 32 bytes of a SHA-256 digest.
            Assert.Matches("^[0-9a-f]{64}$", hash);
            b.Deleted = true;
            Assert.NotEqual(hash, KeySyncHasher.GetSHA256Hash(new[] { a, b }));
        }

        [Fact]
        public void Stored_items_read_back_as_the_latest_version_and_text_without_an_item_throws()
        {
            var item = Item("1", Older);
            // An item stored with version 0 is read back as Version1, keeping its advertising key
            // bytes and date.
            item.Version = 0;
            item.BluetoothInfo = new KeyItemBluetoothInfoDto { AdvertisingKey = new byte[] { 1, 2 } };

            var read = KeySyncSerializer.DeserializeToLatestVersion(KeySyncSerializer.Serialize(item));

            Assert.Equal(KeyItemVersion.Version1, read.Version);
            Assert.Equal(new byte[] { 1, 2 }, read.BluetoothInfo.AdvertisingKey);
            Assert.Equal(Older, read.LastChangeDateUtc);
            // The JSON text "null" holds no item and must throw.
            Assert.ThrowsAny<Exception>(() => KeySyncSerializer.DeserializeToLatestVersion("null"));
            // An item built with no data at all does not count as valid.
            Assert.False(new KeyItemDto().IsValid());
        }
    }
}
