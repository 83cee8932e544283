/*
 * Request-side user entry with a username and its UTC last-change time, but no pin or usage time.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class KeySyncItemUserInfoDto
   {
      public DateTime LastChangeDateUtc { get; set; }
      public string Username { get; set; }
   }
}
