/*
 * Holds one account's details: name, contact and address, the mandator, language and country both
 * as ids and as display texts, a time zone id, and whether key sharing is active.
 */
namespace Tools.Service.Contract.Account
{
    public class AccountDetailsResponse
    {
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
        public string Mandator { get; set; }
        public string Language { get; set; }
        public string AddressCountry { get; set; }
        public bool IsKeySharingActive { get; set; }
        public string TimeZoneId { get; set; }
        public string State { get; set; }
    }
}
