/*
 * Shows device details as rows of label and value pairs read from the device. ReadDataFromDevice
 * runs on the main thread and does these steps in order: it pauses the scheduler, shows a progress
 * popup through Parent, fills two instance variable arrays on a background task, closes the popup
 * and resumes the scheduler. Unless IsCancelled is set, it then rebuilds PageItems. Initialize
 * must run before ReadDataFromDevice, because the popup calls go through Parent. After each
 * rebuild, UpdateUIElements pairs entry i of column A with entry i of column B and invokes
 * CreateViewForUiElemets so the view can redraw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using JalvaVio.App.View.Core;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    class DeviceDetailsViewModel : IPageViewModel, INotifyPropertyChanged
    {

        #region Properties

        /// <summary>
        /// Stays null until Initialize is called, and ReadDataFromDevice dereferences it.
        /// </summary>
        private ISplitViewController Parent { get; set; }

        public string PageInfoText { get; set; }

        public List<UiElement> PageItems { get; set; }
        /// <summary>
        /// Invoked at the end of every UpdateUIElements call, after PageItems has been refilled.
        /// </summary>
        public Action CreateViewForUiElemets { get; internal set; }


        #endregion


        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name and does nothing when no handler is attached.
        /// </summary>
        public void SendPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

        #endregion


        public string ProgressInformationTitle { get; set; }
        public double ProgressInformationProgressValue { get; set; }
        public string ProgressInformationProgress { get; set; }


        /// <summary>
        /// Supplies the dictionary texts, the page list, the scheduler, the device variables and
        /// the order-text read used below.
        /// </summary>
        private DeviceDataModel dm;

        /// <summary>
        /// Texts are looked up by dictionary key, and the navigation item's Id is used both as
        /// PageId and as the page name for SelectedPage.
        /// </summary>
        public DeviceDetailsViewModel(DeviceDataModel deviceDataModel, IPageInfo navigationItem)
        {
            dm = deviceDataModel;
            PageName = dm.Dictionary.Text("4754");

            PageInfoText = dm.Dictionary.Text("editor_a_sId_188");

            PageItems = new List<UiElement>();

            PageId = navigationItem.Id;

            SelectedPage = deviceDataModel.Pages.getPageByName(navigationItem.Id);

            ProgressInformationTitle = dm.Dictionary.Text("editor_b_sId_754");
        }

        internal void Initialize(ISplitViewController parametrizationViewController)
        {
            Parent = parametrizationViewController;
        }

        /// <summary>
        /// Always true, so the parent view draws the header and image.
        /// </summary>
        public bool HeaderAndImageCreatedByParentView
        {
            get
            {
                return true;
            }
        }

        internal void OnResume()
        {
            
        }

        public string PageName { get; set; }

        public string PageId { get; set; }

        /// <summary>
        /// The scheduler stays paused from before the popup opens until after it closes, so it is
        /// paused for the whole read.
        /// </summary>
        internal void ReadDataFromDevice()
        {
            ThreadHelper.BeginInvokeOnMainThread(async () =>
            {
                dm.Scheduler.Pause();
                await Parent.ShowPopup(this, PopupViewFactory.PopupViewType.progress);
                await ReadDataAsync();
                await Parent.ClosePopup();
                dm.Scheduler.Resume();
                // IsCancelled is checked only after the read has finished. If it is set by then,
                // PageItems and the view keep their previous content.
                if (!IsCancelled)
                {
                    UpdateUIElements();
                }
            });
        }

        public Action TreeUpdateRequired { get; set; }
        public Action<ProgressInformation> ProgressCallback { get; set; }
        public Action ParameterUpdateCallback { get; set; }
        public Action<bool> DeviceLockedCallback { get; set; }
        public Action<bool> ServiceRecordingToggledCallback { get; set; }
        public bool HasPageItems { get => true; }
        public Action<string, string> InfoMessage { get; set; }
        public bool IsCancelled { get; set; }
        public Page SelectedPage { get; private set; }
        public bool IsExecutedInWizzard { get; set; }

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
        /// Runs on a thread-pool task and returns without writing anything if either column array
        /// is missing.
        /// </summary>
        private Task ReadDataAsync()
        {
            return Task.Run(() =>
            {
                InstanceVariableArray iVarACols = dm.DevData.GetVariable("DeviceDetailsColA") as InstanceVariableArray;
                InstanceVariableArray iVarBCols = dm.DevData.GetVariable("DeviceDetailsColB") as InstanceVariableArray;
                if (iVarACols == null || iVarBCols == null)
                {
                    return;
                }

                // Reads until the columns are marked valid. Once they are valid, later calls
                // reuse the stored values without reading again.
                if (iVarACols.Status == InstanceVariables.InstanceDataStatusTypes.ValidData)
                {
                    return;
                }

                IEnumerable<OrderText> OutOrderTexts = null;
                // Passes an empty progress callback, so no progress numbers reach the popup.
                // Values are written only when the result is OK and the list is not null.
                if (dm.ReadOrderText(out OutOrderTexts, (int _) => { }) == ServiceResult.OK)
                {
                    if (OutOrderTexts != null)
                    {
                        // The i-th order text goes to DeviceDetailsColA{i} and
                        // DeviceDetailsColB{i}, so the third text fills ColA2 and ColB2. An id
                        // that is missing is skipped by the null checks, but i still advances, so
                        // later texts keep their positions.
                        int i = 0;
                        foreach (OrderText item in OutOrderTexts)
                        {
                            InstanceVariable iVarACol = iVarACols.Variables.GetItemByID($"DeviceDetailsColA{i}");
                            InstanceVariable iVarBCol = iVarBCols.Variables.GetItemByID($"DeviceDetailsColB{i}");
                            iVarACol?.SetOnlineValue(item.Characteristic);
                            iVarBCol?.SetOnlineValue(item.Value);
                            i++;
                        }

                        // Set only on a successful read with a list, so a failed read leaves the
                        // status unchanged and the next call reads again.
                        iVarACols.Status = InstanceVariables.InstanceDataStatusTypes.ValidData;
                        iVarBCols.Status = InstanceVariables.InstanceDataStatusTypes.ValidData;
                    }
                }
            });
        }

        private void UpdateUIElements()
        {
            // Cleared first so that repeated calls replace the rows instead of adding them again.
            PageItems.Clear();

            InstanceVariableArray iVarACols = dm.DevData.GetVariable("DeviceDetailsColA") as InstanceVariableArray;
            InstanceVariableArray iVarBCols = dm.DevData.GetVariable("DeviceDetailsColB") as InstanceVariableArray;
            if (iVarACols != null && iVarBCols != null)
            {
                // Shows at most twenty rows. It stops at the first missing or unread pair, so
                // later pairs after a gap never show.
                for (int i = 0; i < 20; i++)
                {
                    InstanceVariable iVarA = iVarACols.Variables.GetItemByID($"DeviceDetailsColA{i}");
                    InstanceVariable iVarB = iVarBCols.Variables.GetItemByID($"DeviceDetailsColB{i}");
                    // Needs the value variable's own status to be allDataLoaded; this is a
                    // separate check from the array status set in ReadDataAsync.
                    if (iVarA != null && iVarB != null && iVarB.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    {
                        // The label comes from column A's text and the shown value from column B's
                        // text, while the Id is column A's variable id.
                        UiElementDynamicValue element = new UiElementDynamicValue
                        {
                            Label = iVarA.ValueStr,
                            CurrentValue = iVarB.ValueStr,
                            Indent = 0,
                            Id = $"DeviceDetailsColA{i}",
                            SeparatorIsVisible = true,
                            Visible = true
                        };

                        PageItems.Add(element);
                    }
                    else
                    {
                        break;
                    }
                }
            }

            // Reached even when the arrays are missing, in which case the view is rebuilt from an
            // empty list.
            CreateViewForUiElemets.Invoke();
        }
    }
}
