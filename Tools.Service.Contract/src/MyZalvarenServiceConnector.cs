/*
 * Builds account request bodies by copying arguments unchanged into the request types, and forms
 * every call address through AccountUrl. Each address is the base URL with trailing slashes
 * removed, followed by "/Account/" and the action name. The resend-confirmation address also
 * carries escaped query values. The class keeps no state, so its methods can be called in any
 * order.
 */
using System;
using Tools.Service.Contract.Account;
using Tools.Service.Contract.Account.Enums;

namespace Tools.Service.Contract
{
    /// <summary>
    /// Account calls live under "{baseUrl}/Account/{Action}", like the calls the app addresses by
    /// controller and action.
    /// </summary>
    public class MyZalvarenServiceConnector : IMyZalvarenServiceConnector
    {
        public AccountValidateWithDeviceIdentificationRequest BuildAccountValidateWithDeviceIdentificationRequest(string email, string password, string deviceIdentifier, string deviceName, DeviceType deviceType)
        {
            // Nothing is checked or trimmed here: null or empty arguments reach the request
            // exactly as passed.
            return new AccountValidateWithDeviceIdentificationRequest
            {
                Email = email,
                Password = password,
                DeviceIdentifier = deviceIdentifier,
                DeviceName = deviceName,
                DeviceType = deviceType
            };
        }

        public AccountRegisterRequest BuildAccountRegisterRequest(int mandatorId, string email, string password, int salutationId, string title, string title2, string firstName, string lastName, int languageId, string phoneNumber, string organization, int addressCountryId, string locality, string postalCode, string street, string state, string addressAddition, string deviceIdentifier, string deviceName, DeviceType deviceType, string timeZoneId)
        {
            // Each of the 21 parameters lands in the property of the same name; a swapped argument
            // goes unnoticed because many share the string type.
            return new AccountRegisterRequest
            {
                MandatorId = mandatorId,
                Email = email,
                Password = password,
                SalutationId = salutationId,
                Title = title,
                Title2 = title2,
                FirstName = firstName,
                LastName = lastName,
                LanguageId = languageId,
                PhoneNumber = phoneNumber,
                Organization = organization,
                AddressCountryId = addressCountryId,
                Locality = locality,
                PostalCode = postalCode,
                Street = street,
                State = state,
                AddressAddition = addressAddition,
                DeviceIdentifier = deviceIdentifier,
                DeviceName = deviceName,
                DeviceType = deviceType,
                TimeZoneId = timeZoneId
            };
        }

        public Uri GetAccountValidateWithDeviceIdentificationUrl(string baseUrl) => AccountUrl(baseUrl, "ValidateWithDeviceIdentification");

        public Uri GetAccountDetailsUrl(string baseUrl) => AccountUrl(baseUrl, "Details");

        public Uri GetReSendConfirmDeviceMailUrl(string baseUrl, string email, string deviceIdentifier)
        {
            // Null arguments become empty query values instead of throwing. EscapeDataString
            // percent-encodes reserved characters, so a value "a&b" is sent as "a%26b" and cannot
            // split the query into another parameter.
            return AccountUrl(baseUrl, "ReSendConfirmDeviceMail?email=" + Uri.EscapeDataString(email ?? string.Empty) +
                                       "&deviceIdentifier=" + Uri.EscapeDataString(deviceIdentifier ?? string.Empty));
        }

        public Uri GetRegisterAccountUrl(string baseUrl) => AccountUrl(baseUrl, "RegisterAccount");

        /// <summary>
        /// Trimming makes bases "x/api/" and "x/api" give the same "x/api/Account/Details" instead
        /// of a doubled slash. A null baseUrl throws at TrimEnd, and a result that is not an
        /// absolute address makes the Uri constructor throw UriFormatException.
        /// </summary>
        private static Uri AccountUrl(string baseUrl, string action) => new Uri(baseUrl.TrimEnd('/') + "/Account/" + action);
    }
}
