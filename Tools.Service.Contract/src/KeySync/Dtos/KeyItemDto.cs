/*
 * The full key item as exchanged and stored, secrets included; KeySyncItemDto is the form without
 * them. KeySyncHelper merges two copies part by part by change date, KeySyncHasher fingerprints a
 * set of them, and KeySyncSerializer stores one as JSON.
 */
using System;
using System.Collections.Generic;
using Tools.Service.Contract.KeySync.Enums;
using ZALVAREN.APP.ServiceInterface.KeyRingStorage;

namespace Tools.Service.Contract.KeySync.Dtos
{
    /// <summary>
    /// The keys of one device, with a change date and a Deleted mark on the item and on each part.
    /// </summary>
    public class KeyItemDto
    {
        public bool Deleted { get; set; }
        public DateTime LastChangeDateUtc { get; set; }
        public KeyItemVersion Version { get; set; }
        public string SerialNumber { get; set; }
        public string SerialNumberAscii { get; set; }
        public string DeviceName { get; set; }
        public string DeviceTag { get; set; }
        /// <summary>
        /// Set from GetMostRecentLastChangeDateUtc after a merge: the latest of the item's date and
        /// the dates of its parts and users.
        /// </summary>
        public DateTime MostRecentLastChangeDateUtc { get; set; }
        public BluetoothProtection BluetoothProtectionStatus { get; set; }
        public TcpIpProtection TcpIpProtectionStatus { get; set; }
        public ParameterProtection ParameterProtectionStatus { get; set; }
        public KeyItemTcpIpInfoDto TcpIpInfo { get; set; }
        public KeyItemBluetoothInfoDto BluetoothInfo { get; set; }
        /// <summary>
        /// Starts as an empty list. GetMostRecentLastChangeDateUtc enumerates it with no null
        /// check, so it must hold a list when that method runs.
        /// </summary>
        public List<KeyItemUserInfoDto> UserInfos { get; set; } = new List<KeyItemUserInfoDto>();
        public KeyItemDefaultUserInfoDto DefaultUserInfo { get; set; }
    }
}
