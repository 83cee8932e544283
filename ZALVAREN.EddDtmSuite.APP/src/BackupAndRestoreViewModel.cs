/*
 * Lists the stored parameter backups for the connected device and creates new ones from it. The
 * constructor reads this device's serial number, name and type id from the shared device data
 * model and uses the serial as the first filter. UpdateBackupList queries the backup service with
 * those values and the filter text. A backup swaps the model's progress callback for OnProgress,
 * reads every parameter on a worker task, puts the old callback back and stores the serialized
 * data when the read succeeded. Selecting an item opens a detail page that is handed
 * OnBackupListChanged so it can refresh this list, and ClosePage cancels a running read.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using JalvaVio.App.Core.ServiceHelper;
using Zalvaren.App.Core.Ioc;
using System.Threading;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.Runtime;
using System.ComponentModel;

namespace ZALVAREN.EddDtmSuite.APP
{
    public class BackupAndRestoreViewModel : INotifyPropertyChanged
    {
        private void SendPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
        internal ZalvarenContentPage ParentPage { get; set; }

        public List<BackupItem> BackupItems { get; set; }

        private BackupItem _selectedBackupItem;

        public double ProgressValue { get; set; }

        private CancellationTokenSource cancel;

        /// <summary>
        /// A non-null value reloads the list on a thread-pool task; the setter raises no change
        /// notification for FilterText itself.
        /// </summary>
        public string FilterText
        {
            get { return filterText; }
            set
            {
                filterText = value;
                if (filterText != null)
                {
                    Task.Run(() =>
                    {
                        OnBackupListChanged();
                    });
                }

            }
        }
        #region DeviceData
        private DeviceDataModel dm;
        private bool isClosing;
        #endregion

        /// <summary>
        /// isClosing makes a running backup task skip saving and all UI updates once its read
        /// returns; cancel is null until a backup has been started.
        /// </summary>
        internal void ClosePage()
        {
            isClosing = true;
            if (IsUploadRunning)
            {
                cancel?.Cancel();
            }
            ParentPage = null;
        }

        #region Commands
        public Command StartBackupCommand { get; private set; }
        public Command CancelBackupCommand { get; private set; }
        public bool IsUploadRunning { get; private set; }

        public BackupItem SelectedBackupItem
        {
            get { return _selectedBackupItem; }
            set
            {
                _selectedBackupItem = value;
                if (_selectedBackupItem != null)
                {
                    OnItemSelected(_selectedBackupItem);
                }
            }
        }

        #endregion

        private void OnItemSelected(BackupItem selectedBackupItem)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var mainNavi = Ioc.Current.GetInstance<IMainNavigation>();
                // Import mode depends on ownership: a backup whose serial, compared as a string,
                // equals this device's serial is only verified; a backup of another device is only
                // imported.
                await mainNavi.RootNavigation.PushAsync(
                    new BackupDetail(new BackupDetailViewModel(selectedBackupItem, dm,
                    OnBackupListChanged,
                    selectedBackupItem.SerialNumber.ToString() == thisSerialnumber ? DtmMethodsBase.ImportMode.ForceVerificateOnly : DtmMethodsBase.ImportMode.ForceImportOnly))
                    { Title = "Backup" });

                // Clears the backing field directly, not through the setter, so no second
                // navigation starts, then notifies the view so the list selection resets and the
                // same item can be tapped again.
                _selectedBackupItem = null;
                SendPropertyChanged("SelectedBackupItem");
            });
        }

        /// <summary>
        /// The list is reloaded on the calling thread, which may be a background task; only the
        /// change notification is sent on the main thread.
        /// </summary>
        private void OnBackupListChanged()
        {
            UpdateBackupList();
            Device.BeginInvokeOnMainThread(() =>
            {
                SendPropertyChanged("BackupItems");
            });
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private string thisSerialnumber;
        private int thisDtmId;
        private string thisDevicename;
        private string filterText;

        public BackupAndRestoreViewModel()
        {
            dm = DeviceDataModel.DeviceModel;
            BackupItems = new List<BackupItem>();
            thisSerialnumber = null;
            // The ASCII serial variable is preferred; if it is missing or yields an empty value,
            // the "Serialnumber" variable is used instead.
            if (dm.DevData.GetVariable("SerialNumberAscii_SerialNumberAscii") != null)
            {
                thisSerialnumber = dm.DevData.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr;
            }

            if (string.IsNullOrEmpty(thisSerialnumber))
            {
                thisSerialnumber = dm.DevData.GetVariable("Serialnumber").ValueStr;
            }
            thisDevicename = dm.DevData.GetVariable("DeviceName").ValueStr;
            // int.Parse throws if the context's device type id is not a whole number.
            thisDtmId = int.Parse(dm.Context.DeviceTypeId);
            StartBackupCommand = new Command(() => OnStartBackup());
            // Cancels both the token seen by the running read and the device communication itself.
            CancelBackupCommand = new Command(() => {cancel?.Cancel(); dm.CancelCommunication(); });
            // Assigned to the field, not the property, so no extra background reload runs; the
            // next line loads the list synchronously.
            filterText = thisSerialnumber;
            UpdateBackupList();

        }

        void OnStartBackup()
        {
            // A new token source per backup, so a cancel from an earlier run does not affect this
            // one.
            cancel = new CancellationTokenSource();
            Device.BeginInvokeOnMainThread(() => {
                IsUploadRunning = true;
                SendPropertyChanged("IsUploadRunning");
                ParentPage?.EnableSleepMode(false);
            });
            var success = false;
            // The previous callback is kept so it can be put back right after the read finishes.
            var progressCallback = dm.ProgressCallback;
            dm.ProgressCallback = OnProgress;

            Task.Run(() => {
                bool inAlarm = false;
                // The backup is saved only when the read succeeded, was not cancelled and the page
                // is still open.
                success = dm.ReadAllDeviceParameter(cancel.Token);
                dm.ProgressCallback = progressCallback;

                if(!isClosing)
                {
                    // Starts as Success, so a failed or cancelled read shows no message; only a
                    // failed insert does.
                    ParameterBackupTransferState state = ParameterBackupTransferState.Success;
                    if (success && !cancel.IsCancellationRequested)
                    {
                        // The export time is written into the device data before Serialize, so it
                        // is part of the stored backup.
                        this.dm.DevData.GetVariable("ExportTime")?.SetOnlineValue(OsSpecificMethods.ToOADate(System.DateTime.UtcNow));

                        var backupStore = DependencyService.Get<IParameterBackupService>();

                        state = backupStore.InsertBackup(thisSerialnumber, dm.DevData.Serialize(), System.DateTime.UtcNow, 0,
                                            dm.DevData.GetVariable("DeviceName").ValueStr,
                                            int.Parse(dm.Context.DeviceTypeId),
                                            dm.DevData.GetVariable("DeviceTag").ValueStr
                                            );
                        UpdateBackupList();
                    }

                    Device.BeginInvokeOnMainThread(() => {
                        ParentPage?.EnableSleepMode(true);
                        if (state != ParameterBackupTransferState.Success)
                        {
                            ParentPage?.InfoMessage("Fehler beim Speichern", $"{state}");
                        }

                        IsUploadRunning = false;
                        SendPropertyChanged("BackupItems");
                        SendPropertyChanged("IsUploadRunning");
                    });
                }
            });
        }

        private void SendMail(string v)
        {
            var now = DateTime.Now;
            var serialnumber = this.dm.DevData.GetVariable("Serialnumber").ValueStr;
            string datetime = $"{now.Year}_{now.Month}_{now.Day}_{now.Hour}_{now.Minute}_{now.Second}";
            ParentPage.SendMail($"Backup Test {datetime}", $"{serialnumber} {this.dm.DevData.GetVariable("DeviceName").ValueStr}", $"Backup{datetime}_{serialnumber}.xml", v, "backup.tester@mail.example");
        }


        /// <summary>
        /// Percent in the 0 to 100 range becomes a 0.0 to 1.0 fraction for the view, for example 45
        /// becomes 0.45.
        /// </summary>
        private void OnProgress(ProgressInformation obj)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                ProgressValue = obj.Percent / 100.0;
                SendPropertyChanged("ProgressValue");
            });
        }

        /// <summary>
        /// A filter that is null or shorter than three characters gives an empty list; a null
        /// result from the service keeps the previous list.
        /// </summary>
        void UpdateBackupList()
        {
            var backupStore = DependencyService.Get<IParameterBackupService>();
            if (filterText != null && filterText.Length >= 3)
            {
                var list = backupStore.GetBackupList(thisDtmId, thisDevicename, FilterText);
                if (list != null)
                {
                    this.BackupItems = list;
                }
            }
            else
            {
                this.BackupItems = new List<BackupItem>();
            }
        }
    }
}
