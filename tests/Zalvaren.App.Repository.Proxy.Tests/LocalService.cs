/*
 * Provides an HTTP listener on a free loopback port for the proxy tests. It records every request
 * and replays given answers. The constructor finds a port, starts the listener, and registers a
 * configuration in the shared container that points both the service base URL and the OIDC
 * authority at it. Answer starts a background loop that takes one request per answer.
 * CreateProxyFactory wires the proxies with silent loggers and a plain HttpClient.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Framework.Common.Logging.Contract;
using Framework.Http.Contract;
using Framework.Http.HttpClient;
using Manufacturing.Repository.Proxies;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Repository.Proxy.IdentityService;
using Zalvaren.App.Repository.Proxy.NormeBexService;

namespace Zalvaren.App.Repository.Proxy.Tests
{
    /// <summary>
    /// A service on 127.0.0.1 that records each request and answers with the status and body given;
    /// the app's configuration points the proxies at it.
    /// </summary>
    public sealed class LocalService : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        public LocalService()
        {
            // Port 0 makes the OS pick a free port; stopping the probe releases it so HttpListener
            // can bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // HttpListener prefixes must end with a slash.
            BaseUrl = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();

            // A factory, so the configuration is built when first resolved and points at this
            // instance's port.
            Ioc.Current.RegisterSingle<IAppConfiguration>(() => new Configuration(BaseUrl));
        }

        public string BaseUrl { get; }

        /// <summary>
        /// Filled from the background task in arrival order; read it only after the answers have
        /// been sent.
        /// </summary>
        public List<(string Method, string PathAndQuery, string ContentType, string Body)> Requests { get; } =
            new List<(string, string, string, string)>();

        /// <summary>Answers the next requests in turn.</summary>
        public void Answer(params (int Status, string Body)[] answers)
        {
            // Returns at once; requests are answered strictly in order, one per answer, and any
            // request after the last answer waits unanswered.
            Task.Run(async () =>
            {
                foreach (var answer in answers)
                {
                    var context = await _listener.GetContextAsync();
                    using (var reader = new StreamReader(context.Request.InputStream))
                    {
                        // The body is read fully before responding, so it is recorded even for
                        // empty answers.
                        Requests.Add((context.Request.HttpMethod, context.Request.Url.PathAndQuery,
                                      context.Request.ContentType, await reader.ReadToEndAsync()));
                    }

                    context.Response.StatusCode = answer.Status;
                    context.Response.ContentType = "application/json";
                    // A null body is sent as an empty body.
                    var bytes = System.Text.Encoding.UTF8.GetBytes(answer.Body ?? string.Empty);
                    await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                    // Closing the response sends it to the client.
                    context.Response.Close();
                }
            });
        }

        /// <summary>The proxy factory as the app builds it, without a signed-in account.</summary>
        internal IProxyFactory CreateProxyFactory() =>
            new ProxyFactory(new LoggerFactory(), new ServiceFactory(), new IdentityProxyConfiguration(), new NormeBexProxyConfiguration());

        /// <summary>
        /// Stops the listener and frees the port.
        /// </summary>
        public void Dispose() => _listener.Close();

        private class ServiceFactory : IHttpServiceFactory
        {
            public IHttpService GetHttpService() =>
                new HttpClientHttpService(new LoggerFactory(), new HttpConfigurationProvider(), GetHttpClient(), new DefaultJsonSerializer());

            public System.Net.Http.HttpClient GetHttpClient() => new System.Net.Http.HttpClient();
        }

        private class Configuration : IAppConfiguration
        {
            /// <summary>
            /// The identity proxy's authority and the other services share this URL, so all their
            /// calls reach the same listener.
            /// </summary>
            public Configuration(string serviceUrl) =>
                CurrentBranchConfiguration = new BranchConfiguration
                {
                    ServiceBaseUrl = serviceUrl,
                    OidcConfiguration = new OidcConfiguration { Authority = serviceUrl }
                };

            public bool AreTermsOfUseAccepted { get; set; }
            public bool SynchroniseDeviceData { get; set; }
            public bool IsDev => false;
            public BranchConfiguration CurrentBranchConfiguration { get; }
            /// <summary>
            /// Both file URI lookups throw NotSupportedException, so any test reaching them fails.
            /// </summary>
            public Task<string> GetTermsOfUseFileUriAsync() => throw new NotSupportedException();
            public Task<string> GetDataProtectionNotesFileUriAsync() => throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Hands out loggers whose every method does nothing, so proxy logging has no effect in these
    /// tests.
    /// </summary>
    public class LoggerFactory : ILoggerFactory
    {
        public ILogger<T> GetLogger<T>() => new Logger<T>();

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
    }
}
