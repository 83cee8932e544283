/*
 * Holds an InsertInfo together with a next-part number that is nullable.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class InsertInfoResponse
   {
      public int? NextPart { get; set; }
      public InsertInfo InsertInfo { get; set; }
   }
}
