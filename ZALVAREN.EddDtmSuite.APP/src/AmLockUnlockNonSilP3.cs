using System.Threading.Tasks;
using System.Windows.Input;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Unlocks a device that is not locked for safety: the user enters the device PIN, which is
    /// handed to the device function named by the action id. A wrong PIN is reported and asked
    /// for again until the user cancels.
    /// </summary>
    public class AmLockUnlockNonSilP3 : ActionManager, IPinInput
    {
        private bool _initialized;
        private string _pin;
        private bool _entryIsVisible;
        private bool _errorIsVisible;
        private bool _progressIsVisible;

        public string Title { get; private set; }

        public string InfoText { get; private set; }

        public string ErrorText { get; private set; }

        public string ProgressInformationTitle { get; private set; }

        public string OkButtonText { get; private set; }

        public string CancelButtonText { get; private set; }

        public bool IsPasswordInput => true;

        /// <summary>No emergency code is offered for this unlock.</summary>
        public bool IsEmergencyCodeAvailable => false;

        public string EmergencyCodeButtonText => null;

        public ICommand EmergencyButtonCommand => null;

        public string Pin
        {
            get => _pin;
            set { _pin = value; SendPropertyChanged(nameof(Pin)); }
        }

        public bool EntryIsVisible
        {
            get => _entryIsVisible;
            set { _entryIsVisible = value; SendPropertyChanged(nameof(EntryIsVisible)); }
        }

        public bool ErrorIsVisible
        {
            get => _errorIsVisible;
            set { _errorIsVisible = value; SendPropertyChanged(nameof(ErrorIsVisible)); }
        }

        public bool ProgressIsVisible
        {
            get => _progressIsVisible;
            set { _progressIsVisible = value; SendPropertyChanged(nameof(ProgressIsVisible)); }
        }

        /// <summary>The error of a wrong PIN is hidden as soon as the user types again.</summary>
        public void TextChanged()
        {
            ErrorIsVisible = false;
        }

        public override PopupViewFactory.PopupViewType GetView(DeviceDataModel dataModel)
        {
            dm = dataModel;
            if (!_initialized)
            {
                Title = dm.Dictionary.Text("jdoe_sId_367");
                InfoText = dm.Dictionary.Text("DammR_sId_191025_111804");
                ErrorText = dm.Dictionary.Text("27");
                ProgressInformationTitle = dm.Dictionary.Text("5400");
                OkButtonText = dm.Dictionary.Text(TextIds.GELB);
                CancelButtonText = dm.Dictionary.Text(TextIds.BUTTON_NCAN);
                okCommand = new Command(() => waitForOk.Set());
                cancelCommand = new Command(() =>
                {
                    isCanceled = true;
                    waitForOk.Set();
                });
                _initialized = true;
            }

            EntryIsVisible = true;
            ProgressIsVisible = false;
            return PopupViewFactory.PopupViewType.LockUnlockNonSil;
        }

        public override Task Run()
        {
            return Task.Run(() =>
            {
                waitForOk.WaitOne();
                if (isCanceled)
                {
                    IsFinished = true;
                    return;
                }

                EntryIsVisible = false;
                ProgressIsVisible = true;
                // The device functions take the PIN as a whole number, so other text is a wrong PIN.
                // A function tells whether the device answered; whether it took the PIN shows in the
                // lock state that it leaves.
                var unlocked = int.TryParse(Pin, out _) && dm.ExecuteCommunicationFunction(ActionId, Pin, BlockIndex) && dm.Context.DeviceUnLocked;
                ProgressIsVisible = false;

                if (unlocked)
                {
                    IsFinished = true;
                }
                else
                {
                    // The PIN stays in its field: emptying it would count as typing, which hides the error.
                    ErrorIsVisible = true;
                }
            });
        }
    }
}
