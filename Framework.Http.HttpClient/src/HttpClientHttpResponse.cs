/*
 * Adapts a System.Net.Http response message to the framework's IHttpResponse contract. It exposes
 * the status, reason phrase, request URL and headers, and reads the body as text, as a stream, or
 * as an object through the injected serializer. Disposing this wrapper disposes the wrapped
 * message.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Framework.Common.Assertion;
using Framework.Http.Contract;

namespace Framework.Http.HttpClient
{
    internal class HttpClientHttpResponse: IHttpResponse
    {
        private readonly IDataSerializer _dataSerializer;

        private readonly HttpResponseMessage _httpResponseMessage;

        public HttpClientHttpResponse(HttpResponseMessage httpResponseMessage, IDataSerializer dataSerializer)
        {
            Assert.NotNull(nameof(dataSerializer), dataSerializer);
            Assert.NotNull(nameof(httpResponseMessage), httpResponseMessage);

            _httpResponseMessage = httpResponseMessage;
            _dataSerializer = dataSerializer;
        }
        /// <summary>
        /// Taken from the request that produced this response, so it reflects the final request
        /// URI.
        /// </summary>
        public string Url => _httpResponseMessage.RequestMessage.RequestUri.ToString();

        /// <summary>
        /// The enum value is cast to its number, e.g. HttpStatusCode.NotFound gives 404.
        /// </summary>
        public int StatusCode => (int)_httpResponseMessage.StatusCode;

        /// <summary>
        /// True only for status codes 200 through 299.
        /// </summary>
        public bool Ok => _httpResponseMessage.IsSuccessStatusCode;

        public string ErrorMessage => _httpResponseMessage.ReasonPhrase;

        public async Task<T> GetTypedContentAsync<T>()
        {
            // The whole body is read as text before deserializing, and the continuation does not
            // resume on the captured context.
            var stringContent = await _httpResponseMessage.Content.ReadAsStringAsync().ConfigureAwait(false);
            return _dataSerializer.DeserializeObject<T>(stringContent);
        }

        public Task<string> GetStringContentAsync()
        {
            return _httpResponseMessage.Content.ReadAsStringAsync();
        }

        public Task<Stream> GetStreamContentAsync()
        {
            return _httpResponseMessage.Content.ReadAsStreamAsync();
        }

        /// <summary>
        /// Each header name becomes one Header holding all its values as strings.
        /// </summary>
        public Header[] GetContentHeaders()
        {
            return _httpResponseMessage.Content.Headers
                .Select(h => Header.Create(h.Key, h.Value.Select(x => x.ToString()).ToArray())).ToArray();
        }

        /// <summary>
        /// Covers response headers only; content headers such as Content-Type come from
        /// GetContentHeaders.
        /// </summary>
        public Header[] GetHeaders()
        {
            return _httpResponseMessage.Headers
                .Select(h => Header.Create(h.Key, h.Value.Select(x => x.ToString()).ToArray())).ToArray();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The message is released only on the explicit Dispose path, where disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                _httpResponseMessage?.Dispose();
            }
        }
    }
}
