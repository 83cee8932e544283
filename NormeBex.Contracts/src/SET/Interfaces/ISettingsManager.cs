/*
 * Account calls to the cloud service: checking the login of a device, password reset,
 * registration, account details and a single sign-on key. Every call blocks until its result
 * arrives and accepts a token that cancels it.
 */
using System;
using System.Threading;
using Tools.Service.Contract.Account;
using NormeBex.Contracts.SET.Models;

namespace NormeBex.Contracts.SET.Interfaces
{
    /// <summary>
    /// Account calls to the cloud service; each returns null (or false) when the call fails or is
    /// cancelled.
    /// </summary>
    public interface ISettingsManager
    {
        /// <summary>
        /// The login is checked together with the device's identifier and name, so the answer is
        /// tied to that device.
        /// </summary>
        AccountValidateResponse ValidateAccountWithDeviceIdentification(string email, string password, Guid deviceIdentifier, string deviceName, CancellationToken token);

        AccountForgotPasswordResponse ForgotPassword(string email, CancellationToken token);

        AccountResetPasswordResponse ResetPassword(string email, string password, string confirmPassword, string passwordResetKey, CancellationToken token);

        AccountRegisterCommonDataResponse RegisterAccountCommonData(string languageCode, string countryCode, CancellationToken token);

        AccountDetailsDto AccountDetails(CancellationToken token);

        AccountGetSingleSignOnKeyResponse AccountSingleLoginKey(string email, string password, CancellationToken token);

        /// <summary>
        /// Sends the device confirmation mail again; the result reports only success or failure.
        /// </summary>
        bool ReSendConfirmDeviceMail(string email, Guid deviceIdentifier, CancellationToken token);

        /// <summary>
        /// Registration takes every account and address field at once, together with the device
        /// identifier and name and a time zone id.
        /// </summary>
        AccountRegisterResponse RegisterAccount(string email, string title, string title2, string firstName, string lastName, int languageId, int salutationId, string locality, int mandatorId, string organization, string password, string phoneNumber, string postalCode, string street, string state, int addressCountryId, Guid deviceIdentifier, string deviceName, string timeZoneId, CancellationToken token);
    }
}
