/*
 * Enforces the edit-time rules for MetScanPr devices: visibility and enable checks for
 * measuring-point (FB) settings, pre-change and post-edit handlers for the WHG approval option,
 * and follow-up changes after the scaling unit or format is edited. The WHG handlers share private
 * helpers: checkWhgMst checks one FB block, the EB block with the same number and the AB block at
 * fbNo + 7, with checkWhgEb and checkWhgAb covering the last two, while resetWhgMst clears the
 * approval flags. Each helper takes a flag that turns a check into a write. Pre-change handlers
 * pass false so they can decide whether to ask the user, and post-edit handlers pass true to
 * enforce the values. All state is read from and written to arg.Variables by name, group and block
 * number, and written values are marked with SetOfflineChanged.
 */
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Methods for MetScanPr based devices.
    /// </summary>
    public partial class MetScanPrMethods : DtmMethodsBase
    {
       
         /// <summary>
         /// Check if pump weather info is active in any relais
         /// </summary>
         /// <param name="arg">Arguments for the method. Namen der Funktion muss gleich wie bei Hashwert sein! (Case-sensitiv!)</param>
         /// <returns>true/false depending on pump weather info configured for any relais</returns>
        public virtual bool IsAbPumpWeatherGroup(DtmMethodArgument arg)
        {
            //Wenn rb ungleich pw abbruch
            if (!PumpWeatherAllowed(arg))
                return false;

            // The relay mode of the block being edited; a relay only counts when its own mode
            // matches this one.
            int selectedRB = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt;
            // Relay items 1 to 4 are mapped to AB block numbers for the current device type,
            // because the item number and the block number need not be equal.
            for (int i = 1; i <= 4; i++)
            {

                int itr = BlockNoFromItemNo(i, "AB", "relais", arg.Context.DeviceTypeId);
                // Blocks without an AbPumpWeatherActive variable are skipped, so the mode lookups
                // below only run on relays that can carry pump weather info.
                if (arg.Variables.GetVariable("AbPumpWeatherActive", "AB", itr) != null)
                {

                    // Only relay modes 15 and 17 qualify. For example, with the edited block in
                    // mode 17, a relay in mode 17 whose AbPumpWeatherActive is 1 makes the result
                    // true, while a relay in mode 15 is ignored.
                    if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", itr).ValueInt == 15
                        || arg.Variables.GetVariable("AbRelaisModeSel", "AB", itr).ValueInt == 17)
                    {
                        if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", itr).ValueInt == selectedRB && arg.Variables.GetVariable("AbPumpWeatherActive", "AB", itr).ValueInt == 1)
                        {
                            // The first matching relay ends the search.
                            return true;
                        }
                    }
                }
            }
            // Reached when none of the four relays matches, including when none of them has a pump
            // weather variable.
            return false;
        }

        /// <summary>
        /// PreChangeAction for device whg option
        /// </summary>
        /// <param name="arg">Arguments for the method. Namen der Funktion muss gleich wie bei Hashwert sein! (Case-sensitiv!)</param>
        /// <returns>ok or not</returns>
        [DtmFunction("PreChangeAction für WHG Option des ganzen Gerätes")]
        [UsedVariables("ApprovalWhg")]
        [UsedFunctions("")]
        public bool CheckDeviceWhgChange(DtmMethodArgument arg)
        {
            // Turning the device option off is always accepted here; the clean-up happens
            // afterwards in SetDeviceWhg.
            if (arg.ValueToCheck == "0")
            {
                return true;
            }
            // Runs the checks on measuring point 1 in check-only mode, so nothing is written
            // before the user confirms.
            checkWhgMst(1, false, arg);
            // Whenever the option is switched on, the user sees the confirmation text 3404 and
            // only OK lets the change through.
            if (arg.Context.VvoFdtQuestionBox(arg.Dictionary.Text("3404"), VvoMessageBox.VvoMessageBoxButtons.OKCancel) == VvoMessageBox.VvoDialogResult.OK)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// PostEditAction for device whg option
        /// </summary>
        /// <param name="arg">Arguments for the method. Namen der Funktion muss gleich wie bei Hashwert sein! (Case-sensitiv!)</param>
        [DtmFunction("PostEditAction für WHG Option des ganzen Gerätes")]
        [UsedVariables("ApprovalWhg")]
        [UsedFunctions("")]
        public void SetDeviceWhg(DtmMethodArgument arg)
        {
            // Post-edit: the new device value is already stored, so it is read back from the
            // variables and not from arg.ValueToCheck.
            if (arg.Variables.GetVariable("ApprovalWhg").ValueStr == "0")
            {
                // Switching off clears the approval of every measuring point from 1 to
                // MaxMstCount, and with them every approved AB block, with writing forced on.
                for (int i = 1; i <= arg.Variables.GetVariable("MaxMstCount").ValueInt; i++)
                {
                    resetWhgMst(i, true, arg);
                }
            }
            else
            {
                // Switching on enforces the WHG settings only on measuring point 1 and its linked
                // EB and AB blocks.
                checkWhgMst(1, true, arg);
            }
        }

        /// <summary>
        /// PreChangeAction for change whg option in mst
        /// </summary>
        /// <param name="arg">Arguments for the method. Namen der Funktion muss gleich wie bei Hashwert sein! (Case-sensitiv!)</param>
        /// <returns>ok or not</returns>
        [DtmFunction("PreChangeAction für WHG Option einer Messstelle ändern")]
        [UsedVariables("ApprovalWhg")]
        [UsedFunctions("")]
        public bool CheckFbWhgChange(DtmMethodArgument arg)
        {
            // Collects the check result; it starts true so a single failing check turns it false.
            bool validWhg = true;
            if (arg.ValueToCheck == "0")
            {
                // Even with resetWhg false, resetWhgMst clears this block's flag and every
                // approved AB block's flag when the change is allowed, so this pre-change step
                // already writes values.
                validWhg = resetWhgMst(arg.BlockNo, false, arg);
                // Invalid means exactly one measuring point currently carries the WHG approval, so
                // switching it off here would leave the device without one.
                if (!validWhg)
                {
                    // Shows message 6419 and rejects the change; no flags were cleared in this
                    // case.
                    arg.Context.VvoFdtExclamationBox(arg.Dictionary.Text("6419"));
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                // Check-only run of the FB, EB and AB rules for the edited measuring point.
                validWhg &= checkWhgMst(arg.BlockNo, false, arg);
                // Defaults to OK so that a measuring point already meeting every rule is accepted
                // without a dialog.
                VvoMessageBox.VvoDialogResult dialogResult = VvoMessageBox.VvoDialogResult.OK;
                if (!validWhg)
                {
                    // Only a rule violation asks the user, with the same text 3404 as the
                    // device-level handler; Cancel rejects the change.
                    dialogResult = arg.Context.VvoFdtQuestionBox(arg.Dictionary.Text("3404"), VvoMessageBox.VvoMessageBoxButtons.OKCancel);
                }
                return dialogResult == VvoMessageBox.VvoDialogResult.OK;
            }
        }

        /// <summary>
        /// PostEditAction for change whg option in mst
        /// </summary>
        /// <param name="arg">Arguments for the method. Namen der Funktion muss gleich wie bei Hashwert sein! (Case-sensitiv!)</param>
        [DtmFunction("PostEditAction für WHG Option einer Messstelle ändern")]
        [UsedVariables("ApprovalWhg")]
        [UsedFunctions("")]
        public void ChangeFbWhg(DtmMethodArgument arg)
        {
            // Reads the value that was just stored for this block and then either clears the flags
            // or enforces the WHG settings, both with writing on.
            if (arg.Variables.GetVariable("FbApprovalWhg", "FB", arg.BlockNo).ValueStr == "0")
            {
                resetWhgMst(arg.BlockNo, true, arg);
            }
            else
            {
                checkWhgMst(arg.BlockNo, true, arg);
            }
        }

        /// <summary>
        /// PostEditAction for change whg option in AB and R1
        /// </summary>
        /// <param name="arg">Arguments for the method. Namen der Funktion muss gleich wie bei Hashwert sein! (Case-sensitiv!)</param>
        [DtmFunction("PostEditAction für WHG Option einer Messstelle ändern")]
        [UsedVariables("ApprovalWhg")]
        [UsedFunctions("")]
        public void ChangeAbWhg(DtmMethodArgument arg)
        {
            // The AB block is checked against the FB it is currently linked to, so in this call
            // the source-link rule in checkWhgAb is always met.
            int sourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueInt;
            checkWhgAb(arg.BlockNo, sourceBlock, true, arg);
        }

        /// <summary>
        /// Checks, and with setWhg also corrects, one measuring point. The result is true only if
        /// every check on the FB, its EB block and its AB block passes. Corrections are made even
        /// when an earlier check already failed, so one call with setWhg true applies every
        /// default.
        /// </summary>
        private bool checkWhgMst(int fbNo, bool setWhg, DtmMethodArgument arg)
        {
            bool whgValid = true;
            // The EB block with the same number as the FB is checked first; its result is combined
            // with &=, so a failure there cannot be undone by later checks.
            whgValid &= checkWhgEb(fbNo, setWhg, arg);
            switch (arg.Variables.GetVariable("FbSensorType", "FB", fbNo).ValueInt)
            {
                // Sensor type 1 accepts FbType 2 or 3. When corrected, it gets FbType 3 and unit
                // 7.
                case 1:
                    if (arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt != 2 && arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt != 3)
                    {
                        whgValid = false;
                        if (setWhg)
                        {
                            arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt = 3;
                            arg.Variables.GetVariable("FbType", "FB", fbNo).SetOfflineChanged();
                            arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).ValueInt = 7;
                            arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).SetOfflineChanged();
                        }
                    }
                    break;
                // Sensor type 6 accepts only FbType 2; when corrected, the unit is set to 153.
                case 6:
                    if (arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt != 2)
                    {
                        whgValid = false;
                        if (setWhg)
                        {
                            arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt = 2;
                            arg.Variables.GetVariable("FbType", "FB", fbNo).SetOfflineChanged();
                            arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).ValueInt = 153;
                            arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).SetOfflineChanged();
                        }
                    }
                    break;
                // Sensor type 10 accepts FbType 2 or 3 like type 1, but the correction uses FbType
                // 2 and unit 39.
                case 10:
                    if (arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt != 2 && arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt != 3)
                    {
                        whgValid = false;
                        if (setWhg)
                        {
                            arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt = 2;
                            arg.Variables.GetVariable("FbType", "FB", fbNo).SetOfflineChanged();
                            arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).ValueInt = 39;
                            arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).SetOfflineChanged();
                        }
                    }
                    break;
                // Sensor types 3, 4 and 5 share one rule: FbType 2, with unit 45 as the corrected
                // value.
                case 3:
                case 4:
                case 5:
                    if (arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt != 2)
                    {
                        whgValid = false;
                        if (setWhg)
                        {
                            arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt = 2;
                            arg.Variables.GetVariable("FbType", "FB", fbNo).SetOfflineChanged();
                            arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).ValueInt = 45;
                            arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).SetOfflineChanged();
                        }
                    }
                    break;
                // Sensor type 14 has the same FbType and unit rule as 3 to 5. When corrected, it
                // is also changed to sensor type 5, which the second switch below reads back.
                case 14:
                    if (arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt != 2)
                    {
                        whgValid = false;
                        if (setWhg)
                        {
                            arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt = 2;
                            arg.Variables.GetVariable("FbType", "FB", fbNo).SetOfflineChanged();
                            arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).ValueInt = 45;
                            arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).SetOfflineChanged();
                            arg.Variables.GetVariable("FbSensorType", "FB", fbNo).ValueInt = 5;
                            arg.Variables.GetVariable("FbSensorType", "FB", fbNo).SetOfflineChanged();
                        }
                    }
                    break;
            }

            // The percent adjustment must be strictly increasing. An equal or reversed pair, for
            // example max 0 and min 0, is reset to the full range 100 and 0 instead of being
            // swapped.
            if (arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", fbNo).ValueDbl <= arg.Variables.GetVariable("FbAdjustMinPercent", "FB", fbNo).ValueDbl)
            {
                whgValid = false;
                if (setWhg)
                {

                    arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", fbNo).ValueDbl = 100.0;
                    arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", fbNo).SetOfflineChanged();
                    arg.Variables.GetVariable("FbAdjustMinPercent", "FB", fbNo).ValueDbl = 0.0;
                    arg.Variables.GetVariable("FbAdjustMinPercent", "FB", fbNo).SetOfflineChanged();
                }
            }

            // Sensor type is read again because the case-14 correction above may have changed it
            // to 5; both values take the same branch here.
            switch (arg.Variables.GetVariable("FbSensorType", "FB", fbNo).ValueInt)
            {
                case 3:
                case 4:
                case 5:
                case 14:
                    // For sensor types 3, 4, 5 and 14, equal physical limits are allowed and only
                    // a reversed pair fails.
                    if (arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", fbNo).ValueDbl < arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", fbNo).ValueDbl)
                    {
                        whgValid = false;
                        if (setWhg)
                        {
                            // Both limits are read before either is written, so the swap does not
                            // lose a value. For example, min 10 and max 5 become min 5 and max 10.
                            double min = arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", fbNo).ValueDbl;
                            double max = arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", fbNo).ValueDbl;
                            arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", fbNo).ValueDbl = max;
                            arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", fbNo).ValueDbl = min;
                            arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", fbNo).SetOfflineChanged();
                            arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", fbNo).SetOfflineChanged();
                        }
                    }
                    break;
                case 1:
                case 6:
                case 10:
                    // For sensor types 1, 6 and 10 the physical limits must differ, so equal
                    // values also count as invalid. Equal values are swapped, which leaves them
                    // unchanged.
                    if (arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", fbNo).ValueDbl <= arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", fbNo).ValueDbl)
                    {
                        whgValid = false;
                        if (setWhg)
                        {
                            double min = arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", fbNo).ValueDbl;
                            double max = arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", fbNo).ValueDbl;
                            arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", fbNo).ValueDbl = max;
                            arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", fbNo).ValueDbl = min;
                            arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", fbNo).SetOfflineChanged();
                            arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", fbNo).SetOfflineChanged();
                        }
                    }
                    break;
            }

            // The AB block linked to a measuring point is numbered seven above it, so FB 1 pairs
            // with AB 8.
            int sourceAb = fbNo + 7;
            if (setWhg)
            {
                // The link and the approval flag are written before checkWhgAb runs, so that call
                // reads the updated values and its source check passes.
                arg.Variables.GetVariable("AbSourceBlock", "AB", sourceAb).ValueInt = fbNo;
                arg.Variables.GetVariable("AbSourceBlock", "AB", sourceAb).SetOfflineChanged();
                arg.Variables.GetVariable("AbApprovalWhg", "AB", sourceAb).ValueInt = 1;
                arg.Variables.GetVariable("AbApprovalWhg", "AB", sourceAb).SetOfflineChanged();
            }
            // Any other sensor type skips the type and physical-limit rules but still goes through
            // the EB, percent and AB checks.
            whgValid &= checkWhgAb(sourceAb, fbNo, setWhg, arg);
            if (setWhg)
            {
                // The FB approval is set last, after every correction on the FB, EB and AB side
                // has been applied.
                arg.Variables.GetVariable("FbApprovalWhg", "FB", fbNo).ValueInt = 1;
                arg.Variables.GetVariable("FbApprovalWhg", "FB", fbNo).SetOfflineChanged();
            }
            return whgValid;
        }

        /// <summary>
        /// A missing EbValueSel variable means the block has no EB part to check, and the result
        /// stays true.
        /// </summary>
        private bool checkWhgEb(int ebNo, bool setWhg, DtmMethodArgument arg)
        {
            bool valid = true;
            InstanceVariable ebValue = arg.Variables.GetVariable("EbValueSel", "EB", ebNo);

            if (ebValue != null)
            {
                // Sensor type 14 needs value selection 9, and every other sensor type needs value
                // selection 0.
                if (arg.Variables.GetVariable("EbSensorTypeSel", "EB", ebNo).ValueInt == 14)
                {
                    if (ebValue.ValueInt != 9)
                    {
                        valid = false;
                        if (setWhg)
                        {
                            ebValue.ValueInt = 9;
                            ebValue.SetOfflineChanged();
                        }
                    }
                }
                else if (ebValue.ValueInt != 0)
                {
                    valid = false;
                    if (setWhg)
                    {
                        ebValue.ValueInt = 0;
                        ebValue.SetOfflineChanged();
                    }
                }
            }
            return valid;
        }

        /// <summary>
        /// Returns true at once for blocks that IsWhgAB rejects, so only WHG-relevant AB blocks can
        /// make a measuring point invalid. An unknown AbType always returns false, with or without
        /// setWhg.
        /// </summary>
        private bool checkWhgAb(int abNo, int sourceFb, bool setWhg, DtmMethodArgument arg)
        {
            if (!IsWhgAB(abNo, arg.Variables))
            {
                return true;
            }
            bool valid = true;
            // The AB block must take its value from the given FB; a different link is invalid and
            // is relinked when setWhg is true.
            if (arg.Variables.GetVariable("AbSourceBlock", "AB", abNo).ValueInt != sourceFb)
            {
                valid = false;
                if (setWhg)
                {
                    arg.Variables.GetVariable("AbSourceBlock", "AB", abNo).ValueInt = sourceFb;
                    arg.Variables.GetVariable("AbSourceBlock", "AB", abNo).SetOfflineChanged();
                }
            }

            switch (arg.Variables.GetVariable("AbType", "AB", abNo).ValueInt)
            {
                // A current output is never acceptable as is. With setWhg the block is rebuilt
                // from BlockDefAbStromStd, using the FB number as source, before the checks that
                // follow.
                case (int)DtmAbType.Current:
                    valid = false;
                    if (setWhg)
                    {
                        BlockBuilder builder = new BlockBuilder(arg.Variables, arg.ParameterList);
                        builder.CreateBlock(abNo, new BlockDefAbStromStd(sourceFb.ToString()), InstanceVariables.InstanceDataStatusTypes.validModified);
                    }
                    // Jumps into the shared branch, where AbType is read again, so a rebuilt block
                    // is checked under its new type. Without setWhg the type is still Current, the
                    // inner switch falls to its default and the result is false.
                    goto case (int)DtmAbType.Fassen;
                // Both standard relay types are handled like the current output, but are rebuilt
                // from BlockDefAbStandardRelais.
                case (int)DtmAbType.Standard:
                case (int)DtmAbType.Standard2:
                    valid = false;
                    if (setWhg)
                    {
                        BlockBuilder builder = new BlockBuilder(arg.Variables, arg.ParameterList);
                        builder.CreateBlock(abNo, new BlockDefAbStandardRelais(sourceFb.ToString()), InstanceVariables.InstanceDataStatusTypes.validModified);
                    }
                    goto case (int)DtmAbType.Fassen;
                case (int)DtmAbType.Fassen:
                case (int)DtmAbType.Fassen2:
                    // AbType is read again here and not taken from the outer switch value, because
                    // CreateBlock above may have changed it.
                    switch (arg.Variables.GetVariable("AbType", "AB", abNo).ValueInt)
                    {
                        case (int)DtmAbType.Fassen:
                            // For this type, value selection 1, relay mode 1 and false-signal
                            // function 0 are required.
                            if (arg.Variables.GetVariable("AbValueSel", "AB", abNo).ValueInt != 1)
                            {
                                valid = false;
                                if (setWhg)
                                {
                                    arg.Variables.GetVariable("AbValueSel", "AB", abNo).ValueInt = 1;
                                    arg.Variables.GetVariable("AbValueSel", "AB", abNo).SetOfflineChanged();
                                }
                            }
                            if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", abNo).ValueInt != 1)
                            {
                                valid = false;
                                if (setWhg)
                                {
                                    arg.Variables.GetVariable("AbRelaisModeSel", "AB", abNo).ValueInt = 1;
                                    arg.Variables.GetVariable("AbRelaisModeSel", "AB", abNo).SetOfflineChanged();
                                }
                            }
                            if (arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", abNo).ValueInt != 0)
                            {
                                valid = false;
                                if (setWhg)
                                {
                                    arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", abNo).ValueInt = 0;
                                    arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", abNo).SetOfflineChanged();
                                }
                            }
                            break;
                        case (int)DtmAbType.Fassen2:
                            // For this type, value selection 1, current mode 33 or 34 and
                            // false-signal function 1 are required; the correction picks 33.
                            if (arg.Variables.GetVariable("AbValueSel", "AB", abNo).ValueInt != 1)
                            {
                                valid = false;
                                if (setWhg)
                                {
                                    arg.Variables.GetVariable("AbValueSel", "AB", abNo).ValueInt = 1;
                                    arg.Variables.GetVariable("AbValueSel", "AB", abNo).SetOfflineChanged();
                                }
                            }
                            if (arg.Variables.GetVariable("AbCurrentModeSel", "AB", abNo).ValueInt != 33 && arg.Variables.GetVariable("AbCurrentModeSel", "AB", abNo).ValueInt != 34)
                            {
                                valid = false;
                                if (setWhg)
                                {
                                    arg.Variables.GetVariable("AbCurrentModeSel", "AB", abNo).ValueInt = 33;
                                    arg.Variables.GetVariable("AbCurrentModeSel", "AB", abNo).SetOfflineChanged();
                                }
                            }
                            if (arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", abNo).ValueInt != 1)
                            {
                                valid = false;
                                if (setWhg)
                                {
                                    arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", abNo).ValueInt = 1;
                                    arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", abNo).SetOfflineChanged();
                                }
                            }
                            break;
                        default:
                            // A type that is still not one of the two accepted kinds, for example
                            // after a rebuild produced another type, returns false without setting
                            // the approval flag.
                            return false;

                    }
                    // The AB approval is only set once the AB block has one of the two accepted
                    // types.
                    if (setWhg)
                    {
                        arg.Variables.GetVariable("AbApprovalWhg", "AB", abNo).ValueInt = 1;
                        arg.Variables.GetVariable("AbApprovalWhg", "AB", abNo).SetOfflineChanged();
                    }
                    return valid;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Counts approved measuring points, then clears this FB's approval and every approved AB
        /// flag from 1 to MaxAbCount. With resetWhg false, clearing only happens when the count is
        /// not exactly one. The return value says whether the count allowed it.
        /// </summary>
        private bool resetWhgMst(int fbNo, bool resetWhg, DtmMethodArgument arg)
        {
            bool validWhg = true;
            int firstWhg = 0;
            // FB blocks without an FbApprovalWhg variable are skipped and not counted.
            for (int i = 1; i <= arg.Variables.GetVariable("MaxMstCount").ValueInt; i++)
            {
                InstanceVariable curFb = arg.Variables.GetVariable("FbApprovalWhg", "FB", i);
                if (curFb != null && curFb.ValueInt == 1)
                {
                    firstWhg++;
                }
            }
            // Only a count of exactly one is refused. For example, two approved FBs give 2 and
            // pass, and none give 0 and also pass.
            if (firstWhg == 1)
            {
                validWhg = false;
            }
            // resetWhg true clears the flags even when the check failed; this is how SetDeviceWhg
            // clears every measuring point.
            if (resetWhg || validWhg)
            {
                // Written only when the value is not already 0, so an unchanged block is not
                // marked as changed.
                if (arg.Variables.GetVariable("FbApprovalWhg", "FB", fbNo).ValueInt != 0)
                {
                    arg.Variables.GetVariable("FbApprovalWhg", "FB", fbNo).ValueInt = 0;
                    arg.Variables.GetVariable("FbApprovalWhg", "FB", fbNo).SetOfflineChanged();
                }
                for (int i = 1; i <= arg.Variables.GetVariable("MaxAbCount").ValueInt; i++)
                {
                    // Every approved AB block is cleared, not just the one linked to fbNo.
                    InstanceVariable curAb = arg.Variables.GetVariable("AbApprovalWhg", "AB", i);
                    if (curAb != null && curAb.ValueInt == 1)
                    {
                        curAb.ValueInt = 0;
                        curAb.SetOfflineChanged();
                    }
                }

            }
            return validWhg;
        }

        /// <summary>
        /// Check whg option visibility - if device whg also visible
        /// </summary>
        /// <param name="arg">Arguments for the method. Namen der Funktion muss gleich wie bei Hashwert sein! (Case-sensitiv!)</param>
        /// <returns>hide/show</returns>
        [DtmFunction("WHG Option der Messstelle anzeigen")]
        [UsedVariables("ApprovalWhg")]
        [UsedFunctions("")]
        public bool FbWhgVisible(DtmMethodArgument arg)
        {
            // The option is shown only when the device itself is set to WHG and IsNotFbDifference
            // passes.
            if (arg.Variables.GetVariable("ApprovalWhg").ValueInt == (int)DtmApprovalWhg.Whg)
            {
                if (IsNotFbDifference(arg))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check whg device option - if device is not whg
        /// </summary>
        /// <param name="arg">Arguments for the method. Namen der Funktion muss gleich wie bei Hashwert sein! (Case-sensitiv!)</param>
        /// <returns>enabled/disabled</returns>
        [DtmFunction("")]
        [UsedVariables("ApprovalWhg")]
        [UsedFunctions("")]
        public bool FlowMeasurementAllowed(DtmMethodArgument arg)
        {
            // Compares the string value against "0", while FbWhgVisible compares the integer
            // against DtmApprovalWhg.Whg.
            if (arg.Variables.GetVariable("ApprovalWhg").ValueStr == "0")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check whg device option - if device is not whg and DTM compatible
        /// </summary>
        /// <param name="arg">Arguments for the method. Namen der Funktion muss gleich wie bei Hashwert sein! (Case-sensitiv!)</param>
        /// <returns>enabled/disabled</returns>
        [DtmFunction("")]
        [UsedVariables("ApprovalWhg,FirmwareVersion")]
        [UsedFunctions("")]
        public bool InterfaceMeasurementAllowed(DtmMethodArgument arg)
        {
            // Requires both the device WHG option off and a firmware that passes the "C"
            // compatibility check.
            if (arg.Variables.GetVariable("ApprovalWhg").ValueStr == "0" && IsCompatibleVersion("C", arg.Variables))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check density level visibility
        /// </summary>
        /// <param name="arg">Arguments for the method. Namen der Funktion muss gleich wie bei Hashwert sein! (Case-sensitiv!)</param>
        /// <returns>hide/show</returns>
        [DtmFunction("")]
        [UsedVariables("FbSensorType,FbType")]
        [UsedFunctions("")]
        public virtual bool FbDensityVisible(DtmMethodArgument arg)
        {
            // With an FB difference, the decision uses the application selection and FB 1's sensor
            // type, while only the value selection comes from the edited block.
            if (IsFbDifference(arg))
            {
                if (arg.Variables.GetVariable("ApplicationSel").ValueInt != (int)DtmSensorType.MediumFlow && arg.Variables.GetVariable("FbSensorType", "FB", 1).ValueInt == (int)DtmSensorType.Level && arg.Variables.GetVariable("FbValueSel", "FB", arg.BlockNo).ValueInt == (int)DtmValueType.Measurement)
                {
                    return true;
                }
            }
            else
            {
                // Without an FB difference, every test uses the edited block: a level sensor with
                // FbType Distance or Flow.
                if (arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt == (int)DtmSensorType.Level)
                {
                    if (arg.Variables.GetVariable("FbType", "FB", arg.BlockNo).ValueInt == (int)DtmFbType.Distance || arg.Variables.GetVariable("FbType", "FB", arg.BlockNo).ValueInt == (int)DtmFbType.Flow)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Check density level enabled
        /// </summary>
        /// <param name="arg">Arguments for the method. Namen der Funktion muss gleich wie bei Hashwert sein! (Case-sensitiv!)</param>
        /// <returns>enabled/disabled</returns>
        [DtmFunction("")]
        [UsedVariables("FbSensorType,FbType,FbUnitSel")]
        [UsedFunctions("")]
        public bool FbDensityEnabled(DtmMethodArgument arg)
        {
            // Enabling depends on visibility first, so a hidden field is never enabled.
            if (FbDensityVisible(arg))
            {
                int fbValue = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;
                // && binds tighter than ||, so the accepted units are 44, 45, 48 and 49. For
                // example, 46 is rejected.
                if (fbValue >= 44 && fbValue <= 45 || fbValue >= 48 && fbValue <= 49)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Check enabled summary stack
        /// </summary>
        /// <param name="arg">Arguments for the method. Namen der Funktion muss gleich wie bei Hashwert sein! (Case-sensitiv!)</param>
        /// <returns>enabled/disabled</returns>
        [DtmFunction("Summenzähler 2 nur aktivierbar, wenn S1 aktiviert ist")]
        [UsedVariables("FbTotalizerEnabled")]
        [UsedFunctions("")]
        public bool Totalizer2Enabled(DtmMethodArgument arg)
        {
            // Reads the first totalizer's enable flag of the same block; only the value 1 enables
            // the second totalizer.
            if (arg.Variables.GetVariable("FbTotalizerEnabled", "FB", arg.BlockNo).ValueInt == 1)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Check dist/vol visibility
        /// </summary>
        /// <param name="arg">Arguments for the method. Namen der Funktion muss gleich wie bei Hashwert sein! (Case-sensitiv!)</param>
        /// <returns>hide/show</returns>
        [DtmFunction("")]
        [UsedVariables("FbType")]
        [UsedFunctions("")]
        public bool FbDkVisible(DtmMethodArgument arg)
        {
            // Visible only for the DistanceVolume FbType of the edited block.
            if (arg.Variables.GetVariable("FbType", "FB", arg.BlockNo).ValueInt == (int)DtmFbType.DistanceVolume)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Check level visibility
        /// </summary>
        /// <param name="arg">Arguments for the method. Namen der Funktion muss gleich wie bei Hashwert sein! (Case-sensitiv!)</param>
        /// <returns>hide/show</returns>
        [DtmFunction("")]
        [UsedVariables("FbSensorType")]
        [UsedFunctions("")]
        public bool FbUnitSelectionVisible(DtmMethodArgument arg)
        {
            // For other device type IDs the unit selection is always visible.
            if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391" || arg.Context.DeviceTypeId == "160624")
            {
                //ref level adjust doesn't show
                InstanceVariable skal = arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo);
                // A block without a sensor type variable is treated as visible.
                if (skal != null && skal.ValueInt == (int)DtmSensorType.RefLevelAdjust)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Change scaling unit
        /// </summary>
        /// <param name="arg">Arguments for the method. Namen der Funktion muss gleich wie bei Hashwert sein! (Case-sensitiv!)</param>
        /// <returns>ok or not</returns>
        [DtmFunction("nach Umschalten der Skalierungseinheit müssen div. Werte neu gesetzt werden")]
        [UsedVariables("FbScalingUnitSel,FbValueSel,FbUnitSel,FbTotalizerUnitSel,FbTotalizerPulseFactor")]
        [UsedFunctions("")]
        public virtual bool ChangeSkalUnit(DtmMethodArgument arg)
        {
            // The new scaling unit is read once at the start and used for both totalizer units
            // below.
            int scalingUnit = arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt;

            // AB blocks fed by this FB get their unit updated before the device-specific and
            // totalizer changes.
            ChangeAbUnitValue(arg, arg.BlockNo);

            // Only device type 160625 has this rule across FB 1, 2 and 3.
            if (arg.Context.DeviceTypeId == "160625")
            {
                // When FB 1 and FB 2 use different scaling units and FB 3 has value selection 3,
                // FB 3 is switched to value selection 1 with unit 57.
                if (arg.Variables.GetVariable("FbScalingUnitSel", "FB", 1).ValueInt != arg.Variables.GetVariable("FbScalingUnitSel", "FB", 2).ValueInt)
                {
                    if (arg.Variables.GetVariable("FbValueSel", "FB", 3).ValueInt == 3)
                    {
                        arg.Variables.GetVariable("FbValueSel", "FB", 3).ValueInt = 1;
                        arg.Variables.GetVariable("FbValueSel", "FB", 3).SetOfflineChanged();
                        arg.Variables.GetVariable("FbUnitSel", "FB", 3).ValueInt = 57;
                        arg.Variables.GetVariable("FbUnitSel", "FB", 3).SetOfflineChanged();
                    }
                }
            }


            // Totalizer units are only adjusted when FbTotalizerVisible passes, which depends on
            // the device type and on FB 1's FbType.
            if (FbTotalizerVisible(arg))
            {
                if (IsCompatibleVersion("O", arg.Variables))
                {
                    InstanceVariable totalizerUnit1 = arg.Variables.GetVariable("FbTotalizerUnitSel", "FB", arg.BlockNo);
                    // A result of 0 from ChangeTotalizerUnit leaves the totalizer unit and pulse
                    // factor untouched.
                    int resultVol1 = ChangeTotalizerUnit(scalingUnit);
                    if (resultVol1 != 0)
                    {
                        totalizerUnit1.ValueInt = resultVol1;
                        totalizerUnit1.SetOfflineChanged();
                        // A new totalizer unit resets the pulse factor to "1".
                        arg.Variables.GetVariable("FbTotalizerPulseFactor", "FB", arg.BlockNo).ValueStr = "1";
                        arg.Variables.GetVariable("FbTotalizerPulseFactor", "FB", arg.BlockNo).SetOfflineChanged();
                    }
                }

                // The second totalizer is handled only when the "V" compatibility check passes,
                // using the same rule as the first.
                if (IsCompatibleVersion("V", arg.Variables))
                {
                    InstanceVariable totalizerUnit2 = arg.Variables.GetVariable("FbTotalizer2UnitSel", "FB", arg.BlockNo);
                    int resultVol2 = ChangeTotalizerUnit(scalingUnit);
                    if (resultVol2 != 0)
                    {
                        totalizerUnit2.ValueInt = resultVol2;
                        totalizerUnit2.SetOfflineChanged();
                        arg.Variables.GetVariable("FbTotalizer2PulseFactor", "FB", arg.BlockNo).ValueStr = "1";
                        arg.Variables.GetVariable("FbTotalizer2PulseFactor", "FB", arg.BlockNo).SetOfflineChanged();
                    }
                }
            }
            // Always accepts the change, whatever was adjusted above.
            return true;
        }

        /// <summary>
        /// Change format unit
        /// </summary>
        /// <param name="arg">Arguments for the method. Namen der Funktion muss gleich wie bei Hashwert sein! (Case-sensitiv!)</param>
        /// <returns>ok or not</returns>
        [DtmFunction("Falls PLS-Ausgänge auf skaliert eingestellt sind müssen dort die Einstellungen entsprechend geändert werden")]
        [UsedVariables("FbScalingFormat,PbValueSel,PbDecimalPointWord")]
        [UsedFunctions("")]
        public bool ChangeSkalFormat(DtmMethodArgument arg)
        {
            // The new scaling format is copied to each matching output block with value selection
            // 3.
            int formatValue = arg.Variables.GetVariable("FbScalingFormat", "FB", arg.BlockNo).ValueInt;
            foreach (Block pbBlockNo in arg.Variables.Groups["PB"].Blocks)
            {
                // BlockNo is a string and is parsed for each use. BlockArrayNodeFilter selects
                // which PB blocks take part for the edited FB block.
                if (BlockArrayNodeFilter(int.Parse(pbBlockNo.BlockNo), "PB", "", arg.Variables, arg.BlockNo, arg.Context))
                {
                    InstanceVariable pbValueSel = arg.Variables.GetVariable("PbValueSel", "PB", int.Parse(pbBlockNo.BlockNo));
                    // PB blocks without a PbValueSel variable are skipped.
                    if (pbValueSel != null)
                    {
                        if (pbValueSel.ValueInt == 3)
                        {
                            arg.Variables.GetVariable("PbDecimalPointWord", "PB", int.Parse(pbBlockNo.BlockNo)).ValueInt = formatValue;
                            arg.Variables.GetVariable("PbDecimalPointWord", "PB", int.Parse(pbBlockNo.BlockNo)).SetOfflineChanged();
                        }
                    }
                }
            }

            // The scaling limits are checked again because their valid range can depend on the new
            // format. arg.ValueToCheck is overwritten for this, so after the method it holds the
            // FbScalingMin value.
            InstanceVariable curVar = arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo);
            arg.ValueToCheck = curVar.ValueStr;
            if (FbScalingMaxValidation(arg))
            {
                // A passing value only changes its status when it was marked invalid; other
                // statuses stay as they are.
                if (curVar.Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                {
                    curVar.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                }
            }
            else
            {
                // A failing value is marked invalid and modified, so the user has to correct it.
                curVar.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                curVar.Modified = 1;
            }

            // The same status handling as above, applied to the lower scaling limit.
            curVar = arg.Variables.GetVariable("FbScalingMin", "FB", arg.BlockNo);
            arg.ValueToCheck = curVar.ValueStr;
            if (FbScalingMaxValidation(arg))
            {
                if (curVar.Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                {
                    curVar.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                }
            }
            else
            {
                curVar.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                curVar.Modified = 1;
            }
            // Always returns true; any problem with the limits is shown through their status and
            // not through the result.
            return true;
        }

        /// <summary>
        /// Check totalizer visibility
        /// </summary>
        /// <param name="arg">Arguments for the method. Namen der Funktion muss gleich wie bei Hashwert sein! (Case-sensitiv!)</param>
        /// <returns>hide/show</returns>
        [DtmFunction("")]
        [UsedVariables("FbType")]
        [UsedFunctions("")]
        public virtual bool FbTotalizerVisible(DtmMethodArgument arg)
        {
            // Only device types 160391 and 161391 show the totalizer, and only when FB 1, not the
            // edited block, has FbType Flow.
            if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
            {
                if (arg.Variables.GetVariable("FbType", "FB", 1).ValueInt == (int)DtmFbType.Flow)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Check totalizer 2 visibiliy
        /// </summary>
        /// <param name="arg">Arguments for the method. Namen der Funktion muss gleich wie bei Hashwert sein! (Case-sensitiv!)</param>
        /// <returns>enabled/disabled</returns>
        [DtmFunction("")]
        [UsedVariables("FbType")]
        [UsedFunctions("")]
        public virtual bool FbTotalizer2Visible(DtmMethodArgument arg)
        {
            // Same rule as FbTotalizerVisible plus the "V" compatibility check, which
            // ChangeSkalUnit and PostEditTotalizerEnabled also use for the second totalizer.
            if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
            {
                if (IsCompatibleVersion("V", arg.Variables))
                {
                    if (arg.Variables.GetVariable("FbType", "FB", 1).ValueInt == (int)DtmFbType.Flow)
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Set totalizer.
        /// </summary>
        /// <param name="arg">Arguments for the method. Namen der Funktion muss gleich wie bei Hashwert sein! (Case-sensitiv!)</param>
        [DtmFunction("")]
        [UsedVariables("FbTotalizerEnabled,FbTotalizer2Enabled")]
        [UsedFunctions("")]
        public virtual void PostEditTotalizerEnabled(DtmMethodArgument arg)
        {
            // Turning the first totalizer off sets PlicscomPageIdSel to 10001 and, when the "V"
            // check passes, also turns the second totalizer off.
            if (arg.Variables.GetVariable("FbTotalizerEnabled", "FB", arg.BlockNo).ValueInt == 0)
            {
                arg.Variables.GetVariable("PlicscomPageIdSel").ValueInt = 10001;
                arg.Variables.GetVariable("PlicscomPageIdSel").SetOfflineChanged();

                if (IsCompatibleVersion("V", arg.Variables))
                {
                    arg.Variables.GetVariable("FbTotalizer2Enabled", "FB", arg.BlockNo).ValueInt = 0;
                    arg.Variables.GetVariable("FbTotalizer2Enabled", "FB", arg.BlockNo).SetOfflineChanged();
                }
            }
            else
            {
                // Turning it on writes defaults: pulse factor "1" and 9 total digits.
                arg.Variables.GetVariable("FbTotalizerPulseFactor", "FB", arg.BlockNo).ValueStr = "1";
                arg.Variables.GetVariable("FbTotalizerPulseFactor", "FB", arg.BlockNo).SetOfflineChanged();
                // Unit, decimal point and scale keep their values but are marked as changed
                // offline.
                arg.Variables.GetVariable("FbTotalizerUnitSel", "FB", arg.BlockNo).SetOfflineChanged();
                arg.Variables.GetVariable("FbTotalizerDecimalPointSel", "FB", arg.BlockNo).SetOfflineChanged();
                arg.Variables.GetVariable("FbTotalizerScale", "FB", arg.BlockNo).SetOfflineChanged();
                arg.Variables.GetVariable("FbTotalizerTotalDigits", "FB", arg.BlockNo).ValueStr = "9";
                arg.Variables.GetVariable("FbTotalizerTotalDigits", "FB", arg.BlockNo).SetOfflineChanged();
                arg.Variables.GetVariable("FbTotalizerPulseFactor", "FB", arg.BlockNo).ValueStr = "1";
                arg.Variables.GetVariable("FbTotalizerPulseFactor", "FB", arg.BlockNo).SetOfflineChanged();
            }
        }
    }
}
