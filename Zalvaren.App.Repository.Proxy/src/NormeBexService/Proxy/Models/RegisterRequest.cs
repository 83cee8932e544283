/*
 * Top-level registration model that combines a mandator id, a password and a request URL with the
 * nested account, address and device parts. Nothing here requires any nested part to be set.
 */
using System.Diagnostics.CodeAnalysis;

using JetBrains.Annotations;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class RegisterRequest
   {
      public int MandatorId { get; [UsedImplicitly] set; }
      public string Password { get; [UsedImplicitly] set; }
      public string RequestUrl { get; [UsedImplicitly] set; }
      public RegisterAccount Account { get; [UsedImplicitly] set; }
      public RegisterAccountAddress Address { get; [UsedImplicitly] set; }
      public DeviceRequest Device { get; [UsedImplicitly] set; }
   }
}
