/*
 * Bluetooth part of a KeyItemDto, holding a deleted flag, a UTC change time, a pin, advertising
 * key bytes and a 64-bit advertising counter.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class KeyItemBluetoothInfoDto
   {
      public bool Deleted { get; set; }
      public DateTime LastChangeDateUtc { get; set; }
      public string Pin { get; set; }
      public byte[] AdvertisingKey { get; set; }
      public long AdvertisingCounter { get; set; }
   }
}
