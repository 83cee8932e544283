/*
 * Shows a page that reads one sensor value over and over while it is open. The view passes start
 * and stop calls on to its view model. The view model reads the format and unit variables once,
 * when it is built. StartCommunication registers a scheduler job that calls OnAutoRefresh on each
 * cycle. Each cycle reads the sensor value, writes it (or "---") into "AdjCurrentValue", and
 * queues UpdateView on the main thread.
 */
using System;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using JalvaVio.App.Core;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    class AdjustmentAssiWellPage : GenericPageView
    {
        AdjustmentAssiWellPageViewModel vm;
        public AdjustmentAssiWellPage(IPageViewModel model, ISplitViewController parametrizationViewController)
            : base(model, parametrizationViewController)
        {
            // The `as` cast leaves vm null if the model is some other type, and then
            // StartCommunication and PrepareToRelease throw.
            vm = model as AdjustmentAssiWellPageViewModel;
        }

        public override void StartCommunication()
        {
            vm.StartCommunication();
        }

        public override void PrepareToRelease()
        {
            // Undoes the registration done in StartCommunication, so the scheduler stops calling
            // OnAutoRefresh after the page is released.
            vm.StopCommunication();
        }
    }
    public class AdjustmentAssiWellPageViewModel : GenericPageViewModel
    {
        private readonly int _lengthFormat;
        private readonly int _adjustUnit;

        public AdjustmentAssiWellPageViewModel(DeviceDataModel deviceDataModel, IPageInfo navigationItem)
            : base(deviceDataModel, navigationItem)
        {
            DtmMethodArgument dma = dm.CreateDtmMethodArgument(_pageBlockNo);
            PageId = "AdjustmentAssiWell";
            _pageBlockNo = navigationItem.BlockNo;
            // _lengthFormat sets how the value is formatted on each cycle, and _adjustUnit is sent
            // as a byte with each sensor read. Both are read once here and never refreshed.
            _lengthFormat = dma.Variables.GetVariable("FbAdjustFormat", "FB", dma.BlockNo).ValueInt;
            _adjustUnit = dma.Variables.GetVariable("FbUnitSel", "FB", dma.BlockNo).ValueInt;
        }

        /// <summary>
        /// Zyklische Kommunikation starten
        /// </summary>
        internal void StartCommunication()
        {
            // The scheduler calls OnAutoRefresh with its cancellation source, so cancelling stops
            // the reading before the next read starts.
            dm.Scheduler.RegisterDynValReader(new CommunicationJob { ExecuteJob = c => OnAutoRefresh(c), Id = "Assistant" });
        }
        /// <summary>
        /// Zyklische Kommunikation stoppen
        /// </summary>
        internal void StopCommunication()
        {
            dm.Scheduler.UnRegisterDynValReader(true);
        }

        /// <summary>
        /// The routine is called by the database scheduler in a synchronized context.
        /// E.g. calling RefreshDuringCommunication() inside could lead to problems,
        /// because of recursive call of this routine.
        /// </summary>
        public bool OnAutoRefresh(System.Threading.CancellationTokenSource cancel)
        {
            return ExecuteCyclicCommunication(cancel);
        }

        protected virtual bool ExecuteCyclicCommunication(System.Threading.CancellationTokenSource cancel)
        {
            if (DeviceDataModel.DeviceModel.IsConnected && !cancel.IsCancellationRequested)
            {
                Runtime.Variables.InstanceVariable i1 = dm.DevData.GetVariable("AdjCurrentValue");
                Tuple<float, int> result = dm.VvoCommunication.ReadMetV2FbSensorValue(dm.Context, dm.DevData, cancel.Token, (byte)_pageBlockNo,  (byte)_adjustUnit);
                // Only status codes 0 and 30 give a formatted number. Any other code shows "---"
                // instead of the last value.
                if (result.Item2 == 0 || result.Item2 == 30)
                    i1.SetOnlineValue(DocumentationUtil.FormattedValue(result.Item1, _lengthFormat));
                else
                    i1.ValueStr = "---";

                // The job runs in the scheduler's context, so the view update is queued to the
                // main thread and does not run inline.
                JalvaVio.App.View.Core.ThreadHelper.BeginInvokeOnMainThread(() =>
                    {
                        UpdateView();
                    });

            }
            // Returns the connection state even when the read was skipped because the device was
            // disconnected or the job was cancelled.
            return dm.IsConnected;


        }

    }
    
}
