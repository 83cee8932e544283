/*
 * Account details returned by GetAccountDetailsAsync. They cover contact and address fields and
 * integer ids for mandator, country and language, together with their display names. They also
 * hold the key-sharing flag, time zone id, state and an optional customer id.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
    [ExcludeFromCodeCoverage]
    public class WebAccountDetailInformationResponse
    {
        public int AccountId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Organization { get; set; }
        public string Street { get; set; }
        public string PostalCode { get; set; }
        public string Locality { get; set; }
        public string PhoneNumber { get; set; }
        public int MandatorId { get; set; }
        public int AddressCountryId { get; set; }
        public int LanguageId { get; set; }
        
        /// <summary>
        /// These display names pair with the id fields above: Mandator with MandatorId, Language
        /// with LanguageId, and AddressCountry and its code with AddressCountryId.
        /// </summary>
        public string Mandator { get; set; }
        public string Language { get; set; }
        public string AddressCountry { get; set; }
        public string AddressCountryCode { get; set; }
        public bool IsKeySharingActive { get; set; }
        public string TimeZoneId { get; set; }
        public string State { get; set; }
        public int? CustomerId { get; set; }
    }
}
