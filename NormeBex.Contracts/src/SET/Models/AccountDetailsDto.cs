namespace NormeBex.Contracts.SET.Models
{
    /// <summary>
    /// Account profile data; the numeric ids and the name strings for mandator, language and
    /// country are separate properties, so nothing here keeps each pair in agreement.
    /// </summary>
    public class AccountDetailsDto
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string Organization { get; set; }

        /// <summary>
        /// Street and Number
        /// </summary>
        public string Street { get; set; }

        public string PostalCode { get; set; }

        public string Locality { get; set; }

        public string PhoneNumber { get; set; }

        /// <summary>
        /// Id of the mandator whose name is held in Mandator.
        /// </summary>
        public int MandatorId { get; set; }

        public int AddressCountryId { get; set; }

        public int LanguageId { get; set; }

        /// <summary>
        /// Contains the name of the mandator
        /// </summary>
        public string Mandator { get; set; }

        /// <summary>
        /// Contains the name of the language
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Contains the name of the country of the address
        /// </summary>
        public string AddressCountry { get; set; }

        /// <summary>
        /// Whether key sharing is switched on for this account.
        /// </summary>
        public bool IsKeySharingActive { get; set; }

        public string TimeZoneId { get; set; }

        public string State { get; set; }
    }
}
