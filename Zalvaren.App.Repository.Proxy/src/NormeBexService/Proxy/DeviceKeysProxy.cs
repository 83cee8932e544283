/*
 * Calls the device-key endpoints of a remote HTTP service and returns each typed result. The
 * constructor checks its dependencies and sets the configured service URL on the injected URL
 * provider. Each method then builds a relative URL on that provider, logs it at verbose level,
 * sends one GET or POST through the HTTP service, and reads the response content as a
 * BusinessResultItemResponse wrapping the matching model.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

using Framework.Common.Assertion;
using Framework.Common.Logging.Contract;
using Framework.Http.Contract;

using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Interfaces;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy
{
   [ExcludeFromCodeCoverage]
   public class DeviceKeysProxy : IDeviceKeysProxy
   {
      private readonly IHttpService _httpService;
      private readonly ILogger<DeviceKeysProxy> _logger;
      /// <summary>
      /// Given the service URL once in the constructor and then reused by every method to build its
      /// endpoint URL.
      /// </summary>
      private readonly IUrlProvider _urlProvider;

      public DeviceKeysProxy(ILogger<DeviceKeysProxy> logger,
                             IHttpService httpService,
                             IUrlProvider urlProvider,
                             INormeBexProxyConfiguration configuration)
      {
         // All four dependencies and the service URL are checked before any field is stored or the
         // provider is configured.
         Assert.NotNull(nameof(logger), logger);
         Assert.NotNull(nameof(httpService), httpService);
         Assert.NotNull(nameof(urlProvider), urlProvider);
         Assert.NotNull(nameof(configuration), configuration);
         Assert.NotWhiteSpace(nameof(configuration.ServiceUrl), configuration.ServiceUrl);

         _logger = logger;
         _httpService = httpService;

         _urlProvider = urlProvider;
         // This call changes the injected provider object itself, so every later Create call in
         // this class starts from this service URL.
         _urlProvider.SetServiceUrl(configuration.ServiceUrl);
      }

      /// <summary>
      /// Sends version and hash as query parameters on a GET; the hash string is passed exactly as
      /// given.
      /// </summary>
      public async Task<BusinessResultItemResponse<IsKeySyncRequiredResponse>> GetIsKeySyncRequiredAsync(int version, 
                                                                                                          string hash)
      {
         var url = _urlProvider.Create("api/DeviceKeys/isKeySyncRequired")
                               .AddQueryParameter("version", version)
                               .AddQueryParameter("hash", hash)
                               .Build();

         _logger.Verbose("Execute http call: \"GetIsKeySyncRequiredAsync\" on url: {Url}", url);
         IHttpResponse response = await _httpService.GetAsync(url)
                                                    .ConfigureAwait(continueOnCapturedContext: false);
         // ConfigureAwait(false) on both awaits lets the continuations run without returning to
         // the caller's synchronization context.
         return await response.GetTypedContentAsync<BusinessResultItemResponse<IsKeySyncRequiredResponse>>()
                              .ConfigureAwait(continueOnCapturedContext: false);
      }

      /// <summary>
      /// Posts the request model as the body to a fixed URL that has no path or query parameters.
      /// </summary>
      public async Task<BusinessResultItemResponse<GetKeySyncItemsResponse>> GetKeySyncItemsAsync(GetKeySyncItemsRequest body)
      {
         var url = _urlProvider.Create("api/DeviceKeys/getKeySyncItems")
                               .Build();

         _logger.Verbose("Execute http call: \"GetKeySyncItemsAsync\" on url: {Url}", url);
         IHttpResponse response = await _httpService.PostAsync(url, body)
                                                    .ConfigureAwait(continueOnCapturedContext: false);
         return await response.GetTypedContentAsync<BusinessResultItemResponse<GetKeySyncItemsResponse>>()
                              .ConfigureAwait(continueOnCapturedContext: false);
      }

      /// <summary>
      /// Same steps as GetKeySyncItemsAsync, but against the setKeySyncItems endpoint with its own
      /// request and response types.
      /// </summary>
      public async Task<BusinessResultItemResponse<SetKeySyncItemsResponse>> SetKeySyncItemsAsync(SetKeySyncItemsRequest body)
      {
         var url = _urlProvider.Create("api/DeviceKeys/setKeySyncItems")
                               .Build();

         _logger.Verbose("Execute http call: \"SetKeySyncItemsAsync\" on url: {Url}", url);
         IHttpResponse response = await _httpService.PostAsync(url, body)
                                                    .ConfigureAwait(continueOnCapturedContext: false);
         return await response.GetTypedContentAsync<BusinessResultItemResponse<SetKeySyncItemsResponse>>()
                              .ConfigureAwait(continueOnCapturedContext: false);
      }   
   }
}
