/*
 * Request body for account registration. MyZalvarenServiceConnector.BuildAccountRegisterRequest
 * fills it field for field with no checks or defaults, so any value the caller leaves null or zero
 * is sent that way. Besides person and address data, it carries the registering device's
 * identifier, name and DeviceType, and a time zone id.
 */
using Tools.Service.Contract.Account.Enums;

namespace Tools.Service.Contract.Account
{
    public class AccountRegisterRequest
    {
        public int MandatorId { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public int SalutationId { get; set; }
        public string Title { get; set; }
        public string Title2 { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int LanguageId { get; set; }
        public string PhoneNumber { get; set; }
        public string Organization { get; set; }
        public int AddressCountryId { get; set; }
        public string Locality { get; set; }
        public string PostalCode { get; set; }
        public string Street { get; set; }
        public string State { get; set; }
        public string AddressAddition { get; set; }
        public string DeviceIdentifier { get; set; }
        public string DeviceName { get; set; }
        /// <summary>
        /// DeviceType declares no explicit values, so a field left unset is Web (0).
        /// </summary>
        public DeviceType DeviceType { get; set; }
        public string TimeZoneId { get; set; }
    }
}
