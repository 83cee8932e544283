/*
 * Declares the contract for key item synchronization: the current sync state, an event carrying a
 * KeyItemSyncState, a dirty flag and last sync date. It also covers async calls to check, fetch
 * and set sync items by serial number with cancellation, reading, updating and deleting key items,
 * and storing and reading two sync-active flags.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Zalvaren.App.Core.Enums;
using Tools.Service.Contract.KeySync;
using Tools.Service.Contract.KeySync.Dtos;

namespace Zalvaren.App.Core.Helper.Interfaces
{
    public interface IKeySyncManager
    {
        KeyItemSyncState CurrentState { get; }
        event EventHandler<KeyItemSyncState> OnSyncStatusChanged;
        bool IsDirty { get; }
        /// <summary>
        /// Returns an IKeySyncManager, so callers can chain further calls on the result.
        /// </summary>
        IKeySyncManager SubscribeForKeyRingStorageChanged();
        Task StartDailyKeySyncIfRequiredAsync();
        Task<IsKeySyncRequiredResponse> GetIsKeySyncRequired(CancellationToken token);
        Task<GetKeySyncItemsResponse> GetKeySyncItems(CancellationToken token);
        Task<SetKeySyncItemsResponse> SetKeySyncItemsAsync(List<string> requestedSerialNumbers, CancellationToken token);
        /// <summary>
        /// Nullable, so implementations may report no date.
        /// </summary>
        DateTime? LastKeySyncDate { get; }
        Task StartKeySync();
        Task<List<KeyItemDto>> GetAllActiveKeyItemsAsync();
        void DeleteKeyItem(KeyItemDto selectedKeyItem);
        void StoreIsAccountKeyItemSyncActive(bool active);
        bool ReadIsAccountKeyItemSyncActive();
        void StoreIsDeviceDataSyncActive(bool active);
        bool ReadIsDeviceDataSyncActive();
        void UpdateKeyItem(KeyItemDto selectedKeyItem);
    }
}
