/*
 * Builds a one-row status display for a device: it creates its own StatusBarViewModel from the
 * given device model and callbacks, binds a tag label, a value label and a status image to it, and
 * routes taps on the value and the image to the view model's commands.
 */
using System;
using ZALVAREN.EddDtmSuite.APP.Model;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Shows the <see cref="StatusBarViewModel"/> of a device in one row: tag, value and status icon.
    /// </summary>
    public class StatusBarView : ContentView
    {
        public StatusBarView(DeviceDataModel dm, Action<string, string, string> showAlert, Action showMeasurementValueSelection)
        {
            ViewModel = new StatusBarViewModel(dm, showAlert, showMeasurementValueSelection);
            BindingContext = ViewModel;
            BackgroundColor = ZalvarenColors.CellBackgroundColor;
            Padding = new Thickness(AppConstants.HorizontalParameterPagePadding, 4);

            var tag = new Label { FontSize = AppConstants.SmallTextFontSize, TextColor = ZalvarenColors.TextGreyColor };
            tag.SetBinding(Label.TextProperty, nameof(StatusBarViewModel.DeviceTag));

            var value = new Label { FontSize = AppConstants.ParameterNameFontSize, TextColor = ZalvarenColors.DefaultForegroundColor };
            value.SetBinding(Label.TextProperty, nameof(StatusBarViewModel.DeviceValue));
            value.GestureRecognizers.Add(new TapGestureRecognizer { Command = ViewModel.ValueSelectionCommand });

            // EndAndExpand takes the remaining width, so the icon sits at the right end of the
            // row.
            var status = new Image { WidthRequest = 24, HeightRequest = 24, HorizontalOptions = LayoutOptions.EndAndExpand };
            status.SetBinding(Image.SourceProperty, nameof(StatusBarViewModel.StatusIcon), converter: new NamurIconSourceConverter());
            status.GestureRecognizers.Add(new TapGestureRecognizer { Command = ViewModel.StatusInfoCommand });

            // The tag is stacked above the value with no spacing, and this pair sits left of the
            // status icon.
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { new StackLayout { Spacing = 0, Children = { tag, value } }, status }
            };
        }

        /// <summary>
        /// Exposed so the owner can push new data through SetData; the bindings then refresh the
        /// row.
        /// </summary>
        public StatusBarViewModel ViewModel { get; }
    }
}
