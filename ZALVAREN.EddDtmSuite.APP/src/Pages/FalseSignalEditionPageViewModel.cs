/*
 * Extends the echo curve page with an editable table of the device's false signals.
 * ReadDataFromDevice deserializes the "FalseSignal" variable into one shared table on the main
 * thread and hands it to the view through UpdateTable. Add and Edit open the popup through
 * ShowEdit, which records the row being edited; OkCommand parses the entered distance, changes or
 * creates a signal, sorts the table by end and writes it, and Del removes the selected row.
 * Initialize must run before any popup command, since the popup is shown and closed through the
 * parent it stores.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using JalvaVio.App.View.Core;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// The false signal edition page: the echo curve of <see cref="EchoCurvePageViewModel"/> and
    /// the table of the device's false signals (its "FalseSignal" variable) below it, edited one
    /// signal at a time in the false echo popup (distance in the distance unit of the curve); each
    /// change is written to the device.
    /// </summary>
    public class FalseSignalEditionPageViewModel : EchoCurvePageViewModel
    {
        /// <summary>
        /// Null until Initialize; ShowEdit, OkCommand and CancelCommand use it without a check.
        /// </summary>
        private ISplitViewController _parent;
        /// <summary>
        /// The same instance is handed to the view each time; reads clear and refill it in place
        /// rather than replacing it.
        /// </summary>
        private readonly PtEchoTable _table = new PtEchoTable();
        /// <summary>
        /// Row the popup edits, set by ShowEdit and read by OkCommand; -1 or any index outside the
        /// table means a new signal.
        /// </summary>
        private int _editRow = -1;

        public FalseSignalEditionPageViewModel(DeviceDataModel deviceDataModel, IPageInfo navigationItem) : base(deviceDataModel, navigationItem)
        {
            TableHeaders = new[] { "#", deviceDataModel.Dictionary.Text("78"), YUnit };
            TableUnitHeaders = new[] { string.Empty, DistanceUnit, YUnit };
            AddCommand = new Command(() => ShowEdit(-1));
            // With no selection, SelectedRowIndex is -1, so ShowEdit opens an empty input and OK
            // adds a new signal.
            EditCommand = new Command(() => ShowEdit(SelectedRowIndex));
            DelCommand = new Command(async () =>
            {
                // Guards against a selection that no longer matches the table, for example after a
                // read refilled it.
                if (SelectedRowIndex < 0 || SelectedRowIndex >= _table.Signals.Count) return;
                _table.Signals.RemoveAt(SelectedRowIndex);
                // The removed index would now point at the following row, so the selection is
                // dropped.
                SelectedRowIndex = -1;
                UpdateTable?.Invoke(_table);
                await WriteSignalsAsync();
            });
            OkCommand = new Command(async () =>
            {
                // Parsed with the current culture, as ShowEdit formats the value. Unparsable input
                // changes nothing, but the popup still closes. A new signal's IdNr is one above
                // the largest present: ids 1 and 4 give 5, and an empty table gives 1.
                if (double.TryParse(InputValue, NumberStyles.Float, CultureInfo.CurrentCulture, out double distance))
                {
                    // A new signal lies at the distance; an edited one ends there.
                    var signal = _editRow >= 0 && _editRow < _table.Signals.Count ? _table.Signals[_editRow]
                        : new FalseSignalDataElementP3 { IdNr = _table.Signals.Select(s => s.IdNr).DefaultIfEmpty(0).Max() + 1, Begin = distance };
                    // An edited signal is already in the list; only a new one is added.
                    if (!_table.Signals.Contains(signal)) _table.Signals.Add(signal);
                    signal.End = distance;
                    // Keeps Begin at or below End: Begin 3, End 4 edited to 2.5 gives Begin 2.5,
                    // End 2.5; edited to 5 gives Begin 3, End 5.
                    signal.Begin = Math.Min(signal.Begin, distance);
                    // Rows are ordered by end distance, so after a change the edited signal may
                    // move to another index.
                    _table.Signals.Sort((a, b) => a.End.CompareTo(b.End));
                    UpdateTable?.Invoke(_table);
                    await WriteSignalsAsync();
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

        /// <summary>
        /// Uses the static DeviceModel, not the model passed to the constructor.
        /// </summary>
        private DeviceDataModel dm() => DeviceDataModel.DeviceModel;

        /// <summary>
        /// Reads the page's variables, then shows the device's false signals in the table.
        /// </summary>
        public new void ReadDataFromDevice(bool readInitialParameters = false)
        {
            base.ReadDataFromDevice(readInitialParameters);
            // A missing variable deserializes an empty string; a null result leaves the table
            // empty.
            var signals = FalseSignalsDataP3.DeSerialize(dm().DevData.GetVariable("FalseSignal")?.ValueStr ?? string.Empty);
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                _table.Signals.Clear();
                _table.Signals.AddRange(signals?.FalseSignalDataP3.Where(s => s != null) ?? Enumerable.Empty<FalseSignalDataElementP3>());
                UpdateTable?.Invoke(_table);
            });
        }

        /// <summary>Writes the table as the device's false signals.</summary>
        private Task WriteSignalsAsync()
        {
            // The count is taken from the table so that it matches the serialized array.
            var data = new FalseSignalsDataP3 { Status = FalseSignalsDataP3.CurveStates.valid, FalseSignalsCount = _table.Signals.Count, FalseSignalDataP3 = _table.Signals.ToArray() };
            // The offline value is set before the write, which sends the changed parameter on a
            // background task.
            dm().DevData.GetVariable("FalseSignal").SetOfflineValue(data.Serialize());
            return Task.Run(() => dm().WriteChangedDeviceParameter("FalseSignal"));
        }

        private async void ShowEdit(int row)
        {
            _editRow = row;
            InputName = PageName;
            InputUnit = DistanceUnit;
            // An existing row shows its end distance, the value OK will set.
            InputValue = row >= 0 && row < _table.Signals.Count ? _table.Signals[row].End.ToString(CultureInfo.CurrentCulture) : string.Empty;
            SendPropertyChanged(nameof(InputName));
            SendPropertyChanged(nameof(InputUnit));
            SendPropertyChanged(nameof(InputValue));
            await _parent.ShowPopup(this, APP.Model.Pages.PopupViewFactory.PopupViewType.falseEchoTableEdit);
            // Focus is set only after the popup has been shown.
            SetFocus?.Invoke();
        }
    }
}
