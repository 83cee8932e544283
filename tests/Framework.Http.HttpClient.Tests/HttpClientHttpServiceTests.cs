/*
 * Drives HttpClientHttpService against a real HttpListener on a free loopback port. Each test
 * first starts RespondAsync without awaiting it, then sends through the service, then awaits the
 * captured request and body. The first test checks URL building, the JSON body, the configured
 * content type and header, and a typed reply. The second checks that a 404 throws with its status,
 * reason phrase and a still readable body.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Framework.Common.Logging.Contract;
using Framework.Http.Contract;

namespace Framework.Http.HttpClient.Tests
{
    public class HttpClientHttpServiceTests : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _baseUrl;

        public HttpClientHttpServiceTests()
        {
            // Port 0 lets the OS pick a free port; the probe is stopped right away so that
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // HttpListener prefixes must end with a slash.
            _baseUrl = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(_baseUrl);
            _listener.Start();
        }

        /// <summary>
        /// xUnit creates a new instance for each test, so each test has its own listener, which is
        /// closed here.
        /// </summary>
        public void Dispose() => _listener.Close();

        private class Logger<T> : ILogger<T>
        {
            public void Verbose(string messageTemplate, params object[] propertyValues) { }
            public void Debug(string messageTemplate, params object[] propertyValues) { }
            public void Info(string message) { }
            public void Warn(string message) { }
            public void Error(string message) { }
            public void Error(Exception exception, string message) { }
            public void Fatal(string message) { }
            public void Fatal(Exception exception, string message) { }
        }

        private class LoggerFactory : ILoggerFactory
        {
            public ILogger<T> GetLogger<T>() => new Logger<T>();
        }

        private class ConfigurationProvider : IHttpConfigurationProvider
        {
            /// <summary>
            /// Every request built by the service gets the JSON content type and the X-Api-Key
            /// header with value k1.
            /// </summary>
            public HttpConfiguration Provide() =>
                new HttpConfiguration("application/json", new[] { Header.Create("X-Api-Key", "k1") });
        }

        private IHttpService CreateService() => new HttpClientHttpService(new LoggerFactory(),
            new ConfigurationProvider(), new System.Net.Http.HttpClient(), new DefaultJsonSerializer());

        /// <summary>
        /// Serves exactly one request, reading the whole request body before writing the reply, so
        /// the body can be compared; Close sends the response.
        /// </summary>
        private async Task<(HttpListenerRequest Request, string Body)> RespondAsync(int status, string body)
        {
            var context = await _listener.GetContextAsync();
            string requestBody;
            using (var reader = new StreamReader(context.Request.InputStream))
            {
                requestBody = await reader.ReadToEndAsync();
            }
            context.Response.StatusCode = status;
            var bytes = Encoding.UTF8.GetBytes(body);
            await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
            context.Response.Close();
            return (context.Request, requestBody);
        }

        private class Item
        {
            public string Name { get; set; }
            public int Count { get; set; }
        }

        [Fact]
        public async Task PostAsync_SendsBuiltUrlJsonBodyAndHeaders_AndReadsTypedReply()
        {
            var urlProvider = new UrlProvider(new Logger<UrlProvider>());
            urlProvider.SetServiceUrl(_baseUrl);
            var url = urlProvider.Create("api/backups/{serialNumber}/{exportTime}")
                .AddPathParameter("serialNumber", 4711L)
                .AddPathParameter("exportTime", new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc))
                .AddQueryParameter("searchText", "a b&c")
                .AddQueryParameter("tag", null)
                .AddQueryParameter("size", 1.5)
                .Build();

            // Started before the request is sent and awaited after it, so the listener is already
            // waiting when the request arrives.
            var server = RespondAsync(200, "{\"Name\":\"reply\",\"Count\":3}");
            var response = await CreateService().PostAsync(url, new Item { Name = "sent", Count = 2 });
            var (request, body) = await server;

            Assert.Equal("POST", request.HttpMethod);
            // The UTC time becomes the round-trip form with each colon escaped as %3A; "a b&c"
            // becomes a%20b%26c; the null tag is left out; and 1.5 keeps its dot.
            Assert.Equal("/api/backups/4711/2024-05-06T07%3A08%3A09.0000000Z?searchText=a%20b%26c&size=1.5",
                request.Url.PathAndQuery);
            // Property names stay as declared, Name and Count.
            Assert.Equal("{\"Name\":\"sent\",\"Count\":2}", body);
            Assert.StartsWith("application/json", request.ContentType);
            Assert.Equal("k1", request.Headers["X-Api-Key"]);
            Assert.True(response.Ok);
            var item = await response.GetTypedContentAsync<Item>();
            Assert.Equal(("reply", 3), (item.Name, item.Count));
        }

        [Fact]
        public async Task GetAsync_UnsuccessfulStatus_ThrowsWithReadableResponse()
        {
            var server = RespondAsync(404, "{\"Name\":\"missing\"}");

            var exception = await Assert.ThrowsAsync<HttpUnsuccessfulResponseException>(
                () => CreateService().GetAsync(_baseUrl + "api/documents/1"));
            var (request, body) = await server;

            Assert.Equal("GET", request.HttpMethod);
            // A GET carries no body.
            Assert.Equal(string.Empty, body);
            Assert.Equal(404, exception.StatusCode);
            // The exception message is the reason phrase of the 404.
            Assert.Equal("Not Found", exception.Message);
            // The error body can still be read as typed content through the exception.
            Assert.Equal("missing", (await exception.HttpResponse.GetTypedContentAsync<Item>()).Name);
        }
    }
}
