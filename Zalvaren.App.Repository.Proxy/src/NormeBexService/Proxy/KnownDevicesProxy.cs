/*
 * Posts to two known-device endpoints of the remote service without reading any response content,
 * so each returned task covers only the HTTP call. The constructor checks its dependencies and
 * sets the configured service URL on the injected provider, which both methods then use to build
 * their URLs.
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
   public class KnownDevicesProxy : IKnownDevicesProxy
   {
      private readonly IHttpService _httpService;
      private readonly ILogger<KnownDevicesProxy> _logger;
      private readonly IUrlProvider _urlProvider;

      public KnownDevicesProxy(ILogger<KnownDevicesProxy> logger,
                               IHttpService httpService,
                               IUrlProvider urlProvider,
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
      /// This method is not async, so an exception raised while building the URL reaches the caller
      /// directly instead of being stored in the returned task. The identifier travels as a query
      /// parameter, and the POST carries a null body.
      /// </summary>
      public Task SendKnownDeviceConfirmationAsync(string knownDeviceIdentifier)
      {
         var url = _urlProvider.Create("api/KnownDevices/resendconfirmationmail")
                               .AddQueryParameter("knownDeviceIdentifier", knownDeviceIdentifier)
                               .Build();

         _logger.Verbose("Execute http call: \"SendKnownDeviceConfirmationAsync\" on url: {Url}", url);
         return _httpService.PostAsync(url, null);
      }

      /// <summary>
      /// The JetBrains NotNull attribute only informs code analysis and does not check the argument
      /// at run time.
      /// </summary>
      public Task ValidateKnownDeviceAsync([JetBrains.Annotations.NotNull] ValidateKnownDeviceRequest body)
      {
         var url = _urlProvider.Create("api/KnownDevices/validate")
                               .Build();

         _logger.Verbose("Execute http call: \"ValidateKnownDeviceAsync\" on url: {Url}", url);
         return _httpService.PostAsync(url, body);
      }
   }
}
