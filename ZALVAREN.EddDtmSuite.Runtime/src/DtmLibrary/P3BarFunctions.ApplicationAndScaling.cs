/*
 * Keeps dependent device settings consistent after a user edits one value, and supplies unit and
 * format selection lists plus bus-specific parameter names. The PostEdit handlers share one
 * pattern: read a variable, look for it in the selection list another function of this class
 * builds, and if it is absent write a fallback and mark it with SetOfflineChanged. Unit lists are
 * built from HART unit codes and then mapped to the context's unit table with
 * UnitList.GetUnitCodeFromHartList, so stored variables are compared against mapped codes. The
 * import check compares source and destination identity fields item by item and returns an ordered
 * check list with an overall verdict.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime;

using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3BarFunctions : P3Functions
    {
        #region Bedienfunktionen

        #region primaere Messgroesse
        /// <summary>
        /// After the flow unit group selection changes, takes the first entry of FlowUnitList as
        /// the new flow unit and resets the totalizer units to a fixed HART code mapped for the
        /// current context. For Consumption and NaturalGas it also resets the user-defined base
        /// unit. The three group checks are independent. A group other than these three leaves the
        /// totalizer units unchanged, but they are still marked changed at the end.
        /// </summary>
        [DtmFunction, UsedVariables("DeviceUnits_FlowUnit,FlowUnitGroupSel,ConfigTotalizer1_Unit,ConfigTotalizer2_Unit,UserDefinedUnitFlow_BaseUnit"), UsedFunctions("FlowUnitList")]
        public void PostEditFlowUnitGroup(DtmMethodArgument arg)
        {
            // Only the first entry is used, as the default flow unit after a group change; an
            // empty list would make the index below throw.
            SelectionList units = FlowUnitList(arg);

            // change flow unit
            arg.Variables.GetVariable("DeviceUnits_FlowUnit").ValueInt = units.Items[0].NumValue;
            // set to modify
            arg.Variables.GetVariable("DeviceUnits_FlowUnit").SetOfflineChanged();

            // -----------------------------------------
            // retain values for consumption unit
            if (arg.Variables.GetVariable("FlowUnitGroupSel").ValueInt == (int)Device.FlowUnitGroups.Consumption)
            {
                // Both totalizers get the same unit, converted from HART to the context's table so
                // it matches the codes the unit lists hold.
                arg.Variables.GetVariable("ConfigTotalizer1_Unit").ValueInt = UnitList.GetUnitCodeFromHart(60, arg.Context);
                arg.Variables.GetVariable("ConfigTotalizer2_Unit").ValueInt = UnitList.GetUnitCodeFromHart(60, arg.Context);
                arg.Variables.GetVariable("UserDefinedUnitFlow_BaseUnit").ValueInt = UnitList.GetUnitCodeFromHart(73, arg.Context);
                arg.Variables.GetVariable("UserDefinedUnitFlow_BaseUnit").SetOfflineChanged();
            }

            // -----------------------------------------
            // retain values for natural gas unit
            if (arg.Variables.GetVariable("FlowUnitGroupSel").ValueInt == (int)Device.FlowUnitGroups.NaturalGas)
            {
                arg.Variables.GetVariable("ConfigTotalizer1_Unit").ValueInt = UnitList.GetUnitCodeFromHart(112, arg.Context); //ft³
                arg.Variables.GetVariable("ConfigTotalizer2_Unit").ValueInt = UnitList.GetUnitCodeFromHart(112, arg.Context); //ft³
                // NaturalGas gets a different base unit than Consumption; SetFlowUnitGroupSel
                // later tells the two apart only by testing this variable for HART 73.
                arg.Variables.GetVariable("UserDefinedUnitFlow_BaseUnit").ValueInt = UnitList.GetUnitCodeFromHart(28, arg.Context);
                arg.Variables.GetVariable("UserDefinedUnitFlow_BaseUnit").SetOfflineChanged();
            }

            // -----------------------------------------
            // retain values for mass unit
            if (arg.Variables.GetVariable("FlowUnitGroupSel").ValueInt == (int)Device.FlowUnitGroups.Mass)
            {
                // Mass only resets the totalizers; UserDefinedUnitFlow_BaseUnit keeps its value
                // and is not marked changed here.
                arg.Variables.GetVariable("ConfigTotalizer1_Unit").ValueInt = UnitList.GetUnitCodeFromHart(251, arg.Context);
                arg.Variables.GetVariable("ConfigTotalizer2_Unit").ValueInt = UnitList.GetUnitCodeFromHart(251, arg.Context);
            }


            // set to modify
            arg.Variables.GetVariable("ConfigTotalizer1_Unit").SetOfflineChanged();
            // Marking happens outside the group checks, so both totalizer units are flagged as
            // changed even when no branch assigned them.
            arg.Variables.GetVariable("ConfigTotalizer2_Unit").SetOfflineChanged();
        }


        /// <summary>
        /// Derives FlowUnitGroupSel from the stored flow unit. The unit is looked up in each group
        /// list from Consumption to NaturalGas, and the last group containing it wins; if none
        /// contains it, the selection becomes 0. The code the existing comment marks as not
        /// exchangeable (HART 244) is handled apart: the user-defined base unit chooses between
        /// Consumption and NaturalGas. Always returns true.
        /// </summary>
        [DtmFunction, UsedVariables("DeviceUnits_FlowUnit,UserDefinedUnitFlow_BaseUnit,FlowUnitGroupSel"), UsedFunctions("FlowUnitGroup")]
        public virtual bool SetFlowUnitGroupSel(DtmMethodArgument arg)
        {
            int flowUnit = 0;
            int messgroesse = 0;

            flowUnit = arg.Variables.GetVariable("DeviceUnits_FlowUnit").ValueInt;
            // For this unit the group lists are not searched; the decision rests on
            // UserDefinedUnitFlow_BaseUnit, which PostEditFlowUnitGroup sets to HART 73 for
            // Consumption.
            if (flowUnit != UnitList.GetUnitCodeFromHart(244, arg.Context)) //nicht-austauschbar
            {
                SelectionList tmpList = new SelectionList();
                // Iterates by enum value, so every group whose value lies between Consumption and
                // NaturalGas is queried; FlowUnitGroup returns a one-entry list for values other
                // than those two.
                for (int i = (int)Device.FlowUnitGroups.Consumption; i <= (int)Device.FlowUnitGroups.NaturalGas; i++)
                {
                    tmpList = FlowUnitGroup(arg, i);
                    for (int j = 0; j < tmpList.Items.Count; j++)
                    {
                        // No break: a later group that also lists the unit overwrites an earlier
                        // match. FlowUnitGroup returns mapped codes, so the stored flow unit must
                        // be in the same table to match.
                        if (flowUnit == tmpList.Items[j].NumValue)
                            messgroesse = i;
                    }
                }
            }
            else
            {
                // Any base unit other than mapped HART 73, including an unset one, yields
                // NaturalGas.
                if (arg.Variables.GetVariable("UserDefinedUnitFlow_BaseUnit").ValueInt == UnitList.GetUnitCodeFromHart(73,arg.Context))
                    messgroesse = (int)Device.FlowUnitGroups.Consumption;
                else
                    messgroesse = (int)Device.FlowUnitGroups.NaturalGas;
            }
            //  Messgroesse
            InstanceVariable FlowUnitGroupSel = arg.Variables.GetVariable("FlowUnitGroupSel");
            FlowUnitGroupSel.ValueInt = messgroesse;
            // The status is set along with the value, so the derived selection counts as loaded
            // although it was computed here.
            FlowUnitGroupSel.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

            return true;

        }


        #endregion

        #region Gesamtzaehler

        /// <summary>
        /// Liste der Einheiten für Gesamt- und Teilsummenzähler - wie die Volumenstrom und Masse Einheiten
        /// alle Volumeneinheiten sind gleich Masseneinheiten erlaubt
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Liste der Einheiten für Gesamt/Teilsummenzähler"), UsedVariables(""), UsedFunctions("IsFlowMassFlow,IsFlowVolumeFlow,CheckListSiLimited"), DDExportableUnitList]
        public virtual SelectionList TotalizerUnitList(DtmMethodArgument arg)
        {
            // Labels come from the HART table; the item codes stay HART codes as text until the
            // mapping below.
            UnitList unitList = new UnitList(UnitList.Table.HART);
            SelectionList units = new SelectionList();
            units.Size = "2";
            // Each item carries a visibility predicate evaluated with arg: mass entries use
            // IsFlowMassFlow and volume entries use IsFlowVolumeFlow, and FilterVisibleItems keeps
            // or drops them on that result.
            units.Items.Add(new SelctionListItem("61", unitList.Unit(61)), new BoolFunction(IsFlowMassFlow), arg);
            units.Items.Add(new SelctionListItem("62", unitList.Unit(62)), new BoolFunction(IsFlowMassFlow), arg);
            units.Items.Add(new SelctionListItem("63", unitList.Unit(63)), new BoolFunction(IsFlowMassFlow), arg);
            units.Items.Add(new SelctionListItem("60", unitList.Unit(60)), new BoolFunction(IsFlowMassFlow), arg);
            units.Items.Add(new SelctionListItem("64", unitList.Unit(64)), new BoolFunction(IsFlowMassFlow), arg);
            units.Items.Add(new SelctionListItem("65", unitList.Unit(65)), new BoolFunction(IsFlowMassFlow), arg);
            units.Items.Add(new SelctionListItem("125", unitList.Unit(125)), new BoolFunction(IsFlowMassFlow), arg);
            units.Items.Add(new SelctionListItem("41", unitList.Unit(41)), new BoolFunction(IsFlowVolumeFlow), arg);
            units.Items.Add(new SelctionListItem("236", unitList.Unit(236)), new BoolFunction(IsFlowVolumeFlow), arg);
            units.Items.Add(new SelctionListItem("43", unitList.Unit(43)), new BoolFunction(IsFlowVolumeFlow), arg);
            units.Items.Add(new SelctionListItem("113", unitList.Unit(113)), new BoolFunction(IsFlowVolumeFlow), arg);
            units.Items.Add(new SelctionListItem("40", unitList.Unit(40)), new BoolFunction(IsFlowVolumeFlow), arg);
            units.Items.Add(new SelctionListItem("112", unitList.Unit(112)), new BoolFunction(IsFlowVolumeFlow), arg);
            units.Items.Add(new SelctionListItem("46", unitList.Unit(46)), new BoolFunction(IsFlowVolumeFlow), arg);
            units.Items.Add(new SelctionListItem("42", unitList.Unit(42)), new BoolFunction(IsFlowVolumeFlow), arg);
            units.Items.Add(new SelctionListItem("111", unitList.Unit(111)), new BoolFunction(IsFlowVolumeFlow), arg);
            units.Items.Add(new SelctionListItem("124", unitList.Unit(124)), new BoolFunction(IsFlowVolumeFlow), arg);
            units.Items.Add(new SelctionListItem("110", unitList.Unit(110)), new BoolFunction(IsFlowVolumeFlow), arg);

            // Filtering runs on the HART codes listed above, then the codes are mapped to the
            // context's unit table, then CheckListSiLimited sees the final mapped codes;
            // arg.GenerateMaxEnumList is handed to the filter unchanged.
            units = units.FilterVisibleItems(arg.GenerateMaxEnumList);
            units = UnitList.GetUnitCodeFromHartList(units, arg.Context);
            // SiL extension
            units = CheckListSiLimited(units, arg);

            return units;
        }
        #endregion

        #region Applikation und Bedienelemente
        /// <summary>
        /// Im Slave-Mode muss lokale Anzeige auf kein Display gestellt werden sonst geht Bedien nicht mehr 
        /// ACHTUNG: Es müssen auch die anderen Einheiten angepasst werden, wenn das Device nicht online ist s.u.
        /// </summary>
        [DtmFunction("Beim Ändern 'Master mit Slave' muss die Anwendung u. Einheiten nachgezogen werden"), UsedVariables("ApplicationConfigPressure_ActiveApplication,HartDynamicVariableChannel_DeviceVariableCodeForPV,HartDynamicVariableChannel_DeviceVariableCodeForSV,HartDynamicVariableChannel_DeviceVariableCodeForTV,HartDynamicVariableChannel_DeviceVariableCodeForQV,DisplayConfig_DisplayedValue"), UsedFunctions("DeviceApplicationList, IsHart, DeviceVariableCodeListPV, DeviceVariableCodeListSV, DeviceVariableCodeListTV, DeviceVariableCodeListQV,DisplayMessgroessen, PostEditActiveDeviceApplication")]
        public void PostEditActivateSlave(DtmMethodArgument arg)
        {
            // Only offline data is adjusted; online the method does nothing. Each check keeps a
            // value if it is in the list currently offered for it. Otherwise it writes a fallback:
            // the first application, fixed HART dynamic variable codes, or display defaults.
            if (!IsOnline(arg))
            {
                // ApplicationConfigPressure_ActiveApplication
                bool valueInList = false;
                // The application is fixed first because the closing call to
                // PostEditActiveDeviceApplication reads it to pick the physical unit.
                int activeApp = arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;

                SelectionList items = new SelectionList();
                items = DeviceApplicationList(arg);
                for (int i = 0; ((i < items.Items.Count) && (valueInList == false)); i++)
                {
                    if (activeApp == items.Items[i].NumValue)
                        valueInList = true;
                }

                if (valueInList == false)
                {
                    // Falls back to the first allowed application; an empty list would make this
                    // index throw.
                    arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt = items.Items[0].NumValue;
                    arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").SetOfflineChanged();
                }

                // HartDynamicVariableChannel
                bool changeNeeded = false;
                int destValue = 0;
                // The four dynamic variable checks run only for HART; with other bus types those
                // variables keep their values.
                if (IsHart(arg))
                {
                    // HartDynamicVariableChannel_DeviceVariableCodeForPV
                    changeNeeded = false;
                    // changeNeeded becomes true when the current code is found in the list, so
                    // only a code absent from the list is replaced.
                    destValue = arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForPV").ValueInt;
                    items = new SelectionList();
                    items = DeviceVariableCodeListPV(arg);
                    for (int i = 0; ((i < items.Items.Count) && (changeNeeded == false)); i++)
                    {
                        if (destValue == items.Items[i].NumValue)
                            changeNeeded = true;
                    }

                    if (changeNeeded == false)
                    {
                        // The fallback codes are fixed and not taken from the lists: Volumenfluss
                        // for PV and SV, sensorTemperatur for TV, InstantFlow for QV.
                        arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForPV").ValueInt = (int)FlowLiquids.HartDynamicVariableCode.Volumenfluss;
                        arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForPV").SetOfflineChanged();
                    }

                    // HartDynamicVariableChannel_DeviceVariableCodeForSV
                    changeNeeded = false;
                    destValue = arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForSV").ValueInt;
                    items = new SelectionList();
                    items = DeviceVariableCodeListSV(arg);
                    for (int i = 0; ((i < items.Items.Count) && (changeNeeded == false)); i++)
                    {
                        if (destValue == items.Items[i].NumValue)
                            changeNeeded = true;
                    }

                    if (changeNeeded == false)
                    {
                        arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForSV").ValueInt = (int)FlowLiquids.HartDynamicVariableCode.Volumenfluss;
                        arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForSV").SetOfflineChanged();
                    }

                    // HartDynamicVariableChannel_DeviceVariableCodeForTV
                    changeNeeded = false;
                    destValue = arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForTV").ValueInt;
                    items = new SelectionList();
                    items = DeviceVariableCodeListTV(arg);
                    for (int i = 0; ((i < items.Items.Count) && (changeNeeded == false)); i++)
                    {
                        if (destValue == items.Items[i].NumValue)
                            changeNeeded = true;
                    }

                    if (changeNeeded == false)
                    {
                        arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForTV").ValueInt = (int)FlowLiquids.HartDynamicVariableCode.sensorTemperatur;
                        arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForTV").SetOfflineChanged();
                    }

                    // HartDynamicVariableChannel_DeviceVariableCodeForQV
                    changeNeeded = false;
                    destValue = arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForQV").ValueInt;
                    items = new SelectionList();
                    items = DeviceVariableCodeListQV(arg);
                    for (int i = 0; ((i < items.Items.Count) && (changeNeeded == false)); i++)
                    {
                        if (destValue == items.Items[i].NumValue)
                            changeNeeded = true;
                    }

                    if (changeNeeded == false)
                    {
                        arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForQV").ValueInt = (int)FlowLiquids.HartDynamicVariableCode.InstantFlow;
                        arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForQV").SetOfflineChanged();
                    }
                }


                // DisplayConfig
                // DisplayConfig_DisplayedValue
                changeNeeded = false;
                // Both display values are checked against the same DisplayMessgroessen list; the
                // first falls back to 0 and the second to KeinDisplay.
                destValue = arg.Variables.GetVariable("DisplayConfig_DisplayedValue").ValueInt;
                items = new SelectionList();
                items = DisplayMessgroessen(arg);
                for (int i = 0; ((i < items.Items.Count) && (changeNeeded == false)); i++)
                {
                    if (destValue == items.Items[i].NumValue)
                        changeNeeded = true;
                }

                if (changeNeeded == false)
                {
                    arg.Variables.GetVariable("DisplayConfig_DisplayedValue").ValueInt = 0;
                    arg.Variables.GetVariable("DisplayConfig_DisplayedValue").SetOfflineChanged();
                }

                // DisplayConfig_DisplayedValue2
                changeNeeded = false;
                destValue = arg.Variables.GetVariable("DisplayConfig_DisplayedValue2").ValueInt;
                items = new SelectionList();
                items = DisplayMessgroessen(arg);
                for (int i = 0; ((i < items.Items.Count) && (changeNeeded == false)); i++)
                {
                    if (destValue == items.Items[i].NumValue)
                        changeNeeded = true;
                }

                if (changeNeeded == false)
                {
                    arg.Variables.GetVariable("DisplayConfig_DisplayedValue2").ValueInt = (int)SimpleMeasurementValue.MesswerteEnum.KeinDisplay;
                    arg.Variables.GetVariable("DisplayConfig_DisplayedValue2").SetOfflineChanged();
                }


                // Einheiten anpassen, wenn nicht online
                PostEditActiveDeviceApplication(arg);

            }

        }

        /// <summary>
        /// Aufbauend auf die Anwendung muss die Abgleicheinheit geändert werden
        /// </summary>
        [DtmFunction("Beim Ändern der Anwendung Abgleicheinheit des Gerätes anpassen"), UsedVariables("DeviceUnits_PhysicalValueUnit,ApplicationConfigPressure_ActiveApplication"), UsedFunctions("PhysicalUnitList")]
        public void PostEditActiveDeviceApplication(DtmMethodArgument arg)
        {
            // Keeps DeviceUnits_PhysicalValueUnit valid for the active application. A unit found
            // in PhysicalUnitList stays. Otherwise a fixed code is written per application:
            // FillLevel, Range and OpenLevel share one code, and Pressure, DensityDifferential and
            // MedianPressure share another.
            bool valueInList = false;
            int activeUnit = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;

            // Abgleicheinheit
            SelectionList items = new SelectionList();
            items = PhysicalUnitList(arg);
            for (int i = 0; ((i < items.Items.Count) && (valueInList == false)); i++)
            {
                if (activeUnit == items.Items[i].NumValue)
                    valueInList = true;
            }

            if (valueInList == false)
            {
                // These codes are written as they stand, without GetUnitCodeFromHart. An
                // application not listed leaves the unit unchanged, yet it is still marked changed
                // below.
                switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
                {
                    case (int)ApplicationType.applicationTypes.FillLevel:
                    case (int)ApplicationType.applicationTypes.Range:
                    case (int)ApplicationType.applicationTypes.OpenLevel:
                        arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt = 8;
                        break;

                    case (int)ApplicationType.applicationTypes.Pressure:
                        arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt = 49;
                        break;

                    case (int)ApplicationType.applicationTypes.Density:
                        arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt = 96;
                        break;

                    case (int)ApplicationType.applicationTypes.DensityDifferential:
                        arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt = 49;
                        break;

                    case (int)ApplicationType.applicationTypes.MedianPressure:
                        arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt = 49;
                        break;
                } // switch

                arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").SetOfflineChanged();
            } //valueInList

        }

        /// <summary>
        /// Einheit für den Abstand der Sensoren abhängig von der Anwendung
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>Einheit für den Abstand der Sensoren</returns>
        [DtmFunction("Beim Ändern der Anwendung Einheit für Abstand der Sensoren anpassen"), UsedVariables("DeviceUnits_PhysicalValueUnit,ApplicationConfigPressure_ActiveApplication"), UsedFunctions("")]
        public int DensityDistanceBetweenSensorUnit(DtmMethodArgument arg)
        {
            // Starts from HART 45 and converts only once at the end, so every branch stores a HART
            // code. Density with the physical unit equal to mapped 96 gives 45, and any other unit
            // gives 44. MedianPressure copies the stored physical unit. Other applications keep
            // 45.
            int distanceUnit = 45;

            if (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt == (int)ApplicationType.applicationTypes.Density)
            {
                // The stored unit is compared with the mapped form of 96, because the stored
                // variable holds table codes.
                if (arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt == UnitList.GetUnitCodeFromHart(96, arg.Context.TypeData.UnitTableSelection))
                    distanceUnit = 45;
                else
                    distanceUnit = 44;
            }

            if (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt == (int)ApplicationType.applicationTypes.MedianPressure)
            {
                distanceUnit = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
            }

            // Uses the UnitTableSelection overload rather than the arg.Context overload used
            // elsewhere in this class.
            distanceUnit = UnitList.GetUnitCodeFromHart(distanceUnit, arg.Context.TypeData.UnitTableSelection);

            return distanceUnit;
        }
        #endregion

        #region Strom-Ausgaenge
        /// <summary>
        /// After the linearisation changes, checks the current output gradient type against
        /// CurrentModeList. If the old value is no longer offered, it falls back to the list's
        /// first entry. Without HART nothing is touched.
        /// </summary>
        [DtmFunction("Beim Ändern der Linearisierung die Strom-Ausgangskennlinie anpassen"), UsedVariables("MainCurrentOutput_Configuration_GradientType"), UsedFunctions("CurrentModeList")]
        public void PostEditLinerisationTypeSel(DtmMethodArgument arg)
        {
            //only adjust, if in HART mode
            if (IsHart(arg))
            {
                bool valueInList = false;

                int oldvalue = arg.Variables.GetVariable("MainCurrentOutput_Configuration_GradientType").ValueInt;
                SelectionList items = new SelectionList();
                items = CurrentModeList(arg);
                for (int i = 0; ((i < items.Items.Count) && (valueInList == false)); i++)
                {
                    if (oldvalue == items.Items[i].NumValue)
                        valueInList = true;
                }

                if (valueInList == false)
                {
                    // Falls back to the first mode offered; an empty list would make this index
                    // throw.
                    arg.Variables.GetVariable("MainCurrentOutput_Configuration_GradientType").ValueInt = items.Items[0].NumValue;
                    arg.Variables.GetVariable("MainCurrentOutput_Configuration_GradientType").SetOfflineChanged();
                }
            }
        }

        #endregion

        #region Anzeigenformat für Gesamt- und Teilsummenzaehler und dem Betriebszaehler

        /// <summary>
        /// Satz von Anzeigeformaten für den Gesamtzähler und dem Teilsummenzähler
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction, UsedVariables(""), UsedFunctions(""), DDExportableList]
        public SelectionList TotalizerFormat(DtmMethodArgument arg)
        {
            // Code n selects a pattern with n digits after the point; for example 3 gives #.###
            // and 0 gives a pattern with no decimals. The list is fixed and ignores arg.
            SelectionList enumList = new SelectionList();

            enumList.Items.Add(new SelctionListItem("0", "#"));
            enumList.Items.Add(new SelctionListItem("1", "#.#"));
            enumList.Items.Add(new SelctionListItem("2", "#.##"));
            enumList.Items.Add(new SelctionListItem("3", "#.###"));
            enumList.Items.Add(new SelctionListItem("4", "#.####"));
            enumList.Items.Add(new SelctionListItem("5", "#.#####"));
            enumList.Items.Add(new SelctionListItem("6", "#.######"));
            enumList.Items.Add(new SelctionListItem("7", "#.#######"));
            enumList.Items.Add(new SelctionListItem("8", "#.########"));
            
            return enumList;
        }

        #endregion

        #region Min-Max-Werte Einheiten anpassen (ist nur ein Workarround)
        /// <summary>
        /// In Abhängigkeit von der Applikation muss die Einheit für die ausgelesenen Min- Max-Werte gesetzt werden
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>Einheit für Min-Max-Wert</returns>
        [DtmFunction, UsedVariables("ApplicationConfigPressure_ActiveApplication,DeviceUnits_PhysicalValueUnit,DeviceUnits_DensityUnit"), UsedFunctions("")]
        public int AdjustMinMaxValueUnitCode(DtmMethodArgument arg)
        {
            // Returns 7 for any application not named below. Density takes DeviceUnits_DensityUnit
            // and every other listed application takes DeviceUnits_PhysicalValueUnit. The returned
            // code is the stored variable value, not run through GetUnitCodeFromHart.
            int minmaxValueUnit = 7;

            switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
            {
                case (int)ApplicationType.applicationTypes.FillLevel: //eigentlich m
                    minmaxValueUnit = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
                    break;
                case (int)ApplicationType.applicationTypes.Range: //eigentlich m
                    minmaxValueUnit = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
                    break;
                case (int)ApplicationType.applicationTypes.OpenLevel: //eigentlich m
                    minmaxValueUnit = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
                    break;
                case (int)ApplicationType.applicationTypes.Pressure: //eigentlich mbar = Abgleicheinheit
                    minmaxValueUnit = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
                    break;
                case (int)ApplicationType.applicationTypes.Density:
                    minmaxValueUnit = arg.Variables.GetVariable("DeviceUnits_DensityUnit").ValueInt;
                    break;
                case (int)ApplicationType.applicationTypes.DensityDifferential:
                    minmaxValueUnit = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
                    break;
                case (int)ApplicationType.applicationTypes.MedianPressure:
                    minmaxValueUnit = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
                    break;
            } // switch

            return minmaxValueUnit;
        }

        #endregion
        #endregion

        /// <summary>
        /// Builds the unit list for one flow unit group from fixed HART codes, in the order shown.
        /// Consumption and NaturalGas have their own lists, and any other value gives a single
        /// entry for code 0. The codes are then mapped to the context's unit table and restricted
        /// by CheckListSiLimited, which is why SetFlowUnitGroupSel compares the stored flow unit
        /// against mapped codes.
        /// </summary>
        [DtmFunction, UsedVariables(""), UsedFunctions("GetUnitCodeFromHartList,CheckSiLimited")]
        public virtual SelectionList FlowUnitGroup(DtmMethodArgument arg, int messgroesse)
        {
            SelectionList units = new SelectionList();
            int[] list = new int[1];
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            switch (messgroesse)
            {
                case (int)Device.FlowUnitGroups.Consumption:
                    list = new int[] {
                                    70, 71, 72, 73, 74, 75, 76,
                                    80, 81, 82, 83, 84, 85, 86, 87, 88,
                                    77, 78, 79
                                 };
                    break;
                case (int)Device.FlowUnitGroups.NaturalGas:
                    list = new int[] {
                                    24, 17, 138, 25, 28, 131, 19, 29, 22, 16,
                                    136, 235, 23, 26, 15, 130, 27, 132, 133, 134,
                                    135, 137, 18, 30, 31
                                 };
                    break;
                default:
                    list = new int[1];
                    break;
            }
            // Labels come from a UnitList built for table 2 and the device type, while each item's
            // value stays the HART code as text until the mapping below.
            UnitList fromHartList = new UnitList(2, arg.Context.DeviceTypeId);
            foreach (int item in list)
            {
                units.Items.Add(new SelctionListItem(item.ToString(), fromHartList.Unit(item)));
            }

            // get uintcode to handle global unit table
            units = UnitList.GetUnitCodeFromHartList(units, arg.Context);
            // SiL extension
            units = CheckListSiLimited(units, arg);

            return units;
        }


        /// <summary>
        /// Liste der Parameter, bei denen die Einheit und die Dezimalstellen mit ausgelesen werden müssen
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="parName"></param>
        /// <returns></returns>
        [DtmFunction("Parameter (Einheiten), die zum Auslesen der Schleppzeiger benötigt werden"), UsedVariables(""), UsedFunctions("")]
        public override bool IsMinMaxUnitInfo(DtmMethodArgument arg, string parName)
        {
            // Exact, case-sensitive match on three names; every other parameter returns false.
            if ((parName == "DeviceUnits_PhysicalValueUnit") || (parName == "ElectronicTemperatureValue_Unit") || (parName == "SensorStaticPressureValue_Unit"))
                return true;
            else
                return false;
        }


        #region Analog_FB - Scaling (custom part)

        /// <summary>
        /// Returns the scaled values at 0 % and 100 % and the scaling unit through the ref
        /// parameters. For pb it returns false and leaves them untouched. Any exception while
        /// reading also yields false, and percent0 or percent100 may already be written by then.
        /// </summary>
        [DtmFunction, UsedVariables("Scaling_MinScaledValue,Scaling_MaxScaledValue,Scaling_ScalingUnit"), UsedFunctions("")]
        public override bool Scaled0And100PercentValues(DtmMethodArgument arg, ref double percent0, ref double percent100, ref int scalingUnit)
        {
            bool readingValid = true;
            ZalvarenSubDeviceId zalvarenSubId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            try
            {
                if (zalvarenSubId.BusType == ZalvarenSubDeviceId.BusTypes.pb)
                    readingValid = false;
                else
                {
                    double percent0Base = 0.0;
                    double percent100Base = 100.0;
                    double percentMin;
                    double percentMax;
                    percentMin = arg.Variables.GetVariable("Scaling_MinScaledValue").ValueDbl;
                    percentMax = arg.Variables.GetVariable("Scaling_MaxScaledValue").ValueDbl;
                    // With bases 0 and 100 the formulas reduce to percent0 = min and percent100 =
                    // max. For example min 2 and max 10 give percent0 = 2 - (8/100*0) = 2 and
                    // percent100 = 2 + 100*8/100 = 10.
                    percent0 = percentMin - ((percentMax - percentMin) / (percent100Base - percent0Base) * percent0Base);
                    percent100 = percent0 + (100 * (percentMax - percentMin) / (percent100Base - percent0Base));
                    scalingUnit = arg.Variables.GetVariable("Scaling_ScalingUnit").ValueInt;
                }
            }
            catch (Exception)
            {
                readingValid = false;
            }

            return readingValid;
        }

        /// <summary>
        /// pb and ff map to the output-scale parameters of function block 1, and every other bus
        /// type uses the Scaling_ variables. The GetParName methods below follow the same three-way
        /// switch, so a new bus type needs a case in all four.
        /// </summary>
        [DtmFunction("Parametername für Skalierungseinheit abhängig vom Bustyp zurückgeben"), UsedVariables(""), UsedFunctions("")]
        public override string GetParNameScalingUnit(DtmMethodArgument arg)
        {
            string parName = "";
            ZalvarenSubDeviceId zalvarenSubId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (zalvarenSubId.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                    parName = "PA_FB1_OutScale_UnitCode";
                    break;
                case ZalvarenSubDeviceId.BusTypes.ff:
                    parName = "FF_FB1_OutScale_UnitCode";
                    break;
                default:
                    parName = "Scaling_ScalingUnit";
                    break;
            }
            return parName;
        }

        /// <summary>
        /// Returns the decimal point parameter for the bus type, with Scaling_DecimalPlacesDisplay
        /// as the default.
        /// </summary>
        [DtmFunction("Parametername für Skalierungsformat abhängig vom Bustyp zurückgeben"), UsedVariables(""), UsedFunctions("")]
        public override string GetParNameScalingFormat(DtmMethodArgument arg)
        {
            string parName = "";
            ZalvarenSubDeviceId zalvarenSubId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (zalvarenSubId.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                    parName = "PA_FB1_OutScale_DecPoint";
                    break;
                case ZalvarenSubDeviceId.BusTypes.ff:
                    parName = "FF_FB1_OutScale_DecPoint";
                    break;
                default:
                    parName = "Scaling_DecimalPlacesDisplay";
                    break;
            }
            return parName;
        }

        /// <summary>
        /// The default Scaling_MinScaledValue is the variable Scaled0And100PercentValues reads as
        /// its 0 % value.
        /// </summary>
        [DtmFunction("Parametername für min. Skalierungswert abhängig vom Bustyp zurückgeben"), UsedVariables(""), UsedFunctions("")]
        public override string GetParNameMinScale(DtmMethodArgument arg)
        {
            string parName = "";
            ZalvarenSubDeviceId zalvarenSubId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (zalvarenSubId.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                    parName = "PA_FB1_OutScale_LoScale";
                    break;
                case ZalvarenSubDeviceId.BusTypes.ff:
                    parName = "FF_FB1_OutScale_LoScale";
                    break;
                default:
                    parName = "Scaling_MinScaledValue";
                    break;
            }
            return parName;
        }

        /// <summary>
        /// The default Scaling_MaxScaledValue pairs with the 100 % value in
        /// Scaled0And100PercentValues.
        /// </summary>
        [DtmFunction("Parametername für max. Skalierungswert abhängig vom Bustyp zurückgeben"), UsedVariables(""), UsedFunctions("")]
        public override string GetParNameMaxScale(DtmMethodArgument arg)
        {
            string parName = "";
            ZalvarenSubDeviceId zalvarenSubId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            
            switch (zalvarenSubId.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                    parName = "PA_FB1_OutScale_HiScale";
                    break;
                case ZalvarenSubDeviceId.BusTypes.ff:
                    parName = "FF_FB1_OutScale_HiScale";
                    break;
                default:
                    parName = "Scaling_MaxScaledValue";
                    break;
            }
            return parName;
        }

        // import / export instance data: check compatibility
        [DtmFunction, UsedVariables("SubDeviceType,DeviceTag,Serialnumber,DeviceName,FirmwareVersion"),
         UsedFunctions("ImportInstanceDataP2,getImportValue")]
        public override bool CheckImportData(DtmMethodArgument arg /*destination DTM*/, DtmMethodsBase.ImportMode mode, InstanceVariables importData /*source DTM*/, ref DtmMethodsBase.ImportCheckItem[] result)
        {
            // Compares the destination (arg) with imported source data and fills result with one
            // check item per aspect, in fixed order: tag, serial number, device name and type,
            // firmware, bus type, SIL approval. Any item marked as an error makes the return value
            // false, while a firmware difference alone only adds a warning. Items are gathered in
            // an ArrayList and copied into a new array at the end.
            bool compatible = true;
            ArrayList readResult = new ArrayList();

            // Both ids are parsed from the SubDeviceType strings, and the bus type, measuring
            // type, type number, family and platform checks below all rest on them.
            ZalvarenSubDeviceId sourceDeviceID = new ZalvarenSubDeviceId(importData.GetVariable("SubDeviceType").ValueStr);
            ZalvarenSubDeviceId destinationDeviceId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

            DtmMethodsBase.ImportCheckItem item = new DtmMethodsBase.ImportCheckItem();
            item.Label = arg.Dictionary.Text("usr1_sId_235");
            item.CurrentValue = arg.Variables.GetVariable("DeviceTag").ValueStr;
            item.ImportValue = getImportValue("DeviceTag", importData, arg);
            // The tag item only shows both values; it sets neither IsRelevant nor a compatibility
            // state.
            readResult.Add(item);

            item = new DtmMethodsBase.ImportCheckItem();
            item.Label = arg.Dictionary.Text("1099");
            item.CurrentValue = arg.Variables.GetVariable("Serialnumber").ValueStr;
            item.ImportValue = getImportValue("Serialnumber", importData, arg);
            // if the difference is in Serialnumber is important for the result - no replace possible (serial is checked as last code also)
            if (mode == DtmMethodsBase.ImportMode.restoreBackup)
            {
                if (item.CurrentValue != item.ImportValue)
                {
                    item.IsRelevant = true;
                    item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                    compatible = false;
                }
            }
            readResult.Add(item);

            // using id 28 because of comparison with bare reading value
            item = new DtmMethodsBase.ImportCheckItem();
            item.Label = arg.Dictionary.Text("28");
            string tmp_DeviceName = arg.Variables.GetVariable("DeviceName").ValueStr;
            // I have no better idea to map this! Overwrite import data string with current DTM version
            if (tmp_DeviceName != "")
            {
                // Appends a space and the destination bus type name unless the name already ends
                // with that name or with SIL, so both sides of the name item read alike.
                if (!(tmp_DeviceName.EndsWith(destinationDeviceId.BusTypeName) || tmp_DeviceName.EndsWith("SIL")))
                    item.CurrentValue = arg.Variables.GetVariable("DeviceName").ValueStr + " " + destinationDeviceId.BusTypeName;
                else
                    item.CurrentValue = arg.Variables.GetVariable("DeviceName").ValueStr;
            }
            else
                item.CurrentValue = "";
            tmp_DeviceName = importData.GetVariable("DeviceName").ValueStr;
            // I have no better idea to map this! Overwrite import data string with own DTM version
            if (tmp_DeviceName != "")
            {
                // The source side checks only its bus type suffix, not SIL.
                if (!tmp_DeviceName.EndsWith(sourceDeviceID.BusTypeName))
                    item.ImportValue = getImportValue("DeviceName", importData, arg) + " " + sourceDeviceID.BusTypeName;
                else
                    item.ImportValue = getImportValue("DeviceName", importData, arg);
            }
            else
                item.ImportValue = "";
            // The name strings are only displayed; the verdict on this item comes from the type
            // number and the measuring type.
            item.IsRelevant = true;
            // in case of flex module measurement device type has not a number and it missing reading
            if (destinationDeviceId.MeasType != ZalvarenSubDeviceId.MeasuringTypes.flex)
            {
                // Compares the last two characters of each DeviceTypeNo, so 1234 and 5634 match on
                // 34. A number shorter than two characters is an error, which also keeps Substring
                // in range. The check is skipped for a flex destination.
                if (sourceDeviceID.DeviceTypeNo.Length < 2 || destinationDeviceId.DeviceTypeNo.Length < 2)
                {
                    item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                    compatible = false;
                }
                else if (sourceDeviceID.DeviceTypeNo.Substring(sourceDeviceID.DeviceTypeNo.Length - 2, 2) !=
                         destinationDeviceId.DeviceTypeNo.Substring(destinationDeviceId.DeviceTypeNo.Length - 2, 2))
                {
                    item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                    compatible = false;
                }
            }
            // Measuring types must be equal in every case, including a flex destination.
            if (sourceDeviceID.MeasType != destinationDeviceId.MeasType)
            {
                item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                compatible = false;
            }
            readResult.Add(item);

            item = new DtmMethodsBase.ImportCheckItem();
            item.Label = arg.Dictionary.Text("2223");
            DeviceVersionInfo destVersionInfo
                = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
            // CurrentValue is the formatted DeviceVersionInfo string and is compared as text with
            // the imported value below.
            item.CurrentValue = destVersionInfo.ToString();
            item.ImportValue = getImportValue("FirmwareVersion", importData, arg);
            item.IsRelevant = true;
            // Family names must match except for their last character, so X7 and X8 both reduce to
            // X. An empty name is an error, which also keeps Substring from a negative length.
            if (sourceDeviceID.FamilyName.Length < 1 || destinationDeviceId.FamilyName.Length < 1)
            {
                item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                compatible = false;
            }
            else if (sourceDeviceID.FamilyName.Substring(0, sourceDeviceID.FamilyName.Length - 1) !=
                     destinationDeviceId.FamilyName.Substring(0, destinationDeviceId.FamilyName.Length - 1))
            {
                item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                compatible = false;
            }
            else if (item.CurrentValue != item.ImportValue 
                    && arg.Variables.GetVariable("FirmwareVersion").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
            {
                // Reached only when the families match, the versions differ and FirmwareVersion is
                // fully loaded. The result is a warning, not an error, so compatible stays as it
                // was. A platform difference adds a second line of text.
                item.Message = arg.Dictionary.Text("usr2_sId_22");
                if (sourceDeviceID.Plattform != destinationDeviceId.Plattform)
                    item.Message = item.Message + "\r\n" + arg.Dictionary.Text("usr3_sId_111215_144434");
                item.MessageType = 1;
                item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.warning;
            }
            readResult.Add(item);

            item = new DtmMethodsBase.ImportCheckItem();
            item.Label = arg.Dictionary.Text("usr1_sId_204");
            item.CurrentValue = destinationDeviceId.BusTypeName;
            item.ImportValue = sourceDeviceID.BusTypeName;
            item.IsRelevant = true;
            // Bus type names must match exactly, otherwise the import is an error.
            if (sourceDeviceID.BusTypeName != destinationDeviceId.BusTypeName)
            {
                item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                compatible = false;
            }
            readResult.Add(item);

            // sil approved
            item = new DtmMethodsBase.ImportCheckItem();
            item.Label = arg.Dictionary.Text("11065");
            // Both sides are read with getImportValue, the current one from arg.Variables, and any
            // text difference is an error.
            item.CurrentValue = getImportValue("ApprovalSil", arg.Variables, arg);
            item.ImportValue = getImportValue("ApprovalSil", importData, arg);
            item.IsRelevant = true;
            if (item.CurrentValue != item.ImportValue)
            {
                item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                compatible = false;
            }
            readResult.Add(item);

            // The result array is created anew on every call, sized to the items collected.
            result = new DtmMethodsBase.ImportCheckItem[readResult.Count];
            readResult.CopyTo(result);

            return compatible;
        }

        #endregion
    }
}
