using Zalvaren.App.Core.Helper;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Page of the sub-device list of a gateway; it shows its popups above the list and stops
    /// the sub-device scan when it is left.
    /// </summary>
    public class SubDeviceScanPage : ZalvarenContentPage
    {
        private readonly SubDeviceScanViewModel _viewModel;

        public SubDeviceScanPage(View content, SubDeviceScanViewModel viewModel, string title)
        {
            PlatformSpecificHelper.SetIOSUseSafeArea(this);
            _viewModel = viewModel;
            Title = title;
            BackgroundColor = ZalvarenColors.DefaultBackgroundColor;

            _viewStack = new ViewStack { BackgroundColor = ZalvarenColors.DefaultBackgroundColor };
            Content = _viewStack;
            _viewStack.Initialize(content);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.RestartScanDevices();
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            await _viewModel.StopScanDevices();
        }
    }
}
