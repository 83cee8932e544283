using System;
using System.ComponentModel;
using Zalvaren.App.Core;
using Zalvaren.App.View.Core;
using Zalvaren.App.View.Core.Helpers;
using JalvaVio.App.Core;
using JalvaVio.App.View.Core;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
  /// <summary>
  /// Wizard page asking whether a function check should follow. The chosen option Id is stored as
  /// UserResponse in the shared SilLockAndVerifyData.
  /// </summary>
  class VerifyAssitentFunctionCheckViewModel : INotifyPropertyChanged, IPageViewModel, IWizardPageViewModel
  {
    DeviceDataModel dm;
    Page selectedPage;
    public event PropertyChangedEventHandler PropertyChanged;
    public string InfoText1 { internal set; get; }
    public string InfoText2 { internal set; get; }
    public OptionGroup Options { internal set; get; }
    public bool IsUploadRequired { set; get; }


    /// <summary>
    /// Only Initialize assigns this. Until then it is null, and option changes are not recorded.
    /// </summary>
    public object WizardData { private set; get; }

    public void Initialize(object wizardData)
    {
      WizardData = wizardData;
      if (WizardData is SilLockAndVerifyData data)
      {
        // Reset to "0", the Id of the option that is preselected, so the stored answer matches the
        // view before any choice is made.
        data.UserResponse = "0";
        // Marks this page as the current step; PageId is already set by the constructor.
        data.CurrentStep = PageId;
      }

      // Raised on the main thread so bound views are updated there.
      ThreadHelper.BeginInvokeOnMainThread(() =>
      {
        SendPropertyChanged("DeviceTextValue");
      });

    }


    public VerifyAssitentFunctionCheckViewModel(DeviceDataModel deviceDataModel, IPageInfo navigationItem)
    {
      dm = deviceDataModel;
      selectedPage = deviceDataModel.Pages.getPageByName(navigationItem.Id);
      PageName = GenericPageViewModel.GetPageName(SelectedPage, dm);
      PageId = navigationItem.Id;

      InfoText1 = deviceDataModel.Dictionary.Text("jdoe_sId_121116_162025");// "Mit Beantworten dieser Frage wird der PIN auf die Werkseinstellungen \"123456\" verändert und anschließend die verlorene Funktion täglich und nachts geprüft.";
      InfoText2 = deviceDataModel.Dictionary.Text("jdoe_sId_121116_162827");//"Antwort:";

      // Ids are the stored answer values and don't follow display order: first option "1", second
      // "0" (the default), third "2".
      Options = new OptionGroup(new OptionData[] {
        new OptionData()
        {
          IsEnabled = true,
          IsSelected = false,
          LabelText = deviceDataModel.Dictionary.Text("1"),//  "Ja, die Funktion ist verloren und testen && Gerät bleibt ggf. inaktiv.",
          Id = "1",
        },
        new OptionData()
        {
          IsEnabled = true,
          IsSelected = true, //selected is default
          LabelText = deviceDataModel.Dictionary.Text("2"),// "Nein, die Funktion ist nicht verloren. Das Gerät in den aktuellen Zustand überführen."
          Id = "0",
        },
        new OptionData()
        {
          IsEnabled = true,
          IsSelected = false,
          LabelText = deviceDataModel.Dictionary.Text("jdoe_sId_121116_162518"),//"Die Funktion ist verloren und testen im sicheren Umfeld durchzuführen.",
          Id = "2",
        } });
      // If WizardData is missing or of another type, the selection is not stored.
      Options.SelectionChanged = (opt) =>
      {
        if (WizardData is SilLockAndVerifyData data)
        {
          data.UserResponse = opt.Id;
        }
      };
    }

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

    /// <summary>
    /// Can be called from everywhere to send a properties changed event for given properties
    /// </summary>
    /// <param name="property"></param>
    public void SendPropertyChanged(string property) 
    {
      if(PropertyChanged != null)
        PropertyChanged.Invoke(this, new PropertyChangedEventArgs(property));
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

    internal void Initialize(ISplitViewController parent)
    {
      Parent = parent;
    }
    /// <summary>
    /// Override of standard validate page method
    /// </summary>
    /// <returns>true</returns>
    public bool ValidatePage()
    {
      return true;
    }

  }
}
