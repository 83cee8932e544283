namespace Tools.Service.Contract.Account
{
    /// <summary>
    /// The maker's contact for a country.
    /// </summary>
    public class AccountContactDataResponse
    {
        public string WebSiteUrl { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
    }
}
