/*
 * Wraps an ImportExport connector for the app. It builds the connector from a Configuration,
 * forwards fetch, sync and single-document send calls to it, and turns their exceptions into plain
 * results. LoadConfiguration must run before anything is sent, because the default configuration
 * has no policies and the connector then sends nothing. Each reload replaces the connector. The
 * class also deletes old service-recording folders, but never the folder of the recording that the
 * key-value store marks as current.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Zalvaren.App.Logging;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.Enums;
using BackupStorage.Enums;
using Zalvaren.App.Core.ServiceRecording;
using Zalvaren.App.Core.Constants;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;
using Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces;

namespace BackupStorage
{
    public class DocumentationServer
    {
        /// <summary>
        /// Replaced, together with the connector, on every LoadConfiguration call.
        /// </summary>
        private Configuration _config;
        private ImportExport _dataSystemConnector;
        private readonly IAppEventLogger _logger;


        public DocumentationServer()
        {
            // An empty policy list leaves the connector's VDSWeb flag false. Until
            // LoadConfiguration runs, sync returns false and sends return the default InsertState.
            this._config = new Configuration();
            this._dataSystemConnector = new ImportExport(_config);
            this._logger = Ioc.Current.GetInstance<IAppEventLogger>();

        }

        public void LoadConfiguration(List<WebPolicy> policies)
        {
            var twoLetterIsoLanguageName = Ioc.Current.GetInstance<ILocalize>().GetSupportedCurrentTwoLetterIsoLanguageName();
            // The parse ignores case, so "EN" maps to LanguageCode.en; any name the enum lacks
            // falls back to en.
            if (!Enum.TryParse(twoLetterIsoLanguageName, true, out LanguageCode languageCode))
            {
                languageCode = LanguageCode.en;
            }

            this._config = new Configuration
            {
                Language = languageCode,
                Policies = policies
            };

            // ImportExport reads the policy flag only in its constructor, so the new policies take
            // effect only through a new connector.
            this._dataSystemConnector = new ImportExport(_config);
        }

        public async Task FetchFilesAsync(string sourceFolder)
        {
            await this._dataSystemConnector.FetchFilesAsync(sourceFolder);
        }

        public async Task<bool> SyncDocumentsToServer()
        {
            bool result = false;
            // Any exception from the sync ends as false, which is the same answer as files still
            // waiting in staging.
            try
            {
                result = await this._dataSystemConnector.ImportFilesToServerAsync();
            }
            catch (Exception)
            {
            }
            return result;
        }

        public async Task<InsertState> SendDocumentToServerAsync(string fileName, Stream contentStream)
        {
            InsertState result;
            try
            {
                result = await this._dataSystemConnector.SendFileToServerAsync(fileName, contentStream);
            }
            catch (Exception)
            {
                // Exceptions become Fatal, so callers always get an InsertState back.
                result = InsertState.Fatal;
            }
            return result;
        }

        public void CheckServiceRecordingsRetention()
        {
            try
            {
                var serviceRecordingsFolder = Ioc.Current.GetInstance<IDataSystemRepository>().ServiceRecordingsFolder;
                 var temp = new List<string>();
                // Stays empty when no status is stored, so no folder name matches it and every old
                // folder may be deleted.
                var currentRecording = String.Empty;
                var obj = Ioc.Current.GetInstance<IKeyValueStore>().Load<ServiceRecordingStatus>(NormeBexConstants.User.ServiceRecordingStatus);
                if (obj != null)
                {
                  currentRecording = obj.Id;  
                }
                
                foreach (var folder in Directory.EnumerateDirectories(serviceRecordingsFolder))
                {
                    var dir = new DirectoryInfo(folder);

                    // TotalDays is fractional. A folder last written 10.5 days ago gives 10.5, and
                    // it is deleted only if that is strictly greater than the retention constant.
                    if (dir.Name != currentRecording && DateTime.Now.Subtract(dir.LastWriteTime).TotalDays > NormeBexConstants.ServiceRecording.RetentionPeriod_Days)
                    {
                        // Paths are collected first so the lazy directory enumeration finishes
                        // before anything is deleted.
                        temp.Add(folder);
                    }
                }

                if (temp.Count > 0)
                {
                    foreach (var item in temp)
                    {
                        var directory = new DirectoryInfo(item);
                        // The recursive delete removes the folder's files and subfolders.
                        directory.Delete(true);
                    }      
                }
            }
            catch (Exception ex)
            {
                _logger.Log("Error on CheckServiceRecordingsRetention", "DocumentationServer", ex);
                // Logged and rethrown, so a failure on one folder stops the remaining deletions.
                throw;
            }
        }

    }
}
