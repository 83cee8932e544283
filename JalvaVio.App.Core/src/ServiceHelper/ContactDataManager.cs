/*
 * Provides the contact website, email and phone, cached in memory after the first load. A getter
 * reloads all three values whenever its own value is empty or whitespace. A reload copies the
 * private-labeler data from the current branch configuration when that data exists. Otherwise it
 * asks the account contact-data service for the current region, fills each empty field with a
 * built-in default, and falls back to all defaults if the request throws. ClearContactData empties
 * the cache, so the next getter call loads again.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Zalvaren.App.Core.HttpClient;
using Tools.Service.Contract.Account;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.Extensions;
using Zalvaren.App.Core.Helper.Interfaces;

namespace JalvaVio.App.Core.ServiceHelper
{
    public class ContactDataManager : IContactDataManager
    {
        /// <summary>
        /// Fallback values used when the service returns an empty field or the request fails.
        /// </summary>
        public const string DefaultWebSiteUrl = "https://www.company.example";
        public const string DefaultEmail = "info@company.example";
        public const string DefaultPhone = "+00 0000 00-0";

        private readonly IHttpClient _httpClient;
        private readonly IServiceUrlManager _serviceUrlManager;
        private readonly IAppConfiguration _appConfiguration;

        public ContactDataManager(IServiceUrlManager serviceUrlManager)
        {
            _serviceUrlManager = serviceUrlManager;
            // The configuration and the HTTP client are resolved once here; the URL manager is
            // passed in.
            _appConfiguration = Ioc.Current.GetInstance<IAppConfiguration>();
            _httpClient = DependencyService.Get<IHttpClient>();
        }

        private string WebSiteUrl { get; set; }
        private string Email { get; set; }
        private string Phone { get; set; }

        public bool AreContactDataAlreadyLoaded()
        {
            return !string.IsNullOrWhiteSpace(WebSiteUrl) && !string.IsNullOrWhiteSpace(Email) && !string.IsNullOrWhiteSpace(Phone);
        }

        public async Task<string> GetWebSiteUrl()
        {
            if (string.IsNullOrWhiteSpace(WebSiteUrl))
            {
                await ReloadContactData();
            }

            return WebSiteUrl;
        }

        public async Task<string> GetEmail()
        {
            if (string.IsNullOrWhiteSpace(Email))
            {
                await ReloadContactData();
            }

            return Email;
        }

        public async Task<string> GetPhone()
        {
            if (string.IsNullOrWhiteSpace(Phone))
            {
                await ReloadContactData();
            }

            return Phone;
        }

        public void ClearContactData()
        {
            WebSiteUrl = null;
            Phone = null;
            Email = null;
        }

        public async Task ReloadContactData()
        {
            // Private-labeler values are copied as they are, with no defaults and no https prefix,
            // so a value can stay empty and make each later call to its getter reload.
            if (_appConfiguration.CurrentBranchConfiguration.PrivateLabelerData != null)
            {
                WebSiteUrl = _appConfiguration.CurrentBranchConfiguration.PrivateLabelerData.WebSiteUrl;
                Email = _appConfiguration.CurrentBranchConfiguration.PrivateLabelerData.ContactEmail;
                Phone = _appConfiguration.CurrentBranchConfiguration.PrivateLabelerData.ContactPhone;
            }
            else
            {
                var contactDataServiceUrl = _serviceUrlManager.GetUrlByAction(ControllerType.Account, ActionType.ContactData);

                try
                {
                    // The service is queried with the two-letter ISO region name of the current
                    // locale.
                    var contactData = await _httpClient.GetAsync<AccountContactDataResponse>(
                        url: contactDataServiceUrl,
                        parameter: new System.Collections.Generic.Dictionary<string, string>()
                        {
                            { "countryCode", Ioc.Current.GetInstance<ILocalize>().GetCurrentTwoLetterIsoRegionName() }
                        });

                    WebSiteUrl = string.IsNullOrWhiteSpace(contactData?.WebSiteUrl) ? DefaultWebSiteUrl : contactData.WebSiteUrl;
                    WebSiteUrl = !WebSiteUrl.Contains("http") ? WebSiteUrl.Insert(0, "https://") : WebSiteUrl;

                    Email = string.IsNullOrWhiteSpace(contactData?.Email) ? DefaultEmail : contactData.Email;
                    Phone = string.IsNullOrWhiteSpace(contactData?.Phone) ? DefaultPhone : contactData.Phone;
                }
                catch
                {
                    // Any exception, including a bad URL or a network error, sets all three fields
                    // to the defaults.
                    WebSiteUrl = DefaultWebSiteUrl;
                    Email = DefaultEmail;
                    Phone = DefaultPhone;
                }
            }
        }
    }
}
