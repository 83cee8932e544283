/*
 * Builds the model of one device-description page and keeps it in step with the device data.
 * Construction finds the page and its texts. InitializeUiElements makes one element per page
 * element by type. ReadDataFromDevice or ReadDynVariables fetch values, and UpdateUiElements
 * copies them into the elements and re-evaluates each element's Visible and ReadOnly properties.
 * An edit first changes only the device data. A list choice is written at once outside an
 * assistant, and text input runs through popup actions in ShowInputDialog. The static helpers are
 * shared with other page models, and CreatePageViewModel chooses the model class by page id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using ZALVAREN.EddDtmSuite.APP.Pages;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using JalvaVio.App.View.Core;
using Xamarin.Forms;
using Page = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Page;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// The model of a page of the device description that has no page of its own: one
    /// <see cref="UiElement"/> per page element, filled from the device data after the page's
    /// used variables were read. A value the user changes goes into the device data and is
    /// written to the device.
    /// </summary>
    public class GenericPageViewModel : PageViewModelBase, IPageViewModel, IWizardPageViewModel, IWizardPageViewModelExtension, IBlockPageViewModel, IEditableParameterPage
    {
        protected DeviceDataModel dm;
        /// <summary>
        /// Block index of the page, taken from the navigation item or 0; every element, read and
        /// method argument of the page uses it.
        /// </summary>
        protected int _pageBlockNo;
        /// <summary>
        /// Set only by Initialize(parent); while it is null, list popups, button actions and input
        /// popups do nothing.
        /// </summary>
        protected ISplitViewController _uiParent;
        protected readonly IPageInfo _navigationItem;
        /// <summary>
        /// Null when the data model has no page list or no page of this id; then the model has no
        /// elements, reads nothing and shows empty texts.
        /// </summary>
        private readonly Page _selectedPage;
        private bool _hasImage;

        public GenericPageViewModel(DeviceDataModel deviceDataModel, IPageInfo navigationItem)
        {
            // dm must not be null: its page list and dictionary are used right away.
            dm = deviceDataModel;
            _navigationItem = navigationItem;
            // A null navigation item gives block 0 and a null page id.
            _pageBlockNo = navigationItem?.BlockIndex ?? 0;
            PageId = navigationItem?.Id;
            _selectedPage = dm.Pages?.getPageByName(PageId);
            // The name is evaluated for this block and block type, so a page shown for several
            // blocks gets the header of each.
            PageName = GetPageName(_selectedPage, dm, _pageBlockNo, navigationItem?.BlockType ?? string.Empty);
            PageInfoText = GetPageInfoText(_selectedPage, dm);
        }

        /// <summary>Raised when the page's elements were made anew, so the view builds their rows.</summary>
        public event Action CreateViewForUiElements;

        public DeviceDataModel DataModel => dm;

        /// <summary>
        /// Elements in the order of the page's elements; page elements of a type without an element
        /// are left out, so indexes need not match.
        /// </summary>
        public List<UiElement> PageItems { get; } = new List<UiElement>();

        public string PageName { get; set; }

        public string PageId { get; set; }

        public Page SelectedPage => _selectedPage;

        public virtual bool HeaderAndImageCreatedByParentView => true;

        public bool HasPageItems => PageItems.Count > 0;

        public bool IsCancelled { get; set; }

        public bool IsExecutedInWizzard { get; set; }

        public bool IsUploadRequired { get; set; }

        public int PageBlockNo => _pageBlockNo;

        /// <summary>No user input is taken while the page talks to the device.</summary>
        public bool IsUserInteractionEnabled { get; set; } = true;

        /// <summary>Set when the values are known already and must not be read again.</summary>
        public bool SkipParameterUpload { get; set; }

        /// <summary>
        /// True only when the page exists and names at least one variable to read.
        /// </summary>
        public bool HasUsedVariables => _selectedPage != null && _selectedPage.UsedVariables.Count > 0;

        public bool HasDynamicVariablesInUsedVariables => _selectedPage != null && dm.HasDynamicVariablesInUsedVariables(_selectedPage);

        public Action TreeUpdateRequired { get; set; }

        public Action<ProgressInformation> ProgressCallback { get; set; }

        public Action ParameterUpdateCallback { get; set; }

        public Action<bool> DeviceLockedCallback { get; set; }

        public Action<bool> ServiceRecordingToggledCallback { get; set; }

        public Action<string, string> InfoMessage { get; set; }

        /// <summary>
        /// Receives the result of InputsHoldValues after every element update, so a host can follow
        /// whether the page may be left forward.
        /// </summary>
        public Action<bool> SetNextIsEnabled { get; set; }

        public void Initialize(ISplitViewController parent)
        {
            _uiParent = parent;
        }

        /// <summary>A generic page keeps its values in the device data and hands no data of its own on.</summary>
        public virtual object WizardData => null;

        /// <summary>
        /// A generic page ignores data handed on by earlier wizard pages; AssistantManager calls
        /// this for every page it shows.
        /// </summary>
        public void Initialize(object wizardData)
        {
        }

        /// <summary>
        /// Makes one element per page element and has the view build their rows.
        /// </summary>
        public void InitializeUiElements()
        {
            // Cleared first so a second call rebuilds the list and does not add every element
            // twice.
            PageItems.Clear();
            if (_selectedPage != null)
            {
                foreach (var pageElement in _selectedPage.PageElements)
                {
                    // CreateUiElement gives null for element types it does not handle; these get
                    // no row.
                    var element = CreateUiElement(pageElement);
                    if (element != null)
                    {
                        PageItems.Add(element);
                    }
                }
            }

            // Values, visibility and enabling are set before the view is told to build rows, so
            // rows start with the device data.
            UpdateUiElements(true, true);
            CreateViewForUiElements?.Invoke();
        }

        /// <summary>
        /// Reads the page's used variables from the device.
        /// </summary>
        public void ReadDataFromDevice(bool readInitialParameters = false)
        {
            // Without a page or a connection nothing is read and the elements keep the values held
            // in the device data.
            if (_selectedPage == null || !dm.IsConnected)
            {
                return;
            }

            // Disabling input here affects an element's Enabled only at its next visibility
            // evaluation; the finally block turns input back on even when the read throws.
            IsUserInteractionEnabled = false;
            // Each used variable is read for the page's block, with the BlockType property of its
            // parameter; an unknown parameter or one without that property gives a null block
            // type.
            try
            {
                // A variable of a block type is read in the page's block.
                dm.ReadDeviceParameter(_selectedPage.UsedVariables.Select(u => new VariableDefinition
                {
                    Id = u.Name,
                    BlockIndex = _pageBlockNo,
                    BlockType = dm.ParameterList.Items.GetItemByName(u.Name)?.GetPropertyValue("BlockType", null) as string
                }).ToList());
            }
            finally
            {
                IsUserInteractionEnabled = true;
            }
        }

        /// <summary>
        /// Reads the used variables that change while the device measures.
        /// </summary>
        public void ReadDynVariables(bool readAll)
        {
            if (_selectedPage == null || !dm.IsConnected)
            {
                return;
            }

            // With readAll every used variable is taken, otherwise only those whose parameter has
            // Dynamic set; an unknown parameter counts as not dynamic. Example: used variables
            // Level and Distance, only Distance dynamic, readAll false gives just Distance. These
            // reads pass names only, without the page's block.
            var dynamicVariables = _selectedPage.UsedVariables.Select(u => u.Name)
                .Where(name => readAll || (bool)(dm.ParameterList.Items.GetItemByName(name)?.GetPropertyValue("Dynamic", false) ?? false))
                .ToList();
            // Nothing is sent to the device when no variable qualifies.
            if (dynamicVariables.Count > 0)
            {
                dm.ReadDeviceParameter(dynamicVariables);
            }
        }

        /// <summary>
        /// Shows the device data in the elements; the visibility and enabling of each element is
        /// evaluated again when asked for.
        /// </summary>
        public void UpdateUiElements(bool updateDynamicValues, bool updateVisibility)
        {
            // Every element gets its value again, but its visibility and enabling only when
            // updateVisibility is set.
            foreach (var element in PageItems)
            {
                UpdateUiElement(element, updateVisibility);
            }

            // Derived pages refresh their own parts only after the elements hold the new values.
            UpdateAdditionalUiElements();
            ParameterUpdateCallback?.Invoke();
            // Called last, so the forward state reflects the visibility just evaluated.
            SetNextIsEnabled?.Invoke(InputsHoldValues());
        }

        public void FinalizeUiElements(bool updateDynamicValues, bool updateVisibility)
        {
            // Does the same work as UpdateUiElements.
            UpdateUiElements(updateDynamicValues, updateVisibility);
        }

        public void UpdateParameterVisibility(bool updateValues)
        {
            // Only elements made from a page element have properties to evaluate; values are not
            // touched here.
            foreach (var element in PageItems.Where(e => e.PageElementDefinition != null))
            {
                // Both start true because GetPageElementVisibility only narrows them; an element
                // without Visible or ReadOnly stays shown and editable.
                bool validOption = true;
                bool enable = true;
                GetPageElementVisibility(dm, dm.CreateDtmMethodArgument(element.BlockIndex), ref validOption, ref enable, element.BlockIndex, element.PageElementDefinition);
                element.Visible = validOption;
                // An element is editable only when it is not read-only and the page is not talking
                // to the device.
                element.Enabled = enable && IsUserInteractionEnabled;
            }
        }

        public void UpdateView()
        {
            // Queued on the main thread so any thread may call it; the update happens later, not
            // before this returns.
            ThreadHelper.BeginInvokeOnMainThread(() => UpdateUiElements(true, true));
        }

        public void Continue()
        {
            // Clears the flag that AssistantManager sets when the page is left or the assistant is
            // cancelled.
            IsCancelled = false;
        }

        public void OnProgress(ProgressInformation progressInformation)
        {
            ProgressCallback?.Invoke(progressInformation);
        }

        public void SendTreeUpdate()
        {
            TreeUpdateRequired?.Invoke();
        }

        /// <summary>The page picture is shown by the hosting assistant.</summary>
        public void HasImage(bool hasImage)
        {
            _hasImage = hasImage;
        }

        public AssistantSummaryItem[] GetAssistantSummary()
        {
            // Only visible text boxes, including their subclasses, are summed up, each as its
            // label and its current value with unit.
            return PageItems.OfType<UiElementTextBox>().Where(e => e.Visible)
                .Select(e => new AssistantSummaryItem { Label = e.Label, Value = e.CurrentValueWithUnit })
                .ToArray();
        }

        /// <summary>
        /// A page is valid when every shown input holds a value. A derived page takes its values
        /// over here, as the page is left forward.
        /// </summary>
        public virtual bool ValidatePage()
        {
            // The base check takes nothing over; pages with values of their own override this.
            return InputsHoldValues();
        }

        /// <summary>
        /// Every shown input holds a value. Unlike ValidatePage it changes nothing, so it is asked
        /// at each update of the elements.
        /// </summary>
        public virtual bool InputsHoldValues()
        {
            // Hidden or read-only inputs do not count, and a page without text boxes is valid.
            // Example: one visible empty box that is read-only and one filled editable box give
            // true.
            return PageItems.OfType<UiElementTextBox>().Where(e => e.Visible && e.Enabled).All(e => e.CurrentValue != null);
        }

        /// <summary>
        /// Called after the elements were updated, for the parts a derived page shows besides them.
        /// </summary>
        protected virtual void UpdateAdditionalUiElements()
        {
        }

        private UiElement CreateUiElement(PageElement pageElement)
        {
            // Null when the element's id names no parameter; such an element gets no format, list,
            // unit or block type.
            var parameter = dm.ParameterList?.Items.GetItemByName(pageElement.ID);
            var arg = dm.CreateDtmMethodArgument(_pageBlockNo);
            // Without a parameter the element has no block type, so GetVariable reads it as a
            // global variable.
            var blockType = parameter == null ? string.Empty : (string)parameter.GetPropertyValue("BlockType", string.Empty);
            UiElement element;

            switch (pageElement.Type)
            {
                case PageElement.InputFieldType.Label:
                    element = new UiElementInfo();
                    break;
                case PageElement.InputFieldType.Text:
                case PageElement.InputFieldType.Alert:
                    element = new UiElementNote();
                    break;
                case PageElement.InputFieldType.Image:
                    // For an image the element id is the picture's name.
                    element = new UiElementImage { StaticImageName = pageElement.ID };
                    break;
                case PageElement.InputFieldType.Button:
                case PageElement.InputFieldType.Command:
                    var button = new UIElementButton { Function = pageElement.ID };
                    // Tapping starts the action named by the element id through RunActionAsync;
                    // the function is read at tap time.
                    button.TapCommand = new Command(async () => await RunActionAsync(button.Function));
                    element = button;
                    break;
                case PageElement.InputFieldType.IEC:
                    element = new UiElementCheck();
                    break;
                case PageElement.InputFieldType.Input:
                case PageElement.InputFieldType.SingleLineString:
                case PageElement.InputFieldType.LongString:
                    // A parameter with a ListFunction becomes a selection list; its entries are
                    // computed once, here, for the page's block.
                    if (parameter?.PropertyList.GetItemByName("ListFunction") != null)
                    {
                        element = new UiElementList { Items = CreateSelectionList(parameter, arg), ShowSelectionList = ShowSelectionList };
                    }
                    else
                    {
                        var textBox = pageElement.Type == PageElement.InputFieldType.LongString ? new UiElementMultilineTextBox() : new UiElementTextBox();
                        if (parameter != null)
                        {
                            // Only a known parameter can give an input format; otherwise the box
                            // keeps its default format.
                            SetInputFormatInfo(textBox, pageElement, parameter, arg);
                        }

                        // A colour value is shown as a colour element (the display areas page tells them from the range values).
                        if (textBox.InputFormat == FormatValues.Color)
                        {
                            // The colour element replaces the text box, so the format is set on it
                            // again; all other properties are assigned below to whichever element
                            // remains.
                            textBox = new UiElementColor { InputFormat = FormatValues.Color };
                        }

                        // The popup is given this page and the UI parent, both as message box and
                        // as controller; ShowInputDialog returns at once while the parent is
                        // unset.
                        textBox.ShowInputDialog = uie => ShowInputDialog(uie, this, _uiParent as IMessageBox, _uiParent);
                        element = textBox;
                    }
                    break;
                case PageElement.InputFieldType.Value:
                case PageElement.InputFieldType.Display:
                case PageElement.InputFieldType.Measvalue:
                    element = new UiElementDynamicValue();
                    break;
                default:
                    // Any other type makes no element; InitializeUiElements skips the null.
                    return null;
            }

            element.Id = pageElement.ID;
            element.BlockIndex = _pageBlockNo;
            element.BlockType = blockType;
            element.Indent = pageElement.Indent;
            element.PageElementDefinition = pageElement;
            element.IsDeviceParameter = parameter != null;
            // The label comes from the page element, then the parameter, then the raw id; see
            // GetElementLabel.
            element.Label = GetElementLabel(pageElement, parameter, arg);
            // Edits land in OnValueChanged, which only changes the device data.
            element.ValueChanged = OnValueChanged;
            return element;
        }

        private void UpdateUiElement(UiElement element, bool updateVisibility)
        {
            // Visibility is re-evaluated only when asked and only for elements made from a page
            // element.
            if (updateVisibility && element.PageElementDefinition != null)
            {
                bool validOption = true;
                bool enable = true;
                GetPageElementVisibility(dm, dm.CreateDtmMethodArgument(element.BlockIndex), ref validOption, ref enable, element.BlockIndex, element.PageElementDefinition);
                element.Visible = validOption;
                element.Enabled = enable && IsUserInteractionEnabled;
            }

            // An element without a variable (no id, no device data or no such variable) shows no
            // value; an image still refreshes its picture.
            var variable = GetVariable(element);
            if (variable == null)
            {
                if (element is UiElementImage image)
                {
                    image.UpdateImage();
                }
                return;
            }

            var arg = dm.CreateDtmMethodArgument(element.BlockIndex);
            var parameter = dm.ParameterList?.Items.GetItemByName(element.Id);
            // An element counts as default while its variable was never edited.
            element.IsDefault = variable.Status == InstanceVariables.InstanceDataStatusTypes.UnEdited;
            switch (element)
            {
                case UiElementList list:
                    // The entry whose data equals the value text is selected; when none matches,
                    // null is passed as the selection.
                    list.SetSelectedItemFromDatasource(list.Items.FirstOrDefault(i => i.Data == variable.ValueStr));
                    break;
                case UiElementCheck check:
                    // Any value other than 0 checks the box.
                    check.IsChecked = variable.ValueInt != 0;
                    break;
                case UiElementTextBox textBox:
                    // The value is shown as formatted text, which may use the dictionary and the
                    // element's block.
                    textBox.SetValueFromDataSource(DocumentationUtil.FormattedVariableValue(variable, dm.Context, dm.DevData, parameter, dm.Dictionary, element.BlockIndex, element.BlockType));
                    textBox.Unit = parameter == null ? null : dm.GetUnit(parameter, arg, element.BlockType);
                    // A colour element shows the colour of its RGB value (0xRRGGBB); a colour selection
                    // (MET-V2's ColourSelectionRange<n>) holds the number of a preset colour instead.
                    if (textBox is UiElementColor colour && element.Id.Contains("RgbValue"))
                    {
                        // Only the low 24 bits are used, with full opacity added. Example:
                        // 0x12345678 masks to 0x345678 and becomes 0xFF345678.
                        colour.SelectedColor = Color.FromUint(0xFF000000u | ((uint)variable.ValueLong & 0xFFFFFFu));
                    }
                    break;
            }
        }

        private InstanceVariable GetVariable(UiElement element)
        {
            // No id or no device data gives no variable, so the element keeps its state.
            if (string.IsNullOrEmpty(element.Id) || dm.DevData == null)
            {
                return null;
            }

            // An empty block type or "none" means a global variable; any other type is looked up
            // per block instance.
            return string.IsNullOrEmpty(element.BlockType) || element.BlockType == "none"
                ? dm.DevData.GetVariable(element.Id)
                : dm.DevData.GetVariable(element.Id, element.BlockType, element.BlockIndex);
        }

        /// <summary>
        /// Puts a value the user entered into the device data; an input popup writes it to the device.
        /// </summary>
        private void OnValueChanged(UiElement element, string value)
        {
            // Only the device data changes; the device is written by the list popup below, by the
            // input popup, or in an assistant when the page is left forward.
            GetVariable(element)?.SetOfflineValue(value);
        }

        /// <summary>
        /// Shows the selection popup of a list element; the entry chosen with OK is written to the device.
        /// </summary>
        private void ShowSelectionList(UiElementList list)
        {
            // Without a controller there is nowhere to show the popup.
            if (_uiParent == null)
            {
                return;
            }

            ThreadHelper.BeginInvokeOnMainThread(async () =>
            {
                var selection = new SelectionListViewModel(list, dm);
                // The popup closes before anything is applied; a choice counts only when confirmed
                // with OK and different from the current entry.
                selection.CloseMe = async () =>
                {
                    await _uiParent.ClosePopup();
                    if (selection.IsOk && selection.SelectedItem != null && selection.SelectedItem != list.SelectedItem)
                    {
                        list.SelectedItem = selection.SelectedItem;
                        OnValueChanged(list, selection.SelectedItem.Data);
                        if (!IsExecutedInWizzard)
                        {
                            // Outside an assistant the choice is written at once, off the main
                            // thread; inside one it waits until the page is left forward.
                            await Task.Run(() => dm.WriteChangedDeviceParameter(list.Id, true));
                            // Visibility is evaluated again, as other elements may depend on the
                            // written value; nothing is read back.
                            UpdateUiElements(false, true);
                        }
                    }
                };
                // CloseMe runs when the popup asks to close, which can be long after this call.
                await _uiParent.ShowPopup(selection, PopupViewFactory.PopupViewType.selectionList);
            });
        }

        private async Task RunActionAsync(string actionId)
        {
            // Unknown action ids give null and the tap does nothing.
            var action = ActionManager.Create(actionId, _uiParent as IMessageBox, _pageBlockNo, string.Empty, false);
            if (action is AssistantManager assistant)
            {
                // An assistant is handed to the controller instead of running in the popup loop.
                _uiParent?.ShowAssistant(assistant);
            }
            else if (action != null && _uiParent != null)
            {
                // The popup is shown, run and closed again for as long as the action is not
                // finished; the action leaves its own state for the next round.
                do
                {
                    var view = action.GetView(dm);
                    await _uiParent.ShowPopup(action, view);
                    await action.Run();
                    await _uiParent.ClosePopup();
                } while (!action.IsFinished);

                // Visibility is evaluated again without reading from the device.
                UpdateUiElements(false, true);
            }
        }

        private string GetElementLabel(PageElement pageElement, Parameter parameter, DtmMethodArgument arg)
        {
            // The page element's label wins. Example: no element label and a parameter label gives
            // that text from the dictionary; neither gives the raw id.
            if (!string.IsNullOrEmpty(pageElement.LabelId))
            {
                return dm.Dictionary.Text(pageElement.LabelId);
            }

            var labelId = parameter?.GetPropertyValue("LabelId", string.Empty) as string;
            return string.IsNullOrEmpty(labelId) ? pageElement.ID : dm.Dictionary.Text(labelId);
        }

        /// <summary>
        /// Creates the page model for a page id: the pages with a page of their own get their own
        /// model, every other page the generic one.
        /// </summary>
        public static IPageViewModel CreatePageViewModel(DeviceDataModel dm, IPageInfo pageInfo)
        {
            // Ids are matched exactly; any id not listed gets the generic model.
            switch (pageInfo.Id)
            {
                case "RealtimeClock":
                case "RealtimeClockMet":
                    return new RealTimeClockViewModel(dm, pageInfo);
                case "AdjLinearization":
                    return new ProtracLintabViewModel(dm, pageInfo);
                case "Echokurve":
                    return new EchoCurvePageViewModel(dm, pageInfo);
                case "ImpedanceCurve":
                    return new ImpedanceCurvePageViewModel(dm, pageInfo);
                case "LinearisierungTabelleFmcw":
                case "LinearisierungTabelleBar80":
                case "LinearisierungTabelleFlex80":
                case "LinearisierungTabelle":
                case "LinearisierungTabellePuls2x":
                case "LinearisierungTabelleMetV2":
                    return new LintabPageViewModel(dm, pageInfo);
                case "LinAssistentModeSelectionP3":
                    return new LinAssistantModeSelectionViewModelP3(dm, pageInfo);
                case "LinAssistentTankTable":
                case "LinAssistentTankTableBar80":
                case "LinAssist_Bearing_Table":
                case "LinAssist_Gauge_Table":
                case "LinAssist_Gauge_TableP3":
                case "LinAssist_Gauge_TableBar80":
                    // These tank table pages pick their model by device type.
                    return DeviceDataModel.IsMetV2(dm.Context.DeviceTypeId)
                        ? new LinAssistentTankTableViewModelMetV2(dm, pageInfo)
                        : (IPageViewModel)new LinAssistentTankTableViewModelP3(dm, pageInfo);
                case "LinAssist_EmptyDistance":
                case "LinAssist_Calc_EmptyDistance":
                case "LinAssist_Calc_HorizontalTankLevel":
                case "LinAssist_EmptyDistanceFlowQh":
                    return new LinAssistantEmptyDistancePageViewModel(dm, pageInfo);
                case "LinAssist_Calc_Table":
                    return new LinAssistCalcTableViewModel(dm, pageInfo);
                case "LinAssist_Calc_VesselSize":
                case "LinAssist_Calc_UpperEnd":
                case "LinAssist_Calc_LowerEnd":
                case "LinAssist_FadingOut":
                case "LinAssist_Calc_VesselType":
                    return new LinAssistantCalcPageViewModel(dm, pageInfo);
                case "VerifyAssistentPin":
                    return new VerifyAssistentPinViewModel(dm, pageInfo);
                case "VerifyAssistentFunctionCheck":
                    return new VerifyAssitentFunctionCheckViewModel(dm, pageInfo);
                case "AdjustmentAssiWell":
                    return new AdjustmentAssiWellPageViewModel(dm, pageInfo);
                case "DeviceDetails":
                    return new DeviceDetailsViewModel(dm, pageInfo);
                case "MetSensorSelectionV2":
                    return new SensorSelectionPageMetV2ViewModel(dm, pageInfo);
                case "MessageAssistantFbSelection":
                    return new MessageAssistantFbSelectionViewModel(dm, pageInfo);
                case "StoersignalEditieren":
                    return new FalseSignalEditionPageViewModel(dm, pageInfo);
                case "DiagnoseSensorP3_Group_RegisterTable":
                    return new ModbusRegisterDiagnoseViewModel(dm, pageInfo);
                case "ApplicationAssiApplication1":
                case "ApplicationAssiApplication2":
                    return new ApplicationAssiApplicationViewModel(dm, pageInfo);
                case "DisplayAreasSettings":
                case "DisplayOperatingStatusMetV2":
                    return new LedColorPageViewModel(dm, pageInfo);
                case "ProviderListSelectionPM2":
                    return new ProviderListSelectionPM2ViewModel(dm, pageInfo);
                case "AuthorizationPinPM2Assistant":
                    return new PM2AuthorizationAssistantParameterPinViewModel(dm, pageInfo);
                default:
                    return new GenericPageViewModel(dm, pageInfo);
            }
        }

        /// <summary>
        /// The page's header text for the block it is shown for.
        /// </summary>
        public static string GetPageName(Page page, DeviceDataModel dm, int blockNo = 0, string blockType = "")
        {
            // A missing page has an empty name.
            if (page == null)
            {
                return string.Empty;
            }

            // A header id on the page wins over its Label property.
            if (!string.IsNullOrEmpty(page.HeaderId))
            {
                return dm.Dictionary.Text(page.HeaderId);
            }

            // The Label property is evaluated for the given block and block type, with the page
            // name as default; an empty result falls back to the page name as well.
            var label = page.GetPropertyValue("Label", dm.Context, dm.DevData, dm.Dictionary, blockType, blockNo, page.Name) as string;
            return string.IsNullOrEmpty(label) ? page.Name : label;
        }

        /// <summary>
        /// The information text of a page, empty when it has none.
        /// </summary>
        public static string GetPageInfoText(Page page, DeviceDataModel dm)
        {
            if (page == null)
            {
                return string.Empty;
            }

            // The property is evaluated for block 0 without block type, and its result is a
            // dictionary id, not the text itself.
            var infoTextId = page.GetPropertyValue("InfoText", dm.Context, dm.DevData, dm.Dictionary, string.Empty, 0, string.Empty) as string;
            return string.IsNullOrEmpty(infoTextId) ? string.Empty : dm.Dictionary.Text(infoTextId);
        }

        /// <summary>
        /// Evaluates the element's "Visible" and "ReadOnly" properties: an element that is not
        /// visible is no valid option, a read-only one is not enabled.
        /// </summary>
        public static void GetPageElementVisibility(DeviceDataModel dm, DtmMethodArgument arg, ref bool validOption, ref bool enable, int blockNo, PageElement pageElement)
        {
            // A missing property leaves the flag unchanged; otherwise it is ANDed in, so a caller
            // that starts with false stays false.
            var visible = pageElement.PropertyList.GetItemByName("Visible");
            if (visible != null)
            {
                validOption = validOption && Convert.ToBoolean(DeviceDataModel.ResolveAttributeValue(visible, true, arg));
            }

            var readOnly = pageElement.PropertyList.GetItemByName("ReadOnly");
            if (readOnly != null)
            {
                // ReadOnly defaults to false when it cannot be resolved, Visible above to true.
                enable = enable && !Convert.ToBoolean(DeviceDataModel.ResolveAttributeValue(readOnly, false, arg));
            }
        }

        /// <summary>
        /// Takes the input format from the parameter's "FormatInfo" property.
        /// </summary>
        public static void SetInputFormatInfo(IFormatable element, PageElement pageElement, Parameter parameter, DtmMethodArgument arg)
        {
            // The format name is matched ignoring case; a missing or unknown name leaves the
            // element's format unchanged.
            var formatInfo = parameter.GetPropertyValue("FormatInfo", null, string.Empty, arg);
            if (formatInfo != null && Enum.TryParse(formatInfo.ToString(), true, out FormatValues format))
            {
                element.InputFormat = format;
            }
        }

        /// <summary>
        /// The entries of the parameter's selection list, the value of each entry as its data.
        /// </summary>
        public static List<UiSelectionListItem> CreateSelectionList(Parameter parameter, DtmMethodArgument arg)
        {
            var listFunction = parameter?.PropertyList.GetItemByName("ListFunction") as ElementPropertyMethod;
            var selectionList = listFunction?.GetValue(arg) as SelectionList;
            // A parameter without ListFunction, or a function giving no selection list, yields an
            // empty list, never null.
            if (selectionList == null)
            {
                return new List<UiSelectionListItem>();
            }

            return selectionList.Items.Select(i => new UiSelectionListItem { Data = i.Name, Label = i.Label }).ToList();
        }

        /// <summary>
        /// Whether two selection lists hold the same entries in the same order.
        /// </summary>
        public static bool CompareSelectionList(List<UiSelectionListItem> first, List<UiSelectionListItem> second)
        {
            if (first == null || second == null)
            {
                // Two nulls count as equal, one null as different.
                return first == second;
            }

            // Counts are compared first because Zip stops at the shorter list.
            return first.Count == second.Count && first.Zip(second, (a, b) => a.Data == b.Data && a.Label == b.Label).All(same => same);
        }

        /// <summary>
        /// Shows the input popup for an element, the IP address popup for an IP address, until
        /// the input is written or cancelled. On a locked device it offers the unlock instead.
        /// </summary>
        public static void ShowInputDialog(UiElement uie, IPageViewModel page, IMessageBox messageBox, ISplitViewController parent)
        {
            // Only text boxes and their subclasses take input, and only with a controller.
            if (!(uie is UiElementTextBox textBox) || parent == null)
            {
                return;
            }

            // On a locked device no input popup opens; the unlock flow is shown and the page's
            // UpdateView is handed to it.
            if (!DeviceDataModel.DeviceModel.Context.DeviceUnLocked)
            {
                GenericPageView.ShowUnlock(true, DeviceDataModel.DeviceModel, messageBox, parent, page.UpdateView);
                return;
            }

            ThreadHelper.BeginInvokeOnMainThread(async () =>
            {
                var dataModel = DeviceDataModel.DeviceModel;
                var textInput = textBox.InputFormat == FormatValues.IPaddress ? null : new AmTextInput { UiElement = textBox, PageModel = page, MessageBox = messageBox };
                // An IP address format gets the IP address popup, so textInput is null then; any
                // other format gets the text popup.
                ActionManager input = textInput ?? (ActionManager)new AmIPAddressInput { UiElement = textBox, PageModelIsWizard = page.IsExecutedInWizzard, MessageBox = messageBox };
                // The scheduler stays paused for the whole input and is resumed after the page is
                // refreshed.
                dataModel.Scheduler.Pause();
                do
                {
                    var view = input.GetView(dataModel);
                    await parent.ShowPopup(input, view);
                    await input.Run();
                    await parent.ClosePopup();
                } while (!input.IsFinished && dataModel.IsConnected);

                if (!dataModel.IsConnected)
                {
                    // Without a connection the element goes back to its value from before the
                    // input.
                    textBox.RestoreOriginalValue();
                }
                else if (textInput != null && textInput.UploadRequired && page is GenericPageViewModel genericPage)
                {
                    // Only the text popup can ask for a reread, and only a generic page model can
                    // read.
                    await Task.Run(() => genericPage.ReadDataFromDevice(false));
                }

                // The page is refreshed in every case that reaches here, including after a lost
                // connection.
                page.UpdateView();
                dataModel.Scheduler.Resume();
            });
        }
    }
}
