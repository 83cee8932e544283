/*
 * Offers callers a backup API over the local ParameterBackupStorage. The constructor takes the
 * logger from the Configuration and builds one storage instance, so Config and its Logger must be
 * set before construction. Every read, delete and add forwards to that storage. AddBackup first
 * validates the data set. It then asks the storage for the stored state of an identical record and
 * inserts only in the remaining cases. The outcome is turned into a TransferState.
 */
using DataSystemWebConnector.Enumerations;
using System;
using System.Collections.Generic;

namespace DataSystemWebConnector
{
    public class ParameterBackup
    {
        private ParameterBackupStorage MyParameterBackupStorage;
        private Configuration Config { get; set; }

        public ParameterBackup(Configuration config)
        {
            Config = config;
            // Creating the storage opens or creates the database file, so constructing a
            // ParameterBackup touches the file system.
            MyParameterBackupStorage = new ParameterBackupStorage(config.Logger);
            Config.Logger.Log(LogInfo.LogLevel.Debug, $"DataSystemWebConnector - ParameterBackup - konstruktor");
        }

        public List<BackupInfo> GetDeviceBackupList(string serialNumber)
        {
            // All disables the state filter, so rows in every state are returned.
            return MyParameterBackupStorage.GetDeviceBackupInfos(serialNumber, ParameterBackupStorage.BackupState.All);
        }

        public List<BackupInfo> GetCompatibleBackupList(int dtmId, string deviceType)
        {
            // With no search text the storage matches on DtmId and DeviceType alone.
            return MyParameterBackupStorage.GetCompatibleBackupInfos(dtmId, deviceType);
        }

        public List<BackupInfo> GetCompatibleBackupList(int dtmId, string deviceType, string searchText)
        {
            // Texts shorter than three characters are refused without a query: the call logs an
            // error and returns an empty list. For example, "AB" gives nothing while "ABC" is
            // searched. A null searchText throws here.
            if (searchText.Length >= 3)
            {
                return MyParameterBackupStorage.GetCompatibleBackupInfos(dtmId, deviceType, searchText);
            }
            else
            {
                Config.Logger.Log(LogInfo.LogLevel.Error, $"DataSystemWebConnector - ParameterBackup - GetCompatibleBackupListWithSerialNumberOrTag({dtmId}, {deviceType}, {searchText})");
                return new List<BackupInfo>();
            }
        }

        public List<BackupInfo> GetAllBackupInfos()
        {
            return MyParameterBackupStorage.GetAllBackupInfos(ParameterBackupStorage.BackupState.All);
        }

        /// <summary>
        /// Löscht den Datensatz lokal, ohne an dem server zu informieren.
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <param name="exportTime">Zeit des Exports, wird benötigt, wenn es die gleiche SerialNumber für DTMs oder HSEs gibt</param>
        /// <returns></returns>
        public bool DeleteBackup(string serialNumber, DateTime exportTime)
        {
            // False when no row has this serial number and exact export time, or when the delete
            // removes no row.
            return MyParameterBackupStorage.DeleteBackup(serialNumber, exportTime);
        }

        /// <summary>
        /// Liest ein spezifisches Backup aus
        /// </summary>
        /// <param name="serialNumber">SerialNumber DTM oder HSE</param>
        /// <param name="exportTime">Zeit des Exports, wird benötigt, wenn es die gleiche SerialNumber für DTMs oder HSEs gibt</param>
        /// <returns></returns>
        public Backup GetBackup(string serialNumber, DateTime exportTime)
        {
            Config.Logger.Log(LogInfo.LogLevel.Information, $"DataSystemWebConnector - ParameterBackup - GetBackup({serialNumber}, {exportTime})");
            // Gives back an empty Backup with default info, not null, when nothing matches.
            return MyParameterBackupStorage.GetBackup(serialNumber, exportTime);
        }

        /// <summary>
        /// Erzeugt ein neuen Datensatz
        /// </summary>
        /// <param name="backup"></param>
        /// <returns></returns>
        public TransferState AddBackup(Backup backup)
        {
            Config.Logger.Log(LogInfo.LogLevel.Information, $"DataSystemWebConnector - ParameterBackup - CreateBackup({backup.ToString()})");

            TransferState transferState;
            if (IsDataSetValid(backup))
            {
                ParameterBackupStorage.BackupState backupState = MyParameterBackupStorage.GetBackupState(backup.BackupInfo);
                // An identical record already marked Synchronised needs no transfer.
                if (backupState == ParameterBackupStorage.BackupState.Synchronised)
                {
                    transferState = TransferState.TransferNotRequired;
                }
                else if (backupState == ParameterBackupStorage.BackupState.LocalAvailable)
                {
                    // An identical record already stored as LocalAvailable is reported as Error,
                    // not as success, and nothing is written.
                    transferState = TransferState.Error;
                }
                else //alle anderen
                {
                    // NotAvailable, meaning no identical row, leads to an insert. For
                    // AtServerAvailable the storage finds the existing identical row and declines,
                    // so the result is Error.
                    bool result;
                    result = MyParameterBackupStorage.AddBackup(backup);
                    if (result == true)
                    {
                        transferState = TransferState.Ok;
                    }
                    else
                    {
                        transferState = TransferState.Error;
                    }
                }

            }
            else
            {
                transferState = TransferState.ErrorInvalidData;
            }
            Config.Logger.Log(LogInfo.LogLevel.Debug, $"DataSystemWebConnector - ParameterBackup - CreateBackup(): TransferState={transferState}");
            return transferState;
        }

        /// <summary>
        /// Validiert die Daten um diese an das Backendzu laden
        /// </summary>
        /// <param name="backup"></param>
        /// <returns></returns>
        private bool IsDataSetValid(Backup backup)
        {
            bool result = false;
            Config.Logger.Log(LogInfo.LogLevel.Information, $"DataSystemWebConnector - ParameterBackup - IsDataSetValid(parameterBackupData:{backup.ToString() })");

            // Needs a non-empty serial number and backup data, plus either a change counter of
            // zero or more or an export time after DateTime.MinValue. For example, a counter of -1
            // still passes when ExportTime is set.
            if (!String.IsNullOrEmpty(backup.BackupInfo.SerialNumber) &&
                !String.IsNullOrEmpty(backup.BackupData) &&
                (backup.BackupInfo.ChangeCounter >= 0 || backup.BackupInfo.ExportTime > DateTime.MinValue))
            {
                result = true;
            }
            else
            {
                Config.Logger.Log(LogInfo.LogLevel.Warning, $"DataSystemWebConnector - ParameterBackup - IsDataSetValid: Kein gültiger Datensatz");
            }

            return result;
        }
    }
}
