/*
 * Forwards document fetching, syncing, uploads and retention checks to one DocumentationServer,
 * and keeps that server's configuration in step with the current account's permissions. The
 * configuration is loaded once while constructing, and the constructor blocks until that load is
 * done. It is loaded again each time the account store reports an account change. Uploads from a
 * file path run on the thread pool and report back through a continuation the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using BackupStorage;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;
using ZALVAREN.EddDtmSuite.APP.Model.Interfaces;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Wraps DocumentationServer for the app, as ParameterBackupService wraps BackupServer: the
    /// data system policy follows the current account.
    /// </summary>
    public class DocumentationService : IDocumentationService
    {
        private readonly IAccountPermissionManager _accountPermissionManager;
        private readonly DocumentationServer _documentationServer;

        public DocumentationService()
        {
            _accountPermissionManager = Ioc.Current.GetInstance<IAccountPermissionManager>();
            // Each account change reloads the policy list, so the server follows the new account's
            // permissions.
            Ioc.Current.GetInstance<IAccountStoreManager>().AccountChanged += async () => await LoadDataSystemConfigurationAsync();

            _documentationServer = new DocumentationServer();

            // Task.Run moves the load to the thread pool, and Wait blocks the constructor until
            // the server has a configuration; a failure surfaces here wrapped in an
            // AggregateException.
            Task.Run(async () => await LoadDataSystemConfigurationAsync()).Wait();
        }

        public Task FetchFilesAsync(string sourceFolder) => _documentationServer.FetchFilesAsync(sourceFolder);

        public Task<bool> SyncDocumentsToServer() => _documentationServer.SyncDocumentsToServer();

        public Task<InsertState> SendDocumentToServerAsync(string fileName, Stream contentStream) =>
            _documentationServer.SendDocumentToServerAsync(fileName, contentStream);

        /// <summary>
        /// Uploads the file in the background; the continuation gets the finished upload task.
        /// </summary>
        public void StartDataSystemUpload(string fileName, string filePath, Action<Task> continuationTask)
        {
            // Task.Run unwraps the async lambda, so the continuation sees the whole upload,
            // faulted if the file cannot be opened or the send throws.
            Task.Run(async () =>
            {
                using (var stream = File.OpenRead(filePath))
                {
                    // The stream stays open until the send has completed and is disposed
                    // afterwards.
                    await SendDocumentToServerAsync(fileName, stream).ConfigureAwait(false);
                }
            }).ContinueWith(continuationTask);
        }

        public void CheckServiceRecordingsRetention() => _documentationServer.CheckServiceRecordingsRetention();

        private async Task LoadDataSystemConfigurationAsync()
        {
            var policies = new List<WebPolicy>();

            // Without the VDSWeb policy, the server is loaded with an empty list.
            if (await _accountPermissionManager.HasPolicyAsync(WebPolicy.VDSWeb).ConfigureAwait(false))
            {
                policies.Add(WebPolicy.VDSWeb);
            }
            _documentationServer.LoadConfiguration(policies);
        }
    }
}
