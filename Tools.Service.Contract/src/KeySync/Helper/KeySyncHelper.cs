using System;
using System.Collections.Generic;
using System.Linq;
using Tools.Service.Contract.KeySync.Dtos;

namespace Tools.Service.Contract.KeySync.Helper
{
    /// <summary>
    /// The rules by which key items of app and server are joined and tidied.
    /// </summary>
    public static class KeySyncHelper
    {
        /// <summary>
        /// Joins two copies of the same key item part by part: the item's own fields, each of the
        /// Tcp/Ip, Bluetooth and default user parts and each user (by user name) come from the
        /// copy with the later change date; on equal dates from the incoming copy.
        /// </summary>
        public static KeyItemDto MergeKeyItemsToMostRecent(KeyItemDto localKeyItem, KeyItemDto incomingKeyItem)
        {
            var head = Newer(localKeyItem, incomingKeyItem, k => k.LastChangeDateUtc);
            var merged = new KeyItemDto
            {
                Deleted = head.Deleted,
                LastChangeDateUtc = head.LastChangeDateUtc,
                Version = head.Version,
                SerialNumber = head.SerialNumber,
                SerialNumberAscii = head.SerialNumberAscii,
                DeviceName = head.DeviceName,
                DeviceTag = head.DeviceTag,
                BluetoothProtectionStatus = head.BluetoothProtectionStatus,
                TcpIpProtectionStatus = head.TcpIpProtectionStatus,
                ParameterProtectionStatus = head.ParameterProtectionStatus,
                TcpIpInfo = Newer(localKeyItem.TcpIpInfo, incomingKeyItem.TcpIpInfo, p => p.LastChangeDateUtc),
                BluetoothInfo = Newer(localKeyItem.BluetoothInfo, incomingKeyItem.BluetoothInfo, p => p.LastChangeDateUtc),
                DefaultUserInfo = Newer(localKeyItem.DefaultUserInfo, incomingKeyItem.DefaultUserInfo, p => p.LastChangeDateUtc),
                UserInfos = MergeUserInfos(localKeyItem.UserInfos, incomingKeyItem.UserInfos)
            };
            merged.MostRecentLastChangeDateUtc = GetMostRecentLastChangeDateUtc(merged);
            return merged;
        }

        /// <summary>
        /// After a sync the server holds every deletion, so the marks are no longer needed: items
        /// marked deleted are to be removed, and items that keep deleted parts or users are to be
        /// written again without them.
        /// </summary>
        public static KeySyncCleanUpResult GetAllKeyItemsToCleanUpAfterSuccessfulSync(IEnumerable<KeyItemDto> keyItems)
        {
            var result = new KeySyncCleanUpResult();
            foreach (var keyItem in keyItems)
            {
                if (keyItem.Deleted)
                {
                    result.CleanedUpKeyItemsToDelete.Add(keyItem);
                    continue;
                }

                var hasDeletedParts = keyItem.TcpIpInfo?.Deleted == true ||
                                      keyItem.BluetoothInfo?.Deleted == true ||
                                      keyItem.DefaultUserInfo?.Deleted == true ||
                                      keyItem.UserInfos != null && keyItem.UserInfos.Any(u => u.Deleted);
                if (!hasDeletedParts)
                {
                    continue;
                }

                if (keyItem.TcpIpInfo?.Deleted == true) keyItem.TcpIpInfo = null;
                if (keyItem.BluetoothInfo?.Deleted == true) keyItem.BluetoothInfo = null;
                if (keyItem.DefaultUserInfo?.Deleted == true) keyItem.DefaultUserInfo = null;
                keyItem.UserInfos = keyItem.UserInfos?.Where(u => !u.Deleted).ToList();
                result.CleanedUpKeyItemsToUpdate.Add(keyItem);
            }

            return result;
        }

        private static List<KeyItemUserInfoDto> MergeUserInfos(List<KeyItemUserInfoDto> local, List<KeyItemUserInfoDto> incoming)
        {
            var merged = new List<KeyItemUserInfoDto>();
            foreach (var userInfo in (local ?? new List<KeyItemUserInfoDto>()).Concat(incoming ?? new List<KeyItemUserInfoDto>()))
            {
                var index = merged.FindIndex(u => u.Username == userInfo.Username);
                if (index < 0)
                {
                    merged.Add(userInfo);
                }
                else if (userInfo.LastChangeDateUtc >= merged[index].LastChangeDateUtc)
                {
                    merged[index] = userInfo;
                }
            }

            return merged;
        }

        /// <summary>
        /// The latest change date of the item and of each of its parts and users.
        /// </summary>
        public static DateTime GetMostRecentLastChangeDateUtc(KeyItemDto keyItem)
        {
            var dates = new List<DateTime> { keyItem.LastChangeDateUtc };
            if (keyItem.TcpIpInfo != null) dates.Add(keyItem.TcpIpInfo.LastChangeDateUtc);
            if (keyItem.BluetoothInfo != null) dates.Add(keyItem.BluetoothInfo.LastChangeDateUtc);
            if (keyItem.DefaultUserInfo != null) dates.Add(keyItem.DefaultUserInfo.LastChangeDateUtc);
            dates.AddRange(keyItem.UserInfos.Select(u => u.LastChangeDateUtc));
            return dates.Max();
        }

        private static T Newer<T>(T local, T incoming, Func<T, DateTime> lastChangeDateUtc) where T : class
        {
            if (local == null) return incoming;
            if (incoming == null) return local;
            return lastChangeDateUtc(local) > lastChangeDateUtc(incoming) ? local : incoming;
        }
    }

    /// <summary>
    /// What GetAllKeyItemsToCleanUpAfterSuccessfulSync found.
    /// </summary>
    public class KeySyncCleanUpResult
    {
        public List<KeyItemDto> CleanedUpKeyItemsToDelete { get; } = new List<KeyItemDto>();

        public List<KeyItemDto> CleanedUpKeyItemsToUpdate { get; } = new List<KeyItemDto>();
    }
}
