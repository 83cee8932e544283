/*
 * Envelope that holds a single ErrorMessage under the Error property.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class ErrorMessageResponse
   {
      public ErrorMessage Error { get; set; }
   }
}
