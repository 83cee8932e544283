/*
 * Pairs a numeric serial number with an InsertState value and holds nothing else.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class InsertInfo 
   {
      public long SerialNumber { get; set; }
      public InsertState State { get; set; }
   }
}
