/*
 * Declares the account operations: reading account details, password reset requests, contact data
 * for a signed-in or anonymous caller, selection options, registration and policies. The anonymous
 * variant takes a country code in addition to the language code.
 */
using System;
using System.Threading.Tasks;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces
{
    public interface IAccountRepository
    {
        Task<WebAccountDetailInformationResponse> GetAccountDetailsAsync();

        Task RequestResetPasswort(string email);
        Task<ExtendedContactDataResponse> GetExtendedContactDataAsync(string languageCode);
        Task<ExtendedContactDataResponse> GetAnonymousExtendedContactDataAsync(string countryCode, string languageCode);
        Task<SelectionOptionsResponse> GetSelectionOptionsAsync(string languageCode, string countryCode);
        /// <summary>
        /// Every registration field is a separate parameter. Many of them are strings of the same
        /// type, such as title and title2 or firstName and lastName, so arguments must be passed in
        /// exactly this order.
        /// </summary>
        Task RegisterAccountAsync(int deviceType, string email, string title, string title2, string firstName, string lastName, int languageId, int salutationId, string locality, int mandatorId, string organization, string password, string phoneNumber, string postalCode, string street, string state, int addressCountryId, Guid deviceIdentifier, string deviceName, string timeZoneId);
        Task<string[]> GetPoliciesAsync();
    }
}
