/*
 * Builds a settings panel with five rows, each pairing a caption with an on/off switch. Each
 * switch is bound to one flag of the view model passed to the constructor. The constructor only
 * stores that view model and sets the background, and nothing is shown until Init is called. Init
 * reads the captions from the view model once and wires the bindings. It then lays the rows out in
 * one of two ways: a framed vertical list on phones, or a side-barred group with a header on every
 * other idiom.
 */
using ZALVAREN.EddDtmSuite.APP.Model;
using Zalvaren.App.View.Core.Styles;
using Zalvaren.App.View.Core.ZalvarenControls;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Content stays empty until Init runs, so a caller that shows the panel without calling Init
    /// gets a blank area.
    /// </summary>
    class ImpedanceCurveSettingsPanel : ContentView
    {
        /// <summary>
        /// Read once in Init for the caption texts and handed to every switch as its
        /// BindingContext; Init dereferences it, so a null passed to the constructor fails there
        /// rather than here.
        /// </summary>
        ImpedanceCurveSettingsViewModel vm;

        public ImpedanceCurveSettingsPanel(ImpedanceCurveSettingsViewModel vmSettings)
        {
            BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor;
            vm = vmSettings;
        }

        /// <summary>
        /// Caption texts are copied from vm at this moment rather than bound, so later changes to
        /// the label properties do not reach the screen. Calling Init again replaces Content with
        /// freshly built controls.
        /// </summary>
        internal void Init()
        {
            TruncLabel tlFullResolution = new TruncLabel() { Text = vm.FullResolutionLabel, VerticalTextAlignment = TextAlignment.Center };
            TruncLabel tlLegend = new TruncLabel() { Text = vm.LegendLabel, VerticalTextAlignment = TextAlignment.Center };
            TruncLabel tlAutoRefresh = new TruncLabel() { Text = vm.AutoRefreshLabel, VerticalTextAlignment = TextAlignment.Center };
            TruncLabel tlSwitch1Adjustment = new TruncLabel() { Text = vm.Switch1AdjustmentLabel, VerticalTextAlignment = TextAlignment.Center };
            TruncLabel tlSwitch2Adjustment = new TruncLabel() { Text = vm.Switch2AdjustmentLabel, VerticalTextAlignment = TextAlignment.Center };
            // Each switch gets vm as its own BindingContext because the panel never sets one;
            // without it the binding paths below would have no source.
            Switch swFullResolution = new Switch() {  HorizontalOptions = LayoutOptions.End, BindingContext=vm };
            Switch swLegend = new Switch() {  HorizontalOptions = LayoutOptions.End, BindingContext=vm };
            Switch swAutoRefresh = new Switch() { HorizontalOptions = LayoutOptions.End, BindingContext = vm };
            Switch swSwitch1Adjustment = new Switch() { HorizontalOptions = LayoutOptions.End, BindingContext = vm };
            Switch swSwitch2Adjustment = new Switch() { HorizontalOptions = LayoutOptions.End, BindingContext = vm };
            // Paths are plain strings resolved against vm at runtime, so renaming a property
            // without updating its string leaves that switch unbound with no compile error.
            // IsToggled binds two-way by default, so a user toggle writes into vm. Of the five
            // properties, only the two switch-adjustment setters call OnPropertyChanged, so only
            // those switches follow changes made in code. For example, turning Switch1 on flips
            // the Switch2 switch off on screen.
            swFullResolution.SetBinding(Switch.IsToggledProperty, "IsFullResolution");
            swLegend.SetBinding(Switch.IsToggledProperty, "IsLegendVisible");
            swAutoRefresh.SetBinding(Switch.IsToggledProperty, "IsAutomaticImpedanceCurveRefreshActive");
            swSwitch1Adjustment.SetBinding(Switch.IsToggledProperty, "IsSwitch1AdjustmentVisible");
            swSwitch2Adjustment.SetBinding(Switch.IsToggledProperty, "IsSwitch2AdjustmentVisible");
            // The phone layout is a vertical list between 2-unit gray rules above and below,
            // padded 10 on the right. Other idioms get a 2-wide gray bar on the left and a dimmed
            // header naming the group.
            if (Device.Idiom==TargetIdiom.Phone)
            {
                StackLayout sl = new StackLayout() { Padding=new Thickness(0,0,10,0)};
                sl.Children.Add(new BoxView() { HeightRequest = 2, HorizontalOptions = LayoutOptions.Fill, Color = AppConstants.LightGrayBackgroundColor });
                // The blank FillAndExpand label takes up the spare width, pushing the switch to
                // the right end of the row.
                sl.Children.Add(new StackLayout() { Orientation = StackOrientation.Horizontal, Children = { tlFullResolution, new Label() { Text = " ", HorizontalOptions = LayoutOptions.FillAndExpand }, swFullResolution } });
                sl.Children.Add(new StackLayout() { Orientation = StackOrientation.Horizontal, Children = { tlLegend, new Label() { Text = " ", HorizontalOptions = LayoutOptions.FillAndExpand }, swLegend } });
                sl.Children.Add(new StackLayout() { Orientation = StackOrientation.Horizontal, Children = { tlAutoRefresh, new Label() { Text = " ", HorizontalOptions = LayoutOptions.FillAndExpand }, swAutoRefresh } });
                sl.Children.Add(new StackLayout() { Orientation = StackOrientation.Horizontal, Children = { tlSwitch1Adjustment, new Label() { Text = " ", HorizontalOptions = LayoutOptions.FillAndExpand }, swSwitch1Adjustment } });
                sl.Children.Add(new StackLayout() { Orientation = StackOrientation.Horizontal, Children = { tlSwitch2Adjustment, new Label() { Text = " ", HorizontalOptions = LayoutOptions.FillAndExpand }, swSwitch2Adjustment } });
                sl.Children.Add(new BoxView() { HeightRequest = 2, HorizontalOptions = LayoutOptions.Fill, Color = AppConstants.LightGrayBackgroundColor });
                this.Content = sl;
            }
            else
            {
                // Start makes the panel take only its content height instead of stretching
                // vertically inside its parent.
                this.VerticalOptions = LayoutOptions.Start;
                // The same label and switch instances are used here as in the phone branch; only
                // one branch runs, so no control ends up with two parents.
                this.Content =new StackLayout() { Orientation = StackOrientation.Horizontal, Children =
                { 
                    new BoxView() { WidthRequest = 2, VerticalOptions = LayoutOptions.Fill, Color = AppConstants.LightGrayBackgroundColor }  ,
                    new StackLayout()
                    {
                    Padding=new Thickness(10,0,10,10),
                    Children =
                    {
                        new Label(){Text=vm.ViewOptionsLabel, TextColor=AppConstants.DisabledForegroundColor},
                        new StackLayout() { Orientation = StackOrientation.Horizontal, Children = { tlFullResolution, new Label() { Text = " ", HorizontalOptions = LayoutOptions.FillAndExpand }, swFullResolution } },
                        new StackLayout() { Orientation = StackOrientation.Horizontal, Children = { tlLegend, new Label() { Text = " ", HorizontalOptions = LayoutOptions.FillAndExpand }, swLegend } },
                        new StackLayout() { Orientation = StackOrientation.Horizontal, Children = { tlAutoRefresh, new Label() { Text = " ", HorizontalOptions = LayoutOptions.FillAndExpand }, swAutoRefresh } },
                        new StackLayout() { Orientation = StackOrientation.Horizontal, Children = { tlSwitch1Adjustment, new Label() { Text = " ", HorizontalOptions = LayoutOptions.FillAndExpand }, swSwitch1Adjustment } },
                        new StackLayout() { Orientation = StackOrientation.Horizontal, Children = { tlSwitch2Adjustment, new Label() { Text = " ", HorizontalOptions = LayoutOptions.FillAndExpand }, swSwitch2Adjustment } },
                    }
                    }
                } };
            }
        }
    }
}
