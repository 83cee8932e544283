// Stands in for the phone's key-value settings plugin: the entries kept as JSON in a file of the data folder.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Zalvaren.App.Core.Helper;

namespace JalvaVio.App.Host.Start
{
    public class HostKeyValueStore : IKeyValueStore
    {
        private static readonly object Gate = new object();
        private JObject _entries;

        private static string StorePath => Path.Combine(FileSystem.AppDataDirectory, "settings.json");

        public void Save(string key, object value)
        {
            lock (Gate)
            {
                Entries[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                File.WriteAllText(StorePath, Entries.ToString(Formatting.None));
            }
        }

        // A missing key gives the type's default.
        public T Load<T>(string key)
        {
            lock (Gate)
            {
                return Entries.TryGetValue(key, out var token) ? token.ToObject<T>() : default;
            }
        }

        public void Remove(string key)
        {
            lock (Gate)
            {
                if (Entries.Remove(key))
                    File.WriteAllText(StorePath, Entries.ToString(Formatting.None));
            }
        }

        public bool Contains(string key)
        {
            lock (Gate)
            {
                return Entries.ContainsKey(key);
            }
        }

        private JObject Entries => _entries ??= File.Exists(StorePath) ? JObject.Parse(File.ReadAllText(StorePath)) : new JObject();
    }
}
