/*
 * Holds a name, an email and a phone as free strings; ExtendedContactDataResponse uses it for
 * three of its entries.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class Contact 
   {
      public string Name { get; set; }
      public string Email { get; set; }
      public string Phone { get; set; }
   }
}
