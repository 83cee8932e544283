using System.Collections.Generic;
using Tools.Service.Contract.KeySync.Dtos;
using Tools.Service.Contract.KeySync.Enums;

namespace Tools.Service.Contract.KeySync
{
    /// <summary>
    /// The key items the server holds newer, and the serial numbers of the items it wants from the
    /// app.
    /// </summary>
    public class GetKeySyncItemsResponse
    {
        public KeySyncErrorStatus KeySyncErrorStatus { get; set; }
        public List<KeyItemDto> KeyItems { get; set; }
        public List<string> RequiredKeyItemSerialNumbers { get; set; }
        public string ErrorMessage { get; set; }
        public bool Success { get; set; }
    }
}
