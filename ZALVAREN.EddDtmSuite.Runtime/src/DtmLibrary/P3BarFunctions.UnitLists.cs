/*
 * Builds the selection lists, unit pickers and label text that the DTM functions of this device
 * return for channel choice, event records, sensor trim, linearization and unit selection. Most
 * methods create a SelectionList, add items whose values are codes and whose texts come from
 * arg.Dictionary or a UnitList, and return it, some after FilterVisibleItems or an SI-limit check.
 * Unit codes start as fixed HART codes and go through UnitList.GetUnitCodeFromHart into the table
 * chosen by arg.Context.TypeData.UnitTableSelection before they are labelled. The device-variable
 * event lists use the same codes that DeviceVariableCodeUnit maps to a unit variable, and
 * PvScaleUnit does the same for the channel of a PA function block. Nothing is kept between calls;
 * each result is rebuilt from arg.
 */
using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3BarFunctions : P3Functions
    {
        /// <summary>
        /// Channel list for Foundation Fieldbus: fixed channel values paired with visibility
        /// predicates from the base class, so the offered channels follow the device's current
        /// configuration.
        /// </summary>
        [DtmFunction("Liste für Channel")]
        [UsedVariables("")]
        [UsedFunctions("ListItemPhysicalValueProcessPressureVisible,ListItemPhysicalValueHeightVisible,ListItemPhysicalValuePressureVisible,ListItemPhysicalValueDiffPressureVisible,ListItemPhysicalValueInterfaceVisible,ListItemPhysicalValueDensityVisible,ListItemPhysicalValueDensityCompHeightVisible,ChannelDiffPressureVisible,StaticPressureVisible,IsFlowApplication,IsDensityVisible")]
        [DDExportableList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.FF)]
        public SelectionList ChannelFFList(DtmMethodArgument arg)
        {
            var function = new SelectionList() { Size = "2" };
            // The last item gets this flag as its third constructor argument, so its presence
            // depends on whether the call comes from the assistant.
            bool showSimulatedItems = !arg.AssistantMode;
            // Values "2", "27" and "1" each appear seven times, once per physical-value predicate,
            // with a text chosen for that variant. Which text ends up under a shared value depends
            // on which predicates hold for arg. Some texts repeat, for example the
            // process-pressure and pressure rows use the same key.
            function.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("mira_sId_131030_134730")), new BoolFunction(base.ListItemPhysicalValueProcessPressureVisible), arg);
            function.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("mira_sId_131030_140649")), new BoolFunction(base.ListItemPhysicalValueHeightVisible), arg);
            function.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("mira_sId_131030_134730")), new BoolFunction(base.ListItemPhysicalValuePressureVisible), arg);
            function.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("mira_sId_131030_141205")), new BoolFunction(base.ListItemPhysicalValueDiffPressureVisible), arg);
            function.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("mira_sId_131030_141706")), new BoolFunction(base.ListItemPhysicalValueInterfaceVisible), arg);
            function.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("mira_sId_131030_142123")), new BoolFunction(base.ListItemPhysicalValueDensityVisible), arg);
            function.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("mira_sId_131030_140649")), new BoolFunction(base.ListItemPhysicalValueDensityCompHeightVisible), arg);
            // Second group of seven rows for value "27", using the same predicates in the same
            // order as the "2" group but with its own text keys.
            function.Items.Add(new SelctionListItem("27", arg.Dictionary.Text("mira_sId_131030_140254")), new BoolFunction(base.ListItemPhysicalValueProcessPressureVisible), arg);
            function.Items.Add(new SelctionListItem("27", arg.Dictionary.Text("mira_sId_131030_140916")), new BoolFunction(base.ListItemPhysicalValueHeightVisible), arg);
            function.Items.Add(new SelctionListItem("27", arg.Dictionary.Text("mira_sId_131030_140254")), new BoolFunction(base.ListItemPhysicalValuePressureVisible), arg);
            function.Items.Add(new SelctionListItem("27", arg.Dictionary.Text("mira_sId_131030_141341")), new BoolFunction(base.ListItemPhysicalValueDiffPressureVisible), arg);
            function.Items.Add(new SelctionListItem("27", arg.Dictionary.Text("mira_sId_140123_081823")), new BoolFunction(base.ListItemPhysicalValueInterfaceVisible), arg);
            function.Items.Add(new SelctionListItem("27", arg.Dictionary.Text("mira_sId_140123_081702")), new BoolFunction(base.ListItemPhysicalValueDensityVisible), arg);
            function.Items.Add(new SelctionListItem("27", arg.Dictionary.Text("mira_sId_131030_140916")), new BoolFunction(base.ListItemPhysicalValueDensityCompHeightVisible), arg);
            // Third group of seven rows for value "1", again in the same predicate order as the
            // two groups above.
            function.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("mira_sId_131030_140349")), new BoolFunction(base.ListItemPhysicalValueProcessPressureVisible), arg);
            function.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("mira_sId_131030_141023")), new BoolFunction(base.ListItemPhysicalValueHeightVisible), arg);
            function.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("mira_sId_131030_140349")), new BoolFunction(base.ListItemPhysicalValuePressureVisible), arg);
            function.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("mira_sId_131030_141517")), new BoolFunction(base.ListItemPhysicalValueDiffPressureVisible), arg);
            function.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("mira_sId_131030_142039")), new BoolFunction(base.ListItemPhysicalValueInterfaceVisible), arg);
            function.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("mira_sId_140123_081626")), new BoolFunction(base.ListItemPhysicalValueDensityVisible), arg);
            function.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("mira_sId_131030_141023")), new BoolFunction(base.ListItemPhysicalValueDensityCompHeightVisible), arg);
            // Single channels, each gated by one predicate. IsFlowApplication gates three values
            // (24, 25 and 26), so those three appear or disappear together.
            function.Items.Add(new SelctionListItem("21", arg.Dictionary.Text("10139")), new BoolFunction(base.ChannelDiffPressureVisible), arg);
            function.Items.Add(new SelctionListItem("24", arg.Dictionary.Text("57")), new BoolFunction(base.IsFlowApplication), arg);
            function.Items.Add(new SelctionListItem("28", arg.Dictionary.Text("2914")), new BoolFunction(base.IsDensityVisible), arg);
            function.Items.Add(new SelctionListItem("23", arg.Dictionary.Text("mira_sId_130522_135259")), new BoolFunction(base.StaticPressureVisible), arg);
            function.Items.Add(new SelctionListItem("25", arg.Dictionary.Text("mira_sId_130522_080040")), new BoolFunction(base.IsFlowApplication), arg);
            function.Items.Add(new SelctionListItem("26", arg.Dictionary.Text("mira_sId_130522_080122")), new BoolFunction(base.IsFlowApplication), arg);
            // No predicate and no flag are passed, so nothing here ties this item to device state.
            function.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("mira_sId_130522_134418")));
            function.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("kai_sId_205"), showSimulatedItems));
            // The predicates take effect only through this filter call, which also receives
            // arg.GenerateMaxEnumList. Returning `function` without it would keep every row.
            return function.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Unit list for the FF secondary value; it reuses PhysicalUnitList unchanged, so both
        /// lists stay identical.
        /// </summary>
        [DtmFunction("Liste der Einheiten für Secondary Value 1")]
        [UsedVariables("")]
        [UsedFunctions("PhysicalUnitList")]
        [DDExportableUnitList()]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.FF)]
        public SelectionList FF_TB1_SecondaryValue1UnitList(DtmMethodArgument arg)
        {
            return PhysicalUnitList(arg);
        }

        /// <summary>
        /// Three fixed trim choices with values 0, 1 and 2. There is no predicate and no filter, so
        /// the list does not vary with device state.
        /// </summary>
        [DtmFunction("Liste zur Kalibrierung des Sensors (LRV,URV, Reset Calibration")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList SensorTrimList(DtmMethodArgument arg)
        {
            SelectionList function = new SelectionList() { Size = "2" };
            function.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("mira_sId_130830_112107")));
            function.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("mira_sId_130830_112121")));
            function.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("mira_sId_130830_112335")));
            return function;
        }

        /// <summary>
        /// Length units for the linearization assistant. Uses the same five HART codes as
        /// HeightUnitList, but also keeps the currently stored unit selectable even when it is not
        /// among them.
        /// </summary>
        [DtmFunction("Liste von Längeneinheiten für den Berechnungsassistenten der Linearisierung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList LinearizationAdjustUnitList(DtmMethodArgument arg)
        {
            SelectionList function = new SelectionList();
            function.Size = "2";
            // Unit texts are looked up in the table chosen by UnitTableSelection. The codes below
            // are converted into that same table first, so lookup and codes agree.
            UnitList ConvertedUnits = new UnitList(arg.Context.TypeData.UnitTableSelection);
            // The stored unit is read before the list is built so the loop can tell whether it is
            // already present.
            int actualCode = arg.Variables.GetVariable("LinearizationAdjustUnit").ValueInt;
            // These are HART unit codes; the loop rewrites each one in place into the selected
            // table's code.
            int[] codes = new int[] { 44, 45, 47, 48, 49 };
            for (int i = 0; i < codes.Length; i++)
            {
                codes[i] = UnitList.GetUnitCodeFromHart(codes[i], arg.Context.TypeData.UnitTableSelection);
            }
            // CheckSiLimited may return a different array, so the loop that follows uses the
            // returned array's length, not five.
            codes = CheckSiLimited(codes, arg);
            // Set when the stored unit matches one of the offered codes, so it is not added twice.
            bool found = false;
            for (int i = 0; i < codes.Length; i++)
            {
                function.Items.Add(new SelctionListItem(codes[i].ToString(), ConvertedUnits.Unit(codes[i])));
                if (codes[i] == actualCode)
                {
                    found = true;
                }
            }

            // If the stored unit is not offered (for example, it was removed by CheckSiLimited or
            // came from another table), it is appended as one extra row. A current value then
            // still has a matching text instead of showing as unknown.
            if (!found)
            {
                // Uses the int overload of the item constructor, unlike the string values in the
                // loop above.
                function.Items.Add(new SelctionListItem(actualCode, ConvertedUnits.Unit(actualCode)));
            }

            return function;
        }

        /// <summary>
        /// Bit-enum list for the recorded-values event memory: each value is a single bit, 1
        /// &lt;&lt; n, where n is the matching value in TrendTriggeredValueEventList, and both use
        /// the same text key.
        /// </summary>
        [DtmFunction("Für die Ausgabe des Ereignisspeichers wird ein Ersatztext für die dynamischen Labels verwendet")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList TrendRecordedValuesEventList(DtmMethodArgument arg)
        {
            // BitEnum marks values as bit masks rather than plain codes. Example: 4194304 = 1 <<
            // 22 pairs with value "22" in the triggered list, and both use text key "57".
            SelectionList function = new SelectionList() { BitEnum = true, Size = "2" };
            // Other pairs checked against the triggered list: 1 = 1 << 0, 1048576 = 1 << 20,
            // 16777216 = 1 << 24, 4 = 1 << 2, 16 = 1 << 4, 32 = 1 << 5, 8 = 1 << 3, 2097152 = 1 <<
            // 21 and 1024 = 1 << 10.
            function.Items.Add(new SelctionListItem("4194304", arg.Dictionary.Text("57")));
            function.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("mira_sId_140312_155400")));
            function.Items.Add(new SelctionListItem("1048576", arg.Dictionary.Text("10139")));
            function.Items.Add(new SelctionListItem("16777216", arg.Dictionary.Text("mira_sId_130522_135259")));
            function.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("9")));
            function.Items.Add(new SelctionListItem("16", arg.Dictionary.Text("10")));
            function.Items.Add(new SelctionListItem("32", arg.Dictionary.Text("3502")));
            function.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("11")));
            function.Items.Add(new SelctionListItem("2097152", arg.Dictionary.Text("mira_sId_130522_134418")));
            function.Items.Add(new SelctionListItem("1024", arg.Dictionary.Text("kai_sId_205")));
            // 524288 = 1 << 19 pairs with value 19 in TrendTriggeredValueEventList, and both use
            // the same text key.
            function.Items.Add(new SelctionListItem("524288", arg.Dictionary.Text("mira_sId_111021_162327")));
            // Unlike the triggered list, this one passes through FilterVisibleItems with
            // arg.GenerateMaxEnumList.
            return function.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Plain-code counterpart of TrendRecordedValuesEventList: value n here matches bit 1
        /// &lt;&lt; n there. The list is returned unfiltered.
        /// </summary>
        [DtmFunction("Für die Ausgabe des Ereignisspeichers wird ein Ersatztext für die dynamischen Labels verwendet")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList TrendTriggeredValueEventList(DtmMethodArgument arg)
        {
            SelectionList function = new SelectionList();
            function.Items.Add(new SelctionListItem("22", arg.Dictionary.Text("57")));
            function.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("mira_sId_140312_155400")));
            function.Items.Add(new SelctionListItem("20", arg.Dictionary.Text("10139")));
            // Value 23 with key "2914" has no bit counterpart (1 << 23) in the recorded list, so
            // it appears only here.
            function.Items.Add(new SelctionListItem("23", arg.Dictionary.Text("2914")));
            function.Items.Add(new SelctionListItem("24", arg.Dictionary.Text("mira_sId_130522_135259")));
            function.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("9")));
            function.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("10")));
            function.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("3502")));
            function.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("11")));
            function.Items.Add(new SelctionListItem("21", arg.Dictionary.Text("mira_sId_130522_134418")));
            function.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("kai_sId_205")));
            function.Items.Add(new SelctionListItem("19", arg.Dictionary.Text("mira_sId_111021_162327")));
            return function;
        }

        /// <summary>
        /// Event list of device-variable codes for PV. The codes are the ones
        /// DeviceVariableCodeUnit maps to a unit, so a code chosen here has a unit there.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList DeviceVariableCodeEventListPV(DtmMethodArgument arg)
        {
            // Same content and order as the SV list. Changing one without the other makes PV and
            // SV offer different choices.
            SelectionList function = new SelectionList();
            function.Items.Add(new SelctionListItem("19", arg.Dictionary.Text("57")));
            function.Items.Add(new SelctionListItem("22", arg.Dictionary.Text("mira_sId_140312_155400")));
            function.Items.Add(new SelctionListItem("15", arg.Dictionary.Text("10139")));
            function.Items.Add(new SelctionListItem("18", arg.Dictionary.Text("2914")));
            function.Items.Add(new SelctionListItem("17", arg.Dictionary.Text("mira_sId_130522_135259")));
            function.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("9")));
            function.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("10")));
            function.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("11")));
            function.Items.Add(new SelctionListItem("16", arg.Dictionary.Text("mira_sId_130522_134418")));
            function.Items.Add(new SelctionListItem("14", arg.Dictionary.Text("kai_sId_205")));
            return function;
        }

        /// <summary>
        /// Identical to the PV list; it is kept as its own method so it can be exported or
        /// overridden separately.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList DeviceVariableCodeEventListSV(DtmMethodArgument arg)
        {
            SelectionList function = new SelectionList();
            function.Items.Add(new SelctionListItem("19", arg.Dictionary.Text("57")));
            function.Items.Add(new SelctionListItem("22", arg.Dictionary.Text("mira_sId_140312_155400")));
            function.Items.Add(new SelctionListItem("15", arg.Dictionary.Text("10139")));
            function.Items.Add(new SelctionListItem("18", arg.Dictionary.Text("2914")));
            function.Items.Add(new SelctionListItem("17", arg.Dictionary.Text("mira_sId_130522_135259")));
            function.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("9")));
            function.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("10")));
            function.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("11")));
            function.Items.Add(new SelctionListItem("16", arg.Dictionary.Text("mira_sId_130522_134418")));
            function.Items.Add(new SelctionListItem("14", arg.Dictionary.Text("kai_sId_205")));
            return function;
        }

        /// <summary>
        /// TV list: the PV/SV codes plus 20 and 21, which DeviceVariableCodeUnit maps to the two
        /// totalizer units.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList DeviceVariableCodeEventListTV(DtmMethodArgument arg)
        {
            SelectionList function = new SelectionList();
            function.Items.Add(new SelctionListItem("19", arg.Dictionary.Text("57")));
            function.Items.Add(new SelctionListItem("22", arg.Dictionary.Text("mira_sId_140312_155400")));
            function.Items.Add(new SelctionListItem("15", arg.Dictionary.Text("10139")));
            function.Items.Add(new SelctionListItem("18", arg.Dictionary.Text("2914")));
            function.Items.Add(new SelctionListItem("17", arg.Dictionary.Text("mira_sId_130522_135259")));
            function.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("9")));
            function.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("10")));
            function.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("11")));
            // Inserted before code 16 here, so the order differs from the PV list at that point.
            function.Items.Add(new SelctionListItem("20", arg.Dictionary.Text("mira_sId_130522_080040")));
            function.Items.Add(new SelctionListItem("21", arg.Dictionary.Text("mira_sId_130522_080122")));
            function.Items.Add(new SelctionListItem("16", arg.Dictionary.Text("mira_sId_130522_134418")));
            function.Items.Add(new SelctionListItem("14", arg.Dictionary.Text("kai_sId_205")));
            return function;
        }

        /// <summary>
        /// QV reuses the TV list, so any change to the TV list also changes QV.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("DeviceVariableCodeEventListTV")]
        [DDExportableList]
        public SelectionList DeviceVariableCodeEventListQV(DtmMethodArgument arg)
        {
            return DeviceVariableCodeEventListTV(arg);
        }

        /// <summary>
        /// Builds the note text for the linearization assistant, with the current physical-value
        /// unit text passed into the dictionary entry as a parameter.
        /// </summary>
        [DtmFunction("Note für die Auswahl der Abgleicheinheit des Gerätes im Lin-Assistent")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LinAssistentMeasuredVariableLabel(DtmMethodArgument arg)
        {
            string returnValue = "";
            // The unit text is resolved before branching because every branch passes it to the
            // dictionary.
            string unit = GetUnitList(arg).Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
            // Application value 5 selects mode-dependent texts; any other application gets the
            // single text in the else branch.
            if (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt == 5)
            {
                // Only modes 0 and 1 are handled; for any other mode, returnValue keeps its
                // initial empty string.
                switch (arg.Variables.GetVariable("LinAssistentMode").ValueInt)
                {
                    case 0:
                        returnValue = arg.Dictionary.Text("Mira_sId_150113_160546", unit);
                        break;
                    case 1:
                        returnValue = arg.Dictionary.Text("Mira_sId_150113_160415", unit);
                        break;
                }
            }
            else
            {
                returnValue = arg.Dictionary.Text("Mira_sId_150113_080544", unit);
            }

            return returnValue;
        }

        /// <summary>
        /// FB1 wrapper; the block number is passed as text because PvScaleUnit builds a variable
        /// name from it.
        /// </summary>
        [DtmFunction("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables("")]
        [UsedFunctions("PvScaleUnit")]
        public override int PA_FB1_PvScaleUnit(DtmMethodArgument arg)
        {
            return PvScaleUnit(arg, "1");
        }

        /// <summary>
        /// FB2 wrapper; passes "2" so the shared helper reads the PA_FB2 channel variable.
        /// </summary>
        [DtmFunction("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables("")]
        [UsedFunctions("PvScaleUnit")]
        public override int PA_FB2_PvScaleUnit(DtmMethodArgument arg)
        {
            return PvScaleUnit(arg, "2");
        }

        /// <summary>
        /// FB3 wrapper; passes "3" so the shared helper reads the PA_FB3 channel variable.
        /// </summary>
        [DtmFunction("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables("")]
        [UsedFunctions("PvScaleUnit")]
        public override int PA_FB3_PvScaleUnit(DtmMethodArgument arg)
        {
            return PvScaleUnit(arg, "3");
        }

        /// <summary>
        /// Maps a PA function block's channel to the unit-code variable for that channel. Example:
        /// blockNo "2" reads PA_FB2_Channel_Channel; if it holds "317", the result is
        /// DeviceUnits_FlowUnit.
        /// </summary>
        [DtmFunction("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables("PA_FB1_Channel_Channel,PA_FB2_Channel_Channel,PA_FB3_Channel_Channel,PA_TB1_PrimaryValueUnit_UnitCode,DeviceUnits_PhysicalValueUnit,DeviceUnits_TemperatureUnit,ConfigTotalizer1_Unit,ConfigTotalizer2_Unit,DeviceUnits_FlowUnit,DeviceUnits_PressureUnit,PA_TB1_AdjustedValueUnit_UnitCode")]
        [UsedFunctions("")]
        private int PvScaleUnit(DtmMethodArgument arg, string blockNo)
        {
            int returnValue = 1999;
            // The channel is stored as a string and parsed here; Int32.Parse throws a
            // FormatException for non-numeric text and an ArgumentNullException for null, so a
            // channel variable without a numeric value fails the call.
            switch (Int32.Parse(arg.Variables.GetVariable("PA_FB" + blockNo + "_Channel_Channel").ValueStr))
            {
                case 274:
                    returnValue = arg.Variables.GetVariable("PA_TB1_PrimaryValueUnit_UnitCode").ValueInt;
                    break;
                case 285:
                    returnValue = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
                    break;
                // Two channel values share the temperature unit.
                case 283:
                case 316:
                    returnValue = arg.Variables.GetVariable("DeviceUnits_TemperatureUnit").ValueInt;
                    break;
                case 319:
                    returnValue = arg.Variables.GetVariable("ConfigTotalizer1_Unit").ValueInt;
                    break;
                case 321:
                    returnValue = arg.Variables.GetVariable("ConfigTotalizer2_Unit").ValueInt;
                    break;
                case 317:
                    returnValue = arg.Variables.GetVariable("DeviceUnits_FlowUnit").ValueInt;
                    break;
                case 315:
                    returnValue = arg.Variables.GetVariable("DeviceUnits_PressureUnit").ValueInt;
                    break;
                case 323:
                    returnValue = arg.Variables.GetVariable("PA_TB1_AdjustedValueUnit_UnitCode").ValueInt;
                    break;
                case 325:
                    returnValue = arg.Variables.GetVariable("DeviceUnits_DensityUnit").ValueInt;
                    break;
                // Channel 271 returns the same pressure unit as 315.
                case 271:
                    returnValue = arg.Variables.GetVariable("DeviceUnits_PressureUnit").ValueInt;
                    break;
                // Unlisted channels fall back to the physical-value unit, the same result as
                // channel 285.
                default:
                    returnValue = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Reads the code stored for PV and resolves its unit through DeviceVariableCodeUnit; the
        /// SV version differs only in the variable read.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("HartDynamicVariableChannel_DeviceVariableCodeForPV")]
        [UsedFunctions("DeviceVariableCodeUnit")]
        public override int DeviceVariableCodeForPVUnit(DtmMethodArgument arg)
        {
            return DeviceVariableCodeUnit(arg, arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForPV").ValueStr);
        }

        [DtmFunction("")]
        [UsedVariables("HartDynamicVariableChannel_DeviceVariableCodeForSV")]
        [UsedFunctions("DeviceVariableCodeUnit")]
        public override int DeviceVariableCodeForSVUnit(DtmMethodArgument arg)
        {
            return DeviceVariableCodeUnit(arg, arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForSV").ValueStr);
        }

        /// <summary>
        /// Maps a device-variable code (as text) to the variable holding its unit. The codes match
        /// those in the DeviceVariableCodeEventList methods, so every code those lists offer
        /// resolves here.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("DeviceUnits_PhysicalValueUnit,DeviceUnits_PressureUnit,Scaling_ScalingUnit,DeviceUnits_TemperatureUnit,DeviceUnits_DensityUnit,DeviceUnits_FlowUnit,ConfigTotalizer1_Unit,ConfigTotalizer2_Unit")]
        [UsedFunctions("")]
        public override int DeviceVariableCodeUnit(DtmMethodArgument arg, String id)
        {
            // Returned when id is null or matches no case; codes "1" and "2" return the same value
            // explicitly.
            int returnValue = 57;
            // A null id skips the switch and yields 57 without reading any variable.
            if (id != null)
            {
                switch (id)
                {
                    case "4":
                    case "10":
                    case "22":
                        returnValue = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
                        break;
                    case "17":
                    case "15":
                        returnValue = arg.Variables.GetVariable("DeviceUnits_PressureUnit").ValueInt;
                        break;
                    // These two codes have no unit variable behind them and get the same fixed
                    // code as the fallback.
                    case "1":
                    case "2":
                        returnValue = 57;
                        break;
                    case "3":
                        returnValue = arg.Variables.GetVariable("Scaling_ScalingUnit").ValueInt;
                        break;
                    case "14":
                    case "16":
                        returnValue = arg.Variables.GetVariable("DeviceUnits_TemperatureUnit").ValueInt;
                        break;
                    case "18":
                        returnValue = arg.Variables.GetVariable("DeviceUnits_DensityUnit").ValueInt;
                        break;
                    case "19":
                        returnValue = arg.Variables.GetVariable("DeviceUnits_FlowUnit").ValueInt;
                        break;
                    case "20":
                        returnValue = arg.Variables.GetVariable("ConfigTotalizer1_Unit").ValueInt;
                        break;
                    case "21":
                        returnValue = arg.Variables.GetVariable("ConfigTotalizer2_Unit").ValueInt;
                        break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Flow units: mass and volume rows gated by IsFlowMassFlow and IsFlowVolumeFlow, then
        /// converted, filtered and SI-limited in that order.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsFlowMassFlow,IsFlowVolumeFlow,UnitList.GetUnitCodeFromHartList,CheckListSiLimited")]
        [DDExportableUnitList()]
        public virtual SelectionList FlowUnitList(DtmMethodArgument arg)
        {
            // Labels come from the HART table because the values below are HART codes at this
            // point; they are converted to the device's table only after all rows are added.
            UnitList ConvertedUnits = new UnitList(UnitList.Table.HART);
            SelectionList function = new SelectionList();
            function.Size = "2";
            // Mass-flow rows; all of them share the IsFlowMassFlow predicate, so they appear or
            // disappear as a group.
            function.Items.Add(new SelctionListItem("70", ConvertedUnits.Unit(70)), new BoolFunction(base.IsFlowMassFlow), arg);
            function.Items.Add(new SelctionListItem("71", ConvertedUnits.Unit(71)), new BoolFunction(base.IsFlowMassFlow), arg);
            function.Items.Add(new SelctionListItem("72", ConvertedUnits.Unit(72)), new BoolFunction(base.IsFlowMassFlow), arg);
            function.Items.Add(new SelctionListItem("73", ConvertedUnits.Unit(73)), new BoolFunction(base.IsFlowMassFlow), arg);
            function.Items.Add(new SelctionListItem("74", ConvertedUnits.Unit(74)), new BoolFunction(base.IsFlowMassFlow), arg);
            function.Items.Add(new SelctionListItem("75", ConvertedUnits.Unit(75)), new BoolFunction(base.IsFlowMassFlow), arg);
            function.Items.Add(new SelctionListItem("76", ConvertedUnits.Unit(76)), new BoolFunction(base.IsFlowMassFlow), arg);
            function.Items.Add(new SelctionListItem("80", ConvertedUnits.Unit(80)), new BoolFunction(base.IsFlowMassFlow), arg);
            function.Items.Add(new SelctionListItem("81", ConvertedUnits.Unit(81)), new BoolFunction(base.IsFlowMassFlow), arg);
            function.Items.Add(new SelctionListItem("82", ConvertedUnits.Unit(82)), new BoolFunction(base.IsFlowMassFlow), arg);
            function.Items.Add(new SelctionListItem("83", ConvertedUnits.Unit(83)), new BoolFunction(base.IsFlowMassFlow), arg);
            function.Items.Add(new SelctionListItem("84", ConvertedUnits.Unit(84)), new BoolFunction(base.IsFlowMassFlow), arg);
            function.Items.Add(new SelctionListItem("85", ConvertedUnits.Unit(85)), new BoolFunction(base.IsFlowMassFlow), arg);
            function.Items.Add(new SelctionListItem("86", ConvertedUnits.Unit(86)), new BoolFunction(base.IsFlowMassFlow), arg);
            function.Items.Add(new SelctionListItem("87", ConvertedUnits.Unit(87)), new BoolFunction(base.IsFlowMassFlow), arg);
            function.Items.Add(new SelctionListItem("88", ConvertedUnits.Unit(88)), new BoolFunction(base.IsFlowMassFlow), arg);
            function.Items.Add(new SelctionListItem("77", ConvertedUnits.Unit(77)), new BoolFunction(base.IsFlowMassFlow), arg);
            function.Items.Add(new SelctionListItem("78", ConvertedUnits.Unit(78)), new BoolFunction(base.IsFlowMassFlow), arg);
            function.Items.Add(new SelctionListItem("79", ConvertedUnits.Unit(79)), new BoolFunction(base.IsFlowMassFlow), arg);
            // Volume-flow rows, gated as a group by IsFlowVolumeFlow. The order of these rows is
            // the order the list shows.
            function.Items.Add(new SelctionListItem("24", ConvertedUnits.Unit(24)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            function.Items.Add(new SelctionListItem("17", ConvertedUnits.Unit(17)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            function.Items.Add(new SelctionListItem("138", ConvertedUnits.Unit(138)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            function.Items.Add(new SelctionListItem("25", ConvertedUnits.Unit(25)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            function.Items.Add(new SelctionListItem("28", ConvertedUnits.Unit(28)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            function.Items.Add(new SelctionListItem("131", ConvertedUnits.Unit(131)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            function.Items.Add(new SelctionListItem("19", ConvertedUnits.Unit(19)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            function.Items.Add(new SelctionListItem("29", ConvertedUnits.Unit(29)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            function.Items.Add(new SelctionListItem("22", ConvertedUnits.Unit(22)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            function.Items.Add(new SelctionListItem("16", ConvertedUnits.Unit(16)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            function.Items.Add(new SelctionListItem("136", ConvertedUnits.Unit(136)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            function.Items.Add(new SelctionListItem("235", ConvertedUnits.Unit(235)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            function.Items.Add(new SelctionListItem("23", ConvertedUnits.Unit(23)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            function.Items.Add(new SelctionListItem("26", ConvertedUnits.Unit(26)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            function.Items.Add(new SelctionListItem("15", ConvertedUnits.Unit(15)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            function.Items.Add(new SelctionListItem("130", ConvertedUnits.Unit(130)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            function.Items.Add(new SelctionListItem("27", ConvertedUnits.Unit(27)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            function.Items.Add(new SelctionListItem("132", ConvertedUnits.Unit(132)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            function.Items.Add(new SelctionListItem("133", ConvertedUnits.Unit(133)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            function.Items.Add(new SelctionListItem("134", ConvertedUnits.Unit(134)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            function.Items.Add(new SelctionListItem("135", ConvertedUnits.Unit(135)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            function.Items.Add(new SelctionListItem("137", ConvertedUnits.Unit(137)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            function.Items.Add(new SelctionListItem("18", ConvertedUnits.Unit(18)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            function.Items.Add(new SelctionListItem("30", ConvertedUnits.Unit(30)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            function.Items.Add(new SelctionListItem("31", ConvertedUnits.Unit(31)), new BoolFunction(base.IsFlowVolumeFlow), arg);
            // Value 244 has no predicate and takes its text from the dictionary, not the unit
            // table.
            function.Items.Add(new SelctionListItem("244", arg.Dictionary.Text("6359")));
            // Converts the item values from HART codes into the context's unit table while keeping
            // the HART-derived texts.
            function = UnitList.GetUnitCodeFromHartList(function, arg.Context);
            // Predicates are applied after conversion, with arg.GenerateMaxEnumList passed to the
            // filter.
            function = function.FilterVisibleItems(arg.GenerateMaxEnumList);
            // The SI-limit check runs last, on the already converted and filtered list.
            function = CheckListSiLimited(function, arg);
            return function;
        }

        /// <summary>
        /// Height units: same five HART codes and conversion as LinearizationAdjustUnitList, but
        /// without adding the currently stored unit.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("UnitList.GetUnitCodeFromHart,CheckSiLimited")]
        [DDExportableUnitList()]
        public virtual SelectionList HeightUnitList(DtmMethodArgument arg)
        {
            UnitList ConvertedUnits = new UnitList(arg.Context.TypeData.UnitTableSelection);
            SelectionList function = new SelectionList();
            function.Size = "2";
            // Each entry is replaced in place by its code in the selected table, so later lookups
            // use ConvertedUnits' own codes.
            int[] codes = new int[] { 44, 45, 47, 48, 49 };
            for (int i = 0; i < codes.Length; i++)
            {
                codes[i] = UnitList.GetUnitCodeFromHart(codes[i], arg.Context.TypeData.UnitTableSelection);
            }
            // The array returned here sets how many rows are added; it can differ from five.
            codes = CheckSiLimited(codes, arg);
            for (int i = 0; i < codes.Length; i++)
            {
                function.Items.Add(new SelctionListItem(codes[i].ToString(), ConvertedUnits.Unit(codes[i])));
            }

            return function;
        }

        /// <summary>
        /// Pressure units: ten HART codes converted into the selected table, SI-limited, then
        /// listed in the order given.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]
        [DDExportableUnitList()]
        public SelectionList PressureUnitList(DtmMethodArgument arg)
        {
            UnitList ConvertedUnits = new UnitList(arg.Context.TypeData.UnitTableSelection);
            SelectionList function = new SelectionList();
            function.Size = "2";
            // The order of this array is the order of the resulting list, since no sort or filter
            // follows.
            int[] codes = new int[] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 };
            for (int i = 0; i < codes.Length; i++)
            {
                codes[i] = UnitList.GetUnitCodeFromHart(codes[i], arg.Context.TypeData.UnitTableSelection);
            }
            // Only the array returned here is listed, so units removed by the SI check do not
            // appear.
            codes = CheckSiLimited(codes, arg);
            for (int i = 0; i < codes.Length; i++)
            {
                function.Items.Add(new SelctionListItem(codes[i].ToString(), ConvertedUnits.Unit(codes[i])));
            }

            return function;
        }
    }
}
