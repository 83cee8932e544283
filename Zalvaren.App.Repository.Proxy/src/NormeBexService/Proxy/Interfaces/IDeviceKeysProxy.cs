using System.Threading.Tasks;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Interfaces
{
    using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;

    /// <summary>
    /// A DeviceKeys proxy interface.
    /// </summary>
    public interface IDeviceKeysProxy
    {
        /// <summary>
        /// Invoke GET /DeviceKeys/IsKeySyncRequired.
        /// </summary>
        /// <param name="version">The version.</param>
        /// <param name="hash">The hash.</param>
        /// <returns>An asynchronous result.</returns>
        Task<BusinessResultItemResponse<IsKeySyncRequiredResponse>> GetIsKeySyncRequiredAsync(int version, string hash);

        /// <summary>
        /// Invoke POST /DeviceKeys/GetKeySyncItems.
        /// </summary>
        /// <param name="body">The body.</param>
        /// <returns>An asynchronous result.</returns>
        Task<BusinessResultItemResponse<GetKeySyncItemsResponse>> GetKeySyncItemsAsync(GetKeySyncItemsRequest body);

        /// <summary>
        /// Invoke POST /DeviceKeys/SetKeySyncItems.
        /// </summary>
        /// <param name="body">The body.</param>
        /// <returns>An asynchronous result.</returns>
        Task<BusinessResultItemResponse<SetKeySyncItemsResponse>> SetKeySyncItemsAsync(SetKeySyncItemsRequest body);
    }
}
