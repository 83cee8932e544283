/*
 * Starts or stops service recording on the connected device behind a cancelable progress popup.
 * GetView must run before Run: it stores the device model that Run calls and wires the popup's
 * cancel command to the shared token source. Run passes that token and a progress callback to the
 * device call, and the callback feeds the bindable title and percent properties. Run then records
 * the outcome in ServiceRecordingManager.IsActive and sets IsFinished.
 */
using System.Threading;
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Starts or stops the service recording of the connected device behind a cancelable progress
    /// popup.
    /// </summary>
    public class AmServiceRecording : ActionManager
    {
        private readonly ServiceRecordingAction _action;
        /// <summary>
        /// The popup's cancel command and Cancel() both cancel this one source, so either stops the
        /// same device call that Run started with its token.
        /// </summary>
        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private string _progressInformationTitle;
        private double _progressInformationProgressValue;

        public AmServiceRecording(ServiceRecordingAction action)
        {
            _action = action;
        }

        public string ProgressInformationTitle
        {
            get => _progressInformationTitle;
            set { _progressInformationTitle = value; SendPropertyChanged(nameof(ProgressInformationTitle)); }
        }

        public double ProgressInformationProgressValue
        {
            get => _progressInformationProgressValue;
            set
            {
                _progressInformationProgressValue = value;
                SendPropertyChanged(nameof(ProgressInformationProgressValue));
                // The percent text is computed from the value and has no setter, so it must be
                // notified here or it would go stale.
                SendPropertyChanged(nameof(ProgressInformationProgress));
            }
        }

        /// <summary>
        /// The cast truncates, so a value of 0.456 shows as "45 %".
        /// </summary>
        public string ProgressInformationProgress => $"{(int)(_progressInformationProgressValue * 100)} %";

        public string CancelText => dm?.Dictionary?.Text("12");

        public override PopupViewFactory.PopupViewType GetView(DeviceDataModel dataModel)
        {
            dm = dataModel;
            cancelCommand = new Command(() => _cancel.Cancel());
            return PopupViewFactory.PopupViewType.CancelableProgress;
        }

        public override async Task Run()
        {
            void OnProgress(string title, int percent)
            {
                ProgressInformationTitle = title;
                // Dividing by 100.0 keeps the fraction, so 45 becomes 0.45; an integer division
                // would give 0.
                ProgressInformationProgressValue = percent / 100.0;
            }

            // Every action other than start is handled as a stop.
            if (_action == ServiceRecordingAction.ServiceRecordingStart)
            {
                // IsActive takes the value that the start call returns.
                ServiceRecordingManager.IsActive = await dm.StartServiceRecordingAsync(_cancel.Token, OnProgress);
            }
            else
            {
                await dm.StopServiceRecordingAsync(_cancel.Token, OnProgress);
                // This is reached only once the stop call completes without throwing.
                ServiceRecordingManager.IsActive = false;
            }

            IsFinished = true;
        }

        public override void Cancel()
        {
            _cancel.Cancel();
            base.Cancel();
        }
    }
}
