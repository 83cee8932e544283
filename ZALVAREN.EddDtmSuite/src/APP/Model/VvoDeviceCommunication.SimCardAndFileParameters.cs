/*
 * Runs SIM-card, automatic-setup, power-management, file-parameter and measurement-block
 * operations against one device at this.Subaddress through the shared vvoStack. Device actions
 * follow one handshake: write 1 to an action item, then read the same item until it drops back to
 * 0 for success or changes to any other value for failure. File parameters are moved by opening a
 * file handle, transferring each variable as a Part1/Part2 item pair and closing the handle again.
 * Each exchange runs inside a CommunicationToken scope given the shared cancelActivity field by
 * ref. The polling and retry loops check that field for cancellation. Results go back into
 * InstanceVariables as online values or status flags, and progress is reported through OnProgress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.APP.Model.Communication;
using ZALVAREN.EddDtmSuite.APP.Model.Mock;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Service to execute device methods.
    /// </summary>
    public partial class VvoDeviceCommunication : MethodService<bool>
    {
        /// <summary>
        /// Logs in to the SIM card with either the PIN or the PUK plus a new PIN, depending on how
        /// many PIN attempts remain. It returns true only when the device's action item returns to
        /// 0 within the polling window. The caller receives an identifier string through
        /// dataContainer, which is expected to be an object array.
        /// </summary>
        [ExportedMethod("SetSimCardLogin")]
        private bool SetSimCardLoginPM(DtmContext context, InstanceVariables instanceVariables, object dataContainer)
        {
            // Slot 0 of this array is the only output besides the return value; it is set on both
            // early exits and after each successful write.
            object[] parameters = dataContainer as object[];
            var result = false;

            var simLib = new Plicsmobile2Functions();
            // Both SIM checks run before any CommunicationToken is opened, so these exits cause no
            // device traffic and never report 100% progress.
            if (simLib.NoSimCardAvailable(new DtmMethodArgument(instanceVariables)))
            {
                parameters[0] = "anna_sId_501";
                return false;
            }
            else if (simLib.NoSimCardPinActivated(new DtmMethodArgument(instanceVariables)))
            {
                parameters[0] = "peter_sId_120413_090115";
                return false;
            }

            using (var token = new CommunicationToken(ref this.cancelActivity, waitForActivity, ""))
            {
                OnProgress?.Invoke(new ProgressInformation(10));

                string actionId;
                // A remaining-PIN count of 0 selects the PUK path. For example,
                // SimCardPinRemaining = 0 sends the PUK and SimCardPinNew, while
                // SimCardPinRemaining = 2 sends SimCardPin. ActivateSimCardPreLoad is the method
                // in this class that refreshes this count from the device.
                if (instanceVariables.GetVariable("SimCardPinRemaining").ValueInt == 0)
                {
                    actionId = "SimCardPukInputAction";
                    var puk = new VvoDataItemLong("SimCardPukLogin") { Value = instanceVariables.GetVariable("SimCardPuk").ValueInt };
                    var newPin = new VvoDataItemLong("SimCardPinLogin") { Value = instanceVariables.GetVariable("SimCardPinNew").ValueInt };
                    var writeData = new VvoDataItemInt(actionId) { Value = 1 };
                    // The PUK, the new PIN and the trigger value 1 go out in a single Write. Any
                    // cumulative status other than Ok returns false immediately, with no further
                    // progress reports.
                    var status = this.vvoStack.Write(new VvoDataItem[] { puk, newPin, writeData }, this.Subaddress, cancelActivity.Token, pi => { });
                    if (status.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                    {
                        return false;
                    }
                    // This is set after the write succeeds but before polling, so the caller keeps
                    // this identifier even if the poll later fails or runs out of time.
                    parameters[0] = "Peter_sId_160922_150138";
                }
                else
                {
                    actionId = "SimCardPinInputAction";
                    var pin = new VvoDataItemLong("SimCardPinLogin") { Value = instanceVariables.GetVariable("SimCardPin").ValueInt };
                    var writeData = new VvoDataItemInt(actionId) { Value = 1 };
                    // The PIN branch sends only the PIN and the trigger. The action id it keeps is
                    // the one the polling loop below reads back.
                    var status = this.vvoStack.Write(new VvoDataItem[] { pin, writeData }, this.Subaddress, cancelActivity.Token, pi => { });
                    if (status.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                    {
                        return false;
                    }
                    parameters[0] = "peter_sId_270";
                }
                OnProgress?.Invoke(new ProgressInformation(30));

                // The poll is bounded by a 20-second wall-clock deadline as well as by
                // cancellation. If the device still reports 1 when either ends the loop, result
                // stays false.
                var timeout = DateTime.UtcNow.AddSeconds(20);
                do
                {
                    // A new item is created on each pass so that every read fills a fresh Value.
                    var readData = new VvoDataItemInt(actionId);
                    var status = this.vvoStack.Read(readData, this.Subaddress, cancelActivity.Token, 3, pi => { });
                    if (status.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                    {
                        return false;
                    }
                    this.OnProgress?.Invoke(new ProgressInformation(60));

                    // 0 means the action finished and gives true, 1 means it is still running and
                    // the loop continues, and any other value ends the loop with false. For
                    // example, reads of 1, 1, 0 give true on the third pass, while 1 followed by 3
                    // gives false.
                    if (readData.Value == 0)
                    {
                        result = true;
                        break;
                    }
                    else if (readData.Value != 1)
                    {
                        result = false;
                        break;
                    }
                }
                while (!this.cancelActivity.IsCancellationRequested && timeout.Ticks > DateTime.UtcNow.Ticks);
            }
            // This is reached after a break, a timeout or cancellation, but never after an early
            // return from a failed read or write.
            OnProgress?.Invoke(new ProgressInformation(100));
            return result;
        }

        /// <summary>
        /// Changes the SIM PIN to SimCardPinNew using the same write-then-poll handshake on
        /// SimCardChangePinAction. It returns true without contacting the device when no change is
        /// requested.
        /// </summary>
        [ExportedMethod("SetSimCardPin")]
        private bool SetSimCardPinPM(DtmContext context, InstanceVariables instanceVariables, object dataContainer)
        {
            var result = false;

            // A SimCardChangePin value of 0 skips the whole exchange. No token is opened and no
            // progress is reported.
            if (instanceVariables.GetVariable("SimCardChangePin").ValueInt == 0)
            {
                return true;
            }

            using (var token = new CommunicationToken(ref this.cancelActivity, waitForActivity, ""))
            {
                OnProgress?.Invoke(new ProgressInformation(20));

                string actionId = "SimCardChangePinAction";
                // The new PIN is carried in the SimCardPinLogin item, the same item the PUK path
                // of SetSimCardLogin uses for its new PIN.
                var newPin = new VvoDataItemLong("SimCardPinLogin") { Value = instanceVariables.GetVariable("SimCardPinNew").ValueInt };
                var writeData = new VvoDataItemInt(actionId) { Value = 1 };
                var status = this.vvoStack.Write(new VvoDataItem[] { newPin, writeData }, this.Subaddress, cancelActivity.Token, pi => { });
                if (status.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                {
                    return false;
                }

                // The polling rules match SetSimCardLogin: 20 seconds or cancellation, 0 gives
                // success, 1 keeps polling and any other value gives failure. Here progress is 50
                // on each pass.
                var timeout = DateTime.UtcNow.AddSeconds(20);
                do
                {
                    var readData = new VvoDataItemInt(actionId);
                    status = this.vvoStack.Read(readData, this.Subaddress, cancelActivity.Token, 3, pi => { });
                    if (status.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                    {
                        return false;
                    }
                    this.OnProgress?.Invoke(new ProgressInformation(50));

                    if (readData.Value == 0)
                    {
                        result = true;
                        break;
                    }
                    else if (readData.Value != 1)
                    {
                        result = false;
                        break;
                    }
                }
                while (!this.cancelActivity.IsCancellationRequested && timeout.Ticks > DateTime.UtcNow.Ticks);
            }
            OnProgress?.Invoke(new ProgressInformation(100));
            return result;
        }

        /// <summary>
        /// Starts AutomaticSetupAction on the device and waits for it to settle. The final action
        /// value comes back through result, and the boolean only reports whether communication
        /// succeeded.
        /// </summary>
        public bool AutomaticSetupPM(DtmContext context, InstanceVariables instanceVariables, out int result)
        {
            // If the trigger write or a poll read fails, the caller receives -1 together with
            // false.
            result = -1;

            using (var token = new CommunicationToken(ref this.cancelActivity, waitForActivity, ""))
            {
                string actionId = "AutomaticSetupAction";

                OnProgress?.Invoke(new ProgressInformation(20));

                var writeData = new VvoDataItemInt(actionId) { Value = 1 };
                // Writing 1 to the action item starts the setup, and the same item is then read
                // back for its state.
                var status = this.vvoStack.Write(new VvoDataItem[] { writeData }, this.Subaddress, cancelActivity.Token, pi => { });
                if (status.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                {
                    return false;
                }

                VvoDataItemInt readData;
                // The loop keeps polling while the value is 1 or above 4, so it ends on 0, 2, 3, 4
                // or a negative value. It has no deadline and is bounded only by cancellation. For
                // example, reads of 1, 6, 3 end with result = 3 and a return value of true.
                do
                {
                    readData = new VvoDataItemInt(actionId);
                    status = this.vvoStack.Read(readData, this.Subaddress, cancelActivity.Token, 3, pi => { });
                    if (status.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                    {
                        return false;
                    }
                    this.OnProgress?.Invoke(new ProgressInformation(50));
                }
                while (!this.cancelActivity.IsCancellationRequested && (readData.Value == 1 || readData.Value > 4));

                // After a cancellation this holds the last value read, which may still be 1. The
                // method then still returns true.
                result = readData.Value;
                OnProgress?.Invoke(new ProgressInformation(100));
            }
            return true;
        }

        /// <summary>
        /// Reads the GSM state and the remaining PIN and PUK attempt counts in one request and
        /// stores them as online values. SetSimCardLogin relies on the stored SimCardPinRemaining
        /// to choose between its PIN and PUK paths.
        /// </summary>
        [ExportedMethod("ActivateSimCardPreLoad")]
        private bool ActivateSimCardPreLoad(DtmContext context, InstanceVariables instanceVariables)
        {
            var result = true;
            using (var token = new CommunicationToken(ref cancelActivity, waitForActivity, ""))
            {
                var gsmState = new VvoDataItemInt("GsmState");

                var pinCount = new VvoDataItemInt("SimCardPinRemaining");
                var pukCount = new VvoDataItemInt("SimCardPukRemaining");

                var readDataItems = new List<VvoDataItemInt>(new[] { gsmState, pinCount, pukCount });
                var status = this.vvoStack.Read(readDataItems, this.Subaddress, this.cancelActivity.Token);

                // The three values are stored only if the whole read is Ok, and a partial result
                // is discarded. The method returns true either way.
                if (status.CummulativeVvoStatus == CommunicationActionStatus.VvoStatusSum.Ok)
                {
                    instanceVariables.GetVariable("GsmState").SetOnlineValue(gsmState.Value);
                    instanceVariables.GetVariable("SimCardPinRemaining").SetOnlineValue(pinCount.Value);
                    instanceVariables.GetVariable("SimCardPukRemaining").SetOnlineValue(pukCount.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// Writes the PmContinous power-management setting. When the mode changes to or from 2, it
        /// also clears every allocated measurement block on the device and in the local model.
        /// </summary>
        [ExportedMethod("WritePowerManagement")]
        private bool WritePowerManagement(DtmContext context, InstanceVariables instanceVariables)
        {
            var result = true;
            // If the read below fails, -1 remains here. It differs from any written value but is
            // not 2, so clearing then happens only when the new value is 2.
            int oldPmContinous = -1;
            using (var token = new CommunicationToken(ref this.cancelActivity, waitForActivity, ""))
            {
                VvoDataItemInt dataItemPmContinous = new VvoDataItemInt("PmContinous");
                var status = this.vvoStack.Read(new[] { dataItemPmContinous }, this.Subaddress, this.cancelActivity.Token);
                if (status.CummulativeVvoStatus == CommunicationActionStatus.VvoStatusSum.Ok)
                {
                    oldPmContinous = dataItemPmContinous.Value;
                }

                dataItemPmContinous = new VvoDataItemInt("PmContinous")
                {
                    Value = instanceVariables.GetVariable("PmContinous").ValueInt
                };
                // A failed write returns false before the online value is updated, so the local
                // model does not show a value the device rejected.
                status = this.vvoStack.Write(new[] { dataItemPmContinous }, this.Subaddress, this.cancelActivity.Token);
                if (status.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                {
                    return false;
                }
                instanceVariables.GetVariable("PmContinous").SetOnlineValue(dataItemPmContinous.Value);

                // Worked example: old 1 and new 2 clears the blocks, old 2 and new 0 clears them
                // too, and old 0 and new 1 only writes the setting.
                if (oldPmContinous != dataItemPmContinous.Value)
                {
                    // if power management has been changed to or from "drift", then the measurement
                    // value blocks will be deleted
                    if (oldPmContinous == 2 || dataItemPmContinous.Value == 2)
                    {
                        // delete all used measurement value locations
                        var writeList = new List<VvoDataItemInt>();
                        // Indexes run from 1 through MaxMbCount + 1. Indexes with no MbType
                        // variable are skipped, so only existing block slots are reset.
                        for (int i = 1; i <= instanceVariables.GetVariable("MaxMbCount").ValueInt + 1; i++)
                        {
                            var iVar = instanceVariables.GetVariable("MbType", "MB", i);
                            if (iVar != null)
                            {
                                var allocMb = instanceVariables.GetVariable("MbType", "MB", i);
                                // The local MbType is set to 0 and flagged as changed offline
                                // before the matching device item is queued.
                                allocMb.ValueInt = 0;
                                allocMb.SetOfflineChanged();
                                writeList.Add(new VvoDataItemInt("MbType") { ItemNo = (byte)i });

                                // Each cleared slot is rebuilt in the local model from the
                                // template returned by GetNewMbBlock(0, 0).
                                BlockBuilder bb = new BlockBuilder(instanceVariables, DeviceDataModel.DeviceModel.ParameterList);
                                bb.CreateBlock(i, MetScanPrMethods.GetNewMbBlock(0, 0));
                            }
                        }

                        // All queued MbType items go out in one write request.
                        status = this.vvoStack.Write(writeList, this.Subaddress, this.cancelActivity.Token);
                        // A second pass marks every existing MbType variable as Modified once the
                        // write has been sent.
                        for (int i = 1; i <= instanceVariables.GetVariable("MaxMbCount").ValueInt + 1; i++)
                        {
                            var iVar = instanceVariables.GetVariable("MbType", "MB", i);
                            if (iVar != null)
                            {
                                iVar.Status = InstanceVariables.InstanceDataStatusTypes.Modified;
                            }
                        }

                        // The device's MbList is overwritten with an all-zero byte array. A
                        // failure here is the only clearing step that makes the method return
                        // false.
                        var mbList = new VvoDataItemByteArray("MbList")
                        {
                            Value = ByteArray.HexToBytes("0000000000000000000000000000000000000000000000000000000000000000")
                        };
                        status = vvoStack.Write(new[] { mbList }, this.Subaddress, this.cancelActivity.Token);
                        if (status.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                        {
                            return false;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the variables stored in file fileNo into their online values, using one Part1 and
        /// one Part2 byte-array item per variable. When the stack is a VvoStackMock, the mock's own
        /// ReadFileParameter fills the values instead.
        /// </summary>
        public bool ReadFileParameter(int fileNo, IEnumerable<VariableDefinition> variables, DtmContext context, InstanceVariables instanceVariables, Action<ProgressInformation> progressCallback)
        {
            var returnSuccess = true;

            if (this.vvoStack is VvoStackMock)
            {
                (this.vvoStack as VvoStackMock).ReadFileParameter(variables, this.Subaddress, instanceVariables);
            }
            else if (variables.Count() > 0)
            {
                using (var token = new CommunicationToken(ref this.cancelActivity, waitForActivity, ""))
                {
                    // open file
                    var dataItemHandle = new VvoDataItemByteArray("FileHandleRead")
                    {
                        ItemNo = (byte)fileNo
                    };
                    // Reading FileHandleRead with ItemNo set to the file number opens the file.
                    // The first byte of the returned handle is stored in FileHandle, and the full
                    // array is sent back when the file is closed.
                    var status = this.VvoStack.Read(dataItemHandle, this.Subaddress, this.cancelActivity.Token, 3, p => { });
                    if (status.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                    {
                        return false;
                    }
                    instanceVariables.GetVariable("FileHandle").ValueInt = dataItemHandle.Value[0];

                    // File 3 uses its own data set, and every other file number shares the
                    // FileDataFile1And2 data set.
                    var dataSetName = fileNo == 3 ? "FileDataFile3" : "FileDataFile1And2";
                    var readList = new List<VvoDataItemByteArray>();
                    // Up to three read passes are made; the counter is decremented at the top, so
                    // it reaches 0 after the third pass.
                    int tryCount = 3;
                    do
                    {
                        tryCount--;
                        // read file data
                        foreach (var variableDefinition in variables)
                        {
                            InstanceVariable variable = instanceVariables.GetVariable(variableDefinition.Id);
                            // Variables already marked Modified are skipped, so local edits that
                            // have not been saved yet are not overwritten by device values.
                            if (variable.Status != InstanceVariables.InstanceDataStatusTypes.Modified)
                            {
                                // Part1 is always added before Part2 for the same variable. The
                                // result loop depends on this order, because Part2 appends to the
                                // value that Part1 has just set.
                                readList.Add(new VvoDataItemByteArray(dataSetName + "Part1")
                                {
                                    ItemNo = variableDefinition.FileIndex,
                                    Variable = variable
                                });
                                readList.Add(new VvoDataItemByteArray(dataSetName + "Part2")
                                {
                                    ItemNo = variableDefinition.FileIndex,
                                    Variable = variable
                                });
                            }
                        }
                        // Per-item progress from the stack is forwarded to the caller's callback,
                        // not to OnProgress.
                        status = this.VvoStack.Read(readList, this.Subaddress, this.cancelActivity.Token, 1, p =>
                        {
                            progressCallback?.Invoke(p);
                        });
                        // Retrying stops as soon as no item reports status 0x90. Otherwise the
                        // loop ends after three passes or on cancellation.
                        if (!readList.Any(d => d.VvoStatus == 0x90))
                        {
                            tryCount = 0;
                        }
                    }
                    while ((tryCount > 0) && !this.cancelActivity.IsCancellationRequested);

                    // Items are processed in list order, so each variable's Part1 result is
                    // applied before its Part2 result.
                    foreach (var readVvoDataItem in readList)
                    {
                        if (readVvoDataItem.VvoStatus == 0x84)
                        {
                            // parameter out of range
                            if (readVvoDataItem.Id.EndsWith("Part1"))
                            {
                                // An out-of-range Part1 leaves the variable with an empty online
                                // value. An out-of-range Part2 leaves the Part1 value as it is.
                                readVvoDataItem.Variable.SetOnlineValue("");
                            }
                            else
                            {
                                // Part 2 not present, only 32 characters are needed
                            }
                            continue;
                        }
                        if (readVvoDataItem.VvoStatus == 0)
                        {
                            // data read without error

                            // Check value size
                            if (readVvoDataItem.Variable.DataType == InstanceVariables.InstanceDataTypes.OctetString)
                            {
                                if (readVvoDataItem.Id.EndsWith("Part1"))
                                {
                                    // For octet strings, Part1 replaces the value with its hex
                                    // text, and a null Part1 gives an empty value. Part2 appends
                                    // its hex to that value and trims it. For example, Part1
                                    // "0A1B" followed by Part2 "2C" gives "0A1B2C".
                                    readVvoDataItem.Variable.SetOnlineValue((readVvoDataItem.Value == null) ? "" : ByteArray.BytesToHex(readVvoDataItem.Value));
                                }
                                else
                                {
                                    if (readVvoDataItem.Value != null) readVvoDataItem.Variable.SetOnlineValue((readVvoDataItem.Variable.ValueStr + ByteArray.BytesToHex(readVvoDataItem.Value)).Trim());
                                }
                            }
                            else
                            {
                                if (readVvoDataItem.Id.EndsWith("Part1"))
                                {
                                    // Non-octet values use the same replace-then-append scheme
                                    // with ASCII text. For example, a 32-character Part1 followed
                                    // by Part2 "xyz  " gives 35 characters after the trim.
                                    readVvoDataItem.Variable.SetOnlineValue((readVvoDataItem.Value == null) ? "" : ByteArray.ByteArrayToAscii(readVvoDataItem.Value));
                                }
                                else
                                {
                                    if (readVvoDataItem.Value != null) readVvoDataItem.Variable.SetOnlineValue((readVvoDataItem.Variable.ValueStr + ByteArray.ByteArrayToAscii(readVvoDataItem.Value)).Trim());
                                }
                            }
                        }
                        else
                        {
                            // Any status other than 0 or 0x84 flags the variable as ErrorModified,
                            // even if its other part was read correctly.
                            readVvoDataItem.Variable.Status = InstanceVariables.InstanceDataStatusTypes.ErrorModified;
                        }
                    }
                    // The file is closed by writing the handle bytes received on open back to
                    // FileHandleClose for the same file number.
                    status = this.VvoStack.Write(new VvoDataItem[] {
                        new VvoDataItemByteArray("FileHandleClose")
                        {
                            ItemNo = (byte)fileNo,
                            Value = dataItemHandle.Value
                        }
                    }, this.Subaddress, this.cancelActivity.Token, p => { });
                }
            }

            return returnSuccess;
        }

        /// <summary>
        /// Writes the given variables into file fileNo, splitting each value into a Part1 and a
        /// Part2 byte-array item, and flags each variable by its write outcome. When the stack is a
        /// VvoStackMock, the mock's own WriteFileParameter is used instead.
        /// </summary>
        public bool WriteFileParameter(int fileNo, IEnumerable<VariableDefinition> variables, DtmContext context, InstanceVariables instanceVariables, Action<ProgressInformation> progressCallback)
        {
            var returnSuccess = true;

            if (this.vvoStack is VvoStackMock)
            {
                (this.vvoStack as VvoStackMock).WriteFileParameter(variables, this.Subaddress, instanceVariables);
            }
            else if (variables.Count() > 0)
            {
                using (var token = new CommunicationToken(ref this.cancelActivity, waitForActivity, ""))
                {
                    // open file
                    var dataItemHandle = new VvoDataItemByteArray("FileHandleWrite")
                    {
                        ItemNo = (byte)fileNo
                    };
                    var status = this.VvoStack.Read(dataItemHandle, this.Subaddress, this.cancelActivity.Token, 3, p => { });
                    if (status.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                    {
                        return false;
                    }
                    // The file is opened the same way as in ReadFileParameter, but through the
                    // FileHandleWrite item.
                    instanceVariables.GetVariable("FileHandle").ValueInt = dataItemHandle.Value[0];

                    var dataSetName = fileNo == 3 ? "FileDataFile3" : "FileDataFile1And2";
                    var writeList = new List<VvoDataItemByteArray>();
                    int tryCount = 3;
                    do
                    {
                        tryCount--;

                        // write file data
                        foreach (var variableDefinition in variables)
                        {
                            InstanceVariable variable = instanceVariables.GetVariable(variableDefinition.Id);
                            // Check value size
                            byte[] headerData;
                            byte[] trailerData;
                            // Octet-string values are hex text, so 64 characters make the 32-byte
                            // first part. For example, 80 hex characters split into 64 for Part1
                            // and 16 for Part2.
                            if (variable.DataType == InstanceVariables.InstanceDataTypes.OctetString)
                            {
                                if (variable.ValueStr.Length > 2 * 32)
                                {
                                    headerData = ByteArray.HexToBytes(variable.ValueStr.Substring(0, 64), 32, 32);
                                    trailerData = ByteArray.HexToBytes(variable.ValueStr.Substring(64), 32, 32);
                                }
                                else
                                {
                                    headerData = ByteArray.HexToBytes(variable.ValueStr, 32, 32);
                                    // Short values still send a Part2, built from an empty string,
                                    // so every variable always has two items.
                                    trailerData = ByteArray.HexToBytes("", 32, 32);
                                }
                            }
                            else
                            {
                                // Other values are split after 32 characters. For example, a
                                // 40-character string gives 32 characters in Part1 and 8 in Part2.
                                if (variable.ValueStr.Length > 32)
                                {
                                    headerData = ByteArray.AsciiToByteArray(variable.ValueStr.Substring(0, 32), 32, 32);
                                    trailerData = ByteArray.AsciiToByteArray(variable.ValueStr.Substring(32), 32, 32);
                                }
                                else
                                {
                                    headerData = ByteArray.AsciiToByteArray(variable.ValueStr, 32, 32);
                                    trailerData = ByteArray.AsciiToByteArray("", 32, 32);
                                }
                            }

                            // Both parts carry the variable's FileIndex as ItemNo and a reference
                            // to the variable. The status loop below uses that reference to join
                            // the two results back together.
                            writeList.Add(new VvoDataItemByteArray(dataSetName + "Part1")
                            {
                                ItemNo = variableDefinition.FileIndex,
                                Variable = variable,
                                Value = headerData
                            });
                            writeList.Add(new VvoDataItemByteArray(dataSetName + "Part2")
                            {
                                ItemNo = variableDefinition.FileIndex,
                                Variable = variable,
                                Value = trailerData
                            });
                        }

                        // Per-item progress from the stack is forwarded to the caller's callback.
                        status = this.VvoStack.Write(writeList, this.Subaddress, this.cancelActivity.Token, p =>
                        {
                            progressCallback?.Invoke(p);
                        });
                        // The same retry rule as the read applies: the loop stops once no item
                        // reports 0x90, or else after three passes or on cancellation.
                        if (!writeList.Any(d => d.VvoStatus == 0x90))
                        {
                            tryCount = 0;
                        }
                    }
                    while ((tryCount > 0) && !this.cancelActivity.IsCancellationRequested);

                    // Each variable has two items, so it counts as written only when none of its
                    // items in the list failed.
                    var failedVariables = new HashSet<InstanceVariable>(writeList.Where(d => d.VvoStatus != 0).Select(d => d.Variable));
                    foreach (var writeVvoDataItem in writeList)
                    {
                        // A variable is marked Modified only if this item succeeded and no item
                        // for the same variable failed. For example, Part1 with status 0 and Part2
                        // with status 0x84 leave the variable as ErrorModified.
                        if (writeVvoDataItem.VvoStatus == 0 && !failedVariables.Contains(writeVvoDataItem.Variable))
                        {
                            // data written without error
                            writeVvoDataItem.Variable.Status = InstanceVariables.InstanceDataStatusTypes.Modified;
                        }
                        else
                        {
                            writeVvoDataItem.Variable.Status = InstanceVariables.InstanceDataStatusTypes.ErrorModified;
                        }
                    }

                    // close file
                    status = this.VvoStack.Write(new VvoDataItem[] {
                        new VvoDataItemByteArray("FileHandleClose")
                        {
                            ItemNo = (byte)fileNo,
                            Value = dataItemHandle.Value
                        }
                    }, this.Subaddress, this.cancelActivity.Token, p => { });
                }
            }

            return returnSuccess;
        }

        /// <summary>
        /// Loads all measurement-block data with MbLoaderPM. It first runs the loader for "*", then
        /// runs it once for each block from 1 to 16, and finally reads power-source details for
        /// file header block 16.
        /// </summary>
        internal bool ReadAllMbData(DtmContext context, InstanceVariables instanceVariables)
        {
            var plicsLib = new Plicsmobile2Functions();

            var result = default(bool);

            using (var token = new CommunicationToken(ref this.cancelActivity, waitForActivity, ""))
            {
                // The "*" run reports half of its own percentage, so it covers 0 to 50% of the
                // overall progress.
                result = new MbLoaderPM()
                {
                    OnProgress = p =>
                    {
                        p.Percent = p.Percent / 2;
                        OnProgress(p);
                    },
                    Context = context,
                    DevData = instanceVariables,
                    ParameterList = DeviceDataModel.DeviceModel.ParameterList,
                    TransactionList = DeviceDataModel.DeviceModel.TransactionList,
                    Subaddress = this.Subaddress,
                    VvoStack = this.vvoStack
                }.Run("*", this.cancelActivity);

                for (int blockNo = 1; blockNo <= 16; blockNo++)
                {
                    // Each pass overwrites result, so the returned value is the outcome of the
                    // last Run that executed, which here is the final read of block 16.
                    result = new MbLoaderPM()
                    {
                        OnProgress = p =>
                        {
                            // Each block's progress is shifted by blockNo and scaled into the
                            // upper half. For example, blockNo 8 at 50% gives ((50 + 800) / 16) /
                            // 2 + 50 = 76.5625.
                            p.Percent = ((p.Percent + (blockNo * 100.0)) / 16.0) / 2 + 50;
                            OnProgress(p);
                        },
                        Context = context,
                        DevData = instanceVariables,
                        ParameterList = DeviceDataModel.DeviceModel.ParameterList,
                        TransactionList = DeviceDataModel.DeviceModel.TransactionList,
                        Subaddress = this.Subaddress,
                        VvoStack = this.vvoStack
                    }.Run(blockNo, this.cancelActivity);
                }

                // Special read of power source for file header 
                var dataItemPbSourceType = new VvoDataItemInt("PbSourceType")
                {
                    BlockNo = 16,
                    BlockType = "PB"
                };
                var dataItemPbSourceBlock = new VvoDataItemInt("PbSourceBlock")
                {
                    BlockNo = 16,
                    BlockType = "PB"
                };
                // The source type and source block are read as PB block 16 items, while
                // MaxBatteryCapacity is a plain item. All three are read in one request.
                var dataItemMaxBatteryCapacity = new VvoDataItemLong("MaxBatteryCapacity");
                var status = this.VvoStack.Read(new List<VvoDataItem> { dataItemPbSourceBlock, dataItemPbSourceType, dataItemMaxBatteryCapacity }, this.Subaddress, this.cancelActivity.Token);
                // All three values are stored only if the whole read is Ok, and the
                // null-conditional calls skip any variable that is not defined.
                if (status.CummulativeVvoStatus == CommunicationActionStatus.VvoStatusSum.Ok)
                {
                    instanceVariables.GetVariable("PbSourceBlock", "PB", 16)?.SetOnlineValue(dataItemPbSourceBlock.Value);
                    instanceVariables.GetVariable("PbSourceType", "PB", 16)?.SetOnlineValue(dataItemPbSourceType.Value);
                    instanceVariables.GetVariable("MaxBatteryCapacity")?.SetOnlineValue((double)dataItemMaxBatteryCapacity.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// Loads a single measurement block through MbLoaderPM and passes its progress to
        /// OnProgress without scaling. The return value is the loader's result.
        /// </summary>
        [ExportedMethod("ReadMbData")]
        internal bool ReadMbData(DtmContext context, InstanceVariables instanceVariables, object dataContainer, int blockNo)
        {
            var result = default(bool);

            using (var token = new CommunicationToken(ref this.cancelActivity, waitForActivity, ""))
            {
                result = new MbLoaderPM()
                {
                    OnProgress = p =>
                    {
                        OnProgress(p);
                    },
                    Context = context,
                    DevData = instanceVariables,
                    ParameterList = DeviceDataModel.DeviceModel.ParameterList,
                    TransactionList = DeviceDataModel.DeviceModel.TransactionList,
                    Subaddress = this.Subaddress,
                    VvoStack = this.vvoStack
                }.Run(blockNo, this.cancelActivity);
            }

            return result;
        }
    }
}
