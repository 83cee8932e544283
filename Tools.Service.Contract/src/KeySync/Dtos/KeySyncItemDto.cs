/*
 * Mirrors KeyItemDto without the Deleted marks, SerialNumberAscii, MostRecentLastChangeDateUtc and
 * the secret fields.
 */
using System;
using System.Collections.Generic;
using Tools.Service.Contract.KeySync.Enums;
using ZALVAREN.APP.ServiceInterface.KeyRingStorage;

namespace Tools.Service.Contract.KeySync.Dtos
{
    /// <summary>
    /// A key item as sent for comparison: change dates and user names, no PINs or keys.
    /// </summary>
    public class KeySyncItemDto
    {
        public DateTime LastChangeDateUtc { get; set; }
        public KeyItemVersion Version { get; set; }
        public string SerialNumber { get; set; }
        public string DeviceName { get; set; }
        public string DeviceTag { get; set; }
        public BluetoothProtection BluetoothProtectionStatus { get; set; }
        public TcpIpProtection TcpIpProtectionStatus { get; set; }
        public ParameterProtection ParameterProtectionStatus { get; set; }
        public KeySyncItemTcpIpInfoDto TcpIpInfo { get; set; }
        public KeySyncItemBluetoothInfoDto BluetoothInfo { get; set; }
        /// <summary>
        /// Unlike KeyItemDto.UserInfos, this list has no initializer, so it is null unless a caller
        /// sets it.
        /// </summary>
        public List<KeySyncItemUserInfoDto> UserInfos { get; set; }
        public KeySyncItemDefaultUserInfoDto DefaultUserInfo { get; set; }
    }
}
