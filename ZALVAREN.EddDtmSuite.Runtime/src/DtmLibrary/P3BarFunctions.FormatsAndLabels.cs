/*
 * Supplies the device-specific answers a DTM runtime asks of this pressure device family: image
 * file names, change-counter variable lists, header text, format values for unit-bearing
 * variables, scaling-unit group syncing, visibility checks and the text ids used as labels. Most
 * methods read instance variables through arg.Variables and the bus type decoded from
 * arg.Context.DeviceTypeId, then return a value; the two scaling-unit methods also write variables
 * back. The label methods return dictionary text ids rather than text, while ApplicationText
 * resolves its ids through arg.Dictionary itself. The differential checks IsDif and IsElDif feed
 * many of the other decisions, so changing them changes labels, images and visibility together.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3BarFunctions : P3Functions
    {
        /// <summary>
        /// Chooses the image file for the device. Device type ids accepted by IsDif all get one
        /// image whatever sensor type they report. Otherwise the integer master sensor type picks
        /// the file. Types 86 and 87 share one file, and any type not listed, for example 84, falls
        /// back to the default image.
        /// </summary>
        [DtmFunction("Dateiname des Gerätebilds")]
        [UsedVariables("SensorSystemInfoMaster_Type")]
        [UsedFunctions("IsDif")]
        public override string DeviceBitmapFile(VvoDeviceTypeInfo thisDeviceInfo, DtmMethodArgument arg)
        {
            // This check runs before the sensor type switch, so a device matched by IsDif never
            // reaches the switch, even if its sensor type variable holds one of the listed values.
            if (IsDif(arg))
            {
                return "F-DIF65.png";
            }

            switch (arg.Variables.GetVariable("SensorSystemInfoMaster_Type").ValueInt)
            {
                case 81: //FBar61
                    return "F-BR61.png";
                case 82: //FBar62
                    return "F-BR52.png";
                case 83: //FBar63            
                    return "F-BR63.png";
                case 86: //FBar66             
                    return "F-BR66.png";
                case 87: //FBar67
                    return "F-BR66.png";
                default:
                    return "F-BR52.png";
            }
        }

        /// <summary>
        /// Builds a comma-separated list of variable names for the device's bus type. Every
        /// non-empty result starts with the same three counters. pb and ff devices add four block
        /// revision variables each, HART devices add nothing more, and any other bus type gets an
        /// empty string.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsHartDevice")]
        public override string GetChangeCounterList(
            DtmLibrary.DtmMethodArgument arg)
        {
            // The bus type is decoded from the context's device type id, not from a device
            // variable, so the result does not depend on which variables have been loaded.
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            // pb is tested before IsHartDevice, so a pb device always gets the pb list, even if
            // the HART check would also accept it.
            if (subDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.pb)
            {
                return "ChangeCounterCustomerParameter,ChangeCounterLinTable,ChangeCounterLabParameter,PA_FB1_StRev_Data,PA_FB2_StRev_Data,PA_FB3_StRev_Data,PA_TB1_StRev_Data";
            }
            else if (subDeviceId.IsHartDevice())
            {
                return "ChangeCounterCustomerParameter,ChangeCounterLinTable,ChangeCounterLabParameter";
            }
            else if(subDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.ff)
            {
                return "ChangeCounterCustomerParameter,ChangeCounterLinTable,ChangeCounterLabParameter,FF_FB1_StRev_Data,FF_FB2_StRev_Data,FF_FB3_StRev_Data,FF_TB1_StRev_Data";
            }
            else
            {
                return "";
            }
        }




        /// <summary>
        /// Builds the second info-column header from a dictionary label, a colon and a space, and
        /// then the text for the active application from ApplicationText. An application number
        /// outside the table shows as "---" after the label.
        /// </summary>
        [DtmFunction("Text für die 2. Spalte im Info-Bereich")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("")]
        public override string SgHeaderTextCol2(DtmMethodArgument arg)
        {
            return arg.Dictionary.Text("2224") + ": " + ApplicationText(arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt, arg);
        }

        /// <summary>
        /// Maps an application number to display text by using it as an index into a fixed table of
        /// seven text ids, so valid input runs from 0 to 6. For example, app 1 looks up the table's
        /// second id through arg.Dictionary. When IsElDif is true, a second dictionary text is
        /// appended in parentheses after the looked-up text.
        /// </summary>
        [DtmFunction("Text für die Anwendung zur Anzeige im Info-Bereich")]
        [UsedVariables("")]
        [UsedFunctions("IsElDif")]
        public string ApplicationText(int app, DtmMethodArgument arg)
        {
            string[] TextT = new string[] {
                        "2913", // "Pressure",
                        "10139", // "Level",
                        "4331", // "Flow",
                        "2914", // "4 ... 20 mA current output",
                        "3517", // "2 x 4 ... 20 mA current output only with Level, sensors with screw process connection",
                        "57", // "Not adjustable or not relevant",
                        "UserA_sId_150317_105416" // "Distance"
                    };

            // This is the placeholder for numbers outside 0 to 6. The electronic-differential
            // suffix is added only after a real lookup, never to this placeholder.
            String res = "---";
            // The bounds check guards both ends, so a negative application value cannot index the
            // array.
            if (app >= 0 && app < TextT.Length)
            {
                res = arg.Dictionary.Text(TextT[app]);
                if (IsElDif(arg))
                {
                    res = res + " (" + arg.Dictionary.Text("userA_sId_130802_112018") + ")";
                }
            }
            return res;
        }

        /// <summary>
        /// Returns the format value for the device's physical-value unit. ff and pb devices store
        /// unit codes from the PB_FF table, so the code is first translated to its HART equivalent
        /// through UnitList.GetHartUnit. Every other bus type passes the stored code on unchanged.
        /// FormatInfo then derives the result, with 3 passed as its default.
        /// </summary>
        [DtmFunction("Formatierung für die eingestellte Geräteeinheit")]
        [UsedVariables("DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions("UnitList.GetHartUnit,FormatInfo")]
        public override int FormatInfoDeviceUnit(DtmMethodArgument arg)
        {
            int iUnit = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
            
            // Only ff and pb trigger the translation. HART variants and any other bus type use the
            // stored code as it is.
            ZalvarenSubDeviceId.BusTypes b = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).BusType;
            if (b == ZalvarenSubDeviceId.BusTypes.ff || b == ZalvarenSubDeviceId.BusTypes.pb)
            {
                UnitList UnitListObj = new UnitList(UnitList.Table.PB_FF);
                // After this step FormatInfo receives the translated code rather than the
                // bus-native one, so unit rules applied there work with one code table.
                iUnit = UnitListObj.GetHartUnit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
            }

            // This default is passed to FormatInfo. The other FormatInfo-based methods here use
            // the same 3, while FormatInfoFlowUnit works from its own base of 4.
            int def = 3;
            
            return FormatInfo(arg, iUnit, def);
        }
        /// <summary>
        /// Applies the same translation and FormatInfo call as FormatInfoDeviceUnit, but to a unit
        /// code the caller supplies instead of the stored device unit. The caller must pass the
        /// code in the bus-native table, because ff and pb codes are translated here. Passing an
        /// already translated code would translate it a second time.
        /// </summary>
        [DtmFunction("Formatierung für eine Geräteeinheit")]
        [UsedVariables("")]
        [UsedFunctions("UnitList.GetHartUnit,FormatInfo")]
        public int FormatInfoSelectedDeviceUnit(DtmMethodArgument arg, int deviceUnitId)
        {
            int iUnit = deviceUnitId;

            ZalvarenSubDeviceId.BusTypes b = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).BusType;
            if (b == ZalvarenSubDeviceId.BusTypes.ff || b == ZalvarenSubDeviceId.BusTypes.pb)
            {
                UnitList UnitListObj = new UnitList(UnitList.Table.PB_FF);
                iUnit = UnitListObj.GetHartUnit(deviceUnitId);
            }

            int def = 3;

            return FormatInfo(arg, iUnit, def);
        }

        /// <summary>
        /// Returns the format value for the stored pressure-value unit. It follows the same three
        /// steps: read the unit, translate it to HART for ff and pb devices, then call FormatInfo
        /// with default 3.
        /// </summary>
        [DtmFunction("Formatierung für die eingestellte Druckeinheit")]
        [UsedVariables("PressureValue_Unit")]
        [UsedFunctions("UnitList.GetHartUnit,FormatInfo")]
        public int FormatInfoPressureValueUnit(DtmMethodArgument arg)
        {
            int iUnit = arg.Variables.GetVariable("PressureValue_Unit").ValueInt;

            ZalvarenSubDeviceId.BusTypes b = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).BusType;
            if (b == ZalvarenSubDeviceId.BusTypes.ff || b == ZalvarenSubDeviceId.BusTypes.pb)
            {
                UnitList UnitListObj = new UnitList(UnitList.Table.PB_FF);
                iUnit = UnitListObj.GetHartUnit(arg.Variables.GetVariable("PressureValue_Unit").ValueInt);
            }

            int def = 3;
            
            return FormatInfo(arg, iUnit, def);
        }

        /// <summary>
        /// Returns the format value for the static pressure unit, using the same read,
        /// translate-on-fieldbus and FormatInfo steps as the pressure-value method.
        /// </summary>
        [DtmFunction("Formatierung für die eingestellte Druckeinheit")]
        [UsedVariables("SensorStaticPressureValue_Unit")]
        [UsedFunctions("UnitList.GetHartUnit,FormatInfo")]
        public int FormatInfoStaticPressureValueUnit(DtmMethodArgument arg)
        {
            int iUnit = arg.Variables.GetVariable("SensorStaticPressureValue_Unit").ValueInt;

            ZalvarenSubDeviceId.BusTypes b = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).BusType;
            if (b == ZalvarenSubDeviceId.BusTypes.ff || b == ZalvarenSubDeviceId.BusTypes.pb)
            {
                UnitList UnitListObj = new UnitList(UnitList.Table.PB_FF);
                iUnit = UnitListObj.GetHartUnit(arg.Variables.GetVariable("SensorStaticPressureValue_Unit").ValueInt);
            }

            int def = 3;

            return FormatInfo(arg, iUnit, def);
        }

        /// <summary>
        /// Variant for a caller-supplied pressure unit code. The code is translated for ff and pb
        /// devices exactly as the stored codes are, so the caller passes the bus-native code.
        /// </summary>
        [DtmFunction("Formatierung für eine Druckeinheit")]
        [UsedVariables("")]
        [UsedFunctions("UnitList.GetHartUnit,FormatInfo")]
        public int FormatInfoSelectedPressureValueUnit(DtmMethodArgument arg, int preasureUnitId)
        {
            int iUnit = preasureUnitId;

            ZalvarenSubDeviceId.BusTypes b = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).BusType;
            if (b == ZalvarenSubDeviceId.BusTypes.ff || b == ZalvarenSubDeviceId.BusTypes.pb)
            {
                UnitList UnitListObj = new UnitList(UnitList.Table.PB_FF);
                iUnit = UnitListObj.GetHartUnit(preasureUnitId);
            }

            int def = 3;

            return FormatInfo(arg, iUnit, def);
        }

        /// <summary>
        /// Returns the format value for the unit of the PA transducer block's first secondary
        /// value. The bus check still applies, so on a device whose bus is neither ff nor pb this
        /// code goes to FormatInfo untranslated.
        /// </summary>
        [DtmFunction("Formatierung für den eingestellten PA_TB1_AdjustedValueUnit_UnitCode")]
        [UsedVariables("PA_TB1_SecondaryValue1Unit_UnitCode")]
        [UsedFunctions("UnitList.GetHartUnit,FormatInfo")]
        public int FormatInfoPaSecValue1Unit(DtmMethodArgument arg)
        {
            int iUnit = arg.Variables.GetVariable("PA_TB1_SecondaryValue1Unit_UnitCode").ValueInt;

            ZalvarenSubDeviceId.BusTypes b = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).BusType;
            if (b == ZalvarenSubDeviceId.BusTypes.ff || b == ZalvarenSubDeviceId.BusTypes.pb)
            {
                UnitList UnitListObj = new UnitList(UnitList.Table.PB_FF);
                iUnit = UnitListObj.GetHartUnit(arg.Variables.GetVariable("PA_TB1_SecondaryValue1Unit_UnitCode").ValueInt);
            }

            int def = 3;

            return FormatInfo(arg, iUnit, def);
        }

        /// <summary>
        /// Counterpart of FormatInfoPaSecValue1Unit for the FF transducer block's first secondary
        /// value unit. It uses the same translation rule and default.
        /// </summary>
        [DtmFunction("Formatierung für den eingestellten FF_TB1_SecondaryValue1_Value")]
        [UsedVariables("FF_TB1_SecondaryValue1Unit_UnitCode")]
        [UsedFunctions("UnitList.GetHartUnit,FormatInfo")]
        public int FormatInfoFfSecValue1Unit(DtmMethodArgument arg)
        {
            int iUnit = arg.Variables.GetVariable("FF_TB1_SecondaryValue1Unit_UnitCode").ValueInt;

            ZalvarenSubDeviceId.BusTypes b = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).BusType;
            if (b == ZalvarenSubDeviceId.BusTypes.ff || b == ZalvarenSubDeviceId.BusTypes.pb)
            {
                UnitList UnitListObj = new UnitList(UnitList.Table.PB_FF);
                iUnit = UnitListObj.GetHartUnit(arg.Variables.GetVariable("FF_TB1_SecondaryValue1Unit_UnitCode").ValueInt);
            }

            int def = 3;

            return FormatInfo(arg, iUnit, def);
        }

        /// <summary>
        /// Computes the flow-unit format value locally instead of calling FormatInfo. After the
        /// same translation for ff and pb devices, the unit code selects an offset from a base of
        /// 4. Three codes give 2, a larger group gives 3, and the listed codes and all unlisted
        /// codes give 4. The user-defined unit 244 drops one step per decade of its base factor,
        /// and the result is clamped at zero.
        /// </summary>
        [DtmFunction("Formatierung für die eingestellte Geräteeinheit")]
        [UsedVariables("DeviceUnits_FlowUnit,UserDefinedUnitFlow_BaseFactor")]
        [UsedFunctions("UnitList.GetHartUnit")]
        public int FormatInfoFlowUnit(DtmMethodArgument arg)
        {
            int iUnit = arg.Variables.GetVariable("DeviceUnits_FlowUnit").ValueInt;

            ZalvarenSubDeviceId.BusTypes b = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).BusType;
            if (b == ZalvarenSubDeviceId.BusTypes.ff || b == ZalvarenSubDeviceId.BusTypes.pb)
            {
                UnitList UnitListObj = new UnitList(UnitList.Table.PB_FF);
                iUnit = UnitListObj.GetHartUnit(arg.Variables.GetVariable("DeviceUnits_FlowUnit").ValueInt);
            }

            // Every branch subtracts between 0 and 4 from this base, so the returned value always
            // lies between 0 and 4.
            int def = 4;
            int res = 0;
            // For ff and pb devices the switch sees HART codes at this point; for other buses it
            // sees the stored code unchanged.
            switch (iUnit)
            {
                case 70:
                case 71:
                case 72:
                    res = def - 2;
                    break;
                case 15:
                case 16:
                case 17:
                case 18:
                case 22:
                case 24:
                case 26:
                case 27:
                case 30:
                case 31:
                case 73:
                case 74:
                case 75:
                case 76:
                case 80:
                case 81:
                case 82:
                case 83:
                case 130:
                case 132:
                case 133:
                case 134:
                case 135:
                case 136:
                case 137:
                case 138:
                case 235:
                    res = def - 1;
                    break;
                // These listed codes yield the same 4 as the default branch.
                case 19: // UnitId_INcubICFeetPerMinute
                case 23: // UnitId_US_GallonsPerMinute
                case 25: // UnitId_Barrels_PerDay
                case 28: // UnitId_Proof_GallonPerDay
                case 29: // UnitId_DKpDDegree
                case 77: // UnitId_Ukg/Hour
                case 78: // UnitId_ccm/Hour
                case 79: // UnitId_us_bbl/Hour
                case 84: // UnitId_Proof_Gallon_H
                case 85: // UnitId_uk_Barrel_H
                case 86: // UnitId_US_Barrels_H
                case 87: // UnitId_Proof_Gallon_M
                case 88: // UnitId_Uk_Barrel_M
                case 131: // UnitId_Kg/h
                    res = def;
                    break;
                // The threshold checks run in rising order, and each later match overwrites the
                // earlier one, so the highest threshold reached wins. For a base factor of 250: at
                // least 10 gives 3, at least 100 gives 2, and 1000 is not reached, so the result
                // is 2. A factor of 50000 passes every check and gives 0. A factor of zero or
                // below gives 4.
                case 244:
                    double UserDefinedUnitFlow_BaseFactor = arg.Variables.GetVariable("UserDefinedUnitFlow_BaseFactor").ValueDbl;
                    if (UserDefinedUnitFlow_BaseFactor < 10)
                        res = def;
                    if (UserDefinedUnitFlow_BaseFactor >= 10)
                        res = def - 1;
                    if (UserDefinedUnitFlow_BaseFactor >= 100)
                        res = def - 2;
                    if (UserDefinedUnitFlow_BaseFactor >= 1000)
                        res = def - 3;
                    if (UserDefinedUnitFlow_BaseFactor >= 10000)
                        res = def - 4;
                    break;
                default:
                    res = def;
                    break;
            }

            // This keeps the result non-negative. With base 4 and at most 4 subtracted, the shown
            // branches cannot go below 0, so the clamp only matters if the base or an offset is
            // changed.
            if (res < 0)
                res = 0;

            return res;

        }

        /// <summary>
        /// Returns the format value for the density unit. Unlike the other unit methods, it applies
        /// no bus-type translation, so the stored code reaches FormatInfo unchanged on every bus.
        /// </summary>
        [DtmFunction("Formatierung für die eingestellte Geräteeinheit")]
        [UsedVariables("DeviceUnits_DensityUnit")]
        [UsedFunctions("FormatInfo")]
        public int FormatInfoDensityValueUnit(DtmMethodArgument arg)
        {
            int iUnit = arg.Variables.GetVariable("DeviceUnits_DensityUnit").ValueInt;

            int def = 3;

            return FormatInfo(arg, iUnit, def);
        }

        /// <summary>
        /// Runs after the scaling unit group is edited. It fetches the unit list for the new group
        /// and resets the scaling unit to the first entry of that list, so the stored unit belongs
        /// to the selected group. It relies on ScalingUnitsList returning at least one item for
        /// that group.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("UnitGroup_ScalingUnitGroup,Scaling_ScalingUnit")]
        [UsedFunctions("ScalingUnitsList")]
        public override void PostEditScalingUnitGroup(DtmMethodArgument arg)
        {
            // The list is built from the group value already stored, so this must run after the
            // group variable holds its new value; otherwise the unit is taken from the old group.
            SelectionList sl = ScalingUnitsList(arg, arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").ValueInt);
            arg.Variables.GetVariable("Scaling_ScalingUnit").ValueInt = sl.Items[0].NumValue;
            // Flags the unit as changed offline, because its value was rewritten here as a
            // consequence of the group edit and not entered directly.
            arg.Variables.GetVariable("Scaling_ScalingUnit").SetOfflineChanged();
        }

    
        /// <summary>
        /// Does the reverse of PostEditScalingUnitGroup: it finds which scaling unit group contains
        /// the stored scaling unit and writes that group number back. Groups 0 to 9 are searched in
        /// order, and every list is scanned fully. If a unit code appears in several groups, the
        /// highest-numbered group wins. A unit found in no group leaves the group at 0. The method
        /// always returns true.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("Scaling_ScalingUnit,UnitGroup_ScalingUnitGroup")]
        [UsedFunctions("")]
        public bool SetScalingUnitGroupSel(DtmMethodArgument arg)
        {
            int selUnit = 0;
            int selGroup = 0;

            selUnit = arg.Variables.GetVariable("Scaling_ScalingUnit").ValueInt;

            // The loop replaces this empty list on its first pass; only the lists returned by
            // ScalingUnitsList are inspected.
            SelectionList list = new SelectionList();
            // The bound of 10 limits the search to group numbers 0 through 9; a unit that exists
            // only in a higher group is never matched.
            for (int i = 0; i < 10; i++)
            {
                list = ScalingUnitsList(arg, i);
                for (int j = 0; j < list.Items.Count; j++)
                {
                    if (selUnit == list.Items[j].NumValue)
                    {
                        selGroup = i;
                    }
                }
            }

            // setting the values:
            InstanceVariable Var = arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup");
            // Besides the value, the status is set to all data loaded and the modified flag is
            // cleared. The derived group is therefore recorded as loaded data, not as a user
            // change, unlike the offline-changed flag set on the unit in PostEditScalingUnitGroup.
            Var.ValueInt = selGroup;
            Var.Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            Var.Modified = 0;
            
            return true;
        }
        /// <summary>
        /// Returns true only when the unit-limitation variable exists and holds exactly 2. A
        /// missing variable or any other value gives false, so a device without this variable
        /// counts as not limited to SI units.
        /// </summary>
        [DtmFunction("Prüft ob das Gerät die Begrenzung auf SI-Einheiten unterstützt")]
        [UsedVariables("DeviceConfig_General_UnitLimitation")]
        [UsedFunctions("")]
        public override bool CheckSiUnit(DtmMethodArgument arg)
        {
            bool retVal = false;
            InstanceVariable Var = arg.Variables.GetVariable("DeviceConfig_General_UnitLimitation");
            if (Var != null)
            {
                if (Var.ValueInt == 2) //Limit to SI-Units
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Offers the second output only for HART devices whose additional-electronics type string
        /// is not null. Any string, including an empty one, counts as present. For non-HART devices
        /// the variable is never read, because &amp;&amp; stops after IsHart returns false.
        /// </summary>
        [DtmFunction("Prüft ob ein zweiter Stromausgang möglich ist")]
        [UsedVariables("DeviceConfig_AdditionalElectronicsType")]
        [UsedFunctions("")]
        public override bool ShowConfigurationOutput2(DtmMethodArgument arg)
        {
            bool ret = false;
            ZalvarenSubDeviceId subDeviceId;
            subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            if (IsHart(arg) && arg.Variables.GetVariable("DeviceConfig_AdditionalElectronicsType").ValueStr != null)
            {
                ret = true;
            }

            return ret;
        }

        #region SetLabelValue()
        /// <summary>
        /// Funktion die Setzt die Label  abhängig von der aktiven Anwendung.
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>Gibt die richtige Textid als sid entsprechend der activen Application zurück.</returns>
        [DtmFunction("Label für den physikalischen Messwert")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsElDif,IsDif,IsDistanceUnit")]
        public String SetLabelValuePhys(DtmMethodArgument arg)
        {
            // Picks the text id for the physical-value label along two axes. The bus type chooses
            // between numeric dictionary ids for the three HART variants and named ids for pb and
            // ff, and the active application chooses within each set. Any other bus type, or an
            // application outside 0 to 6, leaves "0". For Flow and Not-adjustable, devices matched
            // by IsElDif or IsDif get the same id as Level.
            bool isEL = IsElDif(arg);
            bool isDif = IsDif(arg);
            string LabelSid = "0";
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            switch (subDeviceId.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.hart4L: //4..20 mA Strommessung (für Vegabar)
                case ZalvarenSubDeviceId.BusTypes.hart2L1: //2 x 4..20 mA (nur für Level-Geräte im Schraubgehäuse)
                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                    switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
                    {
                        case 0: //Pressure
                            LabelSid = "2913";
                            break;
                        case 4: //4..20mA
                            LabelSid = "131";
                            break;
                        case 1: //Level
                            LabelSid = "10139";
                            break;
                        case 3: //2x 4..20mA
                            LabelSid = "2914";
                            break;
                        case 5: //Flow
                            if (isEL || isDif)
                            {
                                LabelSid = "10139";
                            }
                            else
                            {
                                LabelSid = "10144";
                            }
                            break;
                        case 6: //Distance
                            LabelSid = "2003"; //Beziehung 0 - 10006: "Distance" ;
                            break;
                        // The distance-unit test runs before the differential test, so a
                        // differential device with a distance unit still gets the distance id. For
                        // example, with isDif true and a distance unit set, the result is "2003".
                        case 2: //Not adjustable
                            if (IsDistanceUnit(arg))
                            {
                                LabelSid = "2003"; //Beziehung 0 - 10006: "Distance" ;
                            }
                            else if (isEL || isDif)
                            {
                                LabelSid = "10139";
                            }
                            else
                            {
                                LabelSid = "10144"; //Beziehung 0 - 10006 : "Massenstrom" ;
                            }
                            break;
                    }
                    break;
                case ZalvarenSubDeviceId.BusTypes.pb:
                case ZalvarenSubDeviceId.BusTypes.ff:
                    switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
                    {
                        case 0: //Pressure
                            LabelSid = "userA_sId_140206_154738";
                            break;
                        case 4: //4..20mA
                            LabelSid = "userA_sId_131030_141706";
                            break;
                        case 1: //Level
                            LabelSid = "userA_sId_131030_141205";
                            break;
                        case 3: //2x 4..20mA
                            LabelSid = "userA_sId_131030_142123";
                            break;
                        case 5: //Flow
                            if (isEL || isDif)
                            {
                                LabelSid = "userA_sId_131030_141205";
                            }
                            else
                            {
                                LabelSid = "userA_sId_131030_134730";
                            }
                            break;
                        case 6: //Distance
                            LabelSid = "userA_sId_131030_140649";
                            break;
                        // The branch order here matches the HART block: distance unit first, then
                        // the differential test, then the remaining id.
                        case 2: //Not adjustable
                            if (IsDistanceUnit(arg))
                            {
                                LabelSid = "userA_sId_131030_140649";
                            }
                            else if (isEL || isDif)
                            {
                                LabelSid = "userA_sId_131030_141205";
                            }
                            else
                            {
                                LabelSid = "userA_sId_131030_134730";
                            }
                            break;
                    }
                    break;
            }

            return LabelSid;
        }

        /// <summary>
        /// Funktion die Setzt die Label  abhängig von der aktiven Anwendung.
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>Gibt die richtige Textid als sid entsprechend der activen Application zurück.</returns>
        [DtmFunction("Label für den physikalischen Messwert")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsElDif,IsDif,IsDistanceUnit")]
        public String SetLabelValuePercent(DtmMethodArgument arg)
        {
            // Uses the same structure as SetLabelValuePhys, but for the percent label. All three
            // HART variants return one fixed id whatever the application, so the application and
            // differential checks matter only for pb and ff. Other bus types and out-of-range
            // applications return "0".
            bool isEL = IsElDif(arg);
            bool isDif = IsDif(arg);
            string LabelSid = "0";
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            switch (subDeviceId.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.hart4L: //4..20 mA Strommessung (für Vegabar)
                case ZalvarenSubDeviceId.BusTypes.hart2L1: //2 x 4..20 mA (nur für Level-Geräte im Schraubgehäuse)
                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                    LabelSid = "9";
                    break;
                case ZalvarenSubDeviceId.BusTypes.pb:
                case ZalvarenSubDeviceId.BusTypes.ff:
                    switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
                    {
                        case 0: //Pressure
                            LabelSid = "userA_sId_140207_085245";
                            break;
                        case 4: //4..20mA
                            LabelSid = "userA_sId_140123_081823";
                            break;
                        case 1: //Level
                            LabelSid = "userA_sId_131030_141341";
                            break;
                        case 3: //2x 4..20mA
                            LabelSid = "userA_sId_140123_081702";
                            break;
                        case 5: //Flow
                            if (isEL || isDif)
                            {
                                LabelSid = "userA_sId_131030_141341";
                            }
                            else
                            {
                                LabelSid = "userA_sId_131030_140254";
                            }
                            break;
                        case 6: //Distance
                            LabelSid = "userA_sId_131030_140916";
                            break;
                        // As in the physical label, a distance unit takes priority over the
                        // differential test when the application is Not-adjustable.
                        case 2: //Not adjustable
                            if (IsDistanceUnit(arg))
                            {
                                LabelSid = "userA_sId_131030_140916";
                            }
                            else if (isEL || isDif)
                            {
                                LabelSid = "userA_sId_131030_141341";
                            }
                            else
                            {
                                LabelSid = "userA_sId_131030_140254";
                            }
                            break;
                    }
                    break;
            }

            return LabelSid;
        }
        /// <summary>
        /// Funktion die Setzt die Label  abhängig von der aktiven Anwendung.
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>Gibt die richtige Textid als sid entsprechend der activen Application zurück.</returns>
        [DtmFunction("Label für den physikalischen Messwert")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsElDif,IsDif,IsDistanceUnit")]
        public String SetLabelValueLinPercent(DtmMethodArgument arg)
        {
            // Provides the linearised-percent label with the same rules as SetLabelValuePercent.
            // HART variants get one fixed id, pb and ff branch on the active application and the
            // differential checks, and anything unmatched returns "0".
            bool isEL = IsElDif(arg);
            bool isDif = IsDif(arg);
            string LabelSid = "0";
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            switch (subDeviceId.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.hart4L: //4..20 mA Strommessung (für Vegabar)
                case ZalvarenSubDeviceId.BusTypes.hart2L1: //2 x 4..20 mA (nur für Level-Geräte im Schraubgehäuse)
                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                    LabelSid = "11";
                    break;
                case ZalvarenSubDeviceId.BusTypes.pb:
                case ZalvarenSubDeviceId.BusTypes.ff:
                    switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
                    {
                        case 0: //Pressure
                            LabelSid = "userA_sId_140207_085835";
                            break;
                        case 4: //4..20mA
                            LabelSid = "userA_sId_131030_142039";
                            break;
                        case 1: //Level
                            LabelSid = "userA_sId_131030_141517";
                            break;
                        case 3: //2x 4..20mA
                            LabelSid = "userA_sId_140123_081626";
                            break;
                        case 5: //Flow
                            if (isEL || isDif)
                            {
                                LabelSid = "userA_sId_131030_141517";
                            }
                            else
                            {
                                LabelSid = "userA_sId_131030_140349";
                            }
                            break;
                        case 6: //Distance
                            LabelSid = "userA_sId_131030_141023";
                            break;
                        case 2: //Not adjustable
                            if (IsDistanceUnit(arg))
                            {
                                LabelSid = "userA_sId_131030_141023";
                            }
                            else if (isEL || isDif)
                            {
                                LabelSid = "userA_sId_131030_141517";
                            }
                            else
                            {
                                LabelSid = "userA_sId_131030_140349";
                            }
                            break;
                    }
                    break;
            }

            return LabelSid;
        }
        /// <summary>
        /// Funktion die Setzt die Label  abhängig von der aktiven Anwendung.
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>Gibt die richtige Textid als sid entsprechend der activen Application zurück.</returns>
        [DtmFunction("Label für den physikalischen Wert des oberen Abgleichpunkts")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsDistanceUnit")]
        public String SetLabelIdPeak(DtmMethodArgument arg)
        {
            // Chooses the peak-value label from the active application alone. It ignores the bus
            // type and the differential checks, so every bus gets the same ids. Level and Flow
            // share one id. Not-adjustable uses the Distance id when IsDistanceUnit is true. An
            // application outside 0 to 6 returns "0".
            string LabelSid = "0";
            switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
            {
                case 0: //Pressure
                    LabelSid = "userA_sId_130611_140612"; // Peak Pressure ;
                    break;
                case 1: //Level
                case 5: //Flow
                    LabelSid = "userA_sId_130611_140627"; // Peak Level;
                    break;
                case 4: //4..20mA
                    LabelSid = "userA_sId_130925_075336"; // Peak Current;
                    break;
                case 3: //2x 4..20mA
                    LabelSid = "userA_sId_130925_075800"; // Peak Current (form 2. Current Output) ;
                    break;
                case 6: //Distance
                    LabelSid = "userA_sId_130708_113843"; // Peak Distance ;
                    break;
                case 2: //Not adjustable
                    if (IsDistanceUnit(arg))
                    {
                        LabelSid = "userA_sId_130708_113843"; // Peak Distance ;
                    }
                    else
                    {
                        LabelSid = "UserB_sId_130604_155335"; // Peak Value;
                    }
                    break;
            }

            return LabelSid;
        }

        /// <summary>
        /// Funktion die Setzt die Label  abhängig von der aktiven Anwendung.
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>Gibt die richtige Textid als sid entsprechend der activen Application zurück.</returns>
        [DtmFunction("Label für den physikalischen Wert des oberen Abgleichpunkts")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsElDif,IsDistanceUnit")]
        public String SetLabelIdPeakActual(DtmMethodArgument arg)
        {
            // Provides the label for the current peak value, using the same mapping rules as
            // SetLabelIdPeak. Level and Flow share an id, Not-adjustable follows IsDistanceUnit,
            // and unknown applications give "0". Only IsDistanceUnit is called here.
            string LabelSid = "0";
            switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
            {
                case 0: //Pressure
                    LabelSid = "userA_sId_130611_140830"; //Peak Pressure (act.)
                    break;
                case 1: //Level
                case 5: //Flow
                    LabelSid = "userA_sId_130611_140846"; //Peak Level (act.)
                    break;
                case 4: //4..20mA
                    LabelSid = "userA_sId_130924_160428"; //Peak Current (act.)
                    break;
                case 3: //2x 4..20mA
                    LabelSid = "userA_sId_130924_160610"; //Peak Current (from 2. Current Output) (act.)
                    break;
                case 6: //Distance
                    LabelSid = "userA_sId_130322_161050"; //Peak Distance (act.)
                    break;
                case 2: //Not adjustable
                    if (IsDistanceUnit(arg))
                    {
                        LabelSid = "userA_sId_130322_161050"; //Peak Distance (act.)
                    }
                    else
                    {
                        LabelSid = "userA_sId_130611_140815"; //Peak Value (act.)
                    }
                    break;
            }

            return LabelSid;
        }

        /// <summary>
        /// Funktion die Setzt die Label  abhängig von der aktiven Anwendung.
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>Gibt die richtige Textid als sid entsprechend der activen Application zurück.</returns>
        [DtmFunction("Label für den physikalischen Wert des oberen Abgleichpunkts")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsDistanceUnit")]
        public String SetAdjustLabelIdMaxPhys(DtmMethodArgument arg)
        {
            // Returns the label id for the upper adjustment point. Pressure, Level and Flow share
            // one id. Not-adjustable uses that id too, unless a distance unit is set, in which
            // case it uses the Distance id. Unknown applications return "0".
            string LabelSid = "0";
            switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
            {
                case 0: //Pressure
                case 1: //Level
                case 5: //Flow
                    LabelSid = "userA_sId_46"; //Pressure max. hPa
                    break;
                case 2: //Not adjustable
                    if (IsDistanceUnit(arg))
                    {
                        LabelSid = "userA_sId_130611_103650"; //Distance at max. pressure
                    }
                    else
                    {
                        LabelSid = "userA_sId_46"; //Pressure max. hPa
                    }
                    break;
                case 3: //2x 4..20mA
                    LabelSid = "userA_sId_130605_133108"; //5 Mpa = 20 mA Current H-Value:
                    break;
                case 4: //4..20mA
                    LabelSid = "userA_sId_130527_103738"; //Value for max. current Hexa / Decimal:
                    break;
                case 6: //Distance
                    LabelSid = "userA_sId_130611_103650"; //Distance at max. pressure
                    break;
            }

            return LabelSid;
        }

        /// <summary>
        /// Funktion die Setzt die Label  abhängig von der aktiven Anwendung.
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>Gibt die richtige Textid als sid entsprechend der activen Application zurück.</returns>
        [DtmFunction("Label für den physikalischen Wert des unteren Abgleichpunkts")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsDistanceUnit")]
        public String SetAdjustLabelIdMinPhys(DtmMethodArgument arg)
        {
            // Counterpart of SetAdjustLabelIdMaxPhys for the lower adjustment point, with the same
            // grouping of applications and the same distance-unit switch for Not-adjustable.
            string LabelSid = "0";
            switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
            {
                case 0: //Pressure
                case 1: //Level
                case 5: //Flow
                    LabelSid = "userA_sId_47"; //Pressure min. hPa
                    break;
                case 2: //Not adjustable
                    if (IsDistanceUnit(arg))
                    {
                        LabelSid = "userA_sId_130611_103304"; //Distance at min. pressure
                    }
                    else
                    {
                        LabelSid = "userA_sId_47"; //Pressure min. hPa
                    }
                    break;
                case 4: //4..20mA
                    LabelSid = "userA_sId_130527_105550"; //Value for min. current Hexa / Decimal:
                    break;
                case 3: //2x 4..20mA
                    LabelSid = "userA_sId_130605_133539"; //-5 Mpa = 4 mA  Current L-Value:
                    break;
                case 6: //Distance
                    LabelSid = "userA_sId_130611_103304"; //Distance at min. pressure
                    break;
            }

            return LabelSid;
        }

        /// <summary>
        /// Funktion die Setzt die Label  abhängig von der aktiven Anwendung.
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>Gibt die richtige Textid als sid entsprechend der activen Application zurück.</returns>
        [DtmFunction("Label für den max. physikalischen Wert des Schleppzeigers")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsDistanceUnit")]
        public String SetMinMaxMaxPhysLabelId(DtmMethodArgument arg)
        {
            // Returns the label id for the maximum of the min/max pointer. Level and Flow share an
            // id. Not-adjustable, Distance and the 2x current application reuse the ids from
            // SetAdjustLabelIdMaxPhys, so changing one of those ids affects both labels.
            string LabelSid = "0";
            switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
            {
                case 0: //Pressure
                    LabelSid = "userA_sId_130611_142739"; //Pressure max. act. hPa ;
                    break;
                case 2: //Not adjustable
                    if (IsDistanceUnit(arg))
                    {
                        LabelSid = "userA_sId_130611_103650"; //Distance at max. pressure
                    }
                    else
                    {
                        LabelSid = "userA_sId_46"; //Pressure max. hPa
                    }
                    break;
                case 1: //Level
                case 5: //Flow
                    LabelSid = "userA_sId_130611_142833"; //Level max. act. m
                    break;
                case 3: //2x 4..20mA
                    LabelSid = "userA_sId_130605_133108"; //5 Mpa = 20 mA Current H-Value:
                    break;
                case 4: //4..20mA
                    LabelSid = "userA_sId_130605_133406"; //Pressure for 20 mA (max. act.):
                    break;
                case 6: //Distance
                    LabelSid = "userA_sId_130611_103650"; //Distance at max. pressure
                    break;
            }

            return LabelSid;
        }

        /// <summary>
        /// Funktion die Setzt die Label  abhängig von der aktiven Anwendung.
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>Gibt die richtige Textid als sid entsprechend der activen Application zurück.</returns>
        [DtmFunction("Label für den min. physikalischen Wert des Schleppzeigers")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsDistanceUnit")]
        public String SetMinMaxMinPhysLabelId(DtmMethodArgument arg)
        {
            // Counterpart of SetMinMaxMaxPhysLabelId for the minimum. It reuses the lower
            // adjustment-point ids for Not-adjustable, Distance and the 2x current application.
            string LabelSid = "0";
            switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
            {
                case 0: //Pressure
                    LabelSid = "userA_sId_130611_142931"; //Pressure min. act. hPa ;
                    break;
                case 2: //Not adjustable
                    if (IsDistanceUnit(arg))
                    {
                        LabelSid = "userA_sId_130611_103304"; //Distance at min. pressure
                    }
                    else
                    {
                        LabelSid = "userA_sId_47"; //Pressure min. hPa
                    }
                    break;
                case 1: //Level
                case 5: //Flow
                    LabelSid = "userA_sId_130611_142946"; //Level min. act. m
                    break;
                case 3: //2x 4..20mA
                    LabelSid = "userA_sId_130605_133539"; //-5 Mpa = 4 mA Current L-Value:
                    break;
                case 4: //4..20mA
                    LabelSid = "userA_sId_130605_133554"; //Pressure for 4 mA (min. act.):
                    break;
                case 6: //Distance
                    LabelSid = "userA_sId_130611_103304"; //Distance at min. pressure
                    break;
            }

            return LabelSid;
        }

        /// <summary>
        /// Funktion die Setzt die Label  abhängig von der aktiven Anwendung.
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>Gibt die richtige Textid als sid entsprechend der activen Application zurück.</returns>
        [DtmFunction("Label für das Datum min. physikalischen Wert des Schleppzeigers")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsDistanceUnit,IsElDif")]
        public String SetMinMaxMinTimeLabelId(DtmMethodArgument arg)
        {
            // Returns the label id for the date of the minimum pointer value. Level and both
            // current applications share one id. Flow uses that id only when IsElDif is true;
            // otherwise it uses the same id as Not-adjustable without a distance unit. Because
            // only IsElDif is consulted, a device matched by IsDif alone takes the fallback id
            // here.
            string LabelSid = "0";
            switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
            {
                case 0: //Pressure 
                    LabelSid = "userA_sId_130611_143101"; //Pressure min. act. hPa ;
                    break;
                case 2: //Not adjustable
                    if (IsDistanceUnit(arg))
                    {
                        LabelSid = "userA_sId_130611_103434"; //Distance at min. pressure @(date '@v' = '-'?'':'@v')@
                    }
                    else
                    {
                        LabelSid = "UserB_sId_130604_162859"; //Value at min. pressure
                    }
                    break;
                case 1: //Level
                case 3: //2x 4..20mA
                case 4: //4..20mA
                    LabelSid = "userA_sId_130611_143116"; //Level min. act. m
                    break;
                case 5: //Flow
                    if (IsElDif(arg))
                    {
                        LabelSid = "userA_sId_130611_143116"; //Level min. act. m
                    }
                    else
                    {
                        LabelSid = "UserB_sId_130604_162859"; //Value at min. pressure
                    }
                    break;
                case 6: //Distance
                    LabelSid = "userA_sId_130611_103434"; //Distance at min. pressure @(date '@v' = '-'?'':'@v')@
                    break;
            }

            return LabelSid;
        }

        /// <summary>
        /// Funktion die Setzt die Label  abhängig von der aktiven Anwendung.
        /// </summary>
        /// <param name="arg">DtmMethodArgument</param>
        /// <returns>Gibt die richtige Textid als sid entsprechend der activen Application zurück.</returns>
        [DtmFunction("Label für das Datum max. physikalischen Wert des Schleppzeigers")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsDistanceUnit,IsElDif")]
        public String SetMinMaxMaxTimeLabelId(DtmMethodArgument arg)
        {
            // Counterpart of SetMinMaxMinTimeLabelId for the date of the maximum. It uses the same
            // grouping, and Flow again depends on IsElDif alone.
            string LabelSid = "0";
            switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
            {
                case 0: //Pressure
                    LabelSid = "userA_sId_130611_143215"; //Pressure max. act. hPa ;
                    break;
                case 2: //Not adjustable
                    if (IsDistanceUnit(arg))
                    {
                        LabelSid = "userA_sId_130611_103601"; //Distance at max. pressure
                    }
                    else
                    {
                        LabelSid = "UserB_sId_130604_162929"; //Value at max. pressure
                    }
                    break;
                case 1: //Level
                case 3: //2x 4..20mA
                case 4: //4..20mA
                    LabelSid = "userA_sId_130611_143229"; //Level max. act. m
                    break;
                case 5: //Flow
                    if (IsElDif(arg))
                    {
                        LabelSid = "userA_sId_130611_143229"; //Level max. act. 
                    }
                    else
                    {
                        LabelSid = "UserB_sId_130604_162929"; //Value at max. pressure
                    }
                    break;
                case 6: //Distance                   
                    LabelSid = "userA_sId_130611_103601"; //Distance at max. pressure
                    break;
            }

            return LabelSid;
        }
        #endregion

        /// <summary>
        /// Returns true only when the slave-active variable holds exactly 1; 0 or any other value
        /// gives false. Many label, image-independent and visibility methods branch on this result.
        /// </summary>
        [DtmFunction("Werden für die Differenzdruckmessung zwei Sensoren verwendet?")]
        [UsedVariables("SensorSystemConfig_IsSlaveActive")]
        [UsedFunctions("")]
        public bool IsElDif(DtmMethodArgument arg)
        {
            bool result = false;

            if (arg.Variables.GetVariable("SensorSystemConfig_IsSlaveActive").ValueInt == 1)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Prüft ob der Wert unter Einbaurichtung umgekehrte El. Differenzdruck anzeigt werden soll
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Werden für die Differenzdruckmessung zwei Sensoren verwendet?")]
        [UsedVariables("")]
        [UsedFunctions("IsElDif")]
        public bool IsNotElDif(DtmMethodArgument arg)
        {
            // Negation of IsElDif, for conditions that need the opposite result by name.
            return !IsElDif(arg);
        }

        /// <summary>
        /// Decides from the context's device type id string alone and reads no variable. Only the
        /// five listed ids return true. The comparison is exact, so any other id, including one
        /// with extra characters, gives false.
        /// </summary>
        [DtmFunction("Gerätetyp Dif")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsDif(DtmMethodArgument arg)
        {
            switch (arg.Context.DeviceTypeId)
            {
                case "80180": //Bar01_mech
                case "81180": //Bar61_mech
                case "81181": //Bar62_mech
                case "82180": //Bar62_mech
                case "84180": //Bar62_mech
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Block für die Differenzdruckmessung "Mechanischer Differenzdruck". 
        /// Werden für die Differenzdruckmessung zwei Sensoren verwendet wird der Block angezeigt.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Gerätetyp Dif")]
        [UsedVariables("")]
        [UsedFunctions("IsDif")]
        public bool IsNotDif(DtmMethodArgument arg)
        {
            return !IsDif(arg);
        }

        /// <summary>
        /// True for a device type matched by IsDif or for an active slave sensor. IsDif is
        /// evaluated first, so the slave variable is not read when the type id already matches.
        /// </summary>
        [DtmFunction("mechanischer oder elektronischer Dif Sensor")]
        [UsedVariables("")]
        [UsedFunctions("IsDif,IsElDif")]
        public bool IsDifOrEldif(DtmMethodArgument arg)
        {
            return IsDif(arg) || IsElDif(arg);
        }

        /// <summary>
        /// Applies the same two checks as IsDifOrEldif and negates the result by De Morgan's rule:
        /// true only when neither check holds.
        /// </summary>
        [DtmFunction("mechanischer oder elektronischer Dif Sensor")]
        [UsedVariables("")]
        [UsedFunctions("IsDif,IsElDif")]
        public bool IsNotDifOrEldif(DtmMethodArgument arg)
        {
            return !IsDif(arg) && !IsElDif(arg);
        }

        /// <summary>
        /// Returns true only when the barometer-connected variable is exactly 1; any other value
        /// gives false.
        /// </summary>
        [DtmFunction("El. Differenzdruck nicht möglich bei Klimakompensierte Druckmesszelle")]
        [UsedVariables("SensorSystemTopology_IsBarometerConnected")]
        [UsedFunctions("")]
        public bool IsBarometerConnected(DtmMethodArgument arg)
        {
            bool result = false;
            if (arg.Variables.GetVariable("SensorSystemTopology_IsBarometerConnected").ValueInt == 1) //Es liegt eine Klimakompensierte Druckmesszelle vor
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Defaults to true and becomes false only when three conditions hold together: neither
        /// differential check matches, the DTM is online, and the master sensor type is 81, 82 or
        /// 83. For example, an online device of type 82 with no slave active gives false, and the
        /// same device offline gives true. Differential devices always give true.
        /// </summary>
        [DtmFunction("Gerätetyp Bar 81 oder Bar 82 (nur im Online-Mode) ")]
        [UsedVariables("SensorSystemInfoMaster_Type")]
        [UsedFunctions("IsOnline,IsNotDifOrEldif")]
        public bool IsBarIdFlow(DtmMethodArgument arg)
        {
            bool result = true;
            // IsNotDifOrEldif runs first, so IsOnline and the sensor type are only consulted for
            // non-differential devices.
            if (IsNotDifOrEldif(arg) && IsOnline(arg))
            {
                if (arg.Variables.GetVariable("SensorSystemInfoMaster_Type").ValueInt == 81 ||
                    arg.Variables.GetVariable("SensorSystemInfoMaster_Type").ValueInt == 82 ||
                    arg.Variables.GetVariable("SensorSystemInfoMaster_Type").ValueInt == 83)
                { 
                    result = false; //Durchfluss wird angezeigt.
                }
            }
            return result;
        }

        [DtmFunction("Gerätetyp Bar 86 oder Bar 87 (nur im Online-Mode) ")]
        [UsedVariables("SensorSystemInfoMaster_Type")]
        [UsedFunctions("IsOnline,IsNotDifOrEldif")]
        public bool IsBarIdPressure(DtmMethodArgument arg)
        {
            // Starts from the opposite default: devices matched by IsDif or IsElDif give false.
            // Non-differential devices give true, unless they are online and report sensor type 86
            // or 87, which gives false. Offline the sensor type is not read, so every
            // non-differential device returns true there.
            bool result = false;
            if (IsNotDifOrEldif(arg))
                {
                result = true;
                if (IsOnline(arg))
                {
                    if (arg.Variables.GetVariable("SensorSystemInfoMaster_Type").ValueInt == 86 ||
                        arg.Variables.GetVariable("SensorSystemInfoMaster_Type").ValueInt == 87)
                    {
                        result = false; //Durchfluss wird angezeigt.
                    }
                }
            }
            return result;
        }




    }
}
