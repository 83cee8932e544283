/*
 * Drives a device dashboard in stages. Initialize loads the type's definitions, the first
 * parameters, extra device properties and the list of measured-value descriptors on a worker
 * thread, then Continue registers OnStatus as status reader. Each status call updates text, icon
 * and primary-value colour on the main thread, then reads up to three measured values into the
 * MValue and MValueName slots. Tapping a value moves its descriptor to the front and makes it the
 * device's status bar value. CancelComm unregisters the reader and stops communication, while
 * CancelCloudCommunication stops only the additional-properties read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using Zalvaren.App.Core.ViewModelBase;
using Zalvaren.App.View.Core.Styles;
using JalvaVio.App.View.Core;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// The dashboard of a connected device: it loads the device's description and first values,
    /// then shows the device status and up to three measured values, refreshed by the status
    /// reader of the device model while the dashboard is shown, and leads to the device's menus.
    /// </summary>
    public class DashBoardViewModel : ViewModelBase
    {
        /// <summary>The menus the dashboard leads to.</summary>
        public enum NavigationTarget
        {
            /// <summary>
            /// Each value is raised by one command of the constructor through NavigateTo; the page
            /// decides where it leads.
            /// </summary>
            Parameter,
            Diagnose,
            BackupAndRestore,
            ReportsAndDocumentation,
        }

        /// <summary>The entries of the dashboard menu, in the order they are shown.</summary>
        public enum MenuEntry
        {
            setup,
            diagnose,
            backupAndRestore,
            reportsAndDocumentation,
        }

        /// <summary>
        /// One measured value of a device behind a PLICSMOBILE.
        /// </summary>
        public class PlicsmobileMv : ViewModelBase
        {
            /// <summary>
            /// Only this value raises a change notice; the other properties are set once when
            /// ReadMeasurementValues builds the entry.
            /// </summary>
            private string _mValue;

            public string MLabel { get; set; }

            public string Tag { get; set; }

            public string MValueName { get; set; }

            public string MValue
            {
                get => _mValue;
                set => SetProperty(ref _mValue, value);
            }

            /// <summary>
            /// Set by ReadMeasurementValues to switch the primary value to this entry's position in
            /// the read list.
            /// </summary>
            public ICommand MvSwitchCommand { get; set; }
        }

        private readonly DeviceDataModel _dm;
        private readonly VvoDevice _device;
        /// <summary>
        /// One source for the life of the view model; once CancelCloudCommunication has cancelled
        /// it, later Initialize runs read the additional properties with a cancelled token.
        /// </summary>
        private readonly CancellationTokenSource _cloudCancel = new CancellationTokenSource();
        /// <summary>
        /// Its order is the display order: entry 0 is the primary value, only the first three are
        /// read, and SwitchPrimaryValue reorders it.
        /// </summary>
        private List<MeasurementValueDescriptor> _measurementValues = new List<MeasurementValueDescriptor>();
        private string _statusText;
        private string _namurIcon;
        private string _statusDetail;
        /// <summary>
        /// Three slots, index 0 to 2, shown through MValue1 to MValue3; SetValue fills them
        /// together with the names.
        /// </summary>
        private string[] _mValues = new string[3];
        private string[] _mValueNames = new string[3];
        /// <summary>
        /// The Ok colour is shown until the first status sets one.
        /// </summary>
        private Color _mValue1Color = ZalvarenColors.DashboardPrimaryValueColor_Ok;
        /// <summary>
        /// Stays true until a read of the measured values completes or there are none to read.
        /// </summary>
        private bool _isLoadingMv = true;

        public DashBoardViewModel(DeviceDataModel dm, VvoDevice device)
        {
            _dm = dm;
            _device = device;
            ParameterCommand = new Command(() => NavigateTo?.Invoke(NavigationTarget.Parameter));
            DiagnoseCommand = new Command(() => NavigateTo?.Invoke(NavigationTarget.Diagnose));
            BackupCommand = new Command(() => NavigateTo?.Invoke(NavigationTarget.BackupAndRestore));
            ReportsAndDocumentationCommand = new Command(() => NavigateTo?.Invoke(NavigationTarget.ReportsAndDocumentation));
            // Shows the last status text with its detail text; both are null before the first
            // status arrives.
            StatusInfoCommand = new Command(() => ShowAlert?.Invoke(StatusText, _statusDetail));
            Mv1SwitchCommand = new Command(() => SwitchPrimaryValue(0));
            Mv2SwitchCommand = new Command(() => SwitchPrimaryValue(1));
            Mv3SwitchCommand = new Command(() => SwitchPrimaryValue(2));
        }

        public Action<string, string> ShowAlert { get; set; }

        public Action<NavigationTarget> NavigateTo { get; set; }

        /// <summary>Asks the page to colour its menu icons again.</summary>
        public Action UpdateIconColors { get; set; }

        /// <summary>Hands the values of the devices behind a PLICSMOBILE to the page.</summary>
        public Action<PlicsmobileMv[]> CreatePlicsmobileList { get; set; }

        /// <summary>While false, status updates are not shown.</summary>
        public bool EnableUpdate { get; set; }

        public bool IsInitialized { get; private set; }

        public bool IsIncompatibleDevice { get; private set; }

        /// <summary>
        /// Worked out from the DTM id on each access; the three menus below are offered only when
        /// it is false.
        /// </summary>
        public bool IsPlicsmobile => DeviceDataModel.IsPlicsmobile2(_device.DtmId);

        public string DeviceName => _device.DeviceName;

        public string DeviceSerialnumber => string.IsNullOrEmpty(_device.SerialNumberAscii) ? _device.SerialNumber : _device.SerialNumberAscii;

        public string DtmId => _device.DtmId;

        public bool IsDiagnoseAvailable => !IsPlicsmobile;

        public bool IsBackupAndRestoreAvailable => !IsPlicsmobile;

        public bool IsReportsAndDocumentationAvailable => !IsPlicsmobile;

        public ICommand ParameterCommand { get; }

        public ICommand DiagnoseCommand { get; }

        public ICommand BackupCommand { get; }

        public ICommand ReportsAndDocumentationCommand { get; }

        public ICommand StatusInfoCommand { get; }

        public ICommand Mv1SwitchCommand { get; }

        public ICommand Mv2SwitchCommand { get; }

        public ICommand Mv3SwitchCommand { get; }

        public string StatusText
        {
            get => _statusText;
            private set => SetProperty(ref _statusText, value);
        }

        /// <summary>The status icon id of the device's NAMUR status.</summary>
        public string NamurIcon
        {
            get => _namurIcon;
            private set => SetProperty(ref _namurIcon, value);
        }

        public bool IsLoadingMv
        {
            get => _isLoadingMv;
            private set => SetProperty(ref _isLoadingMv, value);
        }

        public string MValue1 => _mValues[0];
        public string MValue2 => _mValues[1];
        public string MValue3 => _mValues[2];
        public string MValueName1 => _mValueNames[0];
        public string MValueName2 => _mValueNames[1];
        public string MValueName3 => _mValueNames[2];

        public Color MValue1Color
        {
            get => _mValue1Color;
            private set => SetProperty(ref _mValue1Color, value);
        }

        /// <summary>
        /// Loads the description of the device type and reads the values the dashboard needs.
        /// A device type without description counts as incompatible.
        /// </summary>
        public async Task Initialize(string dtmId)
        {
            // All device reads run off the UI thread; the flags set here are read after the await.
            await Task.Run(() =>
            {
                // Without definitions the device is marked incompatible and IsInitialized stays
                // false.
                if (!_dm.LoadParameterDefinitionsForDeviceType(dtmId, _device))
                {
                    IsIncompatibleDevice = true;
                    return;
                }

                // A failed first read leaves both IsIncompatibleDevice and IsInitialized false, so
                // no status reading starts.
                if (!_dm.ReadInitialDeviceParameter(false, true))
                {
                    return;
                }

                _dm.ReadAdditionalDeviceProperties(_device, _cloudCancel.Token);
                // The list is replaced only on Ok with a result; otherwise it stays empty and
                // ReadMeasurementValues only ends the loading state.
                if (_dm.ReadMeasurementValuesList(out IEnumerable<MeasurementValueDescriptor> values) == ServiceResult.Ok && values != null)
                {
                    _measurementValues = values.ToList();
                }

                IsInitialized = true;
            });

            // Status reading starts only after every step above has succeeded.
            if (IsInitialized)
            {
                Continue();
            }
        }

        /// <summary>
        /// Reads the measured values once and shows them.
        /// </summary>
        public void UpdateView()
        {
            // The read runs on a worker thread; UpdateIconColors is invoked at once on the calling
            // thread, without waiting for it.
            Task.Run(() => ReadMeasurementValues());
            UpdateIconColors?.Invoke();
        }

        /// <summary>
        /// Starts the cyclic status reading again, after the dashboard was covered by another page;
        /// the page stops the scheduler each time it appears, so it is started anew first, as the
        /// parametrization page does.
        /// </summary>
        public void Continue()
        {
            _dm.InitializeScheduler();
            _dm.RegisterStatusReader(OnStatus);
        }

        public void CancelComm()
        {
            // The status reader is unregistered before communication is cancelled.
            _dm.UnregisterStatusReader();
            _dm.CancelCommunication();
        }

        public void CancelCloudCommunication()
        {
            _cloudCancel.Cancel();
        }

        private void OnStatus(DeviceStatus status, MeasurementValue primaryValue, bool invalid)
        {
            // While updates are off the call returns at once, so the measured values are not read
            // either.
            if (!EnableUpdate)
            {
                return;
            }

            // The properties are set on the main thread; OnStatus itself is called by the status
            // reader.
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                if (status != null)
                {
                    StatusText = status.NamurStatusText;
                    _statusDetail = status.DetailStatus;
                    // The enum member's name is used as the icon id, for example "maintenance" for
                    // MaintenanceRequired.
                    NamurIcon = GetStatusIconId(status.NamurStatus).ToString();
                    MValue1Color = GetValueColor(status.NamurStatus);
                }

                // The primary value shows in slot 0 right away; the read below then fills all
                // slots again.
                if (primaryValue != null)
                {
                    SetValue(0, primaryValue);
                }
            });

            // Runs on the status reader's thread, after the UI update was queued, and blocks it
            // until the read ends.
            ReadMeasurementValues();
        }

        private void ReadMeasurementValues()
        {
            if (_measurementValues.Count == 0)
            {
                ThreadHelper.BeginInvokeOnMainThread(() => IsLoadingMv = false);
                return;
            }

            // Builds one request per descriptor for at most the first three; five descriptors give
            // requests for the first three IDs.
            var requests = _measurementValues.Take(3).Select(v => new MeasurementValueRequest { ID = v.ID }).ToList();
            // A failed read keeps the values shown before, and IsLoadingMv stays as it was.
            if (_dm.ReadMeasurementValues(requests, out IEnumerable<MeasurementValue> values) != ServiceResult.Ok || values == null)
            {
                return;
            }

            // The result is materialised once, before the main thread uses it.
            var list = values.ToList();
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                // Bounded by both the returned count and the three slots, so fewer values leave
                // later slots unchanged.
                for (int i = 0; i < list.Count && i < 3; i++)
                {
                    SetValue(i, list[i]);
                }

                if (IsPlicsmobile)
                {
                    // The index of the Select overload is captured per entry, so the third entry's
                    // command calls SwitchPrimaryValue(2).
                    CreatePlicsmobileList?.Invoke(list.Select((v, i) => new PlicsmobileMv
                    {
                        MLabel = v.Label,
                        Tag = _device.DeviceTag,
                        MValueName = v.Label,
                        MValue = FormatValue(v),
                        MvSwitchCommand = new Command(() => SwitchPrimaryValue(i)),
                    }).ToArray());
                }

                IsLoadingMv = false;
            });
        }

        private void SetValue(int index, MeasurementValue value)
        {
            // Index must be 0 to 2, the size of both slot arrays.
            _mValues[index] = FormatValue(value);
            _mValueNames[index] = value.Label;
            // The property name is built from the index, so index 1 notifies MValue2 and
            // MValueName2; renaming those properties breaks the notice.
            OnPropertyChanged($"MValue{index + 1}");
            OnPropertyChanged($"MValueName{index + 1}");
        }

        /// <summary>
        /// Makes the tapped value the primary value of the device's status bar and shows it first.
        /// </summary>
        private void SwitchPrimaryValue(int index)
        {
            // Index 0 is already primary and an index past the list has no descriptor, so both do
            // nothing. For a list A, B, C, a tap on index 2 gives C, A, B.
            if (index <= 0 || index >= _measurementValues.Count)
            {
                return;
            }

            var selected = _measurementValues[index];
            _measurementValues.RemoveAt(index);
            _measurementValues.Insert(0, selected);
            // Tells the device model which value the status bar shows.
            _dm.SetStatusBarSettings(selected.ID);
            // Reads again on a worker thread, so the slots follow the new order.
            Task.Run(() => ReadMeasurementValues());
        }

        private static string FormatValue(MeasurementValue value)
        {
            // Value "12.5" with unit "m" gives "12.5 m"; an empty or null unit gives the value
            // alone.
            return string.IsNullOrEmpty(value.Unit) ? value.FormattedValue : $"{value.FormattedValue} {value.Unit}";
        }

        /// <summary>
        /// Maps each NAMUR status to its icon; any other value gives the invisible icon.
        /// </summary>
        private static DtmMethodsBase.StatusIconId GetStatusIconId(NamurStatus status)
        {
            switch (status)
            {
                case NamurStatus.Ok:
                    return DtmMethodsBase.StatusIconId.ok;
                case NamurStatus.FunctionCheck:
                    return DtmMethodsBase.StatusIconId.temporarilyInvalid;
                case NamurStatus.MaintenanceRequired:
                    return DtmMethodsBase.StatusIconId.maintenance;
                case NamurStatus.OutOfSpecification:
                    return DtmMethodsBase.StatusIconId.warning;
                case NamurStatus.Failure:
                    return DtmMethodsBase.StatusIconId.error;
                default:
                    return DtmMethodsBase.StatusIconId.unvisible;
            }
        }

        /// <summary>
        /// Ok and any status not listed share the Ok colour.
        /// </summary>
        private static Color GetValueColor(NamurStatus status)
        {
            switch (status)
            {
                case NamurStatus.FunctionCheck:
                    return ZalvarenColors.DashboardPrimaryValueColor_FunctionCheck;
                case NamurStatus.MaintenanceRequired:
                    return ZalvarenColors.DashboardPrimaryValueColor_MaintenanceRequired;
                case NamurStatus.OutOfSpecification:
                    return ZalvarenColors.DashboardPrimaryValueColor_OutOfSpecification;
                case NamurStatus.Failure:
                    return ZalvarenColors.DashboardPrimaryValueColor_Failure;
                default:
                    return ZalvarenColors.DashboardPrimaryValueColor_Ok;
            }
        }
    }
}
