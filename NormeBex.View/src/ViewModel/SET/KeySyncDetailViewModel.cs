/*
 * Shows the entries of one key item DTO as sections and lets each entry be flagged as deleted.
 * SetKeyItemDto must come first: it keeps the DTO, raises SerialNumber and builds KeyItemDetails,
 * and the Mark methods use that DTO. Each mark sets the entry's Deleted flag in the DTO itself,
 * hands the whole DTO to the sync manager and rebuilds the sections, so the rows show the DTO's
 * current flags.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using NormeBex.Contracts.SET.Enums;
using NormeBex.Contracts.SET.Models;
using Tools.Service.Contract.KeySync.Dtos;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.ViewModelBase;

namespace NormeBex.View.ViewModel.SET
{
    /// <summary>
    /// The sections of one key item (TCP/IP, Bluetooth, default user, users); marking a section as
    /// deleted stores the key item and rebuilds the sections.
    /// </summary>
    public class KeySyncDetailViewModel : ViewModelBase
    {
        private readonly IKeySyncManager _keySyncManager;
        private KeyItemDto _keyItem;

        public KeySyncDetailViewModel(IKeySyncManager keySyncManager)
        {
            _keySyncManager = keySyncManager;
        }

        public string SerialNumber => _keyItem?.SerialNumber;

        public ObservableCollection<KeySyncSubDetailContainer> KeyItemDetails { get; } = new ObservableCollection<KeySyncSubDetailContainer>();

        public void SetKeyItemDto(KeyItemDto keyItem)
        {
            _keyItem = keyItem;
            OnPropertyChanged(nameof(SerialNumber));
            BuildDetails();
        }

        public void MarkTcpIpInfoAsDeleted() => MarkAsDeleted(_keyItem.TcpIpInfo, i => i.Deleted = true);

        public void MarkBluetoothInfoAsDeleted() => MarkAsDeleted(_keyItem.BluetoothInfo, i => i.Deleted = true);

        public void MarkDefaultUserInfoAsDeleted() => MarkAsDeleted(_keyItem.DefaultUserInfo, i => i.Deleted = true);

        /// <summary>
        /// index is the position in UserInfos, the same value BuildDetails stores in a user row's
        /// Index. An index out of range throws from the list indexer.
        /// </summary>
        public void MarkUserInfoAsDeleted(int index) => MarkAsDeleted(_keyItem.UserInfos[index], i => i.Deleted = true);

        /// <summary>
        /// A null entry is skipped, so nothing is stored or rebuilt for it. The generic action
        /// gives all four entry types one path.
        /// </summary>
        private void MarkAsDeleted<T>(T info, Action<T> markDeleted) where T : class
        {
            if (info == null)
            {
                return;
            }

            markDeleted(info);
            // The whole key item is passed on, not just the changed entry.
            _keySyncManager.UpdateKeyItem(_keyItem);
            BuildDetails();
        }

        private void BuildDetails()
        {
            // The sections are rebuilt from scratch each time, and a null key item leaves the list
            // empty.
            KeyItemDetails.Clear();
            if (_keyItem == null)
            {
                return;
            }

            if (_keyItem.TcpIpInfo != null)
            {
                // The three single entries use index 0; Index only tells rows apart for users.
                Add(KeySyncSubItemTypeEnum.Tcp, "TCP IP", _keyItem.TcpIpInfo.Deleted, 0, _keyItem.TcpIpInfo.LastChangeDateUtc,
                    new Dictionary<string, string> { { "Psk", _keyItem.TcpIpInfo.Psk } });
            }

            if (_keyItem.BluetoothInfo != null)
            {
                Add(KeySyncSubItemTypeEnum.Bluetooth, "Bluetooth", _keyItem.BluetoothInfo.Deleted, 0, _keyItem.BluetoothInfo.LastChangeDateUtc,
                    new Dictionary<string, string> { { "Pin", _keyItem.BluetoothInfo.Pin }, { "AdvertisingCounter", _keyItem.BluetoothInfo.AdvertisingCounter.ToString() } });
            }

            if (_keyItem.DefaultUserInfo != null)
            {
                Add(KeySyncSubItemTypeEnum.DefaultUser, "Default user", _keyItem.DefaultUserInfo.Deleted, 0, _keyItem.DefaultUserInfo.LastChangeDateUtc,
                    new Dictionary<string, string> { { "Pin", _keyItem.DefaultUserInfo.Pin } });
            }

            // UserInfos is read without a null check, so it must be a list here, even if an empty
            // one.
            for (var index = 0; index < _keyItem.UserInfos.Count; index++)
            {
                var userInfo = _keyItem.UserInfos[index];
                Add(KeySyncSubItemTypeEnum.User, "User " + userInfo.Username, userInfo.Deleted, index, userInfo.LastChangeDateUtc,
                    new Dictionary<string, string> { { "Username", userInfo.Username }, { "Pin", userInfo.Pin }, { "LastUsageDateUtc", userInfo.LastUsageDateUtc.ToString("g") } });
            }
        }

        private void Add(KeySyncSubItemTypeEnum type, string description, bool deleted, int index, DateTime lastChangeDateUtc, IDictionary<string, string> items)
        {
            // Every section gets its last change time appended under "LastChangeDateUtc". It is
            // formatted with the culture's short general pattern and is not converted from UTC.
            items.Add("LastChangeDateUtc", lastChangeDateUtc.ToString("g"));
            // A deleted entry keeps its row, and its description gets " (deleted)" appended, for
            // example "Bluetooth (deleted)".
            KeyItemDetails.Add(new KeySyncSubDetailContainer
            {
                Description = deleted ? description + " (deleted)" : description,
                Deleted = deleted,
                KeySyncSubItemTypeEnum = type,
                Index = index,
                SubDetailItemsToShow = items
            });
        }
    }
}
