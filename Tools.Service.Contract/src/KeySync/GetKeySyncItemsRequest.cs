using System.Collections.Generic;
using Tools.Service.Contract.KeySync.Dtos;

namespace Tools.Service.Contract.KeySync
{
    /// <summary>
    /// The local key items without their secrets, for the server to compare with its own.
    /// </summary>
    public class GetKeySyncItemsRequest
    {
        public IEnumerable<KeySyncItemDto> KeySyncItems { get; set; }
    }
}
