/*
 * Reads data about a device serial number from the remote service: a Dtm file, general info, a
 * certificate, a Sil replacement file and the feature list. The constructor checks its
 * dependencies and sets the configured service URL on the injected URL provider once. Each method
 * then fills the serial number into a path template, adds any query values, logs the URL at
 * verbose level, issues a GET and reads the typed content. Four methods return a
 * BusinessResultItemResponse, and GetAllFeaturesAsync returns a BusinessResultListResponse.
 */
using System;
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
   public class SerialNumbersProxy : ISerialNumbersProxy
   {
      private readonly IHttpService _httpService;
      private readonly ILogger<SerialNumbersProxy> _logger;
      /// <summary>
      /// Given the service URL in the constructor; every method builds its request URL from this
      /// provider.
      /// </summary>
      private readonly IUrlProvider _urlProvider;

      public SerialNumbersProxy(ILogger<SerialNumbersProxy> logger,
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
         // This runs after the checks, so the provider is configured only once they have run.
         _urlProvider.SetServiceUrl(configuration.ServiceUrl);
      }

      /// <summary>
      /// serialNumber is an int here, so values outside the int range cannot be requested through
      /// this class.
      /// </summary>
      public async Task<BusinessResultItemResponse<SerialNumberDtmFileResponse>> GetSerialNumberDtmFileAsync(int serialNumber)
      {
         // Each placeholder name in the template must match the name given to AddPathParameter, so
         // change the two together.
         var url = _urlProvider.Create("api/SerialNumbers/{serialNumber}/dtmfile")
                               .AddPathParameter("serialNumber", serialNumber)
                               .Build();

         // The method name in this message is plain text, so keep it in step when renaming the
         // method.
         _logger.Verbose("Execute http call: \"GetSerialNumberDtmFileAsync\" on url: {Url}", url);
         IHttpResponse response = await _httpService.GetAsync(url)
                                                    .ConfigureAwait(continueOnCapturedContext: false);
         // ConfigureAwait(false) lets the continuation run without returning to the caller's
         // synchronization context.
         return await response.GetTypedContentAsync<BusinessResultItemResponse<SerialNumberDtmFileResponse>>()
                              .ConfigureAwait(continueOnCapturedContext: false);
      }

      /// <summary>
      /// languageCode and countryCode go in as query parameters exactly as passed, and nothing here
      /// checks or normalizes them.
      /// </summary>
      public async Task<BusinessResultItemResponse<SerialNumberResponse>> GetSerialNumberInfoAsync(int serialNumber, string languageCode, string countryCode)
      {
         var url = _urlProvider.Create("api/SerialNumbers/{serialNumber}")
                               .AddPathParameter("serialNumber", serialNumber)
                               .AddQueryParameter("languageCode", languageCode)
                               .AddQueryParameter("countryCode", countryCode)
                               .Build();

         _logger.Verbose("Execute http call: \"GetSerialNumberInfoAsync\" on url: {Url}", url);
         IHttpResponse response = await _httpService.GetAsync(url)
                                                    .ConfigureAwait(continueOnCapturedContext: false);
         return await response.GetTypedContentAsync<BusinessResultItemResponse<SerialNumberResponse>>()
                              .ConfigureAwait(continueOnCapturedContext: false);
      }

      /// <summary>
      /// Returns the certificate as a FileResponse, the same wrapped type that
      /// DocumentsProxy.GetDocumentByIdAsync returns.
      /// </summary>
      public async Task<BusinessResultItemResponse<FileResponse>> GetSerialNumberCertificateAsync(int serialNumber, 
                                                                                                  Guid certificateId, 
                                                                                                  string languageCode, 
                                                                                                  string countryCode)
      {
         // Two path placeholders are filled, the serial number and the certificate Guid, and then
         // the two query values are added.
         var url = _urlProvider.Create("api/SerialNumbers/{serialNumber}/certificates/{certificateId}")
                               .AddPathParameter("serialNumber", serialNumber)
                               .AddPathParameter("certificateId", certificateId)
                               .AddQueryParameter("languageCode", languageCode)
                               .AddQueryParameter("countryCode", countryCode)
                               .Build();

         _logger.Verbose("Execute http call: \"GetSerialNumberCertificateAsync\" on url: {Url}", url);
         IHttpResponse response = await _httpService.GetAsync(url)
                                                    .ConfigureAwait(continueOnCapturedContext: false);
         return await response.GetTypedContentAsync<BusinessResultItemResponse<FileResponse>>()
                              .ConfigureAwait(continueOnCapturedContext: false);
      }

      /// <summary>
      /// productId is nullable and is handed to AddQueryParameter as is, so the URL provider
      /// decides how a null value appears in the URL.
      /// </summary>
      public async Task<BusinessResultItemResponse<FileResponse>> GetSilReplacementFileAsync(int serialNumber, int? productId)
      {
         var url = _urlProvider.Create("api/SerialNumbers/{serialNumber}/sil")
                               .AddPathParameter("serialNumber", serialNumber)
                               .AddQueryParameter("productId", productId)
                               .Build();

         _logger.Verbose("Execute http call: \"GetSilReplacementFileAsync\" on url: {Url}", url);
         IHttpResponse response = await _httpService.GetAsync(url)
                                                    .ConfigureAwait(continueOnCapturedContext: false);
         return await response.GetTypedContentAsync<BusinessResultItemResponse<FileResponse>>()
                              .ConfigureAwait(continueOnCapturedContext: false);
      }

      /// <summary>
      /// Returns a list wrapper rather than an item wrapper, so callers read List and Count instead
      /// of Item.
      /// </summary>
      public async Task<BusinessResultListResponse<SerialNumberFeatureInformation>> GetAllFeaturesAsync(int serialNumber)
      {
         var url = _urlProvider.Create("api/SerialNumbers/{serialNumber}/features")
                               .AddPathParameter("serialNumber", serialNumber)
                               .Build();

         _logger.Verbose("Execute http call: \"GetAllFeaturesAsync\" on url: {Url}", url);
         IHttpResponse response = await _httpService.GetAsync(url)
                                                    .ConfigureAwait(continueOnCapturedContext: false);
         // The generic type argument must match the wrapper the endpoint sends, which here is the
         // list form.
         return await response.GetTypedContentAsync<BusinessResultListResponse<SerialNumberFeatureInformation>>()
                              .ConfigureAwait(continueOnCapturedContext: false);
      }
   }
}
