using System;
using System.Collections.Generic;
using System.Text;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Xamarin.Forms;

namespace JalvaVio.App.Droid.Plugins
{
    /// <summary>
    /// ISecureStorage built on ISecureKeyValueStore. The bytes go under a fixed property with an
    /// empty username.
    /// </summary>
    public class SecureStorageUsingSecureKeyValueStore : ISecureStorage
    {
        private const string SecureStorageUsingSecureKeyValueStorePropertyKey = "com.zalvaren.secure.storage.using.secure.key.value.store.property.key";

        private readonly ISecureKeyValueStore _secureKeyValueStore;

        public SecureStorageUsingSecureKeyValueStore()
        {
            _secureKeyValueStore = DependencyService.Get<ISecureKeyValueStore>();
        }

        public void Store(string key, byte[] dataBytes)
        {
            // The bytes are held as UTF-8 text, so only data that is valid UTF-8 survives the
            // round trip unchanged.
            _secureKeyValueStore.SaveSecureValue(key, string.Empty, new Dictionary<string, string>
            {
                { SecureStorageUsingSecureKeyValueStorePropertyKey, Encoding.UTF8.GetString(dataBytes) }
            });
        }

        public byte[] Retrieve(string key)
        {
            try
            {
                // A missing entry gives null properties, so the lookup throws. That becomes the
                // exception below, which carries the key.
                return Encoding.UTF8.GetBytes(_secureKeyValueStore.GetSecureProperties(key)[SecureStorageUsingSecureKeyValueStorePropertyKey]);
            }
            catch (Exception)
            {
                throw new Exception($"No entry found for the given key: {key}");
            }
        }

        public void Delete(string key)
        {
            _secureKeyValueStore.RemoveSecureValue(key);
        }

        public bool Contains(string key)
        {
            IDictionary<string, string> properties = _secureKeyValueStore.GetSecureProperties(key);
            if (properties == null)
            {
                return false;
            }
            return properties.ContainsKey(SecureStorageUsingSecureKeyValueStorePropertyKey) ? true : false;
        }
    }
}
