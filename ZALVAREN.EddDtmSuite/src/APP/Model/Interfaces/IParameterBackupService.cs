using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;

namespace ZALVAREN.EddDtmSuite.APP.Model.Interfaces
{
    /// <summary>
    /// Provide interface for backup parameter variables and saved them into a service and local file.
    /// </summary>
    public interface IParameterBackupService
    {
        /// <summary>
        /// Lists backups stored for one sensor serial number.
        /// </summary>
        Task<List<BackupItem>> GetBackupListAsync(long serialnumber);
        /// <summary>
        /// Lists backups filtered by DTM id, device type and free search text.
        /// </summary>
        Task<List<BackupItem>> GetBackupListAsync(int dtmId, string deviceType, string searchText);

        /// <summary>
        /// A backup is identified by serial number and its date.
        /// </summary>
        Task<string> GetBackupDataAsync(long serialnumber, DateTime date);

        Task<string> GetBackupAsPdfAsync(long serialNumber, DateTime exportTimeUtc);

        /// <summary>
        /// Insert a back to the hq service
        /// </summary>
        Task<InsertState> InsertBackupAsync(
            long serialNumber,
            string serialnumberAscii,
            string xml,
            DateTime dateTime,
            int changeCounter,
            string deviceType,
            int dtmId,
            string deviceTag,
            string documentType,
            string description);

        /// <summary>
        /// Returns whether the local backup was deleted.
        /// </summary>
        bool DeleteLocalBackup(long serialnumber, DateTime date);

        /// <summary>
        /// sync the backup files from the external file location to the hq service.
        /// </summary>
        Task SyncLocalBackupsToServerAsync(long serialNumber = -1, DateTime? exportTime = null);
    }
}
