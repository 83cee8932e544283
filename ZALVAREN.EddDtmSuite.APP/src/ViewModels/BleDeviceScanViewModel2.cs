using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Mock;
using Zalvaren.App.Core.ViewModelBase;
using JalvaVio.App.View.Core;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// View model of <see cref="BleDeviceScanView2"/>: the devices found by the Bluetooth scan of
    /// a <see cref="BleDeviceSearchModel"/> and, in demo mode, the app's demo devices, each list
    /// filtered by the text of its search bar.
    /// </summary>
    public class BleDeviceScanViewModel2 : ViewModelBase
    {
        /// <summary>
        /// Why a scan is (re)started.
        /// </summary>
        public enum RestartModes
        {
            Initial,
            FromNavigateBack,
            FromSleep,
            ResetList,
        }

        private static string _latestUsedSensor;

        private readonly BleDeviceSearchModel _searchModel;
        private bool _isScanRunning;
        private bool _isInDemoMode;
        private string _filterQuery;
        private string _latestUsedSerialNumber;
        private double _deviceListHeight = -1;
        private ObservableCollection<VvoDevice> _deviceList = new ObservableCollection<VvoDevice>();
        private ObservableCollection<VvoDevice> _demoList = new ObservableCollection<VvoDevice>();

        public BleDeviceScanViewModel2(BleDeviceSearchModel searchModel)
        {
            _searchModel = searchModel;
            DemoButtonCommand = new Command(OnDemoButtonClick);
        }

        public Action<string, string> ShowAlert { get; set; }

        /// <summary>Switches between the scanned and the demo list; set by the view.</summary>
        public Action<bool> SetDemoListVisible { get; set; }

        public string BleInfoLabel => "Bluetooth";

        public string DemoInfoLabel1 => "Demo";

        public string DemoInfoLabel2 => string.Empty;

        public string SearchBarPlaceholderText => "Filter";

        public int PixelPerListRow => 72;

        public ICommand DemoButtonCommand { get; }

        public string DemoButtonText => _isInDemoMode ? "Bluetooth" : "Demo";

        public bool IsInDemoMode
        {
            get => _isInDemoMode;
            private set
            {
                if (SetProperty(ref _isInDemoMode, value))
                {
                    OnPropertyChanged(nameof(DemoButtonText));
                }
            }
        }

        public bool IsScanRunning
        {
            get => _isScanRunning;
            set => SetProperty(ref _isScanRunning, value);
        }

        public ObservableCollection<VvoDevice> DeviceList
        {
            get => _deviceList;
            set => SetProperty(ref _deviceList, value);
        }

        public ObservableCollection<VvoDevice> DemoList
        {
            get => _demoList;
            set => SetProperty(ref _demoList, value);
        }

        public double DeviceListHeight
        {
            get => _deviceListHeight;
            set => SetProperty(ref _deviceListHeight, value);
        }

        public VvoDevice SelectedDevice { get; set; }

        public VvoDevice SelectedDemoDevice { get; set; }

        public string FilterQuery
        {
            get => _filterQuery;
            set => SetProperty(ref _filterQuery, value);
        }

        /// <summary>
        /// Toggles demo mode: the demo list is filled and shown, or the scan list is shown again.
        /// </summary>
        public void OnDemoButtonClick(object parameter)
        {
            IsInDemoMode = !IsInDemoMode;
            if (IsInDemoMode)
            {
                DemoListUpdate();
            }
            ThreadHelper.BeginInvokeOnMainThread(() => SetDemoListVisible?.Invoke(IsInDemoMode));
        }

        /// <summary>
        /// Starts the Bluetooth scan; each update of the search model refreshes the device list.
        /// </summary>
        public void StartScanDevices(bool enableDeviceIdent, RestartModes restart)
        {
            if (_searchModel == null)
            {
                return;
            }

            if (restart == RestartModes.ResetList)
            {
                _searchModel.ResetScan();
                DeviceListUpdate(true, false);
            }

            if (enableDeviceIdent || restart == RestartModes.ResetList)
            {
                _searchModel.IsDeviceIdentEnabled = true;
            }

            IsScanRunning = _searchModel.StartScan(listChanged => DeviceListUpdate(listChanged, false), () => IsScanRunning = false);
        }

        public void StopScanDevices()
        {
            _searchModel?.StopScan();
            IsScanRunning = false;
        }

        /// <summary>
        /// Stops identifying devices so that the list does not change while a device is opened.
        /// </summary>
        public void PauseDeviceIdent()
        {
            if (_searchModel != null)
            {
                _searchModel.IsDeviceIdentEnabled = false;
            }
        }

        /// <summary>
        /// Rebuilds the device list from the search model, filtered and with the latest used sensor first.
        /// </summary>
        public void DeviceListUpdate(bool listChanged, bool forceUpdate)
        {
            var devices = _searchModel?.GetVvoDevices()?.Where(d => !d.IsHidden && Matches(d, FilterQuery)).ToList();
            if (devices == null)
            {
                return;
            }

            var sorted = devices.OrderByDescending(d => d.SerialNumber != null && d.SerialNumber == _latestUsedSerialNumber).ToList();
            ThreadHelper.BeginInvokeOnMainThread(() => DeviceList = new ObservableCollection<VvoDevice>(sorted));
        }

        /// <summary>
        /// Fills the demo list with the app's demo devices matching the filter text.
        /// </summary>
        public void DemoListUpdate()
        {
            var devices = DemoDevices.GetDemoDeviceList().Where(d => Matches(d, FilterQuery)).ToList();
            ThreadHelper.BeginInvokeOnMainThread(() => DemoList = new ObservableCollection<VvoDevice>(devices));
        }

        public void FilterDeviceList(string filterText)
        {
            FilterQuery = filterText;
            DeviceListUpdate(true, true);
        }

        public void FilterDemoList()
        {
            DemoListUpdate();
        }

        /// <summary>
        /// Takes the serial number of the sensor opened last in this run of the app.
        /// </summary>
        public void LoadLatestUsedSensor()
        {
            _latestUsedSerialNumber = _latestUsedSensor;
        }

        public void SetLatestUsedSensor(VvoDevice device)
        {
            _latestUsedSensor = _latestUsedSerialNumber = device?.SerialNumber;
        }

        private static bool Matches(VvoDevice device, string filter)
        {
            if (string.IsNullOrWhiteSpace(filter))
            {
                return true;
            }

            return new[] { device.DeviceName, device.DeviceTag, device.SerialNumber }
                .Any(text => text != null && text.IndexOf(filter.Trim(), StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }
}
