/*
 * Shows a device connection being made and, when the device asks, the PIN entry of its
 * authentication, all bound to a BleAuthenticationPageViewModel. It has an info text, a busy
 * indicator that runs while IsBusy is set, and a masked numeric PIN entry with an OK button, shown
 * only while IsPinInputVisible is set. The view keeps no pairing state itself: MessageboxProvider
 * and DeviceIdentification pass through to the view model, and StartPairing and CancelPairing
 * forward to it.
 */
using System;
using ZALVAREN.APP.ServiceInterface.KeyRingStorage;
using ZALVAREN.EddDtmSuite.APP.Model;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Shows the connection to a device being made and, when the device asks for it, the PIN
    /// entry of its authentication.
    /// </summary>
    public class PairingView : ContentView
    {
        private readonly BleAuthenticationPageViewModel _viewModel;

        /// <summary>
        /// Without an argument, the view makes a view model of its own.
        /// </summary>
        public PairingView()
            : this(new BleAuthenticationPageViewModel())
        {
        }

        public PairingView(BleAuthenticationPageViewModel viewModel)
        {
            _viewModel = viewModel;
            BindingContext = viewModel;
            BackgroundColor = ZalvarenColors.DefaultBackgroundColor;

            var info = new Label { HorizontalTextAlignment = TextAlignment.Center, FontSize = AppConstants.ParameterNameFontSize };
            info.SetBinding(Label.TextProperty, nameof(BleAuthenticationPageViewModel.InfoText));

            var busy = new ActivityIndicator { HorizontalOptions = LayoutOptions.Center };
            busy.SetBinding(ActivityIndicator.IsRunningProperty, nameof(BleAuthenticationPageViewModel.IsBusy));

            var pin = new Entry { Keyboard = Keyboard.Numeric, IsPassword = true, HorizontalTextAlignment = TextAlignment.Center };
            // Entry.Text binds two-way by default, so the digits typed go back into Pin.
            pin.SetBinding(Entry.TextProperty, nameof(BleAuthenticationPageViewModel.Pin));

            var ok = new Button { Text = "OK" };
            ok.SetBinding(Button.CommandProperty, nameof(BleAuthenticationPageViewModel.OkCommand));

            var pinInput = new StackLayout { Children = { pin, ok } };
            // Binding visibility on the enclosing stack hides the entry and the OK button
            // together.
            pinInput.SetBinding(IsVisibleProperty, nameof(BleAuthenticationPageViewModel.IsPinInputVisible));

            Content = new StackLayout
            {
                Padding = new Thickness(50, 30),
                Spacing = 20,
                Children = { info, busy, pinInput }
            };
        }

        public IMessageBox MessageboxProvider
        {
            get => _viewModel.MessageboxProvider;
            set => _viewModel.MessageboxProvider = value;
        }

        public DeviceIdentification DeviceIdentification
        {
            get => _viewModel.DeviceIdentification;
            set => _viewModel.DeviceIdentification = value;
        }

        /// <summary>
        /// The device, the callback for the result and the key ring storage all go to the view
        /// model unchanged.
        /// </summary>
        public void StartPairing(VvoDevice device, Action<bool> finished, IKeyRingStorage keyRingStorage)
        {
            _viewModel.StartPairing(device, finished, keyRingStorage);
        }

        public void CancelPairing()
        {
            _viewModel.CancelPairing();
        }
    }
}
