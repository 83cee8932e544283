/*
 * Keeps the signed-in account's state: email, device identifier, assigned web policies, OIDC
 * client credentials, a known-device flag and a single sign-in key.
 * AuthenticationProvider.LoginAsync calls SetAccountCredentials with fresh credentials after each
 * successful login. AccountChanged is raised through FireAccountChangedEvent, and because
 * AccountChangedEventHandler takes no arguments, listeners must query this interface for the new
 * state.
 */
using System;
using Zalvaren.App.Core.AuthenticationProvider;
using Zalvaren.App.Core.Enums;
using IdentityModel.OidcClient.Results;

namespace Zalvaren.App.Core.Helper.Interfaces
{
    public delegate void AccountChangedEventHandler();

    public interface IAccountStoreManager
    {
        event AccountChangedEventHandler AccountChanged;

        string GetAccountEmail();

        Guid GetDeviceIdentifier();

        void StoreAssignedPolicies(WebPolicy[] webPolicies);

        void ClearAssignedPolicies();

        WebPolicy[] GetAssignedPolicies();

        void SetAccountCredentials(ClientCredentials credentials);

        void UpdateAccountCredentials(ClientCredentials credentials);

        ClientCredentials GetAccountCredentials();

        void Clear();

        void MarkDeviceAsKnown();

        bool AreAccountCredentialsStoredAndIsDeviceMarkedAsKnown();

        void SetAccountEmail(string email);

        bool IsDeviceMarkedAsKnown();

        void FireAccountChangedEvent();

        bool HasSingleSignInKey();

        void ResetSingleSignInKey();

        void SetSingleSignInKey(Guid singleSignInKey);

        Guid GetSingleSignInKey();
    }
}
