using System;
using System.Collections.Generic;
using System.Text;
using Zalvaren.App.Core.CrossPlatformPlugins;
using JalvaVio.App.Droid.Plugins;
using Xamarin.Forms;

[assembly: Dependency(typeof(SecureStorageUsingSecureKeyValueStore))]
namespace JalvaVio.App.Droid.Plugins
{
    /// <summary>
    /// Keeps each secret as one fixed property of a secure key-value entry, with an empty main
    /// value, instead of storing the bytes directly. The bytes are kept as Base64 text; an entry
    /// written earlier holds them as UTF-8 text under the former property and still reads back.
    /// </summary>
    public class SecureStorageUsingSecureKeyValueStore : IZalvarenSecureStorage
    {
        private const string SecureStorageUsingSecureKeyValueStorePropertyKey = "com.zalvaren.secure.storage.using.secure.key.value.store.property.key";
        private const string SecureStorageUsingSecureKeyValueStoreBase64PropertyKey = "com.zalvaren.secure.storage.using.secure.key.value.store.base64.property.key";

        private readonly ISecureKeyValueStore _secureKeyValueStore;

        public SecureStorageUsingSecureKeyValueStore()
        {
            this._secureKeyValueStore = DependencyService.Get<ISecureKeyValueStore>();
        }

        public void Store(string key, byte[] dataBytes)
        {
            // Base64 keeps any bytes, also those that are not valid UTF-8, such as a random number.
            this._secureKeyValueStore.SaveSecureValue(key, string.Empty, new Dictionary<string, string>() { { SecureStorageUsingSecureKeyValueStoreBase64PropertyKey, Convert.ToBase64String(dataBytes) } });
        }

        public byte[] Retrieve(string key)
        {
            // Any failure, including a missing entry or missing property, surfaces as the same
            // exception naming the key; the original cause is dropped.
            try
            {
                var secureProperties = this._secureKeyValueStore.GetSecureProperties(key);
                if (secureProperties.TryGetValue(SecureStorageUsingSecureKeyValueStoreBase64PropertyKey, out var base64Data))
                {
                    return Convert.FromBase64String(base64Data);
                }

                var data = secureProperties[SecureStorageUsingSecureKeyValueStorePropertyKey];
                return Encoding.UTF8.GetBytes(data);
            }
            catch (Exception)
            {
                throw new Exception("No entry found for the given key: " + key);
            }
        }

        public void Delete(string key)
        {
            this._secureKeyValueStore.RemoveSecureValue(key);
        }

        /// <summary>
        /// An entry counts only when one of the fixed properties exists, so entries written without
        /// them report false.
        /// </summary>
        public bool Contains(string key)
        {
            var secureProperties = this._secureKeyValueStore.GetSecureProperties(key);
            if (secureProperties == null)
            {
                return false;
            }

            if (!secureProperties.ContainsKey(SecureStorageUsingSecureKeyValueStoreBase64PropertyKey) && !secureProperties.ContainsKey(SecureStorageUsingSecureKeyValueStorePropertyKey))
            {
                return false;
            }

            return true;
        }
    }
}
