/*
 * Contract for the HTTP key-sync calls. Each returns its Tools contract response inside a
 * BusinessResultItemResponse wrapper.
 */
using System.Threading.Tasks;
using Tools.Service.Contract.KeySync;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;
using GetKeySyncItemsRequest = Tools.Service.Contract.KeySync.GetKeySyncItemsRequest;
using GetKeySyncItemsResponse = Tools.Service.Contract.KeySync.GetKeySyncItemsResponse;
using IsKeySyncRequiredResponse = Tools.Service.Contract.KeySync.IsKeySyncRequiredResponse;
using SetKeySyncItemsRequest = Tools.Service.Contract.KeySync.SetKeySyncItemsRequest;
using SetKeySyncItemsResponse = Tools.Service.Contract.KeySync.SetKeySyncItemsResponse;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.DeviceKeysProxy
{
    public interface IDeviceKeysProxy
    {
        /// <summary>
        /// The version and hash are sent as query parameters.
        /// </summary>
        Task<BusinessResultItemResponse<IsKeySyncRequiredResponse>> GetIsKeySyncRequiredAsync(int version, string hash);

        Task<BusinessResultItemResponse<GetKeySyncItemsResponse>> GetKeySyncItemsAsync(GetKeySyncItemsRequest body);

        Task<BusinessResultItemResponse<SetKeySyncItemsResponse>> SetKeySyncItemsAsync(SetKeySyncItemsRequest body);
    }
}
