using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using ZALVAREN.EddDtmSuite.APP.Model;
using IParameterBackupService = ZALVAREN.EddDtmSuite.APP.Model.Interfaces.IParameterBackupService;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.ViewModelBase;
using JalvaVio.App.View.Core;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// One stored backup of a device: its data, and the commands that write it back to the
    /// connected device or delete it from the backup store.
    /// </summary>
    public class BackupDetailViewModel : ViewModelBase
    {
        private readonly BackupItem _backupItem;
        private readonly DeviceDataModel _dm;
        private readonly Action _backupListChanged;
        private readonly DtmMethodsBase.ImportMode _importMode;
        private CancellationTokenSource _cancel;
        private bool _isCommRunning;
        private double _progressValue;

        public BackupDetailViewModel(BackupItem backupItem, DeviceDataModel dm, Action backupListChanged, DtmMethodsBase.ImportMode importMode)
        {
            _backupItem = backupItem;
            _dm = dm;
            _backupListChanged = backupListChanged;
            _importMode = importMode;

            RestoreBackupCommand = new Command(async () => await RestoreAsync(), () => !IsCommRunning);
            DeleteBackupCommand = new Command(async () => await DeleteAsync(), () => !IsCommRunning && CanDelete);
            CancelRestoreCommand = new Command(() =>
            {
                _cancel?.Cancel();
                _dm.CancelCommunication();
            });
        }

        public ZalvarenContentPage ParentPage { get; set; }

        public string BackupId => _backupItem.Id.ToString();

        public string BackupDate => _backupItem.BackupDate;

        public string CreationUser => _backupItem.CreationUser;

        public string BackupSerialnumber => string.IsNullOrEmpty(_backupItem.SerialNumberAscii) ? _backupItem.SerialNumber.ToString() : _backupItem.SerialNumberAscii;

        public string BackupDeviceType => _backupItem.DeviceType;

        public string BackupDeviceTag => _backupItem.DeviceTag;

        public string BackupDescription => _backupItem.Description;

        /// <summary>Only backups kept on this device can be deleted here.</summary>
        public bool CanDelete => _backupItem.IsLocal;

        public ICommand RestoreBackupCommand { get; }

        public ICommand DeleteBackupCommand { get; }

        public ICommand CancelRestoreCommand { get; }

        public bool IsCommRunning
        {
            get => _isCommRunning;
            set => SetProperty(ref _isCommRunning, value);
        }

        public double ProgressValue
        {
            get => _progressValue;
            set => SetProperty(ref _progressValue, value);
        }

        /// <summary>
        /// The backup shows stored data only; nothing has to be read before it is shown.
        /// </summary>
        public void ReadDataFromDevice()
        {
            ThreadHelper.BeginInvokeOnMainThread(() => OnPropertyChanged(nameof(CanDelete)));
        }

        public void OnResume()
        {
            OnPropertyChanged(nameof(CanDelete));
        }

        /// <summary>
        /// Leaving the page stops a restore that is still running.
        /// </summary>
        public void ClosePage()
        {
            if (IsCommRunning)
            {
                _cancel?.Cancel();
                _dm.CancelCommunication();
            }
        }

        /// <summary>
        /// Imports the stored data into the device data of the connected device and writes them
        /// to the device. A rejected import lists the reasons of the check.
        /// </summary>
        private async Task RestoreAsync()
        {
            var xml = await Ioc.Current.GetInstance<IParameterBackupService>().GetBackupDataAsync(_backupItem.SerialNumber, _backupItem.ExportTime);
            if (string.IsNullOrEmpty(xml))
            {
                ParentPage?.InfoMessage(BackupDescription, _dm.Dictionary.Text("27"));
                return;
            }

            // The device data take over values only in the menu reset and scaling modes; the menu
            // reset one takes every importable parameter, whichever way the page was opened.
            if (!_dm.ImportDeviceParameter(xml, DtmMethodsBase.ImportMode.MenuResetOnly, out var checks))
            {
                var reasons = checks?.Where(c => c.IsRelevant).Select(c => $"{c.Label}: {c.Message}") ?? Enumerable.Empty<string>();
                ParentPage?.InfoMessage(BackupDescription, string.Join(Environment.NewLine, reasons));
                return;
            }

            _cancel = new CancellationTokenSource();
            var progressCallback = _dm.ProgressCallback;
            _dm.ProgressCallback = p => ThreadHelper.BeginInvokeOnMainThread(() => ProgressValue = p.Percent / 100.0);
            IsCommRunning = true;
            ParentPage?.EnableSleepMode(false);
            bool success;
            try
            {
                success = await _dm.WriteRestoreDeviceParameterAsync(true, _cancel);
            }
            finally
            {
                _dm.ProgressCallback = progressCallback;
                IsCommRunning = false;
                ParentPage?.EnableSleepMode(true);
            }

            if (!success && !_cancel.IsCancellationRequested)
            {
                ParentPage?.InfoMessage(BackupDescription, _dm.Dictionary.Text("usere_sId_248"));
            }
        }

        /// <summary>
        /// Deletes the backup after the user confirmed it and closes the page.
        /// </summary>
        private async Task DeleteAsync()
        {
            if (ParentPage != null && !await ParentPage.QuestionMessageAsync(BackupDescription, BackupDate, _dm.Dictionary.Text("1"), _dm.Dictionary.Text("2")))
            {
                return;
            }

            if (Ioc.Current.GetInstance<IParameterBackupService>().DeleteLocalBackup(_backupItem.SerialNumber, _backupItem.ExportTime))
            {
                _backupListChanged?.Invoke();
                if (ParentPage?.Navigation != null && ParentPage.Navigation.NavigationStack.Contains(ParentPage))
                {
                    await ParentPage.Navigation.PopAsync();
                }
            }
        }
    }
}
