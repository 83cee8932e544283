/*
 * Popup model for entering a new four-character device PIN, with a switch for whether the PIN is
 * active. GetView binds the data model and title, TextChanged checks the entry as it is typed, and
 * Run blocks a pool thread until OK or Cancel releases waitForOk. After OK it hands the PIN, or
 * "0000" when the switch is off, to the device function of ActionId.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Takes a new device PIN (and whether the PIN is active) and hands it to the device function
    /// of the action.
    /// </summary>
    public class AmChangeDevicePinP3V2 : ActionManager
    {
        public AmChangeDevicePinP3V2()
        {
            // OK only releases the waiting Run and does no check; Run checks the PIN itself.
            okCommand = new Command(() => waitForOk.Set());
            cancelCommand = new Command(Cancel);
        }

        public string Title { get; set; }
        public string InfoText { get; set; }
        public string Pin { get; set; }
        public bool IsPasswordInput { get; set; } = true;
        public string ErrorText { get; set; }
        public bool ErrorIsVisible => !string.IsNullOrEmpty(ErrorText);
        public bool EntryIsVisible { get; set; } = true;
        public string ActivationLabelText { get; set; }
        public bool ActivationSwitch { get; set; } = true;
        public bool ActivationSwitchIsVisible { get; set; }

        /// <summary>A PIN is four digits.</summary>
        public void TextChanged()
        {
            // An empty entry shows no error. Otherwise the text must be exactly four characters
            // that parse as an int, e.g. "1234" passes and "123" or "12a4" show the error.
            ErrorText = string.IsNullOrEmpty(Pin) || (Pin.Length == 4 && int.TryParse(Pin, out _)) ? null : dm?.Dictionary.Text("usere_sId_248");
            SendPropertyChanged(nameof(ErrorText));
            SendPropertyChanged(nameof(ErrorIsVisible));
        }

        public override PopupViewFactory.PopupViewType GetView(DeviceDataModel dataModel)
        {
            dm = dataModel;
            Title = dm.Dictionary.Text(ActionId);
            return PopupViewFactory.PopupViewType.changeDevicePinP3V2;
        }

        public override Task Run()
        {
            return Task.Run(() =>
            {
                waitForOk.WaitOne();
                // The PIN must be valid even when the switch is off and "0000" is sent. The
                // function's result decides IsUploadRequired, which stays unchanged when nothing
                // is sent.
                if (!isCanceled && Pin != null && Pin.Length == 4 && int.TryParse(Pin, out _))
                    IsUploadRequired = dm.ExecuteCommunicationFunction(ActionId, ActivationSwitch ? Pin : "0000", BlockIndex);
                // Set on every path, including cancel and an invalid PIN.
                IsFinished = true;
            });
        }
    }
}
