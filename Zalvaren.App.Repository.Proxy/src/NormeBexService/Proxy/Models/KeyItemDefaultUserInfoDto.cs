/*
 * Default-user part of a KeyItemDto, holding a deleted flag, a UTC change time and a pin.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class KeyItemDefaultUserInfoDto
   {
      public bool Deleted { get; set; }
      public DateTime LastChangeDateUtc { get; set; }
      public string Pin { get; set; }
   }
}
