/*
 * Builds Xamarin.Forms popup views in code, one layout per PopupViewType value, and binds each
 * control to the view model passed in as the binding context. CreatePopupView is the entry point:
 * it first derives size limits from the parent frame and stores them in instance fields, then
 * dispatches to a builder that reads those fields while sizing its layout. Because the limits live
 * in fields and are overwritten on every call, the builders depend on CreatePopupView having run
 * first. Each builder assembles labels, inputs and a button row into a StackLayout, and the view
 * model supplies texts, values and commands through bindings.
 */
using System;
using ZALVAREN.EddDtmSuite.APP.CustomRenderer;
using JalvaVio.App.View.Core;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Model.Pages
{
    /// <summary>
    /// Factory for creating popup windows from ViewModel infos
    /// </summary>
    public partial class PopupViewFactory
    {
        /// <summary>
        /// No method of the factory uses this flag.
        /// </summary>
        private const bool HIDDEN_CONTENT = false;

        private const bool TRANSPARENT_CONTENT = true;

        /// <summary>
        /// Upper width limit for the current popup, set by CreatePopupView to the parent width
        /// minus a 20 unit margin; the IP address builder scales its width from it.
        /// </summary>
        private double MaximumWidth;

        /// <summary>
        /// Upper height limit, set alongside MaximumWidth from the parent height minus 20 and
        /// clamped together with it.
        /// </summary>
        private double MaximumHeight;

        /// <summary>
        /// Lower width bound that the builders below apply to their outer layouts; it is reset to
        /// 320 on every CreatePopupView call.
        /// </summary>
        private double MinimumWidth;

        /// <summary>
        /// Create a View matching the PopupViewType.
        /// </summary>
        /// <param name="popupType">What popup to create</param>
        /// <param name="bindingContext">the binding context (view model) for the view</param>
        /// <param name="parentWidth">the width of the parent frame</param>
        /// <param name="parentHeight">the height of the parent frame</param>
        public Xamarin.Forms.View CreatePopupView(PopupViewType popupType, object bindingContext, double parentWidth = -1, double parentHeight = -1)
        {
            this.MinimumWidth = 320;
            // With the default arguments of -1 both limits come out as -21, so the clamp below
            // replaces them with 150.
            this.MaximumWidth = parentWidth - 20;
            this.MaximumHeight = parentHeight - 20;

            // Both limits are clamped together even if only one is too small: a 400 by 120 parent
            // gives 380 and 100, and since 100 is below 150 both become 150.
            if (this.MaximumWidth < 150 || this.MaximumHeight < 150)
            {
                this.MaximumWidth = 150;
                this.MaximumHeight = 150;
            }

            // Stays null when the switch has no case for the requested type, and that null is
            // returned to the caller.
            Xamarin.Forms.View view = null;

            // Each popup kind maps to exactly one builder; progress and CancelableProgress share
            // CreateProgressView and differ only in the cancelable flag.
            switch (popupType)
            {
                case PopupViewType.progress:
                    view = this.CreateProgressView(bindingContext);
                    break;

                case PopupViewType.CancelableProgress:
                    view = this.CreateProgressView(bindingContext, cancelable: true);
                    break;

                case PopupViewType.reconnect:
                    view = this.CreateReconnectView(bindingContext);
                    break;

                case PopupViewType.textInput:
                    view = this.CreateInputView(bindingContext);
                    break;

                case PopupViewType.selectionList:
                    view = this.CreateListView(bindingContext);
                    break;

                case PopupViewType.reset:
                    view = this.CreateResetView(bindingContext);
                    break;

                case PopupViewType.dielectricCalculationFlx80:
                    view = this.CreateDielectricCalculationFlx80View(bindingContext);
                    break;

                case PopupViewType.LockUnlockNonSil:
                    view = this.CreateLockUnlockNonSil(bindingContext);
                    break;

                case PopupViewType.DateTime:
                    view = this.CreateDateTimeView(bindingContext);
                    break;

                case PopupViewType.IPAddress:
                    view = this.CreateIPAddressView(bindingContext);
                    break;

                case PopupViewType.protracLinGetCounts:
                    view = this.CreatePtLinGetCountsView(bindingContext);
                    break;

                case PopupViewType.protracLinAdd:
                    view = this.CreatePtLinAddView(bindingContext);
                    break;

                case PopupViewType.dataExport:
                    view = this.CreateExportView(bindingContext);
                    break;

                case PopupViewType.linTableEdit:
                    view = this.CreateLinTableEditView(bindingContext);
                    break;

                case PopupViewType.falseEchoTableEdit:
                    view = this.CreateFalseEchoAddEditView(bindingContext);
                    break;

                case PopupViewType.changeBluetoothPinP3V2:
                    view = CreateChangeBluetoothPinP3V2(bindingContext);
                    break;

                case PopupViewType.changeDevicePinP3V2:
                    view = this.CreateChangeDevicePinP3V2(bindingContext);
                    break;

                case PopupViewType.changePskCode:
                    view = this.CreateChangePskCode(bindingContext);
                    break;

                case PopupViewType.Color:
                    view = this.CreateColorSelectionView(bindingContext);
                    break;

                case PopupViewType.ChoosePicture:
                    view = this.CreatePictureSelectionView(bindingContext);
                    break;

                // Unlisted popup types fall through here, so CreatePopupView returns null for
                // them.
                default:

                    break;
            }

            return view;
        }

        /// <summary>
        /// Creates a Date Time input dialog.
        /// </summary>
        /// <param name="bindingContext">Bindingcontext must be an IDateTimePickerModel</param>
        private Xamarin.Forms.View CreateDateTimeView(object bindingContext)
        {
            // The result is dereferenced below without a null check, so the binding context has to
            // implement IDateTimePickerModel.
            var vm = bindingContext as IDateTimePickerModel;

            var label = new Xamarin.Forms.Label
            {
                TextColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.ParametrizationTextColor,
                FontSize = AppConstants.ParameterNameFontSize,
                BindingContext = vm,
                VerticalOptions = Xamarin.Forms.LayoutOptions.Start,
            };

            // nameof resolves to the plain string "EditViewCaption", so the label shows that
            // property of the view model.
            label.SetBinding(Xamarin.Forms.Label.TextProperty, nameof(vm.EditViewCaption));

            Xamarin.Forms.View valueEntry;
            // Time mode shows only a time picker; every other mode shows a date picker.
            if (vm.EditMode == DateTimeViewMode.Time)
            {
                // Keeps the date part of the current value and replaces only the time of day: a
                // stored value at 08:00 with 14:30 picked becomes the same day at 14:30.
                valueEntry = new TimePickerView(vm.EditDateTime, vm.Is24HourView) { ValueChanged = (dt) => vm.EditDateTime = vm.EditDateTime.Date.Add(dt.TimeOfDay) };
            }
            else
            {
                // The mirror of the time case: the picked date is combined with the time of day
                // already stored, so changing the day never resets the time.
                valueEntry = new DatePickerView(vm.EditDateTime) { ValueChanged = (dt) => vm.EditDateTime = dt.Date.Add(vm.EditDateTime.TimeOfDay) };
            }


            var buttonLine = this.CreateButtonLine(bindingContext, null);

            // The layout sets only a minimum width of 320 and no fixed width, so it can grow with
            // its content.
            return new Xamarin.Forms.StackLayout
            {
                Padding = 10,
                MinimumWidthRequest = this.MinimumWidth,
                BackgroundColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.ParametrizationPageBackgroundColor,
                Opacity = 1,
                Children =
                    {
                        label,
                        valueEntry,
                        buttonLine,
                    },
            };
        }

        /// <summary>
        /// Creates the IP Address editing dialog
        /// </summary>
        /// <param name="bindingContext">bindingcontext must be an AmIPAddressInput</param>
        private Xamarin.Forms.View CreateIPAddressView(object bindingContext)
        {
            // The result is dereferenced when the entries array is assigned, so the binding
            // context has to be an AmIPAddressInput.
            AmIPAddressInput vm = bindingContext as AmIPAddressInput;

            var labelView = new Xamarin.Forms.Label
            {
                TextColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.ParametrizationTextColor,
                FontSize = AppConstants.ParameterNameFontSize,
                BindingContext = bindingContext,
                VerticalOptions = Xamarin.Forms.LayoutOptions.Start,
            };

            // Binding paths are plain strings resolved against the binding context at runtime, so
            // the view model must expose Name and ErrorText properties.
            labelView.SetBinding(Xamarin.Forms.Label.TextProperty, "Name");

            var errorView = new Xamarin.Forms.Label
            {
                BindingContext = bindingContext,
                TextColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.ErrorColor,
                FontSize = AppConstants.ParameterValueFontSize,
                VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
            };

            errorView.SetBinding(Xamarin.Forms.Label.TextProperty, "ErrorText");

            double entryWith = 60;
            // A new array of four entries, one per octet, is created on every call and stored on
            // the view model, replacing any earlier entries.
            vm.entries = new VvoEntry[4];
            for (int i = 0; i < vm.entries.Length; i++)
            {
                // MaxLength 3 allows up to three digits per octet, and the return key reads Next
                // on the first three entries and Done on the last.
                vm.entries[i] = new VvoEntry { BindingContext = bindingContext, TextColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.InputTextColor, WidthRequest = entryWith, HorizontalOptions = Xamarin.Forms.LayoutOptions.Center, HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center, MaxLength = 3, IsNumericInput = true, UseNumberKeyPad = true, ClearButtonVisibility = Xamarin.Forms.ClearButtonVisibility.Never, ReturnType = (i < vm.entries.Length - 1) ? Xamarin.Forms.ReturnType.Next : Xamarin.Forms.ReturnType.Done };

                // On focus, the selection update is queued through
                // ThreadHelper.BeginInvokeOnMainThread instead of running inline; the cursor moves
                // to the start and the whole text is selected, or nothing when Text is null.
                vm.entries[i].Focused += (s, __) => ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    var entry = s as VvoEntry;
                    entry.CursorPosition = 0;
                    entry.SelectionLength = entry.Text == null ? 0 : entry.Text.Length;
                });

                // Entry i binds to property Byte(i+1), so the first entry binds to Byte1 and the
                // last to Byte4.
                vm.entries[i].SetBinding(Xamarin.Forms.Entry.TextProperty, $"Byte{i + 1}");
            }

            // Each entry gets its own handler on the view model, in index order; the handlers are
            // attached after the bindings are set.
            vm.entries[0].TextChanged += vm.Entry1TextHandler;
            vm.entries[1].TextChanged += vm.Entry2TextHandler;
            vm.entries[2].TextChanged += vm.Entry3TextHandler;
            vm.entries[3].TextChanged += vm.Entry4TextHandler;

            // The popup takes 80 percent of the width limit but never less than 320: a 500 wide
            // parent gives 480 and then 384, while the 150 fallback gives 120, which is raised to
            // 320.
            double width = this.MaximumWidth * 0.8;
            if (width < this.MinimumWidth)
            {
                width = this.MinimumWidth;
            }

            // Lays the four entries out in one row, separated by dot labels, in the usual
            // dotted-quad form.
            var ipLayout = new Xamarin.Forms.StackLayout()
            {
                Orientation = Xamarin.Forms.StackOrientation.Horizontal,
                Children =
                {
                    vm.entries[0],
                    new Xamarin.Forms.Label() { Text = ".", TextColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.DisabledForegroundColor, VerticalTextAlignment = Xamarin.Forms.TextAlignment.End},
                    vm.entries[1],
                    new Xamarin.Forms.Label() { Text = ".", TextColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.DisabledForegroundColor, VerticalTextAlignment = Xamarin.Forms.TextAlignment.End},
                    vm.entries[2],
                    new Xamarin.Forms.Label() { Text = ".", TextColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.DisabledForegroundColor, VerticalTextAlignment = Xamarin.Forms.TextAlignment.End},
                    vm.entries[3],
                },
            };

            var buttonLine = this.CreateButtonLine(bindingContext, null);

            // Unlike the other builders, this layout sets a fixed WidthRequest from the width
            // computed above.
            return new Xamarin.Forms.StackLayout
            {
                Padding = 10,
                BackgroundColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.ParametrizationPageBackgroundColor,
                Opacity = 1,
                WidthRequest = width,
                Children =
                    {
                        labelView,
                        ipLayout,
                        errorView,
                        buttonLine,
                    },
            };
        }

        /// <summary>
        /// Creates the Reconnect dialog
        /// </summary>
        private Xamarin.Forms.View CreateReconnectView(object bindingContext)
        {
            var titleLabel = new Xamarin.Forms.Label
            {
                TextColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.ParametrizationTextColor,
                FontSize = AppConstants.ParameterNameFontSize,
                BindingContext = bindingContext,
                HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand,
                VerticalOptions = Xamarin.Forms.LayoutOptions.Center,
            };

            // The title and body texts both come from the view model, so this builder holds no
            // text of its own.
            titleLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "ReconnectInformationTitle");

            var textLabel = new Xamarin.Forms.Label
            {
                TextColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.ParametrizationTextColor,
                FontSize = AppConstants.ParameterValueFontSize,
                BindingContext = bindingContext,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand,
                VerticalOptions = Xamarin.Forms.LayoutOptions.Center,
            };

            textLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "ReconnectInformationText");

            // The cancel button has a fixed height of 40 and is centred under the spinner.
            var cancelButton = new Xamarin.Forms.Button
            {
                BindingContext = bindingContext,
                HorizontalOptions = Xamarin.Forms.LayoutOptions.Center,
                VerticalOptions = Xamarin.Forms.LayoutOptions.Center,
                FontSize = AppConstants.ParameterValueFontSize,
                HeightRequest = 40,
            };

            cancelButton.SetBinding(Xamarin.Forms.Button.TextProperty, "ReconnectCancelText");
            // Tapping the button runs the view model's ReconnectCancelCommand; closing the popup
            // is not handled here.
            cancelButton.SetBinding(Xamarin.Forms.Button.CommandProperty, "ReconnectCancelCommand");

            // The outer layout also carries the binding context, in addition to the same context
            // set on each child control.
            return new Xamarin.Forms.StackLayout
            {
                Padding = 10,
                BindingContext = bindingContext,
                MinimumWidthRequest = this.MinimumWidth,
                BackgroundColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.ParametrizationPageBackgroundColor,
                Opacity = 1,

                Children =
                {
                    titleLabel,
                    new Xamarin.Forms.BoxView { HeightRequest = 1, BackgroundColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.GreyColor, HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill },
                     textLabel,
                     new Xamarin.Forms.ContentView { HeightRequest = 10 },
                     new Xamarin.Forms.ActivityIndicator { IsRunning = true, HeightRequest = 32, HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand, VerticalOptions = Xamarin.Forms.LayoutOptions.Center },
                     cancelButton,
                },
            };
        }
    }
}
