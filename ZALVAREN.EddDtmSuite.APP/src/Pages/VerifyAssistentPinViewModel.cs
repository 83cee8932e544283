using System;
using System.ComponentModel;
using System.Windows.Input;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using JalvaVio.App.View.Core;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
  /// <summary>
  /// Wizard page that collects the device's current PIN before locking. The PIN is prefilled from
  /// the key ring entry for this device's serial number.
  /// </summary>
  public class VerifyAssistentPinViewModel: INotifyPropertyChanged, IPageViewModel, IWizardPageViewModel
  {
    DeviceDataModel dm;
    Page selectedPage;
    public event PropertyChangedEventHandler PropertyChanged;
    
    private SilLockAndVerifyData wizardData;
    bool isLockUnlockV2 = false;
    /// <summary>
    /// Can be called from everywhere to send a properties changed event for given properties
    /// </summary>
    /// <param name="property"></param>
    public void SendPropertyChanged(string property)
    {
      if (PropertyChanged != null)
        PropertyChanged.Invoke(this, new PropertyChangedEventArgs(property));
    }

    public string InfoText1 { set; get; }
    public string InfoText2 { set; get; }
    public ICommand PinCommand { get; set; }
    public UiElementTextBox UiePin { get; set; }
    public bool IsUploadRequired { get; set; }
    public Action<bool> DeviceLockedCallback { get; set; }
    public Action<bool> ServiceRecordingToggledCallback { get; set; }
    public bool HasPageItems => true;
    public bool HeaderAndImageCreatedByParentView => true;
    public Action<string, string> InfoMessage { get; set; }
    public bool IsCancelled { get; set; }
    public bool IsExecutedInWizzard { get; set; }
    public string PageId { get; set; }
    public string PageName { get; set; }
    public Action ParameterUpdateCallback { get; set; }
    public Action<ProgressInformation> ProgressCallback { get; set; }
    public Page SelectedPage { get => selectedPage; }
    public Action TreeUpdateRequired { get; set; }

    public string PageInfoText { get; set; }

    public string HelpText { get; set; }

    /// <summary>
    /// Returns the data.
    /// </summary>
    public object WizardData 
    {
      set
      {
        // A value of any other type sets the field to null instead of keeping the previous data.
        wizardData = value as SilLockAndVerifyData;
      }
      get => wizardData;
    }
    /// <summary>
    /// Initialize the data for this page.
    /// </summary>
    /// <param name="wizardData">The wizard data form which the internal data can be extracted.</param>
    public void Initialize(object wizardData)
    {
    }

    public void Continue()
    {

    }

    public AssistantSummaryItem[] GetAssistantSummary()
    {
      return null;
    }

    public void UpdateView()
    { }

    ISplitViewController Parent { set; get; }

    /// <summary>
    /// This is separate from the interface Initialize(object). It supplies the controller used to
    /// show and close the PIN popup.
    /// </summary>
    internal void Initialize(ISplitViewController parent)
    {
      Parent = parent;
    }

    public VerifyAssistentPinViewModel(DeviceDataModel deviceDataModel, IPageInfo navigationItem)
    {
      dm = deviceDataModel;
      selectedPage = deviceDataModel.Pages.getPageByName(navigationItem.Id);
      PageName = GenericPageViewModel.GetPageName(SelectedPage, dm);
      PageId = navigationItem.Id;
      // Picks between the two variants of info text and field label; the rest of the page is the
      // same for both.
      isLockUnlockV2= P3Functions.IsLockUnlockV2(dm.Context.DeviceTypeId);

      if (isLockUnlockV2)
      {
        InfoText1 = deviceDataModel.Dictionary.Text("msmith_sId_210922_150315");// $"To lock the device, the current PIN of the device has to be entered.";
      }
      else
      {
        InfoText1 = deviceDataModel.Dictionary.Text("jdoe_sId_140410_075736");// $"To lock a device, the current PIN is needed. Please enter the current PIN";
      }
     
      InfoText2 = deviceDataModel.Dictionary.Text("jdoe_sId_580");// "PIN";

      string currentPin = "";
      // Any failure while reading stored credentials leaves the PIN empty, so the page still opens
      // and the user can type it.
      try
      {
        currentPin = dm.KeyRingStorageInterface.ReadDefaultUserAuthorization(DeviceDataModel.GetSerialnumber(dm.DevData, false)).Pin;
      }
      catch
      {
        //if no entry could be read or something went wrong .... use empty pin instead
      }
      
      // Created here so the wizard data carries the prefilled PIN even if the user never edits the
      // field.
      wizardData = new SilLockAndVerifyData()
      {
        Pin = currentPin,
      };
      
      UiePin = new UiElementTextBox()
      {
        CurrentValue = currentPin,
        Label = isLockUnlockV2 ? dm.Dictionary.Text("msmith_sId_181022_155555") : dm.Dictionary.Text("jdoe_sId_367"),
        Enabled = true,
        InputFormat = FormatValues.HEX,
        Visible = true,
        IsDeviceParameter = false,
        ShowInputDialog = EditPin,
        ValueChanged = (UiElement _, string value) =>
        {
          // The field is read at edit time, so edits go to whatever data object WizardData last
          // assigned.
          wizardData.Pin = value;
        }
      };
    }

    /// <summary>
    /// Bearbeitet den String
    /// </summary>
    /// <param name="obj"></param>
    private void EditPin(UiElement obj)
    {
      // Parent must already be set through Initialize(ISplitViewController). The steps are awaited
      // in order, so the popup is closed only after the input has finished.
      ThreadHelper.BeginInvokeOnMainThread(async () =>
      {
        var textInput = new AmTextInput() { UiElement = this.UiePin, PageModel = this };
        PopupViewFactory.PopupViewType viewDefinition = textInput.GetView(dm);
        await Parent.ShowPopup(textInput, viewDefinition);
        await textInput.Run();
        await Parent.ClosePopup();
      });
    }

    public bool ValidatePage()
    {
      return true;
    }
  }
}
