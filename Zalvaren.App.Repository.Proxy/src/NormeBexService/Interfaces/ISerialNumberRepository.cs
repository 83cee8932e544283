/*
 * Declares asynchronous reads keyed by a serial number, plus one keyed by a document id. Results
 * come back as typed models, text, raw bytes or file responses, and the lookups that return
 * readable content also take a language and country code.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces
{
    public partial interface ISerialNumberRepository
    {
        Task<SerialNumberResponse> GetSerialNumberInformationAsync(int serialNumber, string languageCode, string countryCode);

        Task<List<SerialNumberFeatureInformation>> GetSerialNumberFeaturesAsync(int serialNumber);

        Task<string> GetSerialNumberDtmFileAsync(int serialNumber);

        Task<FileResponse> GetSerialNumberDocumentAsync(int documentId);

        Task<byte[]> GetSerialNumberSilReplacementFileAsync(int serialNumber, int? productId);

        Task<FileResponse> GetSerialNumberCertificateAsync(int serialNumber, Guid certificateId, string languageCode,
            string countryCode);
    }
}
