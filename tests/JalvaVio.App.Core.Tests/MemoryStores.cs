/*
 * Supplies one in-memory dictionary behind three store interfaces, so a value saved through one
 * interface can be read through another. NewKeyRing starts headless Forms, registers that one
 * object for all three interfaces in Ioc and the secure one in DependencyService, runs the core
 * bootstrap, and resolves the key ring from the same container. The assembly attribute turns off
 * parallel test runs, since the tests register into the shared Ioc.Current.
 */
using System.Collections.Generic;
using JalvaVio.App.Core.Parametrization;
using JalvaVio.App.Host.Headless;
using Xamarin.Forms;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Helper;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace JalvaVio.App.Core.Tests
{
    // In-memory stores in place of the device's key-value and secure stores.
    public class MemoryStores : IKeyValueStore, IZalvarenSecureStorage, ISecureKeyValueStore
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void Save(string key, object value) => _values[key] = value;
        /// <summary>
        /// A missing key gives default(T); a value stored under another type throws
        /// InvalidCastException.
        /// </summary>
        public T Load<T>(string key) => _values.TryGetValue(key, out var value) ? (T)value : default(T);
        public void Remove(string key) => _values.Remove(key);
        public bool Contains(string key) => _values.ContainsKey(key);
        public void Store(string key, byte[] dataBytes) => _values[key] = dataBytes;
        /// <summary>
        /// Unlike Load, a missing key throws KeyNotFoundException.
        /// </summary>
        public byte[] Retrieve(string key) => (byte[])_values[key];
        public void Delete(string key) => _values.Remove(key);
        public void SaveSecureValue(string key, string value) => _values[key] = value;
        /// <summary>
        /// The username is ignored; only the properties are kept under the key.
        /// </summary>
        public void SaveSecureValue(string key, string username, IDictionary<string, string> properties) => _values[key] = properties;
        public string GetSecureValue(string key) => Load<string>(key);
        public IDictionary<string, string> GetSecureProperties(string key) => Load<IDictionary<string, string>>(key);
        /// <summary>
        /// Returns whether the key was there.
        /// </summary>
        public bool RemoveSecureValue(string key) => _values.Remove(key);

        // A key ring storage on fresh stores, registered as the app registers it.
        public static KeyRingStorageManager NewKeyRing()
        {
            HeadlessForms.Init();
            var stores = new MemoryStores();
            Zalvaren.App.Core.Ioc.Ioc.Current.RegisterSingle<IKeyValueStore>(stores);
            Zalvaren.App.Core.Ioc.Ioc.Current.RegisterSingle<IZalvarenSecureStorage>(stores);
            Zalvaren.App.Core.Ioc.Ioc.Current.RegisterSingle<ISecureKeyValueStore>(stores);
            // Also registered in Xamarin.Forms DependencyService, for code that looks the store up
            // there rather than in Ioc.
            DependencyService.RegisterSingleton<ISecureKeyValueStore>(stores);
            // The bootstrap runs after the stores are registered, and the key ring is then
            // resolved from the same container.
            BootstrapJalvaVioCore.Setup(Zalvaren.App.Core.Ioc.Ioc.Current);
            return Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<KeyRingStorageManager>();
        }
    }
}
