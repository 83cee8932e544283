/*
 * Wraps the account endpoints of the remote service as typed asynchronous calls. The constructor
 * checks its dependencies and then hands the configured service URL to the URL provider. Every
 * method afterwards builds a relative route with that provider, logs the finished URL at verbose
 * level, and sends it through the HTTP service. The read calls await the response and convert its
 * body to the expected result envelope. The register and password-reset calls return the send task
 * directly and read no body.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading.Tasks;
using Framework.Http.Contract;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Interfaces;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;
using Framework.Common.Assertion;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy
{
    /// <summary>
    /// AccountsProxy.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class AccountsProxy : IAccountsProxy
    {
        #region Fields

        /// <summary>
        /// The http service
        /// </summary>
        private readonly IHttpService _httpService;

        /// <summary>
        /// The logger
        /// </summary>
        private readonly Framework.Common.Logging.Contract.ILogger<AccountsProxy> _logger;

        /// <summary>
        /// The URL provider
        /// </summary>
        private readonly IUrlProvider _urlProvider;


        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountsProxy"/> class. 
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="httpService">The HTTP service.</param>
        /// <param name="urlProvider">The URL provider.</param>
        /// <param name="configuration">The configuration.</param>
        public AccountsProxy(
            Framework.Common.Logging.Contract.ILogger<AccountsProxy> logger,
            IHttpService httpService,
            IUrlProvider urlProvider,
            INormeBexProxyConfiguration configuration)
        {
            // Every check runs before any field is assigned or SetServiceUrl is called on the
            // provider.
            Assert.NotNull(nameof(logger), logger);
            Assert.NotNull(nameof(httpService), httpService);
            Assert.NotNull(nameof(urlProvider), urlProvider);
            Assert.NotNull(nameof(configuration), configuration);
            Assert.NotWhiteSpace("ServiceUrl", configuration.ServiceUrl);
            _logger = logger;
            _httpService = httpService;
            _urlProvider = urlProvider;
            // Every route passed to Create below is relative, and the base URL is set here, before
            // any method can call Create, because methods can only run on a constructed instance.
            _urlProvider.SetServiceUrl(configuration.ServiceUrl);
        }
        #endregion

        #region Methods

        /// <summary>
        /// GetContactData.
        /// </summary>
        /// <param name="countryCode">countryCode</param>
        public async Task<BusinessResultItemResponse<ContactDataResponse>> GetContactDataAsync(string countryCode)
        {
            // Example: countryCode "DE" adds a single query parameter countryCode with value DE to
            // api/Accounts/contactdata; Build turns the chain into the URL that is logged and
            // sent.
            var url = _urlProvider
                .Create("api/Accounts/contactdata")
                .AddQueryParameter("countryCode", countryCode)
                .Build();

            // The URL goes in as the {Url} template property, not concatenated into the message
            // text.
            _logger.Verbose("Execute http call: \"GetContactDataAsync\" on url: {Url}", url);

            // ConfigureAwait(false) lets the continuation run without the caller's synchronization
            // context; every await in this class does the same.
            var response = await _httpService.GetAsync(url).ConfigureAwait(false);
            // No status check happens in this method before the body is read as the wrapped
            // contact data.
            return await response.GetTypedContentAsync<BusinessResultItemResponse<ContactDataResponse>>().ConfigureAwait(false);
        }

        /// <summary>
        /// GetExtendedContactData.
        /// </summary>
        /// <param name="languageCode">languageCode</param>
        public async Task<BusinessResultItemResponse<ExtendedContactDataResponse>> GetExtendedContactDataAsync(
            string languageCode)
        {
            // Unlike the plain contact data, the extended variant is selected by language alone,
            // with no country parameter.
            var url = _urlProvider
                .Create("api/Accounts/contactdata/extended")
                .AddQueryParameter("languageCode", languageCode)
                .Build();

            _logger.Verbose("Execute http call: \"GetExtendedContactDataAsync\" on url: {Url}", url);

            var response = await _httpService.GetAsync(url).ConfigureAwait(false);
            return await response.GetTypedContentAsync<BusinessResultItemResponse<ExtendedContactDataResponse>>().ConfigureAwait(false);
        }

        /// <summary>
        /// GetAnonymousExtendedContactData.
        /// </summary>
        /// <param name="countryCode">countryCode</param>
        /// <param name="languageCode">languageCode</param>
        public async Task<BusinessResultItemResponse<ExtendedContactDataResponse>> GetAnonymousExtendedContactDataAsync(
            string countryCode, string languageCode)
        {
            // The anonymous variant sends both codes, country first and then language, each as its
            // own query parameter.
            var url = _urlProvider
                .Create("api/Accounts/contactdata/extended/anonymous")
                .AddQueryParameter("countryCode", countryCode)
                .AddQueryParameter("languageCode", languageCode)
                .Build();

            _logger.Verbose("Execute http call: \"GetAnonymousExtendedContactDataAsync\" on url: {Url}", url);

            var response = await _httpService.GetAsync(url).ConfigureAwait(false);
            return await response.GetTypedContentAsync<BusinessResultItemResponse<ExtendedContactDataResponse>>().ConfigureAwait(false);
        }

        /// <summary>
        /// Get web account details
        /// </summary>
        public async Task<BusinessResultItemResponse<WebAccountDetailInformationResponse>> GetDetailsAsync()
        {
            // There are no parameters: the route alone identifies the request, so Build runs
            // straight after Create.
            var url = _urlProvider
                .Create("api/Accounts/details")
                .Build();

            _logger.Verbose("Execute http call: \"GetDetailsAsync\" on url: {Url}", url);

            var response = await _httpService.GetAsync(url).ConfigureAwait(false);
            return await response.GetTypedContentAsync<BusinessResultItemResponse<WebAccountDetailInformationResponse>>().ConfigureAwait(false);
        }

        /// <summary>
        /// GetPolicies.
        /// </summary>
        public async Task<BusinessResultListResponse<string>> GetPoliciesAsync()
        {
            // Reads the api/Accounts/permission route; the result is a list envelope of plain
            // strings rather than a single item.
            var url = _urlProvider
                .Create("api/Accounts/permission")
                .Build();

            _logger.Verbose("Execute http call: \"GetPoliciesAsync\" on url: {Url}", url);

            var response = await _httpService.GetAsync(url).ConfigureAwait(false);
            return await response.GetTypedContentAsync<BusinessResultListResponse<string>>().ConfigureAwait(false);
        }
        /// <summary>
        /// Get current selection options
        /// </summary>
        /// <param name="languageCode">language code</param>
        /// <param name="countryCode">country code</param>     
        public async Task<BusinessResultItemResponse<SelectionOptionsResponse>> GetSelectionOptionsAsync(string languageCode, string countryCode)
        {
            // Example: ("en", "US") yields selectionoptions with languageCode=en and
            // countryCode=US, added in that order.
            var url = _urlProvider
                .Create("api/Accounts/selectionoptions")
                .AddQueryParameter("languageCode", languageCode)
                .AddQueryParameter("countryCode", countryCode)
                .Build();

            _logger.Verbose("Execute http call: \"GetSelectionOptionsAsync\" on url: {Url}", url);

            var response = await _httpService.GetAsync(url).ConfigureAwait(false);
            return await response.GetTypedContentAsync<BusinessResultItemResponse<SelectionOptionsResponse>>().ConfigureAwait(false);
        }  

        /// <summary>
        /// Register a new user
        /// </summary>
        /// <param name="body">request body</param>
        public Task RegisterAccountAsync(RegisterRequest body)
        {
            // Not marked async: the method returns the post task itself, so the caller awaits the
            // send and nothing reads the response body.
            var url = _urlProvider
                .Create("api/Accounts/register")
                .Build();

            _logger.Verbose("Execute http call: \"RegisterAccountAsync\" on url: {Url}", url);
            // The request model is passed to PostAsync as is; how it becomes the request body is
            // up to the HTTP service.
            return _httpService.PostAsync(url, body);
        }

        /// <summary>
        /// Reset password
        /// </summary>
        /// <param name="email">emai address</param>
        public Task RequestResetPasswortAsync(string email)
        {
            // The e-mail address fills the {email} placeholder in the path rather than a query
            // parameter.
            var url = _urlProvider
                .Create("api/Accounts/{email}/requestResetPasswort")
                .AddPathParameter("email", email)
                .Build();

            _logger.Verbose("Execute http call: \"RequestResetPasswortAsync\" on url: {Url}", url);
            // A PUT with a null body: the route alone carries the address, and the returned task
            // is handed back unawaited.
            return _httpService.PutAsync(url, null);
        }

        #endregion
    }
}
