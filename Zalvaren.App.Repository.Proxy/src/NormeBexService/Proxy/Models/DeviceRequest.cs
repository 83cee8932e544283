/*
 * Device part of RegisterRequest; UsedImplicitly on the setters only tells analysis tools they are
 * used, with no effect at run time.
 */
using System.Diagnostics.CodeAnalysis;

using JetBrains.Annotations;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class DeviceRequest
   {
      public string DeviceIdentifier { get; [UsedImplicitly] set; }
      public string DeviceName { get; [UsedImplicitly] set; }
      public DeviceType DeviceType { get; [UsedImplicitly] set; }
   }
}
