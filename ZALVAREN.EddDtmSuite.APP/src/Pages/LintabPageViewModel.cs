/*
 * Shows a device's linearization table as a table and as a chart of percentages. The constructor
 * reads localized texts, works out the platform flags and builds a chart model whose axes both run
 * from 0 to 100. ReadDataFromDevice uses Parent, so Initialize must be called first. That method
 * pauses the device scheduler and reads a batch of variables in the background behind a progress
 * popup. It then fills a SensorLinTable in the way that fits the device family, sets the chart's
 * blank-out ranges and points, and passes the table to UpdateTable.
 */
using System;
using System.Threading.Tasks;

using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

using Zalvaren.App.View.Core;
using JalvaVio.App.View.Core;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    internal class LintabPageViewModel : IPageViewModel, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Shared device data model: the source of dictionary texts, context, scheduler and device
        /// variables for every step on this page.
        /// </summary>
        private DeviceDataModel dm;
        /// <summary>
        /// Assigned only by Initialize and used for the progress popup during a read.
        /// </summary>
        ISplitViewController Parent { get; set; }
        private IPageInfo navigationItem;

        /// <summary>
        /// Called with the freshly filled table and its IsEmptyTable flag. It is invoked without a
        /// null check, so the view must assign it before a read is started.
        /// </summary>
        public Action<SensorLinTable, bool> UpdateTable { get; set; }

        internal void Initialize(ISplitViewController parametrizationViewController)
        {
            Parent = parametrizationViewController;
        }

        public LinTabControlViewModel CurveModel { get; internal set; }
        public LintabPageViewModel(DeviceDataModel deviceDataModel, IPageInfo navigationItem)
        {
            dm = deviceDataModel;
            this.navigationItem = navigationItem;
            // This color is handed on to CurveModel at the end of the constructor.
            BlankOutRangeColor = "#F0F0F0";
            // The block number is used twice: for the MetV2 LinTab block index in ReadDataAsync
            // and for FillTableMetV2.
            pageBlockNo = navigationItem.BlockNo;

            #region Localization
            PageName = dm.Dictionary.Text("3001");
            EmptyTableText = dm.Dictionary.Text("UserA_sId_180116_114642");

            #region From XFormsAppSuite
            PageId = navigationItem.Id;
            SelectedPage = deviceDataModel.Pages.getPageByName(navigationItem.Id);

            ProgressInformationTitle = dm.Dictionary.Text("UserB_sId_754");
            #endregion From XFormsAppSuite
            #endregion Localization

            // Compares the platform string exactly, so only the value "P2" sets the flag.
            isP2 = dm.Context.Plattform == "P2";
            // Puls4x device types count here as well. Either flag selects the two-column,
            // percent-only table layout.
            isPlicsLg = dm.IsPlicsLg() || P3Functions.IsPuls4x(dm.Context.DeviceTypeId);
            // Both axes span 0 to 100, matching the HPercent and VPercent values plotted after a
            // read.
            CurveModel = new LinTabControlViewModel
            {
                StartX = 0,
                EndX = 100,
                StartY = 0,
                EndY = 100,
                DrawGrid = true,
                TextX = "% ",
                TextY = "Lin%",
                ShowAxisLabels = false
            };
            CurveModel.BlankOutRangeColor = BlankOutRangeColor;
        }

        public string[] TableHeaders { get; internal set; }
        public string[] TableUnitHeaders { get; internal set; }

        #region From XFormsAppSuite

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void SendPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(property));
        }

        public bool HeaderAndImageCreatedByParentView => false;

        internal void OnResume()
        {
        }

        public string PageName
        {
            get;
            set;
        }

        public string PageId
        {
            get;
            set;
        }

        #endregion From XFormsAppSuite

        internal void ReadDataFromDevice()
        {
            // The whole sequence is queued on the main thread, so this method returns at once and
            // the table arrives later through UpdateTable.
            ThreadHelper.BeginInvokeOnMainThread(async () =>
            {
                // Resume sits in the finally block, so the scheduler restarts after both a
                // successful and a failed read.
                dm.Scheduler.Pause();

                try
                {
                    await Parent.ShowPopup(this, PopupViewFactory.PopupViewType.progress);
                    await ReadDataAsync();
                }
                catch (Exception)
                {
                    // On failure the table and chart are not rebuilt and UpdateTable is not
                    // called, so the view keeps its previous content. The finally block still
                    // closes the popup.
                    return;
                }
                finally
                {
                    await Parent.ClosePopup();

                    dm.Scheduler.Resume();
                }

                string lengthUnit;
                string volumeUnit;
                UnitList ul;
                DtmMethodArgument arg;

                // Defaults that only the P3 branch replaces with device units; the two-column
                // layout never shows them.
                lengthUnit = "m";
                volumeUnit = "l";
                arg = dm.CreateDtmMethodArgument();
                // Maps the integer unit codes read from the device to unit text for the column
                // headers.
                ul = new UnitList(dm.Context.TypeData.UnitTableSelection);

                // A new table is built on each successful read. Its IsP2 flag is also set for the
                // PlicsLg or Puls4x case.
                data = new SensorLinTable(SensorLinTable.Mode.View)
                { IsP2 = isP2 || isPlicsLg };

                if (isP2 || isPlicsLg)
                {
                    TableHeaders = new string[]
                    {
                            dm.Dictionary.Text("9"),
                            dm.Dictionary.Text("11")
                    };

                    TableUnitHeaders = new string[]
                    {
                            "[%]",
                            "[%]",
                    };


                    // MetV2 devices fill from the block belonging to this page rather than from
                    // the fixed P2 source.
                    if(DeviceDataModel.IsMetV2(dm.Context.DeviceTypeId))
                    {
                        data.FillTableMetV2(dm, pageBlockNo);
                    }
                    else
                    {
                        data.FillTableP2(dm);
                    }
                }
                else
                {
                    P3Functions func;

                    // Resolves the function set for this device's namespace and casts it to
                    // P3Functions to get the unit parameter names.
                    func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(dm.Context.FunctionNameSpace);

                    // The device unit becomes the length column unit, and the scaling unit becomes
                    // the volume column unit.
                    lengthUnit = ul.Unit(dm.DevData.GetVariable(func.GetParNameDeviceUnit()).ValueInt);
                    volumeUnit = ul.Unit(dm.DevData.GetVariable(func.GetParNameScalingUnit(arg)).ValueInt);

                    TableHeaders = new string[]
                    {
                        dm.Dictionary.Text("2003"),
                        dm.Dictionary.Text("9"),
                        dm.Dictionary.Text("11"),
                        dm.Dictionary.Text("10")
                    };

                    // With units "m" and "l" this yields "[m]", "[%]", "[%]", "[l]", aligned with
                    // the four headers above.
                    TableUnitHeaders = new string[]
                    {
                        "["+ lengthUnit + "]",
                        "[%]",
                        "[%]",
                        "["+ volumeUnit + "]",
                    };

                    // Checks Bar first, then Puls, and falls back to the FMCW/flex fill for all
                    // other P3 types.
                    if (P3Functions.IsBar(dm.Context.DeviceTypeId))
                    {
                        data.FillTableBar(dm);
                    }
                    else
                    {
                        if (P3Functions.IsPuls(dm.Context.DeviceTypeId))
                        {
                            data.FillTablePulsP3(dm);
                        }
                        else
                        {
                            data.FillTableFmcwFlex(dm);
                        }
                    }
                }

                #region DrawChart
                // Cleared first so that ranges from an earlier read do not remain when the new
                // table has no row at 0 or 100 percent.
                CurveModel.LeftBlankOutRange = null;
                CurveModel.RightBlankOutRange = null;

                CurveModel.RegressionCurveClear();
                for (int i = 0; i < data.Count; i++)
                {
                    var item = data.GetItem(i);

                    // AdjustPc is rounded to three decimals before comparing: 0.0004 counts as 0,
                    // while 0.0006 becomes 0.001 and does not. If several rows match, the last one
                    // wins.
                    if (Math.Round(item.AdjustPc, 3) == 0)
                    {
                        CurveModel.LeftBlankOutRange = item.HPercent;
                    }

                    if (Math.Round(item.AdjustPc, 3) == 100)
                    {
                        CurveModel.RightBlankOutRange = item.HPercent;
                    }

                    // Rows can still set a blank-out range even when they are not plotted as curve
                    // points.
                    if (item.IsVisibleInChart)
                        CurveModel.RegressionCurveAdd(item.HPercent, item.VPercent);
                }
                #endregion DrawChart

                // Runs on the main thread inside the queued delegate.
                UpdateTable(data, data.IsEmptyTable);
            });
        }

        #region IPageViewtModel IF
        public Action TreeUpdateRequired { get; set; }
        public string ProgressInformationTitle { get; set; }
        public Action<ProgressInformation> ProgressCallback { get; set; }
        public Action ParameterUpdateCallback { get; set; }
        public Action<bool> DeviceLockedCallback { get; set; }
        public Action<bool> ServiceRecordingToggledCallback { get; set; }

        public bool HasPageItems { get => true; }
        public double ProgressInformationProgressValue { get; set; }
        public string ProgressInformationProgress { get; set; }
        public Action<string, string> InfoMessage { get; set; }
        public bool IsCancelled { get; set; }
        public Page SelectedPage { get; private set; }
        public bool IsExecutedInWizzard { get; set; }
        public string EmptyTableText { get; internal set; }

        private bool isP2;
        private bool isPlicsLg;
        private int pageBlockNo;

        public void Continue()
        {
        }

        public AssistantSummaryItem[] GetAssistantSummary()
        {
            return null;
        }

        public void UpdateView()
        {
        }
        #endregion IPageViewtModel IF

        /// <summary>
        /// Holds the table from the latest successful read. It is replaced, not updated, each time.
        /// </summary>
        SensorLinTable data;

        public string BlankOutRangeColor { get; internal set; }

        /// <summary>
        /// Runs on the thread pool and reads every definition in one ReadDeviceParameter call. An
        /// exception there faults the task, and that fault reaches the catch in ReadDataFromDevice.
        /// </summary>
        private Task ReadDataAsync()
        {
            return Task.Run(() =>
            {

                var variables = new System.Collections.Generic.List<VariableDefinition>();

                if(DeviceDataModel.IsMetV2(dm.Context.DeviceTypeId))
                {
                    // For MetV2 the LinTab index is offset from the page block number, so block 1
                    // reads index 128. All other requests use block 0.
                    variables.Add(new VariableDefinition
                    {
                        Id = "LinTab",
                        BlockIndex = pageBlockNo + 127,
                        BlockType = null
                    });
                }
                else
                {
                    variables.Add(new VariableDefinition
                    {
                        Id = "LinTab",
                        BlockIndex = 0,
                        BlockType = null
                    });
                }

                // The vessel geometry values are requested together with the table in the same
                // batch.
                variables.Add(new VariableDefinition
                {
                    Id = "LinarizationCurve_VesselHeight",
                    BlockIndex = 0,
                    BlockType = null
                });

                variables.Add(new VariableDefinition
                {
                    Id = "LinarizationCurve_SensorZeroToVesselTopDistance",
                    BlockIndex = 0,
                    BlockType = null
                });

                // Adjustment

                variables.Add(new VariableDefinition
                {
                    Id = "Level_AdjustmentData_MaxPercentValue",
                    BlockIndex = 0,
                    BlockType = null
                });

                variables.Add(new VariableDefinition
                {
                    Id = "Level_AdjustmentData_MaxPhysicalValue",
                    BlockIndex = 0,
                    BlockType = null
                });

                variables.Add(new VariableDefinition
                {
                    Id = "Level_AdjustmentData_MinPercentValue",
                    BlockIndex = 0,
                    BlockType = null
                });

                variables.Add(new VariableDefinition
                {
                    Id = "Level_AdjustmentData_MinPhysicalValue",
                    BlockIndex = 0,
                    BlockType = null
                });

                // The unprefixed adjustment set is requested alongside the Level_ set in the same
                // batch.
                variables.Add(new VariableDefinition
                {
                    Id = "AdjustmentData_MaxPercentValue",
                    BlockIndex = 0,
                    BlockType = null
                });

                variables.Add(new VariableDefinition
                {
                    Id = "AdjustmentData_MaxPhysicalValue",
                    BlockIndex = 0,
                    BlockType = null
                });

                variables.Add(new VariableDefinition
                {
                    Id = "AdjustmentData_MinPercentValue",
                    BlockIndex = 0,
                    BlockType = null
                });

                variables.Add(new VariableDefinition
                {
                    Id = "AdjustmentData_MinPhysicalValue",
                    BlockIndex = 0,
                    BlockType = null
                });

                // Blocks the worker thread until the whole batch has been read.
                dm.ReadDeviceParameter(variables);
            });
        }
    }
}
