/*
 * A numeric id and a description with a selection flag, all as plain settable properties.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class IdDescription
   {
      public int Id { get; set; }
      public string Description { get; set; }
      public bool IsSelected { get; set; }
   }
}
