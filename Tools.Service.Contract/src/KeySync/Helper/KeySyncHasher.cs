using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Tools.Service.Contract.KeySync.Dtos;

namespace Tools.Service.Contract.KeySync.Helper
{
    /// <summary>
    /// Fingerprint of a set of key items, which app and server compare to tell whether a sync is
    /// needed. It covers serial numbers, versions, Deleted marks and change dates of the items
    /// and their parts, not the secrets; the order of the items does not matter.
    /// </summary>
    public static class KeySyncHasher
    {
        public static string GetSHA256Hash(IEnumerable<KeyItemDto> keyItems)
        {
            var text = new StringBuilder();
            foreach (var keyItem in keyItems.OrderBy(k => k.SerialNumber, StringComparer.Ordinal))
            {
                text.Append(keyItem.SerialNumber).Append('|').Append((int)keyItem.Version)
                    .Append(Part(keyItem.Deleted, keyItem.LastChangeDateUtc))
                    .Append(keyItem.TcpIpInfo == null ? "|-" : Part(keyItem.TcpIpInfo.Deleted, keyItem.TcpIpInfo.LastChangeDateUtc))
                    .Append(keyItem.BluetoothInfo == null ? "|-" : Part(keyItem.BluetoothInfo.Deleted, keyItem.BluetoothInfo.LastChangeDateUtc))
                    .Append(keyItem.DefaultUserInfo == null ? "|-" : Part(keyItem.DefaultUserInfo.Deleted, keyItem.DefaultUserInfo.LastChangeDateUtc));
                foreach (var userInfo in (keyItem.UserInfos ?? new List<KeyItemUserInfoDto>()).OrderBy(u => u.Username, StringComparer.Ordinal))
                {
                    text.Append('|').Append(userInfo.Username).Append(Part(userInfo.Deleted, userInfo.LastChangeDateUtc));
                }

                text.Append('\n');
            }

            using (var sha256 = SHA256.Create())
            {
                var hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(text.ToString()));
                return string.Concat(hash.Select(b => b.ToString("x2", CultureInfo.InvariantCulture)));
            }
        }

        private static string Part(bool deleted, DateTime lastChangeDateUtc)
        {
            return "|" + (deleted ? "1" : "0") + "|" + lastChangeDateUtc.Ticks.ToString(CultureInfo.InvariantCulture);
        }
    }
}
