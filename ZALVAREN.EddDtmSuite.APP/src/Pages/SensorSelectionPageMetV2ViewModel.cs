using System.Collections.ObjectModel;
using System.Linq;
using JalvaVio.App.View.Core;
using Zalvaren.App.View.Core.Helpers;
using ZALVAREN.EddDtmSuite.APP.Model;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Sensor picking of a MetV2 input: the page's selection element offers the kinds of input as
    /// options; the second option is the HART input, for which the sensors found are listed.
    /// </summary>
    public class SensorSelectionPageMetV2ViewModel : GenericPageViewModel
    {
        private UiElementList _inputKind;

        public SensorSelectionPageMetV2ViewModel(DeviceDataModel deviceDataModel, IPageInfo navigationItem) : base(deviceDataModel, navigationItem)
        {
            AddressLabel = dm.Dictionary.Text("Mirko_sId_170207_084911");
            InitializeUiElements();
            _inputKind = PageItems.OfType<UiElementList>().FirstOrDefault();
            CurrentInputSelection = PageItems.FirstOrDefault(e => e != _inputKind);
            var items = _inputKind?.Items ?? new System.Collections.Generic.List<UiSelectionListItem>();
            Options = new OptionGroup(items.Select(i => new OptionData { Id = i.Data, LabelText = i.Label, IsEnabled = true, IsSelected = i.IsSelected })
                .Concat(Enumerable.Range(0, System.Math.Max(0, 2 - items.Count)).Select(_ => new OptionData { IsEnabled = false, IsVisible = false })).ToArray());
            Options.SelectionChanged = OnOptionSelected;
        }

        internal OptionGroup Options { get; }

        public UiElement CurrentInputSelection { get; }

        public string AddressLabel { get; }

        /// <summary>Height of a device row; the value is not known from the callers.</summary>
        public int DeviceListItemHeight => 60;

        public ObservableCollection<VvoDevice> DeviceList { get; } = new ObservableCollection<VvoDevice>();

        public double DeviceListHeight => DeviceList.Count * DeviceListItemHeight;

        public bool IsHartInput => Options.Options.Length > 1 && Options.Options[1].IsSelected;

        public bool ScanIsRunning { get; private set; }

        public string ScanInfoText { get; private set; }

        public VvoDevice SelectedDevice { get; private set; }

        /// <summary>
        /// Reads the page's values, then shows them: the input's element and the option of the
        /// kind of input the device holds.
        /// </summary>
        public new void ReadDataFromDevice(bool readInitialParameters = false)
        {
            base.ReadDataFromDevice(readInitialParameters);
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                UpdateUiElements(false, true);
                Options.Select(Options.Options.FirstOrDefault(o => o.IsEnabled && o.Id == _inputKind?.SelectedItem?.Data));
                SendPropertyChanged(nameof(IsHartInput));
            });
        }

        private void OnOptionSelected(OptionData option)
        {
            var item = _inputKind?.Items.FirstOrDefault(i => i.Data == option.Id);
            if (item != null && item != _inputKind.SelectedItem)
            {
                _inputKind.SelectedItem = item;
                _inputKind.ValueChanged?.Invoke(_inputKind, item.Data);
                System.Threading.Tasks.Task.Run(() => dm.WriteChangedDeviceParameter(_inputKind.Id, true));
            }
            SendPropertyChanged(nameof(IsHartInput));
        }

        internal void OnDeviceSelected(VvoDevice device)
        {
            SelectedDevice = device;
        }

        public void StartCommunication()
        {
        }

        public void OnResume()
        {
        }

        public void Cancel()
        {
            IsCancelled = true;
        }
    }
}
