/*
 * Contract for fetching document files from a source folder and sending them to a server, either
 * as a full sync or one stream at a time. It can also start an upload with a continuation and
 * check retention of service recordings.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording;

namespace ZALVAREN.EddDtmSuite.APP.Model.Interfaces
{
    /// <summary>
    /// Provide interface for fetching assets to the phone.
    /// </summary>
    public interface IDocumentationService
    {
        Task FetchFilesAsync(string sourceFolder);
        Task<bool> SyncDocumentsToServer();
        Task<Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models.InsertState> SendDocumentToServerAsync(string fileName, Stream contentStream);
        void StartDataSystemUpload(string fileName, string filePath, Action<System.Threading.Tasks.Task> continuationTask);
        void CheckServiceRecordingsRetention();
    }
}
