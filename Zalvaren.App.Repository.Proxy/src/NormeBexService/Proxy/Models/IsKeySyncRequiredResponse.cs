/*
 * Item returned by GetIsKeySyncRequiredAsync, holding the required flag plus a success flag, an
 * integer error status and an error message.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class IsKeySyncRequiredResponse
   {
      public int KeySyncErrorStatus { get; set; }
      public bool IsKeySyncRequired { get; set; }
      public string ErrorMessage { get; set; }
      public bool Success { get; set; }
   }
}
