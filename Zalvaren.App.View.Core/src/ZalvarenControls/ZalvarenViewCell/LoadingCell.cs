/*
 * Shows a centered, spinning activity indicator as a placeholder row. Its color comes from the
 * colorSource binding path and the padded wrapper's background from colorSourceBackground, both
 * resolved on the cell's BindingContext.
 */
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell
{
    public class LoadingCell : ViewCell
    {
		public LoadingCell (string colorSource, string colorSourceBackground)
        {
            StackLayout wrapper = new StackLayout {Padding = new Thickness(10, 10, 10, 10)};
            wrapper.SetBinding(StackLayout.BackgroundColorProperty, colorSourceBackground);

            ActivityIndicator load = new ActivityIndicator();
            load.VerticalOptions =  LayoutOptions.Center;
            load.HorizontalOptions = LayoutOptions.Center;
            load.IsRunning=true;
            load.MinimumWidthRequest = 44;
            load.MinimumHeightRequest = 44;
            load.SetBinding(ActivityIndicator.ColorProperty, colorSource);

            wrapper.Children.Add(load);

            // The cell is disabled so the placeholder does not react to taps the way a normal row
            // does.
            IsEnabled = false;

            View = wrapper;

        }
	}
}
