/*
 * Request-side default-user part that holds only its UTC last-change time.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class KeySyncItemDefaultUserInfoDto
   {
      public DateTime LastChangeDateUtc { get; set; }
   }
}
