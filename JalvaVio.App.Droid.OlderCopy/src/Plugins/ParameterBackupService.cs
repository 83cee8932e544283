/*
 * Adapts the static BackupServer to the app's IParameterBackupService interface. List queries copy
 * each BackupInfo field by field into a new BackupItem, so callers only see the app model types.
 * Insert, fetch and delete calls pass straight through.
 */
using System;
using System.Collections.Generic;
using DataSystemWebConnector;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.BackupStorage;

namespace JalvaVio.App.Droid.Plugins
{
    public class ParameterBackupService : IParameterBackupService
    {
        /// <summary>
        /// Looks up backups by device serial number; the result keeps the server's order and is
        /// empty when the server returns no entries.
        /// </summary>
        public List<BackupItem> GetBackupList(string serialnumber)
        {
            List<BackupInfo> backuplist_ = BackupServer.GetBackupList(serialnumber);
            List<BackupItem> retunelist_ = new List<BackupItem>();
            foreach (BackupInfo info_ in backuplist_)
            {
                retunelist_.Add(new BackupItem() { ChangeCounter = info_.ChangeCounter, DeviceType = info_.DeviceType, DtmId = info_.DtmId, ExportTime = info_.ExportTime, SerialNumber = info_.SerialNumber, Tag = info_.Tag });
            }
            return retunelist_;
        }

        /// <summary>
        /// Same mapping as the serial-number overload, with the lookup made by DTM id, device type
        /// and search text.
        /// </summary>
        public List<BackupItem> GetBackupList(int dtmId, string deviceTye, string searchText)
        {
            List<BackupInfo> backuplist_ = BackupServer.GetBackupList(dtmId, deviceTye, searchText);
            List<BackupItem> retunelist_ = new List<BackupItem>();
            foreach (BackupInfo info_ in backuplist_)
            {
                retunelist_.Add(new BackupItem() { ChangeCounter = info_.ChangeCounter, DeviceType = info_.DeviceType, DtmId = info_.DtmId, ExportTime = info_.ExportTime, SerialNumber = info_.SerialNumber, Tag = info_.Tag });
            }
            return retunelist_;
        }

        public ParameterBackupTransferState InsertBackup(string serialNumber, string xml, DateTime dateTime, int changeCounter, string deviceType, int dtmId, string tag)
        {
            // The server's transfer state is converted to the model enum by cast, so the two enums
            // must keep matching underlying values.
            return (ZALVAREN.EddDtmSuite.APP.Model.ParameterBackupTransferState)BackupServer.InsertBackup(serialNumber, xml, dateTime, changeCounter, deviceType, dtmId, tag);
        }

        public string GetBackupData(string serialnumber, DateTime date)
        {
            return BackupServer.GetBackupData(serialnumber, date);
        }

        public bool DeleteBackup(string serialnumber, DateTime date)
        {
            return BackupServer.DeleteBackup(serialnumber, date);
        }
    }
}
