/*
 * Contract for requesting a single sign-in key from the identity service for a user email.
 */
using System.Threading.Tasks;
using Zalvaren.App.Repository.Proxy.IdentityService.Proxy.Models;

namespace Zalvaren.App.Repository.Proxy.IdentityService.Proxy.Interfaces
{
    public interface ISingleSignInKeysProxy
    {
        Task<CreateSingleSignInKeyResponse> CreateSingleSignInKeyAsync(string userEmail);
    }
}
