/*
 * Request body carrying the key items to set. DeviceKeysProxy uses the Tools contract type of the
 * same name instead.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
    [ExcludeFromCodeCoverage]
    public class SetKeySyncItemsRequest
    {
        public IEnumerable<KeyItemDto> KeyItems { get; set; }
    }
}
