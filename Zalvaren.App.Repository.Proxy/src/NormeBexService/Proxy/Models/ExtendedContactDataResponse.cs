/*
 * Groups four contacts: a ServiceContact for service, and plain Contact entries for company,
 * internal sales and agent.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class ExtendedContactDataResponse
   {
      public ServiceContact Service { get; set; }
      public Contact Company { get; set; }
      public Contact InternalSales { get; set; }
      public Contact Agent { get; set; }
   }
}
