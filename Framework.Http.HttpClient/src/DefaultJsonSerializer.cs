/*
 * Implements the data serializer contract by passing both directions of conversion to
 * Newtonsoft.Json's JsonConvert with its default settings.
 */
using Framework.Http.Contract;
using Newtonsoft.Json;

namespace Framework.Http.HttpClient
{
    public class DefaultJsonSerializer : IDataSerializer
    {
        public string SerializeObject(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public T DeserializeObject<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value);
        }
    }
}
