/*
 * Builds the selection lists that a device dialog offers for display mode, current-output fault
 * behaviour and characteristic, minimum and maximum current, trend values, recording mode, time
 * raster, start/stop condition, fault-signal action and reset, plus one post-edit handler that
 * writes simulation variables. Each list method creates a new SelectionList, adds key/label pairs,
 * and returns it; nothing is shared between calls except what arrives in the arguments. The choice
 * of items depends on the device's ZalvarenSubDeviceId (measuring type, bus type, device type
 * number), on instance variables, on the DTM user level, and on the helpers TempValueVisible,
 * LevelValueVisible and GetDIFLabelIdPrimaryValue. Labels are either literal text, text looked up
 * with arg.Dictionary.Text, or a label key passed together with arg.Dictionary to the item
 * constructor.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class PlicsMethods : DtmMethodsBase
    {
        #region DisplayDarstellung
        /// <summary>
        /// Always offers keys 10001 and 10002; key 10003 is added only for barRel, barAbs and
        /// barDif when TempValueVisible returns true, or for a flex device whose type number is
        /// "67". Any other measuring type gets just the first two items. For example, a barDif
        /// device with TempValueVisible false yields two items, and the same device with it true
        /// yields three.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("TempValueVisible")]
        public virtual SelectionList DisplayDarstellung(DtmMethodArgument arg)
        {
            var result = new SelectionList();
            result.Items.Add(new SelctionListItem("10001", arg.Dictionary.Text("4609")));
            result.Items.Add(new SelctionListItem("10002", arg.Dictionary.Text("4610")));
            // The sub-device id is parsed from the context's DeviceTypeId here, not from the
            // SubDeviceType variable that several other methods in this class read.
            var subType = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (subType.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    {
                        if (TempValueVisible(arg.Variables))
                        {
                            result.Items.Add(new SelctionListItem("10003", arg.Dictionary.Text("4611")));
                        }
                        break;
                    }

                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    {
                        // This is an exact string comparison, so only a type number whose text is
                        // exactly "67" adds the third item.
                        if (subType.DeviceTypeNo == "67")
                        {
                            result.Items.Add(new SelctionListItem("10003", arg.Dictionary.Text("4611")));
                        }
                        break;
                    }
            }
            return result;
        }
        #endregion

        #region StromausgangStoerverhalten
        /// <summary>
        /// Builds the fault-current list from the two approval flags; a flag counts as set only
        /// when its ValueStr is exactly "1". With ApprovalWhg set, 22 mA is offered and 20.5 mA is
        /// added only if ApprovalSil is not set, so a device with both approvals gets the single
        /// item "1". With only ApprovalSil set, 22 mA plus possibly "&lt; 3.6 mA". With neither,
        /// all four options. Each key keeps the same label in every branch: "1" is 22 mA, "5" is
        /// 20.5 mA, "6" is "&lt; 3.6 mA".
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ApprovalWhg,ApprovalSil,FirmwareVersion")]
        [UsedFunctions("")]
        public virtual SelectionList StromausgangStoerverhalten(DtmMethodArgument arg)
        {
            // Both approval variables are expected to exist, because the value returned by
            // GetVariable is dereferenced without a check.
            var approvalWHG = arg.Variables.GetVariable("ApprovalWhg").ValueStr == "1";
            var approvalSIL = arg.Variables.GetVariable("ApprovalSil").ValueStr == "1";
            var result = new SelectionList();
            if (approvalWHG)
            {
                result.Items.Add(new SelctionListItem("1", "22 mA"));
                if (!approvalSIL)
                {
                    result.Items.Add(new SelctionListItem("5", "20.5 mA"));
                }
            }
            else if (approvalSIL)
            {
                result.Items.Add(new SelctionListItem("1", "22 mA"));
                // The measuring type comes from the context's DeviceTypeId; only this SIL-only
                // branch consults it.
                var deviceType = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                // A cap device always gets the "< 3.6 mA" option in this branch, whatever its
                // firmware.
                if (deviceType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.cap)
                {
                    result.Items.Add(new SelctionListItem("6", "< 3.6 mA"));
                }
                else
                {
                    // For every other measuring type the option depends on firmware: the
                    // FirmwareVersion string is parsed into DeviceVersionInfo and its Composite
                    // value is compared with 3025000. Below that value only 22 mA remains, so an
                    // older non-cap SIL device gets a one-item list.
                    var version = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
                    if (version.Composite >= 3025000)
                    {
                        result.Items.Add(new SelctionListItem("6", "< 3.6 mA"));
                    }
                }
            }
            else
            {
                result.Items.Add(new SelctionListItem("1", "22 mA"));
                // Key "2" is the only item in this method whose label is looked up in the
                // dictionary rather than written as a literal current value.
                result.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("3572")));
                result.Items.Add(new SelctionListItem("5", "20.5 mA"));
                result.Items.Add(new SelctionListItem("6", "< 3.6 mA"));
            }
            return result;
        }
        #endregion StromausgangStoerverhalten

        #region StromausgangKennlinie
        /// <summary>
        /// Builds the current-output characteristic list. The device type comes from the
        /// SubDeviceType variable. For barDif the result depends on ApplicationType and, when that
        /// is 2, on LinearisationTypeSel. Every other measuring type gets key "33" and adds "35"
        /// only when ApprovalWhg is not "1", so ApprovalWhg has no effect on barDif devices. For
        /// example, a barRel device with WHG approval yields only "33".
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ApprovalWhg,SubDeviceType,ApplicationType,LinearisationTypeSel")]
        [UsedFunctions("")]
        public virtual SelectionList StromausgangKennlinie(DtmMethodArgument arg)
        {
            var approvalWHG = arg.Variables.GetVariable("ApprovalWhg").ValueStr == "1";
            var result = new SelectionList();
            var deviceType = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
            if (deviceType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
            {
                if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2)
                {
                    // LinearisationTypeSel values other than 0, 3, 128, 9 and 10 match no case and
                    // leave the list empty.
                    switch (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt)
                    {
                        case 0:
                        case 3:
                        case 128:
                            {
                                result.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("7059")));
                                result.Items.Add(new SelctionListItem("35", arg.Dictionary.Text("3570")));
                                break;
                            }

                        // Values 9 and 10 extend the two basic items with keys "40" and "39",
                        // added in that order, so "40" appears before "39" in the list.
                        case 9:
                        case 10:
                            {
                                result.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("7059")));
                                result.Items.Add(new SelctionListItem("35", arg.Dictionary.Text("3570")));
                                result.Items.Add(new SelctionListItem("40", arg.Dictionary.Text("devA_sId_67")));
                                result.Items.Add(new SelctionListItem("39", arg.Dictionary.Text("devA_sId_66")));
                                break;
                            }
                    }
                }
                else
                {
                    // When ApplicationType is not 2, a barDif device gets the same two items as an
                    // unapproved non-barDif device, regardless of linearisation.
                    result.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("7059")));
                    result.Items.Add(new SelctionListItem("35", arg.Dictionary.Text("3570")));
                }
            }
            else
            {
                result.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("7059")));
                if (!approvalWHG)
                {
                    result.Items.Add(new SelctionListItem("35", arg.Dictionary.Text("3570")));
                }
            }
            return result;
        }
        #endregion StromausgangKennlinie

        #region StromausgangMinstrom
        /// <summary>
        /// Returns a fixed two-item list that needs no argument; the keys "1" and "2" carry literal
        /// current labels and do not change with device type.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList StromausgangMinstrom()
        {
            SelectionList result = new SelectionList();

            result.Items.Add(new SelctionListItem("1", "3.8 mA"));
            result.Items.Add(new SelctionListItem("2", "4 mA"));

            return result;
        }
        #endregion StromausgangMinstrom

        #region StromausgangMaxstrom
        /// <summary>
        /// Returns a fixed two-item list whose keys "3" and "4" follow on from the minimum-current
        /// list, so the two lists never share a key.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList StromausgangMaxstrom()
        {
            SelectionList result = new SelectionList();

            result.Items.Add(new SelctionListItem("3", "20 mA"));
            result.Items.Add(new SelctionListItem("4", "20.5 mA"));

            return result;
        }
        #endregion StromausgangMaxstrom

        #region GTrendMesswertAuswahl
        /// <summary>
        /// Builds the list of values that can be recorded in the device trend. The outer switch
        /// picks a branch by bus type from the context's DeviceTypeId, and an inner switch then
        /// picks items by measuring type. Each item passes a label key with arg.Dictionary instead
        /// of resolved text. After the inner switch, pb adds keys "12" and "11", and ff adds "6",
        /// "8" and possibly "9". A bus type not listed here returns an empty list.
        /// </summary>
        [DtmFunction("Messwertliste für die Seite Gerätetrend")]
        [UsedVariables("ApplicationType,DeviceUnit,PaSecondaryValue2Unit,FfSecondaryValue2Unit")]
        [UsedFunctions("LevelValueVisible,GetDIFLabelIdPrimaryValue")]
        public SelectionList GTrendMesswertAuswahl(DtmMethodArgument arg)
        {
            var selection = new SelectionList();
            var variables = arg.Variables;
            var deviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            var bus = deviceId.BusType;
            var measType = deviceId.MeasType;
            switch (bus)
            {
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                    // This inner switch has no default, so on a HART bus any measuring type other
                    // than the seven listed yields an empty list.
                    switch (measType)
                    {
                        case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                        case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                            {
                                // LevelValueVisible only changes the label of key "0"; keys 1, 2,
                                // 4 and 3 follow in every case of this branch.
                                if (LevelValueVisible(variables))
                                {
                                    selection.Items.Add(new SelctionListItem("0", "2003", arg.Dictionary));
                                }
                                else
                                {
                                    selection.Items.Add(new SelctionListItem("0", "10144", arg.Dictionary));
                                }
                                selection.Items.Add(new SelctionListItem("1", "9", arg.Dictionary));
                                selection.Items.Add(new SelctionListItem("2", "11", arg.Dictionary));
                                selection.Items.Add(new SelctionListItem("4", "18", arg.Dictionary));
                                // A device with type number "150" omits key "3". For example, a
                                // barRel device with type number 150 gets keys 0, 1, 2 and 4.
                                if (deviceId.DeviceTypeNo != "150")
                                {
                                    selection.Items.Add(new SelctionListItem("3", "10", arg.Dictionary));
                                }
                            }
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                            {
                                if (LevelValueVisible(variables))
                                {
                                    selection.Items.Add(new SelctionListItem("0", "2003", arg.Dictionary));
                                }
                                else
                                {
                                    selection.Items.Add(new SelctionListItem("0", "10139", arg.Dictionary));
                                }
                                // ApplicationType 2 replaces the labels of keys "1" and "2" and
                                // adds key "17". The label key for "2" is computed by
                                // GetDIFLabelIdPrimaryValue(arg) rather than being fixed.
                                if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2)
                                {
                                    selection.Items.Add(new SelctionListItem("1", "devB_sId_124", arg.Dictionary));
                                    selection.Items.Add(new SelctionListItem("2", GetDIFLabelIdPrimaryValue(arg), arg.Dictionary));
                                    selection.Items.Add(new SelctionListItem("17", "57", arg.Dictionary));
                                }
                                else
                                {
                                    selection.Items.Add(new SelctionListItem("1", "9", arg.Dictionary));
                                    selection.Items.Add(new SelctionListItem("2", "11", arg.Dictionary));
                                }
                                selection.Items.Add(new SelctionListItem("4", "18", arg.Dictionary));
                                selection.Items.Add(new SelctionListItem("3", "10", arg.Dictionary));
                            }
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.cap:
                            {
                                if (LevelValueVisible(variables))
                                {
                                    selection.Items.Add(new SelctionListItem("0", "2003", arg.Dictionary));
                                }
                                else
                                {
                                    // DeviceUnit is parsed with int.Parse, which throws on text
                                    // that is not an integer; it is read only when
                                    // LevelValueVisible is false. Unit 153 selects label "176",
                                    // and any other unit selects "2003", the same label used when
                                    // the level value is visible.
                                    if (int.Parse(arg.Variables.GetVariable("DeviceUnit").ValueStr) == 153)
                                    {
                                        selection.Items.Add(new SelctionListItem("0", "176", arg.Dictionary));
                                    }
                                    else
                                    {
                                        selection.Items.Add(new SelctionListItem("0", "2003", arg.Dictionary));
                                    }
                                }
                                selection.Items.Add(new SelctionListItem("1", "9", arg.Dictionary));
                                selection.Items.Add(new SelctionListItem("2", "11", arg.Dictionary));
                                selection.Items.Add(new SelctionListItem("4", "18", arg.Dictionary));
                                selection.Items.Add(new SelctionListItem("3", "10", arg.Dictionary));
                            }
                            break;

                        case ZalvarenSubDeviceId.MeasuringTypes.puls:
                        case ZalvarenSubDeviceId.MeasuringTypes.son:
                        case ZalvarenSubDeviceId.MeasuringTypes.flex:
                            {
                                // measType is checked again because puls, son and flex share this
                                // case. Only a flex device with type number "67" gets the four
                                // items 7, 0, 14 and 13; puls, son and any other flex device get 0
                                // and 7. Both paths then add 1, 2, 4 and 3.
                                if (measType == ZalvarenSubDeviceId.MeasuringTypes.flex && deviceId.DeviceTypeNo == "67")
                                {
                                    selection.Items.Add(new SelctionListItem("7", "131", arg.Dictionary));
                                    selection.Items.Add(new SelctionListItem("0", "130", arg.Dictionary));
                                    selection.Items.Add(new SelctionListItem("14", "129", arg.Dictionary));
                                    selection.Items.Add(new SelctionListItem("13", "devA_sId_825", arg.Dictionary));
                                }
                                else
                                {
                                    selection.Items.Add(new SelctionListItem("0", "8", arg.Dictionary));
                                    selection.Items.Add(new SelctionListItem("7", "2003", arg.Dictionary));
                                }
                                selection.Items.Add(new SelctionListItem("1", "9", arg.Dictionary));
                                selection.Items.Add(new SelctionListItem("2", "11", arg.Dictionary));
                                selection.Items.Add(new SelctionListItem("4", "18", arg.Dictionary));
                                selection.Items.Add(new SelctionListItem("3", "10", arg.Dictionary));
                            }
                            break;
                    }
                    break;

                // On pb, barRel and barAbs get keys 0, 1 and 2. barDif mirrors the HART barDif
                // case without keys 4 and 3. cap and the default case put label "46" under key "0"
                // or "7".
                case ZalvarenSubDeviceId.BusTypes.pb:
                    switch (measType)
                    {
                        case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                        case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                            selection.Items.Add(new SelctionListItem("0", "47", arg.Dictionary));
                            selection.Items.Add(new SelctionListItem("1", "46", arg.Dictionary));
                            selection.Items.Add(new SelctionListItem("2", "48", arg.Dictionary));
                            break;

                        case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                            selection.Items.Add(new SelctionListItem("0", "devA_sId_129", arg.Dictionary));
                            selection.Items.Add(new SelctionListItem("1", "devA_sId_130", arg.Dictionary));
                            // As in the HART branch, key "2" takes its label key from
                            // GetDIFLabelIdPrimaryValue. Key "17" here depends only on
                            // ApplicationType 2 and does not replace the labels of keys "0" and
                            // "1".
                            selection.Items.Add(new SelctionListItem("2", GetDIFLabelIdPrimaryValue(arg), arg.Dictionary));
                            if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2)
                            {
                                selection.Items.Add(new SelctionListItem("17", "57", arg.Dictionary));
                            }
                            break;

                        case ZalvarenSubDeviceId.MeasuringTypes.cap:
                            // PaSecondaryValue2Unit is parsed with int.Parse, so non-numeric text
                            // throws. The unit decides only whether label "46" is filed under key
                            // "0" (unit 153) or "7" (any other unit).
                            if (int.Parse(arg.Variables.GetVariable("PaSecondaryValue2Unit").ValueStr) == 153)
                            {
                                selection.Items.Add(new SelctionListItem("0", "46", arg.Dictionary));
                            }
                            else
                            {
                                selection.Items.Add(new SelctionListItem("7", "46", arg.Dictionary));
                            }
                            selection.Items.Add(new SelctionListItem("1", "47", arg.Dictionary));
                            selection.Items.Add(new SelctionListItem("2", "48", arg.Dictionary));
                            break;

                        // The default covers every measuring type without its own case, including
                        // puls, son and flex; only flex with type number "67" takes the four-item
                        // path.
                        default:
                            if (measType == ZalvarenSubDeviceId.MeasuringTypes.flex && deviceId.DeviceTypeNo == "67")
                            {
                                selection.Items.Add(new SelctionListItem("7", "131", arg.Dictionary));
                                selection.Items.Add(new SelctionListItem("0", "130", arg.Dictionary));
                                selection.Items.Add(new SelctionListItem("14", "129", arg.Dictionary));
                                selection.Items.Add(new SelctionListItem("13", "devA_sId_825", arg.Dictionary));
                            }
                            else
                            {
                                selection.Items.Add(new SelctionListItem("7", "2003", arg.Dictionary));
                                selection.Items.Add(new SelctionListItem("0", "46", arg.Dictionary));
                            }
                            selection.Items.Add(new SelctionListItem("1", "47", arg.Dictionary));
                            selection.Items.Add(new SelctionListItem("2", "48", arg.Dictionary));
                            break;
                    }
                    // Keys "12" and "11" are appended to every pb list, whatever the measuring
                    // type, including the default path.
                    selection.Items.Add(new SelctionListItem("12", "3741", arg.Dictionary));
                    selection.Items.Add(new SelctionListItem("11", "3800", arg.Dictionary));
                    break;

                // The ff branch repeats the pb inner switch item for item, except that cap reads
                // FfSecondaryValue2Unit instead of PaSecondaryValue2Unit.
                case ZalvarenSubDeviceId.BusTypes.ff:
                    switch (measType)
                    {
                        case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                        case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                            selection.Items.Add(new SelctionListItem("0", "47", arg.Dictionary));
                            selection.Items.Add(new SelctionListItem("1", "46", arg.Dictionary));
                            selection.Items.Add(new SelctionListItem("2", "48", arg.Dictionary));
                            break;

                        case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                            selection.Items.Add(new SelctionListItem("0", "devA_sId_129", arg.Dictionary));
                            selection.Items.Add(new SelctionListItem("1", "devA_sId_130", arg.Dictionary));
                            selection.Items.Add(new SelctionListItem("2", GetDIFLabelIdPrimaryValue(arg), arg.Dictionary));
                            if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2)
                            {
                                selection.Items.Add(new SelctionListItem("17", "57", arg.Dictionary));
                            }
                            break;

                        case ZalvarenSubDeviceId.MeasuringTypes.cap:
                            if (int.Parse(arg.Variables.GetVariable("FfSecondaryValue2Unit").ValueStr) == 153)
                            {
                                selection.Items.Add(new SelctionListItem("0", "46", arg.Dictionary));
                            }
                            else
                            {
                                selection.Items.Add(new SelctionListItem("7", "46", arg.Dictionary));
                            }
                            selection.Items.Add(new SelctionListItem("1", "47", arg.Dictionary));
                            selection.Items.Add(new SelctionListItem("2", "48", arg.Dictionary));
                            break;

                        default:
                            if (measType == ZalvarenSubDeviceId.MeasuringTypes.flex && deviceId.DeviceTypeNo == "67")
                            {
                                selection.Items.Add(new SelctionListItem("7", "131", arg.Dictionary));
                                selection.Items.Add(new SelctionListItem("0", "130", arg.Dictionary));
                                selection.Items.Add(new SelctionListItem("14", "129", arg.Dictionary));
                                selection.Items.Add(new SelctionListItem("13", "devA_sId_825", arg.Dictionary));
                            }
                            else
                            {
                                selection.Items.Add(new SelctionListItem("7", "2003", arg.Dictionary));
                                selection.Items.Add(new SelctionListItem("0", "46", arg.Dictionary));
                            }
                            selection.Items.Add(new SelctionListItem("1", "47", arg.Dictionary));
                            selection.Items.Add(new SelctionListItem("2", "48", arg.Dictionary));
                            break;

                    }
                    // Keys "6" and "8" are added for every ff device. Key "9" is added only for
                    // son and the three pressure types. For example, an ff barDif device with
                    // ApplicationType 2 ends with keys 0, 1, 2, 17, 6, 8, 9.
                    selection.Items.Add(new SelctionListItem("6", "120", arg.Dictionary));
                    selection.Items.Add(new SelctionListItem("8", "121", arg.Dictionary));
                    if (measType == ZalvarenSubDeviceId.MeasuringTypes.son
                            || measType == ZalvarenSubDeviceId.MeasuringTypes.barRel
                            || measType == ZalvarenSubDeviceId.MeasuringTypes.barAbs
                            || measType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
                    {
                        selection.Items.Add(new SelctionListItem("9", "122", arg.Dictionary));
                    }
                    break;
            }

            return selection;
        }
        #endregion GTrendMesswertAuswahl

        /// <summary>
        /// Returns a fixed list of three recording modes with keys "0" to "2"; the argument is used
        /// only for its dictionary, and the device type does not affect the result.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList GTrendAufzeichnungsmodus(DtmMethodArgument arg)
        {
            var result = new SelectionList();

            result.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("e9")));
            result.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("e10")));
            result.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("sId_2")));

            return result;
        }

        #region GTrendZeitrasterAuswahl
        /// <summary>
        /// Takes the instance variables directly instead of a DtmMethodArgument, so it has no
        /// dictionary and all labels are literal. Each key is the interval in seconds, matching its
        /// label: "60" is 1min, "3600" is 1h, "43200" is 12h. Pressure devices start the list at
        /// 1s; every other measuring type starts at 3s. The remaining eight entries are the same
        /// for all devices.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("SubDeviceType")]
        [UsedFunctions("")]
        public SelectionList GTrendZeitrasterAuswahl(ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables deviceData)
        {
            // The device type is read from the SubDeviceType variable, which must exist because
            // the result of GetVariable is dereferenced directly.
            ZalvarenSubDeviceId subType = new ZalvarenSubDeviceId(deviceData.GetVariable("SubDeviceType").ValueStr);
            var measType = subType.MeasType;
            var result = new SelectionList();
            switch (measType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    result.Items.Add(new SelctionListItem("1", "1s"));
                    break;
                default:
                    result.Items.Add(new SelctionListItem("3", "3s"));
                    break;
            }
            result.Items.Add(new SelctionListItem("10", "10s"));
            result.Items.Add(new SelctionListItem("30", "30s"));
            result.Items.Add(new SelctionListItem("60", "1min"));
            result.Items.Add(new SelctionListItem("180", "3min"));
            result.Items.Add(new SelctionListItem("600", "10min"));
            result.Items.Add(new SelctionListItem("3600", "1h"));
            result.Items.Add(new SelctionListItem("21600", "6h"));
            result.Items.Add(new SelctionListItem("43200", "12h"));
            return result;
        }
        #endregion GTrendZeitrasterAuswahl

        #region GTrendStartStoppBedingung
        /// <summary>
        /// Returns a fixed two-item list of comparison operators, key "0" for "&gt;" and key "1"
        /// for "&lt;", and takes no argument.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList GTrendStartStoppBedingung()
        {
            SelectionList result = new SelectionList();

            result.Items.Add(new SelctionListItem("0", ">"));
            result.Items.Add(new SelctionListItem("1", "<"));

            return result;
        }
        #endregion GTrendStartStoppBedingung

        #region StoersignalAktion
        /// <summary>
        /// Builds the fault-signal action list from the SubDeviceType variable. puls and son get
        /// keys 0 to 3; flex gets only 0 and 3, with the same labels those keys carry for puls and
        /// son. Any other measuring type, for example a pressure type, gets an empty list.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("SubDeviceType")]
        [UsedFunctions("")]
        public virtual SelectionList StoersignalAktion(DtmMethodArgument arg)
        {
            var result = new SelectionList();
            var subType = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
            var measType = subType.MeasType;
            switch (measType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                    {
                        result.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("2062")));
                        result.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("2064")));
                        result.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("2071")));
                        result.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("2070")));
                        break;
                    }
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    {
                        result.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("2062")));
                        result.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("2070")));
                        break;
                    }
            }
            return result;
        }
        #endregion StoersignalAktion

        #region ResetAuswahl
        /// <summary>
        /// Builds the reset options. Items use the integer-key constructor, and every branch starts
        /// with keys 1 and 5. son adds 13 and 7, and adds 3 when the user level allows it. The
        /// pressure types add 13 only when TempValueVisible is true, and add 20 and 19 only for
        /// barDif with ApplicationType 2. The default, which covers cap-free types such as puls and
        /// flex, adds 7 and the user-dependent 3.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("SubDeviceType,ApplicationType")]
        [UsedFunctions("TempValueVisible,ZalvarenSubDeviceId.IsHartDevice,ZalvarenSubDeviceId.IsSVersion")]
        public virtual SelectionList ResetAuswahl(DtmMethodArgument arg)
        {
            var result = new SelectionList();
            var subType = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
            var measType = subType.MeasType;
            switch (measType)
            {
                // cap devices get only the two common options, 1 and 5, with no user-level or
                // temperature checks.
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    {
                        result.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("4550")));
                        result.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("3405")));

                        break;
                    }
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                    {
                        result.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("4550")));
                        result.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("3405")));
                        result.Items.Add(new SelctionListItem(13, arg.Dictionary.Text("3410")));
                        result.Items.Add(new SelctionListItem(7, arg.Dictionary.Text("3346")));
                        // The >= comparison uses the ordering of HartOnlineUser's values, so key 3
                        // appears for the Device level and every level ordered above it.
                        if (arg.Context.DtmUser >= HartOnlineUser.Device)
                        {
                            result.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("3377")));
                        }
                        break;
                    }

                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    {
                        result.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("4550")));
                        result.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("3405")));
                        // Key 13, which son devices get unconditionally, is offered to pressure
                        // devices only when TempValueVisible returns true.
                        if (TempValueVisible(arg.Variables))
                        {
                            result.Items.Add(new SelctionListItem(13, arg.Dictionary.Text("3410")));
                        }
                        // The measuring type is checked again because barAbs, barRel and barDif
                        // share this case; only barDif with ApplicationType 2 gets keys 20 and 19.
                        // For example, barDif with ApplicationType 2 and no temperature value
                        // yields 1, 5, 20, 19.
                        if ((subType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
                            && (arg.Variables.GetVariable("ApplicationType").ValueInt == 2))
                        {
                            result.Items.Add(new SelctionListItem(20, arg.Dictionary.Text("devA_sId_57")));
                            result.Items.Add(new SelctionListItem(19, arg.Dictionary.Text("devA_sId_55")));
                        }
                        break;
                    }
                default:
                    {
                        result.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("4550")));
                        result.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("3405")));
                        result.Items.Add(new SelctionListItem(7, arg.Dictionary.Text("3346")));
                        if (arg.Context.DtmUser >= HartOnlineUser.Device)
                        {
                            result.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("3377")));
                        }
                        break;
                    }
            }

            return result;
        }
        #endregion ResetAuswahl

        #region PostEditSimulationEnabled
        /// <summary>
        /// Runs after the simulation selection is edited, but acts only when the bus type from the
        /// context is pb; for every other bus it changes nothing. It sets SimulationChannelOutState
        /// to 72 and copies PaOut into SimulationChannelOutValue.
        /// </summary>
        [DtmFunction("Post Edit für die Auswahl des Simulationswertes")]
        [UsedVariables("SimulationChannelOutState,SimulationChannelOutValue")]
        [UsedFunctions("")]

        public void PostEditSimulationEnabled(DtmMethodArgument arg)
        {
            var connectStrDev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            var bus = connectStrDev.BusType;
            if (bus == ZalvarenSubDeviceId.BusTypes.pb)
            {
                var variableSimulationEnable = arg.Variables.GetVariable("SimulationChannelOutState");
                // Each variable is checked for null separately, so a missing state variable skips
                // only that write and the value copy below still happens.
                if (variableSimulationEnable != null)
                {
                    variableSimulationEnable.ValueInt = 72;
                }

                var variablePaOut = arg.Variables.GetVariable("PaOut");
                var variableSimulationValue = arg.Variables.GetVariable("SimulationChannelOutValue");
                if (variablePaOut != null && variableSimulationValue != null)
                {
                    // The copy uses the string value, so after this call SimulationChannelOutValue
                    // holds the same text as PaOut's current value. The copy is skipped unless
                    // both variables exist.
                    variableSimulationValue.ValueStr = variablePaOut.ValueStr;
                }
            }
        }
        #endregion PostEditSimulationEnabled
    }
}
