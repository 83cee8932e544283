/*
 * Persists the signed-in account and a device identifier in two platform stores resolved from
 * DependencyService. The email and the validated flag go to the plain key-value store, and the
 * password and device identifier go to the secure store. Each method that changes account data
 * raises AccountChanged afterwards, so listeners can read the new state through the getters. The
 * getters turn missing values into empty strings, and the stored and valid checks build on those
 * getters.
 */
using System;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Extensions;
using Xamarin.Forms;
using Zalvaren.App.Core.Constants;

namespace JalvaVio.App.Core.ServiceHelper
{
    /// <summary>
    /// Carries no data, so handlers must query the manager for the new state.
    /// </summary>
    public delegate void AccountChangedEventHandler();

    public class AccountStoreManager : IAccountStoreManager
    {
        private readonly IKeyValueStore _keyValueStore;
        private readonly ISecureKeyValueStore _secureKeyValueStore;

        public AccountStoreManager()
        {
            // Both stores are looked up once, at construction.
            _keyValueStore = DependencyService.Get<IKeyValueStore>();
            _secureKeyValueStore = DependencyService.Get<ISecureKeyValueStore>();
        }

        public event AccountChangedEventHandler AccountChanged;

        public void SetAccountData(string email, string password, bool validated)
        {
            _keyValueStore.Save(NormeBexConstants.User.IsAccountValidated, validated);
            _keyValueStore.Save(NormeBexConstants.User.Email, email);

            _secureKeyValueStore.RemoveSecureValue(NormeBexConstants.User.Password);
            _secureKeyValueStore.SaveSecureValue(NormeBexConstants.User.Password, password);

            OnAccountChanged();
        }

        public void DeleteAccountData()
        {
            _keyValueStore.Remove(NormeBexConstants.User.IsAccountValidated);
            _keyValueStore.Remove(NormeBexConstants.User.Email);
            _secureKeyValueStore.RemoveSecureValue(NormeBexConstants.User.Password);

            OnAccountChanged();
        }

        public string GetAccountEmail()
        {
            var email = _keyValueStore.Load<string>(NormeBexConstants.User.Email);

            // Null and empty both come back as an empty string, so callers never receive null.
            return !String.IsNullOrEmpty(email) ? email : "";
        }

        public string GetAccountPassword()
        {
            var password = _secureKeyValueStore.GetSecureValue(NormeBexConstants.User.Password);

            return !String.IsNullOrEmpty(password) ? password : "";
        }

        public bool IsAccountStored()
        {
            // True only when both email and password are non-empty; the validated flag is not
            // checked here.
            return !String.IsNullOrEmpty(GetAccountEmail()) && !String.IsNullOrEmpty(GetAccountPassword());
        }

        public bool IsAccountStoredAndValid()
        {
            var isAccountValidated = _keyValueStore.Load<bool>(NormeBexConstants.User.IsAccountValidated);
            return IsAccountStored() && isAccountValidated;
        }

        public void SetAccountNotValid()
        {
            // Only the flag changes, and email and password stay in place, so IsAccountStored
            // stays true while IsAccountStoredAndValid becomes false.
            _keyValueStore.Save(NormeBexConstants.User.IsAccountValidated, false);

            OnAccountChanged();
        }

        /// <summary>
        /// Returns the saved identifier when it parses to a Guid other than Guid.Empty. If the
        /// value is missing, cannot be parsed or equals Guid.Empty, a new Guid is generated and
        /// saved over it.
        /// </summary>
        public Guid GetDeviceIdentifier()
        {
            var deviceIdentifier = _secureKeyValueStore.GetSecureValue(NormeBexConstants.User.KnownDeviceIdentifier);

            if (!String.IsNullOrEmpty(deviceIdentifier))
            {
                // When parsing fails, TryParse leaves id as Guid.Empty, and the next check treats
                // that like a missing value.
                Guid.TryParse(deviceIdentifier, out Guid id);

                if (!id.Equals(Guid.Empty))
                {
                    return id;
                }
            }

            return SetDeviceIdentifier();
        }

        public void OnAccountChanged()
        {
            AccountChanged?.Invoke();
        }

        private Guid SetDeviceIdentifier()
        {
            var deviceIdentifier = Guid.NewGuid();

            _secureKeyValueStore.SaveSecureValue(NormeBexConstants.User.KnownDeviceIdentifier, deviceIdentifier.ToString());

            return deviceIdentifier;
        }
    }
}
