/*
 * Carries full KeyItemDto items, secrets and Deleted marks included, unlike the stripped
 * GetKeySyncItemsRequest.
 */
using System.Collections.Generic;
using Tools.Service.Contract.KeySync.Dtos;

namespace Tools.Service.Contract.KeySync
{
    public class SetKeySyncItemsRequest
    {
        public IEnumerable<KeyItemDto> KeyItems { get; set; }
    }
}
