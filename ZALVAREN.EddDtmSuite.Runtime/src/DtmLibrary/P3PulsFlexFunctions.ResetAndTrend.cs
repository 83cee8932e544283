#region DTM language settings
// Language settings for CodeGeneration:
// DTM-Language: English
// DD-Language: English
#endregion

#region Using Directives

#region System
#endregion System

#region Vendor DTM Suite
#endregion Vendor DTM Suite

#endregion Using Directives

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Overrides and option lists for the puls and flex measuring types. Most members build a
    /// ZalvarenSubDeviceId and branch on MeasType; a type that no branch names gets the default arm
    /// where one exists, otherwise an empty list, false or an empty string.
    /// </summary>
    public partial class P3PulsFlexFunctions : P3Functions
    {
        /// <summary>
        /// FlexVoltageOffset ignores its argument and returns the constant string "0" for every
        /// device type; it does not build a ZalvarenSubDeviceId the way most members of this class
        /// do.
        /// </summary>
        [DtmFunction("Spannungs-Offset für die Echokurve")]
        [UsedVariables()]
        [UsedFunctions()]
        public override string FlexVoltageOffset(DtmMethodArgument arg)
        {
            return "0";
        }

        /// <summary>
        /// Picks the unit code for function block 1 by handing the block number "1" to the matching
        /// per-type helper. Puls, and any measuring type other than flex, go to PvScaleUnitPulsP3.
        /// Flex goes to PvScaleUnitFlexP3. The block number is only used to build the variable name
        /// PA_FB1_Channel_Data, so FB2 and FB3 below differ from this method only in that string.
        /// </summary>
        [DtmFunction("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables()]
        [UsedFunctions("PvScaleUnitFlexP3,PvScaleUnitPulsP3")]
        public override int PA_FB1_PvScaleUnit(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            // The measuring type comes from arg.Context.DeviceTypeId. The Stoersignal members
            // below take it from the SubDeviceType variable instead.
            switch (subDeviceId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    {
                        return PvScaleUnitPulsP3(arg, "1");
                    }
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    {
                        return PvScaleUnitFlexP3(arg, "1");
                    }
                default:
                    // Falling back to the puls helper means types such as son still get a unit
                    // code rather than an exception or an empty result.
                    return PvScaleUnitPulsP3(arg, "1");
            }
        }

        /// <summary>
        /// Same dispatch as PA_FB1_PvScaleUnit, with block number "2", so the channel is read from
        /// PA_FB2_Channel_Data.
        /// </summary>
        [DtmFunction("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables()]
        [UsedFunctions("PvScaleUnitFlexP3,PvScaleUnitPulsP3")]
        public override int PA_FB2_PvScaleUnit(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            switch (subDeviceId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    {
                        return PvScaleUnitPulsP3(arg, "2");
                    }
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    {
                        return PvScaleUnitFlexP3(arg, "2");
                    }
                default:
                    return PvScaleUnitPulsP3(arg, "2");
            }
        }

        /// <summary>
        /// Same dispatch as PA_FB1_PvScaleUnit, with block number "3", so the channel is read from
        /// PA_FB3_Channel_Data.
        /// </summary>
        [DtmFunction("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables()]
        [UsedFunctions("PvScaleUnitFlexP3,PvScaleUnitPulsP3")]
        public override int PA_FB3_PvScaleUnit(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            switch (subDeviceId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    {
                        return PvScaleUnitPulsP3(arg, "3");
                    }
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    {
                        return PvScaleUnitFlexP3(arg, "3");
                    }
                default:
                    return PvScaleUnitPulsP3(arg, "3");
            }
        }
     
        /// <summary>
        /// Maps the channel selected in one function block to the unit code of the value that
        /// channel carries. For example, with blockNo "2" and PA_FB2_Channel_Data holding "318",
        /// the method returns PhysicalHeightUnit.ValueInt. Every branch, including the default,
        /// assigns result, so the return value always comes from one of the unit variables.
        /// </summary>
        [DtmFunction("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables("PA_FB1_Channel_Data,PA_FB2_Channel_Data,PA_FB3_Channel_Data,PA_TB1_PrimaryValueUnit_UnitCode,PA_TB1_SecondaryValue1Unit_UnitCode,PA_TB1_SecondaryValue2Unit_UnitCode,PhysicalHeightUnit,PA_TB1_PrimaryValueUnit_UnitCode")]
        [UsedFunctions()]
        private int PvScaleUnitPulsP3(DtmMethodArgument arg, string blockNo)
        {
            int result = 1999;

            // The channel variable is read as a string and parsed with int.Parse. A value that is
            // not a decimal integer throws FormatException instead of reaching the default arm.
            switch (int.Parse(arg.Variables.GetVariable("PA_FB" + blockNo + "_Channel_Data").ValueStr))
            {

                case 264:   // Level - Primary value channel
                    result = arg.Variables.GetVariable("PA_TB1_PrimaryValueUnit_UnitCode").ValueInt;
                    break;

                case 270:   // Reserved
                    result = arg.Variables.GetVariable("PA_TB1_SecondaryValue1Unit_UnitCode").ValueInt;
                    break;

                case 272:   // Reserved
                    result = arg.Variables.GetVariable("PA_TB1_SecondaryValue2Unit_UnitCode").ValueInt;
                    break;

                case 318:   // Level - Physical Height
                    result = arg.Variables.GetVariable("PhysicalHeightUnit").ValueInt;
                    break;

                // Any channel number not listed above, for example 526, falls back to the primary
                // value unit. This matches the mapping for channel 264.
                default:    // Level - Primary value channel
                    result = arg.Variables.GetVariable("PA_TB1_PrimaryValueUnit_UnitCode").ValueInt;
                    break;

            }

            return result;
        }

        /// <summary>
        /// Flex version of the channel-to-unit mapping. The first three cases match
        /// PvScaleUnitPulsP3, but it adds level, dielectricity and interface channels. For channel
        /// 318 it reads Level_PhysicalDistanceAndHeightValues_Unit2 instead of PhysicalHeightUnit,
        /// so the two helpers can return different units for the same channel number.
        /// </summary>
        [DtmFunction("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables("PA_FB1_Channel_Data,PA_FB2_Channel_Data,PA_FB3_Channel_Data,PA_TB1_PrimaryValueUnit_UnitCode,PA_TB1_SecondaryValue1Unit_UnitCode,PA_TB1_SecondaryValue2Unit_UnitCode,PA_TB1_TemperatureUnit_UnitCode,Level_PhysicalDistanceAndHeightValues_Unit2,Level_ReliabilityValue_Unit,DielectricityValue_Unit,Interface_ProportionalValueAndLinValues_Unit1,Interface_ProportionalValueAndLinValues_Unit2,Interface_PhysicalDistanceAndHeightValues_Unit2,Interface_PhysicalDistanceAndHeightValues_Unit1,Interface_ReliabilityValue_Unit,LayerThicknessValue_Unit")]
        [UsedFunctions()]
        private int PvScaleUnitFlexP3(DtmMethodArgument arg, string blockNo)
        {
            int result = 1999;

            // As in the puls helper, the block's channel variable is parsed with int.Parse. A
            // non-numeric value throws before any unit is chosen.
            switch (int.Parse(arg.Variables.GetVariable("PA_FB" + blockNo + "_Channel_Data").ValueStr))
            {

                case 264:   // Level - Primary value channel
                    result = arg.Variables.GetVariable("PA_TB1_PrimaryValueUnit_UnitCode").ValueInt;
                    break;

                case 270:   // Level - Volume
                    result = arg.Variables.GetVariable("PA_TB1_SecondaryValue1Unit_UnitCode").ValueInt;
                    break;

                case 272:   // OutputValue
                    result = arg.Variables.GetVariable("PA_TB1_SecondaryValue2Unit_UnitCode").ValueInt;
                    break;

                // The cases are matched by value, so their order in the switch does not matter.
                // The 300-range and 500-range cases can be reordered freely, but each number must
                // appear only once or the switch will not compile.
                case 318:   // Level - Physical Height
                    result = arg.Variables.GetVariable("Level_PhysicalDistanceAndHeightValues_Unit2").ValueInt;
                    break;
                case 314:   // Level - Reliability 
                    result = arg.Variables.GetVariable("Level_ReliabilityValue_Unit").ValueInt;
                    break;
                case 316:   // Dielectricity - Temperatur
                    result = arg.Variables.GetVariable("PA_TB1_TemperatureUnit_UnitCode").ValueInt;
                    break;
                case 312:   // Dielectricity - Dielectricity Value 
                    result = arg.Variables.GetVariable("DielectricityValue_Unit").ValueInt;
                    break;
                case 526:   // Interface - Upper
                    result = arg.Variables.GetVariable("Interface_ProportionalValueAndLinValues_Unit1").ValueInt;
                    break;
                case 520:   // Interface - Thickness
                    result = arg.Variables.GetVariable("Interface_ProportionalValueAndLinValues_Unit2").ValueInt;
                    break;
                case 574:   // Interface - Interface
                    result = arg.Variables.GetVariable("Interface_PhysicalDistanceAndHeightValues_Unit2").ValueInt;
                    break;
                case 528:   // Interface - Level
                    result = arg.Variables.GetVariable("Interface_PhysicalDistanceAndHeightValues_Unit1").ValueInt;
                    break;
                case 570:   // Interface - Reliability
                    result = arg.Variables.GetVariable("Interface_ReliabilityValue_Unit").ValueInt;
                    break;
                case 566:   // Interface - Thickness
                    result = arg.Variables.GetVariable("LayerThicknessValue_Unit").ValueInt;
                    break;

                // Channels not listed above, for example 300, get the primary value unit, the same
                // as channel 264.
                default:    // Level - Primary value channel
                    result = arg.Variables.GetVariable("PA_TB1_PrimaryValueUnit_UnitCode").ValueInt;
                    break;

            }

            return result;
        }

        /// <summary>
        /// Builds the list of false-signal actions offered to the user. Puls and son share one
        /// fixed list. Flex gets its own list, in which some entries carry a visibility function
        /// that depends on the flex revision. Any other measuring type produces an empty list.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("SubDeviceType")]
        [UsedFunctions("IsNotFlexRevision3,IsFlexRevision3")]
        public SelectionList StoersignalAktion(DtmMethodArgument arg)
        {
            SelectionList result = new SelectionList();
            // The sub-device id is built from the SubDeviceType instance variable, not from
            // arg.Context.DeviceTypeId, so this list follows the stored variable value.
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

            switch (subDeviceId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                    // Keys 2 and 4 are the values StoersignalDistanceVisible checks in
                    // FalseSignalFunctionSel for puls and son. Key 9 is the value
                    // StoersignalRangeVisible checks.
                    result.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("2062")));                                      // Setzen bis Abstand
                    result.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("2064")));                                      // Löschen bis Abstand
                    result.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("2071")));                                      // Setzen im Bereich
                    result.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("2070")));                                      // Störsignale löschen
                    break;

                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    // Each flex entry added with a BoolFunction is tied to that predicate and the
                    // argument. Key 1 is paired with IsNotFlexRevision3, while keys 9 and 10 are
                    // paired with IsFlexRevision3. Key 1 reuses text 2062, which the puls list
                    // shows under key 2.
                    result.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("2062")), new BoolFunction(IsNotFlexRevision3), arg);               // Setzen bis Abstand
                    result.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("Bertram_sId_161013_075242")), new BoolFunction(IsFlexRevision3), arg);               // Setzen im Bereich
                    result.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("Bertram_sId_161013_075253")), new BoolFunction(IsFlexRevision3), arg);               // Startwert in der Funktion "Setzen" definieren
                    result.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("7")));                                      // Störsignale löschen
                    break;
                // Measuring types other than puls, son and flex add nothing, so only an empty list
                // reaches FilterVisibleItems.
                default:
                    break;
            }

            // Filtering is left to SelectionList.FilterVisibleItems, which receives the
            // GenerateMaxEnumList flag. The predicates attached above are evaluated there, not
            // when the items are added.
            return result.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Decides whether the distance input for false-signal handling is shown. The rule depends
        /// on the measuring type, which is again read from the SubDeviceType variable.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("SubDeviceType,FalseSignalFunctionSel,ProfileManualAction_Action")]
        [UsedFunctions()]
        public bool StoersignalDistanceVisible(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

            switch (subDeviceId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                    // For puls and son, only the keys 2 and 4 from StoersignalAktion's puls/son
                    // list show the distance field. Key 9 (range) and key 3 (delete all) leave it
                    // hidden.
                    switch (arg.Variables.GetVariable("FalseSignalFunctionSel").ValueStr)
                    {
                        case "2":   // Store curve until distance
                        case "4":   // Delete curve until distance
                            return true;
                    }
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    // Flex reads a different variable, ProfileManualAction_Action. Keys 1 and 10
                    // from the flex list show the distance field, while 9 and 3 do not. Any other
                    // measuring type falls through to false.
                    switch (arg.Variables.GetVariable("ProfileManualAction_Action").ValueStr)
                    {
                        case "1":
                        case "10":
                            return true;
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Shows the range inputs only when FalseSignalFunctionSel holds "9". Unlike the distance
        /// check, this method does not read SubDeviceType and does not branch on the measuring
        /// type.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("FalseSignalFunctionSel")]
        [UsedFunctions()]
        public bool StoersignalRangeVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("FalseSignalFunctionSel").ValueStr == "9"; // Activate range suppression
        }

        /// <summary>
        /// Enables the false-signal action button. It returns true only when the device is online
        /// and the inputs that apply to the measuring type are not in the invalidModified state.
        /// When offline, it returns false without reading any variable.
        /// </summary>
        [DtmFunction("Button für Störsignalausblendung anlegen nur freigeben, wenn in der Distanz ein gültiger Wert steht")]
        [UsedVariables("SubDeviceType,FalseSignalFunctionDistance,FalseSignalFunctionRangeFrom,FalseSignalFunctionRangeTo,ProfileManualAction_Distance")]
        [UsedFunctions("IsOnline")]
        public bool FalseSignalActionEnabled(DtmMethodArgument arg)
        {
            var result = false;

            // IsOnline is checked first. Offline, the sub-device id is never built and the method
            // returns false.
            if (IsOnline(arg))
            {
                ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

                switch (subDeviceId.MeasType)
                {
                    case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    case ZalvarenSubDeviceId.MeasuringTypes.son:
                        // For puls and son, all three inputs (distance, range from and range to)
                        // must be free of invalidModified, even when the selected action uses only
                        // some of them. A single invalidModified input disables the button. Any
                        // other status, including other invalid states, does not block it.
                        if (arg.Variables.GetVariable("FalseSignalFunctionDistance").Status != ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified && 
                            arg.Variables.GetVariable("FalseSignalFunctionRangeFrom").Status != ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified && arg.Variables.GetVariable("FalseSignalFunctionRangeTo").Status != ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified)
                        {
                            result = true;
                        }
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.flex:
                        // Flex checks only ProfileManualAction_Distance. Measuring types other
                        // than puls, son and flex leave result false.
                        if (arg.Variables.GetVariable("ProfileManualAction_Distance").Status != ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified)
                        {
                            result = true;
                        }
                        break;
                }

            }

            return result;
        }

        /// <summary>
        /// Lists the reset actions offered for the device. The measuring type is taken from
        /// arg.Context.DeviceTypeId. When GenerateMaxEnumList is true, a short list with small keys
        /// is built. Otherwise the list uses the four-digit codes that fall into the bands decoded
        /// by ResetInformationXml. For example, under ResetInformationXml, 1004 becomes a parameter
        /// reset with value 4 and upload 2, 6001 becomes FalseSignalCmds with value 3, and 8004
        /// becomes SignalProcessingReset with value 3.
        /// </summary>
        [DtmFunction()]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList]
        public SelectionList ResetSelectionList(DtmMethodArgument arg)
        {
            SelectionList result = new SelectionList();
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            switch (zalvarenSubDeviceId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    // Only the GenerateMaxEnumList flag selects between the two item sets. The
                    // user level check further down applies only when that flag is false.
                    if (arg.GenerateMaxEnumList == true)
                    {
                        result.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("gunnar_sId_238")));// Restart device
                        // The basic-settings entry carries the IsNotWLS61 predicate, so whether it
                        // stays in the list is decided when FilterVisibleItems runs.
                        result.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("gunnar_sId_239")), new BoolFunction(IsNotWLS61), arg);// Basic settings
                        result.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("gunnar_sId_268")));// Signal evaluation
                        result.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("gunnar_sId_432")));    // User min/max values and electronic temperature
                    }
                    else
                    {
                        result.Items.Add(new SelctionListItem(1004, arg.Dictionary.Text("gunnar_sId_238")));// Restart device
                        result.Items.Add(new SelctionListItem(1002, arg.Dictionary.Text("gunnar_sId_239")), new BoolFunction(IsNotWLS61), arg);// Basic settings
                        result.Items.Add(new SelctionListItem(1003, arg.Dictionary.Text("gunnar_sId_268")));// Signal evaluation
                        result.Items.Add(new SelctionListItem(2001, arg.Dictionary.Text("gunnar_sId_269")));// Level
                        result.Items.Add(new SelctionListItem(3001, arg.Dictionary.Text("gunnar_sId_271")));// Output
                        result.Items.Add(new SelctionListItem(6001, arg.Dictionary.Text("gunnar_sId_375")));// Trend memory
                        // The comparison uses >=, so ServiceEbene1 and any DtmUsers value ordered
                        // above it see the min/max reset 8004. Lower levels do not.
                        if (arg.Context.DtmUser >= ZALVAREN.EddDtmSuite.Runtime.DtmContext.DtmUsers.ServiceEbene1)
                        {
                            result.Items.Add(new SelctionListItem(8004, arg.Dictionary.Text("gunnar_sId_432")));    // User min/max values and electronic temperature
                        }
                    }
                    break;

                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    // Flex gets only restart and basic settings, plus one service-level entry.
                    // Measuring types other than puls and flex get an empty list.
                    if (arg.GenerateMaxEnumList == true)
                    {
                        result.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("gunnar_sId_238")));// Restart device
                        result.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("gunnar_sId_239")));   // Basic settings
                    }
                    else
                    {
                        result.Items.Add(new SelctionListItem(1004, arg.Dictionary.Text("gunnar_sId_238")));// Restart device
                        result.Items.Add(new SelctionListItem(1002, arg.Dictionary.Text("gunnar_sId_239")));// Basic settings
                        // Reset Alignment and Initialization Function
                        if (arg.Context.DtmUser == DtmContext.DtmUsers.ServiceEbene1)
                        {
                            // The enclosing check uses ==, so only the exact ServiceEbene1 user
                            // sees entry 5010. ResetInformationXml maps 5010 to the Warmstart VVO
                            // index.
                            result.Items.Add(new SelctionListItem(5010, arg.Dictionary.Text("bertram_sId_131001_090346")));
                        }
                    }

                    break;
            }


            // As in StoersignalAktion, attached predicates such as IsNotWLS61 take effect only in
            // FilterVisibleItems.
            return result.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// XML Info for reset job
        /// </summary>
        /// <param name="resetTypeStr">Resetmenber</param>
        /// <param name="context">Dtm-Context</param>
        [DtmFunction("XML Info für Reset-Job")]
        [UsedVariables()]
        [UsedFunctions()]
        public override string ResetInformationXml(string resetTypeStr, DtmContext context)
        {
            // Turns a reset code into one XML element describing a VVO write. The code's range
            // picks the VVO structure, and the part above the range's base usually becomes the
            // written value. Defaults are index 0, value 1 and upload 0. The resulting element has
            // the form <reset index="I" value="V" id="code" upload="U"/>.
            int vvoIndex = 0;
            int vvoData = 1;
            // int.Parse throws on a non-numeric or out-of-range resetTypeStr. There is no fallback
            // to the empty-string result.
            int resetType = int.Parse(resetTypeStr);
            int upload = 0; // 0 = no upload; 1,2 = upload

            // The bands are tested from the highest threshold downward, so each code lands in the
            // first band whose lower bound it exceeds. Reordering these tests would change the
            // mapping. For example, 8004 would be caught by the >8000 test if that test came
            // first.
            if (resetType > 8001)
            {
                //signal evaluation actions start:
                vvoIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SignalProcessingReset, context.DeviceTypeId);
                // Codes above 8001 write their distance from 8001. For example, 8004 gives value 3
                // on SignalProcessingReset.
                vvoData = resetType - 8001;
            }
            else if (resetType > 8000)
            {
                // reset configuration changed
                vvoIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.HART_ResetConfigurationChanged, context.DeviceTypeId);
                // Only code 8001 reaches this band, because everything above 8001 was taken by the
                // previous test.
                vvoData = 1;
            }
            else if (resetType > 7000)
            {
                // eventstorage reset
                vvoIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EventStorageReset, context.DeviceTypeId);
                vvoData = 1;
            }
            else if (resetType > 6000)
            {
                //falseSignalCmds:
                vvoIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseSignalCmds, context.DeviceTypeId);
                // Every code from 6001 to 7000 writes value 3 to FalseSignalCmds, regardless of
                // its offset within the band, and requests upload 1.
                vvoData = 3;
                upload = 1;
            }
            else if (resetType > 4000)
            {
                //reset min/max and user settings
                switch (resetType)
                {
                    // In the 4001–6000 band, the exact code selects the VVO structure. Codes not
                    // listed, such as 4500, and the empty cases 5006–5009 keep vvoIndex 0 but
                    // still produce an element, with value 1.
                    case 5002:                                       
                        {
                            // ResetMinMaxInterface
                            vvoIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.ResetUserMinMaxInterfaceDistance, context.DeviceTypeId);
                            break;
                        }
                    case 5003:                                 
                        {
                            // ResetMinMaxLevelReliability
                            vvoIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.ResetUserMinMaxLevelReliability, context.DeviceTypeId);
                            break;
                        }
                    case 5004:
                        {
                            // ResetMinMaxInterfaceReliability
                            vvoIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.ResetUserMinMaxInterfaceReliability, context.DeviceTypeId);
                            break;
                        }
                    case 5005:
                        {
                            // ResetMinMaxDielectricity
                            vvoIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.ResetUserMinMaxDielectricity, context.DeviceTypeId);
                            break;
                        }
                    // 5010 resolves to the Warmstart index, not to a min/max structure.
                    case 5010:
                        {
                            // ResetMinMaxElectronics
                            vvoIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.Warmstart, context.DeviceTypeId);
                            break;
                        }
                    case 5001:
                        {
                            // ResetMinMaxElectronicTemperature
                            vvoIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.ResetUserMinMaxElectronicTemperature, context.DeviceTypeId);
                            break;
                        }
                    case 4001:
                        {
                            // ResetMinMaxSensor
                            vvoIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.ResetMinMaxPhysicalValue, context.DeviceTypeId);
                            break;
                        }
                    case 5006:
                    case 5007:
                    case 5008:
                    case 5009:
                        {
                            break;
                        }
                }
                // The value is set after the switch, so every code in this band, whichever case
                // matched, writes 1.
                vvoData = 1;
            }
            else if (resetType > 3000)
            {
                // trend reset initialisation has to be started with a download (current settings will be writen into device)
                vvoIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.TrendReset, context.DeviceTypeId);
                // Trend reset writes the offset above 3000 and requests upload 1. For example,
                // 3001 gives value 1.
                vvoData = resetType - 3000;
                upload = 1;
            }
            else if (resetType > 2000)
            {
                vvoIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.ResetLinearizationCurve, context.DeviceTypeId);
                vvoData = resetType - 2000;
                // Linearization reset follows the same pattern with base 2000. For example, 2001
                // gives value 1 and upload 1.
                upload = 1;
            }
            else if (resetType > 1000)
            {
                //parameter reset
                vvoIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.ParameterReset, context.DeviceTypeId);
                // Parameter reset writes the offset above 1000 and is the only band with upload 2.
                // For example, 1004 gives value 4 and 1002 gives value 2.
                vvoData = resetType - 1000;
                upload = 2;
            }
            else
            {
                // Codes of 1000 and below, including 0 and negative values, produce an empty
                // string instead of an element.
                return "";
            }

            // The id attribute echoes the parsed code, not the original string. "01004" would
            // therefore appear as id="1004".
            return string.Format("<reset index=\"{0}\" value=\"{1}\" id=\"{2}\" upload=\"{3}\"/>", vvoIndex, vvoData, resetType, upload);
        }

        /// <summary>
        /// Builds the list of values that can trigger trend recording. Each key is offered only if
        /// checkIfTriggerValueInRecordedValues accepts it against the recorded-values mask. Further
        /// keys depend on HART, on the PROFIBUS/FF bus types and on flex. Keys line up with the bit
        /// masks in TrendRecordedValuesTextId. For example, key 12 and mask 4096 both use the
        /// interface-distance text, and key 19 and mask 524288 both use the LPV error text.
        /// </summary>
        [DtmFunction()]
        [UsedVariables("Trend_RecordedValues")]
        [UsedFunctions("checkIfTriggerValueInRecordedValues,ZalvarenSubDeviceId.IsHartDevice,IsFlex,IsInterfaceApp")]
        [DDExportableList]
        public override SelectionList TrendTriggeredValueList(DtmMethodArgument arg)
        {
            // When GenerateMaxEnumList is true, the Trend_RecordedValues variable is not read.
            // This fixed constant is passed to every check instead.
            int recordedValues = 268435455;
            if (arg.GenerateMaxEnumList == false)
            {
                recordedValues = arg.Variables.GetVariable("Trend_RecordedValues").ValueInt;
            }

            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = zalvarenSubDeviceId.BusType;
            SelectionList result = new SelectionList();


            // Keys 0 to 3 are checked for every device type. Some items are built with int keys
            // and others with string keys, for example 4 and "5".
            if (checkIfTriggerValueInRecordedValues(0, recordedValues))
            {
                result.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("8")));                // DV - primary value
            }
            if (checkIfTriggerValueInRecordedValues(1, recordedValues))
            {
                result.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("2003")));             // DV - Distance    
            }
            if (checkIfTriggerValueInRecordedValues(2, recordedValues))
            {
                result.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("3113")));             // DV - amplitude
            }
            if (checkIfTriggerValueInRecordedValues(3, recordedValues))
            {
                result.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("11")));               // SV - Electronics temperature C
            }

            // Keys 4 and 5 are offered only when ZalvarenSubDeviceId.IsHartDevice() is true.
            if (zalvarenSubDeviceId.IsHartDevice())
            {
                if (checkIfTriggerValueInRecordedValues(4, recordedValues))
                {
                    result.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("10")));         // SV - Sensor temperature C
                }
                if (checkIfTriggerValueInRecordedValues(5, recordedValues))
                {
                    result.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("3502")));        // Current
                }
            }
            // Keys 6 to 8 are offered only for the pb and ff bus types, which are the same two bus
            // types TrendRecordedValuesTextId treats specially.
            if (busType == ZalvarenSubDeviceId.BusTypes.pb || busType == ZalvarenSubDeviceId.BusTypes.ff)
            {
                if (checkIfTriggerValueInRecordedValues(6, recordedValues))
                {
                    result.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("bertram_sId_429")));        // SV - Sensor temperature C
                }
                if (checkIfTriggerValueInRecordedValues(7, recordedValues))
                {
                    result.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("bertram_sId_430")));        // SV - Electronic temperature
                }
                if (checkIfTriggerValueInRecordedValues(8, recordedValues))
                {
                    result.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("bertram_sId_431")));        // Voltage 
                }
            }

            if (checkIfTriggerValueInRecordedValues(9, recordedValues))
            {
                result.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("4654")));           // PV target quantity
            }
            if (checkIfTriggerValueInRecordedValues(10, recordedValues))
            {
                result.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("gunnar_sId_205")));    // Device status
            }

            // flex specific recording values
            if (P3Functions.IsFlex(zalvarenSubDeviceId) == true)
            {
                // Within flex, interface applications get keys 11 to 17, while other applications
                // get only key 18. Key 19 is offered in both cases.
                if (IsInterfaceApp(arg))
                {
                    if (checkIfTriggerValueInRecordedValues(12, recordedValues))
                    {
                        result.Items.Add(new SelctionListItem(12, arg.Dictionary.Text("bertram_sId_120312_175627")));        // Interface distance
                    }
                    if (checkIfTriggerValueInRecordedValues(13, recordedValues))
                    {
                        result.Items.Add(new SelctionListItem(13, arg.Dictionary.Text("bertram_sId_120312_175433")));        // Interface Amplitude 
                    }
                    if (checkIfTriggerValueInRecordedValues(14, recordedValues))
                    {
                        result.Items.Add(new SelctionListItem(14, arg.Dictionary.Text("bertram_sId_120312_175718")));        // Layer thickness
                    }
                    // Key 11 is added after 14, so the list order is the order of these checks,
                    // not numeric key order.
                    if (checkIfTriggerValueInRecordedValues(11, recordedValues))
                    {
                        result.Items.Add(new SelctionListItem(11, arg.Dictionary.Text("bertram_sId_120104_163446")));        // Level Amplitude 
                    }
                    if (checkIfTriggerValueInRecordedValues(15, recordedValues))
                    {
                        result.Items.Add(new SelctionListItem(15, arg.Dictionary.Text("bertram_sId_120312_173130")));        // Dielectricity value
                    }
                    if (checkIfTriggerValueInRecordedValues(16, recordedValues))
                    {
                        result.Items.Add(new SelctionListItem(16, arg.Dictionary.Text("bertram_sId_120312_175828")));        // Dielectricity reliability
                    }
                    if (checkIfTriggerValueInRecordedValues(17, recordedValues))
                    {
                        result.Items.Add(new SelctionListItem(17, arg.Dictionary.Text("bertram_sId_120312_175900")));        // Interface reliability
                    }
                }
                else
                {
                    if (checkIfTriggerValueInRecordedValues(18, recordedValues))
                    {
                        result.Items.Add(new SelctionListItem(18, arg.Dictionary.Text("bertram_sId_120105_160052")));        // Level Quality
                    }
                }

                if (checkIfTriggerValueInRecordedValues(19, recordedValues))
                {
                    result.Items.Add(new SelctionListItem("19", arg.Dictionary.Text("bertram_sId_111021_162327")));        // LPV Error
                }
            }

            // Unlike StoersignalAktion and ResetSelectionList, this list is returned without
            // FilterVisibleItems, because no item carries a visibility function.
            return result;
        }

        /// <summary>
        /// Returns the same three echo-storage trigger entries for every device and ignores
        /// GenerateMaxEnumList.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList]
        public override SelectionList TrendTriggeredValueListForEchoStorage(DtmMethodArgument arg)
        {
            SelectionList result = new SelectionList();
            result.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("8")));            // DV - Primary Value  
            result.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("3113")));         // DV - Amplitude 
            result.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("gunnar_sId_265")));   // Diagnostic
            return result;
        }

        /// <summary>
        /// Fixed list of three trigger modes with keys 0 to 2. It is independent of device type and
        /// of GenerateMaxEnumList.
        /// </summary>
        [DtmFunction("Einstellung Echokurvenspeicher: Wird für die Anzeige in der Ereignisliste benötigt ")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList]
        public SelectionList TrendTriggeredEventList(DtmMethodArgument arg)
        {
            SelectionList result = new SelectionList();
            result.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("gunnar_sId_467")));                 // Acyclic
            result.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("gunnar_sId_468")));                 // Cyclic
            result.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("Bertram_sId_141107_131858")));       // Average Cyclic
            return result;
        }

        /// <summary>
        /// Textid for trend recorded values
        /// </summary>
        /// <param name="mask">bitmask</param>
        /// <param name="arg">method argument</param>
        /// <returns>string with textid</returns>
        [DtmFunction("Text-ID für Messwertspeicher-Messgrößen")]
        [UsedVariables()]
        [UsedFunctions()]
        public override string TrendRecordedValuesTextId(uint mask, DtmMethodArgument arg)
        {
            // Returns the dictionary text id for one recorded-value bit. Only single-bit masks
            // listed for the device's measuring type match. A combined mask such as 3, an unlisted
            // bit, or a measuring type other than puls or flex returns the empty string.
            var result = "";
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            ZalvarenSubDeviceId.BusTypes busType = zalvarenSubDeviceId.BusType;

            switch (zalvarenSubDeviceId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    // For puls, masks 1, 4 and 8 use different text ids when the bus type is pb or
                    // ff. For example, mask 1 gives "46" on those buses and "8" otherwise. The
                    // other bits are the same for every bus.
                    switch (mask)
                    {
                        case 1:
                            if (busType == ZalvarenSubDeviceId.BusTypes.pb || busType == ZalvarenSubDeviceId.BusTypes.ff)
                            {
                                result = "46";
                            }
                            else
                            {
                                result = "8";
                            }
                            break;
                        case 2:
                            result = "2003";
                            break;
                        case 4:
                            if (busType == ZalvarenSubDeviceId.BusTypes.pb || busType == ZalvarenSubDeviceId.BusTypes.ff)
                            {
                                result = "47";
                        }
                            else
                            {
                                result = "9";
                            }
                            break;
                        case 8:
                            if (busType == ZalvarenSubDeviceId.BusTypes.pb || busType == ZalvarenSubDeviceId.BusTypes.ff)
                            {
                                result = "48";
                            }
                            else
                            {
                                result = "11";
                            }
                            break;
                        case 16:
                            result = "10";
                            break;
                        case 32:
                            result = "18";
                            break;
                        case 64:
                            result = "bertram_sId_429";
                            break;
                        case 128:
                            result = "bertram_sId_430";
                            break;
                        case 256:
                            result = "bertram_sId_431";
                            break;
                        case 512:
                            result = "4654";
                            break;
                        case 1024:
                            result = "gunnar_sId_205";
                            break;
                    }
                    break;

                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    // Flex defines bits from 1 up to 524288. Bits 2048 and above correspond to the
                    // flex-only trigger keys 11 to 19 in TrendTriggeredValueList.
                    switch (mask)
                    {
                        case 1:
                            // As for puls, only masks 1, 4 and 8 depend on the pb/ff bus type.
                            if (busType == ZalvarenSubDeviceId.BusTypes.pb || busType == ZalvarenSubDeviceId.BusTypes.ff)
                            {
                                result = "bertram_sId_130121_144033";
                                // DV - Primary Value:Level
                            }
                            else
                            {
                                result = "bertram_sId_120105_151012";
                                // DV - Level
                            }
                            break;
                        case 2:
                            result = "bertram_sId_120313_080236";
                            // DV - Reliability
                            break;
                        case 4:
                            if (busType == ZalvarenSubDeviceId.BusTypes.pb || busType == ZalvarenSubDeviceId.BusTypes.ff)
                            {
                                result = "bertram_sId_130121_144114";
                                // DV - Primary Value_D:Dielectricity
                            }
                            else
                            {
                                result = "bertram_sId_120313_080055";
                                // DV - Dielectricity
                            }
                            break;
                        case 8:
                            if (busType == ZalvarenSubDeviceId.BusTypes.pb || busType == ZalvarenSubDeviceId.BusTypes.ff)
                            {
                                result = "bertram_sId_130121_144216";
                                // DV - Primary Value_I:Interface
                            }
                            else
                            {
                                result = "bertram_sId_120313_080132";
                                // DV - Interface
                            }
                            break;
                        case 16:
                            result = "bertram_sId_120313_080202";
                            // DV - Current HART 7
                            break;
                        case 32:
                            result = "3502";
                            // DV - Current HART 5
                            break;
                        case 64:
                            result = "bertram_sId_429";
                            // SV - internal temperature
                            break;
                        case 128:
                            result = "bertram_sId_430";
                            // TV - terminal voltage
                            break;
                        case 256:
                            result = "bertram_sId_431";
                            // QV - Alignment quality
                            break;
                        case 512:
                            result = "bertram_sId_120312_175803";
                            // Envelope curve
                            break;
                        case 1024:
                            result = "gunnar_sId_205";
                            // Device Status
                            break;
                        case 2048:
                            result = "bertram_sId_120104_163446";
                            // Level Amplitude
                            break;
                        case 4096:
                            result = "bertram_sId_120312_175627";
                            // Interface distance
                            break;
                        case 8192:
                            result = "bertram_sId_120312_175433";
                            // Interface Amplitude 
                            break;
                        case 16384:
                            result = "bertram_sId_120312_175718";
                            // Layer thickness
                            break;
                        case 32768:
                            result = "bertram_sId_120312_173130";
                            // Dielectricity value
                            break;
                        case 65536:
                            result = "bertram_sId_120312_175828";
                            // Dielectricity reliability
                            break;
                        case 131072:
                            result = "bertram_sId_120312_175900";
                            // Interface reliability
                            break;
                        case 262144:
                            result = "bertram_sId_120105_160052";
                            // Level Quality
                            break;
                        case 524288:
                            result = "bertram_sId_111021_162327";
                            // LPV Error
                            break;
                    }
                    break;
            }

            // The result stays "" if neither the measuring-type switch nor the mask switch
            // assigned a value.
            return result;
        }

        /// <summary>
        /// Digits after comma for trend recorded values
        /// </summary>
        /// <param name="mask">bitmask</param>
        /// <param name="arg">method argument</param>
        /// <param name="UnitId">selected unit id, used to set the format info</param>
        /// <returns>number of digits</returns>
        [DtmFunction("Nachkommastellen für Messwertspeicher-Messgrößen")]
        [UsedVariables()]
        [UsedFunctions("FormatInfoSelectedDeviceUnit,FormatInfoScaling")]
        public override int TrendRecordedValuesFormatInfo(DtmMethodArgument arg, uint mask, int UnitId)
        {
            // Returns the number of decimal places for one recorded-value bit. The method does not
            // check the measuring type, so puls and flex devices share this table. Any mask
            // without a case, for example 2048, keeps the default of 3.
            int result = 3;


            switch (mask)
            {
                case 1:        // level        
                case 2:        // reliability
                    // Masks 1 and 2 take their format from the unit passed in UnitId through
                    // FormatInfoSelectedDeviceUnit. All other cases ignore UnitId.
                    result = this.FormatInfoSelectedDeviceUnit(arg, UnitId);
                    break;
                case 4:         // dielectricity
                    result = 2;
                    break;
                case 8:         // interface
                    result = 2;
                    break;
                case 32:        // current mA: GiveFormatInfo(NmFormat.Current)
                    result = 3;
                    break;
                case 512:       // envelope curve
                    result = 2;
                    break;
                case 1024:       // device status
                    result = 1;
                    break;
                case 16:        // primary value scaling
                    // Mask 16 passes the caller's argument unchanged to FormatInfoScaling.
                    result = this.FormatInfoScaling(arg);
                    break;
                case 64:        // secondary value 1 scaling
                    // Masks 64, 128 and 256 call FormatInfoScaling with a new argument that
                    // carries the same variables, context, dictionary and parameter list, but with
                    // 1, 2 or 3 respectively in the fourth constructor position.
                    result = this.FormatInfoScaling(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 1, arg.ParameterList));
                    break;
                case 128:       // secondary value 2 scaling
                    result = this.FormatInfoScaling(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 2, arg.ParameterList));
                    break;
                case 256:       // tertiary value scaling
                    result = this.FormatInfoScaling(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 3, arg.ParameterList));
                    break;
            }

            // Only masks with a case return a value other than 3. A combined mask, such as 1 | 2 =
            // 3, falls to the default.
            return result;
        }
    }
}
