/*
 * Persists values as JSON strings in the app's default shared preferences. Each call fetches the
 * preferences from the current activity, and writes use Commit, so they are stored synchronously
 * before the method returns.
 */
using Android.Preferences;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Extensions;
using Android.App;
using Plugin.CurrentActivity;

namespace JalvaVio.App.Droid.Plugins
{
    public class KeyValueStore : IKeyValueStore
    {
        public void Save(string key, object value)
        {
            var editor = PreferenceManager.GetDefaultSharedPreferences(CrossCurrentActivity.Current.Activity).Edit();
            // Every value is stored as its JSON text, so Load must ask for a type its JSON can be
            // read back into.
            editor.PutString(key, value.SerializeJson());
            editor.Commit();
        }

        public T Load<T>(string key)
        {
            var stringValue = PreferenceManager.GetDefaultSharedPreferences(CrossCurrentActivity.Current.Activity).GetString(key, string.Empty);

            // A missing key and a stored empty string both give default(T).
            if (string.IsNullOrEmpty(stringValue))
            {
                return default(T);
            }

            return stringValue.DeserializeJson<T>();
        }

        public void Remove(string key)
        {
            var editor = PreferenceManager.GetDefaultSharedPreferences(CrossCurrentActivity.Current.Activity).Edit();
            editor.Remove(key);
            editor.Commit();
        }

        public bool Contains(string key)
        {
            return PreferenceManager.GetDefaultSharedPreferences(CrossCurrentActivity.Current.Activity).GetString(key, null) != null;
        }
    }
}
