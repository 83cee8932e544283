/*
 * Supplies the identity service base URL by reading the current branch's OIDC authority from the
 * app configuration. The value is resolved through the IoC container once, at construction.
 */
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Repository.Proxy.IdentityService.Proxy.Interfaces;

namespace Zalvaren.App.Repository.Proxy.IdentityService
{
    internal class IdentityProxyConfiguration: IIdentityProxyConfiguration
    {
        public IdentityProxyConfiguration()
        {
            ServiceUrl = Ioc.Current.GetInstance<IAppConfiguration>().CurrentBranchConfiguration.OidcConfiguration.Authority;
        }

        public string ServiceUrl { get; }
    }
}
