/*
 * Tests that KeySyncManager sends the local key ring's items to the device key repository and
 * merges the items it gets back. The merge happens part by part: the Bluetooth PIN, each user and
 * the device name are each taken from whichever copy is newer. A stub registered in the shared Ioc
 * container records the request and answers with prepared items. The results are read back from
 * the in-memory key ring and from the manager's active items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JalvaVio.App.Core.Tests;
using NormeBex.Business.SET;
using Tools.Service.Contract.KeySync;
using Tools.Service.Contract.KeySync.Dtos;
using Tools.Service.Contract.KeySync.Enums;
using Zalvaren.App.Logging;
using Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces;

namespace NormeBex.Business.Tests
{
    public class KeySyncManagerTests
    {
        // The service's side of the sync: answers with its items and keeps what it was sent.
        private class ServiceKeys : IDeviceKeyRepository
        {
            public List<KeyItemDto> Items = new List<KeyItemDto>();
            /// <summary>
            /// Stays null until GetKeySyncItemsAsync runs; it then holds the exact list the manager
            /// sent.
            /// </summary>
            public List<KeySyncItemDto> Received;

            public Task<IsKeySyncRequiredResponse> GetIsKeySyncRequiredAsync(int version, string hash) => throw new NotSupportedException();

            public Task<GetKeySyncItemsResponse> GetKeySyncItemsAsync(List<KeySyncItemDto> keySyncItemList)
            {
                Received = keySyncItemList;
                // A successful answer with no error status, so the manager goes on to merge the
                // returned Items.
                return Task.FromResult(new GetKeySyncItemsResponse { Success = true, KeySyncErrorStatus = KeySyncErrorStatus.None, KeyItems = Items });
            }

            public Task<SetKeySyncItemsResponse> SetKeySyncItemsAsync(List<KeyItemDto> keySyncItemList) => throw new NotSupportedException();
        }

        [Fact]
        public async Task Service_items_are_merged_into_the_local_key_ring_part_by_part_keeping_the_newer_one()
        {
            var keyRing = MemoryStores.NewKeyRing();
            keyRing.StoreBluetoothAuthentication("SN1", "1111");
            keyRing.StoreUserAuthorization("SN1", "2222", "alice");
            var now = DateTime.UtcNow;
            var service = new ServiceKeys();
            // Against the local entries stored just before: the service's Bluetooth PIN is an hour
            // newer, so 9999 should win. Alice's service PIN is an hour older, so the local 2222
            // should stay. Bob exists only on the service and should be added.
            service.Items.Add(new KeyItemDto
            {
                SerialNumber = "SN1",
                Version = KeyItemVersion.Version1,
                DeviceName = "Tank 1",
                LastChangeDateUtc = now.AddHours(1),
                BluetoothInfo = new KeyItemBluetoothInfoDto { Pin = "9999", LastChangeDateUtc = now.AddHours(1) },
                UserInfos = new List<KeyItemUserInfoDto>
                {
                    new KeyItemUserInfoDto { Username = "alice", Pin = "0000", LastChangeDateUtc = now.AddHours(-1) },
                    new KeyItemUserInfoDto { Username = "bob", Pin = "3333", LastChangeDateUtc = now.AddHours(-1) }
                }
            });
            Zalvaren.App.Core.Ioc.Ioc.Current.RegisterSingle<IDeviceKeyRepository>(service);
            // The manager is built with null for its first argument and a logger that writes
            // nowhere.
            var manager = new KeySyncManager(null, new Logger<KeySyncManager>(Serilog.Core.Logger.None));

            var response = await manager.GetKeySyncItems(CancellationToken.None);

            Assert.NotNull(response);
            // Only SN1 was stored locally, so exactly one item is sent.
            Assert.Equal("SN1", Assert.Single(service.Received).SerialNumber);
            Assert.Equal("9999", keyRing.ReadBluetoothAuthentication("SN1").Pin);
            var users = keyRing.ReadUserAuthorizations("SN1").ToDictionary(u => u.User, u => u.Pin);
            Assert.Equal("2222", users["alice"]);
            Assert.Equal("3333", users["bob"]);
            // The device name exists only on the service copy, so it must come through the merge.
            Assert.Equal("Tank 1", (await manager.GetAllActiveKeyItemsAsync()).Single().DeviceName);
        }
    }
}
