/*
 * Builds a settings panel for echo curves from a view model: the constructor only stores the model
 * and sets the background, and Init must be called afterwards to create the Content. Init first
 * makes one row per entry in the model's Curves, binding each row's label and switch to that curve
 * object. It then makes five option rows bound to the model itself. The device idiom decides the
 * arrangement: tablets get two headed columns side by side, and every other idiom gets one
 * vertical stack with grey separators.
 */
using ZALVAREN.EddDtmSuite.APP.Model;
using Zalvaren.App.View.Core;
using ZalvarenControls = Zalvaren.App.View.Core.ZalvarenControls;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    public class EchoCurveSettingsPanel : ContentView
    {
        /// <summary>
        /// Set once by the constructor; Init reads the label texts and Curves from it, and it is
        /// the binding source for the five option switches.
        /// </summary>
        private EchoCurveSettingsViewModel vm;

        /// <summary>
        /// Sets no Content, so the panel stays empty until Init runs.
        /// </summary>
        public EchoCurveSettingsPanel(EchoCurveSettingsViewModel model)
        {
            this.BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor;

            vm = model;
        }

        /// <summary>
        /// Each call builds new controls and replaces Content, taking Curves as they are at that
        /// moment; curves added afterwards appear only after another call.
        /// </summary>
        public void Init()
        {
            var curveStackLayout = new StackLayout();

            // Each curve's row gets that curve as its BindingContext, so the binding paths below
            // resolve against the curve and not against the panel or the view model.
            foreach (var curve in vm.Curves)
            {
                Switch switchControl = new Switch { HorizontalOptions = LayoutOptions.End };
                switchControl.BindingContext = curve;
                // IsToggled binds two-way by default in Xamarin.Forms, so flipping the switch
                // writes back to the curve's IsVisible.
                switchControl.SetBinding(Switch.IsToggledProperty, nameof(curve.IsVisible));

                Label curveTitleLabel = new ZalvarenControls.TruncLabel { VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center};
                curveTitleLabel.BindingContext = curve;
                // The paths come from nameof, so renaming IsVisible, Label or TextColor on the
                // curve type still keeps the paths correct; a misspelled string path would fail
                // silently at runtime.
                curveTitleLabel.SetBinding(Label.TextProperty, nameof(curve.Label));
                curveTitleLabel.SetBinding(Label.TextColorProperty, nameof(curve.TextColor));

                // The blank middle label expands to take the free width, which pushes the switch
                // to the right edge; every option row below uses the same spacer pattern.
                curveStackLayout.Children.Add(new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { curveTitleLabel, new Label{ Text = " " , HorizontalOptions = LayoutOptions.FillAndExpand}, switchControl }
                });
            }

            // These texts are copied once, not bound, so a later change to the view model's label
            // strings shows only after Init runs again.
            Label lbResolution = new ZalvarenControls.TruncLabel { Text = vm.FullResolutionLabel, VerticalTextAlignment = TextAlignment.Center};
            Label lbExtendedRange = new ZalvarenControls.TruncLabel { Text = vm.ExtendedRangeLabel, VerticalTextAlignment = TextAlignment.Center};
            Label lbFocusRange = new ZalvarenControls.TruncLabel { Text = vm.FocusRangeLabel, VerticalTextAlignment = TextAlignment.Center};
            Label lbLegend = new ZalvarenControls.TruncLabel { Text = vm.LegendLabel, VerticalTextAlignment = TextAlignment.Center};
            Label lbAutoRefresh = new ZalvarenControls.TruncLabel { Text = vm.AutoRefreshLabel, VerticalTextAlignment = TextAlignment.Center};

            Switch chkResolution = new Switch { HorizontalOptions = LayoutOptions.End };
            // The context is set on each switch directly, because the panel's own BindingContext
            // is never assigned here.
            chkResolution.BindingContext = vm;

            Switch chkExtendedRangeVisible = new Switch { HorizontalOptions = LayoutOptions.End };
            chkExtendedRangeVisible.BindingContext = vm;

            Switch chkFocusRangeVisible = new Switch { HorizontalOptions = LayoutOptions.End };
            chkFocusRangeVisible.BindingContext = vm;

            Switch chkLegend = new Switch { HorizontalOptions = LayoutOptions.End };
            chkLegend.BindingContext = vm;

            Switch chkAutomaticEchoRendering = new Switch { HorizontalOptions = LayoutOptions.End };
            chkAutomaticEchoRendering.BindingContext = vm;

            // As with the curve switches, these bindings are two-way by default, so toggling an
            // option updates the matching view model property.
            chkResolution.SetBinding(Switch.IsToggledProperty, nameof(vm.IsFullResolution));
            chkExtendedRangeVisible.SetBinding(Switch.IsToggledProperty, nameof(vm.IsExtendedRangeVisible));
            chkFocusRangeVisible.SetBinding(Switch.IsToggledProperty, nameof(vm.IsFocusRangeVisible));
            chkLegend.SetBinding(Switch.IsToggledProperty, nameof(vm.IsLegendVisible));
            chkAutomaticEchoRendering.SetBinding(Switch.IsToggledProperty, nameof(vm.IsAutomaticEchoCurveRefreshActive));

            // Phone, desktop and every other non-tablet idiom take this vertical layout.
            if (Device.Idiom != TargetIdiom.Tablet)
            {
                // The separators sit above the curve list, between the curves and the options, and
                // at the bottom; the right padding of 10 keeps the switches off the edge. The
                // options appear in the order resolution, focus range, extended range, legend,
                // auto refresh, which is also the tablet order.
                Content = new StackLayout
                {
                    Padding = new Thickness(0, 0, 10, 0),
                    Children =
                    {
                        new BoxView{HeightRequest = 2 , HorizontalOptions = LayoutOptions.Fill, Color = AppConstants.LightGrayBackgroundColor},
                        curveStackLayout,
                        new BoxView{HeightRequest = 2 , HorizontalOptions = LayoutOptions.Fill , Color = AppConstants.LightGrayBackgroundColor},
						new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { lbResolution, new Label{ Text = " ", HorizontalOptions = LayoutOptions.FillAndExpand}, chkResolution }
                        },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { lbFocusRange, new Label{ Text = " ", HorizontalOptions = LayoutOptions.FillAndExpand}, chkFocusRangeVisible }
                        },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { lbExtendedRange, new Label{ Text = " ", HorizontalOptions = LayoutOptions.FillAndExpand}, chkExtendedRangeVisible }
                        },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { lbLegend, new Label{ Text = " ", HorizontalOptions = LayoutOptions.FillAndExpand}, chkLegend}
                        },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { lbAutoRefresh, new Label{ Text = " ", HorizontalOptions = LayoutOptions.FillAndExpand}, chkAutomaticEchoRendering}
                        },
						new BoxView{HeightRequest = 2, HorizontalOptions = LayoutOptions.Fill, Color = AppConstants.LightGrayBackgroundColor}
                    }
                };
            }
            else
            {       
                // Start makes the panel keep its natural height instead of stretching to fill its
                // parent.
                this.VerticalOptions = LayoutOptions.Start;

                // The curve list and the option controls are the same instances as in the other
                // branch; each can be placed only once because a view has a single parent, and
                // only one branch runs per call. A vertical BoxView 2 units wide divides the curve
                // column from the options column.
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = 
                    {
                        new StackLayout
                        {
                            // Both columns use padding of 10 on the left and right, so their
                            // content stays clear of the divider and of the panel's edges.
                            Padding = new Thickness(10, 0, 10, 0),
                            Children =
                            {
                                new Label{ Text = vm.CurveSelectionLabel, TextColor = AppConstants.DisabledForegroundColor},
                                curveStackLayout
                            }
                        },
                        new BoxView {WidthRequest = 2, VerticalOptions = LayoutOptions.Fill, Color = AppConstants.LightGrayBackgroundColor },
                        new StackLayout
                        {
                            Padding = new Thickness(10, 0, 10, 0),
                            Children = 
                            {
                                new Label{ Text = vm.ViewOptionsLabel, TextColor = AppConstants.DisabledForegroundColor},
                                new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal,
                                    Children = { lbResolution, new Label{ Text = " ", HorizontalOptions = LayoutOptions.FillAndExpand}, chkResolution }
                                },
                                new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal,
                                    Children = { lbFocusRange, new Label{ Text = " ", HorizontalOptions = LayoutOptions.FillAndExpand}, chkFocusRangeVisible }
                                },
                                new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal,
                                    Children = { lbExtendedRange, new Label{ Text = " ", HorizontalOptions = LayoutOptions.FillAndExpand}, chkExtendedRangeVisible }
                                },
                                new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal,
                                    Children = { lbLegend, new Label{ Text = " ", HorizontalOptions = LayoutOptions.FillAndExpand}, chkLegend}
                                },
                                new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal,
                                    Children = { lbAutoRefresh, new Label{ Text = " ", HorizontalOptions = LayoutOptions.FillAndExpand}, chkAutomaticEchoRendering}
                                }
                            }
                        }
                    }
                };
            }
            
        }
    }
}
