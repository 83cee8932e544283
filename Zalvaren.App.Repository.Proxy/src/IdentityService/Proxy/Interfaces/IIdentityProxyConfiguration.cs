/*
 * Carries the base URL that SingleSignInKeysProxy gives its URL provider.
 */
namespace Zalvaren.App.Repository.Proxy.IdentityService.Proxy.Interfaces
{
    public interface IIdentityProxyConfiguration
    {
        string ServiceUrl { get; }
    }
}
