/*
 * Creates every service proxy the repositories use, each one new per call and built from a typed
 * logger, an HTTP client or service from the HTTP service factory, a new UrlProvider and a service
 * configuration. Because each call gets a fresh client, whether requests carry the refreshing
 * token handler depends on the account state when the proxy is requested, so a repository that
 * keeps its proxy fixes that state at construction while one that asks per call follows it. The
 * single sign-in keys proxy takes the identity configuration; all others take the NormeBex
 * configuration.
 */
using Framework.Common.Logging.Contract;
using Framework.Http.Contract;
using Manufacturing.Repository.Proxies;
using Zalvaren.App.Repository.Proxy.IdentityService.Proxy;
using Zalvaren.App.Repository.Proxy.IdentityService.Proxy.Interfaces;
using Zalvaren.App.Repository.Proxy.NormeBexService.DeviceKeysProxy;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Interfaces;
using Zalvaren.App.Repository.Proxy.NormeBexService.ServiceRequestProxy;

namespace Zalvaren.App.Repository.Proxy
{
    internal class ProxyFactory : IProxyFactory
    {
        private readonly IHttpServiceFactory _httpServiceFactory;
        private readonly IIdentityProxyConfiguration _identityProxyConfiguration;
        private readonly ILoggerFactory _loggerFactory;
        private readonly INormeBexProxyConfiguration _normeBexProxyConfiguration;

        public ProxyFactory(
            ILoggerFactory loggerFactory,
            IHttpServiceFactory httpServiceFactory,
            IIdentityProxyConfiguration identityProxyConfiguration,
            INormeBexProxyConfiguration normeBexProxyConfiguration)
        {
            _loggerFactory = loggerFactory;
            _httpServiceFactory = httpServiceFactory;
            _identityProxyConfiguration = identityProxyConfiguration;
            _normeBexProxyConfiguration = normeBexProxyConfiguration;
        }

        public ISingleSignInKeysProxy GetSingleSignInKeysProxy()
        {
            return new SingleSignInKeysProxy(
                _loggerFactory.GetLogger<SingleSignInKeysProxy>(),
                _httpServiceFactory.GetHttpService(),
                CreateUrlProvider(),
                _identityProxyConfiguration);
        }

        public IAccountsProxy GetAccountsProxy()
        {
            return new AccountsProxy(
                _loggerFactory.GetLogger<AccountsProxy>(),
                _httpServiceFactory.GetHttpService(),
                CreateUrlProvider(),
                _normeBexProxyConfiguration);
        }

        public IDataSystemProxy GetDataSystemProxy()
        {
            return new DataSystemProxy(
                _loggerFactory.GetLogger<DataSystemProxy>(),
                _httpServiceFactory.GetHttpService(),
                CreateUrlProvider(),
                _normeBexProxyConfiguration);
        }

        public IDeviceKeysProxy GetDeviceKeysProxy()
        {
            // DeviceKeyRepository calls this on every operation, so each key sync request gets a
            // new HttpClient built from the current credentials.
            return new DeviceKeysProxy(
                _loggerFactory.GetLogger<DeviceKeysProxy>(),
                _httpServiceFactory.GetHttpService(),
                CreateUrlProvider(),
                _normeBexProxyConfiguration);
        }

        public IDocumentsProxy GetDocumentsProxy()
        {
            return new DocumentsProxy(
                _loggerFactory.GetLogger<DocumentsProxy>(),
                _httpServiceFactory.GetHttpService(),
                CreateUrlProvider(),
                _normeBexProxyConfiguration);
        }

        public IKnownDevicesProxy GetKnownDevicesProxy()
        {
            // KnownDeviceRepository calls this once in its constructor and reuses the proxy for
            // all later requests.
            return new KnownDevicesProxy(
                _loggerFactory.GetLogger<KnownDevicesProxy>(),
                _httpServiceFactory.GetHttpService(),
                CreateUrlProvider(),
                _normeBexProxyConfiguration);
        }

        public ISerialNumbersProxy GetSerialNumbersProxy()
        {
            return new SerialNumbersProxy(
                _loggerFactory.GetLogger<SerialNumbersProxy>(),
                _httpServiceFactory.GetHttpService(),
                CreateUrlProvider(),
                _normeBexProxyConfiguration);
        }

        public IServiceRequestsProxy GetServiceRequestProxy()
        {
            // Unlike the other proxies, this one receives a bare HttpClient from GetHttpClient
            // rather than an IHttpService; the token handler is still attached when credentials
            // are stored and the device is known.
            return new ServiceRequestsProxy(
                _loggerFactory.GetLogger<ServiceRequestsProxy>(),
                _httpServiceFactory.GetHttpClient(),
                CreateUrlProvider(),
                _normeBexProxyConfiguration);
        }

        /// <summary>
        /// A new UrlProvider with its own logger is made for each proxy, and none is shared between
        /// proxies.
        /// </summary>
        private IUrlProvider CreateUrlProvider()
        {
            return new UrlProvider(_loggerFactory.GetLogger<UrlProvider>());
        }
    }
}
