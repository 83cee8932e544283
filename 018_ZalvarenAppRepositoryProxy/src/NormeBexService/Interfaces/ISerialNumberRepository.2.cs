using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces
{
    /// <summary>
    /// Serial number lookups, documents, certificates and device files.
    /// </summary>
    public interface ISerialNumberRepository
    {
        Task<SerialNumberResponse> GetSerialNumberInformationAsync(int serialNumber, string languageCode, string countryCode);
        Task<List<SerialNumberFeatureInformation>> GetSerialNumberFeaturesAsync(int serialNumber);
        Task<FileResponse> GetSerialNumberDocumentAsync(int serialNumber);
        Task<FileResponse> GetSerialNumberCertificateAsync(int serialNumber, Guid certificateId, string languageCode, string countryCode);
        /// <summary>
        /// productId may be null.
        /// </summary>
        Task<byte[]> GetSerialNumberSilReplacementFileAsync(int serialNumber, int? productId);
        Task<string> GetSerialNumberDtmFileAsync(int serialNumber);
    }
}
