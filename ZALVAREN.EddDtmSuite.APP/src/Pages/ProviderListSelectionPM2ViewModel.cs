using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using JalvaVio.App.View.Core;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP.Model;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// The mobile network providers that the device's modem finds: a provider scan of the device
    /// (ReadPlicsmobileProviderList) when the page opens and on each refresh, one row per provider
    /// found, numbered in the order the device lists them; a failed scan shows the page's info
    /// message. The provider tapped last is the selected one.
    /// </summary>
    public class ProviderListSelectionPM2ViewModel : GenericPageViewModel
    {
        private readonly ObservableCollection<ProviderListItem> _items = new ObservableCollection<ProviderListItem>();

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

        /// <summary>The providers (<see cref="ProviderListItem"/>) the last scan found.</summary>
        public IEnumerable Items => _items;

        public new void ReadDataFromDevice(bool readInitialParameters = false)
        {
            List<string> providers;
            if (!dm.VvoCommunication.ReadPlicsmobileProviderList(dm.Context, dm.DevData, out providers) && !IsCancelled)
            {
                InfoMessage?.Invoke(PageName, dm.Dictionary.Text("usere_sId_248"));
            }

            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                _items.Clear();
                for (int i = 0; i < providers.Count; i++)
                {
                    _items.Add(new ProviderListItem { Label = providers[i], Id = i + 1 });
                }
            });
        }

        internal void OnProviderSelected(ProviderListItem item)
        {
            if (item == null)
                return;
            foreach (var provider in _items)
            {
                provider.IsSelected = provider == item;
                provider.SendPropertyChanged(nameof(ProviderListItem.IsSelected));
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
