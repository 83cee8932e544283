/*
 * Describes one country by numeric id, description and country code, plus a selection flag and a
 * default mandator id.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class CountryInfo 
   {
      public int CountryId { get; set; }
      public string CountryDescription { get; set; }
      public bool IsSelected { get; set; }
      public int DefaultMandatorId { get; set; }
      public string CountryCode { get; set; }
   }
}
