/*
 * Carries out the device side of the SIL setup, proof and verification assistant pages, and each
 * exported method is looked up by the name in its ExportedMethod attribute. Most methods open a
 * CommunicationToken scope built from cancelActivity and waitForActivity, then write or read
 * VvoDataItem objects through vvoStack on this.Subaddress, passing the token's cancellation token,
 * and copy the device answer into InstanceVariables only after an Ok status. Helper objects from
 * PulsP4Functions or P3Functions supply curve numbers, variable names, time conversion and the
 * encoded work-in-progress data, and DownloadWorkInProgress or UploadWorkInProgress move that
 * data. VerificationSil ends by calling SetupAssistSaveWorkInProgress, and
 * SetupAssistMeasuringChainSimulationStop ends by calling LockAndVerifySilP4, so those pairs run
 * in that order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ModelLibrary.Communication;
using Zalvaren.App.Core.Constants;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Communication;
using ZALVAREN.EddDtmSuite.APP.Model.Mock;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public partial class VvoDeviceCommunication : MethodService<bool>
    {
        #region special method to handle SIL functionality

        /// <summary>
        /// Write the 'EchoCurveStorageStoreCurve_CurveType'.
        /// In the device library 'Setup Assist - Echokurve Level 80%' is handled this value
        /// </summary>
        /// <param name="context"></param>
        /// <param name="instanceVariables"></param>
        /// <param name="dataContainer">null</param>
        /// <returns></returns>
        [Runtime.DtmLibrary.ExportedMethod("SetupAssistSwitchPointValue")]
        public bool SetupAssistSwitchPointValue(Runtime.DtmContext context, InstanceVariables instanceVariables, object dataContainer)
        {
            // Stays false unless the device accepts the write, so a refused write leaves no local
            // variable changed.
            bool result = false;

            using (var comToken = new CommunicationToken(ref this.cancelActivity, this.waitForActivity))
            {
                var functions = new PulsP4Functions();

                // PulsP4Functions returns the curve number as a string, and int.Parse throws if
                // that string is not a plain integer, before anything is sent to the device.
                var curve = int.Parse(functions.GetSetupAssistSwitchPointCurveNo(new DtmMethodArgument(instanceVariables, context, Runtime.Text.TextManager.Dictionary)));
                var data = new VvoDataItemInt("EchoCurveStorageStoreCurve_CurveType")
                {
                    Value = curve
                };
                // Sends one item, the curve type, as the whole write; only the status of the
                // answer is checked.
                var answer = this.vvoStack.Write(new VvoDataItem[] { data }, this.Subaddress, this.cancelActivity.Token);
                if (answer.Status == CommunicationActionStatus.StatusValue.Ok)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Write the 'EchoCurveStorageStoreCurve_CurveType'.
        /// In the device library 'Setup Assist - Echokurve Range Value' is handled this value
        /// </summary>
        /// <param name="context"></param>
        /// <param name="instanceVariables"></param>
        /// <param name="dataContainer">object {string realDistanceEmpty or null value of real distance Empty}</param>
        /// <returns></returns>
        [Runtime.DtmLibrary.ExportedMethod("SetupAssistRangeValue")]
        public bool SetupAssistRangeValue(Runtime.DtmContext context, InstanceVariables instanceVariables, object dataContainer)
        {
            // Same flow as SetupAssistSwitchPointValue; only the PulsP4Functions call that picks
            // the curve number differs.
            bool result = false;

            using (var comToken = new CommunicationToken(ref this.cancelActivity, this.waitForActivity))
            {
                var functions = new PulsP4Functions();
                // The dataContainer argument is not read here; the curve number comes from the
                // instance variables passed through DtmMethodArgument, and int.Parse throws on a
                // non-integer string.
                var curve = int.Parse(functions.GetSetupAssistRangeValueCurveNo(new DtmMethodArgument(instanceVariables, context, Runtime.Text.TextManager.Dictionary)));
                var data = new VvoDataItemInt("EchoCurveStorageStoreCurve_CurveType")
                {
                    Value = curve
                };
                // A status other than Ok returns false without retrying.
                var answer = this.vvoStack.Write(new VvoDataItem[] { data }, this.Subaddress, this.cancelActivity.Token);
                if (answer.Status == CommunicationActionStatus.StatusValue.Ok)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Write the 'EchoCurveStorageStoreCurve_CurveType' = 2.
        /// In the device library 'Setup Assist - Function Test' is handled this value
        /// </summary>
        /// <param name="context"></param>
        /// <param name="instanceVariables"></param>
        /// <param name="dataContainer">null</param>
        /// <returns></returns>
        [Runtime.DtmLibrary.ExportedMethod("SetupAssistFunctionTest")]
        public bool SetupAssistFunctionTest(Runtime.DtmContext context, InstanceVariables instanceVariables, object dataContainer)
        {
            // Unlike the two methods above, the curve type is fixed and needs no helper lookup.
            bool result = false;

            using (var comToken = new CommunicationToken(ref this.cancelActivity, this.waitForActivity))
            {
                // The value 2 is written as it stands; PageUploadSetupAssistReadData later reads
                // curve 2 alone when the function test mode is 1 or 2.
                var data = new VvoDataItemInt("EchoCurveStorageStoreCurve_CurveType")
                {
                    Value = 2
                };
                // Single-item write; the result depends only on the answer status.
                var answer = this.vvoStack.Write(new VvoDataItem[] { data }, this.Subaddress, this.cancelActivity.Token);
                if (answer.Status == CommunicationActionStatus.StatusValue.Ok)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Activate simulation or multidrop simulation on measuring chain
        /// </summary>
        /// <param name="context"></param>
        /// <param name="instanceVariables"></param>
        /// <returns></returns>
        [ExportedMethod("SetupAssistMeasuringChainSimulationStart")]
        public bool SetupAssistMeasuringChainSimulationStart(Runtime.DtmContext context, InstanceVariables instanceVariables)
        {
            // Becomes true only after the device confirms both simulation items, and only then are
            // local variables touched.
            var result = false;

            // Selection 4 switches to the current output simulation; any other value, including 0,
            // keeps the level physical simulation.
            var simSelection = instanceVariables.GetVariable("SetupAssist_SimulationSelection").ValueInt;
            // Text key for the progress popup title shown while the write runs.
            var popupTitle = Runtime.Text.TextManager.Dictionary.Text("jkeller_sId_121112_163323");

            // Default item names; they serve both as device item names and as the matching
            // instance variable names.
            var enableVariableName = "Level_SimulationPhysical_Enable";
            var valueVariableName = "Level_SimulationPhysical_Value";

            // Example: selection 4 writes MainCurrentOutput_Simulation_Enable and _Value, while
            // selection 1, 2 or 3 writes the Level_SimulationPhysical pair.
            if (simSelection == 4)
            {
                enableVariableName = "MainCurrentOutput_Simulation_Enable";
                valueVariableName = "MainCurrentOutput_Simulation_Value";
            }

            // The value the user entered on the assistant page; it is sent unchanged as the
            // simulated value.
            var simulationValue = instanceVariables.GetVariable("SetupAssist_SimulationValue").ValueFloat;

            var simulationEnableVariable = new VvoDataItemInt(enableVariableName);
            var simulationValueVariable = new VvoDataItemFloat(valueVariableName);

            using (var comToken = new CommunicationToken(ref this.cancelActivity, this.waitForActivity))
            {
                // Enable set to 1 switches simulation on; it is written in the same request as the
                // value so both are applied together.
                simulationEnableVariable.Value = 1;
                simulationValueVariable.Value = simulationValue;

                // The progress callback ignores its argument and always raises OnProgress with the
                // popup title, so listeners see a progress popup during the write.
                var answer = this.vvoStack.Write(new VvoDataItem[] { simulationEnableVariable, simulationValueVariable },
                    Subaddress, cancelActivity.Token,
                    p => { OnProgress?.Invoke(new ProgressInformation() { ShowProgress = true, Title = popupTitle }); });

                // Any status other than Ok leaves result false, so the local flags below stay
                // unchanged.
                if (answer.Status == CommunicationActionStatus.StatusValue.Ok)
                {
                    result = true;
                }
            }

            // set local variable (with tracing) if communication successful
            if (result)
            {
                // Mirrors the written values into the instance variables through SetOnlineValue,
                // so the local model matches the device.
                instanceVariables.GetVariable(enableVariableName).SetOnlineValue(simulationEnableVariable.Value);
                instanceVariables.GetVariable(valueVariableName).SetOnlineValue(simulationValueVariable.Value);

                // Marks the simulation as running and as checked; the stop method later clears the
                // active flag but not the checked flag.
                instanceVariables.GetVariable("SetupAssist_SimulationActive").SetOnlineValue(1);
                instanceVariables.GetVariable("SetupAssist_SimulationChecked").SetOnlineValue(1);
            }

            return result;
        }

        /// <summary>
        /// Deactivate simulation or multidrop simulation on measuring chain and sets
        /// NE53 to normal opertaional state
        /// </summary>
        /// <param name="context"></param>
        /// <param name="instanceVariables"></param>
        /// <returns></returns>
        [ExportedMethod("SetupAssistMeasuringChainSimulationStop")]
        public bool SetupAssistMeasuringChainSimulationStop(Runtime.DtmContext context, InstanceVariables instanceVariables)
        {
            // Same pattern as the start method, but switches the chosen simulation off.
            var result = false;

            // Selection 4 picks the current output simulation pair, as in the start method, so
            // stop addresses the same items that start enabled.
            var simSelection = instanceVariables.GetVariable("SetupAssist_SimulationSelection").ValueInt;
            // Text key for the progress popup title during the stop write.
            var popupTitle = Runtime.Text.TextManager.Dictionary.Text("jkeller_sId_121113_161932");

            var enableVariableName = "Level_SimulationPhysical_Enable";
            var valueVariableName = "Level_SimulationPhysical_Value";

            // Must match the branch in SetupAssistMeasuringChainSimulationStart, or stop would
            // write to a different pair of items than start did.
            if (simSelection == 4)
            {
                enableVariableName = "MainCurrentOutput_Simulation_Enable";
                valueVariableName = "MainCurrentOutput_Simulation_Value";
            }
            // Read here, though the value written below is a fixed 4.0f rather than this value.
            var simulationValue = instanceVariables.GetVariable("SetupAssist_SimulationValue").ValueFloat;

            var simulationEnableVariable = new VvoDataItemInt(enableVariableName);
            var simulationValueVariable = new VvoDataItemFloat(valueVariableName);

            using (var comToken = new CommunicationToken(ref this.cancelActivity, this.waitForActivity))
            {
                // Enable 0 switches simulation off, and the value item is written as 4.0f in the
                // same request.
                simulationEnableVariable.Value = 0;
                simulationValueVariable.Value = 4.0f;

                // Progress callback shows the stop title; the write status decides result.
                var answer = this.vvoStack.Write(new VvoDataItem[] { simulationEnableVariable, simulationValueVariable }, Subaddress, cancelActivity.Token,
                    p => { OnProgress?.Invoke(new ProgressInformation() { ShowProgress = true, Title = popupTitle }); });

                // The next call runs whether or not this write succeeded.
                if (answer.Status == CommunicationActionStatus.StatusValue.Ok)
                {
                    // Only marks success of the simulation write; the outcome of
                    // LockAndVerifySilP4 below is not used.
                    result = true;
                }

                // setting up NE53 afterwards
                LockAndVerifySilP4(context, instanceVariables, null);
            }

            // set local variable (with tracing) if communication successful
            if (result)
            {
                // Copies the written enable of 0 and value of 4.0f into the local model only after
                // an Ok answer.
                instanceVariables.GetVariable(enableVariableName).SetOnlineValue(simulationEnableVariable.Value);
                instanceVariables.GetVariable(valueVariableName).SetOnlineValue(simulationValueVariable.Value);

                // Clears the active flag; SetupAssist_SimulationChecked keeps the value set at
                // start.
                instanceVariables.GetVariable("SetupAssist_SimulationActive").SetOnlineValue(0);
            }

            // Reflects the simulation write only.
            return result;
        }

        /// <summary>
        /// P4 function - Starts the SIL functional test or Aborts the SIL functional test 
        /// </summary>
        /// <param name="context"></param>
        /// <param name="instanceVariables"></param>
        /// <param name="dataContainer">null</param>
        /// <returns></returns>
        [Runtime.DtmLibrary.ExportedMethod("PageUploadSetupAssistSilFunctionalTest")]
        public bool PageUploadSetupAssistSilFunctionalTest(Runtime.DtmContext context, InstanceVariables instanceVariables, object dataContainer)
        {
            // Set to true only at the end; every failed device exchange on the way returns false
            // at once.
            bool result = false;

            using (var comToken = new CommunicationToken(ref this.cancelActivity, this.waitForActivity))
            {
                // 1: start, 2: abort
                int functionalTestFunction = instanceVariables.GetVariable("SetupAssist_FunctionTestMode").ValueInt == 1 ? 2 : 1;

                // Mode 1 writes action 2 and any other mode writes action 1, so mode 1 asks for an
                // abort and all other modes start the test.
                var newData = new VvoDataItemInt("SilFunctionalTest_Action") { Value = functionalTestFunction };
                // The progress popup uses a fixed text key as its title during the write.
                var answer = this.vvoStack.Write(new VvoDataItem[] { newData }, this.Subaddress, this.cancelActivity.Token,
                    p => { OnProgress?.Invoke(new ProgressInformation() { ShowProgress = true, Title = Runtime.Text.TextManager.Dictionary.Text("pbauer_sId_211103_144131") }); });

                // return with error if write was not successful
                if (answer.Status != CommunicationActionStatus.StatusValue.Ok)
                {
                    // If the device refuses the action, no polling or result reading happens.
                    return false;
                }

                //  check if function test running 
                //  even in error case
                //  can take 200 seconds
                DateTime endTime = DateTime.UtcNow.AddSeconds(200);
                // Declared outside the loop so the while condition can test the last value read.
                VvoDataItemInt funcTestWriteVar;
                // Polls the action item until it no longer reads 1 or the 200-second limit passes;
                // after the limit the code goes on and reads results as they stand.
                do
                {
                    // A fresh item for each pass, so every check uses a newly read value.
                    funcTestWriteVar = new VvoDataItemInt("SilFunctionalTest_Action");
                    // A failed read during polling ends the method with false and skips reading
                    // results.
                    answer = this.vvoStack.Read(new VvoDataItem[] { funcTestWriteVar }, this.Subaddress, this.cancelActivity.Token);
                    if (answer.Status != CommunicationActionStatus.StatusValue.Ok)
                    {
                        // Returns without touching any result variables.
                        return false;
                    }
                }
                while (funcTestWriteVar.Value == 1 && endTime > DateTime.UtcNow);

                // read check result
                var functions = new DtmMethodArgument(instanceVariables, context, Runtime.Text.TextManager.Dictionary);
                // The same helper is asked twice below whether curve checking is supported, once
                // to pick the items to read and once to decide on region results.
                var pulsP4Functions = new PulsP4Functions();

                // Result item read in both branches; its value drives
                // SetupAssist_FunctionTestResult below.
                var silFunctionalTestFunctionResult = new VvoDataItemInt("SilFunctionalTestResult_Result");
                // When curve checking is supported, the detail items are read in the same request
                // as the result; otherwise only the result is read.
                if (pulsP4Functions.SilFunctionCheckCurveSupported(functions))
                {
                    // Items for the detailed summary; NumberOfRegions sets how many region pairs
                    // are read later.
                    var silFunctionalTestFunctionSelection = new VvoDataItemInt("SilFunctionalTestResult_Selection");
                    var silFunctionalTestFunctionPreconditionFailed = new VvoDataItemInt("SilFunctionalTestResult_PreconditionFailed");
                    var silFunctionalTestFunctionMaxAdjustment = new VvoDataItemFloat("SilFunctionalTestResult_MaxAdjustment");
                    var silFunctionalTestFunctionUpperAdjustmentValid = new VvoDataItemInt("SilFunctionalTestResult_UpperAdjustmentValid");
                    var silFunctionalTestFunctionNumberOfRegions = new VvoDataItemInt("SilFunctionalTestResult_NumberOfRegions");

                    // All six items are read in one request so they come from the same device
                    // answer.
                    answer = this.vvoStack.Read(new VvoDataItem[] { silFunctionalTestFunctionResult, silFunctionalTestFunctionSelection, silFunctionalTestFunctionPreconditionFailed, silFunctionalTestFunctionMaxAdjustment, silFunctionalTestFunctionUpperAdjustmentValid, silFunctionalTestFunctionNumberOfRegions }, Subaddress, cancelActivity.Token);
                    if (answer.Status != CommunicationActionStatus.StatusValue.Ok)
                    {
                        // No local variable is updated if this read fails.
                        return false;
                    }

                    // Stores the summary locally; NumberOfRegions stored here is read back below
                    // to bound the region loop.
                    instanceVariables.GetVariable("SilFunctionalTestResult_Selection").SetOnlineValue(silFunctionalTestFunctionSelection.Value);
                    instanceVariables.GetVariable("SilFunctionalTestResult_PreconditionFailed").SetOnlineValue(silFunctionalTestFunctionPreconditionFailed.Value);
                    instanceVariables.GetVariable("SilFunctionalTestResult_MaxAdjustment").SetOnlineValue(silFunctionalTestFunctionMaxAdjustment.Value);
                    instanceVariables.GetVariable("SilFunctionalTestResult_UpperAdjustmentValid").SetOnlineValue(silFunctionalTestFunctionUpperAdjustmentValid.Value);
                    instanceVariables.GetVariable("SilFunctionalTestResult_NumberOfRegions").SetOnlineValue(silFunctionalTestFunctionNumberOfRegions.Value);
                }
                else
                {
                    // Result-only read when the detailed curve check is not supported.
                    answer = this.vvoStack.Read(new VvoDataItem[] { silFunctionalTestFunctionResult }, Subaddress, cancelActivity.Token);
                    if (answer.Status != CommunicationActionStatus.StatusValue.Ok)
                    {
                        // Returns false before any result is stored.
                        return false;
                    }
                }

                // Sets ValueInt directly, while the assistant's own result variable below uses
                // SetOnlineValue.
                instanceVariables.GetVariable("SilFunctionalTestResult_Result").ValueInt = silFunctionalTestFunctionResult.Value;
                // Maps the device result to the page value: device result 0 gives 2, any other
                // device result gives 1.
                instanceVariables.GetVariable("SetupAssist_FunctionTestResult").SetOnlineValue(silFunctionalTestFunctionResult.Value == 0 ? 2 : 1);

                // Region details are read only for device result 0 with curve checking supported;
                // in that case NumberOfRegions was stored above.
                if (silFunctionalTestFunctionResult.Value == 0 && pulsP4Functions.SilFunctionCheckCurveSupported(functions))
                {
                    // detailed test results
                    for (int i = 1; i <= instanceVariables.GetVariable("SilFunctionalTestResult_NumberOfRegions").ValueInt; i++)
                    {
                        // Items are named by 1-based region index; with NumberOfRegions 3 the loop
                        // reads regions 1, 2 and 3, and with 0 it reads none.
                        var silFunctionalTestFunctionSupportBegin = new VvoDataItemFloat($"SilFunctionalTestRegionResult{i}_Begin");
                        // Begin and end of one region are read together in one request.
                        var silFunctionalTestFunctionSupportEnd = new VvoDataItemFloat($"SilFunctionalTestRegionResult{i}_End");

                        // One read per region; a failure returns false after earlier regions have
                        // already been stored.
                        answer = this.vvoStack.Read(new VvoDataItem[] { silFunctionalTestFunctionSupportBegin, silFunctionalTestFunctionSupportEnd }, Subaddress, cancelActivity.Token);
                        if (answer.Status != CommunicationActionStatus.StatusValue.Ok)
                        {
                            // Regions already stored stay in the local model.
                            return false;
                        }

                        // store variables
                        instanceVariables.GetVariable($"SilFunctionalTestRegionResult{i}_Begin").SetOnlineValue(silFunctionalTestFunctionSupportBegin.Value);
                        // Stored under the same indexed names as the device items.
                        instanceVariables.GetVariable($"SilFunctionalTestRegionResult{i}_End").SetOnlineValue(silFunctionalTestFunctionSupportEnd.Value);
                    }
                }
            }

            // Reached only when the action write and every read succeeded, including the case
            // where polling ended on the time limit.
            result = true;
            return result;
        }

        /// <summary>
        /// P5 function: Read Curve Data and calculate Checksums 
        /// Read Check: Check Function Level Switch Point
        /// Read Check: Check Function Range Value 
        /// </summary>
        /// <param name="context"></param>
        /// <param name="instanceVariables"></param>
        /// <param name="dataContainer"></param>
        /// <returns></returns>
        [Runtime.DtmLibrary.ExportedMethod("PageUploadSetupAssistReadData")]
        [PreventInterruption]
        public bool PageUploadSetupAssistReadData(Runtime.DtmContext context, InstanceVariables instanceVariables, object dataContainer)
        {
            // True only if the checksum read succeeds; each curve read afterwards is combined into
            // it with a logical AND.
            var result = false;

            // The checksum read and all curve reads share this one communication scope.
            using (var comToken = new CommunicationToken(ref this.cancelActivity, this.waitForActivity))
            {
                #region ist checksum like proof

                // The global change counter and the current checksum with its time stamp describe
                // the parameter state now.
                var checksumLockCounter = new VvoDataItemLong("ParameterModificationInfo_GlobalChangeCounter");
                var checksumLockData = new VvoDataItemString("ParameterModificationCurrentChecksum_Crc32Value");
                var checksumLockDate = new VvoDataItemLong("ParameterModificationCurrentChecksum_TimeStamp");

                // Checksum and time stamp recorded at the last lock, read together with the
                // current values for comparison.
                var checksumLockDataLastLock = new VvoDataItemString("ParameterModificationChecksumLastLock_Crc32Value");
                var checksumLockDateLastLock = new VvoDataItemLong("ParameterModificationChecksumLastLock_TimeStamp");


                // All five items come from a single read so the current and last-lock values match
                // one device state.
                var answer = this.vvoStack.Read(new VvoDataItem[]
                {
                    checksumLockCounter, checksumLockData, checksumLockDate,
                    checksumLockDataLastLock, checksumLockDateLastLock
                }, this.Subaddress, cancelActivity.Token);

                // On failure result stays false, but the curve reading below still runs and cannot
                // turn it true.
                if (answer.Status == CommunicationActionStatus.StatusValue.Ok)
                {

                    // update variables
                    instanceVariables.GetVariable("ParameterModificationInfo_GlobalChangeCounter").SetOnlineValue(checksumLockCounter.Value);

                    // The helper is found by the context's function namespace; if it is not
                    // P3Functions only the counter is stored, and result is still set true.
                    var functions = (DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as P3Functions);
                    if (functions != null)
                    {
                        // Offset added to device time stamps before they are turned into the
                        // displayed time.
                        var difference = instanceVariables.GetVariable("ActualTimeDifference").ValueLong;

                        // Current checksum time: device time plus the offset, then converted by
                        // SetLocalTimeToUTC.
                        var timeStamp = functions.SetTimeAddActualTimeDifference(checksumLockDate.Value, difference);
                        var localTimeDate = functions.SetLocalTimeToUTC(timeStamp);

                        instanceVariables.GetVariable("ParameterModificationCurrentChecksum_Crc32Value").SetOnlineValue(checksumLockData.Value);
                        instanceVariables.GetVariable("ParameterModificationCurrentChecksum_TimeStamp").SetOnlineValue(localTimeDate);

                        instanceVariables.GetVariable("ParameterModificationChecksumLastLock_Crc32Value").SetOnlineValue(checksumLockDataLastLock.Value);
                        // Same conversion for the last-lock time stamp, reusing the same offset.
                        timeStamp = functions.SetTimeAddActualTimeDifference(checksumLockDateLastLock.Value, difference);
                        localTimeDate = functions.SetLocalTimeToUTC(timeStamp);
                        instanceVariables.GetVariable("ParameterModificationChecksumLastLock_TimeStamp").SetOnlineValue(localTimeDate);
                    }

                    // Marks the checksum part as done; the curve reads below can only keep or
                    // clear this.
                    result = true;
                }
                #endregion 

                // The selected change value decides which curve indices are read, as an inclusive
                // range.
                int realCurveToReadNo = instanceVariables.GetVariable("SetupAssist_ChangeValueSelection").ValueInt;

                int endCurveIndex;
                int startCurveIndex;

                // Example: selection 1 or 2 reads curves 2 and 3, selection 3 reads curves 2 to 6,
                // and any other selection falls back to the function test mode.
                switch (realCurveToReadNo)
                {
                    case 1:
                    case 2:
                        endCurveIndex = 3;
                        startCurveIndex = 2;
                        break;
                    case 3:
                        endCurveIndex = 6;
                        startCurveIndex = 2;
                        break;
                    default:

                        //  the value which was set during 'SetupAssistFunctionTest' is checked, read only 'Tank bottom'
                        //  the value which was set during 'SetupAssistSwitchPointValue' is checked, read only 'Tank bottom'
                        // 'SetupAssistRangeValue' is not handled because there are no curves written by the secondary pointer

                        if (instanceVariables.GetVariable("SetupAssist_FunctionTestMode").ValueInt == 1 ||
                            instanceVariables.GetVariable("SetupAssist_FunctionTestMode").ValueInt == 2)
                        {
                            // Only curve 2 is read, matching the curve type 2 written by
                            // SetupAssistFunctionTest.
                            endCurveIndex = 2;
                            startCurveIndex = 2;
                        }
                        else
                        {
                            // End index 0 skips curve reading, leaving result as set by the
                            // checksum read.
                            endCurveIndex = 0;
                            startCurveIndex = 0;
                        }
                        break;
                }

                // Guards the loop; indices of 0 mean no curve is read.
                if (endCurveIndex > 0)
                {
                    // Inclusive count; for selection 3 this is 6 - 2 + 1 = 5 curves.
                    var totalCurvesToRead = endCurveIndex - startCurveIndex + 1;
                    // One-based position shown in the progress text, separate from the curve index
                    // itself.
                    var currentCurveIndex = 1;


                    // read checksums
                    for (int i = startCurveIndex; i <= endCurveIndex; i++)
                    {
                        // A new reader for each curve, given this object's stack, subaddress and
                        // the device model's transaction list.
                        var curveReader = new EchoCurveStorage()
                        {
                            Subaddress = Subaddress,
                            Context = context,
                            DevData = instanceVariables,
                            VvoStack = this.VvoStack,
                            TransactionList = DeviceDataModel.DeviceModel.TransactionList,
                        };

                        // Wraps the reader's progress so each message shows position over total,
                        // for example 1/5 to 5/5 across curves 2 to 6.
                        curveReader.OnProgress = p =>
                         {
                             // A null progress object is passed on unchanged without a message.
                             if (p != null)
                             {
                                 // Captures currentCurveIndex, which is raised only after Run
                                 // returns, so all progress from one curve shows the same
                                 // position.
                                 p.Message = string.Format(Runtime.Text.TextManager.Dictionary.Text("tlang_vdsID_13"), $"{currentCurveIndex}/{totalCurvesToRead}");
                             }
                             OnProgress?.Invoke(p);
                         };

                        // AND keeps any earlier failure; a failed curve does not stop the later
                        // curves from being read.
                        result &= curveReader.Run(i, cancelActivity);
                        currentCurveIndex++;
                    }

                    // Clears the progress message once all curves are read.
                    OnProgress?.Invoke(new ProgressInformation() { ShowProgress = true, Message = string.Empty });
                }
            }
            // False if the checksum read or any curve read failed.
            return result;
        }

        /// <summary>
        /// Send user inputs to Device and download to NE53 setup file
        /// </summary>
        /// <param name="context"></param>
        /// <param name="instanceVariables"></param>
        /// <param name="dataContainer">null</param>
        /// <returns></returns>
        [Runtime.DtmLibrary.ExportedMethod("SetupAssistSaveWorkInProgress")]
        public bool SetupAssistSaveWorkInProgress(Runtime.DtmContext context, InstanceVariables instanceVariables, object dataContainer)
        {
            // Stays false unless the download succeeds.
            bool result = false;

            using (var comToken = new CommunicationToken(ref this.cancelActivity, this.waitForActivity))
            {
                var functions = new PulsP4Functions();

                // set to NE53
                var dtmMethodArguments = new DtmMethodArgument(instanceVariables, context, Runtime.Text.TextManager.Dictionary);
                // The helper turns the assistant's instance variables into the byte data that is
                // stored on the device.
                var byteData = functions.SetupAssistWriteWorkInProgressData(dtmMethodArguments);

                // Passes the data with the number 3 to DownloadWorkInProgress; its boolean result
                // is returned unchanged.
                result = DownloadWorkInProgress(byteData, 3);

                // set local state to ok
                if (result)
                {
                    // After a good download the local setup data is marked as downloaded and
                    // unmodified, so it no longer shows as pending.
                    instanceVariables.GetVariable("SetupAssist_Data").Status = InstanceVariables.InstanceDataStatusTypes.DownloadOk;
                    instanceVariables.GetVariable("SetupAssist_Data").Modified = 0;
                }
            }

            return result;
        }

        /// <summary>
        /// Read SIL setup file from NE53
        /// </summary>
        /// <param name="context"></param>
        /// <param name="instanceVariables"></param>
        /// <param name="dataContainer">null</param>
        /// <returns></returns>
        [Runtime.DtmLibrary.ExportedMethod("PageUploadSetupAssistData")]
        public bool PageUploadSetupAssistData(Runtime.DtmContext context, InstanceVariables instanceVariables, object dataContainer)
        {
            // Uploads with the number 4; only the returned byte length is checked here.
            byte[] byteData = UploadWorkInProgress(instanceVariables, 4);

            // only read data -> do not return with error
            if (byteData.Length > 0)
            {
                // An empty upload skips parsing and leaves the assistant variables as they are.
                var functions = new PulsP4Functions();
                var dtmMethodArguments = new DtmMethodArgument(instanceVariables, context, Runtime.Text.TextManager.Dictionary);

                // set to SIL
                functions.SetupAssistReadWorkInProgressData(dtmMethodArguments, ByteArray.BytesToHex(byteData));
            }

            // Always true, so a missing or empty upload does not stop the page from loading.
            return true;
        }

        /// <summary>
        /// Verification of SIL 
        /// </summary>
        /// <param name="context"></param>
        /// <param name="instanceVariables"></param>
        /// <param name="dataContainer">null</param>
        /// <returns></returns>
        [ExportedMethod("VerificationSil")]
        public bool VerificationSil(Runtime.DtmContext context, InstanceVariables instanceVariables, object dataContainer)
        {
            // Replaced at the end by the result of SetupAssistSaveWorkInProgress.
            var result = false;
            // The lock write and the data read share this scope; the later save opens its own
            // after this one is disposed.
            using (var comToken = new CommunicationToken(ref cancelActivity, waitForActivity))
            {
                // Supplies the names of the date parts and the time conversion; the code below
                // uses it without a null check.
                var functions = (DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as P3Functions);
                // Argument for PostReadModificationDate, built from the instance variables and
                // context.
                var functionArgument = new DtmMethodArgument(instanceVariables, context);

                // write lock command
                var silLock = new VvoDataItemInt("AccessProtection_Action_Action")
                {
                    Value = (int)InstanceVariables.SilLockState.SilVerify,
                };

                // write VerificationTypeScope
                var response = this.vvoStack.Write(new VvoDataItem[] { silLock }, this.Subaddress, this.cancelActivity.Token);
                // If the lock command is refused, the method returns false before any state
                // changes, the save or the message.
                if (response.Status != CommunicationActionStatus.StatusValue.Ok)
                {
                    return false;
                }

                // update status of device 
                context.OnlineInfo.LockState = Runtime.DtmContext.DeviceLockStates.SIL;

                // read data
                var loadParamChange = new VvoDataItemString("ParameterModificationChecksumLastLock_Crc32Value");
                // Last-lock checksum and time stamp, read again so the local model shows the
                // values written by this lock.
                var loadParamDate = new VvoDataItemLong("ParameterModificationChecksumLastLock_TimeStamp");

                // Format devicestatus
                var loadDeviceStatus = new VvoDataItemString("DeviceStatusAscii_DeviceStatusAscii");

                // Status items read in the same request so they reflect the state right after
                // locking.
                var namurState = new VvoDataItemInt("NamurState");
                var zalvarenState = new VvoDataItemInt("ZalvarenState");
                var detailedZalvarenState = new VvoDataItemLong("DetailedState");

                var loadGlobalChange = new VvoDataItemLong("ParameterModificationInfo_GlobalChangeCounter");

                // par network data
                var year = functions.GetParNameGlobalChangeYear();
                // Item names for the date parts of the last global change come from P3Functions;
                // the same names are used for the device items and the instance variables.
                var month = functions.GetParNameGlobalChangeMonth();
                var day = functions.GetParNameGlobalChangeDay();
                var hour = functions.GetParNameGlobalChangeHour();
                var minute = functions.GetParNameGlobalChangeMinute();
                var second = functions.GetParNameGlobalChangeSecond();

                var loadYear = new VvoDataItemInt(year);
                var loadMonth = new VvoDataItemInt(month);
                var loadDay = new VvoDataItemInt(day);
                var loadHour = new VvoDataItemInt(hour);
                var loadMinute = new VvoDataItemInt(minute);
                var loadSecond = new VvoDataItemInt(second);


                // All items go into one read so the values come from a single device answer.
                var dataList = new List<VvoDataItem>
                    {
                       
                        loadParamChange,
                        loadParamDate,

                        loadDeviceStatus,

                        namurState,
                        zalvarenState,
                        detailedZalvarenState,

                        loadGlobalChange,

                       // parameter network data
                        loadYear,
                        loadMonth,
                        loadDay,
                        loadHour,
                        loadMinute,
                        loadSecond
                    };

                // The lock state has already been set to SIL in the context before this read, even
                // if the read fails.
                response = this.vvoStack.Read(dataList, this.Subaddress, cancelActivity.Token);

                // write data to device model
                if (response.Status != CommunicationActionStatus.StatusValue.Ok)
                {
                    // Returns before the save, so nothing is stored on the device after a failed
                    // read.
                    return false;
                }
                else
                {
                    // Offset added to the device time stamp, as in PageUploadSetupAssistReadData.
                    var difference = instanceVariables.GetVariable("ActualTimeDifference").ValueLong;

                    // Device time plus offset, then SetLocalTimeToUTC, gives the value stored
                    // below.
                    var timeStamp = functions.SetTimeAddActualTimeDifference(loadParamDate.Value, difference);
                    var localTimeDate = functions.SetLocalTimeToUTC(timeStamp);

                    instanceVariables.GetVariable("ParameterModificationChecksumLastLock_Crc32Value").SetOnlineValue(loadParamChange.Value);
                    instanceVariables.GetVariable("ParameterModificationChecksumLastLock_TimeStamp").SetOnlineValue(localTimeDate);


                    // The date parts must be stored before PostReadModificationDate runs, because
                    // that call formats the date from the instance variables.
                    instanceVariables.GetVariable(year).SetOnlineValue(loadYear.Value);
                    instanceVariables.GetVariable(month).SetOnlineValue(loadMonth.Value);
                    instanceVariables.GetVariable(day).SetOnlineValue(loadDay.Value);
                    instanceVariables.GetVariable(hour).SetOnlineValue(loadHour.Value);
                    instanceVariables.GetVariable(minute).SetOnlineValue(loadMinute.Value);
                    instanceVariables.GetVariable(second).SetOnlineValue(loadSecond.Value);

                    // format date
                    functions.PostReadModificationDate(functionArgument);

                    // Global change counter and the device status are stored after the date
                    // formatting.
                    instanceVariables.GetVariable("ParameterModificationInfo_GlobalChangeCounter").SetOnlineValue(loadGlobalChange.Value);

                    instanceVariables.GetVariable("DeviceStatusAscii_DeviceStatusAscii").SetOnlineValue(loadDeviceStatus.Value);

                    // Device state values copied from the same read.
                    instanceVariables.GetVariable("NamurState").SetOnlineValue(namurState.Value);
                    instanceVariables.GetVariable("ZalvarenState").SetOnlineValue(zalvarenState.Value);
                    instanceVariables.GetVariable("DetailedState").SetOnlineValue(detailedZalvarenState.Value);


                    // reset signal state of test was performed - for toolstate
                    instanceVariables.GetVariable("SetupAssist_ContinueTestActive").ValueInt = 0;
                }
            }

            // save history afterwards
            result = SetupAssistSaveWorkInProgress(context, instanceVariables, dataContainer);

            // set lock state
            if (this.vvoStack is VvoStackMock)
            {
                (this.vvoStack as VvoStackMock).SetSilLockState((int)context.OnlineInfo.LockState);
            }

            // Default message argument sent to listeners after verification.
            var messageKey = "PostPageSetupDocumentation";

            // Only a non-empty string array can change the message; any other container keeps the
            // default.
            if (dataContainer != null && dataContainer is string[] && (dataContainer as string[]).Length > 0)
            {
                // Only the first element is compared; other elements are ignored.
                var arguments = dataContainer as string[];
                if (arguments[0] == "StartSilLockP4Assistent" ||
                    arguments[0] == "StartSilLockForVerifyP4Assistent")
                {
                    // Either of the two start commands switches the message argument to
                    // GenerateSilLockNavigation.
                    messageKey = "GenerateSilLockNavigation";
                }
            }

            // for interaction view - only if silverify was started from library, but not in case of setup assist
            MessagingCenter.Send<VvoDeviceCommunication, string>(this, Zalvaren.App.Core.Constants.NormeBexConstants.Messages.SilDeviceLocked, messageKey);

            // This is the result of the save, not of the lock write or the read.
            return result;
        }

        /// <summary>
        /// P4 Function: if checkbox 'reset data due new sensor measurement' checked, will reset variable in server
        /// </summary>
        /// <param name="context"></param>
        /// <param name="instanceVariables"></param>
        /// <param name="a"></param>
        /// <returns></returns>
        [Runtime.DtmLibrary.ExportedMethod("ProofAssistContinueTestChecked")]
        public bool ProofAssistContinueTestChecked(Runtime.DtmContext context, InstanceVariables instanceVariables, object a)
        {
            // True when the checkbox is not set, so no communication happens and the caller sees
            // success.
            bool result = true;

            // Only the value 1 triggers the delete download.
            if (instanceVariables.GetVariable("ProofAssist_ContinueTestCheck").ValueInt == 1)
            {
                using (var comToken = new CommunicationToken(ref this.cancelActivity, this.waitForActivity))
                {
                    // A helper instance, used only for the delete data.
                    var functions = new PulsP4Functions();

                    // store delete instruction in SIL
                    byte[] byteDataArray = functions.ProofAssistDeleteWorkInProgressData();

                    // Passes the delete data with the number 5 to DownloadWorkInProgress and
                    // returns its result.
                    result = DownloadWorkInProgress(byteDataArray, 5);

                    // set local state to ok
                    if (result)
                    {
                        // After a good download the proof data is marked as downloaded and
                        // unmodified.
                        instanceVariables.GetVariable("ProofAssist_Data").Status = InstanceVariables.InstanceDataStatusTypes.DownloadOk;
                        instanceVariables.GetVariable("ProofAssist_Data").Modified = 0;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Not an exported method; it returns success and hands out the state text through the out
        /// parameter.
        /// </summary>
        public bool ReadDetailedZalvarenStatesP4(out string detailedZalvarenStates)
        {
            // The out parameter starts empty, so callers get an empty string when loading fails.
            var result = false;
            detailedZalvarenStates = string.Empty;

            using (var comToken = new CommunicationToken(ref this.cancelActivity, this.waitForActivity))
            {
                // One-element buffer that the loader fills; only its first entry is used.
                var states = new string[1];

                // The lists, data and context come from DeviceDataModel.DeviceModel, not from
                // arguments, while the stack and subaddress come from this object.
                var loader = new DetailedZalvarenStatesLoader
                {
                    VvoStack = this.vvoStack,
                    Subaddress = Subaddress,
                    TransactionList = DeviceDataModel.DeviceModel.TransactionList,
                    ParameterList = DeviceDataModel.DeviceModel.ParameterList,
                    DevData = DeviceDataModel.DeviceModel.DevData,
                    Context = DeviceDataModel.DeviceModel.Context
                };

                // The loader runs with this object's cancelActivity, so cancelling the activity
                // can stop it.
                result = loader.Run(states, cancelActivity);

                if(result)
                {
                    // Copied only on success; after a failure the out value stays empty.
                    detailedZalvarenStates = states[0];
                }
            }

            return result;
        }

        #endregion
    }
}
