/*
 * Runs the pairing in two steps that share one cancellation source and one finish callback.
 * StartPairing connects and asks on a worker thread whether a PIN is needed, then either ends at
 * once or shows the PIN entry. OkCommand parses the entered PIN and sends it through SendPinAsync,
 * which keeps the entry open after each wrong PIN. Finish hands the result to the callback on the
 * main thread at most once per StartPairing, whichever of success, failure or CancelPairing comes
 * first.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using ZALVAREN.APP.ServiceInterface.KeyRingStorage;
using ZALVAREN.EddDtmSuite.APP.Model;
using Zalvaren.App.Core.ViewModelBase;
using JalvaVio.App.View.Core;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Connects the app to a device and authenticates it: when the device asks for its PIN, the
    /// user enters it and it is sent until it is accepted or the pairing is cancelled. The end is
    /// reported through the callback given to <see cref="StartPairing"/>.
    /// </summary>
    public class BleAuthenticationPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Created anew by StartPairing and passed to the connect, the wait-time read and every PIN
        /// attempt, so one CancelPairing stops all of them.
        /// </summary>
        private CancellationTokenSource _cancel;
        /// <summary>
        /// Cleared by Finish, so a later Finish, such as a cancel after success, invokes nothing.
        /// </summary>
        private Action<bool> _finished;
        private VvoDevice _device;
        /// <summary>
        /// Filled by the wait-time read on the worker thread and passed unchanged to every
        /// Authenticate call.
        /// </summary>
        private int _accessCodeFormatId;
        private string _pin;
        private bool _isPinInputVisible;
        private bool _isBusy;
        private string _infoText;

        public BleAuthenticationPageViewModel()
        {
            OkCommand = new Command(async () => await SendPinAsync());
            CancelCommand = new Command(CancelPairing);
        }

        public IMessageBox MessageboxProvider { get; set; }

        /// <summary>Identifies the device behind the connection.</summary>
        public DeviceIdentification DeviceIdentification { get; set; }

        public ICommand OkCommand { get; }

        public ICommand CancelCommand { get; }

        public string Pin
        {
            get => _pin;
            set => SetProperty(ref _pin, value);
        }

        public bool IsPinInputVisible
        {
            get => _isPinInputVisible;
            set => SetProperty(ref _isPinInputVisible, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public string InfoText
        {
            get => _infoText;
            set => SetProperty(ref _infoText, value);
        }

        /// <summary>
        /// Connects to the device and authenticates it; finished gets true when the device can be
        /// used, false on failure or cancel.
        /// </summary>
        public void StartPairing(VvoDevice device, Action<bool> finished, IKeyRingStorage keyRingStorage)
        {
            _device = device;
            _finished = finished;
            _cancel = new CancellationTokenSource();
            var dm = DeviceDataModel.DeviceModel;
            // The authentication tells the device types apart by the DTM id of the device connected.
            DeviceDataModel.DtmId = device.DtmId;
            InfoText = dm?.Dictionary?.Text("editorA_sId_710");
            IsBusy = true;

            Task.Run(() =>
            {
                bool connected;
                try
                {
                    // A thrown exception counts as a failed connection, so the callback still gets
                    // false.
                    connected = dm.ConnectToDeviceWithVvoCheck(device.BluetoothAddress, device.VvoSubaddress, _cancel.Token, true);
                }
                catch (Exception)
                {
                    connected = false;
                }

                // A cancel during the connect ends with false even when the connection succeeded.
                if (!connected || _cancel.IsCancellationRequested)
                {
                    Finish(false);
                    return;
                }

                if (!dm.AuthenticateReadWaitTime(out _, out bool isRequired, _cancel.Token, out _accessCodeFormatId))
                {
                    Finish(false);
                    return;
                }

                // A device that needs no PIN is ready right away and the entry is never shown.
                if (!isRequired)
                {
                    Finish(true);
                    return;
                }

                // The worker thread ends here; the pairing then waits for OkCommand or
                // CancelPairing.
                ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                    InfoText = dm.Dictionary.Text("4214");
                    IsPinInputVisible = true;
                });
            });
        }

        public void CancelPairing()
        {
            // Does nothing before StartPairing and on a second cancel, so a repeated cancel never
            // starts Finish again.
            if (_cancel == null || _cancel.IsCancellationRequested)
            {
                return;
            }

            _cancel.Cancel();
            Finish(false);
        }

        private async Task SendPinAsync()
        {
            var dm = DeviceDataModel.DeviceModel;
            // Empty text, letters, a sign or a number above 4294967295 fails here; a message is
            // shown and nothing is sent.
            if (!uint.TryParse(Pin, out uint pin))
            {
                MessageboxProvider?.InfoMessage(dm.Dictionary.Text("4214"), dm.Dictionary.Text("27"));
                return;
            }

            IsBusy = true;
            AuthenticationResult result = AuthenticationResult.Success;
            // Authenticate blocks, so it runs on a worker thread; result is preset because the
            // lambda writes it through an out parameter.
            bool success = await Task.Run(() => dm.Authenticate(pin, _cancel.Token, out result, out _, _accessCodeFormatId, _device.SerialNumber));
            IsBusy = false;

            if (success && result == AuthenticationResult.Success)
            {
                IsPinInputVisible = false;
                Finish(true);
            }
            else if (!_cancel.IsCancellationRequested)
            {
                // Clears the entry for the next try; the pairing stays open until a PIN is
                // accepted or it is cancelled.
                Pin = string.Empty;
                MessageboxProvider?.InfoMessage(dm.Dictionary.Text("4214"), dm.Dictionary.Text("27"));
            }
        }

        private void Finish(bool success)
        {
            // The callback is taken and cleared before the dispatch, so only the first Finish
            // reaches it even when another runs before the main thread does.
            var finished = _finished;
            _finished = null;
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                IsBusy = false;
                finished?.Invoke(success);
            });
        }
    }
}
