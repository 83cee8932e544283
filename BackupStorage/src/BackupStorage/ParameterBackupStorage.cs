/*
 * Keeps device parameter backups in a local SQLite file under the app data folder, with optional
 * PDF files stored beside it in a subfolder. The constructor opens or creates the database and,
 * for an existing file, runs UpdateTables to bring the schema up to version 6. Most row lookups
 * identify a backup by its descriptive fields plus an export time within ±300 ms. The query
 * methods map rows into ExtendedBackupInfo objects. The PDF methods find files only by serial
 * number and export time, through IsPdfAvailable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BackupStorage.Dtos;
using BackupStorage.Enums;
using SQLite;
using Framework.Common.Logging.Contract;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Xamarin.Essentials;

namespace BackupStorage
{
    /// <summary>
    /// One instance owns one SQLiteConnection for its lifetime, and every public method runs its
    /// queries on that shared connection.
    /// </summary>
    internal class ParameterBackupStorage
    {

        #region //Types
        /// <summary>
        /// Table row for one stored backup; sqlite-net maps the table name and column names from
        /// this class and its property names.
        /// </summary>
        public class DbDataSetBackup
        {
            /// <summary>
            /// Row identity used by Update and Delete; it is assigned on insert and is separate
            /// from the Id column.
            /// </summary>
            [PrimaryKey, AutoIncrement]
            public int InternalKey { get; set; }

            /// <summary>
            /// SerialNumber and ExportTime are indexed because every lookup filters on them.
            /// </summary>
            [NotNull]
            [Indexed]
            public long SerialNumber { get; set; }

            /// <summary>
            /// Because the connection stores DateTime values as ticks, the ±300 ms window queries
            /// compare tick counts.
            /// </summary>
            [NotNull]
            [Indexed]
            public DateTime ExportTime { get; set; }

            /// <summary>
            /// Holds the backup id supplied by the caller (ExtendedBackupInfo.BackupId);
            /// SetBackupId overwrites it and the queries return it as BackupId.
            /// </summary>
            [NotNull]
            public int Id { get; set; }

            [NotNull]

            public string CreationUser { get; set; }

            [NotNull]
            public string SerialNumberAscii { get; set; }

            [NotNull]

            public string DeviceTag { get; set; }

            [NotNull]

            public int DtmId { get; set; }

            [NotNull]

            public string DeviceType { get; set; }

            /// <summary>
            /// Also filtered on directly by GetDeviceBackupInfos and GetAllBackupInfos when a state
            /// other than None is requested.
            /// </summary>
            [NotNull]

            public BackupState BackupState { get; set; }

            [NotNull]
            public string Description { get; set; }

            /// <summary>
            /// Backup payload as text, written from Backup.Xml and returned by GetBackup; the list
            /// queries do not copy it.
            /// </summary>
            [NotNull]
            public string BackupData { get; set; }

            /// <summary>
            /// Used in log output; it reports only the length of BackupData, never its content.
            /// </summary>
            public override string ToString()
            {
                return $"SerialNumber={SerialNumber}, SerialNumberAscii={SerialNumberAscii}, DeviceTag:{DeviceTag}, ExportTime={ExportTime:yyyy-MM-ddTHH:mm:ss.fff}, DeviceType={DeviceType}, BackupDataLength={BackupData.Length}";
            }
        }

        /// <summary>
        /// Single-row table whose DbVersion records the schema version that UpdateTables reads and
        /// advances.
        /// </summary>
        public class DbDataSetDbInfo
        {
            [PrimaryKey, AutoIncrement]
            public int DbInfoId { get; set; }
            /// <summary>
            /// A new database starts at 6; UpdateTables migrates older files step by step up to 6.
            /// </summary>
            public int DbVersion { get; set; }
        }
        #endregion

        /// <summary>
        /// File name shared by the constructor and UpdateTables, which appends ".bak" for its
        /// pre-migration copy.
        /// </summary>
        private const string DbFileName = "ParameterBackup.db";
        private readonly string _dbPath;
        /// <summary>
        /// PDFs live in a subfolder of the database folder; AddPdf creates it only when the first
        /// PDF is written.
        /// </summary>
        private readonly string _pdfPath;
        private readonly SQLiteConnection _dbConnection;
        private readonly ILogger _logger;

        /// <summary>
        /// Order matters: the folder must exist before the connection can create the file, and
        /// File.Exists must be checked before opening, because opening creates the file.
        /// </summary>
        public ParameterBackupStorage()
        {
            _logger = Ioc.Current.GetInstance<ILoggerFactory>().GetLogger<ParameterBackupStorage>();
            // FileSystem.AppDataDirectory comes from Xamarin.Essentials and gives a per-app
            // private folder.
            _dbPath = Path.Combine(FileSystem.AppDataDirectory, "DataSystemWebConnector");
            _pdfPath = Path.Combine(_dbPath, "ParameterBackupPdf");

            string dbFile = Path.Combine(_dbPath, DbFileName);

            if (!Directory.Exists(_dbPath))
            {
                Directory.CreateDirectory(_dbPath);
            }

            if (File.Exists(dbFile))
            {
                // The second argument makes sqlite-net store DateTime as ticks; both branches must
                // use the same setting, or existing times would be read back wrongly.
                _dbConnection = new SQLiteConnection(dbFile, true);
                UpdateTables();
            }
            else
            {
                _dbConnection = new SQLiteConnection(dbFile, true);
                _dbConnection.CreateTable<DbDataSetDbInfo>();
                _dbConnection.CreateTable<DbDataSetBackup>();
                // A fresh file already has the newest layout, so it is stamped with version 6 and
                // UpdateTables never runs its migrations on it.
                var info = new DbDataSetDbInfo() { DbVersion = 6 };
                _dbConnection.Insert(info);
            }
            // Runs for both new and existing files, passing the database path to the injected
            // IExternalCloudServices.
            Ioc.Current.GetInstance<IExternalCloudServices>().PreventCloudUpload(dbFile);
        }

        /// <summary>
        /// Returns BackupState.None when no matching row exists or the query throws, so a caller
        /// cannot tell "not found" from a stored None state.
        /// </summary>
        public BackupState GetBackupState(ExtendedBackupInfo backupInfo)
        {
            var retVal = BackupState.None;

            _logger.Info($"DataSystemWebConnector - ParameterBackupStorage - GetBackupState(parameterBackupData:{backupInfo})");

            try
            {
                // Stored times may differ slightly from the caller's copy, so the match accepts a
                // window; for an ExportTime of x.500 s, rows from x.200 s to x.800 s inclusive
                // match.
                DateTime maxDateTime = backupInfo.ExportTime.AddMilliseconds(300);
                DateTime minDateTime = backupInfo.ExportTime.AddMilliseconds(-300);

                // All nine descriptive fields must match exactly; only the time is compared
                // loosely. FirstOrDefault takes the first hit if several rows fall in the window.
                var retrieved = _dbConnection.Table<DbDataSetBackup>().Where(b => b.SerialNumber == backupInfo.SerialNumber && b.SerialNumberAscii == backupInfo.SerialNumberAscii && b.DeviceTag == backupInfo.DeviceTag && b.ExportTime <= maxDateTime && b.ExportTime >= minDateTime && b.CreationUser == backupInfo.CreationUser && b.DeviceType == backupInfo.DeviceType && b.Description == backupInfo.Description && b.DtmId == backupInfo.DtmId).FirstOrDefault();
                // A lifted comparison: a null row gives false, and so does a row whose
                // SerialNumber is 0 or negative, which is then treated as absent.
                if (retrieved?.SerialNumber > 0)
                {
                    retVal = retrieved.BackupState;
                }
            }
            catch (Exception ex)
            {
                _logger.Fatal(ex, "DataSystemWebConnector - ParameterBackupStorage - GetBackupState(...)");
            }

            return retVal;
        }

        /// <summary>
        /// Returns true when the row already has the requested state or exactly one row was
        /// updated; returns false when no row matches or on an exception.
        /// </summary>
        public bool SetBackupState(ExtendedBackupInfo backupInfo, BackupState backupState)
        {
            var retVal = false;

            try
            {
                DateTime maxDateTime = backupInfo.ExportTime.AddMilliseconds(300);
                DateTime minDateTime = backupInfo.ExportTime.AddMilliseconds(-300);

                var retrieved = _dbConnection.Table<DbDataSetBackup>().Where(b => b.SerialNumber == backupInfo.SerialNumber && b.SerialNumberAscii == backupInfo.SerialNumberAscii && b.DeviceTag == backupInfo.DeviceTag && b.ExportTime <= maxDateTime && b.ExportTime >= minDateTime && b.CreationUser == backupInfo.CreationUser && b.DeviceType == backupInfo.DeviceType && b.Description == backupInfo.Description && b.DtmId == backupInfo.DtmId).FirstOrDefault();
                if (retrieved?.SerialNumber > 0)
                {
                    // Skipping the write when nothing changes avoids an Update call, and the
                    // method still reports success.
                    if (retrieved.BackupState == backupState)
                    {
                        retVal = true;
                    }
                    else
                    {
                        retrieved.BackupState = backupState;
                        // Update locates the row by its InternalKey primary key, so only this one
                        // row is rewritten.
                        int result = _dbConnection.Update(retrieved);
                        if (result == 1)
                        {
                            retVal = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Fatal(ex, $"DataSystemWebConnector - ParameterBackupStorage - SetAsTransfered");
            }
            return retVal;
        }

        /// <summary>
        /// Uses the same nine-field, ±300 ms match as SetBackupState, then writes the caller's id
        /// into the Id column whether or not it changed.
        /// </summary>
        public bool SetBackupId(ExtendedBackupInfo backupInfo, int backupId)
        {
            var retVal = false;
            try
            {
                DateTime maxDateTime = backupInfo.ExportTime.AddMilliseconds(300);
                DateTime minDateTime = backupInfo.ExportTime.AddMilliseconds(-300);

                var retrieved = _dbConnection.Table<DbDataSetBackup>().Where(b => b.SerialNumber == backupInfo.SerialNumber && b.SerialNumberAscii == backupInfo.SerialNumberAscii && b.DeviceTag == backupInfo.DeviceTag && b.ExportTime <= maxDateTime && b.ExportTime >= minDateTime && b.CreationUser == backupInfo.CreationUser && b.DeviceType == backupInfo.DeviceType && b.Description == backupInfo.Description && b.DtmId == backupInfo.DtmId).FirstOrDefault();
                if (retrieved?.SerialNumber > 0)
                {
                    retrieved.Id = backupId;
                    int result = _dbConnection.Update(retrieved);
                    if (result == 1)
                    {
                        retVal = true;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Fatal(ex, $"DataSystemWebConnector - ParameterBackupStorage - SetBackupId");
            }

            return retVal;
        }

        /// <summary>
        /// Returns one SerialNumberAscii per backup row, with no de-duplication, so a device with
        /// three backups appears three times; it returns an empty list on error.
        /// </summary>
        public List<string> GetDeviceList()
        {
            List<string> devices = new List<string>();

            _logger.Info("DataSystemWebConnector - ParameterBackupStorage - GetLocalDevices()");

            try
            {
                var retrieved = _dbConnection.Table<DbDataSetBackup>().ToList();

                foreach (var entry in retrieved)
                {
                    devices.Add(entry.SerialNumberAscii);
                }
            }
            catch (Exception ex)
            {
                _logger.Fatal(ex, "DataSystemWebConnector - ParameterBackupStorage - GetLocalDevices()");
            }

            return devices;
        }

        /// <summary>
        /// BackupState.None means "no state filter", so this overload cannot return only the rows
        /// whose state is None.
        /// </summary>
        public List<ExtendedBackupInfo> GetDeviceBackupInfos(long serialNumber, BackupState backupState = BackupState.None)
        {
            List<ExtendedBackupInfo> infos = new List<ExtendedBackupInfo>();

            _logger.Info($"DataSystemWebConnector - ParameterBackupStorage - GetDeviceBackupInfos({serialNumber}, backupState{backupState})");

            try
            {
                List<DbDataSetBackup> retrieved = new List<DbDataSetBackup>();
                // The state filter selects between two separate queries, so each query stays a
                // simple expression for sqlite-net to translate to SQL.
                if (backupState == BackupState.None)
                {
                    retrieved = _dbConnection.Table<DbDataSetBackup>().Where(b => b.SerialNumber == serialNumber).ToList();
                }
                else
                {
                    retrieved = _dbConnection.Table<DbDataSetBackup>().Where(b => b.SerialNumber == serialNumber && b.BackupState == backupState).ToList();
                }

                if (retrieved != null)
                {
                    foreach (var entry in retrieved)
                    {
                        // The row's Id becomes BackupId; BackupData is not copied, so callers need
                        // GetBackup for the payload.
                        var info = new ExtendedBackupInfo()
                        {
                            DeviceType = entry.DeviceType,
                            DtmId = entry.DtmId,
                            ExportTime = entry.ExportTime,
                            CreationUser = entry.CreationUser,
                            SerialNumber = entry.SerialNumber,
                            SerialNumberAscii = entry.SerialNumberAscii,
                            DeviceTag = entry.DeviceTag,
                            BackupId = entry.Id,
                            BackupState = entry.BackupState,
                            Description = entry.Description
                        };
                        infos.Add(info);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Fatal(ex, "DataSystemWebConnector - ParameterBackupStorage - GetDeviceBackupInfos(...)");
            }

            return infos;
        }

        /// <summary>
        /// Unlike the other readers, this method has no try/catch, so exceptions from the query
        /// reach the caller.
        /// </summary>
        public List<ExtendedBackupInfo> GetCompatibleBackupInfos(int dtmId, string deviceType, string searchText = "")
        {
            List<ExtendedBackupInfo> infos = new List<ExtendedBackupInfo>();

            _logger.Info($"DataSystemWebConnector - ParameterBackupStorage - GetCompatibleBackupInfosWithSerialNumberOrTag({dtmId}, {deviceType}, {searchText})");

            List<DbDataSetBackup> retrieved = new List<DbDataSetBackup>();
            // A null or empty searchText returns every backup for the given DtmId and DeviceType.
            if (string.IsNullOrEmpty(searchText))
            {
                retrieved = _dbConnection.Table<DbDataSetBackup>().Where(b => b.DtmId == dtmId && b.DeviceType == deviceType).ToList();
            }
            else
            {
                // Matching is case-insensitive because both sides are lowered; for example, "ab"
                // matches the serial "XAB1" or the tag "lab-2".
                retrieved = _dbConnection.Table<DbDataSetBackup>().Where(b => b.DtmId == dtmId && b.DeviceType == deviceType  && (b.SerialNumberAscii.ToLower().Contains(searchText.ToLower()) || b.DeviceTag.ToLower().Contains(searchText.ToLower()))).ToList();
            }

            if (retrieved != null)
            {
                foreach (var entry in retrieved)
                {
                    var info = new ExtendedBackupInfo()
                    {
                        DeviceType = entry.DeviceType,
                        DtmId = entry.DtmId,
                        ExportTime = entry.ExportTime,
                        CreationUser = entry.CreationUser,
                        SerialNumber = entry.SerialNumber,
                        SerialNumberAscii = entry.SerialNumberAscii,
                        DeviceTag = entry.DeviceTag,
                        BackupId = entry.Id,
                        BackupState = entry.BackupState,
                        Description = entry.Description
                    };
                    infos.Add(info);
                }
            }
            return infos;
        }

        /// <summary>
        /// None again means "all rows"; any other value returns only the rows in that state.
        /// </summary>
        public List<ExtendedBackupInfo> GetAllBackupInfos(BackupState backupState = BackupState.None)
        {
            List<ExtendedBackupInfo> infos = new List<ExtendedBackupInfo>();

            _logger.Info($"DataSystemWebConnector - ParameterBackupStorage - GetAllBackupInfos({backupState})");

            try
            {
                List<DbDataSetBackup> retrieved = new List<DbDataSetBackup>();
                if (backupState == BackupState.None)
                {
                    retrieved = _dbConnection.Table<DbDataSetBackup>().ToList();
                }
                else
                {
                    retrieved = _dbConnection.Table<DbDataSetBackup>().Where(b => b.BackupState == backupState).ToList();
                }

                if (retrieved != null)
                {
                    foreach (var entry in retrieved)
                    {
                        var info = new ExtendedBackupInfo()
                        {
                            DeviceType = entry.DeviceType,
                            DtmId = entry.DtmId,
                            ExportTime = entry.ExportTime,
                            CreationUser = entry.CreationUser,
                            SerialNumber = entry.SerialNumber,
                            SerialNumberAscii = entry.SerialNumberAscii,
                            DeviceTag = entry.DeviceTag,
                            BackupId = entry.Id,
                            BackupState = entry.BackupState,
                            Description = entry.Description
                        };
                        infos.Add(info);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Fatal(ex, "DataSystemWebConnector - ParameterBackupStorage - GetAllBackupInfos(...)");
            }
            return infos;
        }

        /// <summary>
        /// Matches on serial number and a ±300 ms export time only, not on the other descriptive
        /// fields, and returns the first hit.
        /// </summary>
        public Backup GetBackup(long serialNumber, DateTime exportTime)
        {
            Backup backup = new Backup();

            _logger.Info($"DataSystemWebConnector - ParameterBackupStorage - GetLocalDevices({serialNumber}, {exportTime})");

            try
            {
                DateTime maxDateTime = exportTime.AddMilliseconds(300);
                DateTime minDateTime = exportTime.AddMilliseconds(-300);

                var retrieved = _dbConnection.Table<DbDataSetBackup>().Where(b => b.SerialNumber == serialNumber && b.ExportTime <= maxDateTime && b.ExportTime >= minDateTime).FirstOrDefault();
                // When nothing matches or an error occurs, the Backup built above is returned
                // without Info or Xml being set by this method.
                if (retrieved?.SerialNumber > 0)
                {
                    backup.Info = new ExtendedBackupInfo()
                    {
                        DeviceType = retrieved.DeviceType,
                        DtmId = retrieved.DtmId,
                        ExportTime = retrieved.ExportTime,
                        CreationUser = retrieved.CreationUser,
                        SerialNumber = retrieved.SerialNumber,
                        SerialNumberAscii = retrieved.SerialNumberAscii,
                        DeviceTag = retrieved.DeviceTag,
                        BackupId = retrieved.Id,
                        BackupState = retrieved.BackupState,
                        Description = retrieved.Description
                    };
                    // Only this reader returns the stored payload.
                    backup.Xml = retrieved.BackupData;
                }
            }
            catch (Exception ex)
            {
                _logger.Fatal(ex, $"DataSystemWebConnector - ParameterBackupStorage - GetLocalDevices(...): {ex.Message}");
            }

            return backup;
        }

        /// <summary>
        /// Adds a row only if no existing row matches all nine fields within ±300 ms; on a
        /// duplicate it returns false without writing.
        /// </summary>
        public bool AddBackup(Backup backup)
        {
            bool boSuccess = false;

            _logger.Info($"DataSystemWebConnector - ParameterBackupStorage - Add({backup.Info})");

            try
            {
                DateTime maxDateTime = backup.Info.ExportTime.AddMilliseconds(300);
                DateTime minDateTime = backup.Info.ExportTime.AddMilliseconds(-300);

                var internalBackup = _dbConnection.Table<DbDataSetBackup>().Where(b => b.SerialNumber == backup.Info.SerialNumber && b.SerialNumberAscii == backup.Info.SerialNumberAscii && b.DeviceTag == backup.Info.DeviceTag && b.ExportTime <= maxDateTime && b.ExportTime >= minDateTime && b.CreationUser == backup.Info.CreationUser && b.DeviceType == backup.Info.DeviceType && b.Description == backup.Info.Description && b.DtmId == backup.Info.DtmId).FirstOrDefault();
                // A duplicate check followed by a separate insert; nothing locks the table between
                // the two steps.
                if (internalBackup == null)
                {
                    // CreationUser is defaulted to empty because the column is NOT NULL; a null in
                    // any other NOT NULL property makes Insert throw, and the catch turns that
                    // into false.
                    var entry = new DbDataSetBackup()
                    {
                        Id = backup.Info.BackupId,
                        DeviceType = backup.Info.DeviceType,
                        DtmId = backup.Info.DtmId,
                        ExportTime = backup.Info.ExportTime,
                        CreationUser = backup.Info.CreationUser ?? string.Empty,
                        SerialNumber = backup.Info.SerialNumber,
                        SerialNumberAscii = backup.Info.SerialNumberAscii,
                        DeviceTag = backup.Info.DeviceTag,
                        Description = backup.Info.Description,
                        BackupState = backup.Info.BackupState,
                        BackupData = backup.Xml
                    };
                    // Insert returns the number of rows added, so success requires exactly 1.
                    int result = _dbConnection.Insert(entry);

                    if (result == 1)
                    {
                        boSuccess = true;
                    }
                }
            }
            catch (Exception ex)
            {
                boSuccess = false;
                _logger.Fatal(ex, "DataSystemWebConnector - ParameterBackupStorage - AddBackup(...)");
            }

            return boSuccess;
        }

        /// <summary>
        /// Removes at most one row, the first found by serial number and ±300 ms time; any PDF for
        /// the same backup stays until DeletePdf is called.
        /// </summary>
        public bool DeleteBackup(long serialNumber, DateTime exportTime)
        {
            bool boSuccess = false;

            try
            {
                DateTime maxDateTime = exportTime.AddMilliseconds(300);
                DateTime minDateTime = exportTime.AddMilliseconds(-300);

                var retrieved = _dbConnection.Table<DbDataSetBackup>().Where(b => b.SerialNumber == serialNumber && b.ExportTime <= maxDateTime && b.ExportTime >= minDateTime).FirstOrDefault();
                if (retrieved?.SerialNumber > 0)
                {
                    int result = _dbConnection.Delete(retrieved);
                    if (result == 1)
                    {
                        boSuccess = true;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Fatal(ex, "DataSystemWebConnector - ParameterBackupStorage - DeleteBackup");
            }

            return boSuccess;
        }

        /// <summary>
        /// Copies the stored PDF into the caller's stream and rewinds that stream, so
        /// destinationStream must support Seek; otherwise the catch returns false after the bytes
        /// have already been copied.
        /// </summary>
        public bool GetPdf(long serialNumber, DateTime exportTime, Stream destinationStream)
        {
            bool boSuccess = false;

            _logger.Info($"DataSystemWebConnector - ParameterBackupStorage - GetPdf({serialNumber}, {exportTime})");

            try
            {
                if (IsPdfAvailable(serialNumber, exportTime))
                {
                    // The file name holds the time only to the second, so export times that differ
                    // only in milliseconds resolve to the same PDF.
                    string UploadFileName = $"{serialNumber}_Backup_{exportTime:yyyy-MM-dd_HH-mm-ss}.pdf";

                    using (var stream = new FileStream(Path.Combine(_pdfPath, UploadFileName), FileMode.Open, FileAccess.Read))
                    {
                        stream.CopyTo(destinationStream);
                        stream.Flush();
                        stream.Close();
                        // Rewinding lets the caller read the PDF from the start without
                        // repositioning the stream first.
                        destinationStream.Seek(0, SeekOrigin.Begin);
                        boSuccess = true;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Fatal(ex, $"DataSystemWebConnector - ParameterBackupStorage - GetPdf({serialNumber}, {exportTime})");
            }

            return boSuccess;
        }

        /// <summary>
        /// Writes a PDF only when none exists yet, so an existing non-empty file is never
        /// overwritten and the call returns false instead.
        /// </summary>
        public bool AddPdf(long serialNumber, DateTime exportTime, Stream content)
        {
            bool boSuccess = false;

            _logger.Info($"DataSystemWebConnector - ParameterBackupStorage - AddPdf({serialNumber}, {exportTime}, content)");

            // The checks run outside the try block, and reading content.Length needs a stream that
            // reports its length; a null or empty stream, a serial number of 0 or less, or
            // DateTime.MinValue all return false.
            if (!IsPdfAvailable(serialNumber, exportTime) && serialNumber > 0 && exportTime > DateTime.MinValue && content?.Length > 0)
            {
                try
                {
                    string UploadFileName = $"{serialNumber}_Backup_{exportTime:yyyy-MM-dd_HH-mm-ss}.pdf";

                    if (!Directory.Exists(_pdfPath))
                    {
                        Directory.CreateDirectory(_pdfPath);
                    }

                    // FileMode.Create truncates a leftover zero-length file, which IsPdfAvailable
                    // treats as absent.
                    using (var stream = new FileStream(Path.Combine(_pdfPath, UploadFileName), FileMode.Create, FileAccess.Write))
                    {
                        // Rewinding first copies the whole content even if the caller has already
                        // read or written part of it.
                        content.Seek(0, SeekOrigin.Begin);
                        content.CopyTo(stream);
                        stream.Flush();
                        stream.Close();
                        boSuccess = true;
                    }
                }
                catch (Exception ex)
                {
                    boSuccess = false;
                    _logger.Fatal(ex, $"DataSystemWebConnector - ParameterBackupStorage - AddPdf({serialNumber}, {exportTime}, content)");
                }
            }

            return boSuccess;
        }

        /// <summary>
        /// Deletes only a non-empty PDF; a zero-length file is left in place and the call returns
        /// false.
        /// </summary>
        public bool DeletePdf(long serialNumber, DateTime exportTime)
        {
            bool boSuccess = false;

            _logger.Info($"DataSystemWebConnector - ParameterBackupStorage - DeletePdf({serialNumber}, {exportTime})");

            if (IsPdfAvailable(serialNumber, exportTime))
            {
                string UploadFileName = $"{serialNumber}_Backup_{exportTime:yyyy-MM-dd_HH-mm-ss}.pdf";

                try
                {
                    File.Delete(Path.Combine(_pdfPath, UploadFileName));
                    boSuccess = true;
                }
                catch (Exception ex)
                {
                    _logger.Fatal(ex, $"DataSystemWebConnector - ParameterBackupStorage - DeletePdf({serialNumber}, {exportTime})");
                }
            }

            return boSuccess;
        }

        /// <summary>
        /// Upgrades an existing database one version step at a time. Each block advances dbVersion,
        /// so a file at version 3 runs the 3→4, 4→5 and 5→6 blocks in order within one call. Before
        /// any change it copies the database to a ".bak" file, and the later steps read their
        /// source rows from that copy.
        /// </summary>
        private bool UpdateTables()
        {
            bool boSuccess = true;

            int dbVersion = 0;
            string backupName = Path.Combine(_dbPath, DbFileName + ".bak");

            // An empty info table leaves dbVersion at 0, which matches no migration block.
            var dbInfo = _dbConnection.Table<DbDataSetDbInfo>();
            if (dbInfo?.Count() > 0)
            {
                dbVersion = dbInfo.First().DbVersion;
            }

            // An old copy is removed so that the File.Exists check below reflects the backup made
            // in this run.
            if (File.Exists(backupName))
            {
                File.Delete(backupName);
            }
            // Uses sqlite-net's Backup to copy the "main" database to backupName while the
            // connection stays open.
            _dbConnection.Backup(backupName, "main");

            // Without the copy, the later blocks have no source to rebuild the table from, so they
            // are skipped because boSuccess is false.
            if (!File.Exists(backupName))
            {
                boSuccess = false;
            }

            // Version 1 is upgraded in place with ALTER TABLE inside a transaction; the later
            // versions rebuild the table instead.
            if (dbVersion == 1)
            {
                _dbConnection.BeginTransaction();

                // The old numeric serial lived in a text column: it is renamed to
                // SerialNumberAscii, a new integer SerialNumber column is added, and the text
                // value is copied into it.
                var command = new SQLiteCommand(_dbConnection) { CommandText = "ALTER TABLE DbDataSetBackup RENAME COLUMN Tag TO DeviceTag" };
                int result = command.ExecuteNonQuery();
                // Each statement runs only if the previous one reported a non-negative result;
                // ExecuteNonQuery reports errors by throwing rather than by returning a negative
                // value.
                if (result >= 0)
                {
                    command.CommandText = "ALTER TABLE DbDataSetBackup RENAME SerialNumber TO SerialNumberAscii";
                    result = command.ExecuteNonQuery();
                }
                if (result >= 0)
                {
                    command.CommandText = "ALTER TABLE DbDataSetBackup ADD COLUMN SerialNumber integer";
                    result = command.ExecuteNonQuery();
                }
                if (result >= 0)
                {
                    command.CommandText = "UPDATE DbDataSetBackup Set SerialNumber = SerialNumberAscii";
                    result = command.ExecuteNonQuery();
                }
                if (result >= 0)
                {
                    // Update matches on the primary key, so DbInfoId 1 rewrites the single info
                    // row created when the database was first made.
                    var info = new DbDataSetDbInfo() { DbInfoId = 1, DbVersion = 2 };
                    _dbConnection.Update(info);
                    _dbConnection.Commit();
                    dbVersion = 2;
                }
                if (result < 0)
                    boSuccess = false;
            }

            // The table is dropped and recreated from the current DbDataSetBackup class, then
            // refilled from the ".bak" copy so that columns missing from older layouts are
            // created.
            if (boSuccess && dbVersion == 2)
            {
                //Nullable Felder wurden hinzugefügt
                var backup = new SQLiteConnection(backupName, true);
                _dbConnection.DropTable<DbDataSetBackup>();
                _dbConnection.CreateTable<DbDataSetBackup>();
                var query = new SQLiteCommand(backup);
                // Only the listed columns are read; properties for columns not selected keep their
                // default values in the mapped rows.
                query.CommandText = "SELECT BackupState, SerialNumber, SerialNumberAscii, DeviceTag, ExportTime, DtmId, DeviceType, BackupData FROM DbDataSetBackup";
                var queried = query.ExecuteDeferredQuery<DbDataSetBackup>();

                foreach (var entry in queried)
                {
                    var info = new Backup()
                    {
                        Info = new ExtendedBackupInfo()
                        {
                            DeviceTag = entry.DeviceTag,
                            DeviceType = entry.DeviceType,
                            DtmId = entry.DtmId,
                            ExportTime = entry.ExportTime,
                            SerialNumber = entry.SerialNumber,
                            SerialNumberAscii = entry.SerialNumberAscii
                        },
                        Xml = entry.BackupData,
                        BackupState = entry.BackupState
                    };
                    // Rows are re-added through AddBackup, which applies the duplicate check and
                    // the CreationUser default; the first row that fails to insert ends the copy
                    // loop.
                    if (!AddBackup(info))
                        break;
                }
                if (boSuccess)
                {
                    var info = new DbDataSetDbInfo() { DbInfoId = 1, DbVersion = 3 };
                    _dbConnection.Update(info);
                    _dbConnection.Commit();
                    dbVersion = 3;
                }
            }

            // Same rebuild for version 3 to 4, using the same column list as the previous step.
            if (boSuccess && dbVersion == 3)
            {
                //Nullable Felder wurden hinzugefügt
                var backup = new SQLiteConnection(backupName, true);
                _dbConnection.DropTable<DbDataSetBackup>();
                _dbConnection.CreateTable<DbDataSetBackup>();
                var query = new SQLiteCommand(backup);
                query.CommandText = "SELECT BackupState, SerialNumber, SerialNumberAscii, DeviceTag, ExportTime, DtmId, DeviceType, BackupData FROM DbDataSetBackup";
                var queried = query.ExecuteDeferredQuery<DbDataSetBackup>();

                foreach (var entry in queried)
                {
                    var info = new Backup()
                    {
                        Info = new ExtendedBackupInfo()
                        {
                            DeviceTag = entry.DeviceTag,
                            DeviceType = entry.DeviceType,
                            DtmId = entry.DtmId,
                            ExportTime = entry.ExportTime,
                            SerialNumber = entry.SerialNumber,
                            SerialNumberAscii = entry.SerialNumberAscii
                        },
                        Xml = entry.BackupData,
                        BackupState = entry.BackupState
                    };
                    if (!AddBackup(info))
                        break;
                }
                if (boSuccess)
                {
                    var info = new DbDataSetDbInfo() { DbInfoId = 1, DbVersion = 4 };
                    _dbConnection.Update(info);
                    _dbConnection.Commit();
                    dbVersion = 4;
                }
            }

            // The rebuild for version 4 to 5 sets the Id column to -1 on every copied row.
            if (boSuccess && dbVersion == 4)
            {
                //Id Feld wurde hinzugefügt
                var backup = new SQLiteConnection(backupName, true);
                _dbConnection.DropTable<DbDataSetBackup>();
                _dbConnection.CreateTable<DbDataSetBackup>();
                var query = new SQLiteCommand(backup);
                query.CommandText = "SELECT BackupState, SerialNumber, SerialNumberAscii, DeviceTag, ExportTime, DtmId, DeviceType, BackupData FROM DbDataSetBackup";
                var queried = query.ExecuteDeferredQuery<DbDataSetBackup>();

                foreach (var entry in queried)
                {
                    var info = new Backup()
                    {
                        Info = new ExtendedBackupInfo()
                        {
                            DeviceTag = entry.DeviceTag,
                            DeviceType = entry.DeviceType,
                            DtmId = entry.DtmId,
                            ExportTime = entry.ExportTime,
                            SerialNumber = entry.SerialNumber,
                            SerialNumberAscii = entry.SerialNumberAscii,
                            BackupId = -1
                        },
                        Xml = entry.BackupData,
                        BackupState = entry.BackupState
                    };
                    if (!AddBackup(info))
                        break;
                }
                if (boSuccess)
                {
                    var info = new DbDataSetDbInfo() { DbInfoId = 1, DbVersion = 5 };
                    _dbConnection.Update(info);
                    _dbConnection.Commit();
                    dbVersion = 5;
                }
            }

            // The final step also reads Description from the copy and writes CreationUser as empty
            // before stamping version 6.
            if (boSuccess && dbVersion == 5)
            {
                //Description Feld wurde hinzugefügt
                var backup = new SQLiteConnection(backupName, true);
                _dbConnection.DropTable<DbDataSetBackup>();
                _dbConnection.CreateTable<DbDataSetBackup>();
                var query = new SQLiteCommand(backup);
                query.CommandText = "SELECT BackupState, SerialNumber, SerialNumberAscii, DeviceTag, ExportTime, DtmId, DeviceType, Description, BackupData FROM DbDataSetBackup";
                var queried = query.ExecuteDeferredQuery<DbDataSetBackup>();

                foreach (var entry in queried)
                {
                    var info = new Backup()
                    {
                        Info = new ExtendedBackupInfo()
                        {
                            DeviceTag = entry.DeviceTag,
                            DeviceType = entry.DeviceType,
                            DtmId = entry.DtmId,
                            ExportTime = entry.ExportTime,
                            CreationUser = string.Empty,
                            SerialNumber = entry.SerialNumber,
                            SerialNumberAscii = entry.SerialNumberAscii,
                            Description = entry.Description,
                            BackupId = -1
                        },
                        Xml = entry.BackupData,
                        BackupState = entry.BackupState
                    };
                    if (!AddBackup(info))
                        break;
                }
                if (boSuccess)
                {
                    var info = new DbDataSetDbInfo() { DbInfoId = 1, DbVersion = 6 };
                    _dbConnection.Update(info);
                    _dbConnection.Commit();
                    dbVersion = 6;
                }
            }

            return boSuccess;
        }

        /// <summary>
        /// A PDF counts as present only if the folder exists and the file exists with a length
        /// above zero.
        /// </summary>
        private bool IsPdfAvailable(long serialNumber, DateTime exportTime)
        {
            bool boSuccess = false;

            _logger.Info($"DataSystemWebConnector - ParameterBackupStorage - IsPdfAvailable({serialNumber}, {exportTime}, content)");

            if (Directory.Exists(_pdfPath))
            {
                // The same name pattern appears in GetPdf, AddPdf and DeletePdf, so all four
                // methods must build it identically to find the same file.
                string UploadFileName = $"{serialNumber}_Backup_{exportTime:yyyy-MM-dd_HH-mm-ss}.pdf";

                var fi = new FileInfo(Path.Combine(_pdfPath, UploadFileName));

                if (fi.Exists && fi.Length > 0)
                {
                    boSuccess = true;
                }
            }

            return boSuccess;
        }
    }
}
