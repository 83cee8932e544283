/*
 * Answers whether the account holds a given web policy. It reads the assigned policies from the
 * account store and loads them from the server only when the store returns null.
 * LoadAndStorePoliciesAsync fetches the policy names, keeps only those that name a WebPolicy
 * member, and passes the result to StoreAssignedPolicies.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces;

namespace NormeBex.Business.SET
{
    public class AccountPermissionManager : IAccountPermissionManager
    {
        private readonly IAccountRepository _accountRepository;
        private readonly IAccountStoreManager _accountStoreManager;

        public AccountPermissionManager(
            IAccountStoreManager accountStoreManager
            )
        {
            _accountStoreManager = accountStoreManager;
            _accountRepository = Ioc.Current.GetInstance<IAccountRepository>();
        }

        public async Task<bool> HasPolicyAsync(WebPolicy webPolicy)
        {
            // Without stored credentials and a known device the answer is false, and no request is
            // made.
            if (!Ioc.Current.GetInstance<IAccountStoreManager>().AreAccountCredentialsStoredAndIsDeviceMarkedAsKnown())
            {
                return false;
            }

            WebPolicy[] localPolicies = _accountStoreManager.GetAssignedPolicies();

            // A stored array, even an empty one, answers the question directly; only null leads to
            // the server load.
            if (localPolicies != null)
            {
                return localPolicies.Any(x => x == webPolicy);
            }


            await LoadAndStorePoliciesAsync().ConfigureAwait(false);
            localPolicies = _accountStoreManager.GetAssignedPolicies();
            // If the load failed and the store still returns null, the answer is false.
            return localPolicies != null && localPolicies.Any(x => x == webPolicy);
        }

        public async Task LoadAndStorePoliciesAsync()
        {
            try
            {
                // Any exception in the request, the parsing or the storing is swallowed, so a
                // failed load shows up only as unchanged store contents.
                string[] response = await _accountRepository.GetPoliciesAsync().ConfigureAwait(false);

                // Names not defined in WebPolicy are dropped before parsing. A null response
                // passes null to StoreAssignedPolicies.
                var policies = response?.Where(x => Enum.IsDefined(typeof(WebPolicy), x))
                    .Select(x => (WebPolicy)Enum.Parse(typeof(WebPolicy), x)).ToArray();
                _accountStoreManager.StoreAssignedPolicies(policies);
            }
            catch (Exception)
            {
            }
        }
    }
}
