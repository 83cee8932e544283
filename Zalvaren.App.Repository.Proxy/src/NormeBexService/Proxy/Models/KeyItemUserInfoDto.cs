/*
 * One user entry of a KeyItemDto, with a username, a pin, a deleted flag, and UTC times for last
 * change and last usage.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class KeyItemUserInfoDto
   {
      public bool Deleted { get; set; }
      public DateTime LastChangeDateUtc { get; set; }
      public string Username { get; set; }
      public string Pin { get; set; }
      public DateTime LastUsageDateUtc { get; set; }
   }
}
