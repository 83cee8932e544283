using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.APP.Model;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>A function block the message assistant can be set up for.</summary>
    public class MessageAssistantFbSelectionItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string Label { get; set; }

        public string Data { get; set; }

        public bool IsSelected { get; set; }

        public void SendPropertyChanged(string property) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
    }

    /// <summary>
    /// The function block selection of the message assistant: the entries of the page's selection
    /// element; a tapped entry is selected and written to the device.
    /// </summary>
    public class MessageAssistantFbSelectionViewModel : GenericPageViewModel
    {
        private readonly UiElementList _fbList;

        public MessageAssistantFbSelectionViewModel(DeviceDataModel deviceDataModel, IPageInfo navigationItem) : base(deviceDataModel, navigationItem)
        {
            HelpText = PageInfoText;
            InitializeUiElements();
            _fbList = PageItems.OfType<UiElementList>().FirstOrDefault();
            Items = (_fbList?.Items ?? new List<UiSelectionListItem>())
                .Select(i => new MessageAssistantFbSelectionItem { Label = i.Label, Data = i.Data, IsSelected = i.IsSelected }).ToList();
        }

        public string HelpText { get; }

        public List<MessageAssistantFbSelectionItem> Items { get; }

        public void OnFbSelected(object item)
        {
            var fb = item as MessageAssistantFbSelectionItem;
            var selected = _fbList?.Items.FirstOrDefault(i => i.Data == fb?.Data);
            if (selected == null)
                return;
            _fbList.SelectedItem = selected;
            _fbList.ValueChanged?.Invoke(_fbList, selected.Data);
            Task.Run(() => dm.WriteChangedDeviceParameter(_fbList.Id, true));
            foreach (var i in Items)
            {
                i.IsSelected = i == fb;
                i.SendPropertyChanged(nameof(MessageAssistantFbSelectionItem.IsSelected));
            }
        }
    }
}
