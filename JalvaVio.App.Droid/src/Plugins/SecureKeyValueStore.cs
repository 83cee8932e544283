using System.Collections.Generic;
using System.Linq;
using Plugin.CurrentActivity;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Ioc;
using Xamarin.Auth;

namespace JalvaVio.App.Droid.Plugins
{
    /// <summary>
    /// Each key is an AccountStore service name. A plain value is kept in the Account's Username
    /// field. AppBundleIdentifier is passed to AccountStore.Create as its password argument on
    /// every call.
    /// </summary>
    public class SecureKeyValueStore : ISecureKeyValueStore
    {
        /// <summary>
        /// This  class is used to store secure key/value pairs  that need to be stored and retrived on the device. The key/values stored are  only accessible on the platform on which they were written
        /// </summary>
        /// 
        private readonly IInfoService _infoService;

        public  SecureKeyValueStore()
        {
            _infoService = Ioc.Current.GetInstance<IInfoService>();
        }

        /// <summary>
        /// Store a secure Key and Value
        /// </summary>
        /// <param name="key">Unique key</param>
        /// <param name="value">Value</param>
        public void SaveSecureValue(string key, string value)
        {
            var accountStore = AccountStore.Create(CrossCurrentActivity.Current.Activity, _infoService.AppBundleIdentifier);
            // The value goes into the Username field, which GetSecureValue reads back.
            var account = new Account(value);
            accountStore.Save(account, key);
        }

        /// <summary>
        /// Store a secure key with one or more username and value pairs
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="username">username</param>
        /// <param name="properties">additional properties (username = key, value = password)</param>
        public void SaveSecureValue(string key, string username, IDictionary<string, string> properties)
        {
            var accountStore = AccountStore.Create(CrossCurrentActivity.Current.Activity, _infoService.AppBundleIdentifier);
            var account = new Account(username, properties);
            accountStore.Save(account, key);
        }

        /// <summary>
        /// Gets a secure value
        /// </summary>
        /// <param name="key">Key to retrieve</param>
        /// <returns>Value</returns>
        public string GetSecureValue(string key)
        {
            // Null when the key is missing or the store throws.
            var account = GetSecureAccount(key);
            if (account != null)
                return account.Username;
            return null;
        }

        public IDictionary<string, string> GetSecureProperties(string key)
        {
            var account = GetSecureAccount(key);
            Dictionary<string, string> result = null;
            if (account != null)
                result = new Dictionary<string, string>(account.Properties);

            return result;
        }

        /// <summary>
        /// Delete a secured value
        /// </summary>
        /// <param name="key">Key to delete</param>
        /// <returns>True if successful, else false</returns>
        public bool RemoveSecureValue(string key)
        {
            var account = GetSecureAccount(key);
            if (account != null)
            {
                var accountStore = AccountStore.Create(CrossCurrentActivity.Current.Activity, _infoService.AppBundleIdentifier);
                accountStore.Delete(account, key);
                return true;
            }

            return false;
        }


        private Account GetSecureAccount(string key)
        {
            try
            {
                var accountStore = AccountStore.Create(CrossCurrentActivity.Current.Activity, _infoService.AppBundleIdentifier);
                if (accountStore == null) return null;
                // When several accounts share the key, only the first one is used.
                var accounts = accountStore.FindAccountsForService(key);
                if (accounts == null) return null;
                var allAccounts = accounts.ToList();
                if (allAccounts.Any())
                {
                    return allAccounts.First();
                }
            }
            catch (System.Exception e)
            {
                // ignored
            }

            return null;
        }
    }
}
