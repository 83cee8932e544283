/*
 * Wraps the single sign-in key proxy for callers that need only the Guid. Any failure from the
 * call is logged and then rethrown.
 */
using System;
using System.Threading.Tasks;
using Framework.Common.Logging.Contract;
using Zalvaren.App.Repository.Proxy.IdentityService.Interfaces;
using Zalvaren.App.Repository.Proxy.IdentityService.Proxy.Interfaces;

namespace Zalvaren.App.Repository.Proxy.IdentityService
{
    internal class SingleSignInKeyRepository : ISingleSignInKeyRepository
    {
        private readonly ILogger<SingleSignInKeyRepository> _logger;
        private readonly ISingleSignInKeysProxy _singleSignInKeysProxy;

        public SingleSignInKeyRepository(IProxyFactory proxyFactory, ILogger<SingleSignInKeyRepository> logger)
        {
            // Fetched once from the factory and reused for every call on this instance.
            _singleSignInKeysProxy = proxyFactory.GetSingleSignInKeysProxy();
            _logger = logger;
        }

        public async Task<Guid> CreateSingleSignInKeyAsync()
        {
            try
            {
                // An empty email is passed, so the userEmail query parameter carries no address.
                var result = await _singleSignInKeysProxy.CreateSingleSignInKeyAsync(string.Empty).ConfigureAwait(false);
                return result.SingleSignInKey;
            }
            catch (Exception e)
            {
                _logger.Error(e,"Exception occurred while creating a single sign in key");
                // A bare throw keeps the original exception and stack trace for the caller after
                // logging.
                throw;
            }
        }
    }
}
