/*
 * Holds a website URL, an email and a phone number as strings, with no format checks here.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class ContactDataResponse
   {
      public string WebSiteUrl { get; set; }
      public string Email { get; set; }
      public string Phone { get; set; }
   }
}
