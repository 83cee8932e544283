using System;
using System.Globalization;
using System.Windows.Input;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP.Model;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// The false signal edition page: the echo curve of <see cref="EchoCurvePageViewModel"/> and
    /// the table of false signal points below it, edited one point at a time in the false echo
    /// popup (distance in the distance unit of the curve).
    /// </summary>
    public class FalseSignalEditionPageViewModel : EchoCurvePageViewModel
    {
        private ISplitViewController _parent;
        private readonly PtEchoTable _table = new PtEchoTable();
        private int _editRow = -1;

        public FalseSignalEditionPageViewModel(DeviceDataModel deviceDataModel, IPageInfo navigationItem) : base(deviceDataModel, navigationItem)
        {
            TableHeaders = new[] { "#", deviceDataModel.Dictionary.Text("78"), YUnit };
            TableUnitHeaders = new[] { string.Empty, DistanceUnit, YUnit };
            AddCommand = new Command(() => ShowEdit(-1));
            EditCommand = new Command(() => ShowEdit(SelectedRowIndex));
            DelCommand = new Command(() =>
            {
                if (SelectedRowIndex < 0 || SelectedRowIndex >= _table.Points.Count) return;
                _table.Points.RemoveAt(SelectedRowIndex);
                SelectedRowIndex = -1;
                UpdateTable?.Invoke(_table);
            });
            OkCommand = new Command(async () =>
            {
                if (double.TryParse(InputValue, NumberStyles.Float, CultureInfo.CurrentCulture, out double distance))
                {
                    var point = (distance, 0.0);
                    if (_editRow >= 0 && _editRow < _table.Points.Count) _table.Points[_editRow] = point;
                    else _table.Points.Add(point);
                    _table.Points.Sort((a, b) => a.Distance.CompareTo(b.Distance));
                    UpdateTable?.Invoke(_table);
                }
                await _parent.ClosePopup();
            });
            CancelCommand = new Command(async () => await _parent.ClosePopup());
        }

        public string[] TableHeaders { get; }
        public string[] TableUnitHeaders { get; }
        public int SelectedRowIndex { get; set; } = -1;
        public Action<PtEchoTable> UpdateTable { get; set; }

        public ICommand AddCommand { get; }
        public ICommand EditCommand { get; }
        public ICommand DelCommand { get; }
        public ICommand OkCommand { get; }
        public ICommand CancelCommand { get; }

        public bool AddIsVisible => true;
        public bool EditIsVisible => SelectedRowIndex >= 0;
        public bool DelIsVisible => SelectedRowIndex >= 0;

        public string InputName { get; private set; }
        public string InputValue { get; set; }
        public string InputUnit { get; set; }
        /// <summary>No unit to choose: the distance is taken in the unit of the curve.</summary>
        public string[] InputUnitList => null;
        public string HelpText { get; private set; }
        public bool NumberInputIsVisible => true;
        public string OkButtonText => dm().Dictionary.Text("5");
        public string CancelButtonText => dm().Dictionary.Text("12");
        public Action SetFocus { get; set; }

        public void Initialize(ISplitViewController parent)
        {
            _parent = parent;
            UpdateTable?.Invoke(_table);
        }

        public void OnResume()
        {
            Continue();
        }

        private DeviceDataModel dm() => DeviceDataModel.DeviceModel;

        private async void ShowEdit(int row)
        {
            _editRow = row;
            InputName = PageName;
            InputUnit = DistanceUnit;
            InputValue = row >= 0 && row < _table.Points.Count ? _table.Points[row].Distance.ToString(CultureInfo.CurrentCulture) : string.Empty;
            SendPropertyChanged(nameof(InputName));
            SendPropertyChanged(nameof(InputUnit));
            SendPropertyChanged(nameof(InputValue));
            await _parent.ShowPopup(this, APP.Model.Pages.PopupViewFactory.PopupViewType.falseEchoTableEdit);
            SetFocus?.Invoke();
        }
    }
}
