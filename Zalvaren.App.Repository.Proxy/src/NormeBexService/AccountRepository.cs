/*
 * Forwards account operations to an accounts proxy fetched anew from the proxy factory on each
 * call, and hands back only the payload of each reply, the Item or the List. Every public method
 * wraps a single awaited proxy call in try/catch. Failures go to the injected logger, except for
 * policies, which go to the console. Registration first flattens its many arguments into a nested
 * request object. Nothing is cached between calls, so the class keeps no state beyond its two
 * injected dependencies.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using Framework.Common.Logging.Contract;
using Framework.Http.Contract;
using Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Interfaces;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;

namespace Zalvaren.App.Repository.Proxy.NormeBexService
{
    /// <summary>
    /// Wraps the accounts proxy, logs failures and rethrows them, except for account details, which
    /// turn any failure into null.
    /// </summary>
    public class AccountRepository : IAccountRepository
    {
        /// <summary>
        /// The factory is held instead of a proxy so each call can resolve a new one; it is stored
        /// without a null check, so a null factory fails only at the first call.
        /// </summary>
        private readonly IProxyFactory _proxyFactory;
        private readonly ILogger<AccountRepository> _logger;

        /// <summary>
        /// Both dependencies come from the container, where this repository is registered per
        /// resolution, not as a single instance.
        /// </summary>
        public AccountRepository(IProxyFactory proxyFactory, ILogger<AccountRepository> logger)
        {
            _proxyFactory = proxyFactory;
            _logger = logger;
        }

        /// <summary>
        /// A new proxy for each call, so its HTTP client carries the sign-in that holds at the
        /// call, also in a repository built before sign-in.
        /// </summary>
        private IAccountsProxy _accountsProxy => _proxyFactory.GetAccountsProxy();

        public async Task RequestResetPasswort(string email)
        {
            try
            {
                // Unlike the other calls, this await has no ConfigureAwait(false), so its
                // continuation resumes on the captured context if one exists; the reply is
                // discarded.
                await _accountsProxy.RequestResetPasswortAsync(email);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Exception occurred while request reset password");
                // A bare throw keeps the original stack trace, so the caller sees the proxy's
                // exception only after it is logged.
                throw;
            }
        }

        public async Task<ExtendedContactDataResponse> GetExtendedContactDataAsync(string languageCode)
        {
            try
            {
                var response = await _accountsProxy.GetExtendedContactDataAsync(languageCode).ConfigureAwait(false);
                // The proxy result is unwrapped to its Item; a null response would throw here and
                // be logged and rethrown.
                return response.Item;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Exception occurred while getting contact data");
                throw;
            }
        }

        public async Task<ExtendedContactDataResponse> GetAnonymousExtendedContactDataAsync(string countryCode, string languageCode)
        {
            try
            {
                var response = await _accountsProxy.GetAnonymousExtendedContactDataAsync(countryCode, languageCode)
                    .ConfigureAwait(false);
                // Same unwrapping as the signed-in variant: a null response throws
                // NullReferenceException here, which is logged and rethrown.
                return response.Item;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Exception occurred while getting anonymous contact data");
                throw;
            }
        }

        /// <summary>
        /// The integer deviceType is cast to DeviceType with no range check, so a number with no
        /// named member is still sent as that number.
        /// </summary>
        public async Task RegisterAccountAsync(int deviceType, string email, string title, string title2,
            string firstName, string lastName, int languageId, int salutationId, string locality, int mandatorId,
            string organization, string password, string phoneNumber, string postalCode, string street, string state,
            int addressCountryId, Guid deviceIdentifier, string deviceName, string timeZoneId)
        {
            try
            {
                // Department and RequestUrl are always sent as empty strings; the device
                // identifier is sent in the Guid's default string form.
                await _accountsProxy.RegisterAccountAsync(new RegisterRequest
                {
                    Account = new RegisterAccount
                    {
                        Department = string.Empty,
                        Email = email,
                        FirstName = firstName,
                        LanguageId = languageId,
                        LastName = lastName,
                        SalutationId = salutationId,
                        TimeZoneId = timeZoneId,
                        Title = title,
                        Title2 = title2
                    },
                    Address = new RegisterAccountAddress
                    {
                        CountryId = addressCountryId,
                        Locality = locality,
                        Organization = organization,
                        PhoneNumber = phoneNumber,
                        PostalCode = postalCode,
                        State = state,
                        Street = street
                    },
                    Device = new DeviceRequest
                    {
                        DeviceIdentifier = deviceIdentifier.ToString(),
                        DeviceName = deviceName,
                        DeviceType = (DeviceType) deviceType
                    },
                    MandatorId = mandatorId,
                    Password = password,
                    RequestUrl = string.Empty
                }).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Exception occurred while registering account");
                throw;
            }
        }

        public async Task<string[]> GetPoliciesAsync()
        {
            try
            {
                var policies = await _accountsProxy.GetPoliciesAsync().ConfigureAwait(false);
                // The List array is returned as is, so a null List yields null without error,
                // while a null policies response throws inside the try.
                return policies.List;
            }
            catch (Exception e)
            {
                // This path writes to the console instead of the logger before rethrowing.
                Console.WriteLine(e);
                throw;
            }
        }

        public async Task<SelectionOptionsResponse> GetSelectionOptionsAsync(string languageCode, string countryCode)
        {
            try
            {
                // Note the argument order: the method takes languageCode first, and the proxy is
                // called the same way, with language before country.
                var response = await _accountsProxy.GetSelectionOptionsAsync(languageCode, countryCode)
                    .ConfigureAwait(false);
                return response.Item;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Exception occurred while get selection options");
                throw;
            }
        }

        /// <summary>
        /// Callers must handle null: any failure, HTTP or otherwise, is logged and yields null
        /// instead of throwing.
        /// </summary>
        public async Task<WebAccountDetailInformationResponse> GetAccountDetailsAsync()
        {
            try
            {
                var response = await _accountsProxy.GetDetailsAsync().ConfigureAwait(false);
                // A null response throws NullReferenceException here, which falls to the general
                // catch below and so also ends as null.
                return response.Item;
            }
            catch (HttpUnsuccessfulResponseException e)
            {
                // A non-success HTTP status is logged with this message, while any other failure
                // gets the "Unexpected" message; both paths return null.
                _logger.Error(e, "Exception occurred while getting account details");
                return null;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Unexpected exception occurred while getting account details");
                return null;
            }
        }
    }
}
