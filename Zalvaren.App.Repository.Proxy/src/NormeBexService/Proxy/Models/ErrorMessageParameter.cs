/*
 * One named entry inside ErrorMessage.ErrorData; Value is typed object, so readers must cast it.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class ErrorMessageParameter
   {
      public string Name { get; set; }

      public object Value { get; set; }
   }
}
