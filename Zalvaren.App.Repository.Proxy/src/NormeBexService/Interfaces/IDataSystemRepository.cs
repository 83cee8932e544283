/*
 * Declares backup and data-transfer operations keyed by serial number. One backup is identified by
 * its serial number together with its export time, as the get, PDF and description-update calls
 * show.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces
{
    public interface IDataSystemRepository
    {
        string FileTransfersLocalFolder { get; }
        string ServiceRecordingsFolder { get; }
        Task<string> GetBackupAsync(long serialNumber, DateTime exportTime);
        Task<byte[]> GetBackupAsPdfAsync(long serialNumber, DateTime exportTime, string timeZoneId, string cultureName, string languageCode);
        Task<IEnumerable<BackupInfo>> GetCompatibleBackupListAsync(int dtmId, string deviceType, string searchText);
        Task<IEnumerable<BackupInfo>> GetBackupListAsync(long serialNumber);
        Task<InsertState> AddBackupAsync(long serialNumber, byte[] body);
        Task<bool> UpdateBackupDescriptionAsync(long serialNumber, DateTime exportTime, string description);
        /// <summary>
        /// Sends one numbered part of a file, together with the file's hash, name and size. It
        /// returns an InsertInfoResponse describing the result.
        /// </summary>
        Task<InsertInfoResponse> ImportDataPartAsync(string hash, int part, string filename, long size, byte[] body);
    }
}
