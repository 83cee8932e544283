namespace Zalvaren.App.View.Core.Helpers
{
    using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;

    /// <summary>
    /// The service, company, internal sales and agent contacts as last loaded, with the language
    /// they were loaded in.
    /// </summary>
    public class ContactData
    {
        public ContactData(ExtendedContactDataResponse response, string languageCode)
        {
            Service = response?.Service;
            Company = response?.Company;
            InternalSales = response?.InternalSales;
            Agent = response?.Agent;
            LanguageCode = languageCode;
        }

        public ServiceContact Service { get; }
        public Contact Company { get; }
        public Contact InternalSales { get; }
        public Contact Agent { get; }
        public string LanguageCode { get; }
    }
}
