/*
 * Registers the repository proxy layer with the Core.Ioc container passed to Setup: the proxy
 * factory and the HTTP pieces it builds on, the two service configurations, and the repositories
 * for the NormeBex and identity services. Setup only maps interfaces to implementations and
 * creates no objects itself.
 */
using Manufacturing.Repository.Proxies;
using Manufacturing.Repository.Proxies.Shared.Authentication;
using Zalvaren.App.Repository.Proxy.IdentityService;
using Zalvaren.App.Repository.Proxy.IdentityService.Interfaces;
using Zalvaren.App.Repository.Proxy.IdentityService.Proxy;
using Zalvaren.App.Repository.Proxy.IdentityService.Proxy.Interfaces;
using Zalvaren.App.Repository.Proxy.NormeBexService;
using Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Interfaces;

namespace Zalvaren.App.Repository.Proxy
{
    public class BootstrapZalvarenAppRepositoryProxy
    {
        public static void Setup(Core.Ioc.IIoc ioc)
        {
            // The shown repositories take IProxyFactory in their constructors, and ProxyFactory in
            // turn takes the HTTP service factory, a logger factory and both configurations mapped
            // below.
            ioc.Register<IProxyFactory, ProxyFactory>();
            ioc.Register<Manufacturing.Repository.Proxies.IHttpServiceFactory, HttpServiceFactory>();
            ioc.Register<Framework.Http.Contract.IHttpConfigurationProvider, HttpConfigurationProvider>();

            // Both configuration types go through RegisterSingle, while all other mappings in
            // Setup use Register.
            ioc.RegisterSingle<INormeBexProxyConfiguration, NormeBexProxyConfiguration>();

            // Identity service
            ioc.RegisterSingle<IIdentityProxyConfiguration, IdentityProxyConfiguration>();

            // Repositories
            // NormeBexService
            ioc.Register<ISerialNumberRepository, SerialNumberRepository>();
            ioc.Register<IServiceRequestRepository, ServiceRequestRepository>();
            ioc.Register<IKnownDeviceRepository, KnownDeviceRepository>();
            ioc.Register<IAccountRepository, AccountRepository>();
            ioc.Register<IDeviceKeyRepository, DeviceKeyRepository>();

            // IdentityService
            ioc.Register<ISingleSignInKeyRepository, SingleSignInKeyRepository>();
            ioc.Register<IDataSystemRepository, DataSystemRepository>();
        }
    }
}
