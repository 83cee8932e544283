/*
 * Gives access to backups held by the data system service by passing each call straight to a data
 * system proxy, and supplies two local folders under the system temp path. The proxy is taken from
 * the factory once in the constructor, so its HTTP client, and any token handler on it, follows
 * the account state at the time the repository is built. The folder properties build their paths
 * on first read, create the directories if missing, and cache the path.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Framework.Common.Logging.Contract;
using Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Interfaces;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;

namespace Zalvaren.App.Repository.Proxy.NormeBexService
{
    internal class DataSystemRepository : IDataSystemRepository
    {
        private readonly IDataSystemProxy _dataSystemProxy;

        public DataSystemRepository(ILogger<DataSystemRepository> logger, IProxyFactory proxyFactory)
        {
            _dataSystemProxy = proxyFactory.GetDataSystemProxy();
        }

        private string _fileTransfersLocalFolder = null;

        public string FileTransfersLocalFolder
        {
            get
            {
                if (_fileTransfersLocalFolder == null)
                {
                    // If GetTempPath returns /tmp/, this yields
                    // /tmp/DataSystemFileTransfers/Upload.
                    _fileTransfersLocalFolder =
                        Path.Combine(Path.GetTempPath(), "DataSystemFileTransfers", "Upload");
                    // The existence check runs only on the first read; once cached, the path is
                    // returned even if the directory has since been removed.
                    if (!Directory.Exists(_fileTransfersLocalFolder))
                    {
                        Directory.CreateDirectory(_fileTransfersLocalFolder);
                    }
                }

                return _fileTransfersLocalFolder;
            }
        }
        
        public Task<string> GetBackupAsync(long serialNumber, System.DateTime exportTime)
        {
            return _dataSystemProxy.GetBackupAsync(serialNumber, exportTime);
        }

        public Task<byte[]> GetBackupAsPdfAsync(long serialNumber, System.DateTime exportTime, string timeZoneId, string cultureName, string languageCode)
        {
            return _dataSystemProxy.GetBackupAsPdfAsync(serialNumber, exportTime, timeZoneId, cultureName, languageCode);
        }

        public Task<IEnumerable<BackupInfo>> GetCompatibleBackupListAsync(int dtmId, string deviceType, string searchText)
        {
            return _dataSystemProxy.GetCompatibleBackupListAsync(dtmId, deviceType, searchText);
        }

        public Task<IEnumerable<BackupInfo>> GetBackupListAsync(long serialNumber)
        {
            return _dataSystemProxy.GetBackupListAsync(serialNumber);
        }

        public Task<InsertState> AddBackupAsync(long serialNumber, byte[] body)
        {
            return _dataSystemProxy.AddBackupAsync(serialNumber, body);
        }

        public Task<InsertInfoResponse> ImportDataPartAsync(string hash, int part, string filename, long size, byte[] body)
        {
            return _dataSystemProxy.ImportDataPartAsync(hash, part, filename, size, body);
        }

        public Task<bool> UpdateBackupDescriptionAsync(long serialNumber, System.DateTime exportTime, string description)
        {
            // The proxy takes the new text inside an UpdateBackupDescriptionRequest rather than as
            // a bare string, so only NewDescription is set here.
            return _dataSystemProxy.UpdateBackupDescriptionAsync(serialNumber, exportTime, new UpdateBackupDescriptionRequest { NewDescription = description });
        }

        private string _serviceRecordingsFolder = null;

        public string ServiceRecordingsFolder
        {
            get
            {
                // Same lazy pattern as FileTransfersLocalFolder, giving a ServiceRecordings folder
                // directly under the temp path.
                if (_serviceRecordingsFolder == null)
                {
                    _serviceRecordingsFolder = Path.Combine(Path.GetTempPath(), "ServiceRecordings");
                    if (!Directory.Exists(_serviceRecordingsFolder))
                    {
                        Directory.CreateDirectory(_serviceRecordingsFolder);
                    }
                }

                return _serviceRecordingsFolder;
            }
        }
    }
}
