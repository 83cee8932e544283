/*
 * Keeps backups in a list of item and XML pairs, so a test can store, list, fetch and delete them
 * in memory. InsertBackupAsync appends an item marked IsLocal and built from its arguments; the
 * two list queries filter by serial number or by DtmId, and GetBackupDataAsync returns the XML
 * stored with a serial number and export time. The PDF query gives null and the sync completes at
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;
using ZALVAREN.EddDtmSuite.APP.Model;
using IParameterBackupService = ZALVAREN.EddDtmSuite.APP.Model.Interfaces.IParameterBackupService;

namespace ZALVAREN.EddDtmSuite.APP.Tests
{
    /// <summary>
    /// The backup store in memory, in place of the local database and the cloud service, which
    /// keep nothing for a demo device.
    /// </summary>
    internal class MemoryBackupStore : IParameterBackupService
    {
        private readonly List<(BackupItem Item, string Xml)> _backups = new List<(BackupItem, string)>();

        public Task<List<BackupItem>> GetBackupListAsync(long serialnumber) =>
            Task.FromResult(_backups.Where(b => b.Item.SerialNumber == serialnumber).Select(b => b.Item).ToList());

        /// <summary>
        /// Only dtmId is used for filtering; deviceType and searchText do not narrow the list.
        /// </summary>
        public Task<List<BackupItem>> GetBackupListAsync(int dtmId, string deviceType, string searchText) =>
            Task.FromResult(_backups.Where(b => b.Item.DtmId == dtmId).Select(b => b.Item).ToList());

        /// <summary>
        /// With no match, FirstOrDefault gives the default tuple, whose Xml is null. With two
        /// entries of the same serial and time, the first one added is returned.
        /// </summary>
        public Task<string> GetBackupDataAsync(long serialnumber, DateTime date) =>
            Task.FromResult(_backups.FirstOrDefault(b => b.Item.SerialNumber == serialnumber && b.Item.ExportTime == date).Xml);

        public Task<string> GetBackupAsPdfAsync(long serialNumber, DateTime exportTimeUtc) => Task.FromResult<string>(null);

        /// <summary>
        /// changeCounter, documentType and description are not kept; a duplicate serial and time is
        /// added as another entry.
        /// </summary>
        public Task<InsertState> InsertBackupAsync(long serialNumber, string serialnumberAscii, string xml, DateTime dateTime, int changeCounter,
            string deviceType, int dtmId, string deviceTag, string documentType, string description)
        {
            _backups.Add((new BackupItem { SerialNumber = serialNumber, SerialNumberAscii = serialnumberAscii, ExportTime = dateTime, DtmId = dtmId, DeviceType = deviceType, DeviceTag = deviceTag, IsLocal = true }, xml));
            return Task.FromResult(InsertState.success);
        }

        /// <summary>
        /// Removes every entry with the serial number and export time; the result is true when at
        /// least one was removed.
        /// </summary>
        public bool DeleteLocalBackup(long serialnumber, DateTime date) =>
            _backups.RemoveAll(b => b.Item.SerialNumber == serialnumber && b.Item.ExportTime == date) > 0;

        public Task SyncLocalBackupsToServerAsync(long serialNumber = -1, DateTime? exportTime = null) => Task.CompletedTask;
    }
}
