/*
 * Builds and drives the wizard page where the user picks how a level linearization is configured:
 * commissioning without linearization, linearization table, configuration check or linearization
 * adjustment. The constructor reads the device type once and builds the option list. For MetV2 and
 * Puls 2x/4x devices it then calls SetCurrentSelectionV2, which reads the stored linearization
 * documentation, writes default units when nothing was applied, and preselects the option matching
 * LinAssist_LinSelection. ReadDataFromDevice reloads the page variables from the device behind a
 * progress popup and then reapplies that preselection. ValidatePage checks the unit and sensor
 * setup on MetV2 and writes the chosen mode back to LinAssist_LinSelection.
 * Initialize(ISplitViewController) must run before ReadDataFromDevice or a failing MetV2
 * validation, because both use Parent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Pages;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using System.Web;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using Zalvaren.App.View.Core.Helpers;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using DtmLibrary = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using JalvaVio.App.Core;
using JalvaVio.App.View.Core;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    internal class LinAssistantModeSelectionViewModel : INotifyPropertyChanged, IPageViewModel, IWizardPageViewModel
    {
        private DeviceDataModel dm = null;
        /// <summary>
        /// Function block index taken from the navigation item; it addresses every FB variable read
        /// or written here.
        /// </summary>
        private int pageBlockIndex = 0;
        private IPageInfo navigationItem;

        /// <summary>
        /// Assigned only by Initialize(ISplitViewController); it stays null until then.
        /// </summary>
        private ISplitViewController Parent { get; set; }
        public OptionGroup Options { get; set; }
        public string InfoText { get; internal set; }
        public string ProgressInformationTitle { get; set; }
        public double ProgressInformationProgressValue { get; set; }
        public string ProgressInformationProgress { get; set; }

        /// <summary>
        /// Device family flags, each computed once in the constructor from the device type id. The
        /// constructor tests MetV2 first, so MetV2 wins there, but ValidatePage tests MetV2 and
        /// Puls with separate ifs.
        /// </summary>
        private bool isMetV2 = false;
        private bool isPuls2x = false;
        private bool isPulsP4 = false;
        private bool isBar = false;
        public LinAssistantModeSelectionViewModel(DeviceDataModel deviceDataModel, IPageInfo navigationItem)
        {
            this.navigationItem = navigationItem;
            dm = deviceDataModel;
            pageBlockIndex = navigationItem.BlockIndex;
            isMetV2 = DeviceDataModel.IsMetV2(dm.Context.DeviceTypeId);
            isPuls2x = DtmLibrary.P3Functions.IsPuls2x(dm.Context.DeviceTypeId);
            isPulsP4 = DtmLibrary.P3Functions.IsPuls4x(dm.Context.DeviceTypeId);
            isBar = DtmLibrary.P3Functions.IsBar(dm.Context.DeviceTypeId);

            SelectedPage = deviceDataModel.Pages.getPageByName(navigationItem.Id);
            PageName = GenericPageViewModel.GetPageName(SelectedPage, dm, 0, "");
            PageId = "LinAssistentModeSelection";

            InfoText = dm.Dictionary.Text("editorA_sId_130313_133612");
            ProgressInformationTitle = dm.Dictionary.Text("editorA_sId_754");

            // Option ids are the integer values of ConfigurationMode as strings, so
            // SetCurrentSelectionV2 and ValidatePage can map them to LinAssist_LinSelection and
            // back.
            if (isMetV2)
            {
                bool isEnabled = true;

                List<OptionData> options = new List<OptionData>(4);
                options.Add(new OptionData
                {
                    Id = ((int)ConfigurationMode.CommissioningNoLin).ToString(),
                    LabelText = dm.Dictionary.Text("editorA_sId_130313_134624"),
                    InfoText = dm.Dictionary.Text("editorA_sId_130313_140004"),
                    IsEnabled = isEnabled,
                    IsSelected = false
                });
                // The table option is added only when FeatureShowBerechnungsassistent is set.
                // FeatureEnableBerechnungsassistent then decides whether it can be clicked, so the
                // option can be visible but disabled.
                if (DeviceDataModel.FeatureShowBerechnungsassistent)
                {
                    options.Add(new OptionData
                    {
                        Id = ((int)ConfigurationMode.LinearizationTable).ToString(),
                        LabelText = dm.Dictionary.Text("e5"),
                        InfoText = dm.Dictionary.Text("editorA_sId_130313_135713"),
                        IsEnabled = DeviceDataModel.FeatureEnableBerechnungsassistent & isEnabled,
                        IsSelected = false
                    });
                }
                options.Add(new OptionData
                {
                    Id = ((int)ConfigurationMode.CheckConfiguration).ToString(),
                    LabelText = dm.Dictionary.Text("editorA_sId_130313_135445"),
                    InfoText = dm.Dictionary.Text("editorB_sId_121128_133322"),
                    IsEnabled = isEnabled
                });
                options.Add(new OptionData
                {
                    Id = ((int)ConfigurationMode.LinearizationAdjustment).ToString(),
                    LabelText = dm.Dictionary.Text("10123"),
                    InfoText = dm.Dictionary.Text("editorC_sId_190517_133255"),
                    IsEnabled = isEnabled
                });

                // Resets the gauge mode before preselection; SetCurrentSelectionV2 sets it to
                // LinClosed only when the stored mode is CheckConfiguration.
                dm.DevData.GetVariable("LinAssist_Gauge_Mode").ValueInt = 0;
                this.Options = new OptionGroup(options.ToArray());
                SetCurrentSelectionV2();
            }
            else if (isPuls2x || isPulsP4)
            {
                // Builds the same options as the MetV2 branch, with fixed enabled flags in place
                // of a local variable.
                List<OptionData> options = new List<OptionData>(4);
                options.Add(new OptionData
                {
                    Id = ((int)ConfigurationMode.CommissioningNoLin).ToString(),
                    LabelText = dm.Dictionary.Text("editorA_sId_130313_134624"),
                    InfoText = dm.Dictionary.Text("editorA_sId_130313_140004"),
                    IsEnabled = true,
                    IsSelected = false
                });
                if (DeviceDataModel.FeatureShowBerechnungsassistent)
                {
                    options.Add(new OptionData
                    {
                        Id = ((int)ConfigurationMode.LinearizationTable).ToString(),
                        LabelText = dm.Dictionary.Text("e5"),
                        InfoText = dm.Dictionary.Text("editorA_sId_130313_135713"),
                        IsEnabled = DeviceDataModel.FeatureEnableBerechnungsassistent,
                        IsSelected = false
                    });
                }
                options.Add(new OptionData
                {
                    Id = ((int)ConfigurationMode.CheckConfiguration).ToString(),
                    LabelText = dm.Dictionary.Text("editorA_sId_130313_135445"),
                    InfoText = dm.Dictionary.Text("editorB_sId_121128_133322"),
                    IsEnabled = true
                });
                options.Add(new OptionData
                {
                    Id = ((int)ConfigurationMode.LinearizationAdjustment).ToString(),
                    LabelText = dm.Dictionary.Text("10123"),
                    InfoText = dm.Dictionary.Text("editorC_sId_190517_133255"),
                    IsEnabled = true
                });

                dm.DevData.GetVariable("LinAssist_Gauge_Mode").ValueInt = 0;
                this.Options = new OptionGroup(options.ToArray());
                SetCurrentSelectionV2();
            }
            else
            {
                // Devices that are neither MetV2 nor Puls 2x/4x get only the commissioning option,
                // and stored data is not used to preselect anything.
                OptionData[] options = {
                   new OptionData
                    {
                        Id = ((int)ConfigurationMode.CommissioningNoLin).ToString(),
                        LabelText = dm.Dictionary.Text("editorA_sId_130313_134624"),
                        InfoText = dm.Dictionary.Text("editorA_sId_130313_140004"),
                        IsEnabled = false,
                        IsSelected = false
                    }
                };

                // These assignments override the false values in the initializer, leaving the
                // single option enabled and selected.
                options[0].IsEnabled = true;
                options[0].IsSelected = true;
                this.Options = new OptionGroup(options);
            }
        }

        /// <summary>
        /// Preselects an option from the device data; it expects Options to be built already, and
        /// it is called only for MetV2 and Puls 2x/4x devices.
        /// </summary>
        private void SetCurrentSelectionV2()
        {
            var options = Options.Options;
            DtmMethodArgument arg = dm.CreateDtmMethodArgument(pageBlockIndex);
            LinearizationDataStorageV2 storageV2 = new LinearizationDataStorageV2(arg);
            // The return value is compared with AppliedMode values; only NothingAppliedNoLogEntry
            // leads to writing defaults below.
            int result = storageV2.ReadVariablesFromLinearizationDocu();

            // Vorbelegung mit FB-Einheit
            if (result == (int)AppliedMode.NothingAppliedNoLogEntry)
            {
                // With nothing applied, the wizard starts in commissioning mode with a container
                // vessel, so the switch below selects the first option.
                dm.DevData.GetVariable("LinAssist_LinSelection").ValueInt = (int)ConfigurationMode.CommissioningNoLin;
                dm.DevData.GetVariable("LinAssist_VesselTypeUnit").ValueInt = (int)SelectionListMetV2.DistanceAndLevelUnits.IN;
                dm.DevData.GetVariable("LinAssist_VesselType").ValueInt = (int)LinearizationVesselType.Container;
                if (isMetV2)
                {
                    // MetV2 copies the block's FbUnitSel into both the adjustment unit and the
                    // vessel unit. FbUnitSel is read with pageBlockIndex, while the scaling
                    // variables use arg.BlockNo from the argument built above.
                    dm.DevData.GetVariable("LinAssist_AdjustUnit").ValueInt = dm.DevData.GetVariable("FbUnitSel", "FB", pageBlockIndex).ValueInt;
                    dm.DevData.GetVariable("LinAssist_VesselTypeUnit").ValueInt = dm.DevData.GetVariable("FbUnitSel", "FB", pageBlockIndex).ValueInt;
                    dm.DevData.GetVariable("FbScalingUnitGroupSel", "FB", arg.BlockNo).ValueInt = 2;    // Volume

                    int unit = dm.DevData.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt;  // Volume-Unit
                    MetV2Functions metFunc = DtmMethodsBase.GetFunctionsByNamespace(dm.Context.FunctionNameSpace) as MetV2Functions;
                    SelectionList units = metFunc.FbScalingUnitList(arg);
                    // If the current scaling unit is not in the list the device offers for the
                    // volume group, it falls back to litres so that a valid unit is always
                    // preselected.
                    if (units.Items.FirstOrDefault(u => u.NumValue == unit) == null)
                    {
                        dm.DevData.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt = (int)PhysicalValueUnitMetV2.l;
                    }
                }
                if (isPuls2x || isPulsP4)
                {
                    // Puls devices take both units from DeviceUnits_PhysicalValueUnit and use the
                    // P3 scaling-unit list for group 2, with Liter as the fallback.
                    dm.DevData.GetVariable("LinAssist_AdjustUnit").ValueInt = dm.DevData.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
                    dm.DevData.GetVariable("LinAssist_VesselTypeUnit").ValueInt = dm.DevData.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
                    dm.DevData.GetVariable("UnitGroup_ScalingUnitGroup").ValueInt = 2;    // Volume

                    int unit = dm.DevData.GetVariable("Level_Scaling_ScalingUnit").ValueInt;  // Volume-Unit
                    P3Functions p3Func = DtmMethodsBase.GetFunctionsByNamespace(dm.Context.FunctionNameSpace) as P3Functions;
                    SelectionList units = p3Func.ScalingUnitsList(arg, 2);
                    if (units.Items.FirstOrDefault(u => u.NumValue == unit) == null)
                    {
                        dm.DevData.GetVariable("Level_Scaling_ScalingUnit").ValueInt = (int)SelectionListP3.ScalingUnits.Liter;
                    }
                }
            }

            // Starts with the first option, which is the commissioning option in both branches
            // that reach this method.
            OptionData defaultOption = options[0];

            int linSelection = dm.DevData.GetVariable("LinAssist_LinSelection").ValueInt;
            switch (linSelection)
            {
                // The stored table mode is honoured only while FeatureEnableBerechnungsassistent
                // is set; otherwise the first option is chosen.
                case (int)ConfigurationMode.LinearizationTable:
                    if (DeviceDataModel.FeatureEnableBerechnungsassistent)
                        defaultOption = options.FirstOrDefault(option => option.Id == linSelection.ToString());
                    else
                        defaultOption = options[0];
                    break;
                case (int)ConfigurationMode.CheckConfiguration:
                    defaultOption = options.FirstOrDefault(option => option.Id == linSelection.ToString());
                    // Selecting the check mode also sets the gauge mode to LinClosed, overwriting
                    // the 0 written by the constructor.
                    dm.DevData.GetVariable("LinAssist_Gauge_Mode").ValueInt = (int)LinearizationInstrumentType.LinClosed;
                    break;
                default:
                    defaultOption = options.FirstOrDefault(option => option.Id == linSelection.ToString());
                    break;
            }

            Options.Select(defaultOption ?? options[0]);
        }

        internal void Initialize(ISplitViewController parametrizationViewController)
        {
            Parent = parametrizationViewController;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// None of the auto-properties call this, so callers must raise it themselves after a
        /// change for bindings to refresh.
        /// </summary>
        public void SendPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
        public bool HeaderAndImageCreatedByParentView => false;
        public string PageName { get; set; }
        public string PageId { get; set; }
        public Action TreeUpdateRequired { get; set; }
        public Action<ProgressInformation> ProgressCallback { get; set; }
        public Action ParameterUpdateCallback { get; set; }
        public Action<bool> DeviceLockedCallback { get; set; }
        public Action<bool> ServiceRecordingToggledCallback { get; set; }
        public bool HasPageItems { get; set; }
        public Action<string, string> InfoMessage { get; set; }
        public bool IsCancelled { get; set; }
        public Page SelectedPage { get; set; }
        public bool IsExecutedInWizzard { get; set; }
        /// <summary>
        /// Always null, and Initialize(object) ignores its argument, so this page passes no wizard
        /// data on to other pages.
        /// </summary>
        public object WizardData => null;
        public bool IsUploadRequired { get; set; }

        /// <summary>
        /// Continue and UpdateView do nothing, and GetAssistantSummary returns null, so this page
        /// adds no summary items.
        /// </summary>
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
        /// <summary>
        /// The work is queued on the main thread and runs asynchronously, so this method returns
        /// before the read ends.
        /// </summary>
        internal void ReadDataFromDevice()
        {
            ThreadHelper.BeginInvokeOnMainThread(async () =>
            {
                // The scheduler stays paused for the whole read. The finally block closes the
                // popup and resumes the scheduler even when the read throws.
                dm.Scheduler.Pause();
                try
                {
                    // The popup is shown with this view model, whose ProgressInformation
                    // properties give its title and progress.
                    await Parent.ShowPopup(this, PopupViewFactory.PopupViewType.progress);
                    await ReadDataAsync();
                }
                finally
                {
                    await Parent.ClosePopup();
                    dm.Scheduler.Resume();
                }
                // Reruns the preselection with the freshly read values; this is skipped if
                // ReadDataAsync threw, because the exception leaves the lambda after the finally
                // block.
                if (isMetV2 || isPuls2x || isPulsP4)
                    SetCurrentSelectionV2();
            });
        }

        /// <summary>
        /// Runs on a pool thread. It reads all variables the page uses as FB variables at this
        /// block, plus extra linearization and scaling variables that depend on the device family.
        /// </summary>
        private Task ReadDataAsync()
        {
            return Task.Run(() =>
            {
                var page = dm.Pages.getPageByName(navigationItem.Id);
                var variables = page.UsedVariables.Select(u => new VariableDefinition()
                {
                    Id = u.Name,
                    BlockIndex = pageBlockIndex,
                    BlockType = "FB"
                }).ToList();

                if (isMetV2)
                {
                    // MetV2 reads the table from an LT block offset by 127 and a per-block
                    // documentation variable. For block 2 these are LT block 129 and
                    // "LinearizationDocu_02".
                    variables.Add(new VariableDefinition() { Id = "LinTab", BlockIndex = pageBlockIndex + 127, BlockType = "LT" });
                    variables.Add(new VariableDefinition() { Id = "LinearizationDocu_" + pageBlockIndex.ToString("00") });
                }
                else
                {
                    // These device families read the table and vessel geometry without a block
                    // index. Puls 2x/4x also read their documentation and Level_ scaling data, and
                    // bar devices read their own scaling and adjustment data.
                    variables.Add(new VariableDefinition() { Id = "LinTab" });
                    variables.Add(new VariableDefinition() { Id = "LinarizationCurve_VesselHeight" });
                    variables.Add(new VariableDefinition() { Id = "LinarizationCurve_SensorZeroToVesselTopDistance" });
                    if (isPuls2x || isPulsP4)
                    {
                        variables.Add(new VariableDefinition() { Id = "LinearizationDocu" });
                        variables.Add(new VariableDefinition() { Id = "Level_Scaling_DecimalPlacesDisplay" });
                        variables.Add(new VariableDefinition() { Id = "Level_Scaling_MaxScaledValue" });
                        variables.Add(new VariableDefinition() { Id = "Level_Scaling_MinScaledValue" });
                        variables.Add(new VariableDefinition() { Id = "Level_Scaling_ScalingUnit" });
                        variables.Add(new VariableDefinition() { Id = "Level_AdjustmentData_MaxPhysicalValue" });
                        variables.Add(new VariableDefinition() { Id = "Level_AdjustmentData_MinPhysicalValue" });
                    }
                    else if(isBar)
                    {
                        variables.Add(new VariableDefinition() { Id = "Scaling_DecimalPlacesDisplay" });
                        variables.Add(new VariableDefinition() { Id = "Scaling_MaxScaledValue" });
                        variables.Add(new VariableDefinition() { Id = "Scaling_MinScaledValue" });
                        variables.Add(new VariableDefinition() { Id = "Scaling_ScalingUnit" });
                        variables.Add(new VariableDefinition() { Id = "AdjustmentData_MaxPercentValue" });
                        variables.Add(new VariableDefinition() { Id = "AdjustmentData_MaxPhysicalValue" });
                        variables.Add(new VariableDefinition() { Id = "AdjustmentData_MinPercentValue" });
                        variables.Add(new VariableDefinition() { Id = "AdjustmentData_MinPhysicalValue" });
                    }
                }

                // One call reads all collected variables, so the device read finishes before the
                // Task completes.
                dm.ReadDeviceParameter(variables);
            });
        }

        public void Initialize(object wizardData)
        {
        }

        /// <summary>
        /// Returns false only on the MetV2 path, after showing a message through Parent; all other
        /// paths return true.
        /// </summary>
        public bool ValidatePage()
        {
            // Takes the option the user selected; the parsing below relies on its Id.
            OptionData option = Options.Options.FirstOrDefault(o => o.IsSelected);

            if (isMetV2)
            {
                var unit = dm.DevData.GetVariable("FbUnitSel", "FB", pageBlockIndex).ValueInt;
                bool valid = false;
                string msg = "";

                // For block index 3 only the message is set and valid stays false, so validation
                // fails there with that message.
                if (pageBlockIndex == 3)
                {
                    msg = dm.Dictionary.Text("editorD_sId_211116_170522");
                }
                else
                {
                    var sensorTyp = dm.DevData.GetVariable("FbSensorType", "FB", pageBlockIndex).ValueInt;
                    switch (sensorTyp)
                    {
                        // Sensor type 1 accepts either a HART distance unit or a HART pressure
                        // unit. Types 3, 4, 5 and 14 accept only distance units, and any other
                        // type fails.
                        case 1: // Level/volume
                            if (DtmMethodsBase.IsHartDistanceUnit(unit) || DtmMethodsBase.IsHartPressureUnit(unit))
                            {
                                valid = true;
                            }
                            break;

                        case 3:
                        case 4:
                        case 5:
                        case 14:
                            if (DtmMethodsBase.IsHartDistanceUnit(unit))
                            {
                                valid = true;
                            }
                            break;
                        default:
                            break;
                    }

                    // The source block only picks which message is shown; it does not affect
                    // whether validation passes.
                    var input = dm.DevData.GetVariable("FbSourceBlock", "FB", pageBlockIndex).ValueInt;
                    switch (input)
                    {
                        case 16: // sensor SB1
                        case 17: // sensor SB2
                            msg = dm.Dictionary.Text("editorD_sId_211116_170603");
                            break;

                        default:
                            msg = dm.Dictionary.Text("editorD_sId_211116_170632");
                            break;

                    }
                }

                if (valid == false)
                {
                    Parent.InfoMessage(null, msg);
                    return false;
                }

                // Stores the selected mode as its integer id, or CommissioningNoLin if the id does
                // not parse. For example, the table option stores
                // (int)ConfigurationMode.LinearizationTable.
                if (int.TryParse(option.Id, out int selection))
                {
                    dm.DevData.GetVariable("LinAssist_LinSelection").ValueInt = selection;
                }
                else
                {
                    dm.DevData.GetVariable("LinAssist_LinSelection").ValueInt = (int)ConfigurationMode.CommissioningNoLin;
                }
            }
            // Puls 2x/4x store the selection the same way but do no unit checks. Bar and other
            // devices store nothing and pass.
            if (isPuls2x || isPulsP4)
            {
                if (int.TryParse(option.Id, out int selection))
                {
                    dm.DevData.GetVariable("LinAssist_LinSelection").ValueInt = selection;
                }
                else
                {
                    dm.DevData.GetVariable("LinAssist_LinSelection").ValueInt = (int)ConfigurationMode.CommissioningNoLin;
                }
                return true;
            }
            return true;
        }

    }
}
