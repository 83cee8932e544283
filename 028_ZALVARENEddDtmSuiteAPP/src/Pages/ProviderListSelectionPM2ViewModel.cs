using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP.Model;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// The mobile network provider selection: the page's selection element holds the providers;
    /// tapping one selects it and writes it to the device.
    /// </summary>
    public class ProviderListSelectionPM2ViewModel : GenericPageViewModel
    {
        private UiElementList _providers;

        public ProviderListSelectionPM2ViewModel(DeviceDataModel deviceDataModel, IPageInfo navigationItem) : base(deviceDataModel, navigationItem)
        {
            HelpText = PageInfoText;
            RefreshCommand = new Command(async () =>
            {
                await Task.Run(() => ReadDataFromDevice());
                RefreshFinished?.Invoke();
            });
        }

        public string HelpText { get; }

        public ICommand RefreshCommand { get; }

        public Action RefreshFinished { get; set; }

        internal ObservableCollection<ProviderListItem> Items { get; } = new ObservableCollection<ProviderListItem>();

        public new void ReadDataFromDevice(bool readInitialParameters = false)
        {
            base.ReadDataFromDevice(readInitialParameters);
            if (PageItems.Count == 0)
                InitializeUiElements();
            UpdateUiElements(true, false);
            _providers = PageItems.OfType<UiElementList>().FirstOrDefault();
            Device.BeginInvokeOnMainThread(() =>
            {
                Items.Clear();
                foreach (var p in _providers?.Items ?? Enumerable.Empty<UiSelectionListItem>())
                {
                    long.TryParse(p.Data, out long id);
                    Items.Add(new ProviderListItem { Label = p.Label, Id = id, IdStr = p.Data, IsSelected = p.IsSelected });
                }
            });
        }

        internal void OnProviderSelected(ProviderListItem item)
        {
            var selected = _providers?.Items.FirstOrDefault(p => p.Data == item?.IdStr);
            if (selected == null)
                return;
            // The new selection goes into the device data and is written to the device.
            _providers.SelectedItem = selected;
            _providers.ValueChanged?.Invoke(_providers, selected.Data);
            Task.Run(() => dm.WriteChangedDeviceParameter(_providers.Id, true));
            foreach (var i in Items)
            {
                i.IsSelected = i == item;
                i.SendPropertyChanged(nameof(ProviderListItem.IsSelected));
            }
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
