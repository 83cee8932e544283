/*
 * One key item as returned in GetKeySyncItemsResponse.KeyItems. It carries the device identity, a
 * version, three integer protection statuses, and both its own and a most-recent change time. It
 * also nests TCP/IP, Bluetooth, default-user and per-user parts, and each part has its own deleted
 * flag and UTC change time. KeySyncItemDto is the request-side counterpart and lacks the pins,
 * keys and Psk.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class KeyItemDto
   {
      public bool Deleted { get; set; }
      public DateTime LastChangeDateUtc { get; set; }
      public int Version { get; set; }
      public string SerialNumber { get; set; }
      public string SerialNumberAscii { get; set; }
      public string DeviceName { get; set; }
      public string DeviceTag { get; set; }
      public DateTime MostRecentLastChangeDateUtc { get; set; }
      public int BluetoothProtectionStatus { get; set; }
      public int TcpIpProtectionStatus { get; set; }
      public int ParameterProtectionStatus { get; set; }
      public KeyItemTcpIpInfoDto TcpIpInfo { get; set; }
      public KeyItemBluetoothInfoDto BluetoothInfo { get; set; }
      public IEnumerable<KeyItemUserInfoDto> UserInfos { get; set; }
      public KeyItemDefaultUserInfoDto DefaultUserInfo { get; set; }
   }
}
