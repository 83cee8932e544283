using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tools.Service.Contract.SerialNumber;
using Zalvaren.App.SerialNumberSearch.Contracts.DataObjects;
using Zalvaren.App.SerialNumberSearch.Contracts.Models;

namespace Zalvaren.App.SerialNumberSearch.Contracts.Interfaces
{
    /// <summary>
    /// Looks up serial numbers at the service, downloads their files into the local cache and
    /// keeps the search history.
    /// </summary>
    public interface ISerialNumberSearchManager
    {
        Task<SerialNumberSearchResult> SearchSerialNumberAsync(string serialNumber);

        Task<List<SerialNumberFeatureInformation>> GetSerialNumberFeatureInformationAsync(string serialNumber);

        Task<Uri> DownloadDocumentAsync(string documentType, string documentName, string documentId, string serialNumber, int? productId);

        Task<Uri> DownloadCertificateAsync(ToolsSerialNumberCertificate certificateItem, string serialNumber);

        List<HistoryModel> GetHistoryItems();
    }
}
