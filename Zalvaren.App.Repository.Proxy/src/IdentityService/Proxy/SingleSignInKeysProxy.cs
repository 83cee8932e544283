/*
 * Calls the identity service's SingleSignInKeys endpoint over HTTP. The constructor checks its
 * dependencies and gives the URL provider the configured base URL, so each call only appends a
 * relative path. A call then builds the URL, logs it at verbose level, posts with no body and
 * deserializes the typed response.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Framework.Common.Assertion;
using Framework.Common.Logging.Contract;
using Framework.Http.Contract;
using Zalvaren.App.Repository.Proxy.IdentityService.Proxy.Interfaces;
using Zalvaren.App.Repository.Proxy.IdentityService.Proxy.Models;

namespace Zalvaren.App.Repository.Proxy.IdentityService.Proxy
{
    [ExcludeFromCodeCoverage]
    public class SingleSignInKeysProxy : ISingleSignInKeysProxy
    {
        private readonly IHttpService _httpService;
        private readonly ILogger<SingleSignInKeysProxy> _logger;
        private readonly IUrlProvider _urlProvider;

        public SingleSignInKeysProxy(
            ILogger<SingleSignInKeysProxy> logger,
            IHttpService httpService,
            IUrlProvider urlProvider,
            IIdentityProxyConfiguration configuration)
        {
            Assert.NotNull(nameof(logger), logger);
            Assert.NotNull(nameof(httpService), httpService);
            Assert.NotNull(nameof(urlProvider), urlProvider);
            Assert.NotNull(nameof(configuration), configuration);
            // A blank or whitespace service URL is checked here, before the URL provider is
            // configured with it.
            Assert.NotWhiteSpace(nameof(configuration.ServiceUrl), configuration.ServiceUrl);

            _logger = logger;
            _httpService = httpService;
            _urlProvider = urlProvider;

            _urlProvider.SetServiceUrl(configuration.ServiceUrl);
        }

        public async Task<CreateSingleSignInKeyResponse> CreateSingleSignInKeyAsync(string userEmail)
        {
            // The email goes in the query string, not in a body, so it also appears in the logged
            // URL. SingleSignInKeyRepository passes an empty string here.
            var url = _urlProvider.Create("api/SingleSignInKeys")
                .AddQueryParameter("userEmail",userEmail)
                .Build();

            _logger.Verbose("Execute http call: \"CreateSingleSignInKeyAsync\" on url: {Url}", url);

            // A null body means the POST carries no payload; everything the endpoint needs is in
            // the URL.
            var response = await _httpService.PostAsync(url, null).ConfigureAwait(false);
            return await response.GetTypedContentAsync<CreateSingleSignInKeyResponse>().ConfigureAwait(false);
        }
    }
}
