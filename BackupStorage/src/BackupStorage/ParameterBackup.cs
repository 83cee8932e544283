/*
 * Manages parameter backups for devices, combining a local store with an optional remote backup
 * service. Every public query reads the local store first. When the cloud-access policy is on, it
 * also asks the server, merges the two results and records in local storage which entries exist in
 * both places. Writes work the same way: a backup is stored locally and then pushed to the server,
 * and its state goes from LocalAvailable to Synchronised. A throttled sync pass pushes backups
 * that are still local only and fills in missing server ids.
 */
using BackupStorage.Dtos;
using BackupStorage.Enums;
using Framework.Common.Logging.Contract;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Zalvaren.App.Core.Constants;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;

namespace BackupStorage
{
    /// <summary>
    /// Holds no cached backup data between calls; every operation reads or writes through the local
    /// storage object or a fresh server client.
    /// </summary>
    public class ParameterBackup
    {
        #region Private Fields

        /// <summary>
        /// Passed unchanged to every BackupClient this class creates, so all server calls share the
        /// same connection settings.
        /// </summary>
        private readonly Configuration _config;
        private readonly ILogger _logger;
        private readonly IAppConfiguration _appConfiguration;
        private readonly IKeyValueStore _keyValueStore;
        private readonly ParameterBackupStorage _parameterBackupStorage;

        /// <summary>
        /// Set once in the constructor and never changed afterwards, so a change in policy takes
        /// effect only for a new instance.
        /// </summary>
        private readonly bool _dataSystemCloudAccessAllowed = false;

        #endregion

        #region Constructors

        /// <summary>
        /// Resolves the logger, app configuration and key-value store from the IoC container, so
        /// those registrations must exist before construction. The config argument must be non-null
        /// and must carry a Policies collection.
        /// </summary>
        public ParameterBackup(Configuration config)
        {
            _config = config;
            _logger = Ioc.Current.GetInstance<ILoggerFactory>().GetLogger<ParameterBackup>();
            _appConfiguration = Ioc.Current.GetInstance<IAppConfiguration>();
            _keyValueStore = Ioc.Current.GetInstance<IKeyValueStore>();
            _parameterBackupStorage = new ParameterBackupStorage();
            // Every server round trip in this class is gated on this flag.
            _dataSystemCloudAccessAllowed = config.Policies.Contains(WebPolicy.DataSystemCloudAccessAllowed);

            _logger.Info("DataSystemWebConnector - ParameterBackup - konstruktor");
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns only what the local store holds and never contacts the server; BackupState.None
        /// is passed as the state argument to the storage query.
        /// </summary>
        public List<ExtendedBackupInfo> GetLocalBackupList()
        {
            return _parameterBackupStorage.GetAllBackupInfos(BackupState.None);
        }

        /// <summary>
        /// Merges the local and server lists for one device. Example: local [A, B] and server [B,
        /// C] give B marked Synchronised both in storage and in the returned object, and C appended
        /// as AtServerAvailable, so the result is [A, B, C].
        /// </summary>
        public async Task<List<ExtendedBackupInfo>> GetBackupList(long serialNumber)
        {
            var backupList = _parameterBackupStorage.GetDeviceBackupInfos(serialNumber, BackupState.None);

            // Without the policy, the local list is returned unchanged.
            if (_dataSystemCloudAccessAllowed)
            {
                var serverList = await GetBackupListFromServer(serialNumber);

                // The null-conditional check covers a server helper that returns null after a
                // failed transfer; such a result adds nothing to the list.
                if (serverList?.Count > 0)
                {
                    for (int i = 0; i < serverList.Count; i++)
                    {
                        var isSyncronisedBackup = false;

                        for (int j = 0; j < backupList.Count; j++)
                        {
                            // Matching relies on ExtendedBackupInfo.Equals. The inner loop also
                            // scans server entries already appended in earlier rounds, so a
                            // duplicate server entry matches the first copy and is not added a
                            // second time.
                            if (backupList[j].Equals(serverList[i]))
                            {
                                _parameterBackupStorage.SetBackupState(backupList[j], BackupState.Synchronised);
                                backupList[j].BackupState = BackupState.Synchronised;

                                isSyncronisedBackup = true;
                                break;
                            }                            
                        }

                        // A server entry with no local match is only added to the returned list;
                        // it is not written to local storage here.
                        if (!isSyncronisedBackup)
                        {
                            serverList[i].BackupState = BackupState.AtServerAvailable;
                            backupList.Add(serverList[i]);
                        }
                    }
                }
            }
            return backupList;
        }

        /// <summary>
        /// Searches compatible backups locally and, if allowed, on the server. searchText must be
        /// non-null, because its Length is read before anything else.
        /// </summary>
        public async Task<List<ExtendedBackupInfo>> GetCompatibleBackupList(int dtmId, string deviceType, string searchText)
        {
            List<ExtendedBackupInfo> backupList = new List<ExtendedBackupInfo>();

            // A search text shorter than three characters returns an empty list without querying
            // either source. For example, "ab" only logs a warning.
            if (searchText.Length >= 3)
            {
                backupList = _parameterBackupStorage.GetCompatibleBackupInfos(dtmId, deviceType, searchText);

                if (_dataSystemCloudAccessAllowed)
                {
                    var serverList = await GetCompatibleBackupListFromServer(dtmId, deviceType, searchText);

                    if (serverList?.Count > 0)
                    {
                        for (int i = 0; i < serverList.Count; i++)
                        {
                            // The local list is searched afresh for each server item, so server
                            // items appended in earlier rounds also take part in matching.
                            ExtendedBackupInfo syncronisedBackup = backupList.FirstOrDefault(localItem => localItem.Equals(serverList[i]));

                            if (syncronisedBackup == null)
                            {
                                // nur auf dem Server vorhandene BackupInfos werden übernommen; bereits auf dem Device vorhandene werden im obigen Schritt per _parameterBackupStorage.GetCompatibleBackupInfos bereitgestellt
                                serverList[i].BackupState = BackupState.AtServerAvailable;
                                backupList.Add(serverList[i]);
                            }
                            else
                            {
                                // Persists the Synchronised state and mirrors it on the object
                                // being returned, so the caller sees the same state as storage.
                                _parameterBackupStorage.SetBackupState(syncronisedBackup, BackupState.Synchronised);

                                syncronisedBackup.BackupState = BackupState.Synchronised;
                            }
                        }
                    }
                }
                else
                {
                    _logger.Info("no vds Policy available");
                }

            }
            else
            {
                _logger.Warn($"DataSystemWebConnector - ParameterBackup - GetCompatibleBackupList({dtmId}, {deviceType}, {searchText}) - searchText to short (>=3)");
            }
            return backupList;
        }

        /// <summary>
        /// Removes only the local copy; any server copy is left as it is.
        /// </summary>
        public bool DeleteLocalBackup(long serialNumber, DateTime exportTime)
        {
            return _parameterBackupStorage.DeleteBackup(serialNumber, exportTime);
        }

        /// <summary>
        /// Returns the local backup if present; otherwise, when cloud access is allowed, downloads
        /// it and caches it locally.
        /// </summary>
        public async Task<Backup> GetBackupAsync(long serialNumber, DateTime exportTime)
        {
            _logger.Info($"DataSystemWebConnector - ParameterBackup - GetBackup({serialNumber}, {exportTime})");

            Backup backup = _parameterBackupStorage.GetBackup(serialNumber, exportTime);

            // A local result whose Info has serial number 0 is treated as not found; only then,
            // and only with the policy set, is the server queried.
            if ((backup.Info.SerialNumber == 0) && _dataSystemCloudAccessAllowed)
            {
                backup = await GetBackupFromServer(serialNumber, exportTime);
                if (backup != null)
                {
                    backup.Info.BackupState = BackupState.AtServerAvailable;

                    // The Synchronised state is recorded only if the local insert succeeds. If it
                    // fails, the downloaded backup is still returned, keeping its
                    // AtServerAvailable state.
                    if (_parameterBackupStorage.AddBackup(backup))
                    {
                        _parameterBackupStorage.SetBackupState(backup.Info, BackupState.Synchronised);
                    }
                }
                else
                {
                    _logger.Error($"Error: DataSystemWebConnector - ParameterBackup - GetBackup({serialNumber}, {exportTime}) - backup not available");
                }
            }
            return backup;
        }

        /// <summary>
        /// Validates the backup, stores it locally unless it is already known, then pushes it to
        /// the server when both the policy and the SynchroniseDeviceData setting allow it.
        /// </summary>
        public async Task<InsertState> AddBackup(Backup backup)
        {
            _logger.Info($"DataSystemWebConnector - ParameterBackup - CreateBackup({backup})");

            InsertState insertState;

            // Invalid data (see IsDataSetValid) returns InvalidData without touching storage or
            // the server.
            if (IsDataSetValid(backup))
            {
                BackupState backupState = _parameterBackupStorage.GetBackupState(backup.Info);

                // An already synchronised backup counts as success and is neither stored again nor
                // re-sent.
                if (backupState == BackupState.Synchronised)
                {
                    insertState = InsertState.Success;
                }
                else
                {
                    // A backup that is already local only is reported as success without inserting
                    // it again, but it still goes through the server push below.
                    if (backupState == BackupState.LocalAvailable)
                    {
                        insertState = InsertState.Success;    // already added
                    }
                    else if (_parameterBackupStorage.AddBackup(backup))
                    {
                        _parameterBackupStorage.SetBackupState(backup.Info, BackupState.LocalAvailable);

                        insertState = InsertState.Success;
                    }
                    else
                    {
                        insertState = InsertState.FailedOnInsert;
                    }

                    // When the push runs, its result replaces the local insert result, so the
                    // returned state reflects the server outcome.
                    if (_dataSystemCloudAccessAllowed && _appConfiguration.SynchroniseDeviceData)
                    {
                        insertState = await SendBackupToServer(backup.Info);

                        if (insertState == InsertState.Success)
                        {
                            _parameterBackupStorage.SetBackupState(backup.Info, BackupState.Synchronised);
                        }
                    }
                }
            }
            else
            {
                insertState = InsertState.InvalidData;
            }
            _logger.Debug($"DataSystemWebConnector - ParameterBackup - CreateBackup(): insertState={insertState}");
            return insertState;
        }

        /// <summary>
        /// Writes the PDF into destinationStream, from the local store if possible, otherwise from
        /// the server when cloud access is allowed.
        /// </summary>
        public async Task<bool> GetBackupAsPdf(long serialNumber, DateTime exportTime, string windowsTimeZoneInfoId, string cultureName, Stream destinationStream)
        {
            _logger.Info($"DataSystemWebConnector - ParameterBackup - GetBackupAsPdf({serialNumber}, {exportTime}, {windowsTimeZoneInfoId}, stream...)");

            bool state = _parameterBackupStorage.GetPdf(serialNumber, exportTime, destinationStream);

            if (_dataSystemCloudAccessAllowed)
            {
                if (!state)
                {
                    // Reached only when the local lookup failed; the server writes its PDF
                    // directly into the caller's stream.
                    state = await GetBackupAsPdfFromServer(serialNumber, exportTime, windowsTimeZoneInfoId, cultureName, destinationStream);

                    if (state)
                    {
                        // The downloaded PDF is cached locally from the same stream, and the
                        // return value becomes the caching result. A successful download followed
                        // by a failed cache therefore reports false.
                        state = _parameterBackupStorage.AddPdf(serialNumber, exportTime, destinationStream);
                    }
                }
            }
            return state;
        }

        public bool DeleteLocalPdf(long serialNumber, DateTime exportTime)
        {
            _logger.Info($"DataSystemWebConnector - ParameterBackup - DeleteLocalPdf({serialNumber}, {exportTime})");

            return _parameterBackupStorage.DeletePdf(serialNumber, exportTime);
        }

        /// <summary>
        /// Runs a throttled sync in two phases: push every LocalAvailable backup, then resolve
        /// server ids either for one backup (when serialNumber &gt; 0 and exportTime are given) or
        /// for all synchronised backups that lack one. The default serialNumber of -1 selects the
        /// second path.
        /// </summary>
        public async Task<InsertState> SyncLocalBackupsToServerAsync(long serialNumber = -1, DateTime? exportTime = null)
        {
            var shouldSynchronise = _dataSystemCloudAccessAllowed && _appConfiguration.SynchroniseDeviceData;

            _logger.Info($"DataSystemWebConnector - ParameterBackup - SyncLocalBackupsToServer(): serialNumber={serialNumber}, exportTime={exportTime}, shouldSynchronise={shouldSynchronise}");

            InsertState syncState;

            if (shouldSynchronise)
            {
                // wenn seit der letzten Synchronisation weniger wie 5 Minuten vergangen sind, findet hier keine erneute Synchronisation statt
                DateTime? latestMyZalvarenSynchronisationDate = _keyValueStore.Load<DateTime?>(NormeBexConstants.User.LatestMyZalvarenSynchronisationDate);
                // The throttle needs strictly more than five minutes. With a last sync at 10:00, a
                // call at 10:04 or exactly 10:05 is skipped and returns None, while a call at
                // 10:06 proceeds. A missing stored date always allows a sync.
                shouldSynchronise = !latestMyZalvarenSynchronisationDate.HasValue || (DateTime.Now.Subtract(latestMyZalvarenSynchronisationDate.Value).TotalMinutes > 5);

                if (shouldSynchronise)
                {
                    // alle lokal vorhandene und noch nicht nicht synchronisierte Backups zum Server schicken
                    List<ExtendedBackupInfo> backupInfos = _parameterBackupStorage.GetAllBackupInfos(BackupState.LocalAvailable);
                    // A failure in this push loop is logged and sets FailedOnInsert. The later
                    // steps assign syncState again on every path, so the returned value comes from
                    // the id-resolution phase.
                    _logger.Info($"DataSystemWebConnector - ParameterBackup - SyncLocalBackupsToServer(): Local backups count: {backupInfos.Count}");

                    // Each backup is sent one after another and awaited, and a failed send does
                    // not stop the loop.
                    if (backupInfos.Count > 0)
                    {
                        foreach (ExtendedBackupInfo backupInfo in backupInfos)
                        {
                            _logger.Info($"Sending backup {backupInfo.SerialNumber}/{backupInfo.ExportTime} to server...");

                            InsertState deviceTransferState = await SendBackupToServer(backupInfo);

                            if (deviceTransferState == InsertState.Success)
                            {
                                _parameterBackupStorage.SetBackupState(backupInfo, BackupState.Synchronised);
                                _logger.Info($"Done sending backup {backupInfo.SerialNumber}/{backupInfo.ExportTime}");
                            }
                            else
                            {
                                syncState = InsertState.FailedOnInsert;
                                _logger.Error($"Error sending backup {backupInfo.SerialNumber}/{backupInfo.ExportTime}: {deviceTransferState}");
                            }
                        }
                    }

                    // Both conditions are required. A serial number of 0 or below, or a missing
                    // export time, falls through to the sweep over all synchronised backups.
                    if ((serialNumber > 0) && exportTime.HasValue)
                    {
                        Backup backup = _parameterBackupStorage.GetBackup(serialNumber, (DateTime)exportTime);

                        // A missing local backup is reported as FailedOnInsert, even though
                        // nothing was inserted.
                        if (backup == null)
                        {
                            _logger.Error($"DataSystemWebConnector - ParameterBackup - SyncLocalBackupsToServer(): Error: Local backup {serialNumber}/{exportTime} is not available");
                            syncState = InsertState.FailedOnInsert;
                        }
                        else if (backup.Info.BackupId >= 0)
                        {
                            syncState = InsertState.Success;
                            _logger.Info($"DataSystemWebConnector - ParameterBackup - SyncLocalBackupsToServer(): Backup {serialNumber}/{exportTime} has id {backup.Info.BackupId}");
                        }
                        else
                        {
                            // A negative BackupId marks a backup with no server id yet, so the id
                            // is fetched from the server and written back locally.
                            Backup backupFromServer = await GetBackupFromServer(serialNumber, (DateTime)exportTime);

                            if ((backupFromServer == null) || (backupFromServer.Info == null))
                            {
                                _logger.Error($"DataSystemWebConnector - ParameterBackup - SyncLocalBackupsToServerAsync: Error: Backup {serialNumber}/{exportTime} not found on server");

                                syncState = InsertState.FailedOnInsert;
                            }
                            else
                            {
                                _logger.Info($"DataSystemWebConnector - ParameterBackup - SyncLocalBackupsToServerAsync: Backup {serialNumber}/{exportTime} has now id {backupFromServer.Info.BackupId}");

                                // ist jetzt auf dem Server vorhanden: Id in der lokalen Datenbank aktualisieren
                                _parameterBackupStorage.SetBackupId(backup.Info, backupFromServer.Info.BackupId);

                                syncState = InsertState.Success;
                            }
                        }
                    }
                    else
                    {
                        _logger.Info("DataSystemWebConnector - ParameterBackup - SyncLocalBackupsToServer(): looking for unsynchronized local backups");

                        // nach synchronisierten Backups suchen, die noch keine Server-Ids haben...
                        backupInfos = _parameterBackupStorage.GetAllBackupInfos(BackupState.Synchronised).Where(b => b.BackupId < 0).ToList();

                        // With no backups lacking an id, the sweep reports success immediately.
                        if (backupInfos.Count == 0)
                        {
                            syncState = InsertState.Success;
                        }
                        else
                        {
                            syncState = InsertState.Success;

                            foreach (ExtendedBackupInfo backupInfo in backupInfos)
                            {
                                Backup backupFromServer = await GetBackupFromServer(backupInfo.SerialNumber, backupInfo.ExportTime);

                                if ((backupFromServer == null) || (backupFromServer.Info == null))
                                {
                                    _logger.Error($"Error: DataSystemWebConnector - ParameterBackup - SyncLocalBackupsToServerAsync({backupInfo.SerialNumber}, {backupInfo.ExportTime}) - Backup not found on server");
                                    syncState = InsertState.FailedOnInsert;
                                }
                                else
                                {
                                    // ist jetzt auf dem Server vorhanden: Id in der lokalen Datenbank aktualisieren
                                    _parameterBackupStorage.SetBackupId(backupInfo, backupFromServer.Info.BackupId);
                                }
                            }
                        }
                    }

                    // The timestamp is saved after every run that passed the throttle, even one
                    // with failures. A failed run therefore also blocks retries for the next five
                    // minutes.
                    _keyValueStore.Save(NormeBexConstants.User.LatestMyZalvarenSynchronisationDate, DateTime.Now);
                }
                else
                {
                    _logger.Info("DataSystemWebConnector - ParameterBackup - SyncLocalBackupsToServer(): no sync because less than 5 minutes elapsed since last sync");
                    syncState = InsertState.None;
                }
            }
            else
            {
                _logger.Info($"DataSystemWebConnector - ParameterBackup - SyncLocalBackupsToServer(): no sync because of settings (DataSystemCloudAccessAllowed: {_dataSystemCloudAccessAllowed}, AppConfiguration.SynchroniseDeviceData: {_appConfiguration.SynchroniseDeviceData})");
                syncState = InsertState.None;
            }
            return syncState;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// A backup is valid only with a positive serial number, non-empty Xml and an export time
        /// later than DateTime.MinValue. For example, serial 0 or an empty Xml string fails, and
        /// AddBackup then returns InvalidData.
        /// </summary>
        private bool IsDataSetValid(Backup backup)
        {
            bool state = false;

            _logger.Info($"DataSystemWebConnector - ParameterBackup - IsDataSetValid(parameterBackupData:{backup})");

            if ((backup.Info.SerialNumber > 0) &&
                (!string.IsNullOrEmpty(backup.Xml)) &&
                (backup.Info.ExportTime > DateTime.MinValue))
            {
                state = true;
            }
            else
            {
                _logger.Warn($"DataSystemWebConnector - ParameterBackup - IsDataSetValid: Kein gültiger Datensatz");
            }
            return state;
        }

        /// <summary>
        /// Sends a backup to the server and maps the outcome to an InsertState.
        /// </summary>
        private async Task<InsertState> SendBackupToServer(ExtendedBackupInfo backupInfo)
        {
            BackupClient client = new BackupClient(_config);

            _logger.Info($"DataSystemWebConnector - ParameterBackup - SendBackupToServer(parameterBackupData:{backupInfo})");

            // Reloads the full backup from local storage by serial number and export time. The
            // backup must therefore be stored locally before it can be sent.
            Backup backup = _parameterBackupStorage.GetBackup(backupInfo.SerialNumber, backupInfo.ExportTime);

            (InsertState serverState, TransferState transferState) = await client.AddBackupAsync(backup, false).ConfigureAwait(false);

            // Any transfer state other than Ok is turned into FailedOnInsert, whatever state the
            // server reported.
            return (transferState == TransferState.Ok) ? serverState : InsertState.FailedOnInsert;
        }

        /// <summary>
        /// Fetches one device's backup list from the server. A failed transfer is only logged, and
        /// the list from the client is returned as is, so callers must allow for null or empty
        /// results.
        /// </summary>
        private async Task<List<ExtendedBackupInfo>> GetBackupListFromServer(long serialNumber)
        {
            BackupClient client = new BackupClient(_config);

            _logger.Info($"DataSystemWebConnector - ParameterBackup - GetBackupListFromServer({serialNumber})");

            (List<ExtendedBackupInfo> backupInfos, TransferState transferState) = await client.GetBackupListAsync(serialNumber, false).ConfigureAwait(false);

            if (transferState != TransferState.Ok)
                _logger.Warn($"DataSystemWebConnector - ParameterBackup - GetBackupListFromServer({serialNumber} - Transferstate: {transferState})");

            // The caller uses a null-conditional count check on this value before merging.
            return backupInfos;
        }

        private async Task<List<ExtendedBackupInfo>> GetCompatibleBackupListFromServer(int dtmId, string deviceType, string searchText)
        {
            BackupClient client = new BackupClient(_config);

            _logger.Info($"DataSystemWebConnector - ParameterBackup - GetCompatibleBackupListFromServer({dtmId}, {deviceType}, {searchText}");

            (List<ExtendedBackupInfo> backupInfos, TransferState transferState) = await client.GetCompatibleBackupListAsync(dtmId, deviceType, searchText, false).ConfigureAwait(false);

            if (transferState != TransferState.Ok)
                _logger.Warn($"DataSystemWebConnector - ParameterBackup - GetCompatibleBackupListFromServer({dtmId}, {deviceType}, {searchText}) - Transferstate:{transferState}");

            return backupInfos;
        }

        /// <summary>
        /// Downloads one full backup. As with the other helpers, a non-Ok transfer is only logged,
        /// and callers check for a null backup or a null Info.
        /// </summary>
        private async Task<Backup> GetBackupFromServer(long serialNumber, DateTime exportTime)
        {
            BackupClient client = new BackupClient(_config);

            _logger.Info($"DataSystemWebConnector - ParameterBackup - GetBackupFromServer({serialNumber}, {exportTime})");

            (Backup backup, TransferState transferState) = await client.GetBackupAsync(serialNumber, exportTime, false).ConfigureAwait(false);

            if (transferState != TransferState.Ok)
                _logger.Warn($"DataSystemWebConnector - ParameterBackup - GetBackupFromServer({serialNumber}, {exportTime}) - Transferstate:{transferState}");

            return backup;
        }

        /// <summary>
        /// Streams the server-rendered PDF into destinationStream. The time zone id and culture
        /// name are passed to the client, and the boolean from the client is returned directly.
        /// </summary>
        private async Task<bool> GetBackupAsPdfFromServer(long serialNumber, DateTime exportTime, string windowsTimeZoneInfoId, string cultureName, Stream destinationStream)
        {
            BackupClient client = new BackupClient(_config);

            _logger.Info($"DataSystemWebConnector - ParameterBackup - GetBackupAsPdfFromServer({serialNumber}, {exportTime})");

            return await client.GetBackupAsPdfAsync(serialNumber, exportTime, windowsTimeZoneInfoId, cultureName, destinationStream, false).ConfigureAwait(false);
        }

        #endregion
    }
}
