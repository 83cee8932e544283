using System;
using System.Threading.Tasks;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Interfaces
{
    using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;

    /// <summary>
    /// A SerialNumbers proxy interface.
    /// </summary>
    public interface ISerialNumbersProxy
    {
        /// <summary>
        /// Invoke GET /SerialNumbers/{serialNumber}/Dtm.
        /// Gets a Device Tool Model (DTM) file
        /// </summary>
        /// <param name="serialNumber">The serialNumber.</param>
        /// <returns>An asynchronous result.</returns>
        Task<BusinessResultItemResponse<SerialNumberDtmFileResponse>> GetSerialNumberDtmFileAsync(int serialNumber);

        /// <summary>
        /// Invoke GET /SerialNumbers/{serialNumber}.
        /// </summary>
        /// <param name="serialNumber">The serialNumber.</param>
        /// <param name="languageCode">The languageCode.</param>
        /// <param name="countryCode">The countryCode.</param>
        /// <returns>An asynchronous result.</returns>
        Task<BusinessResultItemResponse<SerialNumberResponse>> GetSerialNumberInfoAsync(int serialNumber, string languageCode, string countryCode);

        /// <summary>
        /// Invoke GET /SerialNumbers/{serialNumber}/Certificates/{certificateId}.
        /// </summary>
        /// <param name="serialNumber">The serialNumber.</param>
        /// <param name="certificateId">The certificateId.</param>
        /// <param name="languageCode">The languageCode.</param>
        /// <param name="countryCode">The countryCode.</param>
        /// <returns>An asynchronous result.</returns>
        Task<BusinessResultItemResponse<FileResponse>> GetSerialNumberCertificateAsync(int serialNumber, Guid certificateId, string languageCode, string countryCode);

        /// <summary>
        /// Invoke GET /SerialNumbers/{serialNumber}/Sil.
        /// </summary>
        /// <param name="serialNumber">The serialNumber.</param>
        /// <param name="productId">The productId.</param>
        /// <returns>An asynchronous result.</returns>
        Task<BusinessResultItemResponse<FileResponse>> GetSilReplacementFileAsync(int serialNumber, int? productId);

        /// <summary>
        /// All installed features from system definition list file
        /// </summary>
        /// <param name="serialNumber">Serial number</param>
        /// <returns>All installed features</returns>
        Task<BusinessResultListResponse<SerialNumberFeatureInformation>> GetAllFeaturesAsync(int serialNumber);
    }
}
