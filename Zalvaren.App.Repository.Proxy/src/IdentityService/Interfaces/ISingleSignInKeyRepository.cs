/*
 * Creates a single sign-in key and returns it as a Guid.
 */
using System;
using System.Threading.Tasks;

namespace Zalvaren.App.Repository.Proxy.IdentityService.Interfaces
{
    public interface ISingleSignInKeyRepository
    {
         Task<Guid> CreateSingleSignInKeyAsync();
    }
}
