/*
 * Backs a wizard page where the user picks how a linearization assistant proceeds, offering three
 * visible options and one that is always hidden. The constructor sorts the device into flags from
 * its DeviceTypeId and the page's function namespace, builds the options and calls
 * SetCurrentSelection. That method writes default units into the device variables when needed and
 * then selects the option that matches LinAssistentMode. ValidatePage writes the chosen option
 * back into that same variable. ReadDataFromDevice uses the controller passed to
 * Initialize(ISplitViewController), so that call must come first; it reads the page variables plus
 * a set that depends on the device family.
 */
namespace ZALVAREN.EddDtmSuite.APP.Pages {
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using System.Threading.Tasks;

  using Zalvaren.App.View.Core.Helpers;

  using ZALVAREN.EddDtmSuite.APP.Model;
  using ZALVAREN.EddDtmSuite.APP.Model.Pages;
  using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
  using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

  using JalvaVio.App.View.Core;

  /// <summary>
  /// The five device flags are set only in the constructor and never change afterwards. They decide
  /// both which defaults SetCurrentSelection writes and which variables ReadDataAsync requests.
  /// </summary>
  internal class LinAssistantModeSelectionViewModelP3 : INotifyPropertyChanged, IPageViewModel, IWizardPageViewModel {
    private DeviceDataModel dm;

    private int _pageBlockIndex;

    private IPageInfo _navigationItem;

    private ISplitViewController _parent;

    /// <summary>
    /// Unlike the other flags, this comes from the function set of the page block's namespace, not
    /// from the device type id.
    /// </summary>
    private bool _isPa;

    /// <summary>
    /// True for device types matching IsFmcw, IsPuls2x or IsPuls4x.
    /// </summary>
    private bool _isFmcw;

    private bool _isFlex;

    private bool _isBar;

    /// <summary>
    /// True for device types matching IsBar80 or IsDif80.
    /// </summary>
    private bool _isBar80;

    public OptionGroup Options { get; set; }

    public string InfoText { get; internal set; }

    public string ProgressInformationTitle { get; set; }

    public double ProgressInformationProgressValue { get; set; }

    public string ProgressInformationProgress { get; set; }

    public LinAssistantModeSelectionViewModelP3(DeviceDataModel deviceDataModel, IPageInfo navigationItem) {
      this._navigationItem = navigationItem;
      this.dm = deviceDataModel;

      this._pageBlockIndex = this._navigationItem.BlockIndex;

      // The argument is built for this page's block index, so IsPa answers for the functions of
      // that block's namespace.
      var dtmMethodArgument = this.dm.CreateDtmMethodArgument(this._pageBlockIndex);
      var p3 = DtmMethodsBase.GetFunctionsByNamespace(dtmMethodArgument.Context.FunctionNameSpace);

      this._isPa = p3.IsPa(dtmMethodArgument);

      this._isFmcw = P3Functions.IsFmcw(this.dm.Context.DeviceTypeId) || P3Functions.IsPuls2x(this.dm.Context.DeviceTypeId) || P3Functions.IsPuls4x(this.dm.Context.DeviceTypeId);
      this._isFlex = P3Functions.IsFlex(this.dm.Context.DeviceTypeId);
      this._isBar = P3Functions.IsBar(this.dm.Context.DeviceTypeId);
      this._isBar80 = P3Functions.IsBar80(this.dm.Context.DeviceTypeId) || P3Functions.IsDif80(this.dm.Context.DeviceTypeId);

      this.SelectedPage = deviceDataModel.Pages.getPageByName(this._navigationItem.Id);
      this.PageName = GenericPageViewModel.GetPageName(this.SelectedPage, this.dm, 0, "");
      this.PageId = "LinAssistentModeSelectionP3";

      this.InfoText = this.dm.Dictionary.Text("editorA_sId_130313_133612");

      this.ProgressInformationTitle = this.dm.Dictionary.Text("editorA_sId_754");

      // The second option can be enabled only for the FMCW, Flex and Bar80 families; plain Bar
      // devices never enable it. Its visibility follows the static feature flag whatever the
      // device is.
      bool isVisibleCalc = this._isFmcw || this._isFlex || this._isBar80;

      // The array order matters: indices 0, 1 and 2 map to mode values 1, 0 and 2 in
      // SetCurrentSelection and ValidatePage. The fourth entry is disabled and hidden, and no mode
      // value selects it.
      var options = new[] {
        new OptionData {
          LabelText = this.dm.Dictionary.Text("editorA_sId_130313_134624"),
          InfoText = this.dm.Dictionary.Text("editorA_sId_130313_140004"),
          IsEnabled = true,
          IsSelected = false
        },
        new OptionData {
          LabelText = this.dm.Dictionary.Text("e5"),
          InfoText = this.dm.Dictionary.Text("editorA_sId_130313_135713"),
          IsEnabled = isVisibleCalc,
          IsVisible = DeviceDataModel.FeatureEnableBerechnungsassistent,
          IsSelected = false
        },
        new OptionData {
          LabelText = this.dm.Dictionary.Text("editorA_sId_130313_135445"),
          InfoText = this.dm.Dictionary.Text("editorB_sId_121128_133322"),
          IsEnabled = true
        },
        new OptionData() {
          LabelText = this.dm.Dictionary.Text("10123"),
          InfoText = this.dm.Dictionary.Text("editorC_sId_190517_133255"),
          IsEnabled = false,
          IsVisible = false
        }
      };

      // The gauge mode is cleared on every construction; SetCurrentSelection sets it back to 1
      // only when the stored mode is 2.
      this.dm.DevData.GetVariable("LinAssist_Gauge_Mode").ValueInt = 0;
      this.Options = new OptionGroup(options);

      // This must run after Options is assigned, because it indexes this.Options.Options.
      this.SetCurrentSelection();
    }

    /// <summary>
    /// Seeds assistant defaults when LinAssistentMode is 0 and no vessel type is set yet, then
    /// selects the option matching the stored mode.
    /// </summary>
    private void SetCurrentSelection() {
      var options = this.Options.Options;

      var dtmMethodArgument = this.dm.CreateDtmMethodArgument(this._pageBlockIndex);

      // Mode 0 is also the vessel calculation that ValidatePage stores; it is overwritten with 1
      // only while the defaults were never seeded (vessel type 0), so a stored choice stays.
      if (this.dm.DevData.GetVariable("LinAssistentMode").ValueInt == 0 && this.dm.DevData.GetVariable("LinAssist_VesselType").ValueInt == 0) {
        // Seeding writes mode 1 and vessel type 1, so the vessel type is no longer 0 and this
        // block is skipped on later visits. The unit value 49 stays unless one of the family
        // branches below overwrites it.
        this.dm.DevData.GetVariable("LinAssistentMode").ValueInt = 1;
        this.dm.DevData.GetVariable("LinAssist_VesselTypeUnit").ValueInt = 49;
        this.dm.DevData.GetVariable("LinAssist_VesselType").ValueInt = 1;

        // Unit defaults are changed only for the families that can enable the second option; any
        // other device keeps the seeded values above.
        if (this._isFmcw || this._isFlex || this._isBar80) {
          // For a Flex PA device, both assistant units are copied from DeviceUnit. The PA output
          // scale unit code is then checked against the scaling unit list.
          if (this._isFlex && this._isPa) {
            this.dm.DevData.GetVariable("LinAssist_AdjustUnit").ValueInt = this.dm.DevData.GetVariable("DeviceUnit").ValueInt;
            this.dm.DevData.GetVariable("LinAssist_VesselTypeUnit").ValueInt = this.dm.DevData.GetVariable("DeviceUnit").ValueInt;

            var paUnit = this.dm.DevData.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt;
            var paFunctions = DtmMethodsBase.GetFunctionsByNamespace(this.dm.Context.FunctionNameSpace) as P3Functions;
            // FirstOrDefault returns null when no list item has the stored code. For example, a
            // code missing from the list is replaced with 1038, while a listed code is left as it
            // is.
            var paList = paFunctions.ScalingUnitsList(dtmMethodArgument, 2);
            var paItem = paList.Items.FirstOrDefault(u => u.NumValue == paUnit);
            if (paItem == null) {
              this.dm.DevData.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt = 1038;
            }
          }
          else if (this._isBar80 && this._isPa) {
            // This mirrors the Flex PA branch, but the units come from
            // DeviceUnits_PhysicalValueUnit.
            this.dm.DevData.GetVariable("LinAssist_AdjustUnit").ValueInt = this.dm.DevData.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
            this.dm.DevData.GetVariable("LinAssist_VesselTypeUnit").ValueInt = this.dm.DevData.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;

            var paUnit = this.dm.DevData.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt;
            var paFunctions = DtmMethodsBase.GetFunctionsByNamespace(this.dm.Context.FunctionNameSpace) as P3Functions;
            var paList = paFunctions.ScalingUnitsList(dtmMethodArgument, 2);
            var paItem = paList.Items.FirstOrDefault(u => u.NumValue == paUnit);
            if (paItem == null) {
              this.dm.DevData.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt = 1038;
            }
          }
          else {
            // Every FMCW device reaches this branch, whatever its PA flag, and so do Flex or Bar80
            // devices that are not PA. FMCW uses these three defaults. Flex swaps the unit source
            // and the group variable, and Bar80 swaps only the requested unit variable.
            var adjustUnitVar = "DeviceUnits_PhysicalValueUnit";
            var useUnitVar = "UnitGroup_ScalingUnitGroup";
            var requestVar = "Level_Scaling_ScalingUnit";

            if (this._isFlex) {
              adjustUnitVar = "DeviceUnit";
              useUnitVar = "Level_ScalingUnitGroupSel";
            }
            else if (this._isBar80) {
              requestVar = "Scaling_ScalingUnit";
            }

            this.dm.DevData.GetVariable("LinAssist_AdjustUnit").ValueInt = this.dm.DevData.GetVariable(adjustUnitVar).ValueInt;
            this.dm.DevData.GetVariable("LinAssist_VesselTypeUnit").ValueInt = this.dm.DevData.GetVariable(adjustUnitVar).ValueInt;
            // The group variable is set to 2 before the unit list is built, matching the argument
            // 2 passed to ScalingUnitsList.
            this.dm.DevData.GetVariable(useUnitVar).ValueInt = 2;
            var reqUnit = this.dm.DevData.GetVariable(requestVar).ValueInt;
            var reqFunctions = DtmMethodsBase.GetFunctionsByNamespace(this.dm.Context.FunctionNameSpace) as P3Functions;
            var reqList = reqFunctions.ScalingUnitsList(dtmMethodArgument, 2);
            var reqItem = reqList.Items.FirstOrDefault(u => u.NumValue == reqUnit);
            if (reqItem == null) {
              // If the stored scaling unit is missing from the list, it falls back to 41. For
              // example, on a Bar80 device Scaling_ScalingUnit is checked and reset, not
              // Level_Scaling_ScalingUnit.
              this.dm.DevData.GetVariable(requestVar).ValueInt = 41;
            }

          }
        }
      }

      // The switch has no default case, so any mode other than 0, 1 or 2 keeps this first option
      // selected.
      OptionData option = options[0];
      switch (this.dm.DevData.GetVariable("LinAssistentMode").ValueInt) {
        case 0:
          // Mode 0 selects the second option only if it is enabled; otherwise it falls back to the
          // first. The check uses IsEnabled only.
          if (options[1].IsEnabled)
            option = options[1];
          else
            option = options[0];

          break;

        case 1:
          option = options[0];
          break;

        case 2:
          option = options[2];
          // This is the only place that sets gauge mode 1, reversing the reset done in the
          // constructor.
          this.dm.DevData.GetVariable("LinAssist_Gauge_Mode").ValueInt = 1;
          break;
      }
      this.Options.Select(option);
    }

    /// <summary>
    /// This stores the controller that ReadDataFromDevice uses to show and close the progress
    /// popup.
    /// </summary>
    internal void Initialize(ISplitViewController parametrizationViewController) {
      this._parent = parametrizationViewController;
    }



    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Copying the handler to a local keeps an unsubscribe between the null check and the call from
    /// clearing the delegate being invoked.
    /// </summary>
    public void SendPropertyChanged(string property) {
      var tmp = this.PropertyChanged;
      if (tmp != null) {
        tmp(this, new PropertyChangedEventArgs(property));
      }
    }

    /// <summary>
    /// There is no setter and no initializer, so this stays false.
    /// </summary>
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

    public bool IsCancelled { get; set; }

    public Page SelectedPage { get; set; }

    public bool IsExecutedInWizzard { get; set; }

    public object WizardData => null;

    public bool IsUploadRequired { get; set; }

    /// <summary>
    /// Continue does nothing; the choice is written to LinAssistentMode in ValidatePage.
    /// </summary>
    public void Continue() {
    }

    public AssistantSummaryItem[] GetAssistantSummary() {
      return null;
    }

    public void UpdateView() {
    }

    /// <summary>
    /// The scheduler is paused before the popup opens. The finally block closes the popup and
    /// resumes the scheduler even if showing the popup or reading throws.
    /// </summary>
    internal void ReadDataFromDevice() {
      ThreadHelper.BeginInvokeOnMainThread(async () => {
        this.dm.Scheduler.Pause();
        try {
          await this._parent.ShowPopup(this, PopupViewFactory.PopupViewType.progress);
          await this.ReadDataAsync();
        }
        finally {
          await this._parent.ClosePopup();
          this.dm.Scheduler.Resume();
        }
      });
    }

    /// <summary>
    /// Task.Run builds the list and performs the device read off the main thread, while the caller
    /// awaits it inside the popup.
    /// </summary>
    private async Task ReadDataAsync() {
      await Task.Run(() => {
        var page = this.dm.Pages.getPageByName(this._navigationItem.Id);
        // Page variables are requested with this page's block index and block type "FB". The extra
        // variables below use block 0 and a null block type.
        var varToRead = page.UsedVariables
            .Select(u => {
              return new VariableDefinition { Id = u.Name, BlockIndex = this._pageBlockIndex, BlockType = "FB" };
            })
            .ToList();

        // These three linearization variables are read for every device family.
        varToRead.Add(new VariableDefinition { Id = "LinTab", BlockIndex = 0, BlockType = null });
        varToRead.Add(new VariableDefinition { Id = "LinarizationCurve_VesselHeight", BlockIndex = 0, BlockType = null });
        varToRead.Add(new VariableDefinition { Id = "LinarizationCurve_SensorZeroToVesselTopDistance", BlockIndex = 0, BlockType = null });

        // This is an else-if chain, so when several flags are set only the first matching family
        // adds variables, and FMCW wins. Bar and Bar80 share one branch.
        if (this._isFmcw) {
          varToRead.Add(new VariableDefinition { Id = "LinearizationDocu", BlockIndex = 0, BlockType = null });
          varToRead.Add(new VariableDefinition { Id = "Level_Scaling_ScalingUnit", BlockIndex = 0, BlockType = null });
          varToRead.Add(new VariableDefinition { Id = "Level_ScalingUnitGroupSel", BlockIndex = 0, BlockType = null });
          varToRead.Add(new VariableDefinition { Id = "Level_AdjustmentData_MaxPercentValue", BlockIndex = 0, BlockType = null });
          varToRead.Add(new VariableDefinition { Id = "Level_AdjustmentData_MaxPhysicalValue", BlockIndex = 0, BlockType = null });
          varToRead.Add(new VariableDefinition { Id = "Level_AdjustmentData_MinPercentValue", BlockIndex = 0, BlockType = null });
          varToRead.Add(new VariableDefinition { Id = "Level_AdjustmentData_MinPhysicalValue", BlockIndex = 0, BlockType = null });
          varToRead.Add(new VariableDefinition { Id = "Level_AdjustmentData_Offset", BlockIndex = 0, BlockType = null });
        }
        else if (this._isFlex) {
          // PA devices read the PA output scale unit code instead of the scaling unit and group
          // variables.
          if (this._isPa) {
            varToRead.Add(new VariableDefinition { Id = "PA_FB1_OutScale_UnitCode", BlockIndex = 0, BlockType = null });
          }
          else {
            varToRead.Add(new VariableDefinition { Id = "Level_Scaling_ScalingUnit", BlockIndex = 0, BlockType = null });
            varToRead.Add(new VariableDefinition { Id = "Level_ScalingUnitGroupSel", BlockIndex = 0, BlockType = null });
            varToRead.Add(new VariableDefinition { Id = "Interface_Scaling_ScalingUnit", BlockIndex = 0, BlockType = null });
            varToRead.Add(new VariableDefinition { Id = "Interface_ScalingUnitGroupSel", BlockIndex = 0, BlockType = null });
          }
          varToRead.Add(new VariableDefinition { Id = "Level_AdjustmentData_MaxPercentValue", BlockIndex = 0, BlockType = null });
          varToRead.Add(new VariableDefinition { Id = "Level_AdjustmentData_MaxPhysicalValue", BlockIndex = 0, BlockType = null });
          varToRead.Add(new VariableDefinition { Id = "Level_AdjustmentData_MinPercentValue", BlockIndex = 0, BlockType = null });
          varToRead.Add(new VariableDefinition { Id = "Level_AdjustmentData_MinPhysicalValue", BlockIndex = 0, BlockType = null });
          varToRead.Add(new VariableDefinition { Id = "Level_AdjustmentData_Offset", BlockIndex = 0, BlockType = null });
          varToRead.Add(new VariableDefinition { Id = "Interface_AdjustmentData_MaxPercentValue", BlockIndex = 0, BlockType = null });
          varToRead.Add(new VariableDefinition { Id = "Interface_AdjustmentData_MaxPhysicalValue", BlockIndex = 0, BlockType = null });
          varToRead.Add(new VariableDefinition { Id = "Interface_AdjustmentData_MinPercentValue", BlockIndex = 0, BlockType = null });
          varToRead.Add(new VariableDefinition { Id = "Interface_AdjustmentData_MinPhysicalValue", BlockIndex = 0, BlockType = null });
          varToRead.Add(new VariableDefinition { Id = "Interface_AdjustmentData_Offset", BlockIndex = 0, BlockType = null });
        }
        else if (this._isBar || this._isBar80) {
          if (this._isPa) {
            varToRead.Add(new VariableDefinition { Id = "PA_FB1_OutScale_UnitCode", BlockIndex = 0, BlockType = null });
          }
          else {
            varToRead.Add(new VariableDefinition { Id = "Scaling_ScalingUnit", BlockIndex = 0, BlockType = null });
            varToRead.Add(new VariableDefinition { Id = "UnitGroup_ScalingUnitGroup", BlockIndex = 0, BlockType = null });
          }
          varToRead.Add(new VariableDefinition { Id = "AdjustmentData_MaxPercentValue", BlockIndex = 0, BlockType = null });
          varToRead.Add(new VariableDefinition { Id = "AdjustmentData_MaxPhysicalValue", BlockIndex = 0, BlockType = null });
          varToRead.Add(new VariableDefinition { Id = "AdjustmentData_MinPercentValue", BlockIndex = 0, BlockType = null });
          varToRead.Add(new VariableDefinition { Id = "AdjustmentData_MinPhysicalValue", BlockIndex = 0, BlockType = null });
        }

        // Every collected variable is passed in one ReadDeviceParameter call.
        this.dm.ReadDeviceParameter(varToRead);
      });
    }

    /// <summary>
    /// The wizard data argument is ignored.
    /// </summary>
    public void Initialize(object wizardData) {
    }

    /// <summary>
    /// This maps option index to mode: the second option to 0, the first to 1 and the third to 2.
    /// If several are selected, the later checks overwrite earlier ones, and with none selected the
    /// mode stays unchanged. The method always returns true. For example, choosing the second
    /// option stores 0, and on the next visit the nonzero vessel type skips seeding, so the second
    /// option is selected again if it is enabled.
    /// </summary>
    public bool ValidatePage() {
      if (this.Options.Options[1].IsSelected) this.dm.DevData.GetVariable("LinAssistentMode").ValueInt = 0;
      if (this.Options.Options[0].IsSelected) this.dm.DevData.GetVariable("LinAssistentMode").ValueInt = 1;
      if (this.Options.Options[2].IsSelected) this.dm.DevData.GetVariable("LinAssistentMode").ValueInt = 2;
      return true;
    }
  }
}
