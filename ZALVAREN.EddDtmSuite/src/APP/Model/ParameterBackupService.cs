/*
 * Wraps a BackupServer for the app: backup records come back as BackupItem lists, and data, PDF,
 * insert, delete and sync calls are passed through. The constructor resolves the account store and
 * permission managers from Ioc, subscribes to account changes, and then blocks until the first
 * policy load has run. The server's policy list therefore follows the current account's backup
 * read permission from construction onward. In simulation mode nothing reaches the user: lists
 * come back empty, data and PDF are null, insert reports success, delete returns false and sync
 * does nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BackupStorage;
using BackupStorage.Dtos;
using BackupStorage.Enums;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;
using ZALVAREN.EddDtmSuite.APP.Model.Interfaces;

namespace ZALVAREN.EddDtmSuite.APP.Model {
    public class ParameterBackupService : Interfaces.IParameterBackupService
    {
        /// <summary>
        /// Resolved once in the constructor and never replaced; the permission manager is only read
        /// by the policy load.
        /// </summary>
        private readonly IAccountStoreManager _accountStoreManager;
        private readonly IAccountPermissionManager _accountPermissionManager;
        private readonly BackupServer _backupServer;

        public ParameterBackupService() {
            // Taken from the Ioc container with no null check, so a missing registration fails on
            // first use here.
            _accountStoreManager = Ioc.Current.GetInstance<IAccountStoreManager>();
            _accountPermissionManager = Ioc.Current.GetInstance<IAccountPermissionManager>();
            // Made before the account handler below, which may run at once on another thread.
            _backupServer = new BackupServer();

            // Each account change reloads the policy list, so read access to backups tracks
            // whoever is logged in now.
            _accountStoreManager.AccountChanged += async () => await LoadDataSystemConfigurationAsync();

            // The load runs on the thread pool and the constructor waits on it, so the object is
            // configured before it is returned; a failure surfaces here as an AggregateException
            // from Wait.
            Task.Run(async () => await LoadDataSystemConfigurationAsync()).Wait();
        }

        /// <summary>
        /// returns all backups of one sensor (no xml-data)
        /// </summary>
        /// <param name="serialnumber">sensors serial nuber</param>
        /// <returns></returns>
        public async Task<List<BackupItem>> GetBackupListAsync(long serialnumber) {
            // The server is queried before the simulation check, so in simulation the query still
            // runs and its result is discarded.
            var backupListe = await _backupServer.GetBackupListAsync(serialnumber);
            var res = new List<BackupItem>();
            if (!DeviceDataModel.IsSimulation) {
                foreach (var c in backupListe)
                {
                    // BackupState maps to two flags: onLocalhost gives IsLocal only, onServer
                    // gives IsOnServer only, and onServerAndOnLocalhost sets both; any other state
                    // leaves both false.
                    res.Add(new BackupItem
                    {
                        Id = c.BackupId,
                        DeviceType = c.DeviceType,
                        DtmId = c.DtmId,
                        ExportTime = c.ExportTime,
                        CreationUser = c.CreationUser,
                        SerialNumber = c.SerialNumber,
                        SerialNumberAscii = c.SerialNumberAscii,
                        DeviceTag = c.DeviceTag,
                        Description = c.Description,
                        IsLocal = c.BackupState == BackupState.onLocalhost || c.BackupState == BackupState.onServerAndOnLocalhost,
                        IsOnServer = c.BackupState == BackupState.onServerAndOnLocalhost || c.BackupState == BackupState.onServer
                    });
                }
            }
            return res;
        }

        /// <summary>
        /// Same mapping as the serial number overload, but the server filters by DTM id, device
        /// type and search text.
        /// </summary>
        public async Task<List<BackupItem>> GetBackupListAsync(int dtmId, string deviceType, string searchText)
        {
            var backupListe = await _backupServer.GetBackupListAsync(dtmId, deviceType, searchText);
            var res = new List<BackupItem>();
            if (!DeviceDataModel.IsSimulation)
            {
                foreach (var c in backupListe)
                {
                    res.Add(new BackupItem
                    {
                        Id = c.BackupId,
                        DeviceType = c.DeviceType,
                        DtmId = c.DtmId,
                        ExportTime = c.ExportTime,
                        CreationUser = c.CreationUser,
                        SerialNumber = c.SerialNumber,
                        SerialNumberAscii = c.SerialNumberAscii,
                        DeviceTag = c.DeviceTag,
                        Description = c.Description,
                        IsLocal = c.BackupState == BackupState.onLocalhost || c.BackupState == BackupState.onServerAndOnLocalhost,
                        IsOnServer = c.BackupState == BackupState.onServerAndOnLocalhost || c.BackupState == BackupState.onServer
                    });
                }
            }
            return res;
        }

        /// <param name="serialnumber">Serialnumber of the sensor</param>
        /// <param name="date">exporttimeutc of backup</param>
        public async Task<string> GetBackupDataAsync(long serialnumber, DateTime date)
        {
            // Callers must handle null, which is also what simulation returns instead of backup
            // data.
            if (DeviceDataModel.IsSimulation)
                return null;

            return await _backupServer.GetBackupDataAsync(serialnumber, date);
        }
        
        public async Task<string> GetBackupAsPdfAsync(long serialNumber, DateTime exportTimeUtc)
        {
            if (DeviceDataModel.IsSimulation)
                return null;

            return await _backupServer.GetBackupAsPdf(serialNumber, exportTimeUtc);
        }


        public async Task<InsertState> InsertBackupAsync(long serialNumber, string serialnumberAscii, string xml, DateTime dateTime,
            int changeCounter, string deviceType, int dtmId, string deviceTag, string documentType, string description)
        {
            // Simulation reports success without storing anything.
            if (DeviceDataModel.IsSimulation)
                return InsertState.success;

            return await _backupServer.InsertBackup(serialNumber, serialnumberAscii, xml, dateTime, changeCounter, deviceType, dtmId, deviceTag, documentType, description);
        }

        public bool DeleteLocalBackup(long serialnumber, DateTime date) {
            // In simulation this returns false, which looks the same to a caller as a deletion
            // that did not happen.
            if (DeviceDataModel.IsSimulation)
                return false;
            
            return _backupServer.DeleteLocalBackup(serialnumber, date);
        }

        /// <summary>
        /// The defaults -1 and null are passed through unchanged; the server decides what they
        /// select.
        /// </summary>
        public async Task SyncLocalBackupsToServerAsync(long serialNumber = -1, DateTime? exportTime = null) {
            if (!DeviceDataModel.IsSimulation) {
                await _backupServer.SyncLocalBackupsToServerAsync(serialNumber, exportTime);
            }
        }

        /// <summary>
        /// Builds an empty policy list and adds BackupLesen_Policy only when the account holds it,
        /// then hands the list to the server.
        /// </summary>
        private async Task LoadDataSystemConfigurationAsync() {
            var policies = new List<WebPolicy>();

            // ConfigureAwait(false) keeps the continuation off the caller's context, which matters
            // because the constructor blocks waiting for this method.
            if (await _accountPermissionManager.HasPolicyAsync(WebPolicy.BackupLesen_Policy).ConfigureAwait(false)) {
                policies.Add(WebPolicy.BackupLesen_Policy);
            }
            this._backupServer.LoadConfiguration(policies);
        }
    }
}
