// Stands in for the Android head's KeyValueStore (shared preferences): each value kept as JSON text in a file of the data folder.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Zalvaren.App.Core.Extensions;
using Zalvaren.App.Core.Helper;

namespace JalvaVio.App.Host.Start
{
    public class HostKeyValueStore : IKeyValueStore
    {
        private static readonly object Gate = new object();

        private static string StorePath => Path.Combine(FileSystem.AppDataDirectory, "preferences.json");

        public void Save(string key, object value) => Change(entries => entries[key] = value.SerializeJson());

        // A missing key and an empty stored text both give default(T).
        public T Load<T>(string key)
        {
            var entries = Read();
            return entries.TryGetValue(key, out var text) && !string.IsNullOrEmpty(text) ? text.DeserializeJson<T>() : default;
        }

        public void Remove(string key) => Change(entries => entries.Remove(key));

        public bool Contains(string key) => Read().TryGetValue(key, out var text) && text != null;

        private static Dictionary<string, string> Read()
        {
            lock (Gate)
            {
                return File.Exists(StorePath)
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(StorePath))
                    : new Dictionary<string, string>();
            }
        }

        private static void Change(System.Action<Dictionary<string, string>> change)
        {
            lock (Gate)
            {
                var entries = Read();
                change(entries);
                File.WriteAllText(StorePath, JsonConvert.SerializeObject(entries));
            }
        }
    }
}
