/*
 * Sends service requests to the remote service as multipart form posts, on either the authorized
 * or the anonymous route. Unlike the other proxies, it uses an HttpClient directly. Each call
 * builds a relative URL from the provider configured in the constructor, adds every attachment as
 * a byte part, lets the request model write into the same form, and posts it. The two methods
 * differ only in the route and the log text.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading.Tasks;
using Framework.Http.Contract;
using Zalvaren.App.Repository.Proxy.Extensions;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Interfaces;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.ServiceRequestProxy
{
    [ExcludeFromCodeCoverage]
    public class ServiceRequestsProxy : IServiceRequestsProxy
    {
        /// <summary>
        /// The raw HttpClient is used in place of the HTTP service, so status checking is done here
        /// with EnsureSuccessStatusCode.
        /// </summary>
        private readonly HttpClient _httpClient;
        private readonly Framework.Common.Logging.Contract.ILogger<ServiceRequestsProxy> _logger;
        private readonly IUrlProvider _urlProvider;

        /// <summary>
        ///     Constructor        
        /// </summary>
        public ServiceRequestsProxy(
            Framework.Common.Logging.Contract.ILogger<ServiceRequestsProxy> logger,
            HttpClient httpClient,
            IUrlProvider urlProvider,
            INormeBexProxyConfiguration configuration)
        {
            // Arguments are stored as given; configuration.ServiceUrl is read immediately and
            // passed to the provider.
            _logger = logger;
            _httpClient = httpClient;
            _urlProvider = urlProvider;
            _urlProvider.SetServiceUrl(configuration.ServiceUrl);
        }

        /// <summary>
        ///     Creates a service request as user
        /// </summary>
        /// <param name="request">file with service request information</param>
        /// <param name="attachments">Optional attached documents</param>
        public async Task CreateServiceRequestAuthorizedAsync(ServiceRequestRequest request, List<Attachment> attachments)
        {
            var url = _urlProvider
                .Create("api/ServiceRequests/authorized")
                .Build();

            _logger.Verbose("Execute http call: \"CreateServiceRequestAuthorizedAsync\" on url: {Url}", url);
            var multipartFormDataContent = new MultipartFormDataContent();
            // attachments must not be null, since foreach over null throws; an empty list posts a
            // form with no attachment parts.
            foreach (var att in attachments)
            {
                var content = new ByteArrayContent(att.FileContent);
                // Each attachment part carries its own Content-Type header of multipart/form-data.
                content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("multipart/form-data");
                // Every file goes under the same form field name Attachments, with its FileName as
                // the part's file name, so several files share one field.
                multipartFormDataContent.Add(content, "Attachments", att.FileName);
            }
            // The request model is written into the same form after the attachments, so one post
            // carries both.
            request.ConvertToMultipartFormDataStringContent(multipartFormDataContent);
           

            // Posts the form. A response with an unsuccessful status fails the task.
            using (var response = await _httpClient.PostAsync(url,multipartFormDataContent))
            {
                response.EnsureSuccessStatusCode();
            }
        }

        /// <summary>
        ///     Creates a service request as anonymous user
        /// </summary>
        /// <param name="request">file with service request information</param>
        /// <param name="attachments">Optional attached documents</param>
        public async Task CreateServiceRequestUnauthorizedAsync(ServiceRequestRequest request, List<Attachment> attachments)
        {
            var url = _urlProvider
                .Create("api/ServiceRequests/anonymous")
                .Build();

            _logger.Verbose("Execute http call: \"CreateServiceRequestUnauthorizedAsync\" on url: {Url}", url);
            var multipartFormDataContent = new MultipartFormDataContent();
            // The form is built the same way as in the authorized call: one Attachments part per
            // file, then the request model's content.
            foreach (var att in attachments)
            {
                var content = new ByteArrayContent(att.FileContent);
                content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("multipart/form-data");
                multipartFormDataContent.Add(content, "Attachments", att.FileName);
            }
            request.ConvertToMultipartFormDataStringContent(multipartFormDataContent);
           

            // As with the authorized call, the response status is checked and the response disposed.
            using (var response = await _httpClient.PostAsync(url, multipartFormDataContent))
            {
                response.EnsureSuccessStatusCode();
            }
        }
    }
}
