/*
 * Builds a chart view with a curve drawing area that fills a two-by-two grid, plus X and Y axis
 * views placed in its bottom and left strips. All three share one view model, created from the
 * diagnosis object. The constructor lays out the grid, sets the Y range from the diagnosis base
 * data with unit "%", then calls UnZoom. Init must then be called with a settings model: it
 * initializes the curves, copies the legend and switch visibility flags, and subscribes so later
 * settings changes reach the view model.
 */
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    class ImpedanceCurveControlView : ContentView
    {
        private ZALVAREN.APP.ServiceInterface.IDiagnosis dm;
        private ImpedanceCurveControlDraw curveView;

        private ZoomableCurveControlBase axieX;
        private ZoomableCurveControlBase axieY;
        /// <summary>
        /// One instance is passed to the drawing and both axes, so range, zoom and visibility
        /// values set here apply to all three.
        /// </summary>
        public ImpedanceCurveControlViewModel vm { get; private set; }

        public ImpedanceCurveControlView(ZALVAREN.APP.ServiceInterface.IDiagnosis dm)
        {
            this.dm = dm;
            BackgroundColor = Color.FromRgb(255, 255, 255);
            vm = new ImpedanceCurveControlViewModel(dm);

            curveView = new ImpedanceCurveControlDraw(vm)
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            axieX = new ZoomableCurveControlEmptyAxieX(vm)
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            axieY = new ZoomableCurveControlEmptyAxieY(vm)
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            Grid grid = new Grid()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0
            };

            // Column 0 is 60 units wide for the Y axis, and row 1 is 60 * 0.75 = 45 units high for
            // the X axis; the other column and row take the remaining space.
            int axieWitdh = 60;

            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(axieWitdh, GridUnitType.Absolute) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(axieWitdh * 0.75, GridUnitType.Absolute) });

            // The curve spans both rows and columns, so it covers the whole grid, and it is added
            // before the axes so they sit above it.
            grid.Children.Add(curveView, 0, 0);
            Grid.SetColumnSpan(curveView, 2);
            Grid.SetRowSpan(curveView, 2);
            // The X axis goes in the bottom row right of the Y column, and the Y axis goes in the
            // left column above the X row.
            grid.Children.Add(axieX, 1, 1);
            grid.Children.Add(axieY, 0, 0);

            StackLayout s = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,

                Children = 
                {
                    new ContentView { Content = grid, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand },
                }
            };

            Content = s;

            // The Y range and unit are set before UnZoom is called.
            var dmBaseData = this.dm.GetEchoDiagramBaseData();

            vm.MaxY = dmBaseData.YRangeMax;
            vm.MinY = dmBaseData.YRangeMin;
            vm.YUnit = "%";

            vm.UnZoom();
        }

        internal void Init(ImpedanceCurveSettingsViewModel vmSettings)
        {
            // Current settings are copied once here, and the handlers below copy them again on
            // each change event.
            vm.InitializeCurves();

            vm.LegendeVisible = vmSettings.IsLegendVisible;
            vm.Switch1AdjustmentVisible = vmSettings.IsSwitch1AdjustmentVisible;
            vm.Switch2AdjustmentVisible = vmSettings.IsSwitch2AdjustmentVisible;

            vmSettings.OnLegendVisibleChanged += () => { if (vm != null) vm.LegendeVisible = vmSettings.IsLegendVisible; };
            vmSettings.OnSwitchAdjustmentVisibleChanged += () => { if (vm != null)
                {
                    vm.Switch1AdjustmentVisible = vmSettings.IsSwitch1AdjustmentVisible;
                    vm.Switch2AdjustmentVisible = vmSettings.IsSwitch2AdjustmentVisible;
                }
            };

        }
        /// <summary>
        /// Only the curve drawing is refreshed; the axis views are not called here.
        /// </summary>
        internal void Update()
        {
            curveView.Update();
        }
    }
}
