/*
 * Reads the live measured and status values of a MET v2 device over the VVO stack and writes them
 * as display text into the instance variables of the device data. Run first refreshes the
 * per-block settings that the formatting depends on: tag, unit, decimal format, scaling unit and
 * user-defined unit. It then reads a freeze handle, reads the process image in one request and
 * releases it again. ResetValues marks every target variable "---", and SaveNewMv then decodes the
 * raw byte arrays by walking a bit mask of present blocks and consuming the payload behind it in
 * order. Any failed or cancelled read checked by CheckCancel ends Run with false and a final
 * progress of 100.
 */
namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using DevData = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;
    using DtmContext = Runtime.DtmContext;
    using DtmLibrary = Runtime.DtmLibrary;
    using InstanceVariable = Runtime.Variables.InstanceVariable;
    using ModelLibrary.Communication;

    /// <summary>
    /// Loads the dynamic variables for the MET v2 implementation
    /// </summary>
    internal class DynamicValuesLoaderMetV2 : CommunicationFunctionBase
    {
        /// <summary>
        /// The Cancel-Helper for the current Task
        /// </summary>
        private CancellationTokenSource _cancelActivity;

        /// <summary>
        /// The progress calculator
        /// </summary>
        private ProgressCalculator _progress;

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicValuesLoaderMetV2"/> class.
        /// </summary>
        public DynamicValuesLoaderMetV2()
        {
            // The calculator lives as long as the loader; Run calls Init on it at the start of
            // each run, before any progress is reported.
            _progress = new ProgressCalculator();
        }

        /// <summary>
        /// Loads the values of the labels.
        /// </summary>
        /// <returns>True=Success</returns>
        public override bool Run(object configdata, CancellationTokenSource cancelActivity)
        {
            // Kept in a field because ReadSensorStatus takes its token from here rather than from
            // a parameter.
            this._cancelActivity = cancelActivity;

            // Eight steps are set up. Run advances them through NextStep and SendOnProgress and
            // reports 100 directly on completion or failure.
            _progress.Init(8);


            // The same helper instance is later passed to ReadSensorStatus and used for
            // SetScalingUnitGroupSelMET.
            DtmLibrary.MetV2Functions func = new DtmLibrary.MetV2Functions();
            // Collects one tag read per function block. Each item carries its target variable, so
            // the values can be stored after the batch read.
            List<VvoDataItem> list = new List<VvoDataItem>();

            // addd blocknos for non empty fb
            for (int i = 1; i <= 3; i++)
            {
                InstanceVariable inVa = this.DevData.GetVariable("FbTag", "FB", i);
                // A block's tag is read only if its variable exists, is not already Updateable and
                // the block's MST is active. Blocks failing any test keep their current tag.
                if ((inVa != null) && (inVa.Status != DevData.InstanceDataStatusTypes.Updateable) && func.IsMstActive(DeviceDataModel.DeviceModel.CreateDtmMethodArgument(i)))
                {
                    // Block numbers 1 to 3 fit the byte cast without loss.
                    list.Add(new VvoDataItemString("FbTag") { BlockNo = (byte)i, Variable = inVa });
                }
            }

            // Read common information
            CommunicationActionStatus status = this.VvoStack.Read(list, this.Subaddress, cancelActivity.Token, null, (p) => this.SendOnProgress(p));
            // The read above is issued even when the list is empty. A non-Ok cumulative status
            // stops the whole run, and CheckCancel has already reported 100 percent.
            if (this.CheckCancel(status))
            {
                return false;
            }

            foreach (VvoDataItem item in list)
            {
                // Each item's text form becomes the online value of the variable attached when the
                // item was created.
                item.Variable.SetOnlineValue(item.ToString());
            }

            // Becomes true once the scaling unit and format of any block have been read
            // successfully; it then triggers the group recalculation after the loop.
            bool updateAllReady = false;
            for (byte bl = 1; bl <= 3; bl++)
            {
                // Unlike the tag loop, these lookups are used without a null check, so blocks 1 to
                // 3 are expected to define both variables.
                InstanceVariable javaUnitFb = this.DevData.GetVariable("FbUnitSel", "FB", bl);
                InstanceVariable javaFormatFb = this.DevData.GetVariable("FbAdjustFormat", "FB", bl);
                // Unit and format are re-read together when either one is not Updateable. Both are
                // stored only after the paired read succeeded.
                if ((javaUnitFb.Status != DevData.InstanceDataStatusTypes.Updateable) || (javaFormatFb.Status != DevData.InstanceDataStatusTypes.Updateable))
                {
                    VvoDataItemInt javaFormatCmd = new VvoDataItemInt("FbAdjustFormat") { BlockNo = bl };
                    VvoDataItemInt javaUnitCmd = new VvoDataItemInt("FbUnitSel") { BlockNo = bl };

                    // read unit and format
                    status = this.VvoStack.Read(new VvoDataItem[] { javaUnitCmd, javaFormatCmd }, this.Subaddress, cancelActivity.Token);
                    // Any non-Ok result here ends Run before later blocks or the process image are
                    // read.
                    if (this.CheckCancel(status))
                    {
                        return false;
                    }

                    // CheckCancel has already returned for any non-Ok cumulative status, so this
                    // test holds whenever it is reached.
                    if (status.CummulativeVvoStatus == CommunicationActionStatus.VvoStatusSum.Ok)
                    {
                        javaUnitFb.SetOnlineValue(javaUnitCmd.Value);
                        javaFormatFb.SetOnlineValue(javaFormatCmd.Value);
                    }
                }

                // Load Scaling Unit
                InstanceVariable javaScaledUnitFb = this.DevData.GetVariable("FbScalingUnitSel", "FB", bl);
                InstanceVariable javaScaledFormatFb = this.DevData.GetVariable("FbScalingFormat", "FB", bl);
                // Same pairing rule as for unit and format, applied to the scaling unit and
                // scaling format.
                if ((javaScaledUnitFb.Status != DevData.InstanceDataStatusTypes.Updateable) || (javaScaledFormatFb.Status != DevData.InstanceDataStatusTypes.Updateable))
                {
                    VvoDataItemInt javaScaledFormatCmd = new VvoDataItemInt("FbScalingFormat") { BlockNo = bl };
                    VvoDataItemInt javaScaledUnitCmd = new VvoDataItemInt("FbScalingUnitSel") { BlockNo = bl };

                    // read scaling unit and format
                    status = this.VvoStack.Read(new VvoDataItem[] { javaScaledUnitCmd, javaScaledFormatCmd }, this.Subaddress, cancelActivity.Token);
                    if (this.CheckCancel(status))
                    {
                        return false;
                    }

                    if (status.CummulativeVvoStatus == CommunicationActionStatus.VvoStatusSum.Ok)
                    {
                        javaScaledUnitFb.SetOnlineValue(javaScaledUnitCmd.Value);
                        javaScaledFormatFb.SetOnlineValue(javaScaledFormatCmd.Value);
                        // Set only on this path. If every block's scaling pair was already
                        // Updateable, no group recalculation happens.
                        updateAllReady = true;
                    }
                }

                // Tested on the variable's current value, whether or not it was just read.
                // SaveNewMv checks the same value 245 and then takes the unit text from
                // FbScalingUserDefinedUnit instead of the unit list.
                if ((javaScaledUnitFb.ValueInt == 245))
                {
                    InstanceVariable javaUserunitscaledFb = this.DevData.GetVariable("FbScalingUserDefinedUnit", "FB", bl);
                    // Requires exactly NotUpdateable, a narrower test than the "not Updateable"
                    // used for the other reads.
                    if ((javaUserunitscaledFb != null) && (javaUserunitscaledFb.Status == DevData.InstanceDataStatusTypes.NotUpdateable))
                    {
                        VvoDataItemString javaUserunitscaledCmd = new VvoDataItemString("FbScalingUserDefinedUnit") { BlockNo = bl };

                        // read user defined unit
                        status = this.VvoStack.Read(new VvoDataItem[] { javaUserunitscaledCmd }, this.Subaddress, cancelActivity.Token);
                        if (this.CheckCancel(status))
                        {
                            return false;
                        }

                        if (status.CummulativeVvoStatus == CommunicationActionStatus.VvoStatusSum.Ok)
                        {
                            javaUserunitscaledFb.SetOnlineValue(javaUserunitscaledCmd.Value);
                        }
                    }
                }
            }

            if (updateAllReady)
            {
                // The argument is built without a block number and covers the whole device data.
                DtmLibrary.DtmMethodArgument arg = new DtmLibrary.DtmMethodArgument(this.DevData, this.Context, this.Dictionary);
                func.SetScalingUnitGroupSelMET(arg);
            }

            // Freeze Data
            OnProgress?.Invoke(new ProgressInformation() { Percent = _progress.NextStep() });
            // Used without a null check. Its status decides whether a release is sent before the
            // new handle is read.
            InstanceVariable freeze = this.DevData.GetVariable("ProcessImage_FreezeHandle");

            // Release first, so sensor will reread data if necessary
            if (freeze.Status == DevData.InstanceDataStatusTypes.Updateable)
            {
                // The result of this write is overwritten by the following read without being
                // checked.
                status = this.VvoStack.Write(new VvoDataItem[] { new VvoDataItemInt("ProcessImageRelease") }, this.Subaddress, cancelActivity.Token, (p) => this.SendOnProgress(p));
            }

            VvoDataItemInt freezeCommand = new VvoDataItemInt("FreezeHandle");
            // The handle is read with progress forwarding, and it is stored only after CheckCancel
            // accepted the read.
            status = this.VvoStack.Read(new VvoDataItem[] { freezeCommand }, this.Subaddress, cancelActivity.Token, null, (p) => this.SendOnProgress(p));
            if (this.CheckCancel(status))
            {
                return false;
            }

            OnProgress?.Invoke(new ProgressInformation() { Percent = _progress.NextStep() });
            freeze.SetOnlineValue(freezeCommand.Value);

            // With the mock stack, values come from the mock instead. This path skips the process
            // image read, the final release, ResetValues and every decode step, and returns true.
            if (this.VvoStack is Mock.VvoStackMock)
            {
                (this.VvoStack as Mock.VvoStackMock).ReadDynamicValuesMetV2(this.DevData);
                OnProgress?.Invoke(new ProgressInformation() { Percent = 100 });

                return true;
            }

            // read dynamic variables
            VvoDataItemFloat deviceOnTimeCommand = new VvoDataItemFloat("DeviceOnTime");
            // Each byte array item receives one raw section of the process image. How a section is
            // decoded is decided by the SaveNewMv arguments, not by the local variable names.
            VvoDataItemByteArray sbLoop1ReadCommand = new VvoDataItemByteArray("ProcessImageReadDataSB");
            VvoDataItemByteArray ebLoop2ReadCommand = new VvoDataItemByteArray("ProcessImageReadDataEBStatus");
            VvoDataItemByteArray abLoop2ReadCommand = new VvoDataItemByteArray("ProcessImageReadDataABStatus");
            VvoDataItemByteArray fbLoop1ReadCommand = new VvoDataItemByteArray("ProcessImageReadDataLoopStatus");

            VvoDataItemByteArray ebPidToCap1ReadCommand = new VvoDataItemByteArray("ProcessImageReadDataEB");
            VvoDataItemByteArray fbLoop2ReadCommand = new VvoDataItemByteArray("ProcessImageReadDataFB");
            VvoDataItemByteArray abLoop1ReadCommand = new VvoDataItemByteArray("ProcessImageReadDataAB");
            VvoDataItemByteArray avLoop3ReadCommand = new VvoDataItemByteArray("ProcessImageReadDataAddData");

            // All eight sections and the on-time are fetched in one request. Decoding refers to
            // the items by object, not by their position in the array.
            status = this.VvoStack.Read(new VvoDataItem[] {
                sbLoop1ReadCommand, ebLoop2ReadCommand, abLoop2ReadCommand, fbLoop1ReadCommand,
                ebPidToCap1ReadCommand, fbLoop2ReadCommand, abLoop1ReadCommand, avLoop3ReadCommand, deviceOnTimeCommand },
                this.Subaddress, cancelActivity.Token, null, (p) => this.SendOnProgress(p));
            if (this.CheckCancel(status))
            {
                return false;
            }

            OnProgress?.Invoke(new ProgressInformation() { Percent = _progress.NextStep() });
            // The image is released right after reading. A failed release does not stop the run;
            // the freeze status is then left as it was.
            status = this.VvoStack.Write(new VvoDataItem[] { new VvoDataItemInt("ProcessImageRelease") }, this.Subaddress, cancelActivity.Token, (p) => this.SendOnProgress(p));

            // This checks the overall action status, not the cumulative VVO status used by
            // CheckCancel.
            if (status.Status == CommunicationActionStatus.StatusValue.Ok)
            {
                freeze.Status = DevData.InstanceDataStatusTypes.NotUpdateable;
            }

            // Reset first
            ResetValues();

            // read sensor status
            ReadSensorStatus(func);

            InstanceVariable inVarabc;

            // 100 percent is reported before decoding, since nothing after this point communicates
            // with the device.
            OnProgress?.Invoke(new ProgressInformation() { Percent = 100 });

            // Status masks: (anzBst+7)/8 status bytes. SB with 1 bit, FB with 3 and AV with 3 use
            // one byte, AB with 13 uses two and EB with 17 uses three.
            SaveNewMv(sbLoop1ReadCommand, "SB", "STATUS", 1, 0);
            SaveNewMv(ebLoop2ReadCommand, "EB", "STATUS", 17, 0);
            SaveNewMv(fbLoop1ReadCommand, "FB", "MstSTATUS", 3, 0);
            SaveNewMv(abLoop2ReadCommand, "AB", "STATUS", 13, 0);

            // For EB measured values the offset 10 maps mask bit 1 to block 11, bit 2 to block 12,
            // and so on.
            SaveNewMv(ebPidToCap1ReadCommand, "EB", "MW", 4, 10);
            SaveNewMv(fbLoop2ReadCommand, "FB", "MW", 3, 0);
            SaveNewMv(abLoop1ReadCommand, "AB", "MW", 13, 0);
            SaveNewMv(avLoop3ReadCommand, "AV", "MW", 3, 0);

            // The relay's AB block number is derived from the maximum relay count by
            // BlockNoFromItemNo; that block's AbType decides the fail-safe relay text.
            int glob_MaxRelaisCount = this.DevData.GetVariable("MaxRelaisCount").ValueInt;
            int inAbRealaisInfo = func.BlockNoFromItemNo(glob_MaxRelaisCount, "AB", "relais", this.Context.DeviceTypeId);
            inVarabc = this.DevData.GetVariable("AbType", "AB", inAbRealaisInfo);
            // If no AbType variable exists for that block, MwDeviceFailSafeRelay keeps the "---"
            // set by ResetValues.
            if (inVarabc != null)
            {
                // Type 6 copies the relay's AbMwAscii text decoded above; any other type shows
                // dictionary text 30041.
                if (inVarabc.ValueInt == 6)
                {
                    InstanceVariable inVaabMw = this.DevData.GetVariable("AbMwAscii", "AB", inAbRealaisInfo);
                    if (inVaabMw != null)
                    {
                        this.DevData.GetVariable("MwDeviceFailSafeRelay").SetOnlineValue(inVaabMw.ValueStr);
                    }
                }
                else
                {
                    this.DevData.GetVariable("MwDeviceFailSafeRelay").SetOnlineValue(this.Dictionary.Text("30041"));
                }
            }
            // Subtracting the seconds and then subtracting the result from a fresh DateTime.Now
            // yields about the on-time itself; for example 3600 seconds gives roughly one hour.
            // The two clock reads can differ by the time that passes between them.
            DateTime startupTime = DateTime.Now.AddSeconds(-deviceOnTimeCommand.Value);
            TimeSpan onTime = DateTime.Now.Subtract(startupTime);

            DevData.GetVariable("MwDeviceOnTime").SetOnlineValue(Runtime.DocumentationUtil.FormatTimeSpan(onTime, this.Dictionary));

            // Must run after SaveNewMv, because it copies EbMwState values written there; only FB
            // 1 and 2 are handled.
            SetFbInputStatus(1);
            SetFbInputStatus(2);

            // The nine display variables are marked Updateable unconditionally at the end of a
            // successful run.
            DevData.GetVariable("DisplayMw11").Status = DevData.InstanceDataStatusTypes.Updateable;
            DevData.GetVariable("DisplayMw12").Status = DevData.InstanceDataStatusTypes.Updateable;
            DevData.GetVariable("DisplayMw13").Status = DevData.InstanceDataStatusTypes.Updateable;
            DevData.GetVariable("DisplayMw21").Status = DevData.InstanceDataStatusTypes.Updateable;
            DevData.GetVariable("DisplayMw22").Status = DevData.InstanceDataStatusTypes.Updateable;
            DevData.GetVariable("DisplayMw23").Status = DevData.InstanceDataStatusTypes.Updateable;
            DevData.GetVariable("DisplayMw31").Status = DevData.InstanceDataStatusTypes.Updateable;
            DevData.GetVariable("DisplayMw32").Status = DevData.InstanceDataStatusTypes.Updateable;
            DevData.GetVariable("DisplayMw33").Status = DevData.InstanceDataStatusTypes.Updateable;

            return true;
        }

        /// <summary>
        /// Resets the read values to ---
        /// </summary>
        private void ResetValues()
        {
            // Set SB Block
            string[] allmw = "MwDeviceOnTime,MwDeviceFailSafeRelay,MwNamurState,MwDeviceState".Split(',');
            // Block number 0 with an empty block type makes SetVariableValue look these names up
            // without a block.
            foreach (string a in allmw)
            {
                // Variables that do not exist are skipped inside SetVariableValue.
                SetVariableValue(0, "---", a, string.Empty, DevData.InstanceDataStatusTypes.NotUpdateable);
            }

            // Set EB block
            allmw = "EbMwState,EbMwDigitalInput".Split(',');
            foreach (string a in allmw)
            {
                // The block ranges, 1 to 17 for EB, 1 to 3 for FB and 1 to 13 for AB, match the
                // status bit counts that Run passes to SaveNewMv for these block types.
                for (int blNo = 1; blNo <= 17; blNo++)
                {
                    SetVariableValue(blNo, "---", a, "EB", DevData.InstanceDataStatusTypes.NotUpdateable);
                }
            }

            // Set FB block
            allmw = "FbMwSensorState,FbMwMstState,FbMwPhysAscii,FbMwProzAscii,FbMwLinProzAscii,FbMwSkalAscii,FbMwTotalizer1,FbMwTotalizer2,FbMwInputState,FbMwHeightAscii".Split(',');
            foreach (string a in allmw)
            {
                for (int blNo = 1; blNo <= 3; blNo++)
                {
                    SetVariableValue(blNo, "---", a, "FB", DevData.InstanceDataStatusTypes.NotUpdateable);
                }
            }

            // Set AB block
            allmw = "AbMwState,AbMwAscii".Split(',');
            foreach (string a in allmw)
            {
                for (int blNo = 1; blNo <= 13; blNo++)
                {
                    SetVariableValue(blNo, "---", a, "AB", DevData.InstanceDataStatusTypes.NotUpdateable);
                }
            }
        }

        /// <summary>
        /// Read out the sensor status
        /// </summary>
        private void ReadSensorStatus(DtmLibrary.MetV2Functions func)
        {
            List<VvoDataItemInt> commands = new List<VvoDataItemInt>();

            // Only FB 1 and 2 are considered for a sensor state read.
            for (int fbBlNo = 1; fbBlNo <= 2; fbBlNo++)
            {
                DtmLibrary.DtmMethodArgument arg = new DtmLibrary.DtmMethodArgument(this.DevData, this.Context, this.Dictionary, fbBlNo);
                if (func.IsMstActive(arg))
                {
                    byte sourceblock = (byte)this.DevData.GetVariable("FbSourceBlock", "FB", fbBlNo).ValueInt;
                    // Source block numbers of 16 and above are skipped, so only blocks below 16
                    // are queried.
                    if (sourceblock >= 16)
                    {
                        continue;
                    }

                    // The item is addressed at the source block, but its result goes to
                    // FbMwSensorState of the function block; for example, FB 2 fed by source block
                    // 5 reads SensorState of block 5.
                    commands.Add(new VvoDataItemInt("SensorState") { BlockNo = sourceblock, Variable = this.DevData.GetVariable("FbMwSensorState", "FB", fbBlNo) });
                }
            }

            // With no active FB the read is skipped, and the sensor states keep the "---" from
            // ResetValues.
            if (commands.Count > 0)
            {
                // The result is not passed through CheckCancel, so a failed read here does not end
                // Run.
                CommunicationActionStatus status = this.VvoStack.Read(commands, this.Subaddress, _cancelActivity.Token);

                // Unless the overall status is Ok, no state is written and every FbMwSensorState
                // stays "---".
                if (status.Status == CommunicationActionStatus.StatusValue.Ok)
                {
                    foreach (var item in commands)
                    {
                        DtmLibrary.DtmMethodArgument arg = new DtmLibrary.DtmMethodArgument(this.DevData, this.Context, this.Dictionary);
                        // The raw integer is converted to text by NamurStatusText; an empty result
                        // falls back to dictionary text 5.
                        string text = func.NamurStatusText(arg, item.Value.ToString());
                        if (text == string.Empty)
                        {
                            text = Dictionary.Text("5");
                        }

                        item.Variable.SetOnlineValue(text);
                    }
                }
            }
        }

        /// <summary>
        /// Save and format mv
        /// </summary>
        /// <param name="comm">the command object returned by the communication layer</param>
        /// <param name="blockType">the target block type</param>
        /// <param name="attrib">the calculation type</param>
        /// <param name="anzBst">the count for status bytes</param>
        /// <param name="startOffset">the offset added to the block number</param>
        private void SaveNewMv(VvoDataItemByteArray comm, string blockType, string attrib, int anzBst, int startOffset)
        {
            DtmLibrary.UnitList ul = new DtmLibrary.UnitList(2, this.Context.DeviceTypeId);
            float dval;
            byte[] erg = comm.Value;
            // Ceiling division of status bits into whole bytes: 17 bits give (17+7)/8 = 3, 13 give
            // 2, and 1 to 8 give 1.
            int gesStatusByte = (anzBst + 7) / 8;
            string bitResult;

            // convert bitarray erg to string
            if (gesStatusByte == 3)
            {
                // An array too short for the status bytes is ignored entirely, leaving the reset
                // values in place.
                if (erg.Length < 3)
                {
                    return;
                }

                // Bytes are joined highest first, so the last character is bit 0 of erg[0]. For
                // example, two bytes {0x05, 0x01} give "0000000100000101".
                bitResult = Convert.ToString(erg[2], 2).PadLeft(8, '0') + Convert.ToString(erg[1], 2).PadLeft(8, '0') + Convert.ToString(erg[0], 2).PadLeft(8, '0');
            }
            else if (gesStatusByte == 2)
            {
                if (erg.Length < 2)
                {
                    return;
                }

                bitResult = Convert.ToString(erg[1], 2).PadLeft(8, '0') + Convert.ToString(erg[0], 2).PadLeft(8, '0');
            }
            else
            {
                if (erg.Length < 1)
                {
                    return;
                }

                bitResult = Convert.ToString(erg[0], 2).PadLeft(8, '0');
            }

            DtmLibrary.MetV2Functions func = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace) as DtmLibrary.MetV2Functions;
            DtmLibrary.DtmMethodArgument arg = new DtmLibrary.DtmMethodArgument(this.DevData, this.Context, this.Dictionary);

            // bNr is the position in the payload after the status bytes, counted in different
            // units: one byte per set bit for status, four-byte slots for FB, EB and AB values,
            // and single bytes for AV.
            int bNr = 0;
            for (int i = 1; i <= bitResult.Length; i++)
            {
                // Position i counts from the end, so i = 1 tests bit 0 of erg[0] and i = 9 tests
                // bit 0 of erg[1]; with "00000101", blocks 1 and 3 are present.
                if (bitResult.Substring(bitResult.Length - i, 1) == "1")
                {
                    // Only the EB measured values are decoded with a nonzero offset.
                    int blockNo = i + startOffset;

                    // The item's own VVO status decides. When it is not Ok, no bit produces output
                    // and bNr stays 0, so the reset values remain.
                    if (comm.VvoStatus == CommunicationActionStatus.VvoStatusSnb.Ok)
                    {
                        switch (attrib)
                        {
                            case "STATUS":
                            case "MstSTATUS":
                                // For SB, the device state and NAMUR state are the two bytes right
                                // after the mask, whichever bits are set. They are written only
                                // when both bytes are present, and each set SB bit writes the same
                                // pair.
                                if ((attrib == "STATUS") && (blockType == "SB"))
                                {
                                    if (erg.Length > gesStatusByte + 1)
                                    {
                                        this.SetVariableValue(0, erg[gesStatusByte].ToString(), "MwDeviceState", string.Empty);
                                        this.SetVariableValue(0, erg[gesStatusByte + 1].ToString(), "MwNamurState", string.Empty);
                                    }
                                }
                                else
                                {
                                    // For EB, AB and FB each set bit owns one status byte in bit
                                    // order. With bits 1 and 3 set, block 1 reads erg[g] and block
                                    // 3 reads erg[g+1], where g is the status byte count.
                                    if (erg.Length > (gesStatusByte + bNr))
                                    {
                                        byte status = erg[gesStatusByte + bNr];

                                        string state = string.Empty;

                                        // The three-digit form of the status, for example 7 as
                                        // "007", is mapped to a NAMUR category whose ASCII text
                                        // becomes the prefix of the state text.
                                        int namurReturnValue = func.GetNamurStatusFromState(arg, status.ToString("000"));
                                        string ascii = func.GetNamurStateAscii(namurReturnValue.ToString());

                                        // A zero status shows text 5, the same text the AB branch
                                        // below labels Ok.
                                        if (status == 0)
                                        {
                                            state = Dictionary.Text("5");
                                        }
                                        else
                                        {
                                            // The state has the form prefix + code + ": " + status
                                            // text; for example, status 12 gives the prefix, then
                                            // "012: ", then the text for 12.
                                            string extens = ascii + status.ToString("000") + ": " + func.GetStatusText(arg, status);
                                            state = extens;
                                        }

                                        switch (blockType)
                                        {
                                            case "EB":
                                                SetVariableValue(blockNo, state, "EbMwState", blockType);
                                                break;

                                            case "AB":
                                                SetVariableValue(blockNo, state, "AbMwState", blockType);
                                                break;

                                            case "FB":
                                                // FB states are written only for MstSTATUS; an FB
                                                // call with plain STATUS would write nothing.
                                                if (attrib == "MstSTATUS")
                                                {
                                                    SetVariableValue(blockNo, state, "FbMwMstState", blockType);
                                                    // Reason and removal text ids are stored as
                                                    // ";"-separated lists only for a nonzero state.
                                                    if (status != 0)
                                                    {
                                                        // try find the source of the error
                                                        var reasons = DeviceDataModel.DeviceModel.GetErrorReasonTextIds(erg[gesStatusByte + bNr]);
                                                        SetVariableValue(blockNo, string.Join(";", reasons.ToArray()), "FbMwMstStateReasonTexte", blockType);

                                                        var removals = DeviceDataModel.DeviceModel.GetErrorRemovalTextIds(erg[gesStatusByte + bNr]);
                                                        SetVariableValue(blockNo, string.Join(";", removals.ToArray()), "FbMwMstStateRemovalTexte", blockType);
                                                    }
                                                }

                                                break;
                                        }
                                    }
                                }

                                // Advanced once per set bit, SB bits included, so the next status
                                // byte belongs to the next set bit.
                                bNr += 1;
                                break;

                            case "MW":
                                switch (blockType)
                                {
                                    case "FB":
                                        // Each set FB bit consumes four float slots: physical
                                        // value with the block's format and unit, percent,
                                        // linearized percent and scaled value. With one status
                                        // byte, the first set FB bit uses bytes 1-4, 5-8, 9-12 and
                                        // 13-16.
                                        this.EvalFloatValue(erg, ref bNr, gesStatusByte, blockNo, "FbMwPhysAscii", blockType, this.DevData.GetVariable("FbAdjustFormat", "FB", blockNo).ValueInt, ul.Unit(this.DevData.GetVariable("FbUnitSel", "FB", blockNo).ValueInt));
                                        this.EvalFloatValue(erg, ref bNr, gesStatusByte, blockNo, "FbMwProzAscii", blockType, 2, "%");
                                        this.EvalFloatValue(erg, ref bNr, gesStatusByte, blockNo, "FbMwLinProzAscii", blockType, 2, "%");

                                        // Calculate scaled
                                        InstanceVariable inVAScalingUnit = this.DevData.GetVariable("FbScalingUnitSel", "FB", blockNo);
                                        // 245 selects the user-defined unit text and matches the
                                        // value Run checks before reading that text.
                                        if (inVAScalingUnit.ValueInt == 245)
                                        {
                                            this.EvalFloatValue(erg, ref bNr, gesStatusByte, blockNo, "FbMwSkalAscii", blockType, this.DevData.GetVariable("FbScalingFormat", "FB", blockNo).ValueInt, DevData.GetVariable("FbScalingUserDefinedUnit", "FB", blockNo).ValueStr);
                                        }
                                        else
                                        {
                                            this.EvalFloatValue(erg, ref bNr, gesStatusByte, blockNo, "FbMwSkalAscii", blockType, this.DevData.GetVariable("FbScalingFormat", "FB", blockNo).ValueInt, ul.Unit(inVAScalingUnit.ValueInt));
                                        }

                                        break;

                                    case "AV":
                                        // The AV payload is a count byte followed by that many
                                        // entries, each made of a type byte and, for types 4, 18
                                        // and 19, seven more bytes: strata, a unit index, a
                                        // decimal count and a four-byte value. Other types consume
                                        // only the type byte.
                                        int fillBitCountAv = erg[gesStatusByte + bNr];
                                        bNr++;

                                        for (int j = 0; j < fillBitCountAv; j++)
                                        {
                                            int valueType = erg[gesStatusByte + bNr];
                                            bNr++;

                                            int i1;
                                            switch (valueType)
                                            {
                                                case 4:
                                                    // The entry is decoded only if all seven bytes are
                                                    // present, that is erg.Length >= position + 7, and
                                                    // only when strata is 0.
                                                    if (!(erg.Length < ((gesStatusByte + bNr) + 7)))
                                                    {
                                                        int strata = erg[gesStatusByte + bNr];
                                                        if (strata == 0)
                                                        {
                                                            int unit = erg[gesStatusByte + bNr + 1];
                                                            int dzp = erg[gesStatusByte + bNr + 2];

                                                            // The height goes to FbMwHeightAscii of the block
                                                            // numbered by the AV bit, formatted with the entry's
                                                            // own decimal count and unit.
                                                            dval = DtmLibrary.ByteArray.BytesToFloatVVO2(erg, gesStatusByte + bNr + 3);
                                                            this.SetVariableValue(blockNo, Runtime.DocumentationUtil.FormattedValue(dval, dzp) + " " + ul.Unit(unit), "FbMwHeightAscii", "FB");
                                                        }
                                                    }

                                                    // The seven bytes are skipped even when they were
                                                    // not decoded, keeping the next entry aligned.
                                                    bNr += 7;
                                                    break;

                                                case 18:
                                                case 19:
                                                    // Type 18 fills FbMwTotalizer1 and type 19 fills
                                                    // FbMwTotalizer2.
                                                    i1 = (valueType == 18) ? 1 : 2;
                                                    if (!(erg.Length < ((gesStatusByte + bNr) + 7)))
                                                    {
                                                        int strata = erg[gesStatusByte + bNr];
                                                        int unit = erg[gesStatusByte + bNr + 1];
                                                        int dzp = erg[gesStatusByte + bNr + 2];

                                                        if (strata == 0)
                                                        {
                                                            dval = DtmLibrary.ByteArray.BytesToLongVVO2(erg, gesStatusByte + bNr + 3, 4, true);
                                                            // The integer is scaled by 10 to the power of minus
                                                            // the decimal count; for example, a raw 12345 with
                                                            // dzp 2 gives 123.45, formatted with two decimals.
                                                            double fctr = Math.Pow(10, -dzp);
                                                            string text = Runtime.DocumentationUtil.FormattedValue(dval * fctr, dzp) + " " + ul.Unit(unit);
                                                            this.SetVariableValue(blockNo, text, "FbMwTotalizer" + i1, "FB");
                                                        }
                                                    }

                                                    bNr += 7;
                                                    break;
                                            }
                                        }

                                        break;

                                    case "EB":
                                        // One float per set EB bit at slot bNr, shown rounded to a
                                        // whole number by the "0" format; for example, 1.0 shows
                                        // as "1".
                                        if (!(erg.Length < ((gesStatusByte + (bNr * 4)) + 4)))
                                        {
                                            dval = DtmLibrary.ByteArray.BytesToFloatVVO2(erg, gesStatusByte + (bNr * 4));
                                            this.SetVariableValue(blockNo, dval.ToString("0"), "EbMwDigitalInput", "EB");
                                        }

                                        bNr++;
                                        break;

                                    case "AB":
                                        if (!(erg.Length < ((gesStatusByte + (bNr * 4)) + 4)))
                                        {
                                            dval = DtmLibrary.ByteArray.BytesToFloatVVO2(erg, gesStatusByte + (bNr * 4));

                                            // Looked up with the bit position i. AB is decoded
                                            // with offset 0, so i equals blockNo here.
                                            switch (this.DevData.GetVariable("AbType", blockType, i).ValueInt)
                                            {
                                                // Type 6 shows text 5 for any positive value and
                                                // text 2150 otherwise. AbMwPhys receives the integer
                                                // part of the value.
                                                case 6:
                                                    int value = (int)dval;
                                                    this.SetVariableValue(blockNo, value.ToString(), "AbMwPhys", "AB");
                                                    if (value > 0)
                                                    {
                                                        this.SetVariableValue(blockNo, this.Dictionary.Text("5"), "AbMwAscii", "AB"); // Ok
                                                    }
                                                    else
                                                    {
                                                        this.SetVariableValue(blockNo, this.Dictionary.Text("2150"), "AbMwAscii", "AB"); // fallen
                                                    }

                                                    break;

                                                case 1:
                                                case 10:
                                                case 13:

                                                    int value2 = (int)dval;
                                                    this.SetVariableValue(blockNo, value2.ToString(), "AbMwPhys", "AB");
                                                    if (value2 > 0)
                                                    {
                                                        this.SetVariableValue(blockNo, this.Dictionary.Text("31310"), "AbMwAscii", "AB"); // Enabled
                                                    }
                                                    else
                                                    {
                                                        this.SetVariableValue(blockNo, this.Dictionary.Text("31164"), "AbMwAscii", "AB"); // Blocked
                                                    }

                                                    break;
                                                default:
                                                    // Other types show the float with two decimals plus
                                                    // " mA", and AbMwPhys receives the unformatted
                                                    // float.
                                                    this.SetVariableValue(blockNo, Runtime.DocumentationUtil.FormattedValue(dval, 2) + " mA", "AbMwAscii", "AB");
                                                    this.SetVariableValue(blockNo, dval.ToString(), "AbMwPhys", "AB");
                                                    break;
                                            }
                                        }

                                        // Advanced even when the array was too short, so later AB
                                        // blocks keep their own slots.
                                        bNr++;
                                        break;
                                }

                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the status characterization for mst input
        /// </summary>
        /// <param name="fbNo">the fb no</param>
        private void SetFbInputStatus(int fbNo)
        {
            InstanceVariable inSources = this.DevData.GetVariable("FbSourceBlock", "FB", fbNo);
            // Source numbers 0 and 255 are excluded. Any other value is used as an EB block
            // number, and the FB input state becomes that block's EbMwState text.
            if ((inSources != null) && (inSources.ValueInt > 0) && (inSources.ValueInt != 255))
            {
                InstanceVariable inMstSt = this.DevData.GetVariable("EbMwState", "EB", inSources.ValueInt);
                if (inMstSt != null)
                {
                    this.SetVariableValue(fbNo, inMstSt.ValueStr, "FbMwInputState", "FB");
                }
            }
        }

        /// <summary>
        /// Evaluates the float value.
        /// </summary>
        /// <param name="bytes">the bytes read</param>
        /// <param name="bNr">the current calcultion position</param>
        /// <param name="flagBitsCount">the number of flag bytes</param>
        /// <param name="blockNo">the block number</param>
        /// <param name="name">the variable name</param>
        /// <param name="blType">the block type</param>
        /// <param name="dzp">the DZP</param>
        /// <param name="unit">the unit name</param>
        private void EvalFloatValue(byte[] bytes, ref int bNr, int flagBitsCount, int blockNo, string name, string blType, int dzp, string unit)
        {
            // The value at flagBitsCount + bNr*4 needs four bytes. When the array is shorter the
            // variable is left unchanged, but bNr still advances so later values keep their slots.
            if (!(bytes.Length < (flagBitsCount + (bNr * 4)) + 4))
            {
                float val = DtmLibrary.ByteArray.BytesToFloatVVO2(bytes, flagBitsCount + (bNr * 4));
                this.SetVariableValue(blockNo, Runtime.DocumentationUtil.FormattedValue(val, dzp) + " " + unit, name, blType, DevData.InstanceDataStatusTypes.Updateable);
            }

            bNr++;
        }

       /// <summary>
       /// Sets the variable value
       /// </summary>
       /// <param name="blNo">the block number</param>
       /// <param name="strValue">the value</param>
       /// <param name="name">the initial part of the name</param>
       /// <param name="blTyp">the block type</param>
       /// <param name="status">the writeable status</param>
       /// <returns>The variable if found</returns>
        private InstanceVariable SetVariableValue(int blNo, string strValue, string name, string blTyp, DevData.InstanceDataStatusTypes status = DevData.InstanceDataStatusTypes.Updateable)
        {
            // A positive block number together with a block type selects a block lookup; otherwise
            // the name alone is used. A missing variable is skipped and null is returned.
            if ((blNo > 0) && !string.IsNullOrEmpty(blTyp))
            {
                InstanceVariable inVa = this.DevData.GetVariable(name, blTyp, blNo);
                if (inVa != null)
                {
                    inVa.ValueStr = strValue;
                    inVa.Status = status;
                }

                return inVa;
            }

            InstanceVariable inVaSingle = this.DevData.GetVariable(name);
            if (inVaSingle != null)
            {
                inVaSingle.ValueStr = strValue;
                inVaSingle.Status = status;
            }

            return inVaSingle;
        }

        /// <summary>
        /// Prüft den Status des Kommandos. Bei erfolg "false" ansonsten "true".
        /// </summary>
        /// <param name="status">Der zu prüfende Status</param>
        /// <returns>true = Error<br/>false = kein Error</returns>
        private bool CheckCancel(CommunicationActionStatus status)
        {
            // Both cancellation and any non-Ok VVO result give true. The caller then stops, and
            // the 100 percent report closes the progress display.
            if (status.CummulativeVvoStatus == CommunicationActionStatus.VvoStatusSum.Ok)
            {
                return false;
            }

            OnProgress?.Invoke(new ProgressInformation() { Percent = 100 });
            return true;
        }

        /// <summary>
        /// Internal helper to centalize on process calls and format the return value correctly
        /// </summary>
        /// <param name="p">the progress information item to process</param>
        private void SendOnProgress(ProgressInformation p)
        {
            if (OnProgress != null)
            {
                // The stack's own percentage is rescaled by the progress calculator before it is
                // forwarded; nothing is calculated when no handler is attached.
                p.Percent = _progress.Calculate(p.Percent);
                OnProgress.Invoke(p);
            }
        }

        /// <summary>
        /// Helper for calculation references
        /// </summary>
        private class MstDynValue
        {
            /// <summary>
            /// The function argument currently used
            /// </summary>
            private int i;

            /// <summary>
            /// The device data currently used
            /// </summary>
            private DevData devData;

            /// <summary>
            /// The DTM context currently used
            /// </summary>
            private DtmContext context;

            /// <summary>
            /// The unit list object currently used
            /// </summary>
            private DtmLibrary.UnitList ul;

            /// <summary>
            /// The <see cref="Runtime.Text.TextProvider"/> object currently used
            /// </summary>
            private ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary;

            /// <summary>
            /// Initializes a new instance of the <see cref="MstDynValue"/> class.
            /// </summary>
            /// <param name="i">The value for <see cref="i"/></param>
            /// <param name="devData">The value for <see cref="devData"/></param>
            /// <param name="context">The value for <see cref="context"/></param>
            /// <param name="ul">The value for <see cref="ul"/></param>
            /// <param name="dictionary">The value for <see cref="dictionary"/></param>
            public MstDynValue(int i, DevData devData, DtmContext context, DtmLibrary.UnitList ul, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary)
            {
                // Each argument is stored in its field as given; none is checked for null.
                this.i = i;
                this.devData = devData;
                this.context = context;
                this.ul = ul;
                this.dictionary = dictionary;
            }
        }
    }
}
