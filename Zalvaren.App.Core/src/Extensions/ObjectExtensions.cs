/*
 * Wraps Json.NET so any object serializes to JSON and a string deserializes to a chosen type, with
 * default settings.
 */
using Newtonsoft.Json;

namespace Zalvaren.App.Core.Extensions
{
    public static class ObjectExtensions
    {
        public static string SerializeJson<T>(this T obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// T can't be inferred from the string, so callers write json.DeserializeJson&lt;Foo&gt;().
        /// </summary>
        public static T DeserializeJson<T>(this string obj)
        {
            return JsonConvert.DeserializeObject<T>(obj);
        }
    }
}
