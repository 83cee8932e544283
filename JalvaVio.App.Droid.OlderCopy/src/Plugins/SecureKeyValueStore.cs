/*
 * Keeps secret values in the Xamarin.Auth account store under the app's bundle identifier, using
 * each key as the service name. A plain value is saved as the account username, and a dictionary
 * as the account properties. Reads, property copies and removals all go through GetSecureAccount,
 * which takes the first account for the key and gives null when none is found or the lookup
 * throws.
 */
using System;
using System.Linq;
using Android.App;
using Plugin.CurrentActivity;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Ioc;
using Xamarin.Auth;
using System.Collections.Generic;

namespace JalvaVio.App.Droid.Plugins
{
	public class SecureKeyValueStore : ISecureKeyValueStore
    {
        private readonly IInfoService _infoService;

        public SecureKeyValueStore()
        {
            _infoService = Ioc.Current.GetInstance<IInfoService>();
        }

        public void SaveSecureValue(string key, string value)
        {
            AccountStore.Create(CrossCurrentActivity.Current.Activity, _infoService.AppBundleIdentifier).Save(new Account(value), key);
        }

        public void SaveSecureValue(string key, string username, IDictionary<string, string> properties)
        {
            AccountStore.Create(CrossCurrentActivity.Current.Activity, _infoService.AppBundleIdentifier).Save(new Account(username, properties), key);
        }

        public string GetSecureValue(string key)
        {
            return GetSecureAccount(key)?.Username;
        }

        public IDictionary<string, string> GetSecureProperties(string key)
        {
            Account secureAccount = GetSecureAccount(key);
            Dictionary<string, string> properties = null;
            if (secureAccount != null)
            {
                // Returns a copy, so changing the dictionary does not touch the stored account.
                properties = new Dictionary<string, string>(secureAccount.Properties);
            }
            return properties;
        }

        /// <summary>
        /// Returns false when nothing is stored for the key, or when the lookup throws.
        /// </summary>
        public bool RemoveSecureValue(string key)
        {
            Account secureAccount = GetSecureAccount(key);
            if (secureAccount != null)
            {
                AccountStore.Create(CrossCurrentActivity.Current.Activity, _infoService.AppBundleIdentifier).Delete(secureAccount, key);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any exception from the store, such as an unreadable store, gives null, the same as a
        /// missing key.
        /// </summary>
        private Account GetSecureAccount(string key)
        {
            try
            {
                var accounts = AccountStore.Create(CrossCurrentActivity.Current.Activity, _infoService.AppBundleIdentifier).FindAccountsForService(key)?.ToList();
                if (accounts != null)
                {
                    // With several accounts under one key, only the first is used.
                    return accounts.Any() ? accounts.First() : null;
                }
            }
            catch (Exception)
            {
                // ignore      
			}
            return null;
        }
    }
}
