/*
 * Builds the Xamarin.Forms popup content for four cases: a reset question that can switch to a
 * progress state, a validated text input, a progress display and a data export dialog. Each method
 * takes a view model as binding context and returns a padded StackLayout; the reset and input
 * builders return null when that context fails their check. Most texts and visibility flags are
 * bound by property name, so the view model must expose those names, while some texts are copied
 * once at creation. The input view keeps height state in its TextChanged handler and asks the
 * enclosing view stack to shift the popup as its error label appears, resizes or disappears.
 */
using System;
using Zalvaren.App.View.Core.Converters;
using Zalvaren.App.View.Core.Styles;

using Xamarin.Essentials;
using Xamarin.Forms;

using static ZALVAREN.EddDtmSuite.APP.Model.AppConstants;

namespace ZALVAREN.EddDtmSuite.APP.Model.Pages
{
    public partial class PopupViewFactory
    {
        View CreateResetView(object bindingContext)
        {
            // A null context yields no view at all, so the caller gets null instead of a popup
            // with nothing to bind to.
            if (bindingContext == null)
            {
                return null;
            }

            var question = new Label
            {
                TextColor = ZalvarenColors.ParametrizationTextColor,
                FontSize = ParameterNameFontSize,
                BindingContext = bindingContext,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The question text and the button line below both follow QuestionIsVisible, so the
            // question and its answer buttons show and hide together.
            question.SetBinding(Label.TextProperty, "QuestionText");
            question.SetBinding(Label.IsVisibleProperty, "QuestionIsVisible");

            var progressLabel = new Label
            {
                TextColor = ZalvarenColors.ParametrizationTextColor,
                FontSize = ParameterNameFontSize,
                BindingContext = bindingContext,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            progressLabel.SetBinding(Label.TextProperty, "ProgressInformationTitle");
            // The label and the spinner both follow ProgressIsVisible, so the progress row can be
            // shown in place of the question while the reset runs.
            progressLabel.SetBinding(Label.IsVisibleProperty, "ProgressIsVisible");


            var activityIndicator = new ActivityIndicator{IsRunning = true};
            activityIndicator.HeightRequest = 40;
            activityIndicator.BindingContext = bindingContext;
            activityIndicator.VerticalOptions = LayoutOptions.Center;
            activityIndicator.SetBinding(VisualElement.IsVisibleProperty, "ProgressIsVisible");


            var progress = new StackLayout{Orientation = StackOrientation.Horizontal};
            progress.HorizontalOptions = LayoutOptions.StartAndExpand;
            progress.BindingContext = bindingContext; 
            progress.Children.Add(progressLabel);
            progress.Children.Add(activityIndicator);

            View buttonLine = CreateButtonLine(bindingContext);
            // This binding is set after CreateButtonLine returns, so it applies to whatever view
            // that method builds.
            buttonLine.SetBinding(VisualElement.IsVisibleProperty, "QuestionIsVisible");

            var layout = new StackLayout
            {
                Padding = 10,
                MinimumWidthRequest = MinimumWidth,
                BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                Opacity = 1
            };
            layout.Children.Add(question);
            layout.Children.Add(progress);
            layout.Children.Add(buttonLine);

            return layout;
        }

        View CreateInputView(object bindingContext)
        {
            // Only an AmTextInput is accepted; any other context, null included, returns null, and
            // the typed vm is used below for its command, validity check and fixed texts.
            if (!(bindingContext is AmTextInput vm))
            {
                return null;
            }

            var errorinfo = new Label()
            {
                TextColor = ZalvarenColors.ErrorColor,
                FontSize = ParameterNameFontSize,
                BindingContext = bindingContext,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                MinimumHeightRequest = 100,
            };
            errorinfo.SetBinding(Label.TextProperty, "ErrorInformation");
            errorinfo.SetBinding(Label.IsVisibleProperty, "ErrorIsVisible");


            var entry = new CustomRenderer.VvoEntry
            {
                TextColor = ZalvarenColors.ParametrizationTextColor,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            entry.BindingContext = bindingContext;
            entry.SetBinding(Entry.IsPasswordProperty, "IsPassword");
            entry.SetBinding(CustomRenderer.VvoEntry.IsNumericInputProperty, "IsNumericInput");
            // Entry.Text binds two-way by default, so typing writes into Value and changes to
            // Value show in the entry.
            entry.SetBinding(Entry.TextProperty, "Value");


            var _unit = new Label {Text = vm.Unit, FontSize = ParameterValueFontSize};
            _unit.VerticalOptions = LayoutOptions.Center;
            _unit.TextColor = ZalvarenColors.DisabledForegroundColor;


            // Finishing the input, for example with the return key, runs OkCommand with a null
            // parameter just as the OK button would.
            entry.Completed += (_, __) =>
            {
                vm.OkCommand.Execute(null);
            };

            // These two locals are captured by the TextChanged handler, so each input view keeps
            // its own record of how far the popup has been shifted for the error label.
            var additionalHeight = 0.0;
            var refreshPopupHeight = false;

            entry.TextChanged += (_, __) =>
            {
                // Validation runs on every change, and the ErrorIsVisible it leaves behind decides
                // which branch runs below.
                vm.CheckValidity();

                if (vm.ErrorIsVisible)
                {
                    // The error label is measured against a 300 wide, 100 high constraint,
                    // matching the 300 wide spacer further down.
                    var newHeight = errorinfo.Measure(300, 100.0).Request.Height;

                    var relativeHeight = 0.0;

                    // A change of one unit or less is ignored, and the flag is reset only when the
                    // height really changes, so the popup moves once per real size change.
                    // Example: first error 40 high shifts by 40; a 40.5 high error later shifts
                    // nothing; a 60 high error shifts by 20.
                    if (System.Math.Abs(newHeight - additionalHeight) > 1)
                    {
                        relativeHeight = newHeight - additionalHeight;
                        additionalHeight = newHeight;
                        refreshPopupHeight = false;
                    }

                    
                    if (!refreshPopupHeight)
                    {
                        // FindViewStack may find nothing, in which case the shift is skipped but
                        // the flag is still set.
                        entry.FindViewStack()?.SetPopupPosition(relativeHeight);
                        refreshPopupHeight = true;
                    }
                }
                else
                {
                    if (refreshPopupHeight)
                    {
                        // When the error goes away, the whole accumulated height is taken back in
                        // one step; after the 40 then 20 example this is -60, and the state
                        // returns to zero.
                        entry.FindViewStack()?.SetPopupPosition(-additionalHeight);
                        additionalHeight = 0;
                        refreshPopupHeight = false;
                    }
                }
            };


            // Name, unit, range and tooltip texts are read from vm once here, so later changes to
            // those properties are not shown.
            var _quest = new Label() { Text = vm.Name, FontSize = ParameterNameFontSize };
            _quest.TextColor = ZalvarenColors.DisabledForegroundColor;
            _quest.HorizontalOptions = LayoutOptions.StartAndExpand;
            _quest.VerticalOptions = LayoutOptions.Center;


            var _range = new Label(){Text = vm.Range, FontSize = ParameterValueFontSize};
            _range.TextColor = ZalvarenColors.DisabledForegroundColor;

            var _tooltip = new Label() { Text = vm.Tooltip, FontSize = ParameterValueFontSize };
            _tooltip.TextColor = ZalvarenColors.DisabledForegroundColor;
            // This label has no context of its own; it takes the layout's binding context once it
            // is added as a child.
            _tooltip.SetBinding(Label.IsVisibleProperty, "ToolTipIsVisible");

            var layout = new StackLayout()
            {
                Padding = new Thickness(10, 0, 10, 10),
                MinimumWidthRequest = MinimumWidth,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BindingContext = bindingContext,
                BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                Opacity = 1,
            };
            layout.Children.Add(_quest);
           
            // Transparent 300 by 1 spacer that takes width without being seen.
            layout.Children.Add(new BoxView
            {
                WidthRequest = 300,
                HeightRequest = 1,
                Color =ZalvarenColors.TransparentColor,
            });
            
            layout.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    entry,
                    _unit
                }
            });

            layout.Children.Add(errorinfo);

            layout.Children.Add(_range);
            layout.Children.Add(_tooltip);
            // The button line is handed a binding on ErrorIsVisible passed through
            // InverseBooleanConverter.
            layout.Children.Add(CreateButtonLine(vm, new Binding("ErrorIsVisible", converter:new InverseBooleanConverter())));

            // The whole input layout follows EditIsVisible.
            layout.SetBinding(VisualElement.IsVisibleProperty, "EditIsVisible");

            return layout;
        }

        View CreateProgressView(object bindingContext, bool cancelable = false)
        {
            var titleLabel = new Label
            {
                TextColor = ZalvarenColors.ParametrizationTextColor,
                FontSize = ParameterNameFontSize,
                BindingContext = bindingContext,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            titleLabel.SetBinding(Label.TextProperty, "ProgressInformationTitle");


            var progressBar = new ProgressBar
            {
                BindingContext = bindingContext,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            // ProgressBar.Progress works on a 0 to 1 scale, so ProgressInformationProgressValue
            // must be a fraction, while ProgressInformationProgress below supplies the text.
            progressBar.SetBinding(ProgressBar.ProgressProperty, "ProgressInformationProgressValue");

            var progressLabel = new Label
            {
                TextColor = ZalvarenColors.ParametrizationTextColor,
                FontSize = ParameterNameFontSize,
                BindingContext = bindingContext,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            progressLabel.SetBinding(Label.TextProperty, "ProgressInformationProgress");



            // The cancel button is always built and bound but added only when cancelable is true,
            // so a plain progress popup offers no way to cancel.
            var cancelButton = new Button()
            {
                BindingContext = bindingContext,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = ParameterValueFontSize,
                HeightRequest = 40
            };
            cancelButton.SetBinding(Button.TextProperty, "CancelText");
            cancelButton.SetBinding(Button.CommandProperty, "CancelCommand");

            var layout = new StackLayout
            {
                Padding = 10,
                MinimumWidthRequest = MinimumWidth,
                BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                Opacity = 1
            };
            layout.Children.Add(titleLabel);
            
            layout.Children.Add(progressBar);
            layout.Children.Add(progressLabel);
            layout.Children.Add(new ContentView {HeightRequest = 20});
            // This spinner has no binding and runs for as long as the view exists.
            layout.Children.Add(new ActivityIndicator { IsRunning = true, HeightRequest = 40, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.Center});
            if (cancelable == true)
            {
                layout.Children.Add(cancelButton);
            }
            return layout;
        }

        View CreateExportView(object bindingContext)
        {
            // The context is cast with as; title, message and cancel label are read from it once,
            // while the switch, progress bar and cancel command stay bound.
            var vm = bindingContext as DataExportController;
            var header = new Label {Text = vm.Title };
            header.TextColor = ZalvarenColors.ParametrizationTextColor;
            header.FontSize = ParameterNameFontSize;
            header.BindingContext = bindingContext;
            header.HorizontalOptions = LayoutOptions.CenterAndExpand;
            header.VerticalOptions = LayoutOptions.Center;


            var message = new Label {Text = vm.MessageText };
            message.TextColor = DisabledForegroundColor;
            message.FontSize = ParameterValueFontSize;


            var toggle = new Switch();
            toggle.BindingContext = vm;
            // Switch.IsToggled binds two-way by default, so flipping the switch writes ServiceData
            // back into the controller.
            toggle.SetBinding(Switch.IsToggledProperty, "ServiceData");

            var progressBar = new ProgressBar
            {
                BindingContext = bindingContext,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            progressBar.SetBinding(ProgressBar.ProgressProperty, "ProgressInformationProgressValue");

            var cancelButton = new Button()
            {
                Text = vm.CancelLabel,
                BindingContext = bindingContext,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                FontSize = ParameterValueFontSize,
                HeightRequest = 40

            };
            cancelButton.SetBinding(Button.CommandProperty, "CancelCommand");

            var layout = new StackLayout
            {
                Padding = 10,
                MinimumWidthRequest = MinimumWidth,
                BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                Opacity = 1
            };
            layout.Children.Add(header);
            layout.Children.Add(message);
            layout.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Label {Text = "Inklusive zusätzlicher Informationen",  HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Center},
                    toggle
                }
            });
            layout.Children.Add(progressBar);
            layout.Children.Add(new ContentView {HeightRequest = 20});
            layout.Children.Add(cancelButton);
            return layout;
        }
    }
}
