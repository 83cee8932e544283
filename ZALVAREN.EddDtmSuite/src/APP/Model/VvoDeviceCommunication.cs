/*
 * Runs SIL locking and verification sequences, plus a few dynamic-value and statistics reads, over
 * the shared vvoStack for one device Subaddress, with cancelActivity as the shared cancellation
 * source. LockAndVerifySilProtrac writes and activates a new PIN, locks the device, then fills the
 * SilLockAndVerifyData it received with a compare string and two lists of verify parameters read
 * by index. LockAndVerifySilP4 locks through a LockPlicsV2 request when the device is in the P4
 * state, then calls ReadVerifyParameterP3P4 and packs silData into a LockingResult stored in an
 * instance variable. The remaining exported methods each hold a CommunicationToken while they
 * either delegate to a loader from the Communication namespace or read per-block statistics
 * strings into instance variables. In the locking sequences a failed step returns false at once,
 * so each later step runs only after the earlier ones succeeded.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Robotics.Mobile.Core.Bluetooth.LE;


using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime;

using Communication = ZALVAREN.EddDtmSuite.APP.Model.Communication;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public partial class VvoDeviceCommunication : MethodService<bool>
    {

        #region <<< LockAndVerifySilProtrac >>>

        /// <summary>
        /// Read verify parameter for a P3 and a P4X Device. Message depends on DeviceType.
        /// </summary>
        /// <param name="context">DtmContext</param>
        /// <param name="silData">SilLockAndVerifyData collects data for documentation</param>
        /// <param name="language">UI language</param>
        /// <param name="instanceVariables">Instance variable for device</param>
        /// <returns>true - reading was successful., false - reading was not possible</returns>
        private bool ReadVerifyParameterP3P4(DtmContext context, SilLockAndVerifyData silData, int language, InstanceVariables instanceVariables)
        {
            // One status variable is reused for every read and write below; each check looks at
            // both the transport Status and the CummulativeVvoStatus, which sums the per-item
            // results of that call.
            CommunicationActionStatus readState;

            // The two device kinds differ only in the third item read here: Puls4x devices report
            // whether a false-signal action was performed, P3 devices report whether a function
            // check is required.
            if (P3Functions.IsPuls4x(context.DeviceTypeId))
            {
                #region **** calculate string for crc (p4x) ****
                VvoDataItemString fontCheckText = new VvoDataItemString("VerifyString_VerifyString");
                VvoDataItemString csrSerialnumber = new VvoDataItemString("SerialNumberString_SerialNumber");
                var faceState = new VvoDataItemInt("FalseSignalComplexAction_Performed");
                // The three items travel in one request, and their values are available on the
                // item objects once Read returns.
                readState = vvoStack.Read(
                    new VvoDataItem[]{ fontCheckText, csrSerialnumber, faceState },
                    Subaddress, cancelActivity.Token);
                // A communication error, any item not Ok, or a pending cancellation ends the
                // method with false, leaving silData partly filled.
                if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError ||
                    readState.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok || cancelActivity.IsCancellationRequested)
                    return false;
                silData.FontCheckText = fontCheckText.Value;
                silData.Serialnumber = csrSerialnumber.Value;
                // Puls4x devices do not supply a function-check flag, so 0 is recorded for them.
                silData.FunctionCheckRequired = 0;
                #endregion

                // The null-conditional call skips the update when the instance set has no such
                // variable.
                instanceVariables.GetVariable("FalseSignalComplexAction_Performed")?.SetOnlineValue(faceState.Value);

                #region **** Echokurve lesen (P4x) ****
                // The echo curve is loaded for documentation only when the device reports the
                // action as performed (value 1); the loader's Run result does not affect this
                // method's return value.
                if (faceState.Value == 1)
                {
                    // The loader works on the same stack, subaddress and transaction list as this
                    // service, so its traffic goes to the same device.
                    var curveLoader = new Communication.EchoCurveLoaderP3
                    {
                        Context = context,
                        DevData = instanceVariables,
                        VvoStack = vvoStack,
                        Subaddress = Subaddress,
                        TransactionList = DeviceDataModel.DeviceModel.TransactionList,
                        PrepareForDocumentation = true
                    };
                    // Forwards the loader's progress to this service's OnProgress; the
                    // null-conditional allows for no subscriber being attached at the time of the
                    // callback.
                    curveLoader.OnProgress = p => { OnProgress?.Invoke(p); };

                    var curveRequest = new Communication.EchoCurveRequestP3
                    {
                        Curves = ZALVAREN.APP.ServiceInterface.EchoCurve.EchoCurvesSelection.BaselineCurveAndEnvelope
                    };

                    curveLoader.Run(curveRequest, cancelActivity);

                    // The request object itself is stored on the device model once Run returns.
                    DeviceDataModel.DeviceModel.StoredEchoCurve = curveRequest;
                }
                #endregion

            }
            else
            {
                #region **** calculate string for crc (p3) ****
                VvoDataItemString fontCheckText = new VvoDataItemString("VerifyString_VerifyString");
                VvoDataItemString csrSerialnumber = new VvoDataItemString("SerialNumberString_SerialNumber");
                var functionCheckRequired = new VvoDataItemInt("VerificationControl_FunctionCheckRequired");
                readState = vvoStack.Read(
                    new VvoDataItem[] { fontCheckText, csrSerialnumber, functionCheckRequired },
                    Subaddress, cancelActivity.Token);
                if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError ||
                    readState.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok || cancelActivity.IsCancellationRequested)
                    return false;
                silData.FontCheckText = fontCheckText.Value;
                silData.Serialnumber = csrSerialnumber.Value;
                // For P3 devices the device-reported function-check flag is kept, unlike the
                // Puls4x branch, which forces 0.
                silData.FunctionCheckRequired = functionCheckRequired.Value;
                #endregion

            }


            #region **** Verify data (P3) ****
            // Both verification passes follow the same protocol: write selection and language,
            // poll the request state until it reads 1, read the text count, then read that many
            // name/value pairs; only the selection value differs between the passes.
            VvoDataItemInt selectParameter1 = new VvoDataItemInt("VerificationRequest_Selection") { Value = 0 }; // 0 = sil relevant verify parameter
            VvoDataItemInt setLanguage1 = new VvoDataItemInt("VerificationRequest_VerificationLanguage") { Value = language };

            // Selection and language go out in one write, so the device gets both before the
            // request-state poll starts.
            readState = vvoStack.Write(new VvoDataItem[] { selectParameter1, setLanguage1 }, Subaddress, cancelActivity.Token);

            if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError ||
                readState.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok || cancelActivity.IsCancellationRequested)
                return false;

            // The poll has no iteration limit; it ends when the state reads 1, on a failed read,
            // or on cancellation, and the cancellation case falls through to the count read
            // instead of returning.
            var verificationProcess = new VvoDataItemInt("VerificationRequestState_State");
            do
            {
                // Each pass rereads the same item, so its Value always holds the latest state the
                // device reported.
                readState = vvoStack.Read(verificationProcess, Subaddress, cancelActivity.Token);
                if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError ||
                    readState.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                    return false;
            } while (verificationProcess.Value != 1 && !cancelActivity.IsCancellationRequested);
            // The count tells how many name/value pairs the device has prepared for the selection
            // just written.
            var verifyCount = new VvoDataItemInt("VerificationTextCount_Count");
            readState = vvoStack.Read(verifyCount, Subaddress, cancelActivity.Token);
            if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError ||
                readState.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                return false;

            // readback Protrac locking SIL relevant verify parameter.
            var resVerify = new List<SilLockAndVerifyData.VerifyParameter>();
            // The loop is capped at 256 entries; for example a count of 300 yields 256 entries,
            // and a count of 0 or less yields an empty array.
            for (int idx = 0; idx < verifyCount.Value && idx < 256; idx++)
            {
                // No index is written before these reads; each pass repeats the same two-item read
                // and records whatever it returns.
                var verifyName = new VvoDataItemString("VerificationName_VerificationName");
                var verifyValue = new VvoDataItemString("VerificationValue_VerificationValue");
                readState = vvoStack.Read(new VvoDataItem[] { verifyName, verifyValue }, Subaddress, cancelActivity.Token);
                if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError ||
                    readState.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok || cancelActivity.IsCancellationRequested)
                    return false;
                // Numbers are 1-based, so the first read (idx 0) is stored as No 1.
                resVerify.Add(new SilLockAndVerifyData.VerifyParameter() { No = idx + 1, Name = verifyName.Value, Value = verifyValue.Value });
            }

            // The array is assigned only after every entry was read, so an early return leaves the
            // previous SilRelevantParameter value in place.
            silData.SilRelevantParameter = resVerify.ToArray();

            // read number of changed SIL relevant parameter.
            var nChangedSil = new VvoDataItemString("VerificationTextCountString_TextCount");
            // The changed-parameter count is read as a string and stored unparsed.
            readState = vvoStack.Read(nChangedSil, Subaddress, cancelActivity.Token);
            
            if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError ||
                readState.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                return false;

            silData.NumberOfChangedSilParameter = nChangedSil.Value;

            // The second pass repeats the protocol with selection 1 and the same language.
            selectParameter1 = new VvoDataItemInt("VerificationRequest_Selection") { Value = 1 }; // 1 = non sil relevant verify parameter
            setLanguage1 = new VvoDataItemInt("VerificationRequest_VerificationLanguage") { Value = language };

            readState = vvoStack.Write(new VvoDataItem[] { selectParameter1, setLanguage1 }, Subaddress, cancelActivity.Token);

            if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError ||
                readState.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok || cancelActivity.IsCancellationRequested)
                return false;

            // A fresh state item is used so the poll cannot end on the value 1 left over from the
            // first pass.
            verificationProcess = new VvoDataItemInt("VerificationRequestState_State");
            do
            {
                readState = vvoStack.Read(verificationProcess, Subaddress, cancelActivity.Token);
                if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError ||
                    readState.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                    return false;
            } while (verificationProcess.Value != 1 && !cancelActivity.IsCancellationRequested);
            verifyCount = new VvoDataItemInt("VerificationTextCount_Count");
            readState = vvoStack.Read(verifyCount, Subaddress, cancelActivity.Token);
            if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError ||
                readState.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                return false;

            // readback Protrac locking Non SIL relevant verify parameter.
            resVerify = new List<SilLockAndVerifyData.VerifyParameter>();
            // Same 256-entry cap as in the SIL pass.
            for (int idx = 0; idx < verifyCount.Value && idx < 256; idx++)
            {
                var verifyName = new VvoDataItemString("VerificationName_VerificationName");
                var verifyValue = new VvoDataItemString("VerificationValue_VerificationValue");
                readState = vvoStack.Read(new VvoDataItem[] { verifyName, verifyValue }, Subaddress, cancelActivity.Token);
                if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError ||
                    readState.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok || cancelActivity.IsCancellationRequested)
                    return false;
                resVerify.Add(new SilLockAndVerifyData.VerifyParameter() { No = idx + 1, Name = verifyName.Value, Value = verifyValue.Value });
            }

            // As in the SIL pass, the array is only assigned once all entries were read.
            silData.NonSilRelevantParameter = resVerify.ToArray();

            // read number of changed non SIL relevant parameter.
            var nChangedNonSil = new VvoDataItemString("VerificationTextCountString_TextCount");
            readState = vvoStack.Read(nChangedNonSil, Subaddress, cancelActivity.Token);
            if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError ||
                readState.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                return false;

            // Stored as the raw string the device returned.
            silData.NumberOfChangedNonSilParameter = nChangedNonSil.Value;

            #endregion

            // The name of the state item depends on the DTM family, so one routine serves devices
            // whose state lives under different item names.
            var protracState = new VvoDataItemInt(DeviceDataModel.ParametrizationStateName(context.DtmFamily));
            readState = vvoStack.Read(
                new VvoDataItem[] { protracState },
                Subaddress, cancelActivity.Token);
            if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError ||
                readState.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                return false;
            // The raw integer is cast to the lock-state enum, so a value without a named member is
            // still stored as-is.
            context.OnlineInfo.LockState = (DtmContext.DeviceLockStates)protracState.Value;

            // The parametrization state instance variable mirrors the context's lock state, so
            // both hold the same value after this read.
            InstanceVariable parameterState = GetParametrizationStateVariable(context, instanceVariables);
            parameterState.ValueInt = (int)context.OnlineInfo.LockState;

            // Reaching this point means every transfer succeeded; cancellation alone does not
            // produce false in the polling loops.
            return true;
        }

        /// <summary>
        /// dataContainer must be an object array of at least two elements: element 0 receives a
        /// message text key for the caller, and element 1 must hold the SilLockAndVerifyData to
        /// fill.
        /// </summary>
        [ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ExportedMethod("LockAndVerifySilProtracFunction")]
        public bool LockAndVerifySilProtrac(DtmContext context, InstanceVariables instanceVariables, Object dataContainer)
        {
            // A non-array or a shorter array is rejected before anything is written to it.
            if (!(dataContainer is object[]))
                return false;

            if (((object[])dataContainer).Length < 2)
                return false;

            // The as-cast gives null for any other type in element 1, which is rejected on the
            // next line.
            SilLockAndVerifyData silData = ((object[])dataContainer)[1] as SilLockAndVerifyData;
            if (silData == null)
                return false;


            // A PIN is required because both the new-PIN write and the lock request use it.
            if (silData.Pin == null)
                return false;

            TextProvider dict = Runtime.Text.TextManager.Dictionary;
            // Only the language's short name decides the code: "de" becomes "DE" through ToUpper
            // and selects 49, while every other language selects 44.
            int language = dict.CurrentLanguage.ShortName.ToUpper() == "DE" ? 49 : 44;

            ((object[])dataContainer)[0] = "jdoe_sId_130711_110447"; // default sil Lock Message

            // Flag to indicate if complete transaction was successfully executed.
            // The sequence may be terminated if an intermediate step fails.
            Boolean bResult = true;

            // The token wraps cancelActivity and waitForActivity for the whole sequence, and the
            // using block disposes it on every return inside it.
            using (CommunicationToken token = new CommunicationToken(ref cancelActivity, waitForActivity, ""))
            {
                #region **** write new device pin if <> zero ****
                // The PIN string must parse as Int32, for example "0042" gives 42, while "12a"
                // fails and swaps the message key in element 0 before returning false.
                int pin;
                if (!Int32.TryParse(silData.Pin, out pin))
                {
                    ((object[])dataContainer)[0] = "Jdoe_sId_160113_110829"; // default locking pin failed for some reason
                    return false;
                }
                #endregion

                #region //////////// adapted 04.11.2014, pin activation by vvo item directly
                // The parsed PIN is sent as a long item, even though the lock item below takes it
                // as an int.
                var devPin1 = new VvoDataItemLong("DeviceNewPin") { Value = pin };
                // Only a transport error stops the PIN steps; the per-item VVO status is not
                // tested until the safe-state read after locking.
                CommunicationActionStatus readState = vvoStack.Write(new VvoDataItem[] { devPin1 }, Subaddress, cancelActivity.Token);
                if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError)
                    return false;

                // Writing 1 starts activation; the poll below treats a read-back value of 0 as
                // activation finished.
                var devPinActivate = new VvoDataItemInt("DeviceNewPinActivate") { Value = 1 };
                readState = vvoStack.Write(new VvoDataItem[] { devPinActivate }, Subaddress, cancelActivity.Token);
                if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError)
                    return false;

                bool pollNewPinReady = false;
                // Polls every 100 ms with no upper bound; it ends only when the flag reads 0, on a
                // communication error or on cancellation.
                do
                {
                    // If the token is cancelled, Wait(token) throws OperationCanceledException,
                    // which leaves the method through the using block instead of returning false.
                    System.Threading.Tasks.Task.Delay(100, cancelActivity.Token).Wait(cancelActivity.Token);
                    // Catches a cancellation that arrives just as the delay completes without
                    // throwing.
                    if (cancelActivity.IsCancellationRequested) return false;

                    // A new item without a preset value is read each time, so the value tested is
                    // the one the device returns.
                    devPinActivate = new VvoDataItemInt("DeviceNewPinActivate");
                    readState = vvoStack.Read(new VvoDataItem[] { devPinActivate }, Subaddress, cancelActivity.Token);
                    if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError)
                        return false;

                    if (devPinActivate.Value == 0) pollNewPinReady = true;

                } while (!pollNewPinReady);
                #endregion

                #region **** lock device by pin ****
                // Locking uses the same PIN that was just written and activated.
                var devLock = new VvoDataItemInt("DeviceLock") { Value = pin };
                readState = vvoStack.Write(new VvoDataItem[] { devLock }, Subaddress, cancelActivity.Token);
                if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError)
                    return false;
                // SafeParamState is read back to learn the lock state the device actually reached.
                var safeState = new VvoDataItemInt("SafeParamState");
                readState = vvoStack.Read(
                    new VvoDataItem[] { safeState },
                    Subaddress, cancelActivity.Token);
                if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError ||
                       readState.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok || cancelActivity.IsCancellationRequested)
                    return false;
                // As in the verify routine, the integer is cast straight to the lock-state enum.
                context.OnlineInfo.LockState = (DtmContext.DeviceLockStates)safeState.Value;

                // The instance variable is updated before the success check, so a failed lock
                // still leaves the reported state visible to the caller.
                InstanceVariable parameterState = GetParametrizationStateVariable(context, instanceVariables);
                parameterState.ValueInt = (int)context.OnlineInfo.LockState;

                // Only the ProTrac state counts as a successful lock.
                if (context.OnlineInfo.LockState != DtmContext.DeviceLockStates.ProTrac)
                {
                    // for some reason SIL locking failed. so return.
                    return false;
                }

                #region ///////////// store new pin on success in a abstract repository /////////////
                // The PIN is stored under the device serial number only after the lock has been
                // confirmed; devLock.Value still holds the PIN that was written.
                DeviceDataModel.StorePinInKeyRingStorage(
                    DeviceDataModel.GetSerialnumber(instanceVariables, false),
                    DeviceDataModel.DeviceModel.FormatPin(devLock.Value, false),
                    true);
                #endregion ////////// store new pin on success in a abstract repository //////


                #endregion

                #region **** calculate string for crc ****
                // The compare string read here becomes silData.FontCheckText.
                VvoDataItemString fontCheckText = new VvoDataItemString("VerifyCompareString");
                readState = vvoStack.Read(
                    new VvoDataItem[] { fontCheckText },
                    Subaddress, cancelActivity.Token);
                if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError ||
                    readState.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok || cancelActivity.IsCancellationRequested)
                    return false;
                silData.FontCheckText = fontCheckText.Value;
                silData.FunctionCheckRequired = 0; // Pls do not use this value. 
                #endregion

                #region **** Verify data (P3) ****
                // The language is written before the counts and texts are read.
                var setLanguage1 = new VvoDataItemInt("VerifyLanguage") { Value = language };
                readState = vvoStack.Write(new VvoDataItem[] { setLanguage1 }, Subaddress, cancelActivity.Token);
                if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError ||
                    readState.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok || cancelActivity.IsCancellationRequested)
                    return false;

                // Both values arrive as ';'-separated strings, and only the first field of each is
                // used.
                var verifyCount = new VvoDataItemString("VerifyCount");
                var serialnumber = new VvoDataItemString("VerifyCompareSerialnumber");
                readState = vvoStack.Read(new VvoDataItem[] { verifyCount, serialnumber }, Subaddress, cancelActivity.Token);
                if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError ||
                    readState.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                    return false;

                int nSil = 0;
                // String.Split always returns at least one element, so an unparsable first field
                // is what ends the method here; for example "3;x" gives 3.
                string[] cnt = verifyCount.Value.Split(';');
                if (cnt == null || cnt.Length == 0)
                    return false;
                if (!Int32.TryParse(cnt[0], out nSil))
                    return false;

                // For example "12345;ab" records "12345" as the serial number.
                string[] crcStr = serialnumber.Value.Split(';');
                if (crcStr == null || crcStr.Length == 0)
                    return false;
                silData.Serialnumber = crcStr[0];

                // The loop writes idx into the VerifyDataIndex instance variable before each pair
                // read; indices here start at 1 and No equals idx.
                InstanceVariable verifyDataIndex = instanceVariables.GetVariable("VerifyDataIndex");

                List<SilLockAndVerifyData.VerifyParameter> silPar = new List<SilLockAndVerifyData.VerifyParameter>();
                // There is no 256-entry cap here, and a count of 0 or less gives an empty array.
                for (int idx = 1; idx <= nSil; idx++)
                {
                    verifyDataIndex.ValueInt = idx;
                    var verifyDataNameSil = new VvoDataItemString("VerifyDataNameSil");
                    var verifyDataValueSil = new VvoDataItemString("VerifyDataValueSil");
                    readState = vvoStack.Read(new VvoDataItem[] { verifyDataNameSil , verifyDataValueSil}, Subaddress, cancelActivity.Token);
                    if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError ||
                        readState.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok || cancelActivity.IsCancellationRequested)
                        return false;
                    silPar.Add(new SilLockAndVerifyData.VerifyParameter() {   No = idx, 
                                                                              Name = verifyDataNameSil.Value, 
                                                                              Value = verifyDataValueSil.Value } );
                }

                // The stored count is the parsed number rewritten as a string, for example "3",
                // not the raw field.
                silData.NumberOfChangedSilParameter = nSil.ToString();
                silData.SilRelevantParameter = silPar.ToArray();

                // now Non SIL parameter
                verifyCount = new VvoDataItemString("VerifyCountNonSil");
                // The non-SIL count is read on its own; the serial number from the first read is
                // kept.
                readState = vvoStack.Read(new VvoDataItem[] { verifyCount }, Subaddress, cancelActivity.Token);
                if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError ||
                    readState.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                    return false;

                // nSil is reset and parsed again from the non-SIL count string, using the same
                // first-field rule.
                nSil = 0;
                cnt = verifyCount.Value.Split(';');
                if (cnt == null || cnt.Length == 0)
                    return false;
                if (!Int32.TryParse(cnt[0], out nSil))
                    return false;


                silPar = new List<SilLockAndVerifyData.VerifyParameter>();
                // Same indexed pattern as the SIL loop, using the non-SIL item names.
                for (int idx = 1; idx <= nSil; idx++)
                {
                    verifyDataIndex.ValueInt = idx;
                    var verifyDataNameSil = new VvoDataItemString("VerifyDataNameNonSil");
                    var verifyDataValueSil = new VvoDataItemString("VerifyDataValueNonSil");
                    readState = vvoStack.Read(new VvoDataItem[] { verifyDataNameSil, verifyDataValueSil }, Subaddress, cancelActivity.Token);
                    if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError ||
                        readState.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok || cancelActivity.IsCancellationRequested)
                        return false;
                    silPar.Add(new SilLockAndVerifyData.VerifyParameter()
                    {
                        No = idx,
                        Name = verifyDataNameSil.Value,
                        Value = verifyDataValueSil.Value
                    });
                }

                // As for SIL, the parsed count is stored as a decimal string.
                silData.NumberOfChangedNonSilParameter = nSil.ToString();
                silData.NonSilRelevantParameter = silPar.ToArray();
                #endregion

                // A final state read after verification refreshes both the context lock state and
                // the parametrization instance variable.
                var safeParamState = new VvoDataItemInt("SafeParamState");
                readState = vvoStack.Read(
                    new VvoDataItem[] { safeParamState },
                    Subaddress, cancelActivity.Token);
                if (readState.Status == CommunicationActionStatus.StatusValue.CommunicationError ||
                       readState.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                    return false;
                context.OnlineInfo.LockState = (DtmContext.DeviceLockStates)safeParamState.Value;
                parameterState.ValueInt = (int)context.OnlineInfo.LockState;

            }


            // Every failure returns directly, so bResult is still true whenever this line is
            // reached.
            return bResult;
        }
        #endregion // >>> lockandversifysilprotracfunction >>>

        #region <<< LockAndVerifySilP4 >>>

        /// <summary>
        /// dataContainer is not used; the PIN comes from the SetupAssist_Pin instance variable, and
        /// the result is written to SetupAssist_CsrLocking.
        /// </summary>
        [ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ExportedMethod("LockSilP4")]
        public bool LockAndVerifySilP4(DtmContext context, InstanceVariables instanceVariables, Object dataContainer)
        {
            // silData is obtained from SilLockAndVerifyData.GetInstance and then filled in by this
            // method.
            SilLockAndVerifyData silData = SilLockAndVerifyData.GetInstance();
            silData.Pin = instanceVariables.GetVariable("SetupAssist_Pin").ValueStr;

            TextProvider dict = Runtime.Text.TextManager.Dictionary;
            // Same language rule as the ProTrac sequence: 49 for a DE short name, 44 otherwise.
            int language = dict.CurrentLanguage.ShortName.ToUpper() == "DE" ? 49 : 44;

            // Flag to indicate if complete transaction was successfully executed.
            // The sequence may be terminated if an intermediate step fails.
            Boolean bResult = true;

            using (CommunicationToken token = new CommunicationToken(ref cancelActivity, waitForActivity, ""))
            {

                // Locking is attempted only from the P4 state; in any other state the method goes
                // straight to the verify read with bResult still true.
                if (context.OnlineInfo.LockState == DtmContext.DeviceLockStates.P4)
                {
                    // With a VvoStackMock, the lock is carried out by setting state values
                    // directly, and the method returns true without a device lock or verify read.
                    Mock.VvoStackMock vsMock = vvoStack as Mock.VvoStackMock;
                    if (vsMock != null)
                    {
                        // The ProTrac state is set on both the instance variable and the context
                        // so that they agree.
                        instanceVariables.GetVariable("ParameterizationState_State").SetOnlineValue((int)DtmContext.DeviceLockStates.ProTrac);
                        context.OnlineInfo.LockState = DtmContext.DeviceLockStates.ProTrac;

                        instanceVariables.GetVariable("ParameterizationState_ConnectionState")?.SetOnlineValue(0);
                        instanceVariables.GetVariable("ParameterizationState_BusId")?.SetOnlineValue(1);

                        // Every silData field is filled here, so later consumers never see null
                        // parameter arrays from this path.
                        silData.Pin = "111111";
                        silData.FontCheckText = "1.23+4.56-789.0";
                        silData.Serialnumber = instanceVariables.GetVariable("Serialnumber").ValueStr;
                        silData.FunctionCheckRequired = 0;
                        silData.NonSilRelevantParameter = new SilLockAndVerifyData.VerifyParameter[] { };
                        silData.SilRelevantParameter = new SilLockAndVerifyData.VerifyParameter[] { };
                        silData.NumberOfChangedNonSilParameter = "0";
                        silData.NumberOfChangedSilParameter = "0";

                        // update documentation data with hmo.
                        instanceVariables.GetVariable("SetupAssist_StringDevice").SetOnlineValue(silData.FontCheckText);
                        instanceVariables.GetVariable("FalseSignalComplexAction_Performed").SetOnlineValue(0);

                        // The mock is handed the new lock state, in the same integer form as the
                        // instance variable.
                        vsMock.SetSilLockState((int)context.OnlineInfo.LockState);

                        return true;
                    }

                    #region **** write new device pin if <> zero, for real devices (no mock)  ****
                    int pin;
                    // A PIN that does not parse as Int32 returns false before any LockingResult is
                    // written.
                    if (!Int32.TryParse(silData.Pin, out pin))
                    {
                        return false;
                    }

                    // The lock request shares this service's stack, subaddress and transaction
                    // list.
                    Communication.LockPlicsV2 plicsLockRequest = new Communication.LockPlicsV2()
                    {
                        Context = context,
                        DevData = instanceVariables,
                        VvoStack = this.vvoStack,
                        Subaddress = this.Subaddress,
                        TransactionList = DeviceDataModel.DeviceModel.TransactionList
                    };

                    // The request takes the PIN string paired with a false flag.
                    var param = new Tuple<string, bool>(silData.Pin, false);
                    // bResult takes the lock outcome and is combined with the verify result below.
                    bResult = plicsLockRequest.Run(param, cancelActivity);
                    if (bResult)
                    {
                        // On success the instance variable receives the context's current
                        // LockState, and the parsed PIN is stored under the serial number.
                        InstanceVariable parameterState = GetParametrizationStateVariable(context, instanceVariables);
                        parameterState.ValueInt = (int)context.OnlineInfo.LockState;

                        // store successfully set pin in local database.
                        DeviceDataModel.StorePinInKeyRingStorage(
                            DeviceDataModel.GetSerialnumber(instanceVariables, false),
                            DeviceDataModel.DeviceModel.FormatPin(pin, false),
                            true);
                    }
                    #endregion
                }

                // The method's return value reflects both the lock result and the verify read.
                // Even after a failed lock, the verify data is still read.
                bResult = ReadVerifyParameterP3P4(context, silData, language, instanceVariables) && bResult;


                // update documentation data with hmo.
                instanceVariables.GetVariable("SetupAssist_StringDevice").SetOnlineValue(silData.FontCheckText);

                // The locking result takes its success from bResult and is built from silData.
                // If the verify read failed early, unset parameter arrays are treated as empty.
                var csr = new Runtime.DtmLibrary.LockingResult();
                // Replacing null with empty arrays lets the loops below build zero-length result
                // arrays instead of failing.
                silData.NonSilRelevantParameter = silData.NonSilRelevantParameter ?? new SilLockAndVerifyData.VerifyParameter[] { };
                silData.SilRelevantParameter = silData.SilRelevantParameter ?? new SilLockAndVerifyData.VerifyParameter[] { };

                // The serial number is whatever the verify read left in silData, which can be the
                // previous value if that read failed early.
                csr.DeviceSnr = silData.Serialnumber;
                csr.Success = bResult;
                // Name and value arrays are parallel; for example two non-SIL entries give
                // NoneSilName and NoneSilValue of length 2, matched by index.
                csr.NoneSilName = new string[silData.NonSilRelevantParameter.Length];
                csr.NoneSilValue = new string[silData.NonSilRelevantParameter.Length];
                for (int i = 0; i < silData.NonSilRelevantParameter.Length; i++)
                {
                    csr.NoneSilName[i] = silData.NonSilRelevantParameter[i].Name;
                    csr.NoneSilValue[i] = silData.NonSilRelevantParameter[i].Value;
                }


                // The SIL arrays follow the same parallel layout as the non-SIL arrays.
                csr.VerifyName = new string[silData.SilRelevantParameter.Length];
                csr.VerifyValue = new string[silData.SilRelevantParameter.Length];
                for (int i = 0; i < silData.SilRelevantParameter.Length; i++)
                {
                    csr.VerifyName[i] = silData.SilRelevantParameter[i].Name;
                    csr.VerifyValue[i] = silData.SilRelevantParameter[i].Value;
                }
                // The result is serialized with ToString into the instance variable and written
                // even when bResult is false.
                instanceVariables.GetVariable("SetupAssist_CsrLocking").SetOnlineValue(csr.ToString());
            }

            // True only if the lock, when attempted, and the verify read both succeeded.
            return bResult;
        }
        #endregion  // <<< lockandversifysils4 <<<

        #region <<< DynamicValuesLoaderDis82 >>>
        /// <summary>
        /// Read current dynamic values.
        /// </summary>
        /// <param name="Context"></param>
        /// <param name="DevData"></param>
        /// <param name="dataContainer"></param>
        /// <returns></returns>
        [ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ExportedMethod("DynamicValuesLoaderDis82")]
        internal Boolean ReadDynamicValuesDis82(DtmContext Context, InstanceVariables DevData, Object dataContainer)
        {
            // The token is held only while the loader runs and is disposed when Run returns or
            // throws.
            using (CommunicationToken token = new CommunicationToken(ref cancelActivity, waitForActivity, ""))
            {

                // The loader receives the parameter list, text dictionary, transaction list, stack
                // and subaddress, and its progress is relayed to this service's OnProgress when a
                // handler is set.
                var getVirtualPointers = new Communication.DynamicValuesLoaderDis82
                {
                    Context = Context,
                    DevData = DevData,
                    ParameterList = DeviceDataModel.DeviceModel.ParameterList,
                    Dictionary = Runtime.Text.TextManager.Dictionary,
                    TransactionList = DeviceDataModel.DeviceModel.TransactionList,
                    VvoStack = this.vvoStack,
                    Subaddress = Subaddress,
                    OnProgress = p => { if (this.OnProgress != null) this.OnProgress(p); }
                };

                // dataContainer is passed through unchanged, and the loader's Run result is the
                // method's result.
                return getVirtualPointers.Run(dataContainer, cancelActivity);
            }
        }
        #endregion // >>> DynamicValuesLoaderDis82 >>>


        #region <<< PhysicalValuesLoaderP3 >>>
        /// <summary>
        /// Read current physical dynamic values.
        /// </summary>
        /// <param name="Context"></param>
        /// <param name="DevData"></param>
        /// <param name="dataContainer"></param>
        /// <returns></returns>
        [ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ExportedMethod("PhysicalValuesLoaderP3")]
        internal Boolean ReadPhysicalDynamicValuesP3(DtmContext Context, InstanceVariables DevData, Object dataContainer)
        {
            // Same pattern as the dynamic-values reader, using the physical-value loader.
            using (CommunicationToken token = new CommunicationToken(ref cancelActivity, waitForActivity, ""))
            {
                var readPhysicalValues = new Communication.PhysicalValueLoaderP3
                {
                    Context = Context,
                    DevData = DevData,
                    ParameterList = DeviceDataModel.DeviceModel.ParameterList,
                    Dictionary = Runtime.Text.TextManager.Dictionary,
                    TransactionList = DeviceDataModel.DeviceModel.TransactionList,
                    VvoStack = this.vvoStack,
                    Subaddress = Subaddress,
                    OnProgress = p => { if (this.OnProgress != null) this.OnProgress(p); }
                };

                // dataContainer is passed through, and the loader's outcome is returned.
                return readPhysicalValues.Run(dataContainer, cancelActivity);
            }
        }

        #endregion // >>> PhysicalValuesLoaderP3 >>>


        #region <<< CommunicationStatisticsPM2 >>>
        /// <summary>
        /// Read communication statistics for PM2
        /// </summary>
        /// <param name="Context"></param>
        /// <param name="DevData"></param>
        /// <param name="dataContainer"></param>
        /// <returns></returns>
        [ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ExportedMethod("CommunicationStatisticsPM2")]
        internal Boolean CommunicationStatisticsPM2(DtmContext Context, InstanceVariables DevData, Object dataContainer)
        {
            using (CommunicationToken token = new CommunicationToken(ref cancelActivity, waitForActivity, ""))
            {
                // The FbList string is turned into a bit pattern in which bit fbIndex-1 marks
                // whether that function block is read.
                ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray pattern = new ByteArray(DevData.GetVariable("FbList").ValueStr);
                // Blocks 1 to 15 map to bits 0 to 14; for example, with only bit 2 set, only block
                // 3 is read.
                for (byte fbIndex = 1; fbIndex <= 15; fbIndex++)
                {
                    if (pattern.GetBit((byte)(fbIndex - 1)))
                    {
                        VvoDataItemString sensorDescriptor = new VvoDataItemString("FbSensorCommunicationStatistics");
                        // BlockNo selects which block's instance of the statistics item the read
                        // addresses.
                        sensorDescriptor.BlockNo = fbIndex;
                        var statusArr = vvoStack.Read(sensorDescriptor, Subaddress, cancelActivity.Token);
                        // Only a transport Ok together with item VVO status 0 updates the value;
                        // any other outcome skips the block without ending the loop.
                        if ((statusArr.Status == CommunicationActionStatus.StatusValue.Ok) && (sensorDescriptor.VvoStatus == 0))
                        {
                            // update online data
                            InstanceVariable ivOut = DevData.GetVariable("FbSensorCommunicationStatistics", "FB", fbIndex);
                            // A block without a matching FB instance variable is skipped.
                            if (ivOut != null)
                            {
                                ivOut.ValueStr = sensorDescriptor.Value;
                                // The string is stored, and the status is set to IDS_NOT_OK.
                                ivOut.Status = InstanceVariables.InstanceDataStatusTypes.IDS_NOT_OK;
                            }
                        }
                    }
                }
                // The method reports true regardless of how many blocks were read or skipped.
                return true;
            }
        }
        #endregion  // <<< CommunicationStatisticsPM2 >>>


        #region <<< Communication Statistics >>>
        [ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ExportedMethod("ReadCommunicationStatisticsMetV2")]
        internal Boolean ReadCommunicationStatisticsMetV2(DtmContext Context, InstanceVariables DevData, Object dataContainer)
        {
            using (CommunicationToken token = new CommunicationToken(ref cancelActivity, waitForActivity, ""))
            {
                // EB indices 1 and 2 are checked in turn, each with its own method argument built
                // for that index.
                MetV2Functions MetV2 = new MetV2Functions();
                for (byte ebIndex = 1; ebIndex <= 2; ebIndex++)
                {
                    DtmMethodArgument arg = new DtmMethodArgument(DevData, Context, null, ebIndex);
                    // A block is read only when both checks pass for that index.
                    if (MetV2.IsMstActive(arg) && MetV2.FbMwSensorStateVisible(arg))
                    {
                        VvoDataItemString sensorDescriptor = new VvoDataItemString("EbMwStatistics");
                        sensorDescriptor.BlockNo = ebIndex;
                        var statusArr = vvoStack.Read(sensorDescriptor, Subaddress, cancelActivity.Token);
                        // As in the PM2 reader, a failed read leaves the instance variable
                        // unchanged and moves on to the next index.
                        if ((statusArr.Status == CommunicationActionStatus.StatusValue.Ok) && (sensorDescriptor.VvoStatus == 0))
                        {
                            // update online data
                            InstanceVariable ivOut = DevData.GetVariable("EbMwStatistics", "EB", ebIndex);
                            if (ivOut != null)
                            {
                                ivOut.ValueStr = sensorDescriptor.Value;
                                ivOut.Status = InstanceVariables.InstanceDataStatusTypes.IDS_NOT_OK;
                            }
                        }
                    }
                }
                // True is returned no matter how many of the two reads took place.
                return true;
            }
        }
        #endregion
    }
}
