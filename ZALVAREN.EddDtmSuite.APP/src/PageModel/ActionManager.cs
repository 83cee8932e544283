using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// An action started from a page: it names the popup it needs (<see cref="GetView"/>), runs on
    /// the device (<see cref="Run"/>) and is shown again until it <see cref="IsFinished"/>. The
    /// popup's OK and Cancel buttons release the wait in <see cref="Run"/>.
    /// </summary>
    public abstract class ActionManager : INotifyPropertyChanged
    {
        protected DeviceDataModel dm;
        protected bool isCanceled;
        protected Command okCommand;
        protected Command cancelCommand;
        protected readonly AutoResetEvent waitForOk = new AutoResetEvent(false);

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The id the action was created for.</summary>
        public string ActionId { get; set; }

        /// <summary>Function block the action works on.</summary>
        public int BlockIndex { get; set; }

        /// <summary>Parameter text handed in with the action id.</summary>
        public string ActionParameter { get; set; }

        /// <summary>Whether the action was started to edit a parameter.</summary>
        public bool? IsParameterEditRequest { get; set; }

        public IMessageBox MessageBox { get; set; }

        public bool IsFinished { get; set; }

        /// <summary>Whether the page has to read its values again after the action.</summary>
        public bool IsUploadRequired { get; set; }

        public ICommand OkCommand => okCommand;

        public ICommand CancelCommand => cancelCommand;

        public abstract PopupViewFactory.PopupViewType GetView(DeviceDataModel dataModel);

        public abstract Task Run();

        /// <summary>
        /// Ends the action as if Cancel was pressed.
        /// </summary>
        public virtual void Cancel()
        {
            isCanceled = true;
            waitForOk.Set();
        }

        public void SendPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// Creates the action for an action id: a service recording start or stop gives the service
        /// recording action, the PIN unlock of the device its unlock action, a generic wizard of the
        /// connected device its assistant. Other ids have no action here and give null.
        /// </summary>
        public static ActionManager Create(string actionId, IMessageBox messageBox, int blockIndex, string parameter, bool? isParameterEditRequest)
        {
            var dataModel = DeviceDataModel.DeviceModel;
            ActionManager manager = null;

            if (actionId == nameof(ServiceRecordingAction.ServiceRecordingStart) || actionId == nameof(ServiceRecordingAction.ServiceRecordingStop))
            {
                manager = new AmServiceRecording((ServiceRecordingAction)Enum.Parse(typeof(ServiceRecordingAction), actionId));
            }
            else if (actionId == "StartUnlockP3Assistent" || actionId == "StartUnlockAssistent")
            {
                manager = new AmLockUnlockNonSilP3();
            }
            else if (actionId == "DataCollectCountRateStandardization")
            {
                // The standardisation's count rate, collected on a ProTrac.
                manager = new AmDataCollectCountRateStandardization();
            }
            else if (dataModel?.WizardList != null && dataModel.GetGenericWizzard(actionId) != null)
            {
                manager = new AssistantManager(dataModel.GetGenericWizzard(actionId));
            }

            if (manager != null)
            {
                manager.dm = dataModel;
                manager.ActionId = actionId;
                manager.MessageBox = messageBox;
                manager.BlockIndex = blockIndex;
                manager.ActionParameter = parameter;
                manager.IsParameterEditRequest = isParameterEditRequest;
            }

            return manager;
        }
    }
}
