/*
 * Declares a contract with a download flag, a selected FlatDocument and an asynchronous document
 * download.
 */
using System.Threading.Tasks;
using Zalvaren.App.SerialNumberSearch.Contracts.Models;

namespace Zalvaren.App.SerialNumberSearch.View.ViewModel
{
    public interface ISerialNumberDetailViewModel
    {
        bool IsDownloading { get; set; }

        FlatDocument SelectedFlatDocument { get; set; }

        /// <summary>
        /// filePath is a callback that receives a string rather than a path value, and productId
        /// may be null.
        /// </summary>
        Task DownloadDocumentAsync(string documentType, string documentName, string documentId, string serialNumber, int? productId, System.Action<string> filePath);
    }
}
