/*
 * Supplies the selection lists, text ids, reset job XML, input validations and linearization setup
 * that the device description calls for this device family. Trend lists are built on bit masks:
 * TrendRecordedValuesList offers one bit per measured value, TrendRecordedValuesTextId maps a
 * single bit back to a text id, and TrendTriggeredValueList offers as trigger only the bit
 * positions set in the stored recorded-values mask. Reset choices are plain numbers whose
 * thousands range selects the device structure that ResetInformationXml writes into. The
 * validation checks parse arg.ValueToCheck, set the instance variable's status, and on failure put
 * a range message into arg.OutParameter. The methods shown keep no fields and work only on the
 * argument or context passed in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{

    public partial class P3BarFunctions : P3Functions
    {
        //****************************************************************************************************************************
        [DtmFunction("")]
        //****************************************************************************************************************************
        [UsedVariables("")]
        [UsedFunctions("IsFlowApplication,ListItemPhysicalValueProcessPressureVisible,ListItemPhysicalValuePressureVisible," +
                       "ListItemPhysicalValueDiffPressureVisible,ListItemPhysicalValueDensityVisible,ListItemPhysicalValueInterfaceVisible," +
                       "ListItemPhysicalValueHeightVisible,ListItemPhysicalValueDensityCompHeightVisible,ChannelDiffPressureVisible," +
                       "IsDensityVisible,StaticPressureVisible,IsHartDevice,CurrentOutput2Visible")]
        [DDExportableList]
        public override SelectionList TrendRecordedValuesList(DtmMethodArgument arg)
        {
            // The sub-device id is built from the context's device type, so the bus type and the
            // HART test below describe the connected device type, not a stored variable.
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes bus = id.BusType;

            SelectionList list = new SelectionList();
            // BitEnum makes each item value a bit in a mask, so several measured values can be
            // recorded at once; the values below are powers of two, e.g. 4194304 = 1 << 22 and
            // 1048576 = 1 << 20.
            list.BitEnum = true;
            list.Size = "2";

            // This overload pairs the item with a visibility function that is evaluated against
            // arg; hidden items stay in the list until FilterVisibleItems runs at the end.
            list.Items.Add(new SelctionListItem("4194304", arg.Dictionary.Text("57"/*Durchfluss*/)), IsFlowApplication, arg);
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("2913"/*Prozessdruck*/)), ListItemPhysicalValueProcessPressureVisible, arg);
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("10144"/*Druck*/)), ListItemPhysicalValuePressureVisible, arg);
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("10139"/*Differenzdruck*/)), ListItemPhysicalValueDiffPressureVisible, arg);
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("2914"/*Dichte*/)), ListItemPhysicalValueDensityVisible, arg);
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("131"/*Höhe*/)), ListItemPhysicalValueInterfaceVisible, arg);
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("2003"/*Physikalische Messhöhe*/)), ListItemPhysicalValueHeightVisible, arg);
            // Several items share mask 1 with different labels; they are told apart only by their
            // visibility functions, so the label shown for bit 1 depends on which of them reports
            // visible.
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("2003"/*Physikalische Messhöhe*/)), ListItemPhysicalValueDensityCompHeightVisible, arg);
            list.Items.Add(new SelctionListItem("1048576", arg.Dictionary.Text("10139"/*Differenzdruck*/)), ChannelDiffPressureVisible, arg);
            list.Items.Add(new SelctionListItem("8388608", arg.Dictionary.Text("2914"/*Dichte*/)), IsDensityVisible, arg);
            list.Items.Add(new SelctionListItem("16777216", arg.Dictionary.Text("editorA_sId_130522_135259"/*Statischer Druck*/)), StaticPressureVisible, arg);

            // Items added without a visibility function are kept by the filter regardless of
            // application; only the HART test decides for the two that follow.
            list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("9"/*Sensortemperatur*/)));
            // Electronics temperature (16) and current output (32) are offered for HART devices
            // only; the same test guards the second current output further down.
            if (id.IsHartDevice())
            {
                list.Items.Add(new SelctionListItem("16", arg.Dictionary.Text("10"/*Elektroniktemperatur*/)));
                list.Items.Add(new SelctionListItem("32", arg.Dictionary.Text("3502"/*Ausgangsstrom*/)));
            }
            list.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("11"/*Distanz*/)));
            list.Items.Add(new SelctionListItem("2097152", arg.Dictionary.Text("editorA_sId_130522_134418")/*Flüssigkeitssäule*/));
            list.Items.Add(new SelctionListItem("1024", arg.Dictionary.Text("editorB_sId_205")/*Druck-Durchfluss*/));
            if (id.IsHartDevice())
            {
                list.Items.Add(new SelctionListItem("524288", arg.Dictionary.Text("editorA_sId_111021_162327"/*Ausgangsstrom 2*/)), CurrentOutput2Visible, arg);
            }

            // Bits 64, 128 and 256 are offered only on the pb and ff bus types, and their labels
            // come from TrendRecordedValuesTextId rather than fixed text ids.
            if (bus == ZalvarenSubDeviceId.BusTypes.pb || bus == ZalvarenSubDeviceId.BusTypes.ff)
            {
                // TrendRecordedValuesTextId returns a text id, which Dictionary.Text then turns
                // into the display string; e.g. mask 64 yields "editorA_sId_429".
                list.Items.Add(new SelctionListItem("64", arg.Dictionary.Text(TrendRecordedValuesTextId(64, arg))));
                list.Items.Add(new SelctionListItem("128", arg.Dictionary.Text(TrendRecordedValuesTextId(128, arg))));
                list.Items.Add(new SelctionListItem("256", arg.Dictionary.Text(TrendRecordedValuesTextId(256, arg))));
            }

            // The flag tells the filter whether the full enumeration is being generated; the
            // filtered list, not the one built above, is what callers receive.
            return list.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        //****************************************************************************************************************************
        [DtmFunction("Text-ID für Messwertspeicher-Messgrößen")]
        //****************************************************************************************************************************
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String TrendRecordedValuesTextId(UInt32 mask, DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes bus = id.BusType;

            string str = "";
            // Only single-bit masks are matched; a combined mask such as 5 (bits 1 and 4) or an
            // unlisted bit falls through every case and the method returns the empty string.
            switch (mask)
            {
                // Bit 1 has no fixed label: SetLabelValuePhys chooses the text id from the current
                // application, matching the several bit-1 items in TrendRecordedValuesList.
                case 1:
                    str = SetLabelValuePhys(arg);
                    break;
                // Bits 4 and 8 have separate text ids for pb/ff and for other bus types, so the
                // same bit can read differently per bus.
                case 4:
                    if (bus == ZalvarenSubDeviceId.BusTypes.pb || bus == ZalvarenSubDeviceId.BusTypes.ff)
                    {
                        str = "46"/*Temperatur Sensor*/;
                    }
                    else
                    {
                        str = "9"/*Sensortemperatur*/;
                    }
                    break;
                case 8:
                    if (bus == ZalvarenSubDeviceId.BusTypes.pb || bus == ZalvarenSubDeviceId.BusTypes.ff)
                    {
                        str = "48"/*Distanz*/;
                    }
                    else
                    {
                        str = "11"/*Distanz*/;
                    }
                    break;
                case 16:
                    str = "10"/*Elektroniktemperatur*/;
                    break;
                case 32:
                    str = "18"/*Strommesswert*/;
                    break;
                case 64:
                    str = "editorA_sId_429"/*Mittelwert der Wärmeabfuhr Sensor*/;
                    break;
                case 128:
                    str = "editorA_sId_430"/*Minimalwert der Wärmeabfuhr Sensor*/;
                    break;
                case 256:
                    str = "editorA_sId_431"/*Maximalwert der Wärmeabfuhr Sensor*/;
                    break;
                case 1024:
                    str = "editorB_sId_205"/*Druck-Durchfluss*/;
                    break;
                case 4096:
                    str = "131"/*Füllstand*/;
                    break;
                // The higher cases are written in hex; 0x80000 equals 524288, the value the
                // recorded-values list uses for the second current output.
                case 0x80000:
                    str = "editorA_sId_111021_162327"/*Ausgangsstrom 2*/;
                    break;
                case 0x100000:
                    str = "10139"/*Differenzdruck*/;
                    break;
                case 0x200000:
                    str = "editorA_sId_130522_134418"/*Flüssigkeitssäule*/;
                    break;
                case 0x400000:
                    str = "57"/*Durchfluss*/;
                    break;
                case 0x1000000:
                    str = "editorA_sId_130522_135259"/*Statischer Druck*/;
                    break;
                case 0x800000:
                    str = "2914"/*Dichte*/;
                    break;
            }
            // An unknown mask returns "", which the caller passes on to Dictionary.Text unchanged.
            return str;
        }

        //****************************************************************************************************************************
        [DtmFunction("")]
        //****************************************************************************************************************************
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public override SelectionList TrendSampleTimeList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            list.Size = "3";
            // Item values are the sample time in milliseconds and the label is its readable form,
            // e.g. 60000 ms is "1 min" and 3600000 ms is "1 h".
            list.Items.Add(new SelctionListItem("1000", "1 s"));
            list.Items.Add(new SelctionListItem("10000", "10 s"));
            list.Items.Add(new SelctionListItem("30000", "30 s"));
            list.Items.Add(new SelctionListItem("60000", "1 min"));
            list.Items.Add(new SelctionListItem("180000", "3 min"));
            list.Items.Add(new SelctionListItem("600000", "10 min"));
            list.Items.Add(new SelctionListItem("900000", "15 min"));
            list.Items.Add(new SelctionListItem("3600000", "1 h"));
            list.Items.Add(new SelctionListItem("21600000", "6 h"));
            list.Items.Add(new SelctionListItem("43200000", "12 h"));
            return list;
        }

        //****************************************************************************************************************************
        [DtmFunction("")]
        //****************************************************************************************************************************
        [UsedVariables("TrendBaseRecordSettings_RecordedValues")]
        [UsedFunctions("checkIfTriggerValueInRecordedValues,SetLabelValuePhys")]
        [DDExportableList]
        public override SelectionList TrendTriggeredValueList(DtmMethodArgument arg)
        {
            // 0xFFFFFFF has the low 28 bits set; it stands in for the stored mask while the full
            // enumeration is generated, so the device variable is not read in that mode.
            Int32 recordedValuesMask = 0xFFFFFFF;
            if (!arg.GenerateMaxEnumList)
            {
                recordedValuesMask = arg.Variables.GetVariable("TrendBaseRecordSettings_RecordedValues").ValueInt;
            }

            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes bus = id.BusType;

            SelectionList list = new SelectionList();
            // Each trigger value is the bit position of the same measured value in
            // TrendRecordedValuesList, e.g. 22 pairs with 4194304 = 1 << 22 and 0 with mask 1; the
            // check tests that position against the recorded-values mask so only recorded values
            // can trigger.
            if (checkIfTriggerValueInRecordedValues(22, recordedValuesMask))
            {
                list.Items.Add(new SelctionListItem("22", arg.Dictionary.Text("57"/*Durchfluss*/)));
            }
            // Position 0 is the bit-1 value, so its label comes from SetLabelValuePhys just as in
            // TrendRecordedValuesTextId.
            if (checkIfTriggerValueInRecordedValues(0, recordedValuesMask))
            {
                list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text(SetLabelValuePhys(arg))));
            }
            if (checkIfTriggerValueInRecordedValues(20, recordedValuesMask))
            {
                list.Items.Add(new SelctionListItem("20", arg.Dictionary.Text("10139"/*Differenzdruck*/)));
            }
            if (checkIfTriggerValueInRecordedValues(23, recordedValuesMask))
            {
                list.Items.Add(new SelctionListItem("23", arg.Dictionary.Text("2914"/*Dichte*/)));
            }
            if (checkIfTriggerValueInRecordedValues(24, recordedValuesMask))
            {
                list.Items.Add(new SelctionListItem("24", arg.Dictionary.Text("editorA_sId_130522_135259"/*Statischer Druck*/)));
            }
            if (checkIfTriggerValueInRecordedValues(2, recordedValuesMask))
            {
                list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("9"/*Sensortemperatur*/)));
            }
            if (checkIfTriggerValueInRecordedValues(4, recordedValuesMask))
            {
                list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("10"/*Elektroniktemperatur*/)));
            }
            if (checkIfTriggerValueInRecordedValues(5, recordedValuesMask))
            {
                list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("3502"/*Ausgangsstrom*/)));
            }

            // Positions 6, 7 and 8 pair with masks 64, 128 and 256, which the recorded-values list
            // offers only on pb and ff, so on other buses they are normally not set in the stored
            // mask.
            if (checkIfTriggerValueInRecordedValues(6, recordedValuesMask))
            {
                list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("editorA_sId_429"/*Mittelwert der Wärmeabfuhr Sensor*/)));
            }
            if (checkIfTriggerValueInRecordedValues(7, recordedValuesMask))
            {
                list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("editorA_sId_430"/*Minimalwert der Wärmeabfuhr Sensor*/)));
            }
            if (checkIfTriggerValueInRecordedValues(8, recordedValuesMask))
            {
                list.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("editorA_sId_431"/*Maximalwert der Wärmeabfuhr Sensor*/)));
            }

            if (checkIfTriggerValueInRecordedValues(3, recordedValuesMask))
            {
                list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("11"/*Distanz*/)));
            }
            if (checkIfTriggerValueInRecordedValues(21, recordedValuesMask))
            {
                list.Items.Add(new SelctionListItem("21", arg.Dictionary.Text("editorA_sId_130522_134418"/*Flüssigkeitssäule*/)));
            }
            if (checkIfTriggerValueInRecordedValues(10, recordedValuesMask))
            {
                list.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("editorB_sId_205"/*Druck-Durchfluss*/)));
            }
            if (checkIfTriggerValueInRecordedValues(19, recordedValuesMask))
            {
                list.Items.Add(new SelctionListItem("19", arg.Dictionary.Text("editorA_sId_111021_162327"/*Ausgangsstrom 2*/)));
            }
            return list;
        }

        //****************************************************************************************************************************
        [DtmFunction("")]
        //****************************************************************************************************************************
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableUnitList]
        public SelectionList UnitPressureBaseUnitList(DtmMethodArgument arg)
        {
            UnitList ul = new UnitList(UnitList.Table.HART);
            SelectionList list = new SelectionList();
            list.Size = "2";
            // The item value is the code returned by GetUnitCodeFromHart for this context, while
            // the display text is taken from the HART table; the list therefore shows HART unit
            // names but stores the context-specific codes.
            list.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(7, arg.Context).ToString(), ul.Unit(7)));
            list.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(6, arg.Context).ToString(), ul.Unit(6)));
            return list;
        }

        //****************************************************************************************************************************
        [DtmFunction("")]
        //****************************************************************************************************************************
        [UsedVariables("UserDefinedUnitFlow_BaseUnit")]
        [UsedFunctions("")]
        public SelectionList UnitFlowBaseUnitList(DtmMethodArgument arg)
        {
            // The list holds just one item, the unit already stored in the variable, so the
            // selection can show it but not change it.
            int unitVal = arg.Variables.GetVariable("UserDefinedUnitFlow_BaseUnit").ValueInt;
            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            SelectionList list = new SelectionList();
            // The unit text comes from the table selected in the device type data, unlike the
            // pressure list, which always uses the HART table.
            list.Items.Add(new SelctionListItem(unitVal.ToString(), ul.Unit(unitVal)));
            return list;
        }

        //****************************************************************************************************************************
        [DtmFunction("")]
        //****************************************************************************************************************************
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList ResetSelectionList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            // For the full enumeration the bare reset numbers 4 and 2 are listed; normal use
            // offers the same entries offset by 1000, the range ResetInformationXml maps to a
            // parameter reset.
            if (arg.GenerateMaxEnumList)
            {
                list.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("editorB_sId_238"/*Parameter-Reset*/)));
                list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("editorB_sId_239"/*Linearisierung zurücksetzen*/)));
            }
            else
            {
                // 1004 reaches ResetInformationXml as index ParameterReset, value 4 (1004 − 1000)
                // and upload 2; 1002 gives value 2.
                list.Items.Add(new SelctionListItem(1004, arg.Dictionary.Text("editorB_sId_238"/*Parameter-Reset*/)));
                list.Items.Add(new SelctionListItem(1002, arg.Dictionary.Text("editorB_sId_239"/*Linearisierung zurücksetzen*/)));
                // Entry 5010 is offered only to the ServiceEbene1 user and never in the full
                // enumeration; ResetInformationXml maps it to the Warmstart structure.
                if (arg.Context.DtmUser == DtmContext.DtmUsers.ServiceEbene1)
                {
                    list.Items.Add(new SelctionListItem(5010, arg.Dictionary.Text("editorA_sId_131001_090346"/*Abgleichsdaten zurücksetzen*/)));
                }
            }
            return list;
        }

        //****************************************************************************************************************************
        [DtmFunction("XML Info für Reset-Job")]
        //****************************************************************************************************************************
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string ResetInformationXml(string resetTypeStr, DtmContext context)
        {
            int index = 0;
            int value = 1;
            // int.Parse throws on text that is not a whole number, so the caller must pass one of
            // the numeric reset codes.
            int resetType = int.Parse(resetTypeStr);
            int upload = 0;

            // The branches test from the highest range down, so each resetType lands in the first
            // range it exceeds; e.g. 8005 takes this branch with value 4, while 8001 takes the
            // next one.
            if (resetType > 8001)
            {
                index = Vvo3IndexNo(Vvo3Struct.SignalProcessingReset, context.DeviceTypeId);
                // Above 8001 the offset becomes the written value, e.g. 8003 writes 2 to
                // SignalProcessingReset.
                value = resetType - 8001;
            }
            else if (resetType > 8000)
            {
                index = Vvo3IndexNo(Vvo3Struct.HART_ResetConfigurationChanged, context.DeviceTypeId);
                value = 1;
            }
            else if (resetType > 7000)
            {
                index = Vvo3IndexNo(Vvo3Struct.EventStorageReset, context.DeviceTypeId);
                value = 1;
            }
            else if (resetType > 4000)
            {
                // Every code from 4001 to 7000 lands here; a code not named in the switch, e.g.
                // 6001, leaves index at 0 and still produces an element with value 1.
                switch (resetType)
                {
                    case 5001:
                        index = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxElectronicTemperature, context.DeviceTypeId);
                        break;

                    case 4001:
                        index = Vvo3IndexNo(Vvo3Struct.ResetMinMaxPhysicalValue, context.DeviceTypeId);
                        break;

                    case 5006:
                        index = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxSensorTemperatureValue, context.DeviceTypeId);
                        break;

                    case 5007:
                        index = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxSensorStaticPressureValue, context.DeviceTypeId);
                        break;

                    case 5008:
                        index = Vvo3IndexNo(Vvo3Struct.Totalizer1Reset, context.DeviceTypeId);
                        break;

                    case 5009:
                        index = Vvo3IndexNo(Vvo3Struct.Totalizer2Reset, context.DeviceTypeId);
                        break;

                    case 5010:
                        index = Vvo3IndexNo(Vvo3Struct.Warmstart, context.DeviceTypeId);
                        break;

                }
                // All codes in this range write the fixed value 1, whichever structure was chosen.
                value = 1;
            }
            else if (resetType > 3000)
            {
                // Trend resets carry the offset as value and request upload 1, e.g. 3002 gives
                // value 2.
                index = Vvo3IndexNo(Vvo3Struct.TrendReset, context.DeviceTypeId);
                value = resetType - 3000;
                upload = 1;
            }
            else if (resetType > 2000)
            {
                index = Vvo3IndexNo(Vvo3Struct.ResetLinearizationCurve, context.DeviceTypeId);
                value = resetType - 2000;
                upload = 1;
            }
            else if (resetType > 1000)
            {
                // Parameter resets request upload 2, the only branch that does; e.g. 1004 gives
                // value 4.
                index = Vvo3IndexNo(Vvo3Struct.ParameterReset, context.DeviceTypeId);
                value = resetType - 1000;
                upload = 2;
            }
            else
            {
                // Codes up to 1000, zero and negative ones included, yield an empty string instead
                // of a reset element.
                return "";
            }

            // Example: "3002" produces <reset index="…" value="2" id="3002" upload="1"/>, with the
            // index taken from Vvo3IndexNo for the device type.
            return "<reset index=\"" + index + "\" value=\"" + value + "\" id=\"" + resetType + "\" upload=\"" + upload + "\"/>";
        }

        //****************************************************************************************************************************
        [DtmFunction("Überprüfung auf Grenzwerte für Behälterhöhe D")]
        //****************************************************************************************************************************
        [UsedVariables("LinarizationCurve_VesselHeight")]
        [UsedFunctions("")]
        public bool ValidationCheckLinarizationCurve_VesselHeight(DtmMethodArgument arg)
        {
            Parameter parLinVesHeight = arg.ParameterList.Items.GetItemByName("LinarizationCurve_VesselHeight");
            // The limits come from the parameter's RangeMin and RangeMax properties, with "0.0"
            // and "1.0" as the defaults passed to GetPropertyValue.
            double min = DoubleParse((string)parLinVesHeight.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "0.0"));
            double max = DoubleParse((string)parLinVesHeight.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "1.0"));
            // A lower limit of zero or below is raised to 0.00001, so a vessel height of 0 is
            // always rejected.
            if (min <= 0.0) min = 0.00001;
            double hVes = arg.Variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;
            bool ok = true;

            // The value read from the variable above is replaced by the parsed input; if parsing
            // throws, the input is rejected and the range test is skipped.
            try { hVes = DoubleParseWithException(arg.ValueToCheck); }
            catch { ok = false; }

            if (ok)
            {
                if ((hVes < min) || (hVes > max))
                {
                    ok = false;
                }
            }

            if (ok)
            {
                arg.Variables.GetVariable("LinarizationCurve_VesselHeight").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            }
            else
            {
                arg.Variables.GetVariable("LinarizationCurve_VesselHeight").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                // The message shows the limits with up to three decimals, so a raised minimum of
                // 0.00001 prints as "0", e.g. "0...30" for a maximum of 30.
                arg.OutParameter = arg.Dictionary.Text("editorB_sId_31"/*Eingabebereich*/, String.Format("{0:0.###}", min) + "..." + String.Format("{0:0.###}", max));
            }

            return ok;
        }

        //****************************************************************************************************************************
        [DtmFunction("Überprüfung auf Grenzwerte für Zero, Anpassung des Span-Wertes/Grenzwerte")]
        //****************************************************************************************************************************
        [UsedVariables("AdjustmentDataZeroSpan_ZeroPhysicalValue,AdjustmentZeroSpanLimitsMin_ZeroPhysicalValue," +
                       "AdjustmentZeroSpanLimitsMax_ZeroPhysicalValue,ConfigAdjustment_SpanLimitation," +
                       "AdjustmentZeroSpanLimitsMin_SpanPhysicalValue,AdjustmentZeroSpanLimitsMax_SpanPhysicalValue," +
                       "SensorSystemMeasuringRange_LowerValue,SensorSystemMeasuringRange_UpperValue,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions("")]
        public bool ValidationCheckAdjustmentDataZeroSpan_ZeroPhysicalValue(DtmMethodArgument arg)
        {
            double val = arg.Variables.GetVariable("AdjustmentDataZeroSpan_ZeroPhysicalValue").ValueDbl;
            double min = arg.Variables.GetVariable("AdjustmentZeroSpanLimitsMin_ZeroPhysicalValue").ValueDbl;
            double max = arg.Variables.GetVariable("AdjustmentZeroSpanLimitsMax_ZeroPhysicalValue").ValueDbl;
            bool ok = true;

            // With span limitation on, the entry is only range-checked and the result returned;
            // status, message and span limits are left untouched in this branch.
            if (arg.Variables.GetVariable("ConfigAdjustment_SpanLimitation").ValueInt != 0)
            {
                try { val = DoubleParseWithException(arg.ValueToCheck); }
                catch { ok = false; }

                if (ok)
                {
                    if ((val < min) || (val > max))
                    {
                        ok = false;
                    }
                }
            }
            else
            {
                try { val = DoubleParseWithException(arg.ValueToCheck); }
                catch { ok = false; }

                if (ok)
                {
                    if ((val < min) || (val > max))
                    {
                        ok = false;
                    }
                }

                // A valid zero point also moves the span limits, so these have to be recomputed
                // each time a new zero is accepted.
                if (ok)
                {
                    arg.Variables.GetVariable("AdjustmentDataZeroSpan_ZeroPhysicalValue").Status = InstanceVariables.InstanceDataStatusTypes.validModified;

                    double spanMin = arg.Variables.GetVariable("AdjustmentZeroSpanLimitsMin_SpanPhysicalValue").ValueDbl;
                    double spanMax = arg.Variables.GetVariable("AdjustmentZeroSpanLimitsMax_SpanPhysicalValue").ValueDbl;

                    double spanMeasRange0 = arg.Variables.GetVariable("SensorSystemMeasuringRange_LowerValue").ValueDbl;
                    double spanMeasRange1 = arg.Variables.GetVariable("SensorSystemMeasuringRange_UpperValue").ValueDbl;

                    UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);

                    // The sensor measuring range is taken to be in bar and is converted to the
                    // unit currently set for the physical value before the span limits are
                    // computed.
                    int sourceUnit = (int)Vvo3Units.bar;
                    int targetUnit = ul.GetHartUnit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);

                    // The lower bound is converted first and then subtracted from the converted
                    // upper bound to give the range width.
                    spanMeasRange0 = UnitConversionTable.ConvertUnit(spanMeasRange0, sourceUnit, targetUnit);
                    // Example: a range of 0 to 10 bar with bar as the device unit gives
                    // spanMeasRange = 10.
                    double spanMeasRange = UnitConversionTable.ConvertUnit(spanMeasRange1, sourceUnit, targetUnit) - spanMeasRange0;

                    // Differential devices allow twice the distance from the zero: with zero 1 and
                    // width 10 the span limits become -23 and 25, otherwise -11 and 13 (1 ± 1.2 ×
                    // 10).
                    if (IsDif(arg) || IsElDif(arg))
                    {
                        spanMin = val - (2.4 * spanMeasRange);
                        spanMax = val + (2.4 * spanMeasRange);
                    }
                    else
                    {
                        spanMin = val - (1.2 * spanMeasRange);
                        spanMax = val + (1.2 * spanMeasRange);
                    }

                    InstanceVariable inSpanMin = arg.Variables.GetVariable("AdjustmentZeroSpanLimitsMin_SpanPhysicalValue");
                    inSpanMin.ValueDbl = spanMin;
                    // SetOfflineChanged marks each limit as changed offline, so the new limits
                    // count as modified data like a user entry.
                    inSpanMin.SetOfflineChanged();

                    InstanceVariable inSpanMax = arg.Variables.GetVariable("AdjustmentZeroSpanLimitsMax_SpanPhysicalValue");
                    inSpanMax.ValueDbl = spanMax;
                    inSpanMax.SetOfflineChanged();
                }
                else
                {
                    arg.Variables.GetVariable("AdjustmentDataZeroSpan_ZeroPhysicalValue").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                    // Same message format as the vessel height check, built from the zero limits
                    // read at the start.
                    arg.OutParameter = arg.Dictionary.Text("editorB_sId_31", String.Format("{0:0.###}", min) + "..." + String.Format("{0:0.###}", max));
                }
            }

            return ok;
        }

        //****************************************************************************************************************************
        public override string[] DynVariablesListForPage(String pageId, DtmMethodArgument arg, Boolean simuActive, Boolean trendActive)
        {
            // The names collected are those of the variables that should be read cyclically while
            // the page is open; an unknown page id yields an empty list unless simulation adds
            // names.
            ArrayList dynVariables = new ArrayList();
            switch (pageId)
            {
                case "MainView":
                    dynVariables.Add("NamurState");
                    dynVariables.Add("ZalvarenState");
                    break;
                // Both trend page ids share the same five status variables, and DeviceMemory lists
                // them again.
                case "DeviceTrendStatusP3":
                case "DeviceTrend":
                    dynVariables.Add("TrendStatus_ActivationStatus");
                    dynVariables.Add("TrendStatus_MaxNumberRecordedDataSet");
                    dynVariables.Add("TrendStatus_NumberRecordedDataSet");
                    dynVariables.Add("TrendStatus_RecordFirstTime_s");
                    dynVariables.Add("TrendStatus_RecordLastTime_s");
                    break;
                case "DeviceMemory":
                    dynVariables.Add("TrendStatus_ActivationStatus");
                    dynVariables.Add("TrendStatus_MaxNumberRecordedDataSet");
                    dynVariables.Add("TrendStatus_NumberRecordedDataSet");
                    dynVariables.Add("TrendStatus_RecordFirstTime_s");
                    dynVariables.Add("TrendStatus_RecordLastTime_s");
                    break;
                case "ResetSelection":
                    break;
                case "ErrorOverviewP3":
                    dynVariables.Add("ParamModifStorageStatus_CurrentParameterModificationId");
                    dynVariables.Add("EventStorageStatus_CurrentEventId");
                    break;

            }
            // Simulation variables are appended whenever simulation is active, and always on the
            // SimulationP3 page, after the page-specific names.
            if (simuActive || pageId=="SimulationP3")
            {
                dynVariables.AddRange(DynVariablesListForSimulation(arg));
            }
           
            // ToArray with typeof(string) needs every element to be a string, which holds because
            // only names are added.
            return (string[])dynVariables.ToArray(typeof(string));
        }

        string[] DynVariablesListForSimulation(DtmMethodArgument arg)
        {
            ArrayList dynVariables = new ArrayList();
            // The two device family checks are independent; each that applies adds the names from
            // SimulationValuesList followed by its own fixed enable/value pairs.
            if (IsPuls(arg.Context.DeviceTypeId))
            {
                foreach (SimulationItem item in SimulationValuesList(arg))
                {
                    dynVariables.Add(item.Name);
                }
                dynVariables.Add("SimulationPercent_Enable");
                dynVariables.Add("SimulationPercent_Value");
                dynVariables.Add("SimulationPhysical_Enable");
                dynVariables.Add("SimulationPhysical_Value");
            }
            // This branch adds separate lin-percent, percent and physical enable/value pairs for
            // level and for interface.
            if (IsFlex(arg.Context.DeviceTypeId))
            {
                foreach (SimulationItem item in SimulationValuesList(arg))
                {
                    dynVariables.Add(item.Name);
                }
                dynVariables.Add("Level_SimulationLinPercent_Enable");
                dynVariables.Add("Level_SimulationLinPercent_Value");
                dynVariables.Add("Level_SimulationPercent_Enable");
                dynVariables.Add("Level_SimulationPercent_Value");
                dynVariables.Add("Level_SimulationPhysical_Enable");
                dynVariables.Add("Level_SimulationPhysical_Value");
                dynVariables.Add("Interface_SimulationLinPercent_Enable");
                dynVariables.Add("Interface_SimulationLinPercent_Value");
                dynVariables.Add("Interface_SimulationPercent_Enable");
                dynVariables.Add("Interface_SimulationPercent_Value");
                dynVariables.Add("Interface_SimulationPhysical_Enable");
                dynVariables.Add("Interface_SimulationPhysical_Value");
            }

            return (string[])dynVariables.ToArray(typeof(string));
        }

        //****************************************************************************************************************************
        [DtmFunction("Defaultwert abhängig von der DeviceTypeId setzen")]
        //****************************************************************************************************************************
        [UsedVariables("")]
        [UsedFunctions("")]
        public String DefaultApprovalSil(DtmMethodArgument arg)
        {
            // The default is returned as text; only the two device type ids tested below get "1",
            // every other type gets "0".
            String retVal = "0";
            //Bei HART-Geräten erhält man über IdentificationJob den Status von 'ApprovalSil'
            //d.h. der Defaultwert ist egal
            //Anders sieht es leider bei MM und DD-Geräten aus. Hier soll der wert immer 'siehe Text'
            //sein (sonst muss ein Subdevice angelegt werden). Leider hilft das allein nichts, da
            //bei der Initialisierung der DD unbedingt ein Identificationjob gestartet wird, der diese 
            //Werte aber überschreibt, deshalb wird in diesem Fall eine nachträgliche Änderung im 
            // Post.xml.cs vorgenommen
            if (arg.Context.DeviceTypeId == "51181" || arg.Context.DeviceTypeId == "81181")
            {
                retVal = "1";
            }
            return retVal;
        }

        //****************************************************************************************************************************
        [DtmFunction("Zur Kontrolle der SIL-Zulässigkeit bei  ParameterDownload müssen die OnlineParameter für 'FirmwareVersion,FirmwareVersionBoot' benutzt werden.")]
        //****************************************************************************************************************************
        [UsedVariables("SubDeviceType")]
        [UsedFunctions("IsHartDevice")]
        public override bool CheckSilVersion(DtmMethodArgument arg)
        {
            // The sub-device id comes from the SubDeviceType variable, not from the context's
            // device type, so the check follows the parameters rather than the opened DTM type.
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

            bool isSilVersion = false;
            // All three must hold: SIL approval in the type data, a HART sub-device and the exact
            // SubDeviceType "51181".
            if (arg.Context.TypeData.ApprovalSil && id.IsHartDevice() && arg.Variables.GetVariable("SubDeviceType").ValueStr == "51181")
            {
                isSilVersion = true;
            }

            return isSilVersion;
        }

        //****************************************************************************************************************************
        [DtmFunction("Prüft ob Bedingung für Download erfüllt ist: SIL DTM == SIL Device")]
        //****************************************************************************************************************************
        [UsedVariables("ApprovalSil")]
        [UsedFunctions("CheckSilVersion")]
        public override bool CheckSilDownload(DtmMethodArgument arg)
        {
            bool ok = true;
            // Download is refused only for a SIL version whose online SilDevice value differs from
            // the ApprovalSil variable; non-SIL versions always pass.
            if (CheckSilVersion(arg) && arg.Context.OnlineInfo.SilDevice != arg.Variables.GetVariable("ApprovalSil").ValueInt)
            {
                ok = false;
            }

            return ok;
        }

        //****************************************************************************************************************************
        [DtmFunction("Verzweigung nach der Auswahl der Linearisierung")]
        //****************************************************************************************************************************
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool BranchActionLinAssistentModeSelection(DtmMethodArgument arg)
        {
            bool goBranch = false;

            switch (arg.ValueToCheck)
            {
                case "LinAssistentMeasuredVariable":
                    // The measured-variable step branches only for devices that IsBar accepts; for
                    // any other device type it returns false.
                    if (IsBar(arg.Context.DeviceTypeId))
                    {
                        P3BarFunctions funcs = new P3BarFunctions();
                        int appType = arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
                        // A tank application branches only when the unit is not a distance unit,
                        // while a pressure application always branches.
                        if ((appType == (int)ZalvarenDefines.PaRuStApp.tank && !funcs.IsDistanceUnit(arg)) || appType == (int)ZalvarenDefines.PaRuStApp.pressure)
                        {
                            goBranch = true;
                        }
                    }
                    break;

                case "LinAssistentScaling":
                    // The scaling step always branches; any other step name returns false.
                    goBranch = true;
                    break;
            }

            return goBranch;
        }

        //****************************************************************************************************************************
        [DtmFunction("LinTabManager starten u. mit aktuellen Werten belegen")]
        //****************************************************************************************************************************
        [UsedVariables("LinarizationCurve_SensorZeroToVesselTopDistance,LinarizationCurve_VesselHeight")]
        [UsedFunctions("GetParNameMinPhysicalValue,GetParNameMaxPhysicalValue,GetParNameMinPercentValue,GetParNameMaxPercentValue," +
                       "GetParNameScalingUnit,GetParNameScalingFormat,GetParNameMinScale,GetParNameMaxScale,CalculateToScaledTank")]
        public override void InitLinTabManager(DtmMethodArgument arg, object ltmObject)
        {
            LinTabManagerBar ltm = (LinTabManagerBar)ltmObject;

            //Adjust
            double phys0 = 0;
            double phys100 = 100;
            MetScanPrMethods ms = new MetScanPrMethods();
            // phys0 and phys100 start at 0 and 100 and are overwritten by reference with the
            // physical adjustment values rescaled so that they correspond to 0 % and 100 %.
            ms.NormalizePhysAdjTo100Percent(
                arg.Variables.GetVariable(GetParNameMinPhysicalValue()).ValueDbl,
                arg.Variables.GetVariable(GetParNameMaxPhysicalValue()).ValueDbl,
                arg.Variables.GetVariable(GetParNameMinPercentValue()).ValueDbl,
                arg.Variables.GetVariable(GetParNameMaxPercentValue()).ValueDbl,
                ref phys0, ref phys100);

            // The manager works in float, so the double results are narrowed here and in the
            // assignments below.
            ltm.AdjHeight0 = (float)phys0;
            ltm.AdjHeight100 = (float)phys100;

            //Scaling
            ltm.ScalingUnit = arg.Variables.GetVariable(GetParNameScalingUnit(arg)).ValueInt;
            ltm.ScalingFormat = arg.Variables.GetVariable(GetParNameScalingFormat(arg)).ValueInt;
            ltm.Scale0 = (float)arg.Variables.GetVariable(GetParNameMinScale(arg)).ValueDbl;
            ltm.Scale100 = (float)arg.Variables.GetVariable(GetParNameMaxScale(arg)).ValueDbl;

            ltm.SocketH = (float)arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
            ltm.VesselH = (float)arg.Variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;

            // A NaN scale value would carry into the table calculation, so each end of the scale
            // falls back to 0.
            if (Single.IsNaN(ltm.Scale0)) ltm.Scale0 = 0;
            if (Single.IsNaN(ltm.Scale100)) ltm.Scale100 = 0;

            // Übergabe Linearisierungtabelle wenn über Assistent aufgerufen
            InstanceVariableArray linTabX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
            InstanceVariableArray linTabY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");
            // The Y array is read with the same index, so it must have at least as many entries as
            // LinTabX.
            for (int i = 0; i < linTabX.Variables.Count; i++)
            {
                float x = (float)linTabX.Variables[i].ValueDbl;
                float y = (float)linTabY.Variables[i].ValueDbl;

                ltm.InitPercentTablePoint(x, y, i);
                // The first point whose X reaches 100 is still passed on and then ends the copy,
                // so later entries are ignored.
                if (x >= 100)
                {
                    break;
                }
            }

            // The tank calculation runs last, after adjustment, scaling, vessel data and table
            // points are all in place.
            ltm.CalculateToScaledTank();
        }
    }
}
