/*
 * Keeps the signed-in account's data split across two stores, both taken from the container when
 * the class is built. Plain values go in the key-value store; tokens, the device identifier and
 * the sign-in key go in the secure store. Credentials are written through StoreCredentials as
 * three secure values and read back by GetAccountCredentials, which treats a missing access token
 * as no account. Clear empties both stores key by key, and AccountChanged is raised only when
 * FireAccountChangedEvent is called.
 */
using System;
using System.Globalization;
using Zalvaren.App.Core.AuthenticationProvider;
using Zalvaren.App.Core.Constants;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Helper.Interfaces;

namespace Zalvaren.App.Core.Helper
{
    /// <summary>
    /// The signed-in account under the NormeBexConstants.User keys: email, policies and the
    /// device-known mark in the key-value store; tokens, the device identifier and the single
    /// sign-in key in the secure store.
    /// </summary>
    public class AccountStoreManager : IAccountStoreManager
    {
        private readonly IKeyValueStore _keyValueStore;
        private readonly ISecureKeyValueStore _secureKeyValueStore;

        public AccountStoreManager()
        {
            // Both stores come from the container, so they must be registered before this class is
            // first resolved; GetInstance gives null for unregistered types.
            _keyValueStore = Ioc.Ioc.Current.GetInstance<IKeyValueStore>();
            _secureKeyValueStore = Ioc.Ioc.Current.GetInstance<ISecureKeyValueStore>();
        }

        public event AccountChangedEventHandler AccountChanged;

        public string GetAccountEmail() => _keyValueStore.Load<string>(NormeBexConstants.User.Email);

        public void SetAccountEmail(string email) => _keyValueStore.Save(NormeBexConstants.User.Email, email);

        /// <summary>
        /// A missing, unreadable or empty identifier is replaced by a new one, which is stored.
        /// </summary>
        public Guid GetDeviceIdentifier()
        {
            if (Guid.TryParse(_secureKeyValueStore.GetSecureValue(NormeBexConstants.User.KnownDeviceIdentifier), out var identifier) &&
                identifier != Guid.Empty)
            {
                return identifier;
            }

            // The new identifier is saved at once, so later calls return the same one until Clear
            // removes it.
            identifier = Guid.NewGuid();
            _secureKeyValueStore.SaveSecureValue(NormeBexConstants.User.KnownDeviceIdentifier, identifier.ToString());
            return identifier;
        }

        public void StoreAssignedPolicies(WebPolicy[] webPolicies) => _keyValueStore.Save(NormeBexConstants.User.Policies, webPolicies);

        public void ClearAssignedPolicies() => _keyValueStore.Remove(NormeBexConstants.User.Policies);

        public WebPolicy[] GetAssignedPolicies() => _keyValueStore.Load<WebPolicy[]>(NormeBexConstants.User.Policies);

        /// <summary>
        /// Setting and updating credentials are the same overwrite of the three token values.
        /// </summary>
        public void SetAccountCredentials(ClientCredentials credentials) => StoreCredentials(credentials);

        public void UpdateAccountCredentials(ClientCredentials credentials) => StoreCredentials(credentials);

        /// <summary>
        /// Null while no access token is stored.
        /// </summary>
        public ClientCredentials GetAccountCredentials()
        {
            var accessToken = _secureKeyValueStore.GetSecureValue(NormeBexConstants.User.AccessTokenKey);
            if (string.IsNullOrEmpty(accessToken))
            {
                return null;
            }

            // If the stored expiry is missing or unparsable, TryParse leaves validUntil at the
            // default DateTime, and the credentials are still returned.
            DateTime.TryParse(_secureKeyValueStore.GetSecureValue(NormeBexConstants.User.AccessTokenExpirationKey),
                              CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var validUntil);
            return ClientCredentials.Create(accessToken, validUntil,
                                            _secureKeyValueStore.GetSecureValue(NormeBexConstants.User.RefreshTokenKey));
        }

        /// <summary>
        /// Removes every per-user value, the device identifier included.
        /// </summary>
        public void Clear()
        {
            // Each key is removed from both stores, so the list does not need to track which store
            // holds which value.
            foreach (var key in new[]
                     {
                         NormeBexConstants.User.Email, NormeBexConstants.User.Password, NormeBexConstants.User.IsAccountValidated,
                         NormeBexConstants.User.KnownDeviceIdentifier, NormeBexConstants.User.Policies,
                         NormeBexConstants.User.LatestUsedSensor, NormeBexConstants.User.LatestMyZalvarenSynchronisationDate,
                         NormeBexConstants.User.ServiceRecordingStatus, NormeBexConstants.User.AccessTokenKey,
                         NormeBexConstants.User.AccessTokenExpirationKey, NormeBexConstants.User.RefreshTokenKey,
                         NormeBexConstants.User.IsDeviceKnown, NormeBexConstants.User.SingleSignInKey
                     })
            {
                _keyValueStore.Remove(key);
                _secureKeyValueStore.RemoveSecureValue(key);
            }
        }

        public void MarkDeviceAsKnown() => _keyValueStore.Save(NormeBexConstants.User.IsDeviceKnown, true);

        public bool IsDeviceMarkedAsKnown() => _keyValueStore.Load<bool>(NormeBexConstants.User.IsDeviceKnown);

        /// <summary>
        /// True only when a non-empty access token is stored and the device mark is set; either one
        /// alone gives false.
        /// </summary>
        public bool AreAccountCredentialsStoredAndIsDeviceMarkedAsKnown() => GetAccountCredentials() != null && IsDeviceMarkedAsKnown();

        /// <summary>
        /// No other method here raises AccountChanged, so after changing stored account values this
        /// has to be called for subscribers to hear of it; with no subscribers it does nothing.
        /// </summary>
        public void FireAccountChangedEvent() => AccountChanged?.Invoke();

        /// <summary>
        /// True only when the stored value parses as a Guid; a missing or malformed value gives
        /// false.
        /// </summary>
        public bool HasSingleSignInKey() => Guid.TryParse(_secureKeyValueStore.GetSecureValue(NormeBexConstants.User.SingleSignInKey), out _);

        public void ResetSingleSignInKey() => _secureKeyValueStore.RemoveSecureValue(NormeBexConstants.User.SingleSignInKey);

        public void SetSingleSignInKey(Guid singleSignInKey) => _secureKeyValueStore.SaveSecureValue(NormeBexConstants.User.SingleSignInKey, singleSignInKey.ToString());

        public Guid GetSingleSignInKey()
        {
            // Without a readable key, TryParse leaves the default Guid; HasSingleSignInKey reports
            // whether a readable key exists.
            Guid.TryParse(_secureKeyValueStore.GetSecureValue(NormeBexConstants.User.SingleSignInKey), out var singleSignInKey);
            return singleSignInKey;
        }

        private void StoreCredentials(ClientCredentials credentials)
        {
            _secureKeyValueStore.SaveSecureValue(NormeBexConstants.User.AccessTokenKey, credentials.AccessToken);
            // The expiry is written in the round-trip "o" format with the invariant culture, and
            // GetAccountCredentials parses it back with RoundtripKind, so a UTC time stays UTC.
            _secureKeyValueStore.SaveSecureValue(NormeBexConstants.User.AccessTokenExpirationKey,
                                                 credentials.AccessTokenValidUntil.ToString("o", CultureInfo.InvariantCulture));
            _secureKeyValueStore.SaveSecureValue(NormeBexConstants.User.RefreshTokenKey, credentials.RefreshToken);
        }
    }
}
