// Stands in for the Android head's SecureKeyValueStore (Xamarin.Auth AccountStore): entries kept in a file of the data folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Xamarin.Essentials;
using Zalvaren.App.Core.CrossPlatformPlugins;

namespace JalvaVio.App.Host.Start
{
    public class HostSecureKeyValueStore : ISecureKeyValueStore
    {
        private static readonly object Gate = new object();

        private sealed class Entry
        {
            public string Username { get; set; }

            public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
        }

        private static string StorePath => Path.Combine(FileSystem.AppDataDirectory, "secure-store.json");

        public void SaveSecureValue(string key, string value) => SaveSecureValue(key, value, new Dictionary<string, string>());

        public void SaveSecureValue(string key, string username, IDictionary<string, string> properties) =>
            Change(entries => entries[key] = new Entry { Username = username, Properties = new Dictionary<string, string>(properties) });

        public string GetSecureValue(string key) => Read().TryGetValue(key, out var entry) ? entry.Username : null;

        public IDictionary<string, string> GetSecureProperties(string key) =>
            Read().TryGetValue(key, out var entry) ? new Dictionary<string, string>(entry.Properties) : null;

        public bool RemoveSecureValue(string key)
        {
            var removed = false;
            Change(entries => removed = entries.Remove(key));
            return removed;
        }

        private static Dictionary<string, Entry> Read()
        {
            lock (Gate)
            {
                return File.Exists(StorePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(StorePath))
                    : new Dictionary<string, Entry>();
            }
        }

        private static void Change(System.Action<Dictionary<string, Entry>> change)
        {
            lock (Gate)
            {
                var entries = Read();
                change(entries);
                File.WriteAllText(StorePath, JsonSerializer.Serialize(entries));
            }
        }
    }
}
