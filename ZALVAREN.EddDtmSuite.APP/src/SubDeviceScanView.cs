/*
 * Builds the sub-device scan screen from a SubDeviceScanViewModel: a label and a tappable row for
 * the parent gateway, a label, a busy indicator, the device list and a scan button, stacked
 * vertically. Static texts are read from the view model once, at construction, while the parent
 * row, the list contents and the indicator follow it through bindings. Taps are reported through
 * OnParentSelected and OnDeviceSelected, which the owner sets; while they are unset, taps do
 * nothing.
 */
using System;
using ZALVAREN.EddDtmSuite.APP.CustomRenderer;
using ZALVAREN.EddDtmSuite.APP.Model;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// The devices found behind a gateway: the gateway itself on top, then the list of its
    /// sub-devices, which a button scans again.
    /// </summary>
    public class SubDeviceScanView : ContentView
    {
        public SubDeviceScanView(SubDeviceScanViewModel viewModel)
        {
            BindingContext = viewModel;
            BackgroundColor = ZalvarenColors.DefaultBackgroundColor;

            // The text is copied, not bound, so later changes to ParentInfoText do not show.
            var parentLabel = new Label { Text = viewModel.ParentInfoText, Margin = new Thickness(16, 16, 16, 4) };
            var parentRow = new Label { FontSize = AppConstants.ParameterNameFontSize, Margin = new Thickness(16, 4) };
            parentRow.SetBinding(Label.TextProperty, nameof(SubDeviceScanViewModel.ParentDeviceSerialNumberAndTag));
            // The property is read at tap time, so a handler assigned after construction is still
            // used.
            parentRow.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => OnParentSelected?.Invoke()) });

            var listLabel = new Label { Text = viewModel.InfoText, Margin = new Thickness(16, 16, 16, 4) };
            // Every row comes from the shared device-list template, built with the view model's
            // address label and these converters.
            var deviceList = new VvoListView
            {
                BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                RowHeight = 72,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = new DataTemplate(() => UiElementFactory.CreateDeviceListItemTemplate(viewModel.AddressLabel, false, false,
                    new DeviceListItemImageConverter(), new NamurIconSourceConverter(), new BoolToOpacityConverter(), new DeviceBackgroundColorConverter())),
            };
            deviceList.SetBinding(ListView.ItemsSourceProperty, nameof(SubDeviceScanViewModel.DeviceList));
            // The tapped item is cast with "as", so an item that is not a VvoDevice reaches the
            // handler as null.
            deviceList.ItemTapped += (_, e) => OnDeviceSelected?.Invoke(e.Item as VvoDevice);

            // The button restarts the scan through the view model; the indicator below runs while
            // ScanIsRunning is true.
            var scanButton = new Button { Text = viewModel.ScanButtonText, Command = new Command(viewModel.RestartScanDevices) };
            var scanIndicator = new ActivityIndicator { HorizontalOptions = LayoutOptions.Center };
            scanIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(SubDeviceScanViewModel.ScanIsRunning));

            Content = new StackLayout
            {
                Spacing = 1,
                Children = { parentLabel, parentRow, listLabel, scanIndicator, deviceList, scanButton }
            };
        }

        /// <summary>A sub-device of the list was tapped.</summary>
        public Action<VvoDevice> OnDeviceSelected { get; set; }

        /// <summary>The gateway itself was tapped.</summary>
        public Action OnParentSelected { get; set; }
    }
}
