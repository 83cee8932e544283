using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP.Model;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// The register table of the sensor diagnosis: the first page element selects what is read,
    /// the read button reads the page from the device and fills the table with the other elements.
    /// </summary>
    public class ModbusRegisterDiagnoseViewModel : GenericPageViewModel, IGridTableDataServer
    {
        private string[][] _rows = new string[0][];

        public ModbusRegisterDiagnoseViewModel(DeviceDataModel deviceDataModel, IPageInfo navigationItem) : base(deviceDataModel, navigationItem)
        {
            UpdateButtonText = PageName;
            TableHeaders = new[] { string.Empty, string.Empty };
            ReadCommand = new Command(async () =>
            {
                await Task.Run(() => ReadDataFromDevice());
                Device.BeginInvokeOnMainThread(() => UpdateTable?.Invoke());
            });
        }

        public string UpdateButtonText { get; }

        public string[] TableHeaders { get; }

        public ICommand ReadCommand { get; }

        /// <summary>Builds the table anew from the rows read last.</summary>
        public Action UpdateTable { get; set; }

        public UiElement GetSelectionList()
        {
            if (PageItems.Count == 0)
                InitializeUiElements();
            return PageItems.FirstOrDefault();
        }

        public new void ReadDataFromDevice(bool readInitialParameters = false)
        {
            base.ReadDataFromDevice(readInitialParameters);
            UpdateUiElements(true, false);
            _rows = PageItems.Skip(1).Select(e => new[] { e.Label, (e as UiElementTextBox)?.CurrentValueWithUnit ?? string.Empty }).ToArray();
        }

        public string[] GetDataRow(int rowNo) => rowNo < _rows.Length ? _rows[rowNo] : null;
    }
}
