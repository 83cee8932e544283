/*
 * Runs a framework HTTP request through an injected System.Net.Http.HttpClient and wraps the reply
 * for the HttpService base class. Each call reads the configuration afresh, serializes any body
 * with the injected serializer, and copies the configured headers onto the request message. It
 * then sends the message and wraps the raw response together with the same serializer.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Framework.Common.Assertion;
using Framework.Common.Logging.Contract;
using Framework.Http.Contract;

namespace Framework.Http.HttpClient
{
    public class HttpClientHttpService : HttpService
    {
        private readonly System.Net.Http.HttpClient _httpClient;
        private readonly IDataSerializer _dataSerializer;
        private readonly IHttpConfigurationProvider _httpConfigurationProvider;

        public HttpClientHttpService(ILoggerFactory loggerFactory,
            IHttpConfigurationProvider httpConfigurationProvider,
            System.Net.Http.HttpClient httpClient,
            IDataSerializer dataSerializer)
            : base(loggerFactory.GetLogger<HttpService>())
        {
            Assert.NotNull(nameof(loggerFactory), loggerFactory);
            Assert.NotNull(nameof(httpConfigurationProvider), httpConfigurationProvider);
            Assert.NotNull(nameof(httpClient), httpClient);
            _httpConfigurationProvider = httpConfigurationProvider;
            _httpClient = httpClient;
            _dataSerializer = dataSerializer;
        }

        protected override async Task<IHttpResponse> ExecuteRequestAsync(Http.Contract.HttpMethod httpMethod, string url, object data)
        {
            // The configuration is fetched on every request rather than cached, so a provider that
            // returns new values affects the next call.
            var httpConfiguration = _httpConfigurationProvider.Provide();
            Logger.Debug(
                "Making http call with method: {Method} to url {Url}. Body: {@Body} Configuration: {@Configuration}", httpMethod, url, data, httpConfiguration);
            var request = new HttpRequestMessage(httpMethod.Map(), url);
            // Without data the request has no content, so the configured media type is used only
            // when a body is sent.
            if (data != null)
            {
                request.Content =
                    new StringContent(
                        _dataSerializer.SerializeObject(data), Encoding.UTF8,
                        httpConfiguration.MediaType);
            }
            if (httpConfiguration.RequestHeaders.Any())
            {
                foreach (var requestHeader in httpConfiguration.RequestHeaders)
                {
                    foreach (var value in requestHeader.Values)
                    {
                        // Add is called once per value, so a header key with several values gets
                        // one entry per value under that name.
                        request.Headers.Add(requestHeader.Key, value);
                    }
                }
            }
            // With CancellationToken.None the send ends only when it completes, fails or reaches
            // the HttpClient's own timeout; ConfigureAwait(false) resumes without the captured
            // synchronization context.
            var response = await _httpClient.SendAsync(request, CancellationToken.None).ConfigureAwait(false);
            var httpResponse = new HttpClientHttpResponse(response, _dataSerializer);
            Logger.Debug("Response from url {Url}: {@Response}", url, httpResponse);
            return httpResponse;
        }
    }
}
