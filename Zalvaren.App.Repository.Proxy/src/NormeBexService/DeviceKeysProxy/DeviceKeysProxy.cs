/*
 * Sends the three key-sync calls of the DeviceKeys API over HTTP. The constructor checks every
 * dependency and gives the URL provider the configured base URL, so each method only appends its
 * relative path. Each method builds the URL, logs it at verbose level, sends the request and
 * deserializes the body. The result is a BusinessResultItemResponse wrapping the matching Tools
 * contract type. The sync check passes its inputs as GET query parameters, while fetching and
 * setting items post a request object as the body.
 */
using Framework.Common.Assertion;
using Framework.Common.Logging.Contract;
using Framework.Http.Contract;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Tools.Service.Contract.KeySync;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Interfaces;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;
using GetKeySyncItemsRequest = Tools.Service.Contract.KeySync.GetKeySyncItemsRequest;
using GetKeySyncItemsResponse = Tools.Service.Contract.KeySync.GetKeySyncItemsResponse;
using IsKeySyncRequiredResponse = Tools.Service.Contract.KeySync.IsKeySyncRequiredResponse;
using SetKeySyncItemsRequest = Tools.Service.Contract.KeySync.SetKeySyncItemsRequest;
using SetKeySyncItemsResponse = Tools.Service.Contract.KeySync.SetKeySyncItemsResponse;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.DeviceKeysProxy
{
    [ExcludeFromCodeCoverage]
    public class DeviceKeysProxy : IDeviceKeysProxy
    {
        private readonly IHttpService _httpService;
        private readonly ILogger<DeviceKeysProxy> _logger;
        private readonly IUrlProvider _urlProvider;

        /// <summary>
        /// Dependencies and the service URL are checked before any field is assigned or the URL
        /// provider is configured.
        /// </summary>
        public DeviceKeysProxy(ILogger<DeviceKeysProxy> logger, IHttpService httpService, IUrlProvider urlProvider,
            INormeBexProxyConfiguration configuration)
        {
            Assert.NotNull(nameof(logger), logger);
            Assert.NotNull(nameof(httpService), httpService);
            Assert.NotNull(nameof(urlProvider), urlProvider);
            Assert.NotNull(nameof(configuration), configuration);
            Assert.NotWhiteSpace(nameof(configuration.ServiceUrl), configuration.ServiceUrl);

            _logger = logger;
            _httpService = httpService;
            _urlProvider = urlProvider;

            _urlProvider.SetServiceUrl(configuration.ServiceUrl);
        }

        /// <summary>
        /// The version and hash travel as query parameters, so the hash also appears in the logged
        /// URL.
        /// </summary>
        public async Task<BusinessResultItemResponse<IsKeySyncRequiredResponse>> GetIsKeySyncRequiredAsync(int version, string hash)
        {
            var url = _urlProvider.Create("api/DeviceKeys/isKeySyncRequired")
                                  .AddQueryParameter("version", version)
                                  .AddQueryParameter("hash", hash)
                                  .Build();

            _logger.Verbose("Execute http call: \"GetIsKeySyncRequiredAsync\" on url: {Url}", url);

            var response = await _httpService.GetAsync(url).ConfigureAwait(false);
            return await response.GetTypedContentAsync<BusinessResultItemResponse<IsKeySyncRequiredResponse>>().ConfigureAwait(false);
        }

        public async Task<BusinessResultItemResponse<GetKeySyncItemsResponse>> GetKeySyncItemsAsync(GetKeySyncItemsRequest body)
        {
            // This call has no query parameters; the whole request object goes in the POST body.
            var url = _urlProvider.Create("api/DeviceKeys/getKeySyncItems")
                                  .Build();

            _logger.Verbose("Execute http call: \"GetKeySyncItemsAsync\" on url: {Url}", url);

            var response = await _httpService.PostAsync(url, body).ConfigureAwait(false);
            return await response.GetTypedContentAsync<BusinessResultItemResponse<GetKeySyncItemsResponse>>().ConfigureAwait(false);
        }

        public async Task<BusinessResultItemResponse<SetKeySyncItemsResponse>> SetKeySyncItemsAsync(SetKeySyncItemsRequest body)
        {
            // Same shape as GetKeySyncItemsAsync, but posts the items to store.
            var url = _urlProvider.Create("api/DeviceKeys/setKeySyncItems")
                                  .Build();

            _logger.Verbose("Execute http call: \"SetKeySyncItemsAsync\" on url: {Url}", url);

            var response = await _httpService.PostAsync(url, body).ConfigureAwait(false);
            return await response.GetTypedContentAsync<BusinessResultItemResponse<SetKeySyncItemsResponse>>().ConfigureAwait(false);
        }
    }
}
