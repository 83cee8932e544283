/*
 * TCP/IP part of a KeyItemDto, holding a deleted flag, a UTC change time and a Psk string.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class KeyItemTcpIpInfoDto
   {
      public bool Deleted { get; set; }
      public DateTime LastChangeDateUtc { get; set; }
      public string Psk { get; set; }
   }
}
