/*
 * Shows and sets a device's real-time clock. It reads the date and time into sensorTime and
 * formats them according to the device variable "TimeFormat". It writes back an edited date or
 * time, the phone's current time, or a new time format. Each device exchange runs on a background
 * task, pauses the data model's scheduler and reports progress through OnProgress, which maps each
 * sub-step's percent into a window held by progressLastOffset and progressOffset. Refresh rebuilds
 * the lock state, the display texts and the weekday selection from the device data, and raises
 * change notifications on the main thread. The date/time popup uses InitDateTimeEditMode before it
 * opens, and OkCommand when the user confirms.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using JalvaVio.App.View.Core;
using Command = Xamarin.Forms.Command;
using Device = Xamarin.Forms.Device;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// View Model zum Anzeigen und Einstellen der Echtzeituhr
    /// </summary>
    public class RealTimeClockViewModel : INotifyPropertyChanged, IPageViewModel, IDateTimePickerModel, IEditableParameterPage
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for one property name; Refresh dispatches its calls to the main
        /// thread through ThreadHelper.
        /// </summary>
        public void SendPropertyChanged(string property)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        /// <summary>
        /// Set by InitDateTimeEditMode; OkCommand uses it to write only the date part (Date) or
        /// only the time part (any other mode).
        /// </summary>
        public DateTimeViewMode EditMode { get; set; }

        /// <summary>
        /// Value edited in the picker popup; seeded from sensorTime by InitDateTimeEditMode and
        /// copied back into sensorTime by OkCommand.
        /// </summary>
        public DateTime EditDateTime { get; set; }

        /// <summary>
        /// Seeded from currentTimeFormat, so the picker follows the device's 24-hour setting.
        /// </summary>
        public bool Is24HourView { get; set; }

        public string EditViewCaption { get; set; }

        public ICommand OkCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        public string CancelButtonText { get; set; }

        public string OkButtonText { get; set; }

        public ICommand WriteSystemTimeCommand { get; set; }

        private DeviceDataModel dm;

        public DeviceDataModel DataModel => dm;

        /// <summary>
        /// True when the device variable "TimeFormat" is 0, which displays as "HH:mm"; false
        /// displays "hh:mm tt". WriteTimeFormatToDevice sends 0 for true and 1 for false.
        /// </summary>
        private bool currentTimeFormat;

        /// <summary>
        /// True from construction until the first Refresh finishes, and again during each Refresh;
        /// while true, the TimeFormat setter stores the value without writing it to the device.
        /// </summary>
        private bool isInitializing;

        public string PageInfoText { get; set; }
        public string LabelDate { get; set; }
        public string LabelTime { get; set; }
        public string LabelFormat { get; set; }
        public string SensorDateText { get; set; }
        public string SensorTimeText { get; set; }

        /// <summary>
        /// Inverse of deviceIsLocked, recomputed and announced on every Refresh.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Last date/time read from or written to the device; OkCommand and WriteSystemTimeCommand
        /// overwrite it with the new value before the write starts.
        /// </summary>
        private DateTime sensorTime;

        public bool TimeFormat
        {
            get => currentTimeFormat;
            set
            {
                // The device write happens only on a real change outside initialization, so
                // re-binding the same value sends nothing.
                var timeFormatChanged = (this.currentTimeFormat != value);
                this.currentTimeFormat = value;
                if (!isInitializing && timeFormatChanged)
                {
                    // The write runs on a background task, and Refresh runs after it has been
                    // awaited so the labels show the format re-read by WriteTimeFormatToDevice.
                    ThreadHelper.BeginInvokeOnMainThread(async () =>
                    {
                        await Task.Run(() => WriteTimeFormatToDevice());
                        this.Refresh();
                    });
                }
            }
        }

        /// <summary>
        /// Text für den Page-Download
        /// </summary>
        public string DownloadInfoText { get; set; }

        /// <summary>
        /// Text für den Download-Button
        /// </summary>
        public string DownloadButtonText { get; set; }

        public string PageName { get; set; }
        public string PageId { get; set; }
        public string PictureName { get; set; }
        public Page SelectedPage { get; private set; }

        /// <summary>
        /// On tablets the parent view draws the header and image, so this page leaves them out.
        /// </summary>
        public bool HeaderAndImageCreatedByParentView =>  Device.Idiom == Xamarin.Forms.TargetIdiom.Tablet;

        public bool HasPageItems => true;

        public Action TreeUpdateRequired { get; set; }
        public Action<ProgressInformation> ProgressCallback { get; set; }
        public Action ParameterUpdateCallback { get; set; }
        public Action<bool> DeviceLockedCallback { get; set; }
        public Action<bool> ServiceRecordingToggledCallback { get; set; }
        public Func<string, string, string, string, bool> QuestionMessage { get; set; }
        public Action<string, string> InfoMessage { get; set; }
        public Action ClosePopup { get; set; }
        public Action ClosePage { get; set; }
        public bool IsCancelled { get; set; }
        public bool IsExecutedInWizzard { get; set; }


        /// <summary>
        /// Steuert ob die Kommunikation aktiv ist
        /// </summary>
        private bool isCommRunning;
        /// <summary>
        /// Upper bound, in percent of the whole operation, of the progress window for the current
        /// communication step; each step callback moves the old bound into progressLastOffset.
        /// </summary>
        private double progressOffset = 0.0;

        #region Weekday
        public UiElementList UieWeekday { get; private set; }
        /// <summary>
        /// Lower bound of the current progress window; together with progressOffset it lets
        /// OnProgress scale a sub-step's 0–100 into the overall bar.
        /// </summary>
        private double progressLastOffset = 0.0;
        /// <summary>
        /// Fixed at construction from the device type; it controls the weekday list's visibility
        /// and whether Refresh and WriteDateTimeToDevice touch the weekday variable.
        /// </summary>
        private bool showWeekday;
        /// <summary>
        /// Cached result of the "LockEnabled" device function from the last Refresh; while true,
        /// each write path shows the locked message and returns without communicating.
        /// </summary>
        private bool deviceIsLocked;

        #endregion

        /// <summary>
        /// Echtzeituhr-ViewModel zur Anzeige von Uhrzeit und Datum sowie der Zeitformat-Einstellung
        /// </summary>
        /// <param name="deviceDataModel"></param>
        /// <param name="navigationItem"></param>
        public RealTimeClockViewModel(DeviceDataModel deviceDataModel, IPageInfo navigationItem)
        {
            // Only Refresh clears this flag, so TimeFormat changes made before the first Refresh
            // are never written.
            isInitializing = true;

            this.dm = deviceDataModel;
            // The data model holds a single progress callback; this page takes it over here and
            // again in Continue.
            dm.ProgressCallback = OnProgress;

            SelectedPage = deviceDataModel.Pages.getPageByName(navigationItem.Id);
            PageName = GenericPageViewModel.GetPageName(SelectedPage, dm);

            DownloadInfoText = dm.Dictionary.Text("Arne_sId_160607_095334");
                // "Übertragung der Parameter von RAM an ROM starten";
            DownloadButtonText = dm.Dictionary.Text("Arne_sId_160607_095245"); // "Übertragung Download"

            PageInfoText = GenericPageViewModel.GetPageInfoText(SelectedPage, dm);
            LabelDate = dm.Dictionary.Text("29036");
            LabelTime = dm.Dictionary.Text("6285");
            LabelFormat = dm.Dictionary.Text("Arne_sId_160607_095218");
            PageId = navigationItem.Id;
            SensorTimeText = "---";
            SensorDateText = "---";

            // Kommunikation aktiv
            isCommRunning = true;

            // Placeholder until InitDateTimeEditMode copies the device time in.
            EditDateTime = System.DateTime.Now;
            Is24HourView = true;
            CancelButtonText = dm.Dictionary.Text("12");
            OkButtonText = dm.Dictionary.Text("5");
            EditViewCaption = "";
            
            showWeekday = P3Functions.IsAura(dm.Context.DeviceTypeId);

            // The list is disabled and only mirrors the device value. WriteDateTimeToDevice
            // indexes Items by DayOfWeek (Sunday = 0), so the items returned by WeekdayList must
            // be in that order.
            UieWeekday = new UiElementList()
            {
                Id = "Time_WeekDay",
                Enabled = false,
                Items = new P3AuraFunctions().WeekdayList(dm.CreateDtmMethodArgument()).Items.Select(i => new UiSelectionListItem()
                {
                    Data = i.NumValue.ToString(),
                    Label = i.Label,
                    IsSelected = false
                }).ToList(),
                Label = dm.Dictionary.Text("MoritzK_sId_200505_070724"), // Wochentag
                Visible = showWeekday,
                IsDefault = false,
                ShowSelectionList = OnShowWeekdaySelection,
                ValueChanged = OnWeekdayChanged,
            };

            /* Commands. */
            this.OkCommand = new Command(async () =>
            {
                // The popup closes and the label shows the edited value at once; the second
                // Refresh after the background write shows the stored result.
                this.ClosePopup?.Invoke();
                this.sensorTime = this.EditDateTime;
                Refresh();
                await Task.Run(() =>
                    WriteDateTimeToDevice(this.EditMode == DateTimeViewMode.Date
                        ? VvoDeviceCommunication.WriteDateTimeSelection.Date
                        : VvoDeviceCommunication.WriteDateTimeSelection.Time));
                Refresh();
            });

            // Closes the popup only; EditDateTime is left as edited and is overwritten on the next
            // InitDateTimeEditMode.
            this.CancelCommand = new Command(() => this.ClosePopup?.Invoke());

            this.WriteSystemTimeCommand = new Command(() =>
            {
                
                // The lock check and the yes/no question run on a background task, so
                // QuestionMessage's synchronous bool result is awaited off the UI thread.
                Task.Run(() =>
                {
                    if (deviceIsLocked)
                    {
                        InfoMessage(DataModel.Dictionary.Text("Bodo_sId_170508_120924"), null); // Gerät gesperrt
                        return;
                    }
                    
                    var confirmSync = QuestionMessage(
                        DataModel.Dictionary.Text("Arne_sId_160608_081619"),
                        "", DataModel.Dictionary.Text("1"), DataModel.Dictionary.Text("2"));

                    // Abfrage wird verneint, dann mach der Vorgang nix mehr
                    if (!confirmSync)
                    {
                        return;
                    }
                    
                    // The current local time is taken on the main thread, stored as both display
                    // and edit value, and then written as date and time together.
                    ThreadHelper.BeginInvokeOnMainThread(async () =>
                    {
                        this.sensorTime = this.EditDateTime = System.DateTime.Now;
                        await Task.Run(() =>
                            WriteDateTimeToDevice(VvoDeviceCommunication.WriteDateTimeSelection.Both));
                        Refresh();
                    });
                });
            });

        }
        
        /// <summary>
        /// Must run before the weekday dialog can open, because OnShowWeekdaySelection casts this
        /// controller to IMessageBox.
        /// </summary>
        internal void Initialize(ISplitViewController parametrizationViewController)
        {
            this.uiParent = parametrizationViewController;
        }

        private void OnWeekdayChanged(UiElement uie, string value)
        {
        }

        private void OnShowWeekdaySelection(UiElementList uie)
        {
            GenericPageViewModel.ShowInputDialog(uie, this, (IMessageBox)uiParent, this.uiParent);
        }

        /// <summary>
        /// Clears cancellation and reclaims the data model's progress callback for this page.
        /// </summary>
        public void Continue()
        {
            IsCancelled = false;
            dm.ProgressCallback = OnProgress;
        }
        /// <summary>
        /// Only forwards progress while this page is communicating. Example: lower bound 50, upper
        /// bound 75 and info.Percent 40 give 50 + 40 × 25 / 100 = 60.
        /// </summary>
        internal void OnProgress(ProgressInformation info)
        {
            if (!isCommRunning)
            {
                return;
            }

            if (ProgressCallback == null)
            {
                return;
            }

            var percent = progressLastOffset + (((info.Percent) * (progressOffset - progressLastOffset)) / 100);
            ProgressCallback(new ProgressInformation { Percent = percent, ShowProgress = true});
        }

        /// <summary>
        /// Lesen der Echtzeituhr vom Gerät
        /// </summary>
        internal void ReadDataFromDevice()
        {
            // Opens a 0–100 progress window for the read; the callback below narrows it as
            // ReadDateTime reports its own progress.
            this.isCommRunning = true;

            this.progressOffset = progressLastOffset = 0.0;
            this.ProgressCallback?.Invoke(new ProgressInformation() {Percent = 0.0, ShowProgress = true});

            // The scheduler stays paused only until ReadDateTime returns and is then resumed.
            dm.Scheduler.Pause();

            // ReadDateTime fills sensorTime through the out parameter; each reported p becomes the
            // new upper bound of the progress window.
            var dateTimeRead = dm.VvoCommunication.ReadDateTime(
                dm.Context, dm.DevData,
                out this.sensorTime, dm.TransactionList,
                p =>
                {
                    this.progressLastOffset = this.progressOffset;
                    this.progressOffset = p;
                });

            this.dm.Scheduler.Resume();

            // Labels are refreshed only after a successful read; on failure the previous texts,
            // initially "---", remain.
            if (dateTimeRead)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.Refresh();
                });
            }

            // Hides the progress bar and stops OnProgress from forwarding further reports.
            this.ProgressCallback?.Invoke(new ProgressInformation() { Percent = 0.0, ShowProgress = false });
            this.isCommRunning = false;
        }

        /// <summary>
        /// Aktualisiert die Anzeige.
        /// </summary>

        internal void Refresh()
        {
            // Raised so that changes made while rebuilding the display are not written back to the
            // device.
            isInitializing = true;

            // Status zwischenspeichern, um eine erneute Settings-Ladung 
            // im Root-ViewModel abzustoßen, das Settings auch immer 
            // neu luden sobald die DatenModel.Enabled-Eigenschaft 
            // sich änderte, was unnötig ist.
            var locked = !(bool) dm.Context.FunctionCall.InvokeFunction(
                "LockEnabled", dm.CreateDtmMethodArgument(), true);
            // DeviceLockedCallback is called without a null check and only when the lock state
            // flips, so the parent is not notified on every refresh.
            if (locked != deviceIsLocked)
            {
                deviceIsLocked = locked;
                DeviceLockedCallback(this.deviceIsLocked);
            }

            Enabled = !deviceIsLocked;
            SendPropertyChanged(nameof(Enabled));

            // Written to the field directly rather than through TimeFormat, so reading the device
            // value never triggers a write.
            currentTimeFormat = dm.DevData.GetVariable("TimeFormat").ValueInt == 0;

            if (this.currentTimeFormat)
            {
                // For example, 14:05 shows as "14:05" here and as "02:05 PM" in the 12-hour branch
                // below.
                SensorTimeText = this.sensorTime.ToString("HH:mm");
            }
            else
            {
                SensorTimeText = this.sensorTime.ToString("hh:mm tt",
                    System.Globalization.CultureInfo.InvariantCulture);
            }

            // The date label uses the platform localizer's long date format, independent of the
            // time format switch.
            var localize = Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<Zalvaren.App.Core.Localization.ILocalize>();
            SensorDateText = localize.ConvertToDeviceLongDateFormat(this.sensorTime.Date);
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                SendPropertyChanged(nameof(this.SensorTimeText));
                SendPropertyChanged(nameof(this.SensorDateText));
                SendPropertyChanged(nameof(this.TimeFormat));
            });

            isInitializing = false;

            if (showWeekday)
            {
                // Selects the list item whose Data equals the device variable's string value;
                // FirstOrDefault passes null when no item matches.
                var valueParameter = dm.DevData.GetVariable(this.UieWeekday.Id);
                UieWeekday.SetSelectedItemFromDatasource(UieWeekday.Items.Where(i =>
                        i.Data == valueParameter.ValueStr)
                    .FirstOrDefault());
            }
        }

        /// <summary>
        /// Aktualisiert alle Parameter eines Sichtbaren TabPages
        /// </summary>
        public void UpdateView()
        {
        }

        /// <summary>
        /// Writes a date, time or both. Progress runs 0–50 for the preparatory read and 50–100 for
        /// the write; for example, a write-step report of 40 becomes 40 / 2 + 50 = 70.
        /// </summary>
        internal void WriteDateTimeToDevice(VvoDeviceCommunication.WriteDateTimeSelection selection)
        {
            if (deviceIsLocked)
            {
                InfoMessage(DataModel.Dictionary.Text("Bodo_sId_170508_120924"), null); // Gerät gesperrt
                return;
            }
            
            this.isCommRunning = true;
            this.progressOffset = progressLastOffset = 0.0;
            this.ProgressCallback?.Invoke(new ProgressInformation() { Percent = 0.0, ShowProgress = true });

            dm.Scheduler.Pause();

            DateTime newDateTime;
            // For a partial write, the device clock is read first so that the part not being
            // edited keeps the device's current value.
            if (selection != VvoDeviceCommunication.WriteDateTimeSelection.Both)
            {
                var sensorTime = default(DateTime);
                var dataTimeRead = dm.VvoCommunication.ReadDateTime(
                    dm.Context, dm.DevData,
                    out sensorTime, dm.TransactionList,
                    p =>
                    {
                        this.progressLastOffset = this.progressOffset;
                        this.progressOffset = p / 2;
                    });

                if (selection == VvoDeviceCommunication.WriteDateTimeSelection.Time)
                {
                    // Time mode combines the device's date with the edited time of day; for
                    // example, device 08:15 and edited 17:30 give the device's date at 17:30.
                    newDateTime = sensorTime.Date.Add(this.sensorTime.TimeOfDay);
                }
                else if (selection == VvoDeviceCommunication.WriteDateTimeSelection.Date)
                {
                    // Date mode combines the edited date with the device's current time of day.
                    newDateTime = this.sensorTime.Date.Add(sensorTime.TimeOfDay);
                }
                else
                {
                    newDateTime = this.sensorTime;
                }
            }
            else
            {
                newDateTime = this.sensorTime;
            }

            if (showWeekday)
            {
                // Before the write, the weekday list and the offline weekday variable are set from
                // the new date's DayOfWeek, used as an index from 0 to 6.
                int weekday = (int) newDateTime.DayOfWeek;
                var valueParameter = dm.DevData.GetVariable(this.UieWeekday.Id);
                this.UieWeekday.SelectedItem = UieWeekday.Items[weekday];
                valueParameter?.SetOfflineValue(this.UieWeekday.SelectedItem.Data);
            }

            // Write sensor time (ZALVAREN only!)
            var dateTimeWritten = dm.VvoCommunication.WriteDateTime(selection,
                dm.Context, dm.DevData,
                newDateTime,
                dm.TransactionList, p =>
                {
                    this.progressLastOffset = this.progressOffset;
                    this.progressOffset = p / 2 + 50;
                });
            
            dm.Scheduler.Resume();

            // sensorTime takes the written value only on success; otherwise the communication
            // error message is shown.
            if (dateTimeWritten)
            {
                this.sensorTime = newDateTime;
            }
            else
            {
                InfoMessage(dm.Dictionary.Text("bodo_sId_248"), null);
                // Kommunikationsfehler
            }

            this.ProgressCallback?.Invoke(new ProgressInformation() { Percent = 0.0, ShowProgress = false });
            this.isCommRunning = false;
        }

        /// <summary>
        /// Sends 0 when the 24-hour format is active and 1 otherwise. On success, currentTimeFormat
        /// is re-read from the device data, so the display follows what the device holds.
        /// </summary>
        internal void WriteTimeFormatToDevice()
        {
            if (deviceIsLocked)
            {
                InfoMessage(DataModel.Dictionary.Text("Bodo_sId_170508_120924"), null); // Gerät gesperrt
                return;
            }
            
            this.isCommRunning = true;

            this.progressOffset = progressLastOffset = 0.0;

            this.ProgressCallback?.Invoke(new ProgressInformation() { Percent = 0.0, ShowProgress = true });

            dm.Scheduler.Pause();

            var timeFormatWritten = dm.VvoCommunication.WriteDateTimeFormat(
                dm.Context, dm.DevData, this.currentTimeFormat ? 0 : 1,
                dm.TransactionList, p =>
                {
                    this.progressLastOffset = this.progressOffset;
                    this.progressOffset = p;
                });
            dm.Scheduler.Resume();

            if (timeFormatWritten)
            {
                this.currentTimeFormat = dm.DevData.GetVariable("TimeFormat").ValueInt == 0;
            }
            else
            {
                this.InfoMessage(dm.Dictionary.Text("bodo_sId_248"), null);
                // Kommunikationsfehler
            }


            this.ProgressCallback?.Invoke(new ProgressInformation() { Percent = 0.0, ShowProgress = false });
            this.isCommRunning = false;
        }

        /// <summary>
        /// Must run before the picker opens: it sets the caption for the chosen part and seeds the
        /// edit value and 24-hour mode from the last device state.
        /// </summary>
        internal void InitDateTimeEditMode(DateTimeViewMode dateTimeViewMode)
        {
            this.EditMode = dateTimeViewMode;
            this.EditViewCaption = dateTimeViewMode == DateTimeViewMode.Date
                ? dm.Dictionary.Text("29036") // "Datum"
                : dm.Dictionary.Text("6285"); // "Uhrzeit"

            this.EditDateTime = this.sensorTime;
            this.Is24HourView = this.currentTimeFormat;
        }


        #region IPageViewModel

        /// <summary>
        /// This page contributes no entries to an assistant summary.
        /// </summary>
        public AssistantSummaryItem[] GetAssistantSummary()
        {
            return null;
        }

        #region IEditableParameterPage

        public void UpdateUiElements(bool v1, bool v2)
        {
        }

        void IEditableParameterPage.OnProgress(ProgressInformation progressInformation)
        {
        }

        #endregion

        public void UpdateParameterVisibility(bool v)
        {
        }

        /// <summary>
        /// The interface overload does nothing; the device read is the parameterless internal
        /// ReadDataFromDevice.
        /// </summary>
        public void ReadDataFromDevice(bool readInitialParameters = false)
        {
        }

        public void SendTreeUpdate()
        {
        }

        /// <summary>
        /// Set by Initialize; used as dialog host and message box for the weekday selection.
        /// </summary>
        private ISplitViewController uiParent;

        /// <summary>
        /// The clock values are read by this page's own methods, so the host never needs to reload
        /// parameters for it.
        /// </summary>
        public bool ReloadOfParameterRequired => false;

        #endregion
    }
}
