/*
 * Holds the state of the diagnostics pages of one device. Reads go through Diagnosis, and each
 * read replaces a bound property; failed reads yield empty lists. ReadMainPageInitialValues must
 * run first, because it loads the device information that keys the stored measurement choices.
 * Echo curve and status bar refreshing run in the background until their Stop method or their loop
 * condition ends them. Generation counters ensure that a stopped run never outlives a newer one.
 * Pop-ups change selections, store them in the key-value store, and start a new read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using JalvaVio.App.View.Core;
using Xamarin.Forms;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Pages;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.ViewModelBase;
using Zalvaren.App.SerialNumberSearch.Contracts.DataObjects;
using Zalvaren.App.SerialNumberSearch.Contracts.Enums;
using Zalvaren.App.SerialNumberSearch.Contracts.Interfaces;
using Zalvaren.App.View.Core.Styles;
using Zalvaren.App.View.Core.ZalvarenControls;

namespace NormeBex.View.ViewModel.DIG
{
    /// <summary>
    /// Shared by all diagnostics pages of one connected device (phone and tablet): device
    /// information and order texts, two selectable measurement values with their peaks, the
    /// diagnosis value groups, the event log, the echo curve, the serial number search, and the
    /// status bars that are refreshed while the pages are open.
    /// </summary>
    public class DiagnosticsViewModel : ViewModelBase
    {
        /// <summary>
        /// Keys for the key-value store. The measurement key has the slot number and the device key
        /// appended, the peak key only the slot number, and the other two are used as they stand.
        /// </summary>
        private const string SelectedMeasurementKey = "com.zalvaren.tools.diagnostics.selected.measurement";
        private const string SelectedPeakKey = "com.zalvaren.tools.diagnostics.selected.peak";
        private const string StatusBarMeasurementKey = "com.zalvaren.tools.diagnostics.statusbar.measurement";
        private const string RefreshIntervalKey = "com.zalvaren.tools.diagnostics.refresh.interval";
        /// <summary>
        /// Choices, in seconds, offered by the refresh interval pop-up. The first one is used when
        /// no interval is stored.
        /// </summary>
        private static readonly int[] RefreshIntervals = { 1, 2, 5, 10, 30 };

        private readonly ILocalizationManager _localizer;
        private readonly IKeyValueStore _keyValueStore;
        /// <summary>
        /// Every status bar created for this device. RefreshStatusBars updates all of them from a
        /// single read.
        /// </summary>
        private readonly List<StatusBarView> _statusBars = new List<StatusBarView>();
        /// <summary>
        /// Three entries: Default, Min and Max. Index 0 is the fallback whenever no stored or
        /// selected peak fits.
        /// </summary>
        private readonly List<MeasurementValuePeakDescription> _peakDescriptions;
        private EchoCurveSettingsViewModel _vmSettings;
        /// <summary>
        /// Replaced by CancelCommunication. Each read takes the token that is current when it
        /// starts, so later reads are not cancelled.
        /// </summary>
        private CancellationTokenSource _cancel = new CancellationTokenSource();
        /// <summary>
        /// Each start increments a counter and captures its value; each stop increments it again. A
        /// running loop or timer that sees a different value ends itself.
        /// </summary>
        private int _statusBarRefreshGeneration;
        private int _echoCurveRefreshGeneration;

        private bool _hasSettings;
        private bool _showMeasurement;
        private bool _showEchoCurve;
        private bool _showState;
        private bool _showEvents;
        private bool _showDeviceInfo;
        private bool _showSerialSearch;
        private bool _showEchoCurveSettings;
        private bool _showMeasurementSettingsPhone;
        private bool _isBusy;
        private string _headerText;
        /// <summary>
        /// At first only the measurement button is styled as active.
        /// </summary>
        private Style _measurmentButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsActive;
        private Style _echoCurveButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
        private Style _stateButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
        private Style _eventsButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
        private Style _deviceInfoButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
        private Style _serialSearchButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
        private List<DiagnosticsPhoneMenuItem> _diagnosticsPhoneMenuItems;
        private double _diagnosticsPhoneMenuHeight;
        private IEnumerable<DiagnosticValueGroup> _diagnosticValueGroups;
        private IEnumerable<DiagnosticValue> _diagnosticValues;
        private List<DiagnosticsEventLogItem> _diagnosticsEventLogItems;
        private DiagnosticsEventLogItem _selectedDiagnosticsEventLogItem;
        private IEnumerable<DiagnosticValue> _diagnosticsDeviceInformationAsList;
        private IEnumerable<OrderText> _orderTexts;
        private MeasurementValueDescriptor _selectedMeasurementValueDescriptor1;
        private MeasurementValueDescriptor _selectedMeasurementValueDescriptor2;
        private MeasurementValuePeakDescription _selectedPeak1;
        private MeasurementValuePeakDescription _selectedPeak2;
        private string _measurementValue1;
        private string _measurementValue2;
        private int _refreshInterval;

        public DiagnosticsViewModel(IDiagnosis diagnosis)
        {
            Diagnosis = diagnosis;
            _localizer = Ioc.Current.GetInstance<ILocalizationManager>();
            _keyValueStore = Ioc.Current.GetInstance<IKeyValueStore>();

            _peakDescriptions = new List<MeasurementValuePeakDescription>
            {
                new MeasurementValuePeakDescription { Label = _localizer.GetRessource("2001"), MeasurementValuePeakType = MeasurementValuePeakType.Default },
                new MeasurementValuePeakDescription { Label = "Min", MeasurementValuePeakType = MeasurementValuePeakType.Minimum },
                new MeasurementValuePeakDescription { Label = "Max", MeasurementValuePeakType = MeasurementValuePeakType.Maximum }
            };
            // Both slots start on the Default peak until stored choices are loaded.
            _selectedPeak1 = _peakDescriptions[0];
            _selectedPeak2 = _peakDescriptions[0];
            // A stored interval wins; otherwise the first choice, 1 second, is used.
            _refreshInterval = _keyValueStore.Contains(RefreshIntervalKey) ? _keyValueStore.Load<int>(RefreshIntervalKey) : RefreshIntervals[0];
            _headerText = _localizer.GetRessource("2001");
            // The tablet page opens on the measurements; the phone pages show them on a page of
            // their own.
            _showMeasurement = Device.Idiom == TargetIdiom.Tablet;

            // The reads run on a pool thread, so the device call does not block the UI.
            RefreshDiagnosticMeasurementsCommand = new Command(() => Task.Run(ReadSelectedMeasurementValues));
            RefreshEchoCurveCommand = new Command(() => Task.Run(ReadEchoCurve));
            // Does nothing while no echo curve control has been attached.
            UnZoomEchoCurveCommand = new Command(() => VmEchoViewModel?.UnZoom());
            ToggleEchoCurveSettingsCommand = new Command(ToggleEchoCurveSettings);
        }

        #region Device and collections

        public IDiagnosis Diagnosis { get; }

        /// <summary>
        /// Set only by a successful ReadDeviceInformation. A failed read clears the list below but
        /// keeps this value.
        /// </summary>
        public DeviceInformation DiagnosticsDeviceInformation { get; private set; }

        public IEnumerable<DiagnosticValue> DiagnosticsDeviceInformationAsList
        {
            get => _diagnosticsDeviceInformationAsList;
            set => SetProperty(ref _diagnosticsDeviceInformationAsList, value);
        }

        public IEnumerable<OrderText> OrderTexts
        {
            get => _orderTexts;
            set => SetProperty(ref _orderTexts, value);
        }

        /// <summary>
        /// Null until ReadMainPageInitialValues reads the list. The pop-ups treat null as an empty
        /// list.
        /// </summary>
        public IEnumerable<MeasurementValueDescriptor> DiagnosticMeasurementValueDescriptors { get; private set; }

        public IEnumerable<DiagnosticValueGroup> DiagnosticValueGroups
        {
            get => _diagnosticValueGroups;
            set => SetProperty(ref _diagnosticValueGroups, value);
        }

        /// <summary>
        /// A plain property that raises no change notice.
        /// </summary>
        public DiagnosticValueGroup SelectedDiagnosticValueGroup { get; set; }

        public IEnumerable<DiagnosticValue> DiagnosticValues
        {
            get => _diagnosticValues;
            set => SetProperty(ref _diagnosticValues, value);
        }

        public List<DiagnosticsEventLogItem> DiagnosticsEventLogItems
        {
            get => _diagnosticsEventLogItems;
            set => SetProperty(ref _diagnosticsEventLogItems, value);
        }

        public DiagnosticsEventLogItem SelectedDiagnosticsEventLogItem
        {
            get => _selectedDiagnosticsEventLogItem;
            set => SetProperty(ref _selectedDiagnosticsEventLogItem, value);
        }

        /// <summary>
        /// Set only when a search succeeds with a model. Failed searches leave the last result in
        /// place.
        /// </summary>
        public SerialNumberDto SearchSerialNumberResult { get; private set; }

        public List<DiagnosticsPhoneMenuItem> DiagnosticsPhoneMenuItems
        {
            get => _diagnosticsPhoneMenuItems;
            set => SetProperty(ref _diagnosticsPhoneMenuItems, value);
        }

        public double DiagnosticsPhoneMenuHeight
        {
            get => _diagnosticsPhoneMenuHeight;
            set => SetProperty(ref _diagnosticsPhoneMenuHeight, value);
        }

        #endregion

        #region Tabs and buttons

        public string HeaderText
        {
            get => _headerText;
            set => SetProperty(ref _headerText, value);
        }

        public bool HasSettings
        {
            get => _hasSettings;
            set => SetProperty(ref _hasSettings, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public bool ShowMeasurement
        {
            get => _showMeasurement;
            set => SetProperty(ref _showMeasurement, value);
        }

        /// <summary>
        /// Showing the echo curve starts its automatic refresh when that is switched on.
        /// </summary>
        [DependentProperties(nameof(EchoCurveVisibility))]
        public bool ShowEchoCurve
        {
            get => _showEchoCurve;
            set
            {
                // Refreshing starts only when SetProperty reports a change to true, the settings
                // exist, and their automatic refresh is on. Hiding the curve does not stop
                // anything here; the refresh loop sees ShowEchoCurve as false and ends.
                if (SetProperty(ref _showEchoCurve, value) && value && _vmSettings != null && _vmSettings.IsAutomaticEchoCurveRefreshActive)
                {
                    StartAutomaticEchoCurveRefreshing();
                }
            }
        }

        public bool ShowState
        {
            get => _showState;
            set => SetProperty(ref _showState, value);
        }

        public bool ShowEvents
        {
            get => _showEvents;
            set => SetProperty(ref _showEvents, value);
        }

        public bool ShowDeviceInfo
        {
            get => _showDeviceInfo;
            set => SetProperty(ref _showDeviceInfo, value);
        }

        public bool ShowSerialSearch
        {
            get => _showSerialSearch;
            set => SetProperty(ref _showSerialSearch, value);
        }

        [DependentProperties(nameof(EchoCurveVisibility))]
        public bool ShowEchoCurveSettings
        {
            get => _showEchoCurveSettings;
            set => SetProperty(ref _showEchoCurveSettings, value);
        }

        /// <summary>
        /// The echo curve and its settings panel share one place; the curve shows while the panel
        /// is closed.
        /// </summary>
        public bool EchoCurveVisibility => !ShowEchoCurveSettings;

        public bool ShowMeasurementSettingsPhone
        {
            get => _showMeasurementSettingsPhone;
            set => SetProperty(ref _showMeasurementSettingsPhone, value);
        }

        public Style MeasurmentButtonStyle
        {
            get => _measurmentButtonStyle;
            set => SetProperty(ref _measurmentButtonStyle, value);
        }

        public Style EchoCurveButtonStyle
        {
            get => _echoCurveButtonStyle;
            set => SetProperty(ref _echoCurveButtonStyle, value);
        }

        public Style StateButtonStyle
        {
            get => _stateButtonStyle;
            set => SetProperty(ref _stateButtonStyle, value);
        }

        public Style EventsButtonStyle
        {
            get => _eventsButtonStyle;
            set => SetProperty(ref _eventsButtonStyle, value);
        }

        public Style DeviceInfoButtonStyle
        {
            get => _deviceInfoButtonStyle;
            set => SetProperty(ref _deviceInfoButtonStyle, value);
        }

        public Style SerialSearchButtonStyle
        {
            get => _serialSearchButtonStyle;
            set => SetProperty(ref _serialSearchButtonStyle, value);
        }

        public ICommand RefreshDiagnosticMeasurementsCommand { get; }
        public ICommand RefreshEchoCurveCommand { get; }
        public ICommand UnZoomEchoCurveCommand { get; }
        public ICommand ToggleEchoCurveSettingsCommand { get; }

        public void ToggleEchoCurveSettings()
        {
            // Flips between the settings panel and the curve; EchoCurveVisibility follows as the
            // opposite.
            ShowEchoCurveSettings = !ShowEchoCurveSettings;
        }

        #endregion

        #region Measurements

        [DependentProperties(nameof(Measurement1Description))]
        public MeasurementValueDescriptor SelectedMeasurementValueDescriptor1
        {
            get => _selectedMeasurementValueDescriptor1;
            set => SetProperty(ref _selectedMeasurementValueDescriptor1, value);
        }

        [DependentProperties(nameof(Measurement2Description))]
        public MeasurementValueDescriptor SelectedMeasurementValueDescriptor2
        {
            get => _selectedMeasurementValueDescriptor2;
            set => SetProperty(ref _selectedMeasurementValueDescriptor2, value);
        }

        [DependentProperties(nameof(Measurement1PeakDescription))]
        public MeasurementValuePeakDescription SelectedPeak1
        {
            get => _selectedPeak1;
            set => SetProperty(ref _selectedPeak1, value);
        }

        [DependentProperties(nameof(Measurement2PeakDescription))]
        public MeasurementValuePeakDescription SelectedPeak2
        {
            get => _selectedPeak2;
            set => SetProperty(ref _selectedPeak2, value);
        }

        /// <summary>
        /// These texts are null while nothing is selected in the slot.
        /// </summary>
        public string Measurement1Description => SelectedMeasurementValueDescriptor1?.Label;
        public string Measurement2Description => SelectedMeasurementValueDescriptor2?.Label;
        public string Measurement1PeakDescription => SelectedPeak1?.Label;
        public string Measurement2PeakDescription => SelectedPeak2?.Label;

        public string MeasurementValue1
        {
            get => _measurementValue1;
            set => SetProperty(ref _measurementValue1, value);
        }

        public string MeasurementValue2
        {
            get => _measurementValue2;
            set => SetProperty(ref _measurementValue2, value);
        }

        [DependentProperties(nameof(RefreshIntervalText))]
        public int RefreshInterval
        {
            get => _refreshInterval;
            set => SetProperty(ref _refreshInterval, value);
        }

        /// <summary>
        /// For example, an interval of 5 shows as "5 s".
        /// </summary>
        public string RefreshIntervalText => RefreshInterval + " s";

        #endregion

        #region Reading

        /// <summary>
        /// Device information, the measurement values the device offers, the two selected ones
        /// (as last chosen for this device type, else the first two) and their values.
        /// </summary>
        public void ReadMainPageInitialValues()
        {
            // The finally block clears IsBusy even when a read throws.
            IsBusy = true;
            try
            {
                // Runs first, because DeviceKey is built from the device information and the
                // stored selections below are loaded with it.
                ReadDeviceInformation();

                if (Diagnosis.ReadMeasurementValuesList(out var descriptors) == ServiceResult.Success && descriptors != null)
                {
                    DiagnosticMeasurementValueDescriptors = descriptors.ToList();
                    var list = DiagnosticMeasurementValueDescriptors.ToList();
                    // A stored choice wins when the device still offers that ID. Otherwise slot 1
                    // takes the first descriptor and slot 2 the second; with only one descriptor,
                    // slot 2 stays null.
                    SelectedMeasurementValueDescriptor1 = LoadSelectedMeasurement(1, list) ?? list.FirstOrDefault();
                    SelectedMeasurementValueDescriptor2 = LoadSelectedMeasurement(2, list) ?? list.Skip(1).FirstOrDefault();
                    // Peaks are loaded only after a successful list read; otherwise both keep
                    // their current values.
                    SelectedPeak1 = LoadSelectedPeak(1);
                    SelectedPeak2 = LoadSelectedPeak(2);
                }

                // Also runs when the list read failed, using whatever selections are already set.
                ReadSelectedMeasurementValues();
            }
            finally
            {
                IsBusy = false;
            }
        }

        public void ReadDeviceInformation()
        {
            // On failure the list becomes empty instead of null, so the bound list shows nothing.
            if (Diagnosis.ReadDeviceInformation(out var info) != ServiceResult.Success || info == null)
            {
                DiagnosticsDeviceInformationAsList = new List<DiagnosticValue>();
                return;
            }

            DiagnosticsDeviceInformation = info;
            var items = new List<DiagnosticValue>();
            // Fields with a null or empty value are left out, so only the rows the device reported
            // appear.
            void Add(string description, string value)
            {
                if (!string.IsNullOrEmpty(value))
                {
                    items.Add(new DiagnosticValue { Label = description, Value = value });
                }
            }

            // Only the name label is localized; the other labels are fixed English text.
            Add(_localizer.GetRessource("Kopf_sId_171018_163"), info.Name);
            Add("Tag", info.Tag);
            Add("Serial number", info.SerialNumber);
            Add("Type", info.TypeNumber);
            Add("Software", info.SoftwareVersion);
            Add("Hardware", info.HardwareVersion);
            Add("Address", info.DeviceAddress);
            Add("Calibration", info.CalibrationDate);
            Add("Last modification", info.LastModificationDate);
            Add("PLICSCOM serial number", info.PlicscomSerialnumber);
            Add("PLICSCOM version", info.PlicscomVersion);
            DiagnosticsDeviceInformationAsList = items;
        }

        public void ReadOrderTexts(Action<int> progress)
        {
            // A failed read, or a null result, becomes an empty list, so bound views never receive
            // null.
            OrderTexts = Diagnosis.ReadOrderText(out var orderTexts, progress) == ServiceResult.Success
                ? (orderTexts ?? Enumerable.Empty<OrderText>()).ToList()
                : new List<OrderText>();
        }

        public void ReadDiagnosisGroups()
        {
            DiagnosticValueGroups = Diagnosis.ReadDiagnosisGroups(out var groups) == ServiceResult.Success
                ? (groups ?? Enumerable.Empty<DiagnosticValueGroup>()).ToList()
                : new List<DiagnosticValueGroup>();
        }

        public void ReadDiagnosisValues(DiagnosticValueGroup group)
        {
            // A null group yields an empty list without calling the device.
            DiagnosticValues = group != null && Diagnosis.ReadDiagnosisValues(group, out var values) == ServiceResult.Success
                ? (values ?? Enumerable.Empty<DiagnosticValue>()).ToList()
                : new List<DiagnosticValue>();
        }

        /// <summary>
        /// The newest entry first.
        /// </summary>
        public void ReadEventLog(Action<int> progress)
        {
            // Entries are sorted newest first; for example, events at 10:00 and 11:00 are listed
            // as 11:00, then 10:00. Cancelling via CancelCommunication ends this read.
            DiagnosticsEventLogItems = Diagnosis.ReadEventLog(out var eventLog, progress, _cancel.Token) == ServiceResult.Success && eventLog?.Items != null
                ? eventLog.Items.OrderByDescending(i => i.EventDate).Select(i => new DiagnosticsEventLogItem(i)).ToList()
                : new List<DiagnosticsEventLogItem>();
        }

        /// <summary>
        /// Whether the device holds events that were not read yet.
        /// </summary>
        public bool ReadEventLogNew()
        {
            // False also when the check itself fails.
            return Diagnosis.CheckForNewEventData(out var newDataAvailable) == ServiceResult.Success && newDataAvailable;
        }

        public void ReadSelectedMeasurementValues()
        {
            // Slots with no descriptor or an empty ID are skipped, so one selected measurement
            // produces one request. Peaks are requested only for descriptors that have them.
            var requests = new[] { SelectedMeasurementValueDescriptor1, SelectedMeasurementValueDescriptor2 }
                .Where(d => !string.IsNullOrEmpty(d?.ID))
                .Select(d => new MeasurementValueRequest { ID = d.ID, ReadPeakValues = d.HasPeakValues })
                .ToList();
            // With nothing to read, both value texts keep their old content.
            if (requests.Count == 0)
            {
                return;
            }

            // A failed read also keeps the old texts instead of clearing them.
            if (Diagnosis.ReadMeasurementValues(requests, out var values) != ServiceResult.Success || values == null)
            {
                return;
            }

            var list = values.ToList();
            // Results are matched by ID, so their order does not matter. A slot with no matching
            // result becomes null.
            MeasurementValue1 = FormatValue(list.FirstOrDefault(v => v.ID == SelectedMeasurementValueDescriptor1?.ID), SelectedPeak1);
            MeasurementValue2 = FormatValue(list.FirstOrDefault(v => v.ID == SelectedMeasurementValueDescriptor2?.ID), SelectedPeak2);
        }

        private static string FormatValue(MeasurementValue value, MeasurementValuePeakDescription peak)
        {
            if (value == null)
            {
                return null;
            }

            // Min or Max shows the recorded peak, or the current value when no peak was returned.
            // Default and a null peak show the current value.
            switch (peak?.MeasurementValuePeakType)
            {
                case MeasurementValuePeakType.Minimum:
                    return value.MinValue?.FormattedValue ?? value.FormattedValue;
                case MeasurementValuePeakType.Maximum:
                    return value.MaxValue?.FormattedValue ?? value.FormattedValue;
                default:
                    return value.FormattedValue;
            }
        }

        public void CancelCommunication()
        {
            // The old source is cancelled before being replaced, so running reads stop while later
            // reads get a live token. The device's own cancel call follows.
            _cancel.Cancel();
            _cancel = new CancellationTokenSource();
            Diagnosis.CancelCommunication();
        }

        /// <summary>
        /// Searches the connected device's serial number once; the callback gets the result.
        /// </summary>
        public void SearchSerialNumber(Action<SerialNumberSearchResult> finished)
        {
            // Captured before the task starts. It is null when device information was never read.
            var serialNumber = DiagnosticsDeviceInformation?.SerialNumber;
            Task.Run(async () =>
            {
                SerialNumberSearchResult result;
                try
                {
                    var manager = Ioc.Current.GetInstance<ISerialNumberSearchManager>();
                    result = await manager.SearchSerialNumberAsync(serialNumber).ConfigureAwait(false);
                    // Feature information is fetched only for a successful search with a model. A
                    // null answer becomes an empty list, so the model never holds null.
                    if (result.ResultType == ResultTypeEnum.Success && result.SerialNumberModel != null)
                    {
                        result.SerialNumberModel.SerialNumberFeatureInfos =
                            await manager.GetSerialNumberFeatureInformationAsync(serialNumber).ConfigureAwait(false)
                            ?? new List<Zalvaren.App.SerialNumberSearch.Contracts.Models.SerialNumberFeatureInformation>();
                        SearchSerialNumberResult = result.SerialNumberModel;
                    }
                }
                catch (Exception)
                {
                    // Any exception from either call becomes an Error result, so finished is still
                    // called exactly once.
                    result = new SerialNumberSearchResult { ResultType = ResultTypeEnum.Error };
                }

                // The callback runs on the pool thread, not the main thread.
                finished?.Invoke(result);
            });
        }

        #endregion

        #region Echo curve

        public EchoCurveSettingsViewModel VmSettings
        {
            get
            {
                if (_vmSettings == null)
                {
                    // Created on first use, together with its change handler, so the handler is
                    // attached only once.
                    _vmSettings = new EchoCurveSettingsViewModel(Diagnosis);
                    _vmSettings.IsAutomaticEchoCurveRefreshActiveChanged += active =>
                    {
                        // Switching refresh on starts it only while the curve is shown; otherwise
                        // the ShowEchoCurve setter starts it later. Switching it off always stops
                        // it.
                        if (active && ShowEchoCurve)
                        {
                            StartAutomaticEchoCurveRefreshing();
                        }
                        else if (!active)
                        {
                            StopAutomaticEchoCurveRefreshing();
                        }
                    };
                }

                return _vmSettings;
            }
        }

        public EchoCurveControlViewModel VmEchoViewModel { get; set; }

        public EchoDiagram EchoDiagramData { get; private set; }

        public bool IsAutomaticEchoCurveRefreshing { get; private set; }

        /// <summary>
        /// Reads the selected curves and hands them to the shown echo curve.
        /// </summary>
        public void ReadEchoCurve()
        {
            IsBusy = true;
            try
            {
                // The settings choose high or low resolution and which curves are read.
                var resolution = VmSettings.IsFullResolution ? EchoCurveTypes.Resolution.High : EchoCurveTypes.Resolution.Low;
                if (Diagnosis.ReadEchoCurveData(VmSettings.GetSelection(), resolution, out var data, null) == ServiceResult.Success && data != null)
                {
                    EchoDiagramData = data;
                    // The data is stored here first; the chart update is posted to the main
                    // thread, and skipped if no curve control is attached.
                    ThreadHelper.BeginInvokeOnMainThread(() => VmEchoViewModel?.EchoCurveUpdate(data));
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Reads the echo curve again and again while the echo curve is shown and its automatic
        /// refresh is switched on.
        /// </summary>
        public void StartAutomaticEchoCurveRefreshing()
        {
            // A second start while a loop is running does nothing.
            if (IsAutomaticEchoCurveRefreshing)
            {
                return;
            }

            IsAutomaticEchoCurveRefreshing = true;
            var generation = ++_echoCurveRefreshGeneration;
            Task.Run(() =>
            {
                // The do-while reads at least once and then reads again immediately, with no
                // pause. It continues while the generation is unchanged, the curve is shown and
                // automatic refresh is on.
                do
                {
                    ReadEchoCurve();
                }
                while (generation == _echoCurveRefreshGeneration && ShowEchoCurve && VmSettings.IsAutomaticEchoCurveRefreshActive);

                // The flag is cleared only by the loop of the current generation. Example: start
                // (1), stop (2), start (3); loop 1 finishes its read, sees 3, and leaves the flag
                // of loop 3 set.
                if (generation == _echoCurveRefreshGeneration)
                {
                    IsAutomaticEchoCurveRefreshing = false;
                }
            });
        }

        public void StopAutomaticEchoCurveRefreshing()
        {
            // Makes the running loop exit after its current read; the read in progress is not
            // interrupted.
            _echoCurveRefreshGeneration++;
            IsAutomaticEchoCurveRefreshing = false;
        }

        #endregion

        #region Status bar

        public bool IsAutomaticStatusBarInfoRefreshing { get; private set; }

        /// <summary>
        /// A status bar for the page; all status bars of this device are refreshed together.
        /// </summary>
        public StatusBarView GenerateStatusBarView(Page page, RelativeLayout rootLayout)
        {
            // Alerts from the status bar are posted to the main thread of the given page. Tapping
            // its measurement opens the selection pop-up on the given layout.
            var statusBar = new StatusBarView(Diagnosis as DeviceDataModel,
                (caption, message, ok) => ThreadHelper.BeginInvokeOnMainThread(() => page.DisplayAlert(caption, message, ok)),
                () => ShowStatusBarMeasurementSelectionPopUp(rootLayout));
            _statusBars.Add(statusBar);
            return statusBar;
        }

        /// <summary>
        /// Reads the status bar value every refresh interval, and the selected measurement values
        /// as well while they are shown.
        /// </summary>
        public void StartAutomaticStatusBarInfoRefreshing()
        {
            if (IsAutomaticStatusBarInfoRefreshing)
            {
                return;
            }

            IsAutomaticStatusBarInfoRefreshing = true;
            var generation = ++_statusBarRefreshGeneration;
            // The interval is fixed when the timer starts, so a new interval needs a restart.
            Device.StartTimer(TimeSpan.FromSeconds(RefreshInterval), () =>
            {
                // Returning false ends the timer once Stop or a restart has changed the
                // generation.
                if (generation != _statusBarRefreshGeneration)
                {
                    return false;
                }

                // The reads run on a pool thread and the tick does not wait for them; returning
                // true keeps the timer running.
                Task.Run(() =>
                {
                    RefreshStatusBars();
                    // The measurement values are read only while the measurements are shown.
                    if (ShowMeasurement)
                    {
                        ReadSelectedMeasurementValues();
                    }
                });
                return true;
            });
        }

        public void StopAutomaticStatusBarInfoRefreshing()
        {
            _statusBarRefreshGeneration++;
            IsAutomaticStatusBarInfoRefreshing = false;
        }

        private void RefreshStatusBars()
        {
            // The measurement chosen for the status bar wins; otherwise the first selected
            // measurement is used. With neither, nothing is read.
            var measurementId = _keyValueStore.Load<string>(StatusBarMeasurementKey) ?? SelectedMeasurementValueDescriptor1?.ID;
            if (string.IsNullOrEmpty(measurementId))
            {
                return;
            }

            // A failed read leaves the status bars as they were.
            if (Diagnosis.ReadStatusbarInfo(measurementId, out var status, out var value, _cancel.Token) != ServiceResult.Success)
            {
                return;
            }

            // One read feeds all the bars, updated on the main thread together with the device
            // tag.
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                foreach (var statusBar in _statusBars)
                {
                    statusBar.ViewModel.SetData(value, DiagnosticsDeviceInformation?.Tag, status);
                }
            });
        }

        #endregion

        #region Pop-ups

        public void ShowMeasurment1SelectionPopUp(RelativeLayout rootLayout, Action selected, Action canceled)
        {
            // Only slot 1 passes a cancel action to the pop-up.
            ShowMeasurementSelection(rootLayout, SelectedMeasurementValueDescriptor1, descriptor =>
            {
                SelectedMeasurementValueDescriptor1 = descriptor;
                // The choice is stored for this device key and then read at once by
                // ShowMeasurementSelection.
                StoreSelectedMeasurement(1, descriptor);
                selected?.Invoke();
            }, canceled);
        }

        public void ShowMeasurment2SelectionPopUp(RelativeLayout rootLayout, Action selected)
        {
            ShowMeasurementSelection(rootLayout, SelectedMeasurementValueDescriptor2, descriptor =>
            {
                SelectedMeasurementValueDescriptor2 = descriptor;
                StoreSelectedMeasurement(2, descriptor);
                selected?.Invoke();
            }, null);
        }

        public void ShowMeasurment1PeakSelectionPopUp(RelativeLayout rootLayout)
        {
            ShowPeakSelection(rootLayout, SelectedPeak1, peak =>
            {
                SelectedPeak1 = peak;
                // The peak is stored under the slot only, e.g. the key plus "1", so it is shared
                // by all device types.
                _keyValueStore.Save(SelectedPeakKey + 1, (int)peak.MeasurementValuePeakType);
            });
        }

        public void ShowMeasurment2PeakSelectionPopUp(RelativeLayout rootLayout)
        {
            ShowPeakSelection(rootLayout, SelectedPeak2, peak =>
            {
                SelectedPeak2 = peak;
                _keyValueStore.Save(SelectedPeakKey + 2, (int)peak.MeasurementValuePeakType);
            });
        }

        public void ShowRefreshTimerPopUp(RelativeLayout rootLayout)
        {
            // Lists the intervals as "n s" and marks the current one.
            ZalvarenPopUp.ShowSingleListPopUp(rootLayout, RefreshIntervalText, RefreshIntervals,
                i => i + " s",
                i => i == RefreshInterval,
                (i, _) =>
                {
                    RefreshInterval = i;
                    _keyValueStore.Save(RefreshIntervalKey, i);
                    // A running timer keeps its old interval, so it is stopped and started again
                    // to use the new one.
                    if (IsAutomaticStatusBarInfoRefreshing)
                    {
                        StopAutomaticStatusBarInfoRefreshing();
                        StartAutomaticStatusBarInfoRefreshing();
                    }
                },
                null);
        }

        private void ShowStatusBarMeasurementSelectionPopUp(RelativeLayout rootLayout)
        {
            // The same fallback as RefreshStatusBars, so the pop-up marks the measurement that the
            // bars actually show.
            var current = _keyValueStore.Load<string>(StatusBarMeasurementKey) ?? SelectedMeasurementValueDescriptor1?.ID;
            ZalvarenPopUp.ShowSingleListPopUp(rootLayout, _localizer.GetRessource("2001"), DiagnosticMeasurementValueDescriptors ?? Enumerable.Empty<MeasurementValueDescriptor>(),
                d => d.Label,
                d => d.ID == current,
                (d, _) =>
                {
                    // The choice is global, not per device; the bars are read again at once on a
                    // pool thread.
                    _keyValueStore.Save(StatusBarMeasurementKey, d.ID);
                    Task.Run(RefreshStatusBars);
                },
                null);
        }

        private void ShowMeasurementSelection(RelativeLayout rootLayout, MeasurementValueDescriptor current, Action<MeasurementValueDescriptor> selected, Action canceled)
        {
            // The current descriptor is marked by ID, and null marks none.
            ZalvarenPopUp.ShowSingleListPopUp(rootLayout, _localizer.GetRessource("2001"), DiagnosticMeasurementValueDescriptors ?? Enumerable.Empty<MeasurementValueDescriptor>(),
                d => d.Label,
                d => d.ID == current?.ID,
                (d, _) =>
                {
                    // The caller's action updates and stores the selection before the values are
                    // read again.
                    selected(d);
                    Task.Run(ReadSelectedMeasurementValues);
                },
                canceled);
        }

        private void ShowPeakSelection(RelativeLayout rootLayout, MeasurementValuePeakDescription current, Action<MeasurementValuePeakDescription> selected)
        {
            // The pop-up title is the current peak's label.
            ZalvarenPopUp.ShowSingleListPopUp(rootLayout, current?.Label, _peakDescriptions,
                p => p.Label,
                p => p.MeasurementValuePeakType == current?.MeasurementValuePeakType,
                (p, _) =>
                {
                    selected(p);
                    Task.Run(ReadSelectedMeasurementValues);
                },
                null);
        }

        #endregion

        #region Stored selection

        /// <summary>
        /// Type number, else device name, else an empty suffix. Before device information is read,
        /// all devices share the unsuffixed keys.
        /// </summary>
        private string DeviceKey => DiagnosticsDeviceInformation?.TypeNumber ?? DiagnosticsDeviceInformation?.Name ?? string.Empty;

        private MeasurementValueDescriptor LoadSelectedMeasurement(int slot, List<MeasurementValueDescriptor> descriptors)
        {
            // For example, slot 2 on a device whose type number is "T" uses the
            // selected-measurement key followed by "2T".
            var id = _keyValueStore.Load<string>(SelectedMeasurementKey + slot + DeviceKey);
            // A missing entry, or an ID the device no longer offers, gives null, and the caller
            // then picks a default.
            return id == null ? null : descriptors.FirstOrDefault(d => d.ID == id);
        }

        private void StoreSelectedMeasurement(int slot, MeasurementValueDescriptor descriptor)
        {
            // Storing a null descriptor saves a null ID, which loads as no choice.
            _keyValueStore.Save(SelectedMeasurementKey + slot + DeviceKey, descriptor?.ID);
        }

        private MeasurementValuePeakDescription LoadSelectedPeak(int slot)
        {
            // The stored integer is cast back to the peak type.
            var type = (MeasurementValuePeakType)_keyValueStore.Load<int>(SelectedPeakKey + slot);
            // A value that matches none of the three entries falls back to Default.
            return _peakDescriptions.FirstOrDefault(p => p.MeasurementValuePeakType == type) ?? _peakDescriptions[0];
        }

        #endregion
    }
}
