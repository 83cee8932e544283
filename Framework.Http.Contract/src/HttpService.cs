using System.Threading.Tasks;
using Framework.Common.Assertion;
using Framework.Common.Logging.Contract;

namespace Framework.Http.Contract
{
    /// <summary>
    /// Base of the HTTP services: the transport executes the request, this class turns every
    /// response that is not successful into an <see cref="HttpUnsuccessfulResponseException"/>.
    /// </summary>
    public abstract class HttpService : IHttpService
    {
        protected HttpService(ILogger logger)
        {
            Assert.NotNull(nameof(logger), logger);
            Logger = logger;
        }

        protected ILogger Logger { get; }

        public Task<IHttpResponse> GetAsync(string url)
        {
            return ExecuteAsync(HttpMethod.Get, url, null);
        }

        public Task<IHttpResponse> PostAsync(string url, object data)
        {
            return ExecuteAsync(HttpMethod.Post, url, data);
        }

        public Task<IHttpResponse> PutAsync(string url, object data)
        {
            return ExecuteAsync(HttpMethod.Put, url, data);
        }

        protected abstract Task<IHttpResponse> ExecuteRequestAsync(HttpMethod httpMethod, string url, object data);

        private async Task<IHttpResponse> ExecuteAsync(HttpMethod httpMethod, string url, object data)
        {
            var response = await ExecuteRequestAsync(httpMethod, url, data).ConfigureAwait(false);
            if (!response.Ok)
            {
                // The response stays undisposed, so callers can read the error body from the exception.
                throw new HttpUnsuccessfulResponseException(response);
            }

            return response;
        }
    }
}
