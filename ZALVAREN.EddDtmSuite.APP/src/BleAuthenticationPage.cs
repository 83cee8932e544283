using Zalvaren.App.Core.Helper;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Page of the Bluetooth authentication of devices that pair with a passcode; the toolbar
    /// item opens the page that tells where the device shows its code.
    /// </summary>
    public class BleAuthenticationPage : ContentPage
    {
        public BleAuthenticationPage(BleAuthenticationPageViewModel viewModel)
        {
            PlatformSpecificHelper.SetIOSUseSafeArea(this);
            BackgroundColor = ZalvarenColors.DefaultBackgroundColor;
            Title = Model.DeviceDataModel.DeviceModel?.Dictionary?.Text("4214");
            Content = new PairingView(viewModel);
            ToolbarItems.Add(new ToolbarItem { Text = "?", Command = new Command(async () => await Navigation.PushAsync(new BleAuthenticationInfoPage())) });
        }

        protected override bool OnBackButtonPressed()
        {
            (((PairingView)Content).BindingContext as BleAuthenticationPageViewModel)?.CancelPairing();
            return base.OnBackButtonPressed();
        }
    }
}
