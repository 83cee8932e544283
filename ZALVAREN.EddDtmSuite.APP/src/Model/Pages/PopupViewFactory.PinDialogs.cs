/*
 * Builds three PIN-entry popup views, each from a model passed in as bindingContext. Every view
 * stacks a title, a numeric VvoEntry, an error row, an info label and the row from
 * CreateButtonLine, and binds them to the model by property name. Pressing return on the keyboard
 * runs the model's OkCommand, and every text change calls the model's TextChanged. The lock/unlock
 * view also adds a progress line and an emergency-code button, and moves the popup through
 * SetPopupPosition as the error text grows or hides. The device-PIN view puts an activation switch
 * on top that dims and disables the input rather than hiding it.
 */
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP.CustomRenderer;
using Zalvaren.App.View.Core.Styles;
using System;
using Xamarin.Essentials;
using Zalvaren.App.Core;
using JalvaVio.App.Core;

namespace ZALVAREN.EddDtmSuite.APP.Model.Pages
{
    public partial class PopupViewFactory
    {
        /// <summary>
        /// Builds the lock/unlock PIN popup. bindingContext must be an AmLockUnlockNonSilP3,
        /// because several controls read the model's members directly instead of binding to them.
        /// While EntryIsVisible is false, the entry, info text and button row are hidden, and the
        /// progress line and emergency button follow their own flags.
        /// </summary>
        View CreateLockUnlockNonSil(object bindingContext)
        {
            // If bindingContext is of another type, the cast gives null, and reading
            // model.IsPasswordInput further down throws before any view is returned.
            var model = bindingContext as AmLockUnlockNonSilP3;

            Label parameterLabel = new Label
            {
                TextColor = ZalvarenColors.ParametrizationTextColor,
                FontSize = AppConstants.ParameterNameFontSize,
                BindingContext = bindingContext,
                VerticalOptions = LayoutOptions.Start,
            };

            parameterLabel.SetBinding(Label.TextProperty, "Title");

            Label infoText = new Label
            {
                TextColor = ZalvarenColors.DisabledForegroundColor,
                FontSize = AppConstants.ParameterValueFontSize,
                BindingContext = bindingContext,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            // Info text is shown only while the PIN entry is shown, so it disappears together with
            // the input during a progress phase.
            infoText.SetBinding(Label.TextProperty, "InfoText");
            infoText.SetBinding(Label.IsVisibleProperty, "EntryIsVisible");

            Label errorText = new Label
            {
                TextColor = ZalvarenColors.ErrorColor,
                FontSize = AppConstants.ParameterValueFontSize,
                BindingContext = bindingContext,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            errorText.SetBinding(Label.TextProperty, "ErrorText");
            errorText.SetBinding(Label.IsVisibleProperty, "ErrorIsVisible");

            // Holds the error height already passed to SetPopupPosition, so the next shift can
            // send only the difference and hiding can undo the whole amount.
            double additionalHeight = 0.0;
            // True once the current error height has been applied to the popup position. This
            // stops repeated Height notifications from shifting the popup again.
            bool refreshPopupHeight = false;
            // Reacts only to Height changes of the error label and reads model.ErrorIsVisible at
            // that moment. Growing error text pushes the popup by the added height, and hiding the
            // error pulls it back by the total applied.
            errorText.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName == "Height")
                {
                    if (model.ErrorIsVisible)
                    {
                        // Measures the label against a 300 by 100 constraint instead of using its
                        // laid-out height, so the shift depends on the text's requested size.
                        var newAdditionalHeight = errorText.Measure(300, 100).Request.Height;
                        double additionalheightForViewStack = 0.0;
                        // Changes of 1 unit or less are ignored. If the error measures 40 after 0,
                        // the delta is 40 and the popup moves by 40. A later 41 gives no new
                        // shift. Growth to 60 moves it by a further 20.
                        if (Math.Abs(newAdditionalHeight - additionalHeight) > 1)
                        {
                            additionalheightForViewStack = newAdditionalHeight - additionalHeight;
                            additionalHeight = newAdditionalHeight;
                            refreshPopupHeight = false;
                        }

                        // Runs after any real height change. It also runs on the first visible
                        // notification even when the delta stayed 0, in which case
                        // SetPopupPosition is called with 0.
                        if (refreshPopupHeight == false)
                        {
                            errorText.FindViewStack()?.SetPopupPosition(additionalheightForViewStack);
                            refreshPopupHeight = true;
                        }
                    }
                    else
                    {
                        // Only undoes a shift that was actually applied. With 60 recorded, the
                        // popup moves by -60 and the state returns to zero.
                        if (refreshPopupHeight == true)
                        {
                            errorText.FindViewStack()?.SetPopupPosition(-additionalHeight);
                            additionalHeight = 0;
                            refreshPopupHeight = false;
                        }
                    }
                }
            };

            // IsPassword is read from the model once, when the entry is created, so later changes
            // to IsPasswordInput do not affect this entry.
            VvoEntry pinEntry = new VvoEntry
            {
                BindingContext = bindingContext,
                IsPassword = model.IsPasswordInput, UseNumberKeyPad = true,
                TextColor = ZalvarenColors.ParametrizationTextColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsNumericInput = true,
            };

            pinEntry.SetBinding(Entry.TextProperty, "Pin");
            // Label.IsVisibleProperty is the inherited VisualElement property, so binding it on an
            // entry or a layout works like IsVisible on any view.
            pinEntry.SetBinding(Label.IsVisibleProperty, "EntryIsVisible");

            // The keyboard's done or return key acts like the OK button by running the same
            // OkCommand with no parameter.
            pinEntry.Completed += (_, __) =>
            {
                model.OkCommand.Execute(null);
            };

            // TextChanged fires for every change of Text, including values pushed from the model
            // through the Pin binding, so the model is notified in both directions.
            pinEntry.TextChanged += (_, __) =>
            {
                model.TextChanged();
            };

            Label progressInformationLabel = new Label
            {
                TextColor = ZalvarenColors.ParametrizationTextColor,
                FontSize = AppConstants.ParameterValueFontSize,
                BindingContext = bindingContext,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            progressInformationLabel.SetBinding(Label.TextProperty, "ProgressInformationTitle");

            // The spinner always runs, and its visibility alone decides whether it is seen.
            ActivityIndicator progressSpinner = new ActivityIndicator
            {
                IsRunning = true,
                HeightRequest = 40,
                BindingContext = bindingContext,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            progressSpinner.SetBinding(Label.IsVisibleProperty, "ProgressIsVisible");

            StackLayout progressIndicatorLine = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                BindingContext = bindingContext,

                Children =
                {
                    progressInformationLabel,
                    progressSpinner,
                },
            };

            // The whole line, label included, is hidden together with the spinner when
            // ProgressIsVisible turns false.
            progressIndicatorLine.SetBinding(Label.IsVisibleProperty, "ProgressIsVisible");

            // Only the button's visibility is bound. Text and Command are copied from the model
            // once, so changing them later on the model does not update the button.
            var emergencyCodeButton = new Button
            {
                BindingContext = model,
                HeightRequest = 40,
            };

            emergencyCodeButton.SetBinding(Button.IsVisibleProperty, nameof(AmLockUnlockNonSilP3.IsEmergencyCodeAvailable));
            emergencyCodeButton.Text = model.EmergencyCodeButtonText;
            emergencyCodeButton.Command = model.EmergencyButtonCommand;

            // The button row is hidden while the entry is hidden, so OK and the other buttons from
            // CreateButtonLine cannot be used during progress.
            View buttonLine = CreateButtonLine(bindingContext, null);
            buttonLine.SetBinding(Label.IsVisibleProperty, "EntryIsVisible");

            // The 24-high, 1-wide BoxView beside the error label gives the error row a minimum
            // height, so the row keeps its space even while errorText is hidden.
            return new StackLayout
            {
                Padding = 10,
                MinimumWidthRequest = MinimumWidth,
                BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                Opacity = 1,
                Children =
                {
                    parameterLabel,
                    pinEntry,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            errorText,
                            new BoxView()
                            {
                                HeightRequest = 24,
                                WidthRequest = 1,
                            }
                        }
                    },
                    progressIndicatorLine,
                    infoText,
                    emergencyCodeButton,
                    buttonLine
                }
            };
        }


        /// <summary>
        /// Builds the Bluetooth-PIN popup for any IPinInput model. It is the plain form of the
        /// lock/unlock layout, with no progress line, no emergency button and no error-height
        /// tracking, so the popup position stays fixed when an error appears.
        /// </summary>
        View CreateChangeBluetoothPinP3V2(object bindingContext)
        {
            // The entry setup reads model.IsPasswordInput, so a bindingContext that does not
            // implement IPinInput makes this method throw.
            var model = bindingContext as IPinInput;

            Label parameterLabel = new Label
            {
                TextColor = ZalvarenColors.ParametrizationTextColor,
                FontSize = AppConstants.ParameterNameFontSize,
                BindingContext = bindingContext,
                VerticalOptions = LayoutOptions.Start,
            };

            parameterLabel.SetBinding(Label.TextProperty, "Title");

            Label infoText = new Label
            {
                TextColor = ZalvarenColors.DisabledForegroundColor,
                FontSize = AppConstants.ParameterValueFontSize,
                BindingContext = bindingContext,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            infoText.SetBinding(Label.TextProperty, "InfoText");
            infoText.SetBinding(Label.IsVisibleProperty, "EntryIsVisible");

            Label errorText = new Label
            {
                TextColor = ZalvarenColors.ErrorColor,
                FontSize = AppConstants.ParameterValueFontSize,
                BindingContext = bindingContext,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            errorText.SetBinding(Label.TextProperty, "ErrorText");
            errorText.SetBinding(Label.IsVisibleProperty, "ErrorIsVisible");

            VvoEntry pinEntry = new VvoEntry
            {
                IsPassword = model.IsPasswordInput, UseNumberKeyPad = true,
                TextColor = ZalvarenColors.ParametrizationTextColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsNumericInput = true,
                BindingContext = bindingContext,
            };

            // Binds to the model's Pin property by name. A name the model lacks just leaves the
            // entry unbound and raises no error.
            pinEntry.SetBinding(Entry.TextProperty, "Pin");
            pinEntry.SetBinding(Label.IsVisibleProperty, "EntryIsVisible");

            pinEntry.Completed += (_, __) =>
            {
                model.OkCommand.Execute(null);
            };

            pinEntry.TextChanged += (_, __) =>
            {
                model.TextChanged();
            };

            // As in the lock/unlock popup, the buttons are hidden together with the entry.
            View buttonLine = CreateButtonLine(bindingContext, null);
            buttonLine.SetBinding(Label.IsVisibleProperty, "EntryIsVisible");

            return new StackLayout
            {
                Padding = 10,
                MinimumWidthRequest = MinimumWidth,
                BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                Opacity = 1,
                Children =
                {
                    parameterLabel,
                    pinEntry,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            errorText,
                            new BoxView()
                            {
                                HeightRequest = 24,
                                WidthRequest = 1,
                            }
                        }
                    },

                    infoText,
                    buttonLine
                }
            };
        }


        /// <summary>
        /// Builds the device-PIN popup. bindingContext must be an AmChangeDevicePinP3V2. An
        /// optional activation switch sits above the title, and EntryIsVisible here controls the
        /// opacity and enabled state of the title, info text and entry instead of hiding them.
        /// </summary>
        View CreateChangeDevicePinP3V2(object bindingContext)
        {
            var model = bindingContext as AmChangeDevicePinP3V2;

            Label activationLabel = new Label
            {
                TextColor = ZalvarenColors.ParametrizationTextColor,
                FontSize = AppConstants.ParameterNameFontSize,
                BindingContext = bindingContext,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            activationLabel.SetBinding(Label.TextProperty, "ActivationLabelText");
            activationLabel.SetBinding(Label.IsVisibleProperty, "ActivationSwitchIsVisible");

            // IsToggled is bound to ActivationSwitch. The Toggled handler further down also moves
            // keyboard focus to or away from the entry.
            Switch activationSwitch = new Switch
            {
                BindingContext = bindingContext,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            activationSwitch.SetBinding(Switch.IsToggledProperty, "ActivationSwitch");
            // Uses the same ActivationSwitchIsVisible property as the label through nameof, so the
            // switch and its caption appear and disappear together.
            activationSwitch.SetBinding(Label.IsVisibleProperty, nameof(AmChangeDevicePinP3V2.ActivationSwitchIsVisible));

            Label parameterLabel = new Label
            {
                TextColor = ZalvarenColors.ParametrizationTextColor,
                FontSize = AppConstants.ParameterNameFontSize,
                BindingContext = bindingContext,
                VerticalOptions = LayoutOptions.Start,
            };

            parameterLabel.SetBinding(Label.TextProperty, "Title");
            // The opacity comes from EntryIsVisible through _boolToOpacityConverter with the
            // parameter true. The same binding is used for the info text and the entry, so all
            // three fade together.
            parameterLabel.SetBinding(Label.OpacityProperty, new Binding("EntryIsVisible", BindingMode.OneWay, _boolToOpacityConverter, true));

            Label infoText = new Label
            {
                TextColor = ZalvarenColors.DisabledForegroundColor,
                FontSize = AppConstants.ParameterValueFontSize,
                BindingContext = bindingContext,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            infoText.SetBinding(Label.TextProperty, "InfoText");
            infoText.SetBinding(Label.OpacityProperty, new Binding("EntryIsVisible", BindingMode.OneWay, _boolToOpacityConverter, true));

            Label errorText = new Label
            {
                TextColor = ZalvarenColors.ErrorColor,
                FontSize = AppConstants.ParameterValueFontSize,
                BindingContext = bindingContext,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            errorText.SetBinding(Label.TextProperty, "ErrorText");
            errorText.SetBinding(Label.IsVisibleProperty, "ErrorIsVisible");

            VvoEntry entry = new VvoEntry
            {
                IsPassword = model.IsPasswordInput, UseNumberKeyPad = true,
                TextColor = ZalvarenColors.ParametrizationTextColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsNumericInput = true,
                BindingContext = bindingContext,
            };

            entry.SetBinding(Entry.TextProperty, "Pin");
            // While EntryIsVisible is false, the entry stays on screen but cannot be edited, which
            // keeps the layout height constant.
            entry.SetBinding(Label.IsEnabledProperty, "EntryIsVisible");
            entry.SetBinding(Label.OpacityProperty, new Binding("EntryIsVisible", BindingMode.OneWay, _boolToOpacityConverter, true));

            entry.Completed += (_, __) =>
            {
                model.OkCommand.Execute(null);
            };

            entry.TextChanged += (_, __) =>
            {
                model.TextChanged();
            };

            // Turning the switch on focuses the entry so the number pad opens right away. Turning
            // it off drops the focus and closes the keyboard.
            activationSwitch.Toggled += (_, e) =>
            {
                if (e.Value)
                {
                    entry.Focus();
                }
                else
                {
                    entry.Unfocus();
                }
            };

            // Unlike the other two popups, the button row has no visibility binding, so it stays
            // visible and usable while the entry is disabled.
            View buttonLine = CreateButtonLine(bindingContext, null);

            return new StackLayout
            {
                Padding = 10,
                MinimumWidthRequest = MinimumWidth,
                BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                Opacity = 1,
                Children =
                {

                    new StackLayout // Erste Zeile
                    {
                        // The label is placed at the start and the switch at the end of the first
                        // row, 8 units apart at minimum.
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 8,
                        Children =
                        {
                            activationLabel,
                            activationSwitch,
                        }
                    },

                    parameterLabel,
                    entry,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            errorText,
                            new BoxView()
                            {
                                HeightRequest = 24,
                                WidthRequest = 1,
                            }
                        }
                    },

                    infoText,
                    buttonLine
                }
            };
        }
    }
}
