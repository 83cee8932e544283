/*
 * Overrides the parameter name and number getters of P3Functions and drives the flow linearisation
 * pages of a setup assistant. The name getters choose by bus type, IsPuls, ScalingVisible or
 * IsFlex, while most return a fixed name. The assistant part builds selection lists whose item
 * keys come back as variable values: the preselection decides which channel types
 * FlowOpenChannelTypeList offers, and the chosen FlowOpenChannelType then decides
 * LinearisationTypeSel and the unit corrections made when the page is left. Label methods look up
 * captions per channel type. The formula page computes a 32-point linearisation table plus the
 * scaled range and writes them to the HART or the PA_FB1 variables, marking each with
 * SetOfflineChanged.
 */
#region

using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3PulsFlexFunctions : P3Functions
    {
        /// <summary>
        /// Picks the name of the variable that holds the lower scaling value. The two fieldbus
        /// types each have a fixed output-scale name, and every other bus type is split first by
        /// IsPuls and then by ScalingVisible. For example, a pb device yields
        /// PA_FB1_OutScale_LoScale. A device on another bus that fails IsPuls but passes
        /// ScalingVisible yields Level_Scaling_MinScaledValue.
        /// </summary>
        [DtmFunction("Parametername für min. Skalierungswert abhängig vom Bustyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameMinScale(DtmMethodArgument arg)
        {
            string parName = "";
            // The bus type is decoded from the context's DeviceTypeId, so the result depends on
            // the device type and, in the default branch only, also on ScalingVisible.
            ZalvarenSubDeviceId devtype = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            switch (devtype.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                    parName = "PA_FB1_OutScale_LoScale";
                    break;
                case ZalvarenSubDeviceId.BusTypes.ff:
                    parName = "FF_FB1_OutScale_LoScale";
                    break;
                // Default covers every bus type other than pb and ff. IsPuls is tested first, so a
                // device passing it gets MinScaledValue even when ScalingVisible would also hold.
                default:
                    if (IsPuls(devtype))
                    {
                        parName = "MinScaledValue";
                    }
                    else if (ScalingVisible(arg))
                    {
                        parName = "Level_Scaling_MinScaledValue";
                    }
                    else
                    {
                        // Interface_Scaling is the fallback when neither IsPuls nor ScalingVisible
                        // holds.
                        parName = "Interface_Scaling_MinScaledValue";
                    }
                    break;
            }

            // parName never comes back empty, because every path through the switch assigns one of
            // the literals.
            return parName;
        }

        /// <summary>
        /// Mirrors GetParNameMinScale branch for branch and returns the HiScale and MaxScaledValue
        /// counterparts. Both methods must be changed together so the minimum and maximum names
        /// keep pointing at the same parameter family.
        /// </summary>
        [DtmFunction("Parametername für max. Skalierungswert abhängig vom Bustyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameMaxScale(DtmMethodArgument arg)
        {
            string parName = "";
            ZalvarenSubDeviceId devtype = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            switch (devtype.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                    parName = "PA_FB1_OutScale_HiScale";
                    break;
                case ZalvarenSubDeviceId.BusTypes.ff:
                    parName = "FF_FB1_OutScale_HiScale";
                    break;
                default:
                    // Same decision order as the minimum variant: IsPuls before ScalingVisible.
                    if (IsPuls(devtype))
                    {
                        parName = "MaxScaledValue";
                    }
                    else if (ScalingVisible(arg))
                    {
                        parName = "Level_Scaling_MaxScaledValue";
                    }
                    else
                    {
                        parName = "Interface_Scaling_MaxScaledValue";
                    }
                    break;
            }

            return parName;
        }

        [DtmFunction("Parametername für Geräteeinheit zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameDeviceUnit()
        {
            // Unlike the scale names, the unit name does not depend on the bus type.
            return "DeviceUnit";
        }

        /// <summary>
        /// The four adjustment getters return fixed names with no device or bus check, pairing the
        /// physical values with their percent counterparts.
        /// </summary>
        [DtmFunction("Parametername für Max. Abgleichwert zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameMaxPhysicalValue()
        {
            return "Level_AdjustmentData_MaxPhysicalValue";
        }

        [DtmFunction("Parametername für Min. Abgleichwert zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameMinPhysicalValue()
        {
            return "Level_AdjustmentData_MinPhysicalValue";
        }

        [DtmFunction("Parametername für Max. Abgleichwert in % zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameMaxPercentValue()
        {
            return "Level_AdjustmentData_MaxPercentValue";
        }

        [DtmFunction("Parametername für Min. Abgleichwert in % zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameMinPercentValue()
        {
            return "Level_AdjustmentData_MinPercentValue";
        }

        [DtmFunction("Parametername für Parameterreset")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameResetType()
        {
            return "ResetSel";
        }

        /// <summary>
        /// The three add-on electronics getters share the AddElectronics_ prefix and, like the
        /// adjustment names, ignore the device type.
        /// </summary>
        [DtmFunction("Parametername für die Seriennummer der Zusatzelektronik")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameAddElectronicsSerialNo()
        {
            return "AddElectronics_ElectronicsSerialNo";
        }

        [DtmFunction("Parametername für die Elektronikvariante der Zusatzelektronik")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameAddElectronicsVariant()
        {
            return "AddElectronics_ElectronicsVariant";
        }

        [DtmFunction("Parametername für die Elektronikvariante-Index der Zusatzelektronik")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameAddElectronicsVariantIndex()
        {
            return "AddElectronics_ElectronicsVariantIndex";
        }

        /// <summary>
        /// Returns a parameter number rather than a name: 148 when IsFlex holds for the context's
        /// DeviceTypeId, and 234 otherwise.
        /// </summary>
        [DtmFunction("gibt den Parameter für die aktuelle Systemzeit an")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override int GetParNoSystemTime(DtmMethodArgument arg)
        {
            // The 0 start value is never returned, since both branches assign.
            int parNo = 0;

            if (IsFlex(arg.Context.DeviceTypeId))
            {
                parNo = 148;
            }
            else
            {
                parNo = 234;
            }                

            return parNo;
        }

        /// <summary>
        /// Uses the same IsFlex split as GetParNoSystemTime and gives 150 or 235. The time number
        /// and the time-format number of one device therefore always come from the same branch.
        /// </summary>
        [DtmFunction("gibt den Parameter für das aktuelle Systemzeitformat an")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override int GetParNoSystemTimeFormat(DtmMethodArgument arg)
        {
            int parNo = 0;

            if (IsFlex(arg.Context.DeviceTypeId))
            {
                parNo = 150;
            }
            else
            {
                parNo = 235;
            }
            return parNo;
        }

        #region -  Linearisierung  -

        /// <summary>
        /// Lets the page header follow the selected channel type: the integer value of
        /// FlowOpenChannelType is handed to McertDefinitions.GetHeaderTextId, and that result is
        /// returned unchanged.
        /// </summary>
        [DtmFunction("Je nach Linearisierungstyp die HeaderInfoId anpassen")]
        [UsedVariables("FlowOpenChannelType")]
        [UsedFunctions("McertDefinitions.GetHeaderTextId")]
        public string SetupAssistantLinTypeHeaderInfoId(DtmMethodArgument arg)
        {
            return McertDefinitions.GetHeaderTextId(arg.Variables.GetVariable("FlowOpenChannelType").ValueInt);
        }

        /// <summary>
        /// Builds the fixed first-level choice with keys 1 to 5. FlowOpenChannelTypeList switches
        /// on these keys, and PostPageSetupAssistantAdjustFlumeType tests for 1 and 5, so
        /// renumbering them here breaks both methods.
        /// </summary>
        [DtmFunction("Je nach Vorauswahl Gerinnetypen anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList FlowOpenChannelTypePreselectionList(DtmMethodArgument arg)
        {
            SelectionList res = new SelectionList();
            res.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("Mira_sId_160301_082614") /*Venturi-/Messgerinne*/));
            res.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("Mira_sId_160301_082630") /*Parshall-/Gerinne*/));
            res.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("Mira_sId_160301_082644")/*Indirektvoll-/Gerinne*/));
            res.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("Mira_sId_160301_082704")/*leiternder-/Gerinne*/));
            res.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("Tomas_sId_170321_144757")/*Formeleingabe*/));

            return res;
        }

        /// <summary>
        /// Second-level list: reads FlowOpenChannelTypePreselection and offers only the channel
        /// types of that group. The item keys become FlowOpenChannelType values, which
        /// PostPageSetupAssistantAdjustFlumeType maps when the page is left.
        /// </summary>
        [DtmFunction("Je nach Vorauswahl Gerinnetypen anzeigen")]
        [UsedVariables("FlowOpenChannelTypePreselection")]
        [UsedFunctions("")]
        public SelectionList FlowOpenChannelTypeList(DtmMethodArgument arg)
        {
            // A preselection outside 1 to 5 matches no case and yields an empty list.
            int preSel = arg.Variables.GetVariable("FlowOpenChannelTypePreselection").ValueInt;
            SelectionList res = new SelectionList();

            switch (preSel)
            {
                // PostPageSetupAssistantAdjustFlumeType copies keys 6, 5 and 8 straight into
                // LinearisationTypeSel.
                case 1: //Venturi-/Messgerinne
                    res.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("11062")));
                    res.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("11072")));
                    res.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("3014")));
                    break;
                // Each of the keys 241 to 246 makes PostPageSetupAssistantAdjustFlumeType set
                // LinearisationTypeSel to 128.
                case 2: //Parshall-/Gerinne
                    res.Items.Add(new SelctionListItem("241", arg.Dictionary.Text("Mira_sId_160301_082432")/*1 Zoll*/));
                    res.Items.Add(new SelctionListItem("242", arg.Dictionary.Text("Mira_sId_160301_082450")/*2 Zoll*/));
                    res.Items.Add(new SelctionListItem("243",
                                                       arg.Dictionary.Text("Mira_sId_160301_165558")/*5 Zoll (0.3-37 l/s)*/));
                    res.Items.Add(new SelctionListItem("244", arg.Dictionary.Text("Mira_sId_160301_082520")/*9-1/2 Zoll (8-110 l/s)*/));
                    res.Items.Add(new SelctionListItem("245", arg.Dictionary.Text("Mira_sId_160301_082532")/*40 Zoll (0.4-19 m³/s)*/));
                    res.Items.Add(new SelctionListItem("246", arg.Dictionary.Text("Mira_sId_160301_082545")/*1200 Zoll (20-975 m³/s)*/));
                    break;
                // Key 10 also leads to LinearisationTypeSel 128.
                case 3: //Indirektvoll-/Gerinne
                    res.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("tomas_sId_772")));
                    break;
                // Key 9 is the only value for which PostPageSetupAssistantAdjustFlumeType also
                // checks FlowIscoFlowUnit against the choices of FlowIscoFlowUnitList.
                case 4: //leiternder-/Gerinne
                    res.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("tomas_sId_771")));
                    break;
                // Key 128 is also the LinearisationTypeSel value it is mapped to.
                case 5: //Formeleingabe
                    res.Items.Add(new SelctionListItem("128", arg.Dictionary.Text("3007")));
                    break;
            }

            return res;
        }

        /// <summary>
        /// Offers the flow units for channel type 9. The set depends on whether DeviceUnit equals
        /// the converted code of HART unit 0x2D: in that case there are two choices, otherwise
        /// three.
        /// </summary>
        [DtmFunction("Liste der möglichen Durchflusseinheiten (ISCO)")]
        [UsedVariables("DeviceUnit,")]
        [UsedFunctions("GetUnitCodeFromHart")]
        public SelectionList FlowIscoFlowUnitList(DtmMethodArgument arg)
        {
            // Captions are looked up in the HART table by the raw code, while item keys go through
            // GetUnitCodeFromHart with the context.
            UnitList ul = new UnitList(UnitList.Table.HART);

            // DeviceUnit is compared against a converted code, so the reference value goes through
            // the same GetUnitCodeFromHart call as the item keys.
            int m3H = UnitList.GetUnitCodeFromHart(0x2D, arg.Context);

            SelectionList SL = new SelectionList();

            // These two and three codes must stay in step with case 9 of
            // PostPageSetupAssistantAdjustFlumeType. That case resets FlowIscoFlowUnit to the
            // first code of the matching group when the stored unit is not among them.
            if (arg.Variables.GetVariable("DeviceUnit").ValueInt == m3H)
            {
                SL.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(0x18, arg.Context),
                                                  ul.Unit(0x18)));
                SL.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(0x13, arg.Context),
                                                  ul.Unit(0x13)));
            }
            else
            {
                SL.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(0x1A, arg.Context),
                                                  ul.Unit(0x1A)));
                SL.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(0x10, arg.Context),
                                                  ul.Unit(0x10)));
                SL.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(0x17, arg.Context),
                                                  ul.Unit(0x17)));
            }

            return SL;
        }

        /// <summary>
        /// Lists the flow units for the formula page. The longer code table is used when IsHart
        /// holds and the shorter one otherwise, and every code of the shorter table also appears in
        /// the longer. The chosen table passes through CheckSiLimited before items are built.
        /// </summary>
        [DtmFunction("Durchflusseinheit für Formeleingabe")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]
        public SelectionList FlowLinFormulaFlowUnitList(DtmMethodArgument arg)
        {
            SelectionList res = new SelectionList();

            // The empty start array is replaced in both branches, so CheckSiLimited always
            // receives one of the two tables.
            int[] units = new int[0];

            if (IsHart(arg))
            {
                units = new int[] // list only volumen and mass flow units
                    {
                        0x18,
                        0x11,
                        0x8A,
                        0x19,
                        0x49,
                        0x1C,
                        0x83,
                        0x13,
                        0x1D,
                        0x50,
                        0x51,
                        0x52,
                        0x16,
                        0x10,
                        0x88,
                        0xEB,
                        0x17,
                        0x1A,
                        0x0F,
                        0x82,
                        0x1B,
                        0x84,
                        0x85,
                        0x86,
                        0x87,
                        0x89,
                        0x12,
                        0x1E,
                        0x1F
                    };
            }
            else
            {
                units = new int[] // list only volumen and mass flow units
                    {
                        0x18,
                        0x11,
                        0x8A,
                        0x1C,
                        0x83,
                        0x13,
                        0x50,
                        0x16,
                        0x10,
                        0x88,
                        0x1A,
                        0x0F,
                        0x82,
                        0x49
                    };
            }

            // Filtering happens on the raw HART codes before conversion, so CheckSiLimited sees
            // the same numbering as the arrays above.
            units = CheckSiLimited(units, arg);

            UnitList ul = new UnitList(UnitList.Table.HART);

            // Item order follows the filtered array order. Each key is the context-converted code
            // as a string, and each caption is the HART table text for the raw code.
            for (int i = 0; i < units.Length; i++)
                res.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(units[i], arg.Context).ToString(),
                                                   ul.Unit(units[i])));

            return res;
        }

        #region -  McmertLabelFunctions  -

        /// <summary>
        /// Every label method in this region has the same shape. It fetches the McertDefinitions
        /// parameter list for the current FlowOpenChannelType and the name of DeviceUnit, finds the
        /// entry whose Name matches, and returns that entry's translated label followed by its
        /// ShortSign in parentheses.
        /// </summary>
        [DtmFunction("Label-Id für Parameter FlowMcertApproachWidth ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public string FlowMcertApproachWidthLabel(DtmMethodArgument arg)
        {
            int flumeTypeSelection = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            // The unit name comes from the table chosen by the context's UnitTableSelection, not
            // from the fixed HART table of the unit lists. GetParameterList receives this name,
            // not the code.
            UnitList ltList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string deviceUnitName = ltList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);

            McertParameter[] parms = McertDefinitions.GetParameterList(flumeTypeSelection, deviceUnitName);
            for (int i = 0; i < parms.Length; i++)
            {
                // The search is a plain linear scan, and the first entry named ApproachWidth wins.
                // For example, a label text Width with ShortSign b gives Width (b).
                if (parms[i].Name == "ApproachWidth")
                {
                    return arg.Dictionary.Text(parms[i].LabelId) + string.Format(" ({0})", parms[i].ShortSign);
                }
            }

            // Returned when no entry of the list carries this name.
            return "";
        }

        /// <summary>
        /// Identical to FlowMcertApproachWidthLabel except that it searches for CrestHeight. Any
        /// change to the lookup or to the caption format has to be repeated in all nine label
        /// methods.
        /// </summary>
        [DtmFunction("Label-Id für Parameter FlowMcertCrestHeight ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public string FlowMcertCrestHeightLabel(DtmMethodArgument arg)
        {
            int flumeTypeSelection = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList ltList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string deviceUnitName = ltList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);

            McertParameter[] parms = McertDefinitions.GetParameterList(flumeTypeSelection, deviceUnitName);
            for (int i = 0; i < parms.Length; i++)
            {
                if (parms[i].Name == "CrestHeight")
                {
                    return arg.Dictionary.Text(parms[i].LabelId) + string.Format(" ({0})", parms[i].ShortSign);
                }
            }

            return "";
        }

        /// <summary>
        /// Same lookup as the other label methods, matching the entry named CrestLength.
        /// </summary>
        [DtmFunction("Label-Id für Parameter FlowMcertCrestLength ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public string FlowMcertCrestLengthLabel(DtmMethodArgument arg)
        {
            int flumeTypeSelection = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList ltList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string deviceUnitName = ltList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);

            McertParameter[] parms = McertDefinitions.GetParameterList(flumeTypeSelection, deviceUnitName);
            for (int i = 0; i < parms.Length; i++)
            {
                if (parms[i].Name == "CrestLength")
                {
                    return arg.Dictionary.Text(parms[i].LabelId) + string.Format(" ({0})", parms[i].ShortSign);
                }
            }

            return "";
        }

        /// <summary>
        /// Same lookup, matching CrestWidth; an empty string again means no such entry exists for
        /// the channel type and unit.
        /// </summary>
        [DtmFunction("Label-Id für Parameter FlowMcertCrestWidth ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public string FlowMcertCrestWidthLabel(DtmMethodArgument arg)
        {
            int flumeTypeSelection = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList ltList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string deviceUnitName = ltList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);

            McertParameter[] parms = McertDefinitions.GetParameterList(flumeTypeSelection, deviceUnitName);
            for (int i = 0; i < parms.Length; i++)
            {
                if (parms[i].Name == "CrestWidth")
                {
                    return arg.Dictionary.Text(parms[i].LabelId) + string.Format(" ({0})", parms[i].ShortSign);
                }
            }

            return "";
        }

        /// <summary>
        /// Same lookup, matching HumpHeight.
        /// </summary>
        [DtmFunction("Label-Id für Parameter FlowMcertHumpHeight ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public string FlowMcertHumpHeightLabel(DtmMethodArgument arg)
        {
            int flumeTypeSelection = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList ltList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string deviceUnitName = ltList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);

            McertParameter[] parms = McertDefinitions.GetParameterList(flumeTypeSelection, deviceUnitName);
            for (int i = 0; i < parms.Length; i++)
            {
                if (parms[i].Name == "HumpHeight")
                {
                    return arg.Dictionary.Text(parms[i].LabelId) + string.Format(" ({0})", parms[i].ShortSign);
                }
            }

            return "";
        }

        /// <summary>
        /// Same lookup, matching NotchAngle. The caption still gets the ShortSign in parentheses,
        /// whatever that sign holds.
        /// </summary>
        [DtmFunction("Label-Id für Parameter FlowMcertNotchAngle ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public string FlowMcertNotchAngleLabel(DtmMethodArgument arg)
        {
            int flumeTypeSelection = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList ltList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string deviceUnitName = ltList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);

            McertParameter[] parms = McertDefinitions.GetParameterList(flumeTypeSelection, deviceUnitName);
            for (int i = 0; i < parms.Length; i++)
            {
                if (parms[i].Name == "NotchAngle")
                {
                    return arg.Dictionary.Text(parms[i].LabelId) + string.Format(" ({0})", parms[i].ShortSign);
                }
            }

            return "";
        }

        /// <summary>
        /// Same lookup, matching Slope.
        /// </summary>
        [DtmFunction("Label-Id für Parameter FlowMcertSlope ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public string FlowMcertSlopeLabel(DtmMethodArgument arg)
        {
            int flumeTypeSelection = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList ltList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string deviceUnitName = ltList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);

            McertParameter[] parms = McertDefinitions.GetParameterList(flumeTypeSelection, deviceUnitName);
            for (int i = 0; i < parms.Length; i++)
            {
                if (parms[i].Name == "Slope")
                {
                    return arg.Dictionary.Text(parms[i].LabelId) + string.Format(" ({0})", parms[i].ShortSign);
                }
            }

            return "";
        }

        /// <summary>
        /// Same lookup, matching ThroatLength.
        /// </summary>
        [DtmFunction("Label-Id für Parameter FlowMcertThroatLength ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public string FlowMcertThroatLengthLabel(DtmMethodArgument arg)
        {
            int flumeTypeSelection = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList ltList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string deviceUnitName = ltList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);

            McertParameter[] parms = McertDefinitions.GetParameterList(flumeTypeSelection, deviceUnitName);

            for (int i = 0; i < parms.Length; i++)
            {
                if (parms[i].Name == "ThroatLength")
                {
                    return arg.Dictionary.Text(parms[i].LabelId) + string.Format(" ({0})", parms[i].ShortSign);
                }
            }

            return "";
        }

        /// <summary>
        /// Same lookup, matching ThroatWidth.
        /// </summary>
        [DtmFunction("Label-Id für Parameter FlowMcertThroatWidth ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public string FlowMcertThroatWidthLabel(DtmMethodArgument arg)
        {
            int flumeTypeSelection = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList ltList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string deviceUnitName = ltList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);

            McertParameter[] parms = McertDefinitions.GetParameterList(flumeTypeSelection, deviceUnitName);
            for (int i = 0; i < parms.Length; i++)
            {
                if (parms[i].Name == "ThroatWidth")
                {
                    return arg.Dictionary.Text(parms[i].LabelId) + string.Format(" ({0})", parms[i].ShortSign);
                }
            }

            return "";
        }

        #endregion

        /// <summary>
        /// Copies the current scaling unit, format, maximum and minimum into the FlowScale working
        /// variables. The values come from the HART scaling variables when IsHart holds and from
        /// the PA_FB1 output-scale variables otherwise.
        /// </summary>
        [DtmFunction("Funktion die beim Verlassen einer Seite ausgeführt wird.")]
        [UsedVariables(
            "FlowScaleUnit,FlowScaleFormat,FlowScaleMax,FlowScaleMin,ScalingUnitSel,ScalingFormat,MaxScaledValue,MinScaledValue,PA_FB1_OutScale_UnitCode,PA_FB1_OutScale_DecPoint,PA_FB1_OutScale_HiScale,PA_FB1_OutScale_LoScale")]
        [UsedFunctions("")]
        public void PreEditSetupAssistantLinScaling(DtmMethodArgument arg)
        {
            // The HART branch reads MaxScaledValue and MinScaledValue, the names the scale getters
            // return in the IsPuls case. The other branch reads the names they return for pb.
            if (IsHart(arg))
            {
                // Values are copied without unit conversion, and none of the written variables is
                // marked with SetOfflineChanged, unlike in the post-page methods.
                arg.Variables.GetVariable("FlowScaleUnit").ValueInt = arg.Variables.GetVariable("ScalingUnitSel").ValueInt;
                arg.Variables.GetVariable("FlowScaleFormat").ValueInt = arg.Variables.GetVariable("ScalingFormat").ValueInt;
                arg.Variables.GetVariable("FlowScaleMax").ValueDbl = arg.Variables.GetVariable("MaxScaledValue").ValueDbl;
                arg.Variables.GetVariable("FlowScaleMin").ValueDbl = arg.Variables.GetVariable("MinScaledValue").ValueDbl;
            }
            else
            {
                // The PA unit code is copied as is, so in this branch FlowScaleUnit holds a
                // PA_FB1_OutScale_UnitCode value rather than a ScalingUnitSel one.
                arg.Variables.GetVariable("FlowScaleUnit").ValueInt =  arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt;
                arg.Variables.GetVariable("FlowScaleFormat").ValueInt = arg.Variables.GetVariable("PA_FB1_OutScale_DecPoint").ValueInt;
                arg.Variables.GetVariable("FlowScaleMax").ValueDbl = arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").ValueDbl;
                arg.Variables.GetVariable("FlowScaleMin").ValueDbl = arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").ValueDbl;
            }
        }

        /// <summary>
        /// Runs after the flume type page. It maps the chosen FlowOpenChannelType onto
        /// LinearisationTypeSel and corrects FlowIscoFlowUnit for key 9. Then, for preselections 1
        /// and 5, it forces the scaling unit into the class of unit 28 when the unit lies outside
        /// that class.
        /// </summary>
        [DtmFunction("Funktion die beim Verlassen einer Seite ausgeführt wird.")]
        [UsedVariables("FlowOpenChannelType,LinearisationTypeSel,FlowIscoFlowUnit,DeviceUnit")]
        [UsedFunctions("")]
        public void PostPageSetupAssistantAdjustFlumeType(DtmMethodArgument arg)
        {
            int flowOpenChannelType = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            int unit = 0x1C;
            // For example, FlowOpenChannelType 243 sets LinearisationTypeSel to 128, while 6 sets
            // it to 6. Values 5, 6 and 8 pass through unchanged, and the other listed values
            // become 128.
            switch (flowOpenChannelType)
            {
                case 5: // DIN19559-C22
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 5;
                    arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                    break;
                case 6: // DIN19559-C32
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 6;
                    arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                    break;
                case 8: // DIN19559-C13
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 8;
                    arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                    break;
                // Case 9 keeps FlowIscoFlowUnit only if it is one of the codes
                // FlowIscoFlowUnitList offers for the current DeviceUnit. Otherwise the first code
                // of that group is written, so the stored unit matches a visible choice.
                case 9: // ISCO Table
                    unit = arg.Variables.GetVariable("FlowIscoFlowUnit").ValueInt;

                    // Both sides of this test are converted codes, as in FlowIscoFlowUnitList, so
                    // the group chosen here is the one the list showed.
                    if (arg.Variables.GetVariable("DeviceUnit").ValueInt ==
                        UnitList.GetUnitCodeFromHart(0x2D, arg.Context))
                    {
                        if (unit != UnitList.GetUnitCodeFromHart(0x18, arg.Context) &&
                            unit != UnitList.GetUnitCodeFromHart(0x13, arg.Context))
                        {
                            arg.Variables.GetVariable("FlowIscoFlowUnit").ValueInt =
                                UnitList.GetUnitCodeFromHart(0x18, arg.Context); // l/s
                            arg.Variables.GetVariable("FlowIscoFlowUnit").SetOfflineChanged();
                        }
                    }
                    else
                    {
                        if (unit != UnitList.GetUnitCodeFromHart(0x1A, arg.Context) &&
                            unit != UnitList.GetUnitCodeFromHart(0x10, arg.Context) &&
                            unit != UnitList.GetUnitCodeFromHart(0x17, arg.Context))
                        {
                            arg.Variables.GetVariable("FlowIscoFlowUnit").ValueInt =
                                UnitList.GetUnitCodeFromHart(0x1A, arg.Context);
                            arg.Variables.GetVariable("FlowIscoFlowUnit").SetOfflineChanged();
                        }
                    }
                    // Whichever unit was settled on, this table type still uses
                    // LinearisationTypeSel 128.
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 128;
                    arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                    break;
                case 10:
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 128;
                    arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                    break;
                case 128: //freie USL-Kennlinie
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 128;
                    arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                    break;
                case 241: //Parshall-1 Zoll
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 128;
                    arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                    break;
                case 242: //Parshall-2 Zoll
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 128;
                    arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                    break;
                case 243: //Parshall-5 Zoll
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 128;
                    arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                    break;
                case 244: //Parshall-9 1/2 Zoll
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 128;
                    arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                    break;
                case 245: //Parshall-40 Zoll
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 128;
                    arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                    break;
                case 246:
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 128;
                    arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                    break;
                // Value 7 leaves LinearisationTypeSel untouched, as does any value that has no
                // case.
                case 7:
                    break;
            }

            // This check runs after the switch and independently of it, and it uses the
            // preselection rather than the channel type.
            int preSel = arg.Variables.GetVariable("FlowOpenChannelTypePreselection").ValueInt;

            if (preSel == 1 || preSel == 5)
            {
                //Venturi-Messgerinne oder Formeleingabe
                UnitList SavedList = new UnitList(arg.Context.TypeData.UnitTableSelection);
                // The HART branch writes 28 into ScalingUnitSel unconverted, whereas the PA branch
                // converts the code. The comparison therefore works on HART codes in both cases,
                // with the PA code first translated back through GetHartUnit.
                if (IsHart(arg))
                    unit = arg.Variables.GetVariable("ScalingUnitSel").ValueInt;
                else
                    unit =
                        SavedList.GetHartUnit(
                            arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt);

                // A unit outside the class of 28 is replaced by 28 itself. A unit already in that
                // class is kept, even when it is a different unit.
                if (!UnitConversionTable.IsSameClass(28, unit))
                {
                    unit = 28;

                    if (IsHart(arg))
                    {
                        arg.Variables.GetVariable("ScalingUnitSel").ValueInt = unit;
                        arg.Variables.GetVariable("ScalingUnitSel").SetOfflineChanged();
                    }
                    else
                    {
                        // The code is converted back into the context's coding before it is
                        // written, mirroring the GetHartUnit translation above.
                        arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt =
                            UnitList.GetUnitCodeFromHart(unit, arg.Context);
                        arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").SetOfflineChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Turns the formula page inputs into a linearisation table. The adjustment values are
        /// normalised and the span l is derived from them. FlowCalculator then builds the table
        /// from FlowLinFormulaFactorK and FlowLinFormulaExponentExp, and on success the table and
        /// the scaled range are written back.
        /// </summary>
        [DtmFunction("Funktion die beim Verlassen einer Seite ausgeführt wird.")]
        [UsedVariables(
            "FlowIscoFlumeTypeList,AdjustMinPhysical,AdjustMaxPhysical,AdjustMinPercent,AdjustMaxPercent,FlowLinFormulaFactorK,FlowLinFormulaExponentExp,FlowLinFormulaMinFlowHeight,LinTabX,LinTabY,MaxScaledValue,MinScaledValue,ScalingUnitGroupSel,ScalingUnitSel,PA_FB1_OutScale_HiScale,PA_FB1_OutScale_LoScale,PA_FB1_OutScale_UnitCode")]
        [UsedFunctions("IsHart")]
        public bool PostPageSetupAssistantLinFormula(DtmMethodArgument arg)
        {
            // NormalizePhysAdjTo100Percent fills lm and lp through ref, and l is their difference.
            double l = 0d, lm = 0d, lp = 0d;

            int isco = arg.Variables.GetVariable("FlowIscoFlumeTypeList").ValueInt;

            MetScanPrMethods mpm = new MetScanPrMethods();

            mpm.NormalizePhysAdjTo100Percent(arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl,
                                             arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl,
                                             arg.Variables.GetVariable("AdjustMinPercent").ValueDbl,
                                             arg.Variables.GetVariable("AdjustMaxPercent").ValueDbl, ref lm, ref lp);

            // For example, lm 2.5 and lp 0.5 give l 2.0. That value is both the height passed to
            // CalcLinTable and the argument of FlowValue for the upper scale value.
            l = lm - lp;

            FlowCalculator fc = new FlowCalculator(arg.Variables.GetVariable("FlowLinFormulaFactorK").ValueDbl,
                                                   arg.Variables.GetVariable("FlowLinFormulaExponentExp").ValueDbl);

            double[] tabX, tabY;


            // CalcLinTable also takes FlowLinFormulaMinFlowHeight. It returns the table through
            // out arrays, together with a result code that the switch below turns into a message.
            FlowCalculator.CalculationResult result = fc.CalcLinTable(l,
                                        arg.Variables.GetVariable("FlowLinFormulaMinFlowHeight").ValueDbl,
                                        out tabX, out tabY);

            string ErrorString = "";
            string s = "";

            // Each error case builds ErrorString from dictionary texts. tomas_sId_796 is given a
            // second text and a limit string such as >0, and H100TooSmall passes an empty second
            // text.
            switch (result)
            {
                case FlowCalculator.CalculationResult.Ok:
                    ErrorString = "";
                    break;
                case FlowCalculator.CalculationResult.ExpTooSmall:
                    s = ">0";
                    ErrorString = arg.Dictionary.Text("tomas_sId_796", arg.Dictionary.Text("tomas_sId_789"), s);
                    break;
                case FlowCalculator.CalculationResult.H100TooSmall:
                    s = ">0";
                    ErrorString = arg.Dictionary.Text("tomas_sId_796", "", s);
                    break;
                case FlowCalculator.CalculationResult.KTooSmall:
                    s = ">0";
                    ErrorString = arg.Dictionary.Text("tomas_sId_796", arg.Dictionary.Text("tomas_sId_788"), s);
                    break;
                case FlowCalculator.CalculationResult.SpanTooSmall:
                    ErrorString = arg.Dictionary.Text("tomas_sId_794");
                    break;
                // Both suppression-height results share one message giving the range from zero up
                // to l in the formula flow unit.
                case FlowCalculator.CalculationResult.SupresionHeightTooLow:
                case FlowCalculator.CalculationResult.SupresionHeightTooHigh:
                    UnitList LT = new UnitList(arg.Context.TypeData.UnitTableSelection);

                    string unitname = LT.Unit(arg.Variables.GetVariable("FlowLinFormulaFlowUnit").ValueInt);

                    // With a unit name m and l equal to 0.8, s reads 0m, then the text for 2073,
                    // then <0.8m. l.ToString uses the current culture's number format.
                    s = "0" + unitname + " " + arg.Dictionary.Text("2073") + " ";
                    s = s + "<" + l.ToString() + unitname;
                    ErrorString = arg.Dictionary.Text("tomas_sId_796", arg.Dictionary.Text("tomas_sId_786"), s);
                    break;
            }

            // The table and the scaling are written only when ErrorString stayed empty, and the
            // boolean result tells the caller whether that happened.
            if (ErrorString == "")
            {
                //write linearisatation table

                InstanceVariableArray LinTabXArray = (InstanceVariableArray) arg.Variables.GetVariable("LinTabX");
                InstanceVariableArray LinTabYArray = (InstanceVariableArray) arg.Variables.GetVariable("LinTabY");


                // Exactly 32 points are copied, indexes 0 to 31. The arrays from CalcLinTable and
                // both instance arrays must each hold at least 32 entries, or indexing throws.
                for (int i = 0; i <= 31; i++)
                {
                    LinTabXArray.Variables[i].ValueDbl = tabX[i];
                    LinTabYArray.Variables[i].ValueDbl = tabY[i];
                }

                // Each array is marked as changed as a whole, after all of its points are set.
                arg.Variables.GetVariable("LinTabX").SetOfflineChanged();
                arg.Variables.GetVariable("LinTabY").SetOfflineChanged();


                // For devices passing IsWLS61, only the table is written and the scaled range
                // stays as it was.
                if (!IsWLS61(arg.Context.DeviceTypeId))
                {
                    if (IsHart(arg))
                    {
                        // The scaled range runs from 0 up to the flow the formula gives at height
                        // l, in the unit chosen on the formula page.
                        arg.Variables.GetVariable("MaxScaledValue").ValueDbl = fc.FlowValue(l);
                        arg.Variables.GetVariable("MinScaledValue").ValueDbl = 0d;
                        arg.Variables.GetVariable("ScalingUnitGroupSel").ValueDbl = 5;
                        arg.Variables.GetVariable("ScalingUnitSel").ValueInt =
                            arg.Variables.GetVariable("FlowLinFormulaFlowUnit").ValueInt;

                        arg.Variables.GetVariable("MaxScaledValue").SetOfflineChanged();
                        arg.Variables.GetVariable("MinScaledValue").SetOfflineChanged();
                        arg.Variables.GetVariable("ScalingUnitGroupSel").SetOfflineChanged();
                        arg.Variables.GetVariable("ScalingUnitSel").SetOfflineChanged();
                    }
                    else
                    {
                        // Same values as the HART branch, written to the PA_FB1 output-scale
                        // variables. FlowLinFormulaFlowUnit is copied into the unit code as is.
                        arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").ValueDbl = fc.FlowValue(l);
                        arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").ValueDbl = 0d;
                        arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt =
                            arg.Variables.GetVariable("FlowLinFormulaFlowUnit").ValueInt;
                        arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").SetOfflineChanged();
                        arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").SetOfflineChanged();
                        arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").SetOfflineChanged();
                    }
                }

                return true;
            }
            else
            {
                // On false nothing has been written, since every write sits in the success branch.
                return false;
            }
        }

        #endregion
    }
}
