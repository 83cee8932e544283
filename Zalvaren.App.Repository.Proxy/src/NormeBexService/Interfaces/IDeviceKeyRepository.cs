/*
 * Key sync at repository level. It takes plain DTO lists and returns unwrapped contract responses,
 * unlike IDeviceKeysProxy, which takes request bodies and returns wrapped results.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Tools.Service.Contract.KeySync;
using Tools.Service.Contract.KeySync.Dtos;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces
{
    public interface IDeviceKeyRepository
    {
        Task<IsKeySyncRequiredResponse> GetIsKeySyncRequiredAsync(int version, string hash);
        Task<GetKeySyncItemsResponse> GetKeySyncItemsAsync(List<KeySyncItemDto> keySyncItemList);
        Task<SetKeySyncItemsResponse> SetKeySyncItemsAsync(List<KeyItemDto> keySyncItemList);
    }
}
