/*
 * Tests a policy manager that checks an account store's assigned policies and loads them from the
 * account repository. Start registers a fresh counting stub as the one IAccountRepository in the
 * shared Ioc container. It then resolves AccountStoreManager from that container and builds the
 * manager over it, so each test reads the stub's Requests count to learn whether the service was
 * asked. A store without credentials grants nothing even with a stored policy. With credentials
 * and a known device, loading keeps only the policy names that match WebPolicy.
 */
using System;
using System.Threading.Tasks;
using JalvaVio.App.Core.Tests;
using NormeBex.Business.SET;
using Zalvaren.App.Core.AuthenticationProvider;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;

namespace NormeBex.Business.Tests
{
    public class AccountPermissionManagerTests
    {
        // The service's answer to the policy request; counts how often it was asked.
        private class ServicePolicies : IAccountRepository
        {
            /// <summary>
            /// Incremented on each GetPoliciesAsync call, so zero proves the manager never reached
            /// the service.
            /// </summary>
            public int Requests;

            public Task<string[]> GetPoliciesAsync()
            {
                Requests++;
                // The second name matches no WebPolicy member, so the logged-in test expecting
                // only defAllowRegister in the store shows that unmatched names are dropped on
                // load.
                return Task.FromResult(new[] { nameof(WebPolicy.defAllowRegister), "noSuchPolicy" });
            }

            /// <summary>
            /// These members throw, so any use of the repository beyond the policy request fails
            /// the test at once.
            /// </summary>
            public Task<WebAccountDetailInformationResponse> GetAccountDetailsAsync() => throw new NotSupportedException();
            public Task RequestResetPasswort(string email) => throw new NotSupportedException();
            public Task<ExtendedContactDataResponse> GetExtendedContactDataAsync(string languageCode) => throw new NotSupportedException();
            public Task<ExtendedContactDataResponse> GetAnonymousExtendedContactDataAsync(string countryCode, string languageCode) => throw new NotSupportedException();
            public Task<SelectionOptionsResponse> GetSelectionOptionsAsync(string languageCode, string countryCode) => throw new NotSupportedException();
            public Task RegisterAccountAsync(int deviceType, string email, string title, string title2, string firstName, string lastName, int languageId, int salutationId, string locality, int mandatorId, string organization, string password, string phoneNumber, string postalCode, string street, string state, int addressCountryId, Guid deviceIdentifier, string deviceName, string timeZoneId) => throw new NotSupportedException();
        }

        /// <summary>
        /// Registration comes before GetInstance, so the resolved store is built after the stub is
        /// the registered repository.
        /// </summary>
        private static (AccountPermissionManager, IAccountStoreManager, ServicePolicies) Start()
        {
            MemoryStores.NewKeyRing();
            var service = new ServicePolicies();
            var ioc = Zalvaren.App.Core.Ioc.Ioc.Current;
            ioc.RegisterSingle<IAccountRepository>(service);
            ioc.RegisterSingle<IAccountStoreManager, AccountStoreManager>();
            var store = ioc.GetInstance<IAccountStoreManager>();
            return (new AccountPermissionManager(store), store, service);
        }

        [Fact]
        public async Task A_guest_has_no_policy_and_the_service_is_not_asked()
        {
            var (manager, store, service) = Start();
            // The policy is written straight into the store, yet the guest check below still
            // yields false without any service request.
            store.StoreAssignedPolicies(new[] { WebPolicy.defAllowRegister });

            Assert.False(await manager.HasPolicyAsync(WebPolicy.defAllowRegister));
            Assert.Equal(0, service.Requests);
        }

        [Fact]
        public async Task A_logged_in_account_has_the_known_policies_the_service_assigned()
        {
            var (manager, store, service) = Start();
            // The token expires an hour from now, and the device is marked known on the next line;
            // both are set before the policies are loaded.
            store.SetAccountCredentials(ClientCredentials.Create("token", DateTime.UtcNow.AddHours(1), "refresh"));
            store.MarkDeviceAsKnown();

            await manager.LoadAndStorePoliciesAsync();

            Assert.Equal(new[] { WebPolicy.defAllowRegister }, store.GetAssignedPolicies());
            Assert.True(await manager.HasPolicyAsync(WebPolicy.defAllowRegister));
            Assert.Equal(1, service.Requests);
        }
    }
}
