using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using JalvaVio.App.View.Core;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>A measuring point the message can send: a trend of the device and the measuring point it records.</summary>
    public class MessageAssistantFbSelectionItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The tag of the measuring point.</summary>
        public string Label { get; set; }

        /// <summary>The trend, whose bit of the message's measuring point assignment selects it.</summary>
        public int TrendNo { get; set; }

        public bool IsSelected { get; set; }

        public void SendPropertyChanged(string property) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
    }

    /// <summary>
    /// The measuring points of the message that the message assistant sets up: one row per trend i
    /// below MaxTbCount that is active (TrendActive 1) and records an active measuring point
    /// (TrendSourceBlock above 0), labelled with that measuring point's tag (FbTag), selected while
    /// bit i of the message's MbPbAssignment is set. A tap toggles the bit, which the assistant
    /// writes to the device when it goes on.
    /// </summary>
    public class MessageAssistantFbSelectionViewModel : GenericPageViewModel
    {
        public MessageAssistantFbSelectionViewModel(DeviceDataModel deviceDataModel, IPageInfo navigationItem) : base(deviceDataModel, navigationItem)
        {
            HelpText = PageInfoText;
            // The page reads nothing itself: the rows follow once the device answered.
            Task.Run(ReadMeasuringPoints);
        }

        public string HelpText { get; }

        public ObservableCollection<MessageAssistantFbSelectionItem> Items { get; } = new ObservableCollection<MessageAssistantFbSelectionItem>();

        private InstanceVariable Assignment => dm.DevData.GetVariable("MbPbAssignment", "MB", _pageBlockNo);

        private void ReadMeasuringPoints()
        {
            dm.ReadDeviceParameter(new List<VariableDefinition>
            {
                new VariableDefinition { Id = "MaxTbCount" },
                new VariableDefinition { Id = "MbPbAssignment", BlockType = "MB", BlockIndex = _pageBlockNo },
            });
            int trendCount = dm.DevData.GetVariable("MaxTbCount")?.ValueInt ?? 0;
            dm.ReadDeviceParameter(Enumerable.Range(0, trendCount)
                .SelectMany(i => new[] { "TrendActive", "TrendSourceBlock" }.Select(id => new VariableDefinition { Id = id, BlockType = "TB", BlockIndex = i }))
                .ToList());

            var functions = DtmMethodsBase.GetFunctionsByNamespace(dm.Context.FunctionNameSpace);
            var trends = Enumerable.Range(0, trendCount)
                .Where(i => dm.DevData.GetVariable("TrendActive", "TB", i)?.ValueInt == 1)
                .Select(i => new { No = i, Source = dm.DevData.GetVariable("TrendSourceBlock", "TB", i)?.ValueInt ?? 0 })
                .Where(t => t.Source > 0 && functions.IsMstActive(dm.CreateDtmMethodArgument(t.Source)))
                .ToList();
            dm.ReadDeviceParameter(trends.Select(t => new VariableDefinition { Id = "FbTag", BlockType = "FB", BlockIndex = t.Source }).ToList());

            var assignment = new ByteArray(Assignment?.ValueStr);
            var rows = trends.Select(t => new MessageAssistantFbSelectionItem
            {
                Label = dm.DevData.GetVariable("FbTag", "FB", t.Source)?.ValueStr,
                TrendNo = t.No,
                IsSelected = assignment.GetBit(t.No),
            }).ToList();
            ThreadHelper.BeginInvokeOnMainThread(() => rows.ForEach(Items.Add));
        }

        public void OnFbSelected(object item)
        {
            var row = item as MessageAssistantFbSelectionItem;
            var assignment = Assignment;
            if (row == null || assignment == null)
                return;
            var bits = new ByteArray(assignment.ValueStr);
            bits.SetBit(row.TrendNo, !row.IsSelected);
            assignment.SetOfflineValue(bits.StringValue);
            row.IsSelected = bits.GetBit(row.TrendNo);
            row.SendPropertyChanged(nameof(MessageAssistantFbSelectionItem.IsSelected));
        }
    }
}
