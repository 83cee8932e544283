/*
 * Error payload made of a heading, message, code, severity, named parameters and a correlation id.
 * ErrorData may hold any number of name/value pairs whose values are untyped objects.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class ErrorMessage
   {
      public string Heading { get; set; }

      public string Message { get; set; }

      public string ErrorCode { get; set; }

      public Severity Severity { get; set; }

      public IEnumerable<ErrorMessageParameter> ErrorData { get; set; }

      public string CorrelationId { get; set; }
   }
}
