/*
 * Reads a radar level device's echo curves over the VVO stack and turns the received bytes into an
 * echo diagram stored on the request. Run works out which curves to ask for and which firmware
 * features are present, sends the request, then polls until the device has the data ready. It then
 * reads the numbered packets and joins their payloads into one byte list. A reader for the device
 * family (Puls, Flex or Fmcw) decodes the list, and the private Convert helpers scale it into
 * curves and echoes. The family-specific VVO names in pn are set during Run, and TerminateRequest
 * needs them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ModelLibrary.Communication;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP.Model.Communication;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.EchoP3;
using static ZALVAREN.APP.ServiceInterface.EchoCurve;
using static ZALVAREN.APP.ServiceInterface.EchoCurveTypes;
using EchoCurvesSelectionP3 = ZALVAREN.APP.ServiceInterface.EchoCurve.EchoCurvesSelection;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    /// <summary>
    /// Communication function that runs one echo curve readout per Run call. Its fields hold state
    /// for the current run, and some of it carries over to later runs on the same instance.
    /// </summary>
    public class EchoCurveLoaderP3 : CommunicationFunctionBase
    {
        /// <summary>
        /// Firmware thresholds compared with DeviceVersionInfo.Composite of the FirmwareVersion
        /// variable. A composite at or above a threshold turns the matching feature on for Puls
        /// devices.
        /// </summary>
        private const int VersionFalseEchoCurveChangeCounterSupported = 4009902;
        private const int VersionOverfillingDetectionDataSupported = 4040000;
        /// <summary>
        /// Both flags are set on every run before the request is written. They decide whether the
        /// change counter items are added to the request.
        /// </summary>
        private bool overfillingDetectionDataSupported = false;
        private bool falseEchoCurveChangeCounterSupported = false;
        /// <summary>
        /// Set only for Puls4x devices whose SIL check says the curve is supported. It is never
        /// cleared in Run, so a true value stays for later runs on this instance.
        /// </summary>
        private bool silTestCurveSupported = false;
        /// <summary>
        /// Range-checked copies of the device's change counters. A value outside 0..65535 leaves
        /// the old value in place.
        /// </summary>
        private ushort changeCounter = 0;
        private ushort overfillingDetectionChangeCounter = 0;
        /// <summary>
        /// Request parameters written into the device request. guiId tags this readout so that
        /// status, seek and end messages refer to the same session.
        /// </summary>
        private int packetLen;
        private ushort guiId;
        private ushort timeout;
        /// <summary>
        /// Maps logical keys to the VVO variable names of the current device family. It is filled
        /// in Run before the first TerminateRequest can be reached.
        /// </summary>
        private Dictionary<string, string> pn;
        private deviceFamilyTypes deviceFamily;

        /// <summary>
        /// When true, each family branch also serializes the decoded reader data through
        /// EchoDataSerializer for documentation.
        /// </summary>
        public bool PrepareForDocumentation { get; set; } = false;

        /// <summary>
        /// Runs the whole readout in order: request, wait for ready, packet count, packet read,
        /// decode. It returns false for a non-EchoCurveRequestP3 argument, on any failure or on
        /// cancellation. On success, request.Data holds the diagram and the matching ResponseData
        /// property holds the raw reader.
        /// </summary>
        public override bool Run(object data, CancellationTokenSource cancelActivity)
        {
            EchoCurveRequestP3 request = data as EchoCurveRequestP3;
            if (request == null) return false;

            // Determine the supported functionalities
            if (P3Functions.IsPuls4x(Context.DeviceTypeId))
            {
                // The SIL function check curve query is made only for Puls4x devices. For other
                // types silTestCurveSupported keeps whatever value it already had.
                DtmMethodArgument argumentsHelper = DeviceDataModel.DeviceModel.CreateDtmMethodArgument();
                DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(argumentsHelper.Context.FunctionNameSpace);
                PulsP4Functions pulsP4Functions = new PulsP4Functions();
                bool supported = pulsP4Functions.SilFunctionCheckCurveSupported(argumentsHelper);
                if (supported) silTestCurveSupported = true;
            }

            // Determine the requested echo curve types
            // (because the bit coding for echo curve types within the VVO differs between the device families Flex and Puls/Fmcw
            // we have to assign the bits accordingly)
            EchoCurvesP3 curves = (EchoCurvesP3)0;
            // Flex uses only Raw, PullUpFiltered, Baseline, FixedParameter and BaselineDifference.
            // FalseSignal, Detection, OverfillingDetection and the SIL selections in the request
            // are ignored here for Flex.
            if (P3Functions.IsFlex(Context.DeviceTypeId))
            {
                if ((request.Curves & EchoCurvesSelectionP3.Raw) == EchoCurvesSelectionP3.Raw) curves |= EchoCurvesP3.Raw;
                if ((request.Curves & EchoCurvesSelectionP3.PullUpFiltered) == EchoCurvesSelectionP3.PullUpFiltered) curves |= EchoCurvesP3.PullUpFiltered;
                if ((request.Curves & EchoCurvesSelectionP3.Baseline) == EchoCurvesSelectionP3.Baseline) curves |= EchoCurvesP3.Baseline;
                if ((request.Curves & EchoCurvesSelectionP3.FixedParameter) == EchoCurvesSelectionP3.FixedParameter) curves |= EchoCurvesP3.FixedParameter;
                if ((request.Curves & EchoCurvesSelectionP3.BaselineDifference) == EchoCurvesSelectionP3.BaselineDifference) curves |= EchoCurvesP3.BaselineDifference;
            }
            else
            {
                if ((request.Curves & EchoCurvesSelectionP3.Raw) == EchoCurvesSelectionP3.Raw) curves |= EchoCurvesP3.Raw;
                if ((request.Curves & EchoCurvesSelectionP3.FalseSignal) == EchoCurvesSelectionP3.FalseSignal) curves |= EchoCurvesP3.FalseSignal;
                if ((request.Curves & EchoCurvesSelectionP3.PullUpFiltered) == EchoCurvesSelectionP3.PullUpFiltered) curves |= EchoCurvesP3.PullUpFiltered;
                if ((request.Curves & EchoCurvesSelectionP3.FixedParameter) == EchoCurvesSelectionP3.FixedParameter) curves |= EchoCurvesP3.FixedParameter;
                if ((request.Curves & EchoCurvesSelectionP3.Detection) == EchoCurvesSelectionP3.Detection) curves |= EchoCurvesP3.Detection;
                if ((request.Curves & EchoCurvesSelectionP3.OverfillingDetection) == EchoCurvesSelectionP3.OverfillingDetection) curves |= EchoCurvesP3.OverfillingDetection;
                if (silTestCurveSupported)
                {
                    // Asking for either SIL test variant sets the same SilFunctionTest bit. Both
                    // variants are later drawn from one curve using different data records.
                    if ((request.Curves & (EchoCurvesSelectionP3.SilTestWithMedium | EchoCurvesSelectionP3.SilTestWithoutMedium)) != 0)
                    {
                        curves |= EchoCurvesP3.SilFunctionTest;
                        // Only read the test curve if it was not read before
                        if (DevData.GetVariableOrDefault("SilFunctionTestCurve", "Undefined")?.ValueStr == String.Empty)
                        {
                            // The curve body is requested only when the stored
                            // SilFunctionTestCurve string is empty. After a successful read the
                            // Fmcw branch serializes the curve into that variable, so later runs
                            // reuse the stored copy instead.
                            curves |= EchoCurvesP3.SilFunctionTestCurve;
                        }
                    }
                }
            }

            // Initialize the request management
            guiId = (ushort)new Random().Next(1, 65535);
            // 010 is a decimal literal in C#, so the device timeout sent is 10 seconds.
            timeout = 010;                  // s
            // Payload size per packet asked of the device. The read transaction's data array below
            // is sized from it, so the two must change together.
            packetLen = 100;

            // Limits only the request retry loop below to 60 seconds. The status polling and
            // packet loops do not check it.
            TimeoutCheck timeoutCheck = new TimeoutCheck(60);       // timeout of the algorithm in s
            List<byte> echoCurveData = new List<byte>();

            // inits...
            Transaction echoCurveReadTransaction;
            // With packetLen 100, the second content item of the read transaction gets an array
            // length of 98.
            echoCurveReadTransaction = DeviceDataModel.GetEchoCurveReadTransaction(TransactionList);
            // Achtung: die eine Variable muss einen Wert aus der Data Unit haben
            echoCurveReadTransaction.Content[1].ArrayLength = packetLen - 2;

            // Flex and Fmcw use the same variable names, and Puls has its own. Every later status,
            // packet count and end message looks its name up in pn.
            if (P3Functions.IsFlex(Context.DeviceTypeId))
            {
                deviceFamily = deviceFamilyTypes.Flex;
                pn = new Dictionary<string, string>() { { "EchoCurveStatus_GUI_Id", "EchoCurveStatus_GUI_Id" }, { "EchoCurveStatus_Status", "EchoCurveStatus_Status" }, { "PacketCount", "EchoCurveNumberOfPackages_PacketCount" }, { "GUI_ID_END", "EchoCurveTransmissionFinished_GUI_Id" } };
            }
            else if (P3Functions.IsPuls(Context.DeviceTypeId))
            {
                deviceFamily = deviceFamilyTypes.Puls;
                pn = new Dictionary<string, string>() { { "EchoCurveStatus_GUI_Id", "GUI_ID_STATUS" }, { "EchoCurveStatus_Status", "EC_Status" }, { "PacketCount", "PacketCount" }, { "GUI_ID_END", "GUI_ID_END" } };
            }
            else
            {
                deviceFamily = deviceFamilyTypes.Fmcw;
                pn = new Dictionary<string, string>() { { "EchoCurveStatus_GUI_Id", "EchoCurveStatus_GUI_Id" }, { "EchoCurveStatus_Status", "EchoCurveStatus_Status" }, { "PacketCount", "EchoCurveNumberOfPackages_PacketCount" }, { "GUI_ID_END", "EchoCurveTransmissionFinished_GUI_Id" } };
            }

            // Determine if the device firmware supports the FalseEchoCurveChangeCounter (DTM-94)
            if (P3Functions.IsPuls(Context.DeviceTypeId))
            {
                // The firmware version string is parsed once, and both feature thresholds are
                // checked against its Composite value.
                DeviceVersionInfo deviceVersionInfo = new DeviceVersionInfo(DevData.GetVariable("FirmwareVersion").ValueStr, true);
                falseEchoCurveChangeCounterSupported = deviceVersionInfo.Composite >= VersionFalseEchoCurveChangeCounterSupported;
                changeCounter = 0;
                if (falseEchoCurveChangeCounterSupported)
                {
                    int cc = DevData.GetVariable("FalseEchoCurveChangeCounter").ValueInt;
                    // The counter is copied only if it fits a ushort. Otherwise changeCounter
                    // stays at 0 from the line above.
                    if (cc >= 0 && cc <= ushort.MaxValue) changeCounter = (ushort)cc;
                }

                // The overfilling counter is not reset first. An out-of-range value therefore
                // leaves the value from an earlier run.
                overfillingDetectionDataSupported = deviceVersionInfo.Composite >= VersionOverfillingDetectionDataSupported;
                if (overfillingDetectionDataSupported)
                {
                    int cc = DevData.GetVariable("OverfillingDetectionDataChangeCounter").ValueInt;
                    if (cc >= 0 && cc <= ushort.MaxValue) overfillingDetectionChangeCounter = (ushort)cc;
                }
                
                // For Puls, the Detection bit follows firmware support and not the request. It is
                // cleared when the change counter is missing and forced on when it is present.
                if (!falseEchoCurveChangeCounterSupported) curves &= ~EchoCurvesP3.Detection;
                else curves |= EchoCurvesP3.Detection;
            }
            else
            {
                // Fmcw devices always have true echo curves
                falseEchoCurveChangeCounterSupported = true;
                // This branch also covers Flex devices, so Flex and Fmcw always send both counters
                // and always set Detection.
                overfillingDetectionDataSupported = true;
                curves |= EchoCurvesP3.Detection;
            }
            // On Puls firmware below the overfilling threshold, the OverfillingDetection bit is
            // removed even if it was requested.
            if (!overfillingDetectionDataSupported) curves &= ~EchoCurvesP3.OverfillingDetection;

            // A progress of 1 with showProgress true makes the progress display appear. The
            // matching SendProgress(-1, false) calls hide it again.
            SendProgress(1, true);

            // Start the readout of the echo curve
            bool transactionTerminated = false;
            bool transactionSucessful = false;
            // Writes the request and retries every second while the device reports its resources
            // as locked or not free. The loop stops on success, any other VVO status, a
            // communication error, the 60 s timeout or cancellation.
            do
            {
                List<VvoDataItem> downloadVvos = new List<VvoDataItem>() {
                    new VvoDataItemInt("EchoCurveRequest_CurveSelection"){Value = (int)curves },
                    new VvoDataItemInt("EchoCurveRequest_XResolution"){Value = (int)request.XResolution},
                    new VvoDataItemInt("EchoCurveRequest_PacketSize"){Value = packetLen },
                    new VvoDataItemInt("EchoCurveRequest_GUI_Id"){Value = guiId },
                    new VvoDataItemInt("EchoCurveRequest_Timeout"){Value = timeout},
                };
                // The counter sent is read again from DevData on each attempt, not taken from the
                // range-checked changeCounter field.
                if (falseEchoCurveChangeCounterSupported)
                {
                    downloadVvos.Add(new VvoDataItemInt("EchoCurveRequest_FalseSignalCurveChangeCounter") { Value = DevData.GetVariable("FalseEchoCurveChangeCounter").ValueInt });
                }
                if (overfillingDetectionDataSupported)
                {
                    // A missing OverfillingDetectionDataChangeCounter variable is sent as 0, so
                    // the request still has the item.
                    if (DevData.GetVariable("OverfillingDetectionDataChangeCounter") != null) downloadVvos.Add(new VvoDataItemInt("EchoCurveRequest_OverfillingDetectionDataChangeCounter") { Value = DevData.GetVariable("OverfillingDetectionDataChangeCounter").ValueInt });
                    else downloadVvos.Add(new VvoDataItemInt("EchoCurveRequest_OverfillingDetectionDataChangeCounter") { Value = 0 });
                }

                CommunicationActionStatus communicationStatus = VvoStack.Write(downloadVvos, Subaddress, cancelActivity.Token);

                if (communicationStatus.Status==CommunicationActionStatus.StatusValue.Ok)
                {
                    // Only the VVO status of the first item, the curve selection, decides the
                    // outcome for the whole write.
                    if (downloadVvos[0].VvoStatus == 0)
                    {
                        // OK continue
                        transactionSucessful = true;
                        transactionTerminated = true;
                    }
                    else if (downloadVvos[0].VvoStatus == 142 /* VVO_RET_DEV_PLS_RESOURCE_LOCKED */ || downloadVvos[0].VvoStatus == 143 /* VVO_RET_DEV_PLS_RESOURCES_NOT_FREE */ )
                    {
                        // retry
                        Task.Delay(1000).Wait();
                    }
                    else
                    {
                        // cancel
                        transactionTerminated = true;
                    }
                }
                else
                {
                    // Communication error
                    transactionTerminated = true;
                }
            } while (!timeoutCheck.TimeOver && !transactionTerminated && !cancelActivity.IsCancellationRequested);

            // A loop that ended by timeout leaves transactionSucessful false, so it also returns
            // here. Nothing is sent to end the request in that case.
            if (cancelActivity.IsCancellationRequested || transactionSucessful == false) return false;

            SendProgress(5);
            // Waits half a second before the first status poll.
            Task.Delay(500).Wait();

            // Now wait until the HMD finishes processing the echo curve data
            transactionTerminated = false;
            transactionSucessful = false;
            // Polls the status item with no delay between reads. It ends only on a terminal status
            // value, a VVO or communication error, or cancellation.
            do
            {
                VvoDataItemInt readStatusGuiId = new VvoDataItemInt(pn["EchoCurveStatus_GUI_Id"]);
                VvoDataItemInt readStatusStatus = new VvoDataItemInt(pn["EchoCurveStatus_Status"]);
                CommunicationActionStatus communicationStatus = VvoStack.Read(new List<VvoDataItem>() { readStatusGuiId, readStatusStatus }, Subaddress, cancelActivity.Token);
                if (communicationStatus.Status== CommunicationActionStatus.StatusValue.Ok)
                {
                    if (readStatusStatus.VvoStatus == 0)
                    {
                        // Status 0 means still working, 1 means ready, 2 means no curve available
                        // and 3 means cancelled by the device. Any other value is treated as a
                        // failure.
                        switch (readStatusStatus.Value)
                        {
                            case 0:
                                // continue waiting
                                break;

                            case 1:
                                // finished
                                transactionTerminated = true;
                                transactionSucessful = true;
                                break;

                            case 2:
                                // no success (no echo curve available)
                                transactionTerminated = true;
                                transactionSucessful = false;
                                break;

                            case 3:
                                // cancelled by smart device
                                TerminateRequest(guiId);
                                transactionTerminated = true;
                                transactionSucessful = false;
                                break;

                            default:
                                transactionTerminated = true;
                                transactionSucessful = false;
                                break;

                        }
                    }
                    else
                    {
                        // A VVO error on the status item ends the wait without success.
                        transactionTerminated = true;
                    }
                }
                else
                {
                    transactionTerminated = true;
                }
                
            } while (!transactionTerminated && !cancelActivity.IsCancellationRequested);

            // On cancellation the end message is sent if the device had finished or was still
            // working. If cancellation came after a failing status, this is skipped and the check
            // after SendProgress(10) returns false instead.
            if (cancelActivity.IsCancellationRequested && (transactionSucessful || !transactionTerminated))
            {
                TerminateRequest(guiId);
                SendProgress(-1, false);
                return false;
            }

            SendProgress(10);
            if (!transactionSucessful) return false;

            // Determine the number of datasets
            VvoDataItemInt readPacketCount = new VvoDataItemInt(pn["PacketCount"]);
            CommunicationActionStatus commStatusCount = VvoStack.Read(new List<VvoDataItem>() { readPacketCount }, Subaddress, cancelActivity.Token);
            // A communication error aborts here; a count the device did not give ends the request.
            if (commStatusCount.Status != CommunicationActionStatus.StatusValue.Ok) return false;
            // A device-side error on the count or a count of zero or less ends the session. No
            // packets are read in that case.
            if (cancelActivity.IsCancellationRequested || readPacketCount.VvoStatus != 0 || readPacketCount.Value <= 0)
            {
                TerminateRequest(guiId);
                SendProgress(-1, false);
                return false;
            }

            // Read the packets containing echo curve data
            transactionTerminated = false;
            transactionSucessful = false;
            int packetNo = 0;
            // Reads packet after packet, expecting the numbers 0, 1, 2 and so on. The loop has no
            // timeout. It ends when all packets are read, on a VVO error, on cancellation, or by
            // returning on a communication error.
            do
            {
                VvoDataItemInt readPacketNumber = new VvoDataItemInt("EchoCurveRead_PacketNumber");
                VvoDataItemByteArray readData = new VvoDataItemByteArray("EchoCurveRead_Data");
                CommunicationActionStatus communicationStatusRead = VvoStack.Read(new List<VvoDataItem>() { readPacketNumber, readData }, Subaddress, cancelActivity.Token);
                // Only CommunicationError returns at once, and this path sends no end message or
                // final progress. Other non-Ok statuses still go on to the VVO status check.
                if (communicationStatusRead.Status== CommunicationActionStatus.StatusValue.CommunicationError)
                {
                    return false;
                }

                if (readPacketNumber.VvoStatus == 0)
                {
                    // A packet is used only when its number equals the next expected index.
                    // Packets arriving out of order or repeated are thrown away.
                    if (readPacketNumber.Value == packetNo)
                    {
                        // Packets take progress from 10 to just under 100. For example, with 4
                        // packets, packet 2 reports 10 + 180 / 4 = 55 and the last one reports 77.
                        SendProgress(10 + (packetNo * 90) / readPacketCount.Value);
                        echoCurveData.AddRange(readData.Value);
                        packetNo++;
                        if (packetNo >= readPacketCount.Value)
                        {
                            transactionTerminated = true;
                            transactionSucessful = true;
                        }
                    }
                    else
                    {
                        // If packetNo != readPacketNumber.Value then the last read out packet didn't belong to this session
                        bool pointerSuccess = false;
                        // Moves the device's packet pointer back to the expected packet, trying up
                        // to 3 times. packetNo does not change, so the next pass reads again
                        // whether or not the seek worked.
                        int noOfRetries = 3;
                        do
                        {
                            pointerSuccess = SetPacketPointer(packetNo, guiId, cancelActivity);
                        } while (!pointerSuccess && (--noOfRetries) > 0);
                    }
                }
                else
                {
                    // Error on packet number
                    transactionTerminated = true;
                    transactionSucessful = false;
                }

                if (cancelActivity.IsCancellationRequested)
                {
                    transactionTerminated = true;
                    transactionSucessful = false;
                }
            } while (!transactionTerminated);

            // The end message and hidden progress are sent after every loop exit, successful or
            // not.
            TerminateRequest(guiId);
            SendProgress(-1, false);
            if (!transactionSucessful) return false;

            // Convert the curve data to a diagram
            double lengthFactor = 1.0;
            // For Puls devices lengthFactor stays 1.0, so distances and additional values pass
            // through unscaled.
            EchoDiagramP3 diagram = new EchoDiagramP3();
            UnitList unitList = new UnitList(Context.TypeData.UnitTableSelection);
            if (deviceFamily == deviceFamilyTypes.Puls)
            {
                // Puls and Flex read the unit from DeviceUnit, while Fmcw reads it from
                // DeviceUnits_PhysicalValueUnit.
                int deviceUnit = DevData.GetVariable("DeviceUnit").ValueInt;

                ResponseDataReaderPuls echoReader = new ResponseDataReaderPuls();
                echoReader.Read(echoCurveData.ToArray());
                request.ResponseDataPuls = echoReader;

                // AddDataPuls is always created, but it is filled only when the reader decoded
                // additional curve data. Otherwise its properties keep their defaults.
                diagram.AddDataPuls = new AdditionalCurveInformationPulsP3();
                if (echoReader.AddCurveData != null)
                {
                    diagram.AddDataPuls.AddRange = echoReader.AddCurveData.AddRange;
                    diagram.AddDataPuls.Distance = echoReader.AddCurveData.Distance;
                    diagram.AddDataPuls.DistanceStatus = StatusConvert.ToDistanceStatus(echoReader.AddCurveData.DistanceStatus);
                    diagram.AddDataPuls.FocusRangeEnd = echoReader.AddCurveData.FocusRangeEnd;
                    diagram.AddDataPuls.FocusRangeStart = echoReader.AddCurveData.FocusRangeStart;
                    diagram.AddDataPuls.LevelEchoId = echoReader.AddCurveData.LevelEchoId;
                    diagram.AddDataPuls.LevelEchoStatus = StatusConvert.ToEchoStatus(echoReader.AddCurveData.LevelEchoStatus);
                    diagram.AddDataPuls.MaxAdjustment = echoReader.AddCurveData.MaxAdjustment;
                    diagram.AddDataPuls.MinAdjustment = echoReader.AddCurveData.MinAdjustment;
                    diagram.AddDataPuls.VesselHeight = echoReader.AddCurveData.VesselHeight;
                }

                // Each curve the reader decoded becomes one EchoCurve. Curves the reader left null
                // are simply absent from diagram.Curves.
                if (echoReader.DetectionCurve != null) diagram.Curves.Add(ConvertCurve(echoReader.DetectionCurve, EchoCurvesSelection.Detection, lengthFactor));
                if (echoReader.FalseSignalCurve != null) diagram.Curves.Add(ConvertCurve(echoReader.FalseSignalCurve, EchoCurvesSelection.FalseSignal, lengthFactor));
                if (echoReader.OverfillingDetection != null) diagram.Curves.Add(ConvertCurve(echoReader.OverfillingDetection, EchoCurvesSelection.OverfillingDetection, lengthFactor));
                if (echoReader.PullUpFilteredCurve != null) diagram.Curves.Add(ConvertCurve(echoReader.PullUpFilteredCurve, EchoCurvesSelection.Raw, lengthFactor));
                if (echoReader.RawEchoCurve != null) diagram.Curves.Add(ConvertCurve(echoReader.RawEchoCurve, EchoCurvesSelection.FixedParameter, lengthFactor));

                diagram.DistanceUnit = unitList.Unit(deviceUnit);
                // Echoes are replaced only when an echo list was decoded. Otherwise diagram.Echos
                // keeps the value EchoDiagramP3 starts with.
                if (echoReader.EchoList != null) diagram.Echos = ConvertEchos(echoReader.EchoList, (float)lengthFactor);

                if (PrepareForDocumentation) EchoDataSerializer.SerializeP3DataPuls(Context, DevData, echoReader);
            }

            if (deviceFamily == deviceFamilyTypes.Flex)
            {
                float length = 1.0f;
                int deviceUnit = DevData.GetVariable("DeviceUnit").ValueInt;

                // Retrieve the factor for conversion length values from meter to device unit. Length values from echo curve data provided by the device is always in meters
                if (deviceUnit == (int)UnitList.PulsFlexNonStandardUnitCodes.OriginalApplicationUnit_m) deviceUnit = (int)UnitList.HartUnitCodes.Meter;
                if (deviceUnit == (int)UnitList.PulsFlexNonStandardUnitCodes.inh2o68f) deviceUnit = (int)UnitList.PulsFlexNonStandardUnitCodes.inH2O;
                lengthFactor = unitList.ConvertUnit(1.0, UnitList.GetUnitCodeFromHart((int)UnitList.HartUnitCodes.Meter, Context), deviceUnit);
                length = (float)lengthFactor;

                ResponseDataReaderFlex echoReader = new ResponseDataReaderFlex();
                echoReader.Read(echoCurveData.ToArray());
                request.ResponseDataFlex = echoReader;

                diagram.AddDataFlex = new AdditionalCurveInformationFlexP3();

                if (echoReader.AddCurveData != null)
                {
                    // Lengths are multiplied by the unit factor, while echo IDs, statuses and the
                    // interface flag are copied as they are.
                    diagram.AddDataFlex.LevelAdjustmentMax = echoReader.AddCurveData.AbgleichMaxGesamtfuellstand * length;
                    diagram.AddDataFlex.InterfaceAdjustmentMax = echoReader.AddCurveData.AbgleichMaxTrennschicht * length;
                    diagram.AddDataFlex.LevelAdjustmentMin = echoReader.AddCurveData.AbgleichMinGesamtfuellstand * length;
                    diagram.AddDataFlex.InterfaceAdjustmentMin = echoReader.AddCurveData.AbgleichMinTrennschicht * length;
                    diagram.AddDataFlex.LevelEchoID = echoReader.AddCurveData.EchoIDGesamtfuellstand;
                    diagram.AddDataFlex.InterfaceEchoID = echoReader.AddCurveData.EchoIDTrennschicht;
                    diagram.AddDataFlex.LevelEchoStatus = StatusConvert.ToEchoStatus(echoReader.AddCurveData.EchoStatusGesamtfuellstand);
                    diagram.AddDataFlex.InterfaceEchoStatus = StatusConvert.ToEchoStatus(echoReader.AddCurveData.EchoStatusTrennschicht);
                    diagram.AddDataFlex.EndOfEffectiveFalseSignalSuppression = echoReader.AddCurveData.EndeWirksameStoersignalausblendung * length;
                    diagram.AddDataFlex.FocusRangeStart = echoReader.AddCurveData.FokussierbereichAnfang * length;
                    diagram.AddDataFlex.FocusRangeEnd = echoReader.AddCurveData.FokussierbereichEnde * length;
                    diagram.AddDataFlex.InterfaceFocusRangeStart = echoReader.AddCurveData.FokussierbereichTrennschichtAnfang * length;
                    diagram.AddDataFlex.InterfaceFocusRangeEnd = echoReader.AddCurveData.FokussierbereichTrennschichtEnde * length;
                    diagram.AddDataFlex.LevelDistance = echoReader.AddCurveData.MesswertGesamtfuellstand * length;
                    diagram.AddDataFlex.LevelDistanceState = StatusConvert.ToDistanceStatus(echoReader.AddCurveData.MesswertstatusGesamtfuellstand);
                    diagram.AddDataFlex.InterfaceDistanceStatus = StatusConvert.ToDistanceStatus(echoReader.AddCurveData.MesswertstatusTrennschicht);
                    diagram.AddDataFlex.InterfaceDistance = echoReader.AddCurveData.MesswertTrennschicht * length;
                    diagram.AddDataFlex.ProbeEndSafety = echoReader.AddCurveData.SicherheitAmSondenende * length;
                    diagram.AddDataFlex.ProbleLength = echoReader.AddCurveData.SondenLaenge * length;
                    diagram.AddDataFlex.IsInterfaceMeasurement = echoReader.AddCurveData.TrennschichtAktiv;
                }

                if (echoReader.BaselineCurve != null) diagram.Curves.Add(ConvertCurveFlex(echoReader.BaselineCurve, EchoCurvesSelection.Baseline, lengthFactor));
                // The detection data yields two curves with the same Detection type. Index 0 draws
                // the positive thresholds and index 1 draws the negative ones.
                if (echoReader.DetectionCurve != null) diagram.Curves.Add(ConvertCurveFlex(echoReader.DetectionCurve, EchoCurvesSelection.Detection, 0, lengthFactor));
                if (echoReader.DetectionCurve != null) diagram.Curves.Add(ConvertCurveFlex(echoReader.DetectionCurve, EchoCurvesSelection.Detection, 1, lengthFactor));
                if (echoReader.DifferenceBaselineCurve != null) diagram.Curves.Add(ConvertCurveFlex(echoReader.DifferenceBaselineCurve, EchoCurvesSelection.BaselineDifference, lengthFactor));
                if (echoReader.RawEchoCurve != null) diagram.Curves.Add(ConvertCurveFlex(echoReader.RawEchoCurve, EchoCurvesSelection.Raw, lengthFactor));

                diagram.DistanceUnit = unitList.Unit(deviceUnit);
                if (echoReader.EchoList != null) diagram.Echos = ConvertEchos(echoReader.EchoList, length);

                if (PrepareForDocumentation) EchoDataSerializer.SerializeP3DataFlex(Context, DevData, echoReader);

            }

            if (deviceFamily == deviceFamilyTypes.Fmcw)
            {
                int deviceUnit = DevData.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;

                // Retrieve the factor for conversion length values from meter to device unit. Length values from echo curve data provided by the device is always in meters
                if (deviceUnit == (int)UnitList.PulsFlexNonStandardUnitCodes.OriginalApplicationUnit_m) deviceUnit = (int)UnitList.HartUnitCodes.Meter;
                if (deviceUnit == (int)UnitList.PulsFlexNonStandardUnitCodes.inh2o68f) deviceUnit = (int)UnitList.PulsFlexNonStandardUnitCodes.inH2O;
                lengthFactor = unitList.ConvertUnit(1.0, UnitList.GetUnitCodeFromHart((int)UnitList.HartUnitCodes.Meter, Context), deviceUnit);
                float length = (float)lengthFactor;

                ResponseDataReaderFmcw echoReader = new ResponseDataReaderFmcw();
                echoReader.Read(echoCurveData.ToArray());
                request.ResponseDataFmcw = echoReader;

                diagram.AddDataPuls = new AdditionalCurveInformationPulsP3();
                if (echoReader.AddCurveData != null)
                {
                    // Unlike the Puls branch, Fmcw multiplies every length in the additional data
                    // by the unit factor.
                    diagram.AddDataPuls.AddRange = echoReader.AddCurveData.AddRange * length;
                    diagram.AddDataPuls.Distance = echoReader.AddCurveData.Distance * length;
                    diagram.AddDataPuls.DistanceStatus = StatusConvert.ToDistanceStatus(echoReader.AddCurveData.DistanceStatus);
                    diagram.AddDataPuls.FocusRangeEnd = echoReader.AddCurveData.FocusRangeEnd * length;
                    diagram.AddDataPuls.FocusRangeStart = echoReader.AddCurveData.FocusRangeStart * length;
                    diagram.AddDataPuls.LevelEchoId = echoReader.AddCurveData.LevelEchoId;
                    diagram.AddDataPuls.LevelEchoStatus = StatusConvert.ToEchoStatus(echoReader.AddCurveData.LevelEchoStatus);
                    diagram.AddDataPuls.MaxAdjustment = echoReader.AddCurveData.MaxAdjustment * length;
                    diagram.AddDataPuls.MinAdjustment = echoReader.AddCurveData.MinAdjustment * length;
                    diagram.AddDataPuls.VesselHeight = echoReader.AddCurveData.VesselHeight * length;
                }

                if (echoReader.DetectionCurve != null) diagram.Curves.Add(ConvertCurve(echoReader.DetectionCurve, EchoCurvesSelection.Detection, lengthFactor));
                if (echoReader.FalseSignalCurve != null) diagram.Curves.Add(ConvertCurve(echoReader.FalseSignalCurve, EchoCurvesSelection.FalseSignal, lengthFactor));
                if (echoReader.OverfillingDetection != null) diagram.Curves.Add(ConvertCurve(echoReader.OverfillingDetection, EchoCurvesSelection.OverfillingDetection, lengthFactor));
                if (echoReader.PullUpFilteredCurve != null) diagram.Curves.Add(ConvertCurve(echoReader.PullUpFilteredCurve, EchoCurvesSelection.Raw, lengthFactor));
                if (echoReader.RawEchoCurve != null) diagram.Curves.Add(ConvertCurve(echoReader.RawEchoCurve, EchoCurvesSelection.FixedParameter, lengthFactor));

                if (silTestCurveSupported)
                {
                    if (echoReader.SilFunctionTestCurve != null)
                    {
                        // Stores a newly read SIL test curve in DevData. This makes the
                        // empty-string check earlier in Run skip the curve body on later runs.
                        EchoDataSerializer.SerializeEchoCurveFmcw(CurveDataP3.CurveTypesP3.SilFunctionTestCurve, echoReader.SilFunctionTestCurve, DevData, "SilFunctionTestCurve");
                    }

                    if (echoReader.SilFunctionTestDataFmcw != null && silTestCurveSupported)
                    {
                        diagram.SilFunctionTestData = echoReader.SilFunctionTestDataFmcw;
                        CurveDataFmcw curveCandidate = echoReader.SilFunctionTestCurve;
                        // When this read brought only the SIL test data, the curve is taken from
                        // the copy stored in DevData on an earlier run. With neither copy
                        // available, no SIL curves are added.
                        if (curveCandidate == null) curveCandidate = EchoDataSerializer.DeserializeEchoCurveFmcw(EchoDataItem.CurveTypes.SilFunctionTestCurve, DevData, "SilFunctionTestCurve");
                        if (curveCandidate != null)
                        {
                            // One curve is drawn twice, with the offsets of the with-medium and
                            // the without-medium record.
                            diagram.Curves.Add(ConvertCurveSilFunctionTest(curveCandidate, echoReader.SilFunctionTestDataFmcw.WithMedium, EchoCurvesSelection.SilTestWithMedium, lengthFactor));
                            diagram.Curves.Add(ConvertCurveSilFunctionTest(curveCandidate, echoReader.SilFunctionTestDataFmcw.WithoutMedium, EchoCurvesSelection.SilTestWithoutMedium, lengthFactor));
                        }
                    }
                }

                diagram.DistanceUnit = unitList.Unit(deviceUnit);
                if (echoReader.EchoList != null) diagram.Echos = ConvertEchos(echoReader.EchoList, length);
                
                if (PrepareForDocumentation) EchoDataSerializer.SerializeP3DataFmcw(Context, DevData, echoReader);
            }

            // The diagram is stored even if cancellation came late, but the return value then
            // reports false.
            request.Data = diagram;
            return !cancelActivity.IsCancellationRequested;
        }

        /// <summary>
        /// Copies Flex echoes into EchoDataFlexP3, multiplying Distance, Length and Start by the
        /// factor. Amplitude, probabilities and the other values are copied unchanged. Null Items
        /// give an empty array, not null.
        /// </summary>
        private EchoDataP3[] ConvertEchos(EchoDataFlex echoDataFlex, float lengthFactor)
        {
            List<EchoDataFlexP3> echos = new List<EchoDataFlexP3>();

            if (echoDataFlex.Items!=null)
            {
                foreach (EchoDataFlex.EchoFlex echo in echoDataFlex.Items)
                {
                    echos.Add(new EchoDataFlexP3()
                    {
                        Amplitude = echo.Amplitude,
                        Distance = echo.Distance * lengthFactor,
                        Id = echo.Id,
                        Length = echo.Length * lengthFactor,
                        LevelEchoProbability = echo.LevelEchoProbability,
                        Mobility = echo.Mobility,
                        SignalReliability = echo.SignalReliability,
                        Start = echo.Start * lengthFactor,
                        InterfaceEchoProbability = echo.InterfaceEchoProbability,
                    }) ;
                }
            }

            return echos.ToArray();
        }
        /// <summary>
        /// Puls version of the echo conversion with the same scaling rules. It adds the false echo
        /// probability instead of the interface one.
        /// </summary>
        private EchoDataP3[] ConvertEchos(EchoDataPuls echoDataPuls, float lengthFactor)
        {
            List<EchoDataPulsP3> echos = new List<EchoDataPulsP3>();

            if (echoDataPuls.Items != null)
            {
                foreach (EchoDataPuls.Echo echo in echoDataPuls.Items)
                {
                    echos.Add(new EchoDataPulsP3()
                    {
                        Amplitude = echo.Amplitude,
                        Distance = echo.Distance * lengthFactor,
                        Id = echo.Id,
                        Length = echo.Length * lengthFactor,
                        LevelEchoProbability = echo.LevelEchoProbability,
                        Mobility = echo.Mobility,
                        SignalReliability = echo.SignalReliability,
                        Start = echo.Start * lengthFactor,
                        FalseEchoProbability = echo.FalseEchoProb,
                    });
                }
            }

            return echos.ToArray();
        }

        /// <summary>
        /// Builds a threshold curve point by point from paired X and Y arrays. X is multiplied by
        /// the factor and Y is divided by 1,000,000. The loop runs over the X array, so Y must be
        /// at least as long. For example, X 2.0 and Y 500000 with factor 1 give the point (2.0,
        /// 0.5).
        /// </summary>
        private EchoCurve ConvertCurveFlex(DetectionCurveFlex curveData, EchoCurvesSelection curveType, int no, double lengthFactor)
        {
            EchoCurve convertedCurve = new EchoCurve();
            convertedCurve.CurveType = curveType;

            List<EchoCurvePoint> echoPoints = new List<EchoCurvePoint>();
           
            if (no == 0)
            {
                if (curveData.SchwellwertX_positiv != null && curveData.SchwellwertY_positiv != null)
                {
                    for (int i = 0; i < curveData.SchwellwertX_positiv.Length; i++)
                    {
                        echoPoints.Add(new EchoCurvePoint() { Distance = curveData.SchwellwertX_positiv[i] * lengthFactor, Amplitude = (curveData.SchwellwertY_positiv[i]) / 1000000.0 });
                    }
                }
            }
            else
            {
                if (curveData.SchwellwertX_negativ != null && curveData.SchwellwertY_negativ != null)
                {
                    for (int i = 0; i < curveData.SchwellwertX_negativ.Length; i++)
                    {
                        echoPoints.Add(new EchoCurvePoint() { Distance = curveData.SchwellwertX_negativ[i] * lengthFactor, Amplitude = (curveData.SchwellwertY_negativ[i] ) / 1000000.0 });
                    }
                }
            }

            convertedCurve.Points = echoPoints.ToArray();
            return convertedCurve;
        }

        /// <summary>
        /// Expands an uncompressed Flex curve. Distance starts at -XOffset and steps by XScale in
        /// meters before it is multiplied by the factor. Amplitude is (value * YScale + YOffset) /
        /// 1,000,000. For example, value 200, YScale 10 and YOffset 1000 give 0.003.
        /// </summary>
        private EchoCurve ConvertCurveFlex(CurveDataFlex curveData, EchoCurvesSelection curveType, double lengthFactor)
        {
            double distanceOffset = -curveData.XOffset;
            double amplitude;

            EchoCurve convertedCurve = new EchoCurve();
            convertedCurve.CurveType = curveType;

            List<EchoCurvePoint> echoPoints = new List<EchoCurvePoint>();
            if (curveData.Uncompressed != null)
            {
                foreach (short value in curveData.Uncompressed)
                {
                    amplitude = (((double)value * curveData.YScale) + curveData.YOffset) / 1000000.0;
                    echoPoints.Add(new EchoCurvePoint() { Distance = distanceOffset * lengthFactor, Amplitude = amplitude });
                    distanceOffset += curveData.XScale;
                }
            }

            convertedCurve.Points = echoPoints.ToArray();
            return convertedCurve;
        }

        /// <summary>
        /// Overfilling data has no Y offset, so the amplitude is just value * YScale. Distances
        /// step from -XOffset by XScale and are multiplied by the factor.
        /// </summary>
        private EchoCurve ConvertCurve(OverfillingDetectionData curveData, EchoCurvesSelection curveType, double lengthFactor)
        {
            double x = -curveData.XOffset;
            double y;

            EchoCurve diagram = new EchoCurve();
            diagram.CurveType = curveType;

            List<EchoCurvePoint> points = new List<EchoCurvePoint>();
            if (curveData.Uncompressed != null)
            {
                foreach (short value in curveData.Uncompressed)
                {
                    y = (double)value * curveData.YScale;
                    points.Add(new EchoCurvePoint() { Distance = x * lengthFactor, Amplitude = y });
                    x += curveData.XScale;
                }
            }

            diagram.Points = points.ToArray();
            return diagram;
        }

        /// <summary>
        /// For example, with XOffset 5, XScale 0.5 and factor 1, the points lie at distances -5,
        /// -4.5, -4 and so on. Each amplitude is value * YScale + YOffset.
        /// </summary>
        private EchoCurve ConvertCurve(CurveDataPuls curveData, EchoCurvesSelection curveType, double lengthFactor)
        {
            double x = -curveData.XOffset;
            double y;

            EchoCurve diagram = new EchoCurve();
            diagram.CurveType = curveType;

            List<EchoCurvePoint> points = new List<EchoCurvePoint>();
            if (curveData.Uncompressed != null)
            {
                foreach (short value in curveData.Uncompressed)
                {
                    y = (double)value * curveData.YScale + curveData.YOffset;
                    points.Add(new EchoCurvePoint() { Distance = x * lengthFactor, Amplitude = y });
                    x += curveData.XScale;
                }
            }

            diagram.Points = points.ToArray();
            return diagram;
        }

        /// <summary>
        /// Takes the sample values and scales from the curve, but the X and Y offsets from the test
        /// data record. The same curve therefore shifts differently for each record.
        /// </summary>
        private EchoCurve ConvertCurveSilFunctionTest(CurveDataPuls curveData, SilFunctionTestDataRecord data, EchoCurvesSelection curveType, double lengthFactor)
        {
            double x = -data.XOffset;
            double y;

            EchoCurve diagram = new EchoCurve();
            diagram.CurveType = curveType;

            List<EchoCurvePoint> points = new List<EchoCurvePoint>();
            if (curveData.Uncompressed != null)
            {
                foreach (short value in curveData.Uncompressed)
                {
                    y = (double)value * curveData.YScale + data.YOffset;
                    points.Add(new EchoCurvePoint() { Distance = x * lengthFactor, Amplitude = y });
                    x += curveData.XScale;
                }

                // Insert an additional point at a very high distance so that the curve has a constant amplitude left of the chart and no steps in diagram
                if (points.Count>0) points.Insert(0, new EchoCurvePoint() { Distance = -1000, Amplitude = points.First().Amplitude });
            }

            diagram.Points = points.ToArray();
            return diagram;
        }

        /// <summary>
        /// Does nothing when no one listens to OnProgress. A null showProgress is passed on as
        /// null.
        /// </summary>
        private void SendProgress(int percent, bool? showProgress = null)
        {
            if (OnProgress != null)
            {
                OnProgress(new ProgressInformation(percent)
                {
                    Source = "EchoCurveLoader",
                    ShowProgress = showProgress
                });
            }
        }

        /// <summary>
        /// Writes the session ID and the wanted packet number in one write. It returns true only
        /// for an Ok communication status, and the VVO status of each item is not checked.
        /// </summary>
        private bool SetPacketPointer(int packetNo, ushort guiId, CancellationTokenSource cancelActivity)
        {
            CommunicationActionStatus commRes = VvoStack.Write(new List<VvoDataItem>() { new VvoDataItemInt("EchoCurveSeek_GUI_Id") { Value = guiId },
                                new VvoDataItemInt("EchoCurveSeek_PacketNumber") { Value = packetNo } },
                                Subaddress, cancelActivity.Token);
            return (commRes.Status == CommunicationActionStatus.StatusValue.Ok);
        }

        /// <summary>
        /// Uses a new, uncancelled token, so the end message is still written after the activity
        /// has been cancelled. The result of the write is not looked at.
        /// </summary>
        private void TerminateRequest(ushort guiId)
        {
            CommunicationActionStatus commRes = VvoStack.Write(new List<VvoDataItem>() { new VvoDataItemInt(pn["GUI_ID_END"]) { Value = guiId } },
                Subaddress, new CancellationTokenSource().Token);
        }

        /// <summary>
        /// Chosen once per run from the device type ID. It selects the VVO names, the unit variable
        /// and the reader used to decode the data.
        /// </summary>
        private enum deviceFamilyTypes { Puls, Flex, Fmcw }
    }
}
