/*
 * Address part of RegisterRequest, holding an organization, an integer country id, a street, a
 * postal code, a locality, a state and a phone number. All values except the country id are plain
 * strings, with no format checks here.
 */
using System.Diagnostics.CodeAnalysis;

using JetBrains.Annotations;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class RegisterAccountAddress
   {
      public string Organization { get; [UsedImplicitly] set; }
      public int CountryId { get; [UsedImplicitly] set; }
      public string Street { get; [UsedImplicitly] set; }
      public string PostalCode { get; [UsedImplicitly] set; }
      public string Locality { get; [UsedImplicitly] set; }
      public string State { get; [UsedImplicitly] set; }
      public string PhoneNumber { get; [UsedImplicitly] set; }
   }
}
