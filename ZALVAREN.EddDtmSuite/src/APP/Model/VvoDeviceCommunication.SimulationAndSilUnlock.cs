/*
 * Exported device methods that move simulation settings, PIN lock and unlock requests, and curve
 * uploads between the instance-variable model and a device through vvoStack at Subaddress. Each
 * method runs inside a CommunicationToken scope built from cancelActivity and waitForActivity,
 * builds VvoDataItem objects named after device parameters, reads or writes them, and returns
 * false when the transport reports CommunicationError. Simulation methods get a P3Functions helper
 * from the context's function namespace and a Transaction whose Content entries name the
 * parameters to write. Lock and unlock methods write a PIN, then poll a state parameter until it
 * changes or a time limit passes, and record the outcome in context.OnlineInfo.LockState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.APP.Model.Communication;
using ZALVAREN.EddDtmSuite.APP.Model.Mock;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public partial class VvoDeviceCommunication : MethodService<bool>
    {
        /// <summary>
        /// Reads every simulation-enable flag in one call and mirrors the device's simulation state
        /// into the model and view. If a flag is 1, that simulation is marked active. If none is,
        /// only a selection that is not yet online gets replaced by the default. Returns false only
        /// on a transport error.
        /// </summary>
        [ExportedMethod("PageUploadSimulationP3")]
        public bool PageUploadSimulationP3(DtmContext context, InstanceVariables instanceVariables, object dataContainer)
        {
            using (new CommunicationToken(ref cancelActivity, waitForActivity))
            {
                DtmMethodArgument dtmMethodArgument = new DtmMethodArgument(instanceVariables, context);
                // The as cast gives null when the namespace's helper is not a P3Functions, so
                // every call below assumes the namespace maps to a P3Functions instance.
                P3Functions functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as P3Functions;

                List<VvoDataItemInt> items = new List<VvoDataItemInt>();
                // One int item per enable-parameter name, so all flags travel in the single Read
                // below instead of one request each.
                foreach (string parameterName in functions.GetParNameSimulationEnableValues(dtmMethodArgument))
                {
                    items.Add(new VvoDataItemInt(parameterName));
                }
                var status = vvoStack.Read(items, Subaddress, cancelActivity.Token);
                // Only CommunicationError aborts. Any other status falls through, and the items
                // keep whatever Value the read left in them.
                if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError) return false;

                // The first flag equal to 1 wins, in the order the names were returned. With flags
                // A=0, B=1, C=1, only B is treated as the active simulation.
                var activeSimulation = items.FirstOrDefault(p => p.Value == 1);
                if (activeSimulation != null)
                {
                    // activate the parameter state in device data model
                    instanceVariables.GetVariable(activeSimulation.Id).SetOnlineValue(1);

                    // activate simulation in view
                    functions.GetSimulationMeasuredValueSelection(dtmMethodArgument, activeSimulation.Id);
                    // The selection is set from the active parameter's Id and post-processed
                    // before Simulation_Active is set and the value is fetched, so the value
                    // lookup runs after the updated selection.
                    functions.PostEditSimulationMeasuredValueSelection(dtmMethodArgument);
                    dtmMethodArgument.Variables.GetVariable("Simulation_Active").SetOnlineValue(1);
                    var value = functions.GetSimulationMeasuredValue(dtmMethodArgument);
                    dtmMethodArgument.Variables.GetVariable("Simulation_Value").SetOnlineValue(value);
                }
                else
                {
                    // No flag is set, so an online selection is left alone. Only a selection whose
                    // status is not Online is replaced by the helper's default.
                    var device = instanceVariables.GetVariable("Simulation_MeasuredValueSelection");
                    if (device.Status != InstanceVariables.InstanceDataStatusTypes.Online)
                    {
                        instanceVariables.GetVariable("Simulation_MeasuredValueSelection").SetOnlineValue(functions.GetDefaultSimulation(dtmMethodArgument));
                    }
                }
            }
            // Reaching this point means the read and the model update succeeded.
            return true;
        }


        /// <summary>
        /// Turns on the currently selected simulation by writing 1 to the first parameter of its
        /// transaction. The model is not changed here.
        /// </summary>
        [ExportedMethod("SimulationP3Start")]
        public bool SimulationP3Start(DtmContext context, InstanceVariables instanceVariables, object dataContainer)
        {
            using (new CommunicationToken(ref cancelActivity, waitForActivity))
            {
                DtmMethodArgument dtmMethodArgument = new DtmMethodArgument(instanceVariables, context);
                P3Functions functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as P3Functions;
                // GetItemByName's result is used without a check, so the name from
                // GetSimulationParName must exist in TransactionList. Its Content[0] is the enable
                // parameter, and the value methods below write Content[1].
                Transaction transaction = DeviceDataModel.DeviceModel.TransactionList.Items.GetItemByName(functions.GetSimulationParName(dtmMethodArgument));

                VvoDataItemInt vvoDataItem = new VvoDataItemInt(transaction.Content[0].ParameterName) { Value = 1 };
                var status = vvoStack.Write(new VvoDataItem[] { vvoDataItem }, Subaddress, cancelActivity.Token);
                // Only a transport error yields false. A device-side rejection of the item still
                // returns true.
                if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError) return false;
            }
            return true;
        }

        /// <summary>
        /// Turns off the active simulation by writing 0 to its enable parameter. Only after an Ok
        /// status does it clear the parameter, Simulation_Active and Simulation_Value in the model.
        /// Any status other than Ok returns false, which is stricter than the start method.
        /// </summary>
        [ExportedMethod("SimulationP3Stop")]
        public bool SimulationP3Stop(DtmContext context, InstanceVariables instanceVariables, object dataContainer)
        {
            using (new CommunicationToken(ref cancelActivity, waitForActivity))
            {
                DtmMethodArgument dtmMethodArgument = new DtmMethodArgument(instanceVariables, context);
                P3Functions functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as P3Functions;
                string parName = functions.GetActiveSimulationName(dtmMethodArgument);
                VvoDataItemInt vvoDataItem = new VvoDataItemInt(parName) { Value = 0 };
                var status = vvoStack.Write(new VvoDataItem[] { vvoDataItem }, Subaddress, cancelActivity.Token);
                if (status.Status == CommunicationActionStatus.StatusValue.Ok)
                {
                    // The three model values are assigned directly through ValueInt and ValueDbl
                    // rather than SetOnlineValue, after the device has confirmed the write.
                    instanceVariables.GetVariable(parName).ValueInt = 0;
                    instanceVariables.GetVariable("Simulation_Active").ValueInt = 0;
                    instanceVariables.GetVariable("Simulation_Value").ValueDbl = 0d;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the current simulation value to the transaction's second parameter, always as a
        /// float item.
        /// </summary>
        [ExportedMethod("SimulationP3UpdateValue")]
        public bool SimulationP3UpdateValue(DtmContext context, InstanceVariables instanceVariables, object dataContainer)
        {
            using (new CommunicationToken(ref cancelActivity, waitForActivity))
            {
                DtmMethodArgument dtmMethodArgument = new DtmMethodArgument(instanceVariables, context);
                P3Functions functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as P3Functions;
                Transaction transaction = DeviceDataModel.DeviceModel.TransactionList.Items.GetItemByName(functions.GetSimulationParName(dtmMethodArgument));

                // The measured value is narrowed to float, which keeps about seven significant
                // digits. For example, 123.456789012 is sent as 123.45679.
                var value = (float)functions.GetSimulationMeasuredValue(dtmMethodArgument);
                VvoDataItemFloat vvoDataItem = new VvoDataItemFloat(transaction.Content[1].ParameterName) { Value = value };
                var status = vvoStack.Write(new VvoDataItem[] { vvoDataItem }, Subaddress, cancelActivity.Token);
                if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError) return false;
            }
            return true;
        }

        /// <summary>
        /// Like the float update, but the item type follows the declared data type of Content[1],
        /// so integer parameters receive an integer item.
        /// </summary>
        [ExportedMethod("GenericSimulationValueChanged")]
        public bool GenericSimulationValueChanged(DtmContext context, InstanceVariables instanceVariables, object dataContainer)
        {
            using (new CommunicationToken(ref cancelActivity, waitForActivity))
            {
                DtmMethodArgument dtmMethodArgument = new DtmMethodArgument(instanceVariables, context);
                P3Functions functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as P3Functions;
                Transaction transaction = DeviceDataModel.DeviceModel.TransactionList.Items.GetItemByName(functions.GetSimulationParName(dtmMethodArgument));

                var value = functions.GetSimulationMeasuredValue(dtmMethodArgument);

                VvoDataItem vvoDataItem;
                // VVO_INT and VVO_UINT get an int item. Every other data type, including any not
                // listed, goes to the float branch.
                switch (transaction.Content[1].DataType)
                {
                    case VvoTransaction.VVODataTypes.VVO_INT:
                    case VvoTransaction.VVODataTypes.VVO_UINT:
                        // The cast to int truncates toward zero: 12.7 is written as 12, and -12.7
                        // as -12.
                        vvoDataItem = new VvoDataItemInt(transaction.Content[1].ParameterName) { Value = (int)value };
                        break;
                    default:
                        vvoDataItem = new VvoDataItemFloat(transaction.Content[1].ParameterName) { Value = (float)value };
                        break;
                }
                var status = vvoStack.Write(new VvoDataItem[] { vvoDataItem }, Subaddress, cancelActivity.Token);
                if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError) return false;
            }
            return true;
        }

        /// <summary>
        /// Uploads the _BluetoothPin string into the model and the OnlineInfo PIN cache. When the
        /// model defines DtlsPsk_Key, it reads that too. The exported name differs from the method
        /// name, so callers resolve it by the attribute string.
        /// </summary>
        [ExportedMethod("PageUploadAuthentificationP3")]
        public bool UploadAuthentificationP3(DtmContext context, InstanceVariables instanceVariables, object dataContainer)
        {
            using (new CommunicationToken(ref cancelActivity, waitForActivity))
            {
                VvoDataItemString vvoDataItem = new VvoDataItemString("_BluetoothPin");
                CommunicationActionStatus status = this.vvoStack.Read(vvoDataItem, Subaddress, cancelActivity.Token);
                if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError) return false;
                var variable = instanceVariables.GetVariable("_BluetoothPin");
                // A model without the _BluetoothPin variable skips the assignment, but the value
                // read is still placed in BlePinCache when OnlineInfo exists.
                variable?.SetOnlineValue(vvoDataItem.Value);
                if (context.OnlineInfo != null) context.OnlineInfo.BlePinCache = vvoDataItem.Value;

                // The second read is sent only when the model defines DtlsPsk_Key, so devices
                // whose model lacks it are never queried for it.
                if (instanceVariables.GetVariable("DtlsPsk_Key") != null)
                {
                    VvoDataItemString vvoDataItem2 = new VvoDataItemString("DtlsPsk_Key");
                    status = this.vvoStack.Read(vvoDataItem2, Subaddress, cancelActivity.Token);
                    if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError) return false;
                    var variable2 = instanceVariables.GetVariable("DtlsPsk_Key");
                    variable2?.SetOnlineValue(vvoDataItem2.Value);
                }
                // Returning from inside the using block still disposes the CommunicationToken, as
                // every early return in this file does.
                return true;
            }
        }

        /// <summary>
        /// Sets and locks a PIN by writing it to PinSetAndLock, then polls PinEnabled every 100 ms
        /// until it reads 1 or about 10 seconds pass. dataContainer must be a string of decimal
        /// digits, since int.Parse throws on null or non-numeric text.
        /// </summary>
        bool LockDis82(DtmContext context, InstanceVariables instanceVariables, object dataContainer)
        {
            using (new CommunicationToken(ref cancelActivity, waitForActivity))
            {
                int pin = int.Parse(dataContainer as string);
                // The int PIN goes into a long item for the write.
                VvoDataItemLong vvoDataItem = new VvoDataItemLong("PinSetAndLock") { Value = pin };
                CommunicationActionStatus status = this.vvoStack.Write(new VvoDataItem[] { vvoDataItem }, Subaddress, cancelActivity.Token);
                // Both the transport status and the item's own VvoStatus must be Ok, so a device
                // refusing the PIN also returns false.
                if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError || vvoDataItem.VvoStatus != CommunicationActionStatus.VvoStatusValue.Ok) return false;

                // nextTimeout holds the start time, and the elapsed time since it is compared
                // against 10 seconds in the loop.
                var nextTimeout = DateTime.UtcNow;
                bool ok = false;
                do
                {
                    // Waiting with the token throws OperationCanceledException if cancellation
                    // arrives during the 100 ms delay. The check after it returns false for a
                    // request noticed only afterwards.
                    System.Threading.Tasks.Task.Delay(100, cancelActivity.Token).Wait(cancelActivity.Token);
                    if (cancelActivity.IsCancellationRequested)
                        return false;
                    // A new item is created on every poll, so no value or status from an earlier
                    // read is carried over.
                    VvoDataItemInt vvoDataItemPinEnabled = new VvoDataItemInt("PinEnabled");
                    status = this.vvoStack.Read(new VvoDataItem[] { vvoDataItemPinEnabled }, Subaddress, cancelActivity.Token);
                    // A failed read or item status ends the method with false at once, without
                    // waiting for the time limit.
                    if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError || vvoDataItemPinEnabled.VvoStatus != CommunicationActionStatus.VvoStatusValue.Ok) return false;
                    if (vvoDataItemPinEnabled.Value == 1)
                    {
                        ok = true;
                        // context.OnlineInfo is used without a null check here, so this method
                        // needs an online context. The DevData copy of PinEnabled is updated and
                        // marked Online only if the model has that variable.
                        context.OnlineInfo.LockState = DtmContext.DeviceLockStates.Locked;
                        var deviceLockStatus = DeviceDataModel.DeviceModel.DevData.GetVariable("PinEnabled");
                        if (deviceLockStatus != null)
                        {
                            deviceLockStatus.ValueInt = 1;
                            deviceLockStatus.Status = InstanceVariables.InstanceDataStatusTypes.Online;
                        }
                    }
                    else
                    {
                        // The elapsed time is checked only while PinEnabled is still 0. With
                        // instant reads, that allows roughly 100 polls of 100 ms before the loop
                        // is left.
                        if (DateTime.UtcNow.Subtract(nextTimeout).TotalSeconds > 10) break;
                    }
                }
                while (ok == false);
            }
            return true;
        }

        /// <summary>
        /// Mirror of the lock method: writes the PIN to PinUnlock and polls PinEnabled until it
        /// reads 0, then records Unlocked. It follows the same parse, status, cancellation and
        /// 10-second rules.
        /// </summary>
        bool UnLockDis82(DtmContext context, InstanceVariables instanceVariables, object dataContainer)
        {
            using (new CommunicationToken(ref cancelActivity, waitForActivity))
            {
                int pin = int.Parse(dataContainer as string);
                VvoDataItemLong vvoDataItem = new VvoDataItemLong("PinUnlock") { Value = pin };
                CommunicationActionStatus status = this.vvoStack.Write(new VvoDataItem[] { vvoDataItem }, Subaddress, cancelActivity.Token);
                if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError || vvoDataItem.VvoStatus != CommunicationActionStatus.VvoStatusValue.Ok) return false;

                DateTime nextTimeout = DateTime.UtcNow;
                bool checkEnded = false;
                do
                {
                    System.Threading.Tasks.Task.Delay(100, cancelActivity.Token).Wait(cancelActivity.Token);
                    if (cancelActivity.IsCancellationRequested)
                        return false;
                    VvoDataItemInt vvoDataItemPinEnabled = new VvoDataItemInt("PinEnabled");
                    status = this.vvoStack.Read(new VvoDataItem[] { vvoDataItemPinEnabled }, Subaddress, cancelActivity.Token);
                    if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError || vvoDataItemPinEnabled.VvoStatus != CommunicationActionStatus.VvoStatusValue.Ok) return false;
                    // Here a value of 0 means the device reports no PIN, which is the condition
                    // this loop waits for.
                    if (vvoDataItemPinEnabled.Value == 0)
                    {
                        checkEnded = true;
                        // As in the lock method, OnlineInfo must be non-null at this point.
                        context.OnlineInfo.LockState = DtmContext.DeviceLockStates.Unlocked;
                        var deviceLockStatus = DeviceDataModel.DeviceModel.DevData.GetVariable("PinEnabled");
                        if (deviceLockStatus != null)
                        {
                            deviceLockStatus.ValueInt = 0;
                            deviceLockStatus.Status = InstanceVariables.InstanceDataStatusTypes.Online;
                        }
                    }
                    else
                    {
                        // Same timing as the lock poll: the start time is compared on each pass
                        // while PinEnabled is not yet 0.
                        if (DateTime.UtcNow.Subtract(nextTimeout).TotalSeconds > 10) break;
                    }
                }
                while (checkEnded == false);
            }
            return true;
        }

        /// <summary>
        /// Finishes a safety unlock through UnlockP3. dataContainer must be an object array of at
        /// least two entries: entry 1 is SilLockAndVerifyData with a non-null Pin, and entry 0
        /// receives a system message text id, or null on success. Returns true only when the lock
        /// state ends up NonParameterized.
        /// </summary>
        [ExportedMethod("FinishUnlockSilP3Function")]
        bool UnlockSilP3(DtmContext context, InstanceVariables instanceVariables, object dataContainer)
        {
            // Input checks run before any communication, and each failure returns false without
            // writing a message into entry 0.
            if (!(dataContainer is object[])) return false;
            if ((dataContainer as object[]).Length < 2) return false;
            SilLockAndVerifyData unlockData = (dataContainer as object[])[1] as SilLockAndVerifyData;
            if (unlockData == null) return false;
            if (unlockData.Pin == null) return false;

            // With the mock stack, the entered Pin is ignored and the fixed value 111111 is used,
            // so unlock can be exercised without a parseable PIN.
            bool isMock = this.vvoStack is VvoStackMock;
            // The message id is chosen once from the device type through IsLockUnlockV2 and used
            // for both the parse failure and the unlock failure.
            string approvalSilSystemMessage = P3Functions.IsLockUnlockV2(context.DeviceTypeId) ? "Kappa_sId_170315_153817" : "Kappa_sId_160113_110829";
            int pin;
            if (isMock)
            {
                pin = 111111;
            }
            else if (!int.TryParse(unlockData.Pin, out pin))
            {
                (dataContainer as object[])[0] = approvalSilSystemMessage;
                return false;
            }
            // UnlockP3's return value is not used. Success is judged only from
            // context.OnlineInfo.LockState afterwards.
            this.UnlockP3(context, instanceVariables, dataContainer, true, pin);

            if (context.OnlineInfo.LockState == DtmContext.DeviceLockStates.NonParameterized)
            {
                (dataContainer as object[])[0] = null; // Reset system message.
                return true;
            }
            else
            {
                (dataContainer as object[])[0] = approvalSilSystemMessage;
                // Any lock state other than NonParameterized counts as failure and leaves the
                // message id in entry 0.
                return false;
            }
        }

        /// <summary>
        /// Safety unlock for this family. It validates the array input like the P3 variant, writes
        /// the PIN to DeviceUnlock, then reads SafeParamState for up to 60 seconds while it stays
        /// 4, and maps the result to LockState. It returns true only when the final state is
        /// NonParameterized.
        /// </summary>
        [ExportedMethod("FinishUnlockSilProtracFunction")]
        bool UnlockSilProtrac(DtmContext context, InstanceVariables instanceVariables, object dataContainer)
        {
            if (!(dataContainer is object[])) return false;
            if ((dataContainer as object[]).Length < 2) return false;
            SilLockAndVerifyData unlockData = (dataContainer as object[])[1] as SilLockAndVerifyData;
            if (unlockData == null) return false;
            if (unlockData.Pin == null) return false;

            TextProvider textDictionary = TextManager.Dictionary;
            // p3Functions is a fresh ProTracFunctions instance that supplies the
            // SafeParamState-to-lock-state mapping. Entry 0 is set to a default message before
            // communication, so the transport-error return keeps it, while the PIN parse failure
            // replaces it.
            ProTracFunctions p3Functions = new ProTracFunctions();
            (dataContainer as object[])[0] = "kappa_sId_130711_110447";

            using (new CommunicationToken(ref cancelActivity, waitForActivity, ""))
            {
                int pin;
                if (!int.TryParse(unlockData.Pin, out pin))
                {
                    (dataContainer as object[])[0] = "Kappa_sId_160113_110829";
                    return false;
                }
                VvoDataItemInt deviceUnlockDataItem = new VvoDataItemInt("DeviceUnlock") { Value = pin };
                CommunicationActionStatus status = this.vvoStack.Write(new VvoDataItem[] { deviceUnlockDataItem }, Subaddress, cancelActivity.Token);
                if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError)
                {
                    return false;
                }

                // The 60-second deadline is an absolute time, compared by ticks after each read.
                var tEnd = DateTime.UtcNow.AddSeconds(60);
                VvoDataItemInt safeParamStateDataItem = new VvoDataItemInt("SafeParamState");
                // The loop repeats only while the value read is 4. Any other value is mapped and
                // stored once, and then the loop ends.
                do
                {
                    // A fresh item is made for each read so its Value reflects only the latest
                    // response.
                    safeParamStateDataItem = new VvoDataItemInt("SafeParamState");
                    status = this.vvoStack.Read(new VvoDataItem[] { safeParamStateDataItem }, Subaddress, cancelActivity.Token);
                    // Stricter than the other methods: the cumulative item status must also be Ok,
                    // and a cancellation request returns false here instead of leaving the loop.
                    if ((status.Status == CommunicationActionStatus.StatusValue.CommunicationError || status.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok) || this.cancelActivity.IsCancellationRequested)
                    {
                        return false;
                    }
                    // Once the deadline passes, the loop is left before the value is mapped, so
                    // LockState keeps whatever the last non-4 pass set, or its earlier value.
                    if (tEnd.Ticks < DateTime.UtcNow.Ticks) break;
                    // continue in a do-while jumps to the condition, which holds for 4, so the
                    // device is read again at once with no delay between reads.
                    if (safeParamStateDataItem.Value == 4) continue; // do nothing, wait for value change or timeout
                    // The mapping gets 1 as its second argument here. The non-safety unlock passes
                    // the model's ApprovalSil value instead.
                    context.OnlineInfo.LockState = p3Functions.MappingDeviceLockStatesToP3(safeParamStateDataItem.Value, 1);
                    // The parameterization-state variable receives the numeric value of the mapped
                    // lock state.
                    InstanceVariable paramVar = GetParametrizationStateVariable(context, instanceVariables);
                    paramVar.ValueInt = (int)context.OnlineInfo.LockState;

                    // When the value read is 2, the entered PIN is formatted by FormatPin and
                    // saved to the keyring under the device serial number read from the model.
                    if (safeParamStateDataItem.Value == 2)
                    { // Save pin to keyring.
                        DeviceDataModel.StorePinInKeyRingStorage(DeviceDataModel.GetSerialnumber(instanceVariables), DeviceDataModel.DeviceModel.FormatPin(deviceUnlockDataItem.Value, false), false);
                    }

                }
                while (safeParamStateDataItem.Value == 4 && !this.cancelActivity.IsCancellationRequested);

            }

            // After the token is released, a Parameterized state triggers
            // CheckAndCorrectProtracSilState, and the final check reads LockState after that call.
            if (context.OnlineInfo.LockState == DtmContext.DeviceLockStates.Parameterized)
            {
                CheckAndCorrectProtracSilState(context, instanceVariables);
            }

            if (context.OnlineInfo.LockState == DtmContext.DeviceLockStates.NonParameterized)
            {
                return true;
            }
            (dataContainer as object[])[0] = "kappa_sId_270";
            return false;
        }

        /// <summary>
        /// Unlock without the safety procedure. It writes the PIN string from dataContainer to
        /// DeviceUnlock, then polls SafeParamState every 100 ms until the mapping yields Unlocked.
        /// If 10 seconds pass first, it returns false. int.Parse throws on null or non-numeric
        /// input.
        /// </summary>
        bool UnlockNotSilProtrac(DtmContext context, InstanceVariables instanceVariables, object dataContainer)
        {
            using (new CommunicationToken(ref cancelActivity, waitForActivity))
            {
                int pin = int.Parse(dataContainer as string);
                VvoDataItemInt vvoDataItem = new VvoDataItemInt("DeviceUnlock") { Value = pin };
                CommunicationActionStatus status = this.vvoStack.Write(new VvoDataItem[] { vvoDataItem }, Subaddress, cancelActivity.Token);
                if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError) return false;

                InstanceVariable onlineVariable = GetParametrizationStateVariable(context, instanceVariables);

                // Timing uses local DateTime.Now, and the elapsed time since this start is
                // compared against 10 seconds.
                DateTime nextTimeout = DateTime.Now;
                bool ok = false;
                do
                {
                    System.Threading.Tasks.Task.Delay(100, cancelActivity.Token).Wait(cancelActivity.Token);
                    if (cancelActivity.IsCancellationRequested)
                        return false;
                    VvoDataItemInt vvoDataItemParametrize = new VvoDataItemInt("SafeParamState");
                    status = this.vvoStack.Read(new VvoDataItem[] { vvoDataItemParametrize }, Subaddress, cancelActivity.Token);
                    // Only the transport status is checked. The item's own VvoStatus is not
                    // checked, unlike the lock and unlock polls.
                    if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError) return false;
                    var functions = new ProTracFunctions();
                    // ApprovalSil must exist in the model, since its ValueInt feeds the mapping on
                    // every poll.
                    DtmContext.DeviceLockStates lockState = functions.MappingDeviceLockStatesToP3(vvoDataItemParametrize.Value, instanceVariables.GetVariable("ApprovalSil").ValueInt);

                    if (lockState == DtmContext.DeviceLockStates.Unlocked) // P3 Unlocked
                    {
                        ok = true;
                    }
                    else
                    {
                        // Unlike the lock and unlock polls, running out of time here returns false
                        // instead of leaving the loop.
                        if (DateTime.Now.Subtract(nextTimeout).TotalSeconds > 10) return false;
                    }
                }
                while (ok == false);

                // OnlineInfo gets Unlocked, while the model variables below receive the numeric
                // value of NonParameterized. The variable is fetched again after LockState is set.
                context.OnlineInfo.LockState = DtmContext.DeviceLockStates.Unlocked;
                onlineVariable = GetParametrizationStateVariable(context, instanceVariables);
                onlineVariable.ValueInt = (int)DtmContext.DeviceLockStates.NonParameterized;


                // SafeParamState must exist in the model, since it is used without a null check.
                var safeParamState = instanceVariables.GetVariable("SafeParamState");
                safeParamState.ValueInt = (int)DtmContext.DeviceLockStates.NonParameterized;
            }
            return true;
        }

        /// <summary>
        /// Hands the upload to an ImpedanceCurveLoader that shares this object's stack, subaddress
        /// and cancellation source, and returns its Run result. The progress lambda reads
        /// OnProgress each time it is invoked, so handlers attached after the loader is built are
        /// still called.
        /// </summary>
        [ExportedMethod("ImpedanceCurveUpload")]
        public bool ImpedanceCurveUpload(DtmContext Context, InstanceVariables DevData, Object dataContainer, Transactions transactions)
        {
            using (new CommunicationToken(ref cancelActivity, waitForActivity))
            {
                ImpedanceCurveLoader loader = new ImpedanceCurveLoader()
                {
                    Context = Context,
                    DevData = DevData,
                    VvoStack = vvoStack,
                    Subaddress = Subaddress,
                    TransactionList = transactions,
                    OnProgress = (p =>
                    {
                        OnProgress?.Invoke(p);
                    })
                };

                // Run executes inside the token scope, so the token is disposed only after the
                // loader returns.
                return loader.Run(dataContainer, cancelActivity);
            }
        }

        /// <summary>
        /// Starts an echo curve upload. A Plattform equal to "P3" uses EchoCurveLoaderP3, and every
        /// other value, including null, uses EchoCurveLoaderP2.
        /// </summary>
        [ExportedMethod("StartEchoUpload")]
        public bool StartEchoUpload(DtmContext Context, InstanceVariables DevData, Object dataContainer, Transactions transactions)
        {
            using (new CommunicationToken(ref cancelActivity, waitForActivity))
            {
                // The == comparison on strings is ordinal and case-sensitive, so "p3" takes the P2
                // branch.
                if (Context.Plattform == "P3")
                {
                    EchoCurveLoaderP3 loader = new EchoCurveLoaderP3()
                    {
                        Context = Context,
                        DevData = DevData,
                        VvoStack = vvoStack,
                        Subaddress = Subaddress,
                        TransactionList = transactions,
                        OnProgress = (p =>
                        {
                            OnProgress?.Invoke(p);
                        })
                    };
                    return loader.Run(dataContainer, cancelActivity);
                }
                else
                {
                    EchoCurveLoaderP2 loader = new EchoCurveLoaderP2()
                    {
                        Context = Context,
                        DevData = DevData,
                        VvoStack = vvoStack,
                        Subaddress = Subaddress,
                        TransactionList = transactions,
                        OnProgress = (p =>
                        {
                            OnProgress?.Invoke(p);
                        })
                    };
                    return loader.Run(dataContainer, cancelActivity);
                }
            }
        }

        /// <summary>
        /// Non-exported variant of the echo upload. It forwards PrepareForDocumentation to the
        /// loader and reports progress as an int percent to progressCallback, which may be null.
        /// </summary>
        public bool EchoUpload(DtmContext Context, InstanceVariables DevData, Transactions transactions, Object dataContainer, Action<int> progressCallback, bool prepareForDocumentation)
        {
            using (new CommunicationToken(ref cancelActivity, waitForActivity))
            {

                if (Context.Plattform == "P3")
                {
                    EchoCurveLoaderP3 loader = new EchoCurveLoaderP3()
                    {
                        Context = Context,
                        DevData = DevData,
                        VvoStack = vvoStack,
                        Subaddress = Subaddress,
                        TransactionList = transactions,
                        PrepareForDocumentation = prepareForDocumentation,
                        OnProgress = (p =>
                        {
                            // Only Percent is passed on, converted to int, so the callback sees
                            // whole numbers rather than the loader's progress object.
                            progressCallback?.Invoke((int)p.Percent);
                        })
                    };
                    return loader.Run(dataContainer, cancelActivity);
                }
                else
                {
                    EchoCurveLoaderP2 loader = new EchoCurveLoaderP2()
                    {
                        Context = Context,
                        DevData = DevData,
                        VvoStack = vvoStack,
                        Subaddress = Subaddress,
                        TransactionList = transactions,
                        PrepareForDocumentation = prepareForDocumentation,
                        OnProgress = (p =>
                        {
                            progressCallback?.Invoke((int)p.Percent);
                        })
                    };
                    return loader.Run(dataContainer, cancelActivity);
                }
            }
        }
    }
}
