/*
 * Builds popup content for a Xamarin.Forms app: a form for editing one numeric value with its
 * unit, cancel/OK button bars, a colour-dialog button area, and the placement to use for each
 * popup type. The value form gets its button bar from CreateButtonLine and drives the OK button
 * from the entry text. Most controls bind by property name to the object passed in, so that object
 * must expose the bound names, such as OkCommand, CancelCommand, OkButtonText and InputValue. The
 * form also subscribes to the view model's SetFocus event, which focuses the entry and refreshes
 * the OK state when raised.
 */
using Zalvaren.App.View.Core.Styles;
using Xamarin.Essentials;
using Xamarin.Forms;
using JalvaVio.App.View.Core;

namespace ZALVAREN.EddDtmSuite.APP.Model.Pages
{
    public partial class PopupViewFactory
    {
        Xamarin.Forms.View CreateFalseEchoAddEditView(object bindingContext)
        {
            // bindingContext must be a FalseSignalEditionPageViewModel: the `as` cast gives null
            // for any other type, and vm is then dereferenced unchecked at InputUnitList.
            var vm = bindingContext as APP.Pages.FalseSignalEditionPageViewModel;

            // This overload passes no enabled binding, so the OK button's IsEnabled is set only by
            // the text handlers below and by SetFocus. The cast works because CreateButtonLine
            // returns a PopupButtonsBar.
            var buttons = CreateButtonLine(vm) as PopupButtonsBar;

            var nameLabel = new Label
            {
                FontSize = AppConstants.ParameterNameFontSize,
                TextColor = ZalvarenColors.DisabledForegroundColor,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            nameLabel.SetBinding(Label.TextProperty, "InputName");

            var entry = new CustomRenderer.VvoEntry
            {
                TextColor = ZalvarenColors.ParametrizationTextColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 100,
                ReturnType = ReturnType.Next,
            };

            // The entry gets the context directly. The labels inherit theirs from parameterLayout,
            // which sets BindingContext to vm.
            entry.BindingContext = bindingContext;
            entry.IsNumericInput = true;
            entry.SetBinding(Entry.TextProperty, "InputValue");

            var unitLabel = new Label
            {
                WidthRequest = 50,
                FontSize = AppConstants.ParameterValueFontSize,
                VerticalOptions = LayoutOptions.Center,
                TextColor = ZalvarenColors.DisabledForegroundColor

            };
            unitLabel.SetBinding(Label.TextProperty, "InputUnit");

            // The keyboard Return key submits only when text is present, which is the same rule
            // the TextChanged handler uses for enabling OK.
            entry.Completed += (_, __) =>
            {
                if (!string.IsNullOrEmpty(entry.Text))
                    vm.OkCommand.Execute(null);
            };

            // Typing "5" enables OK, and deleting back to an empty string disables it again.
            entry.TextChanged += (_, e) => { buttons.OkButton.IsEnabled = !string.IsNullOrEmpty(e.NewTextValue); };

            var helpLabel = new Label
            {
                HeightRequest = 40,
                FontSize = AppConstants.ParameterValueFontSize,
                TextColor = ZalvarenColors.DisabledForegroundColor,
                LineBreakMode = LineBreakMode.WordWrap
            };
            helpLabel.SetBinding(Label.TextProperty, "HelpText");

            var picker = new Picker();

            {
                // When a unit list is present, each unit becomes a picker item, and the one equal
                // to InputUnit is preselected. For example, ["m","ft"] with InputUnit "ft" selects
                // index 1. With no match, SelectedIndex stays -1. With duplicate matches, the last
                // one wins because the loop does not stop.
                if (vm.InputUnitList != null)
                {
                    for (int i = 0; i < vm.InputUnitList.Length; i++)
                    {
                        picker.Items.Add(vm.InputUnitList[i]);
                        if (vm.InputUnitList[i] == vm.InputUnit)
                            picker.SelectedIndex = i;

                    }
                    picker.IsVisible = true;
                    // The handler is attached only after the items and initial selection are set,
                    // so filling the picker does not write InputUnit back to the view model.
                    picker.SelectedIndexChanged += (_, __) =>
                    {
                        vm.InputUnit = vm.InputUnitList[picker.SelectedIndex];
                    };
                }
                else
                    picker.IsVisible = false;
            }

            // Only one of picker and unitLabel is placed in the row. The choice uses
            // picker.IsVisible once, at construction, so a unit list that appears or disappears
            // later does not swap the control.
            var numberLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Children = { entry, picker.IsVisible ? (Xamarin.Forms.View)picker : unitLabel }
            };

            // Hides the whole entry-and-unit row, leaving the name, help text and buttons visible.
            numberLayout.SetBinding(VisualElement.IsVisibleProperty, "NumberInputIsVisible");

            // The 1-unit-high BoxView acts as a horizontal rule under the name label.
            var parameterLayout = new StackLayout() { BindingContext = vm, Opacity = 1, Children = { nameLabel, new BoxView { WidthRequest = 240, HeightRequest = 1, HorizontalOptions = LayoutOptions.FillAndExpand }, numberLayout, helpLabel, buttons } };

            // after showing dialog focus entry
            vm.SetFocus += () =>
            {
                // Recomputes OK from the current text, because a value already present when the
                // dialog opens needs the button enabled without any typing.
                entry.Focus();
                buttons.OkButton.IsEnabled = !string.IsNullOrEmpty(entry.Text);
            };

            // The side BoxView, 1 unit wide and 140 high, sits beside the form in the horizontal
            // outer stack.
            return new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 10),
                MinimumWidthRequest = MinimumWidth,
                BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    parameterLayout,
                    new BoxView{ HeightRequest = 140, WidthRequest = 1, VerticalOptions = LayoutOptions.FillAndExpand}
                }
            };
        }

        /// <summary>
        /// Uses the standard view-model property names for texts and commands.
        /// </summary>
        Xamarin.Forms.View CreateButtonLine(object bindingContext, BindingBase okButtonEnabledBinding = null)
        {
            return CreateButtonLine(bindingContext, "OkButtonText", "OkCommand", "CancelButtonText", "CancelCommand", okButtonEnabledBinding);
        }


        /// <summary>
        /// The binding paths are strings resolved against bindingContext, so a mistyped name leaves
        /// that button blank or inert rather than failing. When okButtonEnabledBinding is null,
        /// IsEnabled is left untouched.
        /// </summary>
        internal Xamarin.Forms.View CreateButtonLine(object bindingContext, string okButtonTextBinding, string okCommandBinding, string cancelButtonTextBinding, string cancelCommandBinding, BindingBase okButtonEnabledBinding = null)
        {
            var okButton = new Button
            {
                BindingContext = bindingContext,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                FontSize = AppConstants.ParameterValueFontSize,
                HeightRequest = 40
            };
            okButton.SetBinding(Button.TextProperty, okButtonTextBinding);
            okButton.SetBinding(Button.CommandProperty, okCommandBinding);

            if (okButtonEnabledBinding != null)
            {
                okButton.SetBinding(VisualElement.IsEnabledProperty, okButtonEnabledBinding);
            }

            var cancelButton = new Button
            {
                BindingContext = bindingContext,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                FontSize = AppConstants.ParameterValueFontSize,
                HeightRequest = 40
            };
            cancelButton.SetBinding(Button.TextProperty, cancelButtonTextBinding);
            cancelButton.SetBinding(Button.CommandProperty, cancelCommandBinding);

            // Cancel goes on the left and OK on the right. A centred, expanding label of spaces
            // between them pushes the two apart. Returning PopupButtonsBar exposes both buttons so
            // callers can reach them.
            return new PopupButtonsBar
            {
                OkButton = okButton,
                CancelButton = cancelButton,
                Spacing = 0,
                Padding = 0,
                BindingContext = bindingContext,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,
                Children =
                {
                    cancelButton,
                    new Label { HorizontalOptions = LayoutOptions.CenterAndExpand, Text = "   " },
                    okButton,
                }
            };
        }

        /// <summary>
        /// Builds the buttons for the colour dialog as a Grid with two children in the same cell.
        /// The cancel/OK bar shows when UseRgbValues is true, and a single back button shows when
        /// UseColorMap is true. If both are true, the two overlap.
        /// </summary>
        private Xamarin.Forms.View CreateButtonLineColor(object bindingContext)
        {
            var okButton = new Button
            {
                BindingContext = bindingContext,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                FontSize = AppConstants.ParameterValueFontSize,
                HeightRequest = 40
            };
            okButton.SetBinding(Button.TextProperty, "OkButtonText");
            okButton.SetBinding(Button.CommandProperty, "OkCommand");

            var separator = new Label
            {
                BindingContext = bindingContext,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Text = "   "
            };

            var cancelButton = new Button
            {
                BindingContext = bindingContext,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                FontSize = AppConstants.ParameterValueFontSize,
                HeightRequest = 40
            };
            cancelButton.SetBinding(Button.TextProperty, "CancelButtonText");
            cancelButton.SetBinding(Button.CommandProperty, "CancelCommand");

            var rgbbuttons = new StackLayout
            {
                BindingContext = bindingContext,
                Spacing = 0,
                Padding = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,

                Children =
                {
                    cancelButton,
                    separator,
                    okButton,
                }
            };
            rgbbuttons.SetBinding(VisualElement.IsVisibleProperty, "UseRgbValues");

            var colormapbutton = new Button
            {
                BindingContext = bindingContext,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = AppConstants.ParameterValueFontSize,
                HeightRequest = 40
            };
            colormapbutton.SetBinding(Button.TextProperty, "BackButtonText");
            // The back button runs CancelCommand, the same command as the cancel button, under
            // different text.
            colormapbutton.SetBinding(Button.CommandProperty, "CancelCommand");
            colormapbutton.SetBinding(VisualElement.IsVisibleProperty, "UseColorMap");

            return new Grid
            {
                Children =
                {
                    rgbbuttons ,
                    colormapbutton
                }
            };
        }

        /// <summary>
        /// The listed popup types get centerWithKeyboard placement, and every other type falls
        /// through to plain center.
        /// </summary>
        public PopupViewPosition GetPopupPosition(PopupViewType popupType)
        {
            switch (popupType)
            {
                case PopupViewType.textInput:
                case PopupViewType.dielectricCalculationFlx80:
                case PopupViewType.LockUnlockNonSil:
                case PopupViewType.IPAddress:
                case PopupViewType.protracLinAdd:
                
                case PopupViewType.linTableEdit:
                case PopupViewType.falseEchoTableEdit:
                case PopupViewType.changeBluetoothPinP3V2:
                case PopupViewType.changeDevicePinP3V2:
                case PopupViewType.changePskCode:
                case PopupViewType.Color:
                    return PopupViewPosition.centerWithKeyboard;
                default:
                    return PopupViewPosition.center;
            }
        }

        private static BoolToOpacityConverter _boolToOpacityConverter = new BoolToOpacityConverter();
    }
}
