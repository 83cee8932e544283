using System.Threading.Tasks;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Interfaces
{
    using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;

    /// <summary>
    /// A Accounts proxy interface.
    /// </summary>
    public interface IAccountsProxy
    {
        /// <summary>
        /// Asynchronous task without return value.
        /// </summary>
        /// <param name="body">The body.</param>
        /// <returns>An asynchronous result.</returns>
        Task RegisterAccountAsync(RegisterRequest body);

        /// <summary>
        /// Asynchronous task without return value.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <returns>An asynchronous result.</returns>
        Task RequestResetPasswortAsync(string email);

        /// <summary>
        /// Invoke GET /Accounts/GetContactData.
        /// </summary>
        /// <param name="countryCode">The countryCode.</param>
        /// <returns>An asynchronous result.</returns>
        Task<BusinessResultItemResponse<ContactDataResponse>> GetContactDataAsync(string countryCode);

        /// <summary>
        /// Invoke GET /Accounts/GetExtendedContactData.
        /// </summary>
        /// <param name="languageCode">The languageCode.</param>
        /// <returns>An asynchronous result.</returns>
        Task<BusinessResultItemResponse<ExtendedContactDataResponse>> GetExtendedContactDataAsync(string languageCode);

        /// <summary>
        /// Invoke GET /Accounts/GetAnonymousExtendedContactData.
        /// </summary>
        /// <param name="countryCode">The countryCode.</param>
        /// <param name="languageCode">The languageCode.</param>
        /// <returns>An asynchronous result.</returns>

        Task<BusinessResultItemResponse<ExtendedContactDataResponse>> GetAnonymousExtendedContactDataAsync(string countryCode, string languageCode);

        /// <summary>
        /// Invoke GET /Accounts/GetDetails.
        /// </summary>
        /// <returns>An asynchronous result.</returns>
        Task<BusinessResultItemResponse<WebAccountDetailInformationResponse>> GetDetailsAsync();


        /// <summary>
        /// Invoke GET /Accounts/GetPolicies.
        /// </summary>
        /// <returns>An asynchronous result.</returns>
        Task<BusinessResultListResponse<string>> GetPoliciesAsync();

		/// <summary>
		/// Gets available selection options for registration fields
		/// </summary>
		/// <param name="languageCode">Language code</param>
		/// <param name="countryCode">Country code</param>
		/// <returns>An asynchronous result.</returns>
		Task<BusinessResultItemResponse<SelectionOptionsResponse>> GetSelectionOptionsAsync(string languageCode, string countryCode);
	}
}
