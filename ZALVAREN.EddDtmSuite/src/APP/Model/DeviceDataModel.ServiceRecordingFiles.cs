/*
 * Writes the service recording files for a device. The event log is read once, while the scheduler
 * is paused, and written straight away as an ASCII EventHistory file. Trend, echo and impedance
 * curve recordings work differently. Each one prepares its manager with a file, then registers a
 * CommunicationJob with the Scheduler. Every time the scheduler runs that job, it reads from the
 * device and passes the result to the manager. The trend job can also write a peak indicator file
 * after each read. The class also holds the connection state enum and static feature switches
 * shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public partial class DeviceDataModel : IDiagnosis
    {
        /// <summary>
        /// Each state has an explicit integer value, so a name keeps its number even if the members
        /// are reordered.
        /// </summary>
        public enum States : int
        {
            NotConnected = 0,
            Sleeping = 1,
            Connecting = 2,
            Authenticated = 3,
            Ready = 4,
            Reconnecting = 5,
            BlReset = 6,
            Closed = 7,
            CommErrMV = 8,
        }

        /// <summary>
        /// Returns true only when the event history file was written. It returns false when the
        /// check for new data fails, when cancelled, when the read fails, when the cache is still
        /// empty, or when any exception occurs, because exceptions are swallowed here. The progress
        /// callback gets a null text and only the percentage.
        /// </summary>
        private bool ServiceRecordingReadEventLog(string fileName, Action<string, int> progressCallback, CancellationToken cancel)
        {
            bool success = false;
            bool paused = false;
            try
            {
                ServiceResult result = ServiceResult.Success;
                // The scheduler is paused so the log read does not interleave with scheduled jobs.
                // It is resumed on every path, including an early return or an exception.
                Scheduler.Pause();
                paused = true;
                bool readRequired;
                // An empty cache means nothing has been read yet, so a full read is needed without
                // asking the device for new data.
                if (_accumulatedEventListCache.Count == 0)
                {
                    readRequired = true;
                }
                else if (CheckForNewEventData(out readRequired) == ServiceResult.Error)
                {
                    Scheduler.Resume();
                    return false;
                }
                // When no read is needed, result stays Success and the cached entries alone are
                // written to the file.
                if (readRequired)
                {
                    result = ReadEventLog(out EventLog eventLog, (int p) =>
                    {
                        // Only the percentage is forwarded. The text argument is always null.
                        progressCallback?.Invoke(null, p);
                    }, cancel);
                }
                Scheduler.Resume();
                // Clearing the flag stops the catch block from resuming the scheduler a second
                // time if building or writing the file throws.
                paused = false;
                // Cancellation is checked only after resuming, so the scheduler is running again
                // whenever this returns.
                if (cancel.IsCancellationRequested)
                {
                    return false;
                }
                if (result == ServiceResult.Success && _accumulatedEventListCache.Count > 0)
                {
                    DtmMethodsBase methods = DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace);
                    DtmMethodArgument argument = CreateDtmMethodArgument();
                    DateTime now = DateTime.Now;
                    string serialNumber = argument.Variables.GetVariable("Serialnumber").ValueStr;
                    // DeviceType is used when it exists, otherwise DeviceTypeId.
                    string deviceType = argument.Variables.Exists("DeviceType") ? argument.Variables.GetVariable("DeviceType").ValueStr : argument.Variables.GetVariable("DeviceTypeId").ValueStr;
                    // The timestamp counts seconds since 1970-01-01 using local DateTime.Now, so
                    // it reflects local time. For example, a local time of 1970-01-01 00:01:40
                    // gives 100. SerialNumber comes from DevData. SerialNumberAscii uses the ASCII
                    // variable only when the function set reports it is available, and otherwise
                    // falls back to the same DevData serial.
                    EventHistory history = new EventHistory(_accumulatedEventListCache.Count, 2, (long)now.Subtract(new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds)
                    {
                        DeviceName = argument.Variables.GetVariable("DeviceName").ValueStr,
                        DeviceTag = argument.Variables.GetVariable("DeviceTag").ValueStr,
                        DeviceTypeNo = deviceType,
                        SerialNumber = DevData.GetVariable("Serialnumber").ValueStr,
                        SerialNumberAscii = methods.SerialnumberAsciiAvailable() ? argument.Variables.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr : DevData.GetVariable("Serialnumber").ValueStr,
                        DtmVersion = Context.DtmVersion
                    };
                    // The history is sized to the cache count, so each cached entry fills exactly
                    // one slot, in the same order.
                    for (int index = 0; index < _accumulatedEventListCache.Count; index++)
                    {
                        history[index] = _accumulatedEventListCache[index];
                    }
                    // Encoding.ASCII replaces any non-ASCII character with '?' in the written
                    // file.
                    System.IO.File.WriteAllText(fileName, history.Serialize(), System.Text.Encoding.ASCII);
                    success = true;
                }
            }
            catch (Exception)
            {
                // The flag is true only between Pause and the normal Resume, so an exception
                // outside that span leaves the scheduler alone.
                if (paused)
                {
                    Scheduler.Resume();
                }
            }
            return success;
        }

        /// <summary>
        /// Returns true once the trend file is created and the reader job is registered. The actual
        /// reads happen later, each time the scheduler runs the job, and their outcome is not
        /// reported back here. Any exception during setup gives false.
        /// </summary>
        private bool ServiceRecordingCreateTrend(string trendFileName, string peakIndicatorsFileName, CancellationToken cancel)
        {
            try
            {
                AppTrendManager appTrendManager = ServiceRecordingManager.TrendManager;
                appTrendManager.SetEnv(DevData, ParameterList, Context, Dictionary);
                appTrendManager.CreateTrend(trendFileName);
                // Resolves a data item for each measurement parameter named by the trend manager.
                VvoDataItem[] dataItems = appTrendManager.MeasurementParameters.Select((string item) => GetDataItem(item, ParameterList, TransactionList, DevData, Context, 0, null)).ToArray();
                Scheduler.RegisterServiceRecordingTrendReader(new CommunicationJob()
                {
                    ExecuteJob = (CancellationTokenSource _) =>
                    {
                        // Each run first lists the available measurement descriptors, then
                        // requests values for all of them in one call.
                        ServiceResult result = ReadMeasurementValuesList(out IEnumerable<MeasurementValueDescriptor> descriptors, false);
                        // The token comes from the caller of ServiceRecordingCreateTrend. Once it
                        // is cancelled, every later run stops after listing descriptors and never
                        // updates the trend.
                        if (cancel.IsCancellationRequested)
                            return;
                        if (result == ServiceResult.Success && descriptors.Count() > 0)
                        {
                            // A null peak file name turns off both peak value reads and the peak
                            // indicator file.
                            bool readPeakValues = peakIndicatorsFileName != null;
                            List<MeasurementValueRequest> requests = new List<MeasurementValueRequest>();
                            foreach (MeasurementValueDescriptor descriptor in descriptors)
                            {
                                requests.Add(new MeasurementValueRequest()
                                {
                                    ID = descriptor.ID,
                                    ReadPeakValues = readPeakValues
                                });
                            }
                            result = ReadMeasurementValues(requests, out IEnumerable<MeasurementValue> values, cancel);
                            if (result == ServiceResult.Success && values != null)
                            {
                                appTrendManager.UpdateTrend(values.ToList());
                                if (readPeakValues)
                                {
                                    // Runs after every successful trend update, so the peak
                                    // indicator file is written again on each run.
                                    ServiceRecordingReadPeakIndicators(peakIndicatorsFileName);
                                }
                            }
                        }
                    },
                    Id = "Trend"
                });
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Succeeds only if initialization works, yields a non-null object, at least one peak
        /// indicator or comparison echo is added from device data, and serialization reports
        /// success.
        /// </summary>
        public bool ServiceRecordingReadPeakIndicators(string peakIndicatorsFileName)
        {
            bool success = false;
            if (InitializePeakIndicators(out PeakIndicators peakIndicators))
            {
                if (peakIndicators != null)
                {
                    bool added = AddPeakIndicatorsAndComparisonEchoFromDeviceData(peakIndicators);
                    if (added)
                    {
                        success = peakIndicators.Serialize(peakIndicatorsFileName);
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Returns true once the echo file is created and the reader job is registered. Uploads
        /// happen later, on each scheduler run. Any exception during setup gives false.
        /// </summary>
        private bool ServiceRecordingCreateEcho(string fileName, CancellationToken cancel)
        {
            try
            {
                AppEchoManager appEchoManager = ServiceRecordingManager.EchoManager;
                appEchoManager.SetEnv(DevData, Context, Dictionary);
                appEchoManager.CreatEcho(fileName);
                // The request is created once, and the same object is passed to every upload and
                // then to SetDataItems.
                object req = appEchoManager.GetEchoCurveRequest();
                Scheduler.RegisterServiceRecordingEchoReader(new CommunicationJob()
                {
                    ExecuteJob = (CancellationTokenSource _) =>
                    {
                        // Progress goes through the static VvoCommunication.OnProgress, not
                        // through a callback parameter.
                        bool uploaded = VvoCommunication.EchoUpload(Context, DevData, TransactionList, req, (int p) =>
                        {
                            VvoCommunication.OnProgress?.Invoke(new ProgressInformation()
                            {
                                Percent = p
                            });
                        }, false);
                        if (cancel.IsCancellationRequested)
                            return;
                        if (uploaded && req != null)
                        {
                            appEchoManager.SetDataItems(req);
                        }
                    },
                    Id = "Echo"
                });
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false without registering a job when StartServiceRecord rejects the request. Any
        /// exception during setup also gives false.
        /// </summary>
        private bool ServiceRecordingReadImpedanceCurve(string fileName, CancellationToken cancel)
        {
            try
            {
                AppImpedanceCurveManager impedanceCurveManager = ServiceRecordingManager.ImpedanceCurveManager;
                impedanceCurveManager.SetEnv(DevData, Context, Dictionary);
                // Uses the enum's default value, the member equal to zero, for the X resolution.
                RequestImpedanceCurvesPoint curveRequest = new RequestImpedanceCurvesPoint()
                {
                    XResolution = default(EnumImpedanceCurveXResolution),
                    ImpedanceCurveUpload = false
                };
                impedanceCurveManager.NewFile(fileName);
                if (!impedanceCurveManager.StartServiceRecord(curveRequest))
                {
                    return false;
                }
                Scheduler.RegisterServiceRecordingImpedancCurveReader(new CommunicationJob()
                {
                    ExecuteJob = (CancellationTokenSource _) =>
                    {
                        // The same curveRequest is passed to every upload, and its Data is added
                        // as one shot after each successful run.
                        bool uploaded = VvoCommunication.ImpedanceCurveUpload(Context, DevData, curveRequest, TransactionList);
                        if (cancel.IsCancellationRequested)
                            return;
                        if (uploaded && curveRequest != null)
                        {
                            impedanceCurveManager.AddShot(curveRequest.Data);
                        }
                    },
                    Id = "ImpedanceCurve"
                });
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Static, so a single adapter reference is shared by every DeviceDataModel.
        /// </summary>
        private static IBluetoothAdapter _bluetoothAdapter = null;
        /// <summary>
        /// These switches are static and mutable, so changing one affects every instance in the
        /// process.
        /// </summary>
        public static bool FeatureShowBerechnungsassistent = true;
        public static bool FeatureEnableBerechnungsassistent = true;
        public static bool FeatureAutoSortedDeviceList = false;
        public static string FeatureScanFilter = null;
        public static bool FeatureBackupAndRestoreSendMail = false;
        public static bool FeatureFlagAutoServiceLogin = false;
        public static bool FeatureFlagVvoEncryption = true;
        public static bool IgnoreBluetoothConnectableInfo = false;
        public static bool DisconnectOnSleep = false;
        public static bool CommunicateInSleepState = true;
        /// <summary>
        /// The names are static readonly, so they are read at run time rather than copied in as
        /// constants.
        /// </summary>
        public static readonly string PlicscomVersionParameter = "PlicscomVersion";
        public static readonly string PlicscomSerialnumberParameter = "PlicscomSerialnumber";
    }
}
