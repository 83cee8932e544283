/*
 * Builds an echo curve diagram view in which a drawing control and two axis controls share one
 * view model created from the diagnosis source. The constructor lays out the grid, loads axis
 * ranges and units from the diagnosis base data and resets the zoom. Init then applies curves and
 * visibility flags from a settings view model and follows its change events, and Update redraws
 * the curve.
 */
using ZALVAREN.APP.ServiceInterface;

using Xamarin.Forms;


namespace ZALVAREN.EddDtmSuite.APP.Pages
{
	public class EchoCurveControlView : ContentView
	{
		IDiagnosis dm;
		EchoCurveControlDraw echoView;

		// X- und Y- Achse
		ZoomableCurveControlBase axieX;
		ZoomableCurveControlBase axieY;

		/// <summary>
		/// Shared by the drawing and both axes, so range, unit and zoom changes reach all three.
		/// </summary>
		public EchoCurveControlViewModel vm {
			get; private set;
		}

		public EchoCurveControlView(IDiagnosis dm)
		{
			this.dm = dm;
			this.BackgroundColor = Color.FromRgba(255, 255, 255, 1);

			vm = new EchoCurveControlViewModel(dm);
			echoView = new EchoCurveControlDraw(vm)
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
			var grd = new Grid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = 0
			};

			// The left column is 60 wide for the Y axis, and the bottom row is 60 - 15 = 45 high
			// for the X axis.
			var XAchseHeight = 60;
			grd.ColumnDefinitions.Add(new ColumnDefinition() { Width = XAchseHeight });
			grd.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
			grd.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
			grd.RowDefinitions.Add(new RowDefinition() { Height = XAchseHeight - 15 });
			// The drawing spans both rows and columns so the curve fills the whole area; the axes
			// are added later on top of it.
			grd.Children.Add(echoView, 0, 0);
			Grid.SetColumnSpan(echoView, 2);
			Grid.SetRowSpan(echoView, 2);
			grd.Children.Add(axieX, 1, 1);
			grd.Children.Add(axieY, 0, 0);


			Content = new StackLayout {
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children = {
					new ContentView{
						Content = grd,
						VerticalOptions = LayoutOptions.FillAndExpand,
						HorizontalOptions = LayoutOptions.FillAndExpand
					}
					}
			};

			var baseData = this.dm.GetEchoDiagramBaseData();
			vm.HasSecondaryYAxis = baseData.HasSecondaryYAxis;
			if (baseData.HasSecondaryYAxis) {
				vm.MaxY2 = baseData.SecondaryYRangeMax;
				vm.MinY2 = baseData.SecondaryYRangeMin;
				// Any axis type other than Decibel is labelled "V".
				vm.Y2Unit = (baseData.SecondaryYAxisType == EchoCurveTypes.YAxisType.Decibel) ? "dB" : "V";
			}
			vm.MaxY = baseData.YRangeMax;
			vm.MinY = baseData.YRangeMin;
			vm.YUnit = (baseData.YAxisType == EchoCurveTypes.YAxisType.Decibel) ? "dB" : "V";
			// Runs after the ranges are set, so it works on the loaded values.
			vm.UnZoom();
		}

		public void Init(EchoCurveSettingsViewModel vmSettings)
		{
			vm.InitializeCurves(vmSettings.Curves);
			vm.LegendeVisible = vmSettings.IsLegendVisible;
			vm.FocusRangeVisible = vmSettings.IsFocusRangeVisible;
			vm.ExtendedRangeVisible = vmSettings.IsExtendedRangeVisible;

			// Each Init call adds another set of these handlers.
			vmSettings.OnLegendVisibleChanged += () => { if (vm != null) vm.LegendeVisible = vmSettings.IsLegendVisible; };
			vmSettings.OnFocusRangeVisibleChanged += () => { if (vm != null) vm.FocusRangeVisible = vmSettings.IsFocusRangeVisible; };
			vmSettings.OnExtendedRangeVisibleChanged += () => { if (vm != null) vm.ExtendedRangeVisible = vmSettings.IsExtendedRangeVisible; };
		}


		public void Update()
		{
			echoView.Update();
		}

		
		
	}
}
