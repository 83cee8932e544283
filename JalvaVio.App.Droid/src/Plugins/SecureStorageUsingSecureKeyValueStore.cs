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
    /// value, instead of storing the bytes directly.
    /// </summary>
    public class SecureStorageUsingSecureKeyValueStore : IZalvarenSecureStorage
    {
        private const string SecureStorageUsingSecureKeyValueStorePropertyKey = "com.zalvaren.secure.storage.using.secure.key.value.store.property.key";

        private readonly ISecureKeyValueStore _secureKeyValueStore;

        public SecureStorageUsingSecureKeyValueStore()
        {
            this._secureKeyValueStore = DependencyService.Get<ISecureKeyValueStore>();
        }

        public void Store(string key, byte[] dataBytes)
        {
            // Bytes pass through a UTF-8 string, so only data that is valid UTF-8 comes back
            // unchanged; other byte sequences are replaced on decode.
            this._secureKeyValueStore.SaveSecureValue(key, string.Empty, new Dictionary<string, string>() { { SecureStorageUsingSecureKeyValueStorePropertyKey, Encoding.UTF8.GetString(dataBytes) } });
        }

        public byte[] Retrieve(string key)
        {
            // Any failure, including a missing entry or missing property, surfaces as the same
            // exception naming the key; the original cause is dropped.
            try
            {
                var secureProperties = this._secureKeyValueStore.GetSecureProperties(key);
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
        /// An entry counts only when the fixed property exists, so entries written without it
        /// report false.
        /// </summary>
        public bool Contains(string key)
        {
            var secureProperties = this._secureKeyValueStore.GetSecureProperties(key);
            if (secureProperties == null)
            {
                return false;
            }

            if (!secureProperties.ContainsKey(SecureStorageUsingSecureKeyValueStorePropertyKey))
            {
                return false;
            }

            return true;
        }
    }
}
