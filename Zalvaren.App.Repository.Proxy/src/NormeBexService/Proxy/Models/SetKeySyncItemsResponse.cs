/*
 * Outcome of setting key items: a success flag, an error status code and a message.
 * DeviceKeysProxy aliases the Tools contract type instead.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
    [ExcludeFromCodeCoverage]
    public class SetKeySyncItemsResponse
    {
        public int KeySyncErrorStatus { get; set; }
        public string ErrorMessage { get; set; }
        public bool Success { get; set; }
    }
}
