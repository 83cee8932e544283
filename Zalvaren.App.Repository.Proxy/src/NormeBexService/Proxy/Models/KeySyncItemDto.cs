/*
 * One entry the caller sends in GetKeySyncItemsRequest.KeySyncItems. It mirrors the device
 * identity, version and protection statuses of KeyItemDto. Its nested parts carry only change
 * times, plus usernames for users, and have no deleted flags, pins, keys or Psk values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class KeySyncItemDto
   {
      public DateTime LastChangeDateUtc { get; set; }
      public int Version { get; set; }
      public string SerialNumber { get; set; }
      public string DeviceName { get; set; }
      public string DeviceTag { get; set; }
      public int BluetoothProtectionStatus { get; set; }
      public int TcpIpProtectionStatus { get; set; }
      public int ParameterProtectionStatus { get; set; }
      public KeySyncItemTcpIpInfoDto TcpIpInfo { get; set; }
      public KeySyncItemBluetoothInfoDto BluetoothInfo { get; set; }
      public IEnumerable<KeySyncItemUserInfoDto> UserInfos { get; set; }
      public KeySyncItemDefaultUserInfoDto DefaultUserInfo { get; set; }
   }
}
