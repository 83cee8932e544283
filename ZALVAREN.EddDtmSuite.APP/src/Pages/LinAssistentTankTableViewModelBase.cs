/*
 * Base view model for a page that edits a two-column linearization table of heights against volume
 * (or flow) values, shown as a grid and as a curve in percent. The constructor only reads device
 * data and wires commands. Initialize(ISplitViewController) must run next: it sets Parent, lets
 * the subclass build the table, then pushes it to the view and selects row 0. Add and Edit fill
 * the popup fields and record editPointNo, OK parses both inputs into DoChangeAction, and Delete
 * asks for confirmation before DeletePoint. Subclasses supply table building, changes, deletion,
 * validation and optional cyclic reading.
 */
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using JalvaVio.App.View.Core;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.GUI;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    internal abstract class LinAssistentTankTableViewModelBase : INotifyPropertyChanged, IPageViewModel, IWizardPageViewModel
    {
        public bool HeaderAndImageCreatedByParentView { get; }
        public string PageName { get; set; }
        public string PageId { get; set; }
        public Action TreeUpdateRequired { get; set; }
        public Action<ProgressInformation> ProgressCallback { get; set; }
        public Action ParameterUpdateCallback { get; set; }
        public Action<bool> DeviceLockedCallback { get; set; }
        public Action<bool> ServiceRecordingToggledCallback { get; set; }
        public bool HasPageItems { get; set; }
        public Action<string, string> InfoMessage { get; set; }

        /// <summary>
        /// Source of dictionary texts, device variables, pages and the scheduler used throughout.
        /// </summary>
        protected DeviceDataModel dm;
        protected Page selectedPage;
        protected IPageInfo navigationItem;
        internal void OnResume()
        {
           
        }
        protected ISplitViewController Parent { get; set; }
        /// <summary>
        /// Stays null until CreateTableData runs from Initialize, so selection, edit, delete and OK
        /// all rely on Initialize having been called.
        /// </summary>
        protected SensorLinTable data;
        /// <summary>
        /// Not assigned in this class; InputUnitH, InputUnitV and TableHeaders read both units, so
        /// they must be set before CreateTableData builds the headers.
        /// </summary>
        protected string lengthUnit;
        protected string volumeUnit;
        public bool CyclicCommunication { get; set; }
        /// <summary>
        /// True when the device variable LinAssist_LinSelection exists and equals 4; it switches
        /// the value column's label from V to Q and changes the dictionary texts used.
        /// </summary>
        protected bool flowTable = false;
        /// <summary>
        /// Set from the page id; SetHeaderAndPageName uses it to choose texts, but only when
        /// flowTable is false.
        /// </summary>
        protected bool isGaugeTable;

        public string[] TableHeaders { get; internal set; }

        public string[] TableUnitHeaders { get; internal set; }
        public string Header { get; set; }
        public Action<SensorLinTable> UpdateTable { get; set; }
        public LinTabControlViewModel CurveModel { get; internal set; }

        public string BlankOutRangeColor { get; internal set; }

        public System.Windows.Input.ICommand AddCommand { get; set; }
        public System.Windows.Input.ICommand EditCommand { get; set; }
        public System.Windows.Input.ICommand DelCommand { get; set; }

        public bool EditIsVisible { get; set; }
        public bool DelIsVisible { get; set; }
        public bool AddIsVisible { get; set; }

        /// <summary>
        /// On Add with cyclic communication on, this value is copied into InputValueH so the height
        /// field starts with the live reading.
        /// </summary>
        public string ActualSensorValue { get; set; }

        public string ProgressInformationTitle { get; set; }
        public double ProgressInformationProgressValue { get; set; }
        public string ProgressInformationProgress { get; set; }

        public string InputNameH { get; set; }
        public string InputValueH { get; set; }
        public string InputUnitH { get { return lengthUnit; } }

        public string InputNameV { get; set; }
        public string InputValueV { get; set; }
        public string InputUnitV { get { return volumeUnit; } }

        public bool IsCancelled { get; set; }
        public string OkButtonText { get { return dm.Dictionary.Text("5"); } }
        public string CancelButtonText { get { return dm.Dictionary.Text("12"); } }

        public Page SelectedPage => selectedPage;

        public System.Windows.Input.ICommand OkCommand { get; set; }
        public System.Windows.Input.ICommand CancelCommand { get; set; }
        /// <summary>
        /// -1 means the popup is adding a point; otherwise it holds the row being edited or
        /// deleted. After OK the same value reselects that row, and for an add -1 clears the
        /// selection.
        /// </summary>
        protected int editPointNo;
        public bool IsExecutedInWizzard { get; set; }
        public object WizardData => null;
        public bool IsUploadRequired { get; set; }
        public void Continue() { }
        public AssistantSummaryItem[] GetAssistantSummary()
        {
            return null;
        }

        public void UpdateView()
        {

        }

        public void Initialize(object wizardData)
        {
           
        }


        public Action SetFocus { get; internal set; }

        public LinAssistentTankTableViewModelBase(DeviceDataModel deviceDataModel,  IPageInfo navigationItem)
        {
            dm = deviceDataModel;
            this.navigationItem = navigationItem;
            editPointNo = -1;
            CyclicCommunication = false;
            // The page is looked up by the navigation item's id, which is also stored as PageId
            // below.
            selectedPage = deviceDataModel.Pages.getPageByName(navigationItem.Id);
            PageName = GenericPageViewModel.GetPageName(SelectedPage, dm, 0, "");
            ProgressInformationTitle = dm.Dictionary.Text("author1_sId_754");
            if (deviceDataModel.DevData.Exists("LinAssist_LinSelection") && deviceDataModel.DevData.GetVariable("LinAssist_LinSelection").ValueInt == 4)
                flowTable = true;
            isGaugeTable = navigationItem.Id == "LinAssist_Gauge_Table" || navigationItem.Id == "LinAssist_Gauge_TableP3" || navigationItem.Id == "LinAssist_Gauge_TableBar80";
            PageId = navigationItem.Id;

            // Both axes run 0 to 100 because CreateTableData plots each point's HPercent and
            // VPercent, not raw values.
            CurveModel = new LinTabControlViewModel() { StartX = 0, EndX = 100, StartY = 0, EndY = 100, DrawGrid = true, TextX = "H %", TextY = flowTable ? "Q %" : "V %", ShowAxisLabels = false };
            BlankOutRangeColor = "#F0F0F0";
            CurveModel.BlankOutRangeColor = BlankOutRangeColor;
            EditIsVisible = false;
            DelIsVisible = false;

            AddCommand = new Xamarin.Forms.Command(OnAdd);
            DelCommand = new Xamarin.Forms.Command(OnDelete);
            EditCommand = new Xamarin.Forms.Command(OnEdit);
            OkCommand = new Xamarin.Forms.Command(() => { OnOk(); });
            // Cancel only closes the popup, so the input fields are discarded and data is
            // untouched; Parent is null until Initialize, so this command needs Initialize first.
            CancelCommand = new Xamarin.Forms.Command(() => { Parent.ClosePopup(); });
        }
        internal void Initialize(ISplitViewController parametrizationViewController)
        {
            Parent = parametrizationViewController;
            DtmMethodArgument argument = dm.CreateDtmMethodArgument();
            CreateTableData(argument);
            // The view update is queued only after CreateTableData has filled data, so UpdateTable
            // never receives the null table.
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                CurveModel.SelectedPoint = 0;
                UpdateTable(data);
                OnSelectionChanged(0);
            });
        }
        private void OnEdit(object obj)
        {
            if (CurveModel.SelectedPoint.HasValue)
            {
                editPointNo = CurveModel.SelectedPoint.Value;
                // row[0] is the height and row[1] the value, both as text already formatted by the
                // table, and they go straight into the popup fields.
                string[] row = data.GetDataRow(editPointNo);
                InputNameH = dm.Dictionary.Text("78");
                InputValueH = row[0];
                InputNameV = dm.Dictionary.Text(flowTable ? "57" : "2610");
                InputValueV = row[1];
                ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    Parent.ShowPopup(this, PopupViewFactory.PopupViewType.linTableEdit);
                });
            }
        }

        /// <summary>
        /// Edit is shown for any selected row. Delete needs a row after the first and more than two
        /// rows. Example: with 3 rows, row 1 can be deleted but row 0 cannot; with 2 rows neither
        /// can. Add stays visible while there are fewer than 33 rows, which caps the table at 33.
        /// </summary>
        internal void OnSelectionChanged(int row)
        {
            if (row >= 0)
            {
                CurveModel.SelectedPoint = row;
                EditIsVisible = row >= 0;
                DelIsVisible = row > 0 && data.Count > 2;
            }
            else
            {
                CurveModel.SelectedPoint = null;
                EditIsVisible = false;
                DelIsVisible = false;
            }

            AddIsVisible = data.Count < 33;
            // The three flags are plain properties with no notification of their own, so the view
            // only sees them through these queued events.
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                SendPropertyChanged("AddIsVisible");
                SendPropertyChanged("EditIsVisible");
                SendPropertyChanged("DelIsVisible");
            });
        }

        private void OnDelete(object obj)
        {
            if (CurveModel.SelectedPoint.HasValue)
            {
                editPointNo = CurveModel.SelectedPoint.Value;
                // Parent must also implement IMessageBox for this cast. The question is awaited
                // inside the queued lambda, so the delete runs only after a positive answer.
                ThreadHelper.BeginInvokeOnMainThread(async () =>
                {
                    bool res = await ((IMessageBox)Parent).QuestionMessageAsync(dm.Dictionary.Text("author2_sId_160712_164545"), null, dm.Dictionary.Text("1"), dm.Dictionary.Text("2"));
                    if (res)
                    {
                        DeletePoint();
                        UpdateTable(data);
                        // The same index is selected again, which after the delete lands on the
                        // row that followed the removed one, or on the new last row.
                        OnSelectionChanged(Math.Min(editPointNo, data.Count - 1));
                    }
                });
            }
        }
        /// <summary>
        /// Called after confirmation, with editPointNo holding the selected row; the caller then
        /// refreshes the view and reselects.
        /// </summary>
        protected abstract void DeletePoint();
        internal void StartCommunication()
        {
            // The job is registered under Id "Assistant" only when CyclicCommunication is set, and
            // StopCommunication checks the same flag, so changing the flag between the two calls
            // would unbalance them.
            if (CyclicCommunication)
                dm.Scheduler.RegisterDynValReader(new CommunicationJob() { ExecuteJob = (System.Threading.CancellationTokenSource c) => OnAutoRefresh(c), Id = "Assistant" });
        }

        internal void StopCommunication()
        {
            if (CyclicCommunication)
                dm.Scheduler.UnRegisterDynValReader(true);
        }
        /// <summary>
        /// This function handles the cyclic communication
        /// </summary>
        protected virtual bool ExecuteCyclicCommunication(System.Threading.CancellationTokenSource cancel)
        {
            return false;
        }
        public bool OnAutoRefresh(System.Threading.CancellationTokenSource cancel)
        {
            return ExecuteCyclicCommunication(cancel);
        }

        private void OnAdd(object obj)
        {
            // -1 tells DoChangeAction and the later reselection that this popup adds a new point.
            editPointNo = -1;
            InputNameH = dm.Dictionary.Text("78");
            if (CyclicCommunication)
                InputValueH = ActualSensorValue;
            else
                InputValueH = "";
            InputNameV = dm.Dictionary.Text(flowTable ? "57" : "2610");
            InputValueV = "";
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                Parent.ShowPopup(this, PopupViewFactory.PopupViewType.linTableEdit);
            });
        }

        /// <summary>
        /// Both fields are parsed with DtmMethodsBase.FloatParse. The change is applied before the
        /// popup closes, and the grid and selection are refreshed afterwards on the queued call.
        /// </summary>
        private void OnOk()
        {
            float h, v;
            h = DtmMethodsBase.FloatParse(InputValueH);
            v = DtmMethodsBase.FloatParse(InputValueV);
            DoChangeAction(h, v);
            Parent.ClosePopup();
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                UpdateTable(data);
                OnSelectionChanged(editPointNo);
            });
        }


        /// <summary>
        /// Receives the parsed height and value; editPointNo tells the subclass whether to add a
        /// point (-1) or replace the row with that index.
        /// </summary>
        protected abstract void DoChangeAction(float h, float v);

        /// <summary>
        /// Builds data and headers for the page; implementations can use the protected overload
        /// below with their manager and decimal counts.
        /// </summary>
        protected abstract void CreateTableData(DtmMethodArgument arg);

        /// <summary>
        /// The header and page name of the kind of table: flow table, gauge table or tank table.
        /// </summary>
        protected void SetHeaderAndPageName()
        {
            // Flow is checked first, so a flow table on a gauge page id still gets the flow texts.
            if (flowTable)
            {
                Header = dm.Dictionary.Text("DammR_sId_200519_141155"); // Scale custom unit
                PageName = dm.Dictionary.Text("DammR_sId_200519_104900"); // Flow Rate
            }
            else
            {
                if (isGaugeTable)
                {
                    Header = dm.Dictionary.Text("DammR_sId_190517_134109"); // Liquid level custom unit
                    PageName = dm.Dictionary.Text("roland_sId_130313_135445"); // Display adjustment
                }
                else
                {
                    Header = dm.Dictionary.Text("DammR_sId_171220_133831"); // Level Units Transducer
                    PageName = dm.Dictionary.Text("DammR_sId_180921_145913"); // Level k Factor Conversion
                }
            }
        }

        /// <summary>
        /// Makes the table and the curve of the curve table editor's points, heights and values
        /// shown with the decimals the two formats give.
        /// </summary>
        protected void CreateTableData(LinTabManagerPlicsLightBase ltm, int lengthFormat, int scalingFormat)
        {
            // Each count becomes a custom number format, e.g. lengthFormat 2 gives "0.00" for the
            // height column.
            this.data = new SensorLinTable(SensorLinTable.Mode.TankTable) { IsP2 = false, LengthFormat = "0." + new string('0', lengthFormat), VolumeFormat = "0." + new string('0', scalingFormat) };
            if (ltm != null && ltm.ScaledTable.Pts.Count > 0)
            {
                List<Tuple<float, float>> ttTableValues = new List<Tuple<float, float>>();
                for (int i = 0; i < ltm.ScaledTable.Pts.Count; i++)
                {
                    // With exactly two points whose second Y is 0, only the first point is kept.
                    // Example: (0,0),(100,0) becomes just (0,0).
                    if (i == 1 && ltm.ScaledTable.Pts.Count == 2 && ltm.ScaledTable.Pts[i].Y == 0)
                    {
                        continue;
                    }
                    ttTableValues.Add(new Tuple<float, float>(ltm.ScaledTable.Pts[i].X, ltm.ScaledTable.Pts[i].Y));
                }
                // The X of the last point kept is passed as the second argument, so in the skipped
                // case above that is the first point's X.
                this.data.FillBearingTableV2(ttTableValues, ttTableValues.Last().Item1);
            }

            // Each header is a dictionary label followed by the unit in brackets, e.g. label + "["
            // + lengthUnit + "]".
            this.TableHeaders = new[] { dm.Dictionary.Text("78") + "[" + this.lengthUnit + "]", dm.Dictionary.Text(this.flowTable ? "57" : "2610") + "[" + this.volumeUnit + "]" };
            this.TableUnitHeaders = null;
            CurveModel.LeftBlankOutRange = null;
            CurveModel.RightBlankOutRange = null;
            CurveModel.RegressionCurveClear();
            // The curve is cleared and rebuilt from rows marked visible in the chart, so hidden
            // rows stay in the grid but are not plotted.
            for (int i = 0; i < data.Count; i++)
            {
                SensorLinTableItem item = data.GetItem(i);
                if (item.IsVisibleInChart)
                    CurveModel.RegressionCurveAdd(item.HPercent, item.VPercent);
            }
        }


        public bool ValidatePage()
        {
            return OnValidatePage();
        }
        protected abstract bool OnValidatePage();

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event on the calling thread; this class itself calls it from queued
        /// main-thread callbacks, and only for the names it passes.
        /// </summary>
        public void SendPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
    }
}
