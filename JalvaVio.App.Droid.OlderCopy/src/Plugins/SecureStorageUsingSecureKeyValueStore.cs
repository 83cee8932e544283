using System;
using System.Collections.Generic;
using System.Text;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Xamarin.Forms;

namespace JalvaVio.App.Droid.Plugins
{
    /// <summary>
    /// ISecureStorage built on ISecureKeyValueStore. The bytes go as Base64 text under a fixed
    /// property with an empty username; an entry written earlier holds them as UTF-8 text under the
    /// former property and still reads back.
    /// </summary>
    public class SecureStorageUsingSecureKeyValueStore : ISecureStorage
    {
        private const string SecureStorageUsingSecureKeyValueStorePropertyKey = "com.zalvaren.secure.storage.using.secure.key.value.store.property.key";
        private const string SecureStorageUsingSecureKeyValueStoreBase64PropertyKey = "com.zalvaren.secure.storage.using.secure.key.value.store.base64.property.key";

        private readonly ISecureKeyValueStore _secureKeyValueStore;

        public SecureStorageUsingSecureKeyValueStore()
        {
            _secureKeyValueStore = DependencyService.Get<ISecureKeyValueStore>();
        }

        public void Store(string key, byte[] dataBytes)
        {
            // Base64 keeps any bytes, also those that are not valid UTF-8, such as a random number.
            _secureKeyValueStore.SaveSecureValue(key, string.Empty, new Dictionary<string, string>
            {
                { SecureStorageUsingSecureKeyValueStoreBase64PropertyKey, Convert.ToBase64String(dataBytes) }
            });
        }

        public byte[] Retrieve(string key)
        {
            try
            {
                // A missing entry gives null properties, so the lookup throws. That becomes the
                // exception below, which carries the key.
                IDictionary<string, string> properties = _secureKeyValueStore.GetSecureProperties(key);
                if (properties.TryGetValue(SecureStorageUsingSecureKeyValueStoreBase64PropertyKey, out string base64Data))
                {
                    return Convert.FromBase64String(base64Data);
                }
                return Encoding.UTF8.GetBytes(properties[SecureStorageUsingSecureKeyValueStorePropertyKey]);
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
            return properties.ContainsKey(SecureStorageUsingSecureKeyValueStoreBase64PropertyKey) || properties.ContainsKey(SecureStorageUsingSecureKeyValueStorePropertyKey) ? true : false;
        }
    }
}
