/*
 * Exposes the configured OIDC client and a login that returns the signed-in user's credentials.
 */
using System.Threading.Tasks;
using IdentityModel.OidcClient;

namespace Zalvaren.App.Core.AuthenticationProvider
{
    public interface IAuthenticationProvider
    {
        OidcClient Client { get; }

        Task<ClientCredentials> LoginAsync();
    }
}
