/*
 * Fetches one document by its numeric id from the remote service and returns it as a FileResponse
 * inside a BusinessResultItemResponse. The constructor checks its dependencies and sets the
 * configured service URL on the injected URL provider. GetDocumentByIdAsync then builds its URL on
 * that provider, logs it, issues a GET and reads the typed content.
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
   public class DocumentsProxy : IDocumentsProxy
   {
      private readonly IHttpService _httpService;
      private readonly ILogger<DocumentsProxy> _logger;
      private readonly IUrlProvider _urlProvider;

      public DocumentsProxy(ILogger<DocumentsProxy> logger,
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

      public async Task<BusinessResultItemResponse<FileResponse>> GetDocumentByIdAsync(long documentId)
      {
         // The name given to AddPathParameter must match the {documentId} placeholder in the
         // template, so change both together.
         var url = _urlProvider.Create("api/Documents/{documentId}")
                               .AddPathParameter("documentId", documentId)
                               .Build();

         // The quoted method name in this message is plain text and does not follow a rename of
         // the method.
         _logger.Verbose("Execute http call: \"GetDocumentByIdAsync\" on url: {Url}", url);
         IHttpResponse response = await _httpService.GetAsync(url)
                                                    .ConfigureAwait(continueOnCapturedContext: false);
         return await response.GetTypedContentAsync<BusinessResultItemResponse<FileResponse>>()
                              .ConfigureAwait(continueOnCapturedContext: false);
      }
   }
}
