/*
 * Separates building account request bodies from forming call addresses. The Build methods return
 * filled request objects, and each Get...Url method returns the address of one account call for a
 * given base URL. No method keeps state, so calls need no particular order.
 */
using System;
using Tools.Service.Contract.Account;
using Tools.Service.Contract.Account.Enums;

namespace Tools.Service.Contract
{
    /// <summary>
    /// Addresses and request bodies of the account calls of the MyZalvaren service.
    /// </summary>
    public interface IMyZalvarenServiceConnector
    {
        AccountValidateWithDeviceIdentificationRequest BuildAccountValidateWithDeviceIdentificationRequest(string email, string password, string deviceIdentifier, string deviceName, DeviceType deviceType);

        AccountRegisterRequest BuildAccountRegisterRequest(int mandatorId, string email, string password, int salutationId, string title, string title2, string firstName, string lastName, int languageId, string phoneNumber, string organization, int addressCountryId, string locality, string postalCode, string street, string state, string addressAddition, string deviceIdentifier, string deviceName, DeviceType deviceType, string timeZoneId);

        Uri GetAccountValidateWithDeviceIdentificationUrl(string baseUrl);

        Uri GetAccountDetailsUrl(string baseUrl);

        /// <summary>
        /// Unlike the other addresses, this one carries its arguments, email and device identifier,
        /// in the URL query.
        /// </summary>
        Uri GetReSendConfirmDeviceMailUrl(string baseUrl, string email, string deviceIdentifier);

        Uri GetRegisterAccountUrl(string baseUrl);
    }
}
