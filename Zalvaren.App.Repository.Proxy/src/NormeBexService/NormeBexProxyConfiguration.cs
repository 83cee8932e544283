/*
 * Supplies the proxies' service base URL, read from the current branch configuration through the
 * service locator.
 */
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Interfaces;
using Zalvaren.App.Core.Helper.Interfaces;

namespace Zalvaren.App.Repository.Proxy.NormeBexService
{
    public class NormeBexProxyConfiguration : INormeBexProxyConfiguration
    {
        public NormeBexProxyConfiguration()
        {
            // Read once here; the getter-only property never rereads the configuration.
            ServiceUrl = Ioc.Current.GetInstance<IAppConfiguration>().CurrentBranchConfiguration.ServiceBaseUrl;
        }

        public string ServiceUrl { get; }
    }
}
