/*
 * Wraps the account web-service calls of the settings and registration pages as synchronous
 * methods that block on IHttpClient tasks. Each method first builds a URL. Some get it from the
 * service connector, given the URL manager's base URL, and others from the URL manager's
 * controller/action lookup. It then checks the cancellation token, sends the request and checks
 * the token again. Any exception, cancellation included, is caught and returned as null, or as
 * false for the boolean call, so callers cannot tell a network error, a server error and a cancel
 * apart. The three injected services are readonly, and no other state is kept between calls.
 */
using System;
using System.Threading;
using Tools.Service.Contract;
using Tools.Service.Contract.Account;
using Tools.Service.Contract.Account.Enums;
using Zalvaren.App.Core.Extensions;
using Zalvaren.App.Core.HttpClient;
using Zalvaren.App.Core.Ioc;
using JalvaVio.App.Core.Extensions;
using JalvaVio.App.Core.ServiceHelper;
using NormeBex.Contracts.SET.Interfaces;
using NormeBex.Contracts.SET.Models;
using Xamarin.Forms;

namespace NormeBex.Business.SET
{
    public class SettingsManager : ISettingsManager
    {
        #region Private Fields
        private readonly IHttpClient _httpClient;
        /// <summary>
        /// Used both to build typed request objects and to compute URLs from a base URL, unlike the
        /// URL manager's action lookup used elsewhere.
        /// </summary>
        private readonly IMyZalvarenServiceConnector _myZalvarenServiceConnector;
        private readonly IServiceUrlManager _serviceUrlManager;
        #endregion

        #region Constructors
        /// <summary>
        /// Both dependencies are resolved here from two different containers. IHttpClient must be
        /// registered with DependencyService, and IMyZalvarenServiceConnector with Ioc, before this
        /// constructor runs, or construction fails.
        /// </summary>
        public SettingsManager(IServiceUrlManager serviceUrlManager)
        {
            _httpClient = DependencyService.Get<IHttpClient>();
            _myZalvarenServiceConnector = Ioc.Current.GetInstance<IMyZalvarenServiceConnector>();

            // Kept as a field and asked for the base URL on every call, so a changed base URL
            // applies to the next request.
            _serviceUrlManager = serviceUrlManager;
        }
        #endregion

        #region SettingsManagerPage
        public AccountValidateResponse ValidateAccountWithDeviceIdentification(string email, string password, Guid deviceIdentifier, string deviceName, CancellationToken token)
        {
            // The device identifier is sent as its string form, and the device type is fixed to
            // Mobile for every caller.
            var request = _myZalvarenServiceConnector.BuildAccountValidateWithDeviceIdentificationRequest(email, password, deviceIdentifier.ToString(), deviceName, DeviceType.Mobile);
            var uri = _myZalvarenServiceConnector.GetAccountValidateWithDeviceIdentificationUrl(_serviceUrlManager.GetBaseUrl());
            try
            {
                // A token already cancelled skips the request entirely; the thrown
                // OperationCanceledException lands in the catch below and becomes null.
                token.ThrowIfCancellationRequested();

                // Result blocks the calling thread until the request finishes. The token is not
                // handed to the request, so a cancel during it is seen only at the next check. A
                // faulted task surfaces as AggregateException, which the catch also absorbs.
                var result = _httpClient.PostAsync<AccountValidateResponse>(uri, null, request).Result;

                // If cancellation arrived while waiting, the response already received is
                // discarded and null is returned.
                token.ThrowIfCancellationRequested();
                return result;
            }
            catch (Exception)
            {
                // Null here stands equally for cancellation, transport failure and deserialization
                // failure.
                return null;
            }
        }

        public AccountForgotPasswordResponse ForgotPassword(string email, CancellationToken token)
        {
            // The keys are the exact parameter names sent to the service, so renaming one changes
            // the request.
            var postParams = new System.Collections.Generic.Dictionary<string, string>
			{
				{ "email", email }
			};

            // This URL comes from the controller/action lookup rather than from the connector and
            // a base URL.
            var uri = _serviceUrlManager.GetUrlByAction(ControllerType.Account, ActionType.ForgotPassword);
            try
            {
                token.ThrowIfCancellationRequested();

                var result = _httpClient.PostAsync<AccountForgotPasswordResponse>(uri, null, postParams).Result;

                token.ThrowIfCancellationRequested();
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public AccountResetPasswordResponse ResetPassword(string email, string password, string confirmPassword, string passwordResetKey, CancellationToken token)
        {
            // Password and confirmation are sent as given; any comparison of the two is left to
            // the service.
            var postParams = new System.Collections.Generic.Dictionary<string, string>
            {
                { "email", email },
                { "password", password },
                { "confirmPassword", confirmPassword },
                { "passwordResetKey", passwordResetKey }
            };

            var uri = _serviceUrlManager.GetUrlByAction(ControllerType.Account, ActionType.ResetPassword);
            try
            {
                token.ThrowIfCancellationRequested();

                var result = _httpClient.PostAsync<AccountResetPasswordResponse>(uri, null, postParams).Result;

                token.ThrowIfCancellationRequested();
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public AccountRegisterCommonDataResponse RegisterAccountCommonData(string languageCode, string countryCode, CancellationToken token)
        {
            var postParams = new System.Collections.Generic.Dictionary<string, string>
            {
                { "languageCode", languageCode },
                { "countryCode", countryCode }
            };

            var uri = _serviceUrlManager.GetUrlByAction(ControllerType.Account, ActionType.RegisterAccountCommonData);
            try
            {
                token.ThrowIfCancellationRequested();

                // Unlike the other dictionary-based calls, these two codes go out with a GET
                // rather than a POST.
                var result = _httpClient.GetAsync<AccountRegisterCommonDataResponse>(uri, postParams).Result;

                token.ThrowIfCancellationRequested();
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        public AccountDetailsDto AccountDetails(CancellationToken token)
        {
            var uri = _myZalvarenServiceConnector.GetAccountDetailsUrl(_serviceUrlManager.GetBaseUrl());

            try
            {
                token.ThrowIfCancellationRequested();

                var response = _httpClient.GetAsync<AccountDetailsResponse>(uri, null).Result;

                token.ThrowIfCancellationRequested();
                // The null-conditional operator returns null for an empty response without
                // mapping. Otherwise the response is converted to the DTO the callers receive.
                return response?.Map<AccountDetailsResponse, AccountDetailsDto>();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public AccountGetSingleSignOnKeyResponse AccountSingleLoginKey(string email, string password, CancellationToken token)
        {
            var uri = _serviceUrlManager.GetUrlByAction(ControllerType.Account, ActionType.GetSingleSignOnKey);
            // isAdmin is always sent as the literal string "false", so this method only ever
            // requests a non-admin key.
            var data = new System.Collections.Generic.Dictionary<string, string>
            {
                { "email", email },
                { "password", password },
                { "isAdmin", "false" }
            };
            try
            {
                token.ThrowIfCancellationRequested();

                var result =
                    _httpClient.PostAsync<AccountGetSingleSignOnKeyResponse>(uri, null, data).Result;

                token.ThrowIfCancellationRequested();
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #region SettingsManagerRegisterPage

        public bool ReSendConfirmDeviceMail(string email, Guid deviceIdentifier, CancellationToken token)
        {
            var uri = _myZalvarenServiceConnector.GetReSendConfirmDeviceMailUrl(_serviceUrlManager.GetBaseUrl(), email,
                deviceIdentifier.ToString());
            try
            {
                token.ThrowIfCancellationRequested();

                // The response body is read as a bool.
                var result = _httpClient.GetAsync<bool>(uri, null).Result;

                token.ThrowIfCancellationRequested();
                return result;
            }
            catch (Exception)
            {
                // Failure and cancellation also yield false, the same value as a negative answer
                // from the service.
                return false;
            }
        }

        public AccountRegisterResponse RegisterAccount(string email, string title, string title2, string firstName, string lastName, int languageId, int salutationId, string locality, int mandatorId, string organization, string password, string phoneNumber, string postalCode, string street, string state, int addressCountryId, Guid deviceIdentifier, string deviceName, string timeZoneId, CancellationToken token)
        {
            // The arguments are passed in a different order than this method's parameters. Many
            // are strings or ints, so a swap would still compile and send wrong data. An empty
            // string fills the slot between state and the device identifier.
            var request = _myZalvarenServiceConnector.BuildAccountRegisterRequest(mandatorId, email,
                password, salutationId, title, title2, firstName, lastName, languageId, phoneNumber,
                organization, addressCountryId, locality, postalCode, street, state, string.Empty, deviceIdentifier.ToString(), deviceName, DeviceType.Mobile, timeZoneId);
            var uri = _myZalvarenServiceConnector.GetRegisterAccountUrl(_serviceUrlManager.GetBaseUrl());
            try
            {
                token.ThrowIfCancellationRequested();

                // Same blocking pattern as the other calls: checked before and after, with any
                // exception turned into null below.
                var result = _httpClient.PostAsync<AccountRegisterResponse>(uri, null, request).Result;

                token.ThrowIfCancellationRequested();
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
    }
}
