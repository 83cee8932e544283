using System;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.APP.Model
{ 
    /// <summary>
    /// Stores and fetches device parameter backups, keyed by serial number and date.
    /// </summary>
    public interface IParameterBackupService
    {
        //Insert, falls kein Backup für die Seriennummer vorhanden ist
        ParameterBackupTransferState InsertBackup(string serialNumber, string xml, DateTime dateTime, int changeCounter, string deviceType, int dtmId, string tag);
        /// <summary>
        /// Backups for one device serial number.
        /// </summary>
        List<BackupItem> GetBackupList(string serialnumber);

        /// <summary>
        /// Backups filtered by DTM id, device type and search text.
        /// </summary>
        List<BackupItem> GetBackupList(int dtmId, string deviceTye, string searchText);
        /// <summary>
        /// Returns the stored data for the backup taken at that date.
        /// </summary>
        string GetBackupData(string serialnumber, DateTime date);
        /// <summary>
        /// Returns whether the backup for this serial number and date was deleted.
        /// </summary>
        bool DeleteBackup(string serialnumber, DateTime date);
    }

    /// <summary>
    /// Resultcodes, moeglich als Ergebnis eines Parametertransfers auf einen Server
    /// </summary>
    public enum ParameterBackupTransferState
    {
        /// <summary>
        /// undefiniert
        /// </summary>
        Undefined = 0x00,
        /// <summary>
        /// Alles ok
        /// </summary>
        Ok = 0x01,
        Success = Ok,
        /// <summary>
        /// Kein Inhalt auf dem Server (204)
        /// </summary>
        NoContent = 0x02,
        /// <summary>
        /// Daten vorhanden und muessen aktualisiert werden (429)
        /// </summary>
        TransferRequired = 0x03,
        /// <summary>
        /// Daten vorhanden, aber es muss nicht aktualisiert werden (410)
        /// </summary>
        TransferNotRequired = 0x04,
        /// <summary>
        /// Fehler bei der Uebertragung (500)
        /// </summary>
        Error = 0x05,
        /// <summary>
        /// Nuztzdaten nicht iO (432)
        /// </summary>
        ErrorInvalidData = 0x06,
        /// <summary>
        /// Login nicht iO (404)
        /// </summary>
        ErrorLogin = 0x07,
        /// <summary>
        /// Netzwerkfehler 
        /// </summary>
        ErrorNetwork = 0x08
    }
}
