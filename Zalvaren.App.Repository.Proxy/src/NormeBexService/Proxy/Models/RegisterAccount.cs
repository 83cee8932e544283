/*
 * Account part of RegisterRequest, holding an email, first and last names, two title fields, a
 * department, a time zone id string, and integer language and salutation ids. The setters carry
 * UsedImplicitly, a JetBrains annotation that only tells analysis tools they are used without a
 * direct reference.
 */
using System.Diagnostics.CodeAnalysis;

using JetBrains.Annotations;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class RegisterAccount
   {
      public string Email { get; [UsedImplicitly] set; }
      public string FirstName { get; [UsedImplicitly] set; }
      public string LastName { get; [UsedImplicitly] set; }
      public int LanguageId { get; [UsedImplicitly] set; }
      public int SalutationId { get; [UsedImplicitly] set; }
      public string Title { get; [UsedImplicitly] set; }
      public string Title2 { get; [UsedImplicitly] set; }
      public string Department { get; [UsedImplicitly] set; }
      public string TimeZoneId { get; [UsedImplicitly] set; }
   }
}
