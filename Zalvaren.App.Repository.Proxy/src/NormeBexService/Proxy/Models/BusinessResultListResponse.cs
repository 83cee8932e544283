/*
 * Wraps an array of T with a separate Count, and nothing here keeps Count equal to the array's
 * length.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class BusinessResultListResponse<T>
   {
      public T[] List { get; set; }
      public int Count { get; set; }
   }
}
