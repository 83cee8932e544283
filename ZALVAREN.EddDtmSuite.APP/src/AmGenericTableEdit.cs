/*
 * Steps the user through the elements of the page named GenericTableEditPage, one popup at a time.
 * GetUiElement advances the shared cursor _pageItemNo past elements whose parameter is unknown or
 * that are hidden or invalid. It then builds a text box or selection list for the next usable
 * element and loads it with the variable's current value. GetView shows that element, and Run
 * blocks until OK or Cancel releases waitForOk. Run then checks the entry, stores it and fetches
 * the following element into _nextElement for the next GetView call. Edits reach the device data
 * through ValueChanged, which is attached to each built element as its change callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Text elements reuse the text-input popup state inherited from AmTextInput (Value, Range,
    /// Unit and so on). List elements use a separate SelectionListViewModel.
    /// </summary>
    internal class AmGenericTableEdit : AmTextInput
    {
        /// <summary>
        /// Element currently offered to the user; it is null once the page has no usable element
        /// left.
        /// </summary>
        private UiElement _currentElement;
        /// <summary>
        /// Element that Run prepares after an accepted entry, or the same element again after a
        /// range error. When it is set, GetView shows it instead of searching again.
        /// </summary>
        private UiElement _nextElement;
        private Runtime.DeviceDescription.Page _page;
        public object PopupViewModel { get; set; }
        /// <summary>
        /// Index of the next page element to examine. Nothing in the shown code lowers it, so each
        /// element is offered at most once.
        /// </summary>
        private int _pageItemNo = 0;
        /// <summary>
        /// Backs the selection-list popup. Its CloseMe callback is what releases the waiting Run
        /// for list elements.
        /// </summary>
        private SelectionListViewModel _selectionListViewModel;

        public override PopupViewFactory.PopupViewType GetView(Model.DeviceDataModel dataModel)
        {
            dm = dataModel;

            switch (_state)
            {
                // Init runs only once: it creates the commands, switches to Input and jumps into
                // that case with goto, because C# does not allow falling through between cases.
                case ActionState.Init:

                    IsFinished = false;
                    _page = dataModel.Pages.getPageByName("GenericTableEditPage");
                    IsValid = true;


                    okCommand = new Command(OnOk);
                    // Cancel also sets waitForOk so that the blocked Run wakes up and ends the
                    // step.
                    cancelCommand = new Command(() =>
                    {
                        isCanceled = true;
                        waitForOk.Set();
                    });
                    _state = ActionState.Input;
                    goto case ActionState.Input;
                case ActionState.Input:
                    // On the first call no element is prepared yet, so the page is searched; later
                    // calls take the element that Run fetched.
                    if (_nextElement == null)
                    {
                        _currentElement = GetUiElement();
                    }
                    else
                    {
                        _currentElement = _nextElement;
                    }

                    // With no usable element left, a progress view is returned, and Run then
                    // finishes at once because _currentElement is null.
                    if (_currentElement == null)
                    {
                        return PopupViewFactory.PopupViewType.progress;
                    }

                    if (_currentElement is UiElementTextBox)
                    {
                        PopupViewModel = this;
                        return PopupViewFactory.PopupViewType.textInput;
                    }

                    // _selectionListViewModel is rebuilt in GetUiElement for every list element.
                    PopupViewModel = _selectionListViewModel;
                    return PopupViewFactory.PopupViewType.selectionList;
                default:
                    return PopupViewFactory.PopupViewType.progress;
            }
        }

        /// <summary>
        /// Returns the next usable element from the cursor onward, or null if none remain. For
        /// example, if element 0 has no matching parameter and element 1 is hidden, both are
        /// skipped, element 2 is returned and the cursor is left at 3.
        /// </summary>
        private UiElement GetUiElement()
        {
            var index = 0;
            var blockType = "";
            UiElement groupElement = null;
            var metaBlock = 0;
            // index, blockType and metaBlock keep their initial values throughout, so every lookup
            // and label uses the same block.
            var arg = new DtmMethodArgument(dm.DevData, dm.Context, dm.Dictionary, metaBlock, dm.ParameterList)
            {
                AssistantMode = true
            };
            if (_pageItemNo >= _page.PageElements.Count)
            {
                return null;
            }

            do
            {
                var enable = true;
                var validOption = true;
                var pageElement = _page.PageElements[_pageItemNo];
                var parameter = dm.ParameterList.Items.GetItemByName(pageElement.ID);
                if (parameter == null)
                {
                    // In a do-while loop, continue jumps to the condition, which still holds here
                    // because groupElement is null.
                    _pageItemNo++;
                    continue;
                }

                // ReSharper disable once PossibleNullReferenceException
                var pageElementLabel = dm.GetPageElementLabel(index, blockType, pageElement, parameter);
                switch (pageElement.Type)
                {
                    case PageElement.InputFieldType.IEC:
                        groupElement = new UiElementCheck();
                        break;
                    case PageElement.InputFieldType.Display:
                    case PageElement.InputFieldType.Command:
                        var uiList = new UiElementList
                        {
                            IsDeviceParameter = IsDeviceParameter(parameter, arg),
                            Label = pageElementLabel
                        };
                        groupElement = uiList;
                        // A list element only gets items here when the parameter defines a
                        // ListFunction. No item is selected if that function returns an empty list.
                        var listFunction = parameter.PropertyList.GetItemByName("ListFunction") as ElementPropertyMethod;
                        if (listFunction != null)
                        {
                            var selectionList = listFunction.GetValue(arg) as SelectionList;
                            uiList.Items =
                                selectionList.Items.ToArray().Select(i =>
                                    new UiSelectionListItem
                                    { Data = i.NumValue.ToString(), Label = i.Label }).ToList();
                            uiList.SelectedItem = uiList.Items.FirstOrDefault();
                        }

                        break;
                    case PageElement.InputFieldType.Input:
                        var uiText = new UiElementTextBox
                        {
                            // ReSharper disable once PossibleNullReferenceException
                            Unit = dm.GetUnit(parameter, arg, blockType),
                            IsDeviceParameter = IsDeviceParameter(parameter, arg)
                        };
                        groupElement = uiText;
                        GenericPageViewModel.SetInputFormatInfo((IFormatable)groupElement, pageElement, parameter, arg);
                        break;
                }
                // Visibility and option validity are checked after the element is built. A hidden
                // or invalid element is dropped and the loop tries the next one.
                GenericPageViewModel.GetPageElementVisibility(dm, arg, ref validOption, ref enable, metaBlock, pageElement);

                if (!enable || !validOption)
                {
                    groupElement = null;
                }

                if (groupElement != null)
                {
                    groupElement.BlockIndex = index;
                    groupElement.BlockType = blockType;
                    groupElement.PageElementDefinition = pageElement;
                    groupElement.ValueChanged = ValueChanged;
                    groupElement.Label = pageElementLabel;
                    groupElement.Indent = pageElement.Indent;
                    if (parameter != null) groupElement.Id = parameter.Name;
                    var methods =
                        DtmMethodsBase.GetFunctionsByNamespace(dm.Context.FunctionNameSpace);
                    // The parameter's PreEditAction runs before the current value is copied into
                    // the element, so the value read below reflects any change it makes.
                    var preEdit = parameter.PropertyList.GetItemByName("PreEditAction") as ElementPropertyMethod;
                    if (preEdit != null)
                    {
                        methods.InvokeFunction(preEdit.Function, arg);
                    }

                    // If no instance variable exists, the element keeps its construction defaults,
                    // such as the first list item.
                    var variable = dm.DevData.GetVariable(pageElement.ID, blockType, index);
                    if (variable != null)
                    {
                        if (groupElement is UiElementTextBox uiElement)
                        {
                            uiElement.IsDefault =
                                variable.Status == InstanceVariables.InstanceDataStatusTypes.UnEdited;
                            uiElement.SetValueFromDataSource(
                                DocumentationUtil.FormattedVariableValue(pageElement.ID, arg));
                            uiElement.Unit = dm.GetUnit(parameter, arg, blockType);
                        }
                        else if (groupElement is UiElementList uiList)
                        {
                            var value = variable.ValueStr;

                            var selList = GenericPageViewModel.CreateSelectionList(parameter, arg);
                            // Items are replaced only when the freshly built list differs from the
                            // one already set.
                            if (!GenericPageViewModel.CompareSelectionList(uiList.Items, selList))
                            {
                                uiList.Items = selList;
                            }

                            uiList.IsDefault = variable.Status == InstanceVariables.InstanceDataStatusTypes.UnEdited;
                            // Selects the item whose Data text equals the stored value string; if
                            // none matches, the selection is null.
                            uiList.SetSelectedItemFromDatasource(uiList.Items.Where(i => i.Data == value)
                                .FirstOrDefault());
                        }
                    }
                    if (groupElement is UiElementList listElement)
                    {
                        _selectionListViewModel = new SelectionListViewModel(listElement, dm)
                        {
                            CloseMe = () =>
                            {
                                // Closing the list without OK counts as a cancel. In either case
                                // the waiting Run is released.
                                isCanceled = !_selectionListViewModel.IsOk;
                                waitForOk.Set();
                            }
                        };
                    }

                    // Only text inputs copy their data into the inherited text-input properties.
                    switch (pageElement.Type)
                    {
                        case PageElement.InputFieldType.IEC:
                            break;
                        case PageElement.InputFieldType.Display:
                        case PageElement.InputFieldType.Command:
                            break;
                        case PageElement.InputFieldType.Input:
                            InitTextUi(groupElement as UiElementTextBox);
                            break;
                    }
                }

                // The cursor moves past the element just examined, so the next call starts after
                // it.
                _pageItemNo++;
            } while (groupElement == null && _pageItemNo < _page.PageElements.Count);

            return groupElement;
        }

        /// <summary>
        /// Writes the entered value into the matching instance variable through ChangeVariable,
        /// with UserInput as the cause. An element with no matching variable is ignored.
        /// </summary>
        private void ValueChanged(UiElement uie, string value)
        {
            var instanceVariable = dm.DevData.GetVariable(uie.Id, uie.BlockType, uie.BlockIndex);
            if (instanceVariable != null)
            {
                var arg = new DtmMethodArgument(dm.DevData, dm.Context, dm.Dictionary, uie.BlockIndex, dm.ParameterList)
                {
                    AssistantMode = true,
                    Cause = DtmMethodArgument.MethodCause.UserInput
                };
                var methods =
                    DtmMethodsBase.GetFunctionsByNamespace(dm.Context.FunctionNameSpace);
                var par = dm.ParameterList.Items.GetItemByName(uie.Id);
                // When the parameter has a ScalingFactor constant, the entry is divided by it
                // before being stored. For example, an entry of "250" with a factor of "10" stores
                // 25.
                if (par != null &&
                    par.PropertyList.GetItemByName("ScalingFactor") is ElementPropertyConst scalingFactorEl)
                {
                    var scaling = DtmMethodsBase.DoubleParse(value) /
                                  DtmMethodsBase.DoubleParse(scalingFactorEl.ConstValue);
                    methods.ChangeVariable(uie.Id, uie.BlockType, uie.BlockIndex, scaling.ToString(), arg,
                        dm.ParameterList);
                }
                else
                {
                    methods.ChangeVariable(uie.Id, uie.BlockType, uie.BlockIndex, value, arg, dm.ParameterList);
                }
            }
        }

        /// <summary>
        /// Copies the text box into the inherited text-input properties and resets the popup to
        /// edit mode with no error shown.
        /// </summary>
        private void InitTextUi(UiElementTextBox uiElement)
        {
            UiElement = uiElement;
            Name = UiElement.Label;
            Value = UiElement.CurrentValue;
            Unit = UiElement.Unit;
            Range = dm.GetRangeText(UiElement.Id, UiElement.BlockIndex, out _maxStringLength, out _minValue,
                out _maxValue);
            // A range whose minimum is not below its maximum is dropped; for example, a minimum of
            // 5 and a maximum of 5 become no limits.
            if (_minValue != null && _maxValue != null)
            {
                if (_minValue >= _maxValue)
                {
                    _minValue = null;
                    _maxValue = null;
                }
            }


            // A maximum length of 0 or less means no length limit.
            if (_maxStringLength <= 0)
            {
                _maxStringLength = null;
            }

            Tooltip = dm.GetTooltip(UiElement.Id);
            dm.GetFormattingAttributes(out bool isNumberic, out bool isPassword, UiElement.InputFormat);
            IsPassword = isPassword;
            IsNumericInput = isNumberic;

            EditIsVisible = true;
            ProgressIsVisible = false;
            _errorIsVisible = false;

            ProgressInformationTitle = dm.Dictionary.Text("Morgan_sId_151222_132541");
            _errorInformation = dm.Dictionary.Text("Morgan_sId_151222_132627");
            OkButtonText = dm.Dictionary.Text("5"); //"_sId_5" "OK"
            CancelButtonText = dm.Dictionary.Text("12"); // "_sId_12" Cancel"
            UploadRequired = false;
            ToolTipIsVisible = true;
        }


        /// <summary>
        /// True only when the parameter names a transaction that exists in TransactionList and is
        /// not a command.
        /// </summary>
        private bool IsDeviceParameter(Parameter par, DtmMethodArgument arg)
        {
            if (par == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(par.TransactionName))
            {
                return false;
            }

            var s = dm.TransactionList.Items.GetItemByName(par.TransactionName);
            return s != null && !s.IsCommand;
        }

        public override Task Run()
        {
            return Task.Run(() =>
            {
                // Without a current element, the step ends immediately.
                if (_state == ActionState.Input && _currentElement != null)
                {
                    // Blocks until waitForOk is set, which the cancel command and the list's
                    // CloseMe both do.
                    waitForOk.WaitOne();

                    if (isCanceled)
                    {
                        IsFinished = true;
                        return;
                    }
                    if (_currentElement is UiElementTextBox uiElement)
                    {
                        // Only text entries are range-checked. On a failure the same element is
                        // kept as _nextElement, so the next GetView shows it again with the error
                        // text.
                        var rangeOk = CheckRanges(Value);

                        if (rangeOk)
                        {
                            uiElement.CurrentValue = Value;
                            _nextElement = GetUiElement();
                            // The step ends after the last element; while another element is
                            // pending, IsFinished stays false.
                            IsFinished = _nextElement == null;
                        }
                        else
                        {
                            ErrorInformation = dm.Dictionary.Text("Morgan_sId_151222_132627");
                            ErrorIsVisible = true;
                            _nextElement = _currentElement;
                            _state = ActionState.Input;
                        }
                    }
                    else
                    {
                        if (_currentElement is UiElementList uiList)
                        {
                            // The choice made in the list popup is copied into the element before
                            // moving on.
                            uiList.SelectedItem = _selectionListViewModel.SelectedItem;
                            _nextElement = GetUiElement();
                            IsFinished = _nextElement == null;
                        }
                    }
                }
                else
                {
                    IsFinished = true;
                }
            });
        }
    }
}
