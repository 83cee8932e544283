using System;
using System.Collections.Generic;
using System.Windows.Input;
using ZALVAREN.EddDtmSuite.APP.Model;
using Zalvaren.App.Core.ViewModelBase;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Binding context of the selection list popup: the entries of a list element, one of them
    /// selected, and OK and Cancel, both of which end in <see cref="CloseMe"/>.
    /// </summary>
    public class SelectionListViewModel : ViewModelBase
    {
        private UiSelectionListItem _selectedItem;

        public SelectionListViewModel(UiElementList list, DeviceDataModel dm)
        {
            Name = list.Label;
            Tooltip = list.IsDeviceParameter ? dm.GetTooltip(list.Id) : null;
            ListItems = list.Items ?? new List<UiSelectionListItem>();
            OkButtonText = dm.Dictionary.Text(TextIds.GELB);
            CancelButtonText = dm.Dictionary.Text(TextIds.BUTTON_NCAN);

            foreach (var item in ListItems)
            {
                var listItem = item;
                listItem.IsSelected = listItem == list.SelectedItem;
                listItem.TapCommand = new Command(() => SelectedItem = listItem);
            }
            _selectedItem = list.SelectedItem;

            OkCommand = new Command(() => Close(true));
            CancelCommand = new Command(() => Close(false));
        }

        public string Name { get; }

        public string Tooltip { get; }

        public List<UiSelectionListItem> ListItems { get; }

        public string OkButtonText { get; }

        public string CancelButtonText { get; }

        public ICommand OkCommand { get; }

        public ICommand CancelCommand { get; }

        /// <summary>Whether the popup was closed with OK.</summary>
        public bool IsOk { get; private set; }

        /// <summary>Closes the popup; set by whoever shows it.</summary>
        public Action CloseMe { get; set; }

        public UiSelectionListItem SelectedItem
        {
            get => _selectedItem;
            set
            {
                foreach (var item in ListItems)
                {
                    item.IsSelected = item == value;
                }
                SetProperty(ref _selectedItem, value);
            }
        }

        private void Close(bool isOk)
        {
            IsOk = isOk;
            CloseMe?.Invoke();
        }
    }
}
