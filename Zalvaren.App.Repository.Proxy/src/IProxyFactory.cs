/*
 * Declares a factory with one getter per remote-service proxy. SingleSignInKeyRepository gets its
 * ISingleSignInKeysProxy from it once, in its constructor.
 */
using Zalvaren.App.Repository.Proxy.IdentityService.Proxy.Interfaces;
using Zalvaren.App.Repository.Proxy.NormeBexService.DeviceKeysProxy;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Interfaces;
using Zalvaren.App.Repository.Proxy.NormeBexService.ServiceRequestProxy;

namespace Zalvaren.App.Repository.Proxy
{
    public interface IProxyFactory
    {
        ISingleSignInKeysProxy GetSingleSignInKeysProxy();
        IAccountsProxy GetAccountsProxy();
        IDataSystemProxy GetDataSystemProxy();
        IDeviceKeysProxy GetDeviceKeysProxy();
        IDocumentsProxy GetDocumentsProxy();
        IKnownDevicesProxy GetKnownDevicesProxy();
        ISerialNumbersProxy GetSerialNumbersProxy();
        IServiceRequestsProxy GetServiceRequestProxy();
    }
}
