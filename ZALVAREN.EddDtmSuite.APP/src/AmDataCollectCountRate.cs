/*
 * Measures a count rate on the device and stores it in one device parameter. The abstract base
 * class does the whole measurement on a worker task. It reads the data-collection mode and starts
 * the measurement. It then polls the device every 100 ms, refreshing the CountRateStatus text
 * shown in the popup, and finally hands the last rate to UpdateParameter. Each subclass supplies
 * only the start mode and the parameter that receives the rate, and the null-rate subclass also
 * switches on the timed null-rate measurement. GetView must run before Run, because it sets dm and
 * the cancel command that Run depends on.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using JalvaVio.App.View.Core;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Base for the count-rate popups. The popup binds to CountRateStatus, CancelButtonText and
    /// InputName, and the shown code raises PropertyChanged only for CountRateStatus.
    /// </summary>
    public abstract class AmGetCountRate : ActionManager
    {
        /// <summary>
        /// True when DataCollectMode reads 1. The status text then has no time line and always
        /// includes the quality line.
        /// </summary>
        protected bool automaticMode;
        /// <summary>
        /// Set from the device's compatibility with version "A". It is passed to the start call,
        /// and in manual mode it adds the quality line to the status text.
        /// </summary>
        protected bool isVersionA;
        /// <summary>
        /// Only the null-rate subclass sets this. It makes Run pass
        /// WeighCalibrationNullRateDuration as the measurement time instead of 0.
        /// </summary>
        protected bool isNullRate;

        /// <summary>
        /// Called at most once per run, and only when the last poll was a successful read reporting
        /// finished. It receives the last rate the device returned.
        /// </summary>
        protected abstract void UpdateParameter(float countRate);

        /// <summary>
        /// Start mode handed to ProtracStartGetCountRate together with the version flag, the
        /// null-rate flag and the time.
        /// </summary>
        protected abstract VvoDeviceCommunication.ProtracStartGetCountRateMode GetMode();
        #region Properties
        public string CountRateStatus { get; set; }
        public string CancelButtonText { get; set; }
        public string InputName { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the popup texts and a cancel command that only raises isCanceled. Run checks the
        /// flag at the start of each poll cycle, so a cancel takes effect before the next read.
        /// </summary>
        public override PopupViewFactory.PopupViewType GetView(Model.DeviceDataModel dataModel)
        {
            dm = dataModel;
            InputName = dm.Dictionary.Text("Taylor_sId_160712_164350");
            CancelButtonText = dm.Dictionary.Text("12"); //"_sId_12" "Cancel"
            CountRateStatus = " \n \n "; //3x linebreak because of 2 lines text
            cancelCommand = new Command(() =>
            {
                isCanceled = true;
            });
            return PopupViewFactory.PopupViewType.protracLinGetCounts;
        }

        public override Task Run()
        {
            return Task.Run(() =>
            {
                // DataCollectMode must be read from the device before the format is chosen. If
                // that read fails, the step ends at once.
                if (dm.DevData.GetVariable("DataCollectMode").Status !=
                    InstanceVariables.InstanceDataStatusTypes.Edited) //If the variables are not yet read
                {
                    if (!dm.ReadDeviceParameter(new List<string> { "DataCollectMode" }))
                    {
                        IsFinished = true;
                        return;
                    }
                }

                var _functions = new ProTracFunctions();
                isVersionA = _functions.IsCompatibleVersion("A", dm.DevData);
                // Reads the mode after the read above, so the value comes from the device whenever
                // it was not already edited locally.
                automaticMode = dm.DevData.GetVariable("DataCollectMode").ValueInt == 1;
                var arg = dm.CreateDtmMethodArgument();
                var unitList = _functions.GetUnitList(arg);
                // Unit text that the status line appends after the rate as placeholder {3}.
                var unit = unitList.Unit(240);

                // Placeholders are {0} status (shown as seconds), {1} quality, {2} rate and {3}
                // unit. For example, quality 87.34 and rate 1520.6 print as 87.3% and 1521.
                // string.Format ignores the arguments that the chosen format does not use.
                string fmt;
                if (automaticMode)
                {
                    fmt = dm.Dictionary.Text("morgan_sId_646") + ": {1:0.0}%\n" +//"_sId_646 "Quality"
                          dm.Dictionary.Text("morgan_sId_717") + ": {2:0}{3}"; //"_sId_717 "Countes/s"
                }
                else
                {
                    if (isVersionA)
                    {
                        fmt = dm.Dictionary.Text("7780") + ": {0}s\n" + //"_sId_7780 "Time"
                              dm.Dictionary.Text("morgan_sId_646") + ": {1:0.0}%\n" +//"_sId_646 "Quality"
                              dm.Dictionary.Text("morgan_sId_717") + ": {2:0}{3}"; //"_sId_717 "Countes/s"
                    }
                    else
                    {
                        // Without version A, manual mode shows no quality line.
                        fmt = dm.Dictionary.Text("7780") + ": {0}s\n" + //"_sId_7780 "Time"
                              dm.Dictionary.Text("morgan_sId_717") + ": {2:0}{3}"; //"_sId_717 "Countes/s"
                    }
                }

                int status;
                float rate = 0;
                int time = 0;

                // Outside the null-rate measurement, time stays 0.
                if (isNullRate)
                {
                    time = dm.DevData.GetVariable("WeighCalibrationNullRateDuration").ValueInt;
                }

                // If the start command fails, the polling loop is skipped and an error text is
                // shown instead.
                var isOk = dm.VvoCommunication.ProtracStartGetCountRate(isVersionA, GetMode(),
                    isNullRate, time);
                if (isOk)
                {
                    bool finished = false;
                    // Polls until the device reports finished, a read fails or the user cancels.
                    // Only the first case leaves isOk true for the stored result.
                    while (true)
                    {
                        // Cancelling returns before UpdateParameter, so nothing measured is
                        // written.
                        if (isCanceled)
                        {
                            isOk = false;
                            IsFinished = true;
                            return;
                        }

                        // Waits 100 ms between polls. The wait blocks this worker thread, not the
                        // UI thread.
                        Task.Delay(100).Wait();
                        isOk = dm.VvoCommunication.ProtracGetCountRate(out status, out rate, out var quality, out finished,
                            out var attenuation);

                        if (isOk)
                        {
                            // Each successful read replaces the whole status text with the latest
                            // time, quality and rate.
                            CountRateStatus = string.Format(fmt, status, quality, rate, unit);
                            // PropertyChanged is raised on the main thread so that the bound popup
                            // label can update.
                            ThreadHelper.BeginInvokeOnMainThread(() =>
                            {
                                SendPropertyChanged(nameof(CountRateStatus));
                            });
                        }
                        else
                        {
                            // A failed read ends the loop with isOk false, so the last rate is
                            // discarded.
                            finished = true;
                        }

                        if (finished)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    CountRateStatus = dm.Dictionary.Text("morgan_sId_120620_112238");
                    ThreadHelper.BeginInvokeOnMainThread(() =>
                    {
                        SendPropertyChanged(nameof(CountRateStatus));
                    });
                    // Keeps the error text visible for two seconds before IsFinished ends the
                    // step.
                    Task.Delay(2000).Wait();
                }

                // isOk here is the result of the last poll, which is true only when the device
                // signalled finished on a successful read.
                if (isOk)
                {
                    UpdateParameter(rate);
                }
                IsFinished = true;
            });
        }
        #endregion
    }

    public class AmDataCollectCountRateMin : AmGetCountRate
    {
        protected override VvoDeviceCommunication.ProtracStartGetCountRateMode GetMode()
        {
            return VvoDeviceCommunication.ProtracStartGetCountRateMode.AdjustExp;
        }

        /// <summary>
        /// Writes the rate as a float to PointLevelCountRateMin. The local variable takes the value
        /// and becomes Edited only when the device confirms that all values were transmitted;
        /// otherwise it is marked as changed offline. The other subclasses follow the same pattern.
        /// </summary>
        protected override void UpdateParameter(float countRate)
        {
            var instanceVariable = dm.DevData.GetVariable("PointLevelCountRateMin");
            var vvoItem = new VvoDataItemFloat("PointLevelCountRateMin") { Value = countRate };
            var status = dm.VvoCommunication.VvoStack.Write(new VvoDataItem[] { vvoItem }, dm.VvoCommunication.Subaddress, new System.Threading.CancellationTokenSource().Token);
            if (status.CummulativeVvoStatus == CommunicationActionStatus.VvoStatusSum.allValuesTransmitted)
            {
                instanceVariable.ValueDbl = countRate;
                instanceVariable.Status = InstanceVariables.InstanceDataStatusTypes.Edited;
            }
            else
            {
                instanceVariable.SetOfflineChanged();
            }
        }
    }

    public class AmDataCollectCountRateMax : AmGetCountRate
    {
        protected override VvoDeviceCommunication.ProtracStartGetCountRateMode GetMode()
        {
            return VvoDeviceCommunication.ProtracStartGetCountRateMode.AdjustExp;
        }

        /// <summary>
        /// Same write-then-confirm pattern as the minimum, for PointLevelCountRateMax.
        /// </summary>
        protected override void UpdateParameter(float countRate)
        {
            var instanceVariable = dm.DevData.GetVariable("PointLevelCountRateMax");
            var vvoItem = new VvoDataItemFloat("PointLevelCountRateMax") { Value = countRate };
            var status = dm.VvoCommunication.VvoStack.Write(new VvoDataItem[] { vvoItem }, dm.VvoCommunication.Subaddress, new System.Threading.CancellationTokenSource().Token);
            if (status.CummulativeVvoStatus == CommunicationActionStatus.VvoStatusSum.allValuesTransmitted)
            {
                instanceVariable.ValueDbl = countRate;
                instanceVariable.Status = InstanceVariables.InstanceDataStatusTypes.Edited;
            }
            else
            {
                instanceVariable.SetOfflineChanged();
            }
        }
    }
    public class AmDataCollectCountRateStandardization : AmGetCountRate
    {
        protected override VvoDeviceCommunication.ProtracStartGetCountRateMode GetMode()
        {
            return VvoDeviceCommunication.ProtracStartGetCountRateMode.AdjustExp;
        }

        /// <summary>
        /// Same write-then-confirm pattern, storing the rate as StandardizationPulseRate.
        /// </summary>
        protected override void UpdateParameter(float countRate)
        {
            var instanceVariable = dm.DevData.GetVariable("StandardizationPulseRate");
            var vvoItem = new VvoDataItemFloat("StandardizationPulseRate") { Value = countRate };
            var status = dm.VvoCommunication.VvoStack.Write(new VvoDataItem[] { vvoItem }, dm.VvoCommunication.Subaddress, new System.Threading.CancellationTokenSource().Token);
            if (status.CummulativeVvoStatus == CommunicationActionStatus.VvoStatusSum.allValuesTransmitted)
            {
                instanceVariable.ValueDbl = countRate;
                instanceVariable.Status = InstanceVariables.InstanceDataStatusTypes.Edited;
            }
            else
            {
                instanceVariable.SetOfflineChanged();
            }
        }
    }

    public class AmDataCollectCountRateXRayAdjustment : AmGetCountRate
    {
        protected override VvoDeviceCommunication.ProtracStartGetCountRateMode GetMode()
        {
            return VvoDeviceCommunication.ProtracStartGetCountRateMode.AdjustExp;
        }

        protected override void UpdateParameter(float countRate)
        {
            var instanceVariable = dm.DevData.GetVariable("XRayAdjustCountRateMin");
            // The device receives the rate truncated to an integer (1520.6 becomes 1520), while
            // the local variable below keeps the unrounded value.
            var vvoItem = new VvoDataItemFloat("XRayAdjustCountRateMin") { Value = (int)countRate };
            var status = dm.VvoCommunication.VvoStack.Write(new VvoDataItem[] { vvoItem }, dm.VvoCommunication.Subaddress, new System.Threading.CancellationTokenSource().Token);
            if (status.CummulativeVvoStatus == CommunicationActionStatus.VvoStatusSum.allValuesTransmitted)
            {
                instanceVariable.ValueDbl = countRate;
                instanceVariable.Status = InstanceVariables.InstanceDataStatusTypes.Edited;
            }
            else
            {
                instanceVariable.SetOfflineChanged();
            }

            // A second write follows only when the slave output is visible and XRayAdjustMode
            // exists and is 0.
            var arg = dm.CreateDtmMethodArgument();
            var functions = new ProTracFunctions();
            if (functions.XRaySlaveOutputVisible(arg))
            {
                if (arg.Variables.GetVariable("XRayAdjustMode") != null)
                {
                    if (arg.Variables.GetVariable("XRayAdjustMode").ValueInt == 0)
                    {
                        // The maximum is ten times the minimum read from the argument's variables.
                        // For example, a minimum of 150 gives a maximum of 1500, which is written
                        // and stored as an integer.
                        var maxVal = 10 * arg.Variables.GetVariable("XRayAdjustCountRateMin").ValueDbl;
                        instanceVariable = dm.DevData.GetVariable("XRayAdjustCountRateMax");
                        vvoItem = new VvoDataItemFloat("XRayAdjustCountRateMax") { Value = (int)maxVal };
                        status = dm.VvoCommunication.VvoStack.Write(new VvoDataItem[] { vvoItem }, dm.VvoCommunication.Subaddress, new System.Threading.CancellationTokenSource().Token);
                        if (status.CummulativeVvoStatus == CommunicationActionStatus.VvoStatusSum.allValuesTransmitted)
                        {
                            instanceVariable.ValueDbl = (int)maxVal;
                            instanceVariable.Status = InstanceVariables.InstanceDataStatusTypes.Edited;
                        }
                        else
                        {
                            instanceVariable.SetOfflineChanged();
                        }
                    }
                }
            }

        }
    }

    public class AmDataCollectCountRateWeighNullRate : AmGetCountRate
    {
        public AmDataCollectCountRateWeighNullRate()
        {
            // Makes Run use the timed null-rate measurement; GetMode below selects
            // weighCalibrationA for it.
            isNullRate = true;
        }

        protected override VvoDeviceCommunication.ProtracStartGetCountRateMode GetMode()
        {
            return VvoDeviceCommunication.ProtracStartGetCountRateMode.weighCalibrationA;
        }

        protected override void UpdateParameter(float countRate)
        {
            var instanceVariable = dm.DevData.GetVariable("WeighCalibrationNullRate");
            var vvoItem = new VvoDataItemFloat("WeighCalibrationNullRate") { Value = countRate };
            var status = dm.VvoCommunication.VvoStack.Write(new VvoDataItem[] { vvoItem }, dm.VvoCommunication.Subaddress, new System.Threading.CancellationTokenSource().Token);
            if (status.CummulativeVvoStatus == CommunicationActionStatus.VvoStatusSum.allValuesTransmitted)
            {
                instanceVariable.ValueDbl = countRate;
                instanceVariable.Status = InstanceVariables.InstanceDataStatusTypes.Edited;
                // On a confirmed write, the rate also becomes PulseRateLocal's online value.
                dm.DevData.GetVariable("PulseRateLocal").SetOnlineValue(countRate);
            }
            else
            {
                instanceVariable.SetOfflineChanged();
            }
        }
    }
}
