using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using JalvaVio.App.View.Core;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// The linearisation table page of a ProTrac device (AdjLinearization): the points of its
    /// application's table (the level table, or the density table) as rows, the curve that
    /// <see cref="ProTracLinCurve"/> computes from them, and a new point, whose count rate the
    /// device collects (popup protracLinGetCounts) and whose process value the point add popup
    /// (protracLinAdd) takes; the table is then written to the device.
    /// </summary>
    public class ProtracLintabViewModel : IPageViewModel, INotifyPropertyChanged
    {
        private readonly DeviceDataModel dm;
        private ISplitViewController parent;
        private string table = "Level";
        private float countRate;

        public ProtracLintabViewModel(DeviceDataModel deviceDataModel, IPageInfo navigationItem)
        {
            dm = deviceDataModel;
            PageId = navigationItem.Id;
            SelectedPage = dm.Pages.getPageByName(navigationItem.Id);
            CurveModel = new LinTabControlViewModel { DrawGrid = true };
            OkButtonText = dm.Dictionary.Text("5");
            CancelButtonText = dm.Dictionary.Text("12");
            AddCommand = new Command(async () => await AddPointAsync(), () => Points.Count < Capacity);
            OkCommand = new Command(async () => await TakeProcessValueAsync());
            CancelCommand = new Command(async () => await parent.ClosePopup());
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The points of the table, in the device's order.</summary>
        internal PtLinTable Points { get; } = new PtLinTable();

        public LinTabControlViewModel CurveModel { get; }
        public string CorrelationStatusText { get; private set; }
        public string[] TableHeaders { get; private set; }
        public string[] TableUnitHeaders { get; private set; }

        /// <summary>Called on the main thread once the rows and the curve show the table.</summary>
        public Action Updated { get; set; }

        public ICommand AddCommand { get; }
        public ICommand OkCommand { get; }
        public ICommand CancelCommand { get; }

        #region point add popup
        public string InputName { get; private set; }
        public string InputValue { get; set; }
        public string InputUnit { get; set; }
        /// <summary>No unit to choose: the process value is taken in the unit of the table.</summary>
        public string[] InputUnitList => null;
        public bool InputSwitch { get; set; }
        /// <summary>The popup takes a number, the process value.</summary>
        public bool ShowSwitch => false;
        public bool NumberInputIsVisible => !ShowSwitch;
        public string HelpText { get; private set; }
        public string OkButtonText { get; }
        public string CancelButtonText { get; }
        public Action SetFocus { get; set; }
        #endregion

        internal void Initialize(ISplitViewController parametrizationViewController)
        {
            parent = parametrizationViewController;
        }

        private int Capacity => (dm.DevData.GetVariable(table + "CalibrationPointX") as InstanceVariableArray)?.Variables?.Count ?? 0;

        private InstanceVariable Element(string name, int index) => dm.DevData.GetVariable(name, "", 0, index);

        /// <summary>
        /// Reads the page's variables and the point arrays of the application's table (the table
        /// that <see cref="ProTracLinCurve"/> draws), then shows them. Runs on a worker thread.
        /// </summary>
        internal void ReadDataFromDevice()
        {
            dm.ReadDeviceParameter(SelectedPage?.UsedVariables.Select(v => v.Name).ToList() ?? new List<string>());
            var application = (ProTracFunctions.Applications)dm.DevData.GetVariable("ApplicationTypeSel").ValueInt;
            table = application == ProTracFunctions.Applications.level || application == ProTracFunctions.Applications.summationSlave ? "Level" : "Density";
            var functions = new ProTracFunctions();
            foreach (string name in new[] { "X", "Y", "ProcessTemp" })
                dm.VvoCommunication.ProtracReadArray(table + "CalibrationPoint" + name, true, dm.Context, dm.DevData, functions);
            foreach (string name in new[] { "Active", "Date" })
                dm.VvoCommunication.ProtracReadArray(table + "CalibrationPoint" + name, false, dm.Context, dm.DevData, functions);
            Show();
        }

        /// <summary>
        /// Builds the rows from the table in the device data and the curve from them.
        /// </summary>
        private void Show()
        {
            var arg = dm.CreateDtmMethodArgument();
            var curve = new ProTracLinCurve(arg);
            curve.LoadCurve();
            int count = Math.Min(dm.DevData.GetVariable(table + "CalibrationPoints")?.ValueInt ?? 0, Capacity);
            var points = Enumerable.Range(0, count).Select(i => new PtLinTableItem
            {
                IsActive = Element(table + "CalibrationPointActive", i)?.ValueInt != 0,
                PulseRate = Element(table + "CalibrationPointX", i).ValueDbl,
                ProcessValue = Element(table + "CalibrationPointY", i).ValueDbl,
                Temperature = Element("DensityCalibrationProcessTemp", i)?.ValueDbl ?? 0,
                Date = PtLinTable.ToDate(ByteArray.HexToBytes(Element(table + "CalibrationPointDate", i)?.ValueStr))
            }).ToList();

            bool withTemperature = table == "Density";
            string countRateUnit = new ProTracFunctions().GetUnitList(arg).Unit(240);
            TableHeaders = new[] { "", dm.Dictionary.Text("7692"), dm.Dictionary.Text("7688") }
                .Concat(withTemperature ? new[] { dm.Dictionary.Text("7689") } : new string[0]).Concat(new[] { dm.Dictionary.Text("7780") }).ToArray();
            TableUnitHeaders = new[] { "", Bracketed(countRateUnit), Bracketed(curve.TextAxieY) }
                .Concat(withTemperature ? new[] { "" } : new string[0]).Concat(new[] { "" }).ToArray();

            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                Points.Clear();
                Points.AddRange(points);
                Points.WithTemperature = withTemperature;
                CurveModel.StartX = curve.MinX;
                CurveModel.EndX = curve.MaxX;
                CurveModel.StartY = curve.MinY;
                CurveModel.EndY = curve.MaxY;
                CurveModel.TextX = curve.TextAxieX;
                CurveModel.TextY = curve.TextAxieY;
                CurveModel.RegressionCurveClear();
                foreach (var point in curve.RegressionCurve)
                    CurveModel.RegressionCurveAdd(point.X, point.Y);
                CurveModel.LinearizationPointsClear();
                foreach (var point in curve.LinearizationPoints)
                    CurveModel.LinearizationPointsAdd(point.X, point.Y);
                CorrelationStatusText = curve.CorrelationStatusText;
                SendPropertyChanged(nameof(CorrelationStatusText));
                ((Command)AddCommand).ChangeCanExecute();
                Updated?.Invoke();
            });
        }

        private static string Bracketed(string unit) => string.IsNullOrEmpty(unit) ? "" : "[" + unit + "]";

        /// <summary>
        /// Adds a point: the device collects its count rate, then the point add popup takes its
        /// process value. A collection that is cancelled or fails adds nothing.
        /// </summary>
        private async Task AddPointAsync()
        {
            var collection = new AmDataCollectCountRateLinPoint();
            do
            {
                var view = collection.GetView(dm);
                await parent.ShowPopup(collection, view);
                await collection.Run();
                await parent.ClosePopup();
            } while (!collection.IsFinished);
            if (collection.CountRate == null)
                return;

            countRate = collection.CountRate.Value;
            InputName = dm.Dictionary.Text("7688");
            InputUnit = CurveModel.TextY;
            InputValue = string.Empty;
            HelpText = dm.Dictionary.Text("7692") + ": " + countRate.ToString("0", CultureInfo.CurrentCulture);
            SendPropertyChanged(nameof(InputName));
            SendPropertyChanged(nameof(InputUnit));
            SendPropertyChanged(nameof(InputValue));
            SendPropertyChanged(nameof(HelpText));
            await parent.ShowPopup(this, PopupViewFactory.PopupViewType.protracLinAdd);
            SetFocus?.Invoke();
        }

        /// <summary>
        /// Takes the process value of the point add popup: text that is no number is refused and
        /// the popup stays; a number adds the point (active, dated now) with the collected count
        /// rate and writes the table as the device model's table writer does.
        /// </summary>
        private async Task TakeProcessValueAsync()
        {
            if (!double.TryParse(InputValue, NumberStyles.Float, CultureInfo.CurrentCulture, out double processValue))
            {
                HelpText = dm.Dictionary.Text(TextIds.Roland_sId_151222_132627);
                SendPropertyChanged(nameof(HelpText));
                return;
            }
            await parent.ClosePopup();
            int index = Points.Count;
            await Task.Run(() =>
            {
                Element(table + "CalibrationPointX", index).SetOfflineValue(countRate);
                Element(table + "CalibrationPointY", index).SetOfflineValue(processValue);
                Element(table + "CalibrationPointActive", index)?.SetOfflineValue(1);
                Element(table + "CalibrationPointDate", index)?.SetOfflineValue(ByteArray.BytesToHex(PtLinTable.ToBytes(DateTime.Now)));
                dm.DevData.GetVariable(table + "CalibrationPoints").SetOfflineValue(index + 1);
                dm.VvoCommunication.WriteProtracLinTable(dm.Context, dm.DevData, table);
                Show();
            });
        }

        /// <summary>
        /// The count rate of a new point, collected as the other count-rate steps collect theirs and
        /// kept for the point instead of being written to a parameter.
        /// </summary>
        private class AmDataCollectCountRateLinPoint : AmGetCountRate
        {
            public float? CountRate { get; private set; }

            protected override VvoDeviceCommunication.ProtracStartGetCountRateMode GetMode()
            {
                return VvoDeviceCommunication.ProtracStartGetCountRateMode.AdjustExp;
            }

            protected override void UpdateParameter(float countRate)
            {
                CountRate = countRate;
            }
        }

        #region IPageViewModel
        public string PageName { get; set; }
        public string PageId { get; set; }
        public ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Page SelectedPage { get; }
        public bool HeaderAndImageCreatedByParentView => false;
        public bool HasPageItems => true;
        public bool IsCancelled { get; set; }
        public bool IsExecutedInWizzard { get; set; }
        public Action TreeUpdateRequired { get; set; }
        public Action<ProgressInformation> ProgressCallback { get; set; }
        public Action ParameterUpdateCallback { get; set; }
        public Action<bool> DeviceLockedCallback { get; set; }
        public Action<bool> ServiceRecordingToggledCallback { get; set; }
        public Action<string, string> InfoMessage { get; set; }

        public void Continue()
        {
        }

        public void UpdateView()
        {
        }

        public AssistantSummaryItem[] GetAssistantSummary()
        {
            return null;
        }

        public void SendPropertyChanged(string property) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        #endregion
    }
}
