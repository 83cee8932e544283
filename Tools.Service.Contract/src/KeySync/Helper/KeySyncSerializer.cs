using System.IO;
using Newtonsoft.Json;
using Tools.Service.Contract.KeySync.Dtos;
using Tools.Service.Contract.KeySync.Enums;

namespace Tools.Service.Contract.KeySync.Helper
{
    /// <summary>
    /// The stored form of a key item: JSON, read back as the latest item version.
    /// </summary>
    public static class KeySyncSerializer
    {
        public static string Serialize(KeyItemDto keyItem)
        {
            return JsonConvert.SerializeObject(keyItem);
        }

        /// <summary>
        /// Throws for text that is no key item. Version1 is the only version so far, so an item
        /// stored without a version is read as Version1.
        /// </summary>
        public static KeyItemDto DeserializeToLatestVersion(string json)
        {
            var keyItem = JsonConvert.DeserializeObject<KeyItemDto>(json)
                          ?? throw new InvalidDataException("The stored text holds no key item.");
            if (keyItem.Version < KeyItemVersion.Version1)
            {
                keyItem.Version = KeyItemVersion.Version1;
            }

            return keyItem;
        }
    }
}
