/*
 * Wraps one result of type T; the proxies' single-item calls read their responses into it.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class BusinessResultItemResponse<T>
   {
      public T Item { get; set; }
   }
}
