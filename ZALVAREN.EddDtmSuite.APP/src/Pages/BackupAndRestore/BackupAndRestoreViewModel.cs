using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.ViewModelBase;
using Zalvaren.App.View.Core.Helpers;
using JalvaVio.App.View.Core;
using Xamarin.Forms;
using IParameterBackupService = ZALVAREN.EddDtmSuite.APP.Model.Interfaces.IParameterBackupService;

namespace ZALVAREN.EddDtmSuite.APP.Pages.BackupAndRestore
{
    /// <summary>
    /// The backups of the connected device, kept on the phone and in the cloud, filtered by the
    /// serial number typed in the filter bar; a backup opens in its detail page.
    /// </summary>
    public class BackupAndRestoreViewModel : ViewModelBase
    {
        private readonly DeviceDataModel _dm;
        private List<BackupItem> _backupItems;
        private bool _isLoadingBackups;
        private string _filterText;

        public BackupAndRestoreViewModel()
        {
            _dm = DeviceDataModel.DeviceModel;
            RefreshBackupListCommand = new Command(async () => await LoadBackupsAsync());
            ExportDbCommand = new Command(async () => await Ioc.Current.GetInstance<IParameterBackupService>().SyncLocalBackupsToServerAsync());
        }

        public ZalvarenContentPage ParentPage { get; set; }

        /// <summary>Called when a refresh started by the list ended.</summary>
        public Action RefreshFinished { get; set; }

        /// <summary>A backup is made of a connected device only.</summary>
        public bool CanCreateBackup => _dm != null && _dm.IsConnected;

        /// <summary>The database export is offered in the development environment only.</summary>
        public bool IsDev => Ioc.Current.GetInstance<IAppConfiguration>().IsDev;

        public ICommand RefreshBackupListCommand { get; }

        public ICommand ExportDbCommand { get; }

        public List<BackupItem> BackupItems
        {
            get => _backupItems;
            private set => SetProperty(ref _backupItems, value);
        }

        public bool IsLoadingBackups
        {
            get => _isLoadingBackups;
            private set => SetProperty(ref _isLoadingBackups, value);
        }

        public string FilterText
        {
            get => _filterText;
            set
            {
                if (SetProperty(ref _filterText, value))
                {
                    RefreshBackupListCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// Loads the backups of the connected device when the page is shown.
        /// </summary>
        public void Initialize()
        {
            OnPropertyChanged(nameof(CanCreateBackup));
            RefreshBackupListCommand.Execute(null);
        }

        /// <summary>
        /// Opens a backup: one of this device is only compared with the device, one of another
        /// device is imported into it.
        /// </summary>
        public void OnItemSelected(BackupItem backupItem)
        {
            if (backupItem == null)
            {
                return;
            }

            var ownSerialNumber = DeviceDataModel.GetSerialnumber(_dm.DevData, false);
            var mode = backupItem.SerialNumber.ToString() == ownSerialNumber || backupItem.SerialNumberAscii == ownSerialNumber
                ? DtmMethodsBase.ImportMode.ForceVerificateOnly
                : DtmMethodsBase.ImportMode.ForceImportOnly;

            ThreadHelper.BeginInvokeOnMainThread(async () =>
            {
                var detailViewModel = new BackupDetailViewModel(backupItem, _dm, () => RefreshBackupListCommand.Execute(null), mode);
                await Ioc.Current.GetInstance<IMainNavigation>().RootNavigation.PushAsync(new BackupDetailPage(detailViewModel));
            });
        }

        private async Task LoadBackupsAsync()
        {
            IsLoadingBackups = true;
            try
            {
                var service = Ioc.Current.GetInstance<IParameterBackupService>();
                List<BackupItem> backups;
                if (string.IsNullOrWhiteSpace(FilterText) && long.TryParse(DeviceDataModel.GetSerialnumber(_dm.DevData, false), out long serialNumber))
                {
                    backups = await service.GetBackupListAsync(serialNumber);
                }
                else
                {
                    // Backups keep the device's name as their device type (DeviceDataModel.StoreBackupAsync).
                    backups = await service.GetBackupListAsync(int.Parse(_dm.Context.DeviceTypeId), _dm.DevData.GetVariable("DeviceName").ValueStr, FilterText);
                }

                BackupItems = backups?.OrderByDescending(b => b.ExportTime).ToList();
            }
            finally
            {
                IsLoadingBackups = false;
                RefreshFinished?.Invoke();
            }
        }
    }
}
