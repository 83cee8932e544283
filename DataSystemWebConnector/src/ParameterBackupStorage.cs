/*
 * Keeps parameter backups in a SQLite file under the user's Documents folder through one
 * SQLiteConnection. The constructor creates the folder, file, tables and a version row on first
 * use, or opens the existing file. All later methods share that connection. A backup is identified
 * either by all six info fields (state lookup, state change, add) or by serial number and export
 * time (get, delete). Rows are copied into BackupInfo or Backup objects before returning. Most
 * methods catch exceptions, log them as Critical and return an empty, false or NotAvailable
 * result.
 */
using DataSystemWebConnector.Enumerations;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace DataSystemWebConnector
{
    internal class ParameterBackupStorage
    {
        /// <summary>
        /// Per-row state. AddBackup stores new rows as LocalAvailable and SetBackupState can change
        /// it. All serves only as the "no filter" value of the query methods, and NotAvailable is
        /// what GetBackupState reports when nothing matches.
        /// </summary>
        public enum BackupState
        {
            NotAvailable,
            LocalAvailable,
            AtServerAvailable,
            Synchronised,
            All
        }
        #region Datenbankstruktur

        /// <summary>
        /// One table row per stored backup, holding the info fields, the state and the data text.
        /// Lookups go by field values, not by BackupId, so two rows with equal info fields count as
        /// the same backup.
        /// </summary>
        public class DbDataSetBackup
        {
            /// <summary>
            /// Assigned by SQLite on insert. Update and Delete find the row by this key, so objects
            /// passed to them must come from a query.
            /// </summary>
            [PrimaryKey]
            [AutoIncrement]
            public int BackupId { get; set; }
            public BackupState BackupState { get; set; }

            //BackupInfo
            public string SerialNumber { get; set; }
            public string Tag { get; set; }
            public int ChangeCounter { get; set; }
            /// <summary>
            /// With storeDateTimeAsTicks the value is kept as ticks, so the equality lookups
            /// compare at full 100-nanosecond precision. A time one tick off does not match.
            /// </summary>
            public DateTime ExportTime { get; set; }
            public int DtmId { get; set; }
            public string DeviceType { get; set; }
            //

            //BackupData
            public string BackupData { get; set; }

            public override string ToString()
            {
                return $"SerialNumber={SerialNumber}, Tag:{Tag}, ChangeCounter={ChangeCounter}, ExportTime={ExportTime.ToString("yyyy-MM-ddTHH:mm:ss.fff")}, DeviceType={DeviceType}, BackupDataLength={BackupData.Length}";
            }
        }

        /// <summary>
        /// Holds the schema version. The constructor writes one row with version 1 when it creates
        /// the file, and UpdateTables reads the first row.
        /// </summary>
        public class DbDataSetDbInfo
        {
            [PrimaryKey, AutoIncrement]
            public int DbInfoId { get; set; }

            public int DbVersion { get; set; }
        }
        #endregion 

        private IVdsLogger Logger { get; set; }
        /// <summary>
        /// Opened once in the constructor and shared by every method of the instance.
        /// </summary>
        private SQLiteConnection DbConnection { get; set; }

        public ParameterBackupStorage(IVdsLogger logger)
        {
            Logger = logger;

            // The database sits at Documents/DataSystemWebConnector/ParameterBackup.db. The folder
            // must exist before the file inside it is opened.
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "DataSystemWebConnector");
            string fileName = "ParameterBackup.db";
            string pathAndFilename = Path.Combine(path, fileName);

            if (!Directory.Exists(path))
            {
                //Neuer Pfad
                Directory.CreateDirectory(path);
            }

            // A missing file means a fresh database: opening creates it, then both tables and the
            // version row are added. An existing file is only opened and passed to UpdateTables,
            // which creates no tables.
            if(File.Exists(pathAndFilename) == false)
            {
                //Libary wurde neu angelegt oder nicht gefunden.
                DbConnection = new SQLiteConnection(pathAndFilename, storeDateTimeAsTicks: true);
                DbConnection.CreateTable<DbDataSetDbInfo>();
                DbConnection.CreateTable<DbDataSetBackup>();

                DbDataSetDbInfo dbInfo;
                {
                    dbInfo = new DbDataSetDbInfo();
                    dbInfo.DbVersion = 1;
                    DbConnection.Insert(dbInfo);
                }

            }
            else
            {
                //Datei vorhanden, wird geöffnet und Tabellen werden geprüft.
                DbConnection = new SQLiteConnection(pathAndFilename, storeDateTimeAsTicks: true);
                UpdateTables();
            }
        }

        /// <summary>
        /// Datenbank aktualisieren
        /// </summary>
        private bool UpdateTables()
        {
            // Reads the version from the first DbInfo row, staying at 1 when the table is empty.
            // Returns true in every case and changes nothing in the file.
            bool result = true;
            int dbVersion = 1; //Standard ist die 1.0

            var items = DbConnection.Table<DbDataSetDbInfo>();
            if (items?.Count() > 0)
            {
                dbVersion = items.First().DbVersion;
            }

            return result;
        }
        /// <summary>
        /// Returns the stored state of the row whose six info fields all equal the given ones. For
        /// example, an info differing only in ChangeCounter (5 against a stored 4) finds no row and
        /// yields NotAvailable. A query exception is logged and also yields NotAvailable.
        /// </summary>
        public BackupState GetBackupState(BackupInfo backupInfo)
        {
            BackupState backupState = BackupState.NotAvailable;
            Logger.Log(LogInfo.LogLevel.Information, $"DataSystemWebConnector - ParameterBackupStorage - GetBackupState(parameterBackupData:{backupInfo.ToString()})");
            try
            {
                //Prüfung, ob der Backup bereits vorhanden ist.
                DbDataSetBackup dbDataSet;
                dbDataSet = DbConnection.Table<DbDataSetBackup>()
                    .Where(b => b.SerialNumber == backupInfo.SerialNumber &&
                    b.Tag == backupInfo.Tag &&
                    b.ExportTime == backupInfo.ExportTime &&
                    b.ChangeCounter == backupInfo.ChangeCounter &&
                    b.DeviceType == backupInfo.DeviceType &&
                    b.DtmId == backupInfo.DtmId)
                    .FirstOrDefault();
                // A row with an empty serial number counts as not found.
                if (dbDataSet != null && !String.IsNullOrEmpty(dbDataSet.SerialNumber))
                {
                    backupState = dbDataSet.BackupState;
                }

            }
            catch (Exception e)
            {
                Logger.Log(LogInfo.LogLevel.Critical, $"DataSystemWebConnector - ParameterBackupStorage - GetBackupState(...): {e.Message}");
            }
            return backupState;
        }

        /// <summary>
        /// Uses the same six-field match as GetBackupState and writes the new state. True only when
        /// Update changed exactly one row; no match, an empty serial number or an exception all
        /// give false.
        /// </summary>
        public bool SetBackupState(BackupInfo backupInfo, BackupState backupState)
        {
            bool success = false;
            try
            {
                //Prüfung, ob der Backup bereits vorhanden ist.
                DbDataSetBackup dbDataSet;
                dbDataSet = DbConnection.Table<DbDataSetBackup>()
                    .Where(b => b.SerialNumber == backupInfo.SerialNumber && 
                    b.Tag == backupInfo.Tag &&
                    b.ExportTime == backupInfo.ExportTime && 
                    b.ChangeCounter == backupInfo.ChangeCounter &&
                    b.DeviceType == backupInfo.DeviceType &&
                    b.DtmId == backupInfo.DtmId)
                    .FirstOrDefault();
                if(dbDataSet != null && !String.IsNullOrEmpty(dbDataSet.SerialNumber))
                {
                    dbDataSet.BackupState = backupState;
                    if (DbConnection.Update(dbDataSet) == 1)
                    {
                        success = true;
                    }
                }
                
            }
            catch (Exception e)
            {
                Logger.Log(LogInfo.LogLevel.Critical, $"DataSystemWebConnector - ParameterBackupStorage - SetAsTransfered: {e.Message}");
            }
            return success;
        }

        /// <summary>
        /// Adds one serial number per stored row, so a device with three backups appears three
        /// times. On an exception the entries gathered so far are returned.
        /// </summary>
        public List<string> GetDeviceList()
        {
            List<string> dtmList = new List<string>();
            Logger.Log(LogInfo.LogLevel.Information, $"DataSystemWebConnector - ParameterBackupStorage - GetLocalDevices()");
            try
            {
                foreach (var item in DbConnection.Table<DbDataSetBackup>().ToList())
                {
                    dtmList.Add(item.SerialNumber);
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogInfo.LogLevel.Critical, $"DataSystemWebConnector - ParameterBackupStorage - GetLocalDevices() {e.Message}");
            }
            return dtmList;
        }

        /// <summary>
        /// Filters by exact serial number and, unless All is passed, by state. Each row becomes a
        /// fresh BackupInfo, so callers get neither the internal row type nor the data text.
        /// </summary>
        public List<BackupInfo> GetDeviceBackupInfos(string serialNumber, BackupState backupState = BackupState.All)
        {
            List<BackupInfo> backupInfoList = new List<BackupInfo>();
            Logger.Log(LogInfo.LogLevel.Information, $"DataSystemWebConnector - ParameterBackupStorage - GetDeviceBackupInfos({serialNumber}, backupState{backupState})");
            try
            {
                List<DbDataSetBackup> dbBackupList= new List<DbDataSetBackup>();
                if(backupState == BackupState.All)
                {
                    dbBackupList = DbConnection.Table<DbDataSetBackup>().Where(b => b.SerialNumber == serialNumber).ToList();
                }
                else
                {
                    dbBackupList = DbConnection.Table<DbDataSetBackup>().Where(b => b.SerialNumber == serialNumber &&
                                                                                    b.BackupState == backupState).ToList();
                }
                if (dbBackupList != null)
                {
                    //Wichtig soll nicht die Datenstruktur dbDtmInfo gebraucht werden. 
                    foreach (var item in dbBackupList)
                    {
                        BackupInfo backupInfo = new BackupInfo();

                        backupInfo.ChangeCounter = item.ChangeCounter;
                        backupInfo.DeviceType = item.DeviceType;
                        backupInfo.DtmId = item.DtmId;
                        backupInfo.ExportTime = item.ExportTime;
                        backupInfo.SerialNumber = item.SerialNumber;
                        backupInfo.Tag = item.Tag;

                        backupInfoList.Add(backupInfo);

                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogInfo.LogLevel.Critical, $"DataSystemWebConnector - ParameterBackupStorage - GetDeviceBackupInfos(...): {e.Message}");
            }
            return backupInfoList;
        }

        /// <summary>
        /// Filters by exact DtmId and DeviceType, plus an optional substring match on serial number
        /// or tag when searchText is not null or empty. Unlike the other readers it has no
        /// try/catch, so a query exception reaches the caller.
        /// </summary>
        public List<BackupInfo> GetCompatibleBackupInfos(int dtmId, string deviceType, string searchText = "")
        {
            List<BackupInfo> backupInfoList = new List<BackupInfo>();
            Logger.Log(LogInfo.LogLevel.Information, $"DataSystemWebConnector - ParameterBackupStorage - GetCompatibleBackupInfosWithSerialNumberOrTag({dtmId}, {deviceType}, {searchText})");
            
            List<DbDataSetBackup> dbBackupList = new List<DbDataSetBackup>();
            if(String.IsNullOrEmpty(searchText))
            {
                dbBackupList = DbConnection.Table<DbDataSetBackup>().Where(b => b.DtmId == dtmId &&
                                                                                b.DeviceType == deviceType
                                                                                ).ToList();
            }
            else
            {
                // Both sides are lowered, so "ab1" matches the serial "AB123" or the tag "xAb1".
                string searchTextLower = searchText.ToLower();
                dbBackupList = DbConnection.Table<DbDataSetBackup>().Where(b => b.DtmId == dtmId &&
                                                                                b.DeviceType == deviceType &&
                                                                                (b.SerialNumber.ToLower().Contains(searchTextLower) ||
                                                                                 b.Tag.ToLower().Contains(searchTextLower))).ToList();
            }

            if (dbBackupList != null)
            {
                //Wichtig soll nicht die Datenstruktur dbDtmInfo gebraucht werden. 
                foreach (var item in dbBackupList)
                {
                    BackupInfo backupInfo = new BackupInfo();

                    backupInfo.ChangeCounter = item.ChangeCounter;
                    backupInfo.DeviceType = item.DeviceType;
                    backupInfo.DtmId = item.DtmId;
                    backupInfo.ExportTime = item.ExportTime;
                    backupInfo.SerialNumber = item.SerialNumber;
                    backupInfo.Tag = item.Tag;

                    backupInfoList.Add(backupInfo);

                }
            }
            return backupInfoList;
        }

        /// <summary>
        /// Returns every row when All is passed, otherwise only rows in that state. The conversion
        /// to BackupInfo drops state and data.
        /// </summary>
        public List<BackupInfo> GetAllBackupInfos(BackupState backupState = BackupState.All)
        {
            List<BackupInfo> backupInfoList = new List<BackupInfo>();
            Logger.Log(LogInfo.LogLevel.Information, $"DataSystemWebConnector - ParameterBackupStorage - GetAllBackupInfos({backupState})");
            try
            {
                List<DbDataSetBackup> dbBackupList = new List<DbDataSetBackup>();
                if (backupState == BackupState.All)
                {
                    dbBackupList = DbConnection.Table<DbDataSetBackup>().ToList();
                }
                else
                {
                    dbBackupList = DbConnection.Table<DbDataSetBackup>().Where(b => b.BackupState == backupState).ToList();
                }
                if (dbBackupList != null)
                {
                    //Wichtig soll nicht die Datenstruktur dbDtmInfo gebraucht werden. 
                    foreach (var item in dbBackupList)
                    {
                        BackupInfo backupInfo = new BackupInfo();

                        backupInfo.ChangeCounter = item.ChangeCounter;
                        backupInfo.DeviceType = item.DeviceType;
                        backupInfo.DtmId = item.DtmId;
                        backupInfo.ExportTime = item.ExportTime;
                        backupInfo.SerialNumber = item.SerialNumber;
                        backupInfo.Tag = item.Tag;

                        backupInfoList.Add(backupInfo);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogInfo.LogLevel.Critical, $"DataSystemWebConnector - ParameterBackupStorage - GetAllBackupInfos(...): {e.Message}");
            }
            return backupInfoList;
        }

        /// <summary>
        /// Matches on serial number and exact export time only. Rows that differ just by tag,
        /// counter or device type are not told apart, and only the first returned one is used. With
        /// no match or an exception the result is a new empty Backup, never null.
        /// </summary>
        public Backup GetBackup(string serialNumber, DateTime exportTime)
        {
            Backup backup = new Backup();
            Logger.Log(LogInfo.LogLevel.Information, $"DataSystemWebConnector - ParameterBackupStorage - GetLocalDevices({serialNumber}, {exportTime})");
            try
            {
                var dbBackupInfo = DbConnection.Table<DbDataSetBackup>()
                    .Where(b => b.SerialNumber == serialNumber && b.ExportTime == exportTime)
                    .FirstOrDefault();
                if(dbBackupInfo != null && !String.IsNullOrEmpty(dbBackupInfo.SerialNumber))
                {
                    //Wichtig soll nicht die Datenstruktur dbDtmInfo gebraucht werden. 
                    backup.BackupInfo = new BackupInfo();

                    backup.BackupInfo.ChangeCounter = dbBackupInfo.ChangeCounter;
                    backup.BackupInfo.DeviceType = dbBackupInfo.DeviceType;
                    backup.BackupInfo.DtmId = dbBackupInfo.DtmId;
                    backup.BackupInfo.ExportTime = dbBackupInfo.ExportTime;
                    backup.BackupInfo.SerialNumber = dbBackupInfo.SerialNumber;
                    backup.BackupInfo.Tag = dbBackupInfo.Tag;

                    backup.BackupData = dbBackupInfo.BackupData;
                }
                
            }
            catch (Exception e)
            {
                Logger.Log(LogInfo.LogLevel.Critical, $"DataSystemWebConnector - ParameterBackupStorage - GetLocalDevices(...): {e.Message}");
            }
            return backup;
        }

        ///Hinweis es wird nicht mehr geupdatet, muss gelöscht und neu hinzugefügt werden
        public bool AddBackup(Backup backup)
        {
            // Inserts only when no row has all six info fields equal; an identical row makes this
            // return false with nothing written. New rows start as LocalAvailable. Success means
            // Insert reported one row added. Any exception is logged and gives false.
            bool success = false;
            Logger.Log(LogInfo.LogLevel.Information, $"DataSystemWebConnector - ParameterBackupStorage - Add({backup.BackupInfo.ToString()})");
            try
            {
                //Prüfung, ob der Backup bereits vorhanden ist.
                DbDataSetBackup dbDataSet;
                dbDataSet = DbConnection.Table<DbDataSetBackup>()
                    .Where(b => b.SerialNumber == backup.BackupInfo.SerialNumber &&
                    b.Tag == backup.BackupInfo.Tag &&
                    b.ExportTime == backup.BackupInfo.ExportTime &&
                    b.ChangeCounter == backup.BackupInfo.ChangeCounter &&
                    b.DeviceType == backup.BackupInfo.DeviceType &&
                    b.DtmId == backup.BackupInfo.DtmId)
                    .FirstOrDefault();
                if (dbDataSet == null)
                {
                    dbDataSet = new DbDataSetBackup();
                    dbDataSet.ChangeCounter = backup.BackupInfo.ChangeCounter;
                    dbDataSet.DeviceType = backup.BackupInfo.DeviceType;
                    dbDataSet.DtmId = backup.BackupInfo.DtmId;
                    dbDataSet.ExportTime = backup.BackupInfo.ExportTime;
                    dbDataSet.SerialNumber = backup.BackupInfo.SerialNumber;
                    dbDataSet.Tag = backup.BackupInfo.Tag;
                    dbDataSet.BackupState = BackupState.LocalAvailable;
                    //DB
                    dbDataSet.BackupData = backup.BackupData;

                    if (DbConnection.Insert(dbDataSet) == 1)
                    {
                        success = true;
                    }
                }
            }
            catch (Exception e)
            {
                success = false;
                Logger.Log(LogInfo.LogLevel.Critical, $"DataSystemWebConnector - ParameterBackupStorage - AddBackup(...): {e.Message}");
            }
            return success;
        }

        /// <summary>
        /// Finds the first row with this serial number and exact export time and deletes it by its
        /// key. True only when one row was removed.
        /// </summary>
        public bool DeleteBackup(string serialNumber, DateTime exportTime)
        {
            bool succes = false;
            try
            {
                //Prüfung, ob der Backup bereits vorhanden ist.
                DbDataSetBackup dbDataSet;
                dbDataSet = DbConnection.Table<DbDataSetBackup>().Where(b => b.SerialNumber == serialNumber && b.ExportTime == exportTime).FirstOrDefault();
                if(dbDataSet != null && !String.IsNullOrEmpty(dbDataSet.SerialNumber))
                {
                    if (DbConnection.Delete(dbDataSet) == 1)
                    {
                        succes = true;
                    }
                }
                
            }
            catch (Exception e)
            {
                Logger.Log(LogInfo.LogLevel.Critical, $"DataSystemWebConnector - ParameterBackupStorage - SetAsTransfered: {e.Message}");
            }
            return succes;

        }

        /// <summary>
        /// Builds SQL text for an ExportTime range from one millisecond before to one millisecond
        /// after the given time, formatted to milliseconds. For a time ending 10:15:30.500 the
        /// bounds end .499 and .501.
        /// </summary>
        private String GetSqlExportTime(DateTime datetime)
        {

            DateTime more = datetime.AddMilliseconds(-1);
            DateTime less = datetime.AddMilliseconds(1);

            return
                $"ExportTime BETWEEN '{more.ToString("yyyy-MM-ddTHH:mm:ss.fff")}' AND '{less.ToString("yyyy-MM-ddTHH:mm:ss.fff")}'";
        }
    }
}
