/*
 * Supplies device-description callbacks for pressure and capacitive devices: post-read and
 * post-edit handlers that rewrite variables, visibility and enable predicates, unit selection list
 * builders and a density validator. Nearly every method looks up named variables in the shared
 * InstanceVariables set, reached through arg.Variables or passed in directly. Several methods
 * derive the measuring and bus type by parsing a device type id with ZalvarenSubDeviceId.
 * PostReadDeviceUnit and DeviceUnitCorrection map a bus-specific secondary unit code into
 * DeviceUnit, and LevelValueVisible classifies that DeviceUnit for PostReadDeviceUnit and
 * ValidateDensity, so DeviceUnit must be updated before those consult it. Each list builder turns
 * a fixed array of unit codes into SelectionList items keyed by the code's decimal text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// DTM-Methods-Library for implentation of project specific methods
    /// </summary>
    public partial class PlicsMethods : DtmMethodsBase
    {
        /// <summary>
        /// Übernimmt nach dem Lesen die Einheit des sekundären Messwerts (PA/FF) als Geräteeinheit und setzt die Einheit der Anwendung
        /// </summary>
        /// <param name="arg">InputArguments incl. InputDataSet und ParameterList</param>
        [DtmFunction("")]
        [UsedVariables("PaSecondaryValue1Unit,DeviceUnit,FfSecondaryValue1Unit,ApplUnitSel")]
        [UsedFunctions("LevelValueVisible")]
        public virtual void PostReadDeviceUnit(DtmMethodArgument arg)
        {

            // Parses the context's device type id once: its measuring type picks a branch below
            // and its bus type picks which secondary unit variable is read. Measuring types other
            // than mpress, pgh, barDif and cap leave every variable untouched.
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes bustype = devId.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measType = devId.MeasType;

            // Pressure branch. DeviceUnit is derived first and ApplUnitSel is set afterwards,
            // because LevelValueVisible reads the DeviceUnit written here; swapping the two steps
            // would decide ApplUnitSel from the previous unit.
            if ((measType == ZalvarenSubDeviceId.MeasuringTypes.mpress) || (measType == ZalvarenSubDeviceId.MeasuringTypes.pgh) || (measType == ZalvarenSubDeviceId.MeasuringTypes.barDif))
            {
                // Only pb and ff have cases. Any other bus type keeps DeviceUnit as it was, but
                // ApplUnitSel below is still rewritten from that unchanged value.
                switch (bustype)
                {
                    case ZalvarenSubDeviceId.BusTypes.pb:

                        // Four source codes are translated to different DeviceUnit codes (47 to
                        // 44, 3 to 6, 10 to 7, 9 to 8), and any other code is copied unchanged, so
                        // 2 stays 2. Each case also sets DeviceUnit's status to allDataLoaded
                        // alongside the new value.
                        switch (arg.Variables.GetVariable("PaSecondaryValue1Unit").ValueInt)
                        {
                            // Drucksensoren
                            case 47: // bar
                                arg.Variables.GetVariable("DeviceUnit").ValueInt = 44;
                                arg.Variables.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                break;
                            case 3: // kPa
                                arg.Variables.GetVariable("DeviceUnit").ValueInt = 6;
                                arg.Variables.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                break;
                            case 10:// mbar
                                arg.Variables.GetVariable("DeviceUnit").ValueInt = 7;
                                arg.Variables.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                break;
                            case 9: // mmWs
                                arg.Variables.GetVariable("DeviceUnit").ValueInt = 8;
                                arg.Variables.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                break;
                            default: // mbar, kPa, psi
                                // The copy assumes that, for every code not listed above, the PA
                                // unit code and DeviceUnit use the same numbering.
                                arg.Variables.GetVariable("DeviceUnit").ValueInt = arg.Variables.GetVariable("PaSecondaryValue1Unit").ValueInt;
                                arg.Variables.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                break;
                        }
                        // mit PA-Protokoll für sekundägen Messwert verwendete Einheit wird im DTM im Menü Service gelesen und geschrieben!
                        break;
                    case ZalvarenSubDeviceId.BusTypes.ff:

                        // Same table as the pb case, read from the FF unit variable instead; a
                        // change here needs the same change in the pb case and in both switches of
                        // DeviceUnitCorrection.
                        switch (arg.Variables.GetVariable("FfSecondaryValue1Unit").ValueInt)
                        {
                            // Drucksensoren
                            case 47: // bar
                                arg.Variables.GetVariable("DeviceUnit").ValueInt = 44;
                                arg.Variables.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                break;
                            case 3: // kPa
                                arg.Variables.GetVariable("DeviceUnit").ValueInt = 6;
                                arg.Variables.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                break;
                            case 10:// mbar
                                arg.Variables.GetVariable("DeviceUnit").ValueInt = 7;
                                arg.Variables.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                break;
                            case 9: // mmWs
                                arg.Variables.GetVariable("DeviceUnit").ValueInt = 8;
                                arg.Variables.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                break;
                            default: // mbar, kPa, psi
                                arg.Variables.GetVariable("DeviceUnit").ValueInt = arg.Variables.GetVariable("FfSecondaryValue1Unit").ValueInt;
                                arg.Variables.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                break;
                        }
                        // mit FF-Protokoll für sekundägen Messwert verwendete Einheit wird im DTM im Menü Service gelesen und geschrieben!
                        break;
                }

                // Trace: FfSecondaryValue1Unit 47 gives DeviceUnit 44, which LevelValueVisible
                // accepts, so ApplUnitSel becomes 4; unit 3 gives DeviceUnit 6, which it rejects,
                // so ApplUnitSel becomes 0.
                if (LevelValueVisible(arg.Variables))
                {
                    InstanceVariable ApplicationUnit = arg.Variables.GetVariable("ApplUnitSel");
                    ApplicationUnit.ValueInt = 4;
                    ApplicationUnit.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                }
                else
                {
                    InstanceVariable ApplicationUnit = arg.Variables.GetVariable("ApplUnitSel");
                    ApplicationUnit.ValueInt = 0;
                    ApplicationUnit.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                }
            }

            // The cap branch does no unit mapping and uses DeviceUnit as already read: code 153
            // selects ApplUnitSel 0, and any other code selects 4.
            if (measType == ZalvarenSubDeviceId.MeasuringTypes.cap)
            { 
                
                if (arg.Variables.GetVariable("DeviceUnit").ValueInt == 153) // pF
                {
                    InstanceVariable ApplicationUnit = arg.Variables.GetVariable("ApplUnitSel");
                    ApplicationUnit.ValueInt = 0;
                    ApplicationUnit.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                }   
                else
                {
                    InstanceVariable ApplicationUnit = arg.Variables.GetVariable("ApplUnitSel");
                    ApplicationUnit.ValueInt = 4;
                    ApplicationUnit.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                }

                
            }

            //Ende
        }
        /// <summary>
        /// Ändert die Ausgangskennlinie des Stromausgangs(speziell für DIF65
        /// </summary>
        /// <param name="arg">InputArguments incl. InputDataSet und ParameterList</param>
        [DtmFunction("Ändert die Ausgangskennlinie des Stromausgangs(speziell für DIF65")]
        [UsedVariables("LinearisationTypeSel,CurrentModeSel")]
        [UsedFunctions("")]
        public void PostEditCurrentModeSel(DtmMethodArgument arg)
        {
            // For LinearisationTypeSel 9 or 10 the method does nothing and CurrentModeSel keeps
            // the edited value.
            if (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 9 || arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 10)
            {
            }
            else
            {
                // For every other linearisation, modes 39 and 40 are replaced by 33 and flagged
                // through SetOfflineChanged; for example 39 becomes 33 while 12 stays 12.
                if (arg.Variables.GetVariable("CurrentModeSel").ValueInt == 39 || arg.Variables.GetVariable("CurrentModeSel").ValueInt == 40)
                {
                    arg.Variables.GetVariable("CurrentModeSel").ValueInt = 33;
                    arg.Variables.GetVariable("CurrentModeSel").SetOfflineChanged();
                }
            }
        }

        /// <summary>
        /// True only for ApplicationType 1; every other code returns false.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ApplicationType")]
        [UsedFunctions("")]
        public Boolean IsPressureApplication(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("ApplicationType").ValueInt == 1;
        }
        /// <summary>
        /// True only for ApplicationType 2; FlowUnitParaVisible builds on this test.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ApplicationType")]
        [UsedFunctions("")]
        public Boolean IsFlowApplication(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("ApplicationType").ValueInt == 2;
        }
        /// <summary>
        /// True only when ApplicationType is 2 and LinearisationTypeSel is 3 or 10. Value 10 is
        /// shared with VisibleCountDirection, so with 10 both are true.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ApplicationType,LinearisationTypeSel")]
        [UsedFunctions("")]
        public Boolean PgLowFlowVisible(DtmMethodArgument arg)
        {
            Boolean returnValue = false;
            if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2)
            {
                if (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 3 || arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 10)
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }
        /// <summary>
        /// Same ApplicationType 2 gate as PgLowFlowVisible but with LinearisationTypeSel 9 or 10: 9
        /// makes only this one true, 3 makes only PgLowFlowVisible true.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ApplicationType,LinearisationTypeSel")]
        [UsedFunctions("")]
        public Boolean VisibleCountDirection(DtmMethodArgument arg)
        {
            Boolean returnValue = false;
            if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2)
            {
                if (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 9 || arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 10)
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }
        /// <summary>
        /// True only for ApplicationType 0; 1, 2 and any unknown code fall to false.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ApplicationType")]
        [UsedFunctions("")]
        public Boolean IsLevelApplicationPercent(DtmMethodArgument arg)
        {
            switch (arg.Variables.GetVariable("ApplicationType").ValueInt)
            {
                case 0: //Niveau
                    return true;
                case 1: //Druck
                    return false;
                case 2: //Durchfluss
                    return false;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Unlike IsLevelApplicationPercent this is also true for ApplicationType 2, so for 0 both
        /// methods are true and for 2 only this one is.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ApplicationType")]
        [UsedFunctions("")]
        public Boolean IsLevelApplicationPhys(DtmMethodArgument arg)
        {
            switch (arg.Variables.GetVariable("ApplicationType").ValueInt)
            {
                case 0:
                case 2:
                    return true;
                case 1:
                    return false;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Returns one identifier string for ApplicationType 0 and 1 and another for 2. Any other
        /// code has no case and keeps the initial string "0".
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ApplicationType")]
        [UsedFunctions("")]
        public String SetAdjustLabelIdA(DtmMethodArgument arg)
        {
            String returnValue = "0";
            switch (arg.Variables.GetVariable("ApplicationType").ValueInt)
            {
                case 0:
                case 1:
                    returnValue = "author1_sId_244";
                    break;
                case 2:
                    returnValue = "author1_sId_46";
                    break;
            }
            return returnValue;
        }
        /// <summary>
        /// Counterpart of SetAdjustLabelIdA with the same case split and the same "0" fallback for
        /// unknown codes.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ApplicationType")]
        [UsedFunctions("")]
        public String SetAdjustLabelIdB(DtmMethodArgument arg)
        {
            String returnValue = "0";
            switch (arg.Variables.GetVariable("ApplicationType").ValueInt)
            {
                case 0:
                case 1:
                    returnValue = "author1_sId_245";
                    break;
                case 2:
                    returnValue = "author1_sId_47";
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// Prüft ob bei DIF65 die ParaZeileVisible aktiv sein soll (Fall Anwendung == Durchfluss)
        /// </summary>
        /// <param name="arg">InputArguments incl. InputDataSet und ParameterList</param>
        /// <returns>true: sichtbar; false: nicht sichtbar</returns>
        [DtmFunction("DIF 65:Anwendung:Durchfluss und Anzeigewert:Durchfluss")]
        [UsedVariables("DisplayValueSel")]
        [UsedFunctions("IsFlowApplication")]
        public Boolean FlowUnitParaVisible(DtmMethodArgument arg)
        {
            Boolean returnValue = false;

            // Needs both a flow application and DisplayValueSel 16. IsFlowApplication is given the
            // same arg, so both tests read the same variable set.
            if (IsFlowApplication(arg) && arg.Variables.GetVariable("DisplayValueSel").ValueInt == 16)
            {
                returnValue = true;
            }

            return returnValue;
        }
        /// <summary>
        /// Prüft ob bei DIF65 die ScalUnitParaVisible aktiv sein soll (Anzeigewert != Durchfluss)
        /// </summary>
        /// <param name="arg">InputArguments incl. InputDataSet und ParameterList</param>
        /// <returns>true: sichtbar; false: nicht sichtbar</returns>
        [DtmFunction("DIF 65:Anzeigewert!=Durchfluss")]
        [UsedVariables("DisplayValueSel")]
        [UsedFunctions("")]
        public Boolean ScalUnitParaVisible_(DtmMethodArgument arg)
        {
            Boolean returnValue = true;

            // Inverts only the DisplayValueSel test of FlowUnitParaVisible. With 16 and a non-flow
            // application both methods return false; in every other combination exactly one of
            // them is true.
            if (arg.Variables.GetVariable("DisplayValueSel").ValueInt == 16)
            {
                returnValue = false;
            }

            return returnValue;
        }


        [DtmFunction("")]
        [UsedVariables("MeasurementType")]
        [UsedFunctions("")]
        public Boolean PressureOffsetCalculationVisible(DtmMethodArgument arg)
        {
            // MeasurementType is compared against the MeasuringTypes values cast to Int32, so the
            // variable must use the enum's numbering; only mpress and barDif qualify.
            Int32 measurementType = arg.Variables.GetVariable("MeasurementType").ValueInt;

            if (measurementType == (Int32)ZalvarenSubDeviceId.MeasuringTypes.mpress || measurementType == (Int32)ZalvarenSubDeviceId.MeasuringTypes.barDif)
            {
                return true;
            }

            return false;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsOnline,PressureOffsetCalculationVisible")]
        public Boolean PressureOffsetCalculationEnabled(DtmMethodArgument arg)
        {
            // True only when IsOnline returns true and PressureOffsetCalculationVisible is true;
            // if IsOnline returns false the result is false whatever the measurement type.
            return (IsOnline(arg) == true && PressureOffsetCalculationVisible(arg) == true);
        }

        [DtmFunction("")]
        [UsedVariables("OffsetDeviceVal,Offset")]
        [UsedFunctions("")]
        public Boolean SetOffsetDeviceVal(DtmMethodArgument arg)
        {
            // Copies the Offset double into OffsetDeviceVal and sets its status to allDataLoaded.
            // No range check is made, and the result is always true.
            var offsetSensor = arg.Variables.GetVariable("OffsetDeviceVal");
            var offset = arg.Variables.GetVariable("Offset");

            offsetSensor.ValueDbl = offset.ValueDbl;
            offsetSensor.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            
            return true;
        }


        /// <summary>
        /// Prüft ob Füllhöhe bei Drucksensoren nur wenn Längeneinheit ausgewählt wurde
        /// </summary>
        /// <param name="devData">Objekt mit Geräteabbild</param>
        /// <returns>true: Füllhöhe ist sichtbar; false: Füllhöhe ist nicht sichtbar</returns>
        [DtmFunction("Füllhöhe bei Drucksensoren nur anzeigen wenn Längeneinheit ausgewählt wurde")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public static Boolean LevelValueVisible(InstanceVariables devData)
        {
            // Codes 44, 45, 48 and 49 return true. The listed pressure codes return false, and so
            // does any code not listed, such as 153, because the flag starts false and there is no
            // default case.
            Boolean measValueFillingHeightVisible = false;
            switch (devData.GetVariable("DeviceUnit").ValueInt)
            {
                case 44: // bar
                case 45:
                case 48: // m
                case 49: // ft
                    measValueFillingHeightVisible = true;
                    break;

                case 6: // kPA
                case 7: // mbar
                case 8: // mmWS
                case 4: // Torr
                case 5: // At
                case 1: // mmHg
                case 2: // psi
                case 11: // inHg
                case 12: // inH20
                case 237: // ftH20
                case 3: // hPa
                    measValueFillingHeightVisible = false;
                    break;
            }

            return measValueFillingHeightVisible;
        }
        /// <summary>
        /// Einheitenliste im Menu "Geräte" sichtbar und auswählbar sind nur die Einheiten, die auch wirlich im DTM angezeigt werden. 
        /// Alle anderen Einheiten werden dieser Liste nicht geladen
        /// </summary>
        /// <param name="arg">Input-Argument from DtmMethod</param>
        /// <returns>Einheiten für Anzeige PV</returns>
        [DtmFunction("Liste der Einheiten für Primary Value die im DTM angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableUnitList]
        [DDExportablePlattformType(DDExportablePlattformType.Types.P2)]
        public SelectionList PrimaryValuePressureList(DtmMethodArgument arg)
        {
            // Each code becomes an item whose key is its decimal text and whose display text comes
            // from UnitList(2).Unit(code), created anew per item. The array order is the order
            // shown, and here it ignores arg completely.
            SelectionList habUnitList = new SelectionList();
            UnitList habUnitsListEx;

            int[] habUnitIds = { 57,45, 47, 44, 7, 12, 6, 2 };

            for (int i = 0; i < habUnitIds.Length; i++)
            {
                habUnitsListEx = new UnitList(2);
                habUnitList.Items.Add(new SelctionListItem(habUnitIds[i].ToString(), habUnitsListEx.Unit(habUnitIds[i])));
            }
            return habUnitList;
        }

        /// <summary>
        /// Einheitenliste im Menu Applikation sichtbar und auswählbar sind nur die Einheiten, die auch wirlich im DTM angezeigt werden. 
        /// Alle anderen Einheiten werden dieser Liste nicht geladen
        /// </summary>
        /// <param name="arg">Input-Argument from DtmMethod</param>
        /// <returns>Einheiten für Anzeige PV</returns>
        [DtmFunction("Liste der Einheiten für Secondary Value 1")]
        [UsedVariables("ApplicationType")]
        [UsedFunctions("")]
        public SelectionList SecondaryValue1PressureList(DtmMethodArgument arg)
        {
            SelectionList habUnitList = new SelectionList();
            UnitList habUnitsListEx;

            int[] habUnitIds;
            // ApplicationType 0 puts codes 48, 49, 45 and 44 in front, exactly the codes
            // LevelValueVisible accepts. Every other application gets only the remaining ten
            // codes, none of which turns the level value on.
            if (arg.Variables.GetVariable("ApplicationType").ValueInt == 0) //Niveau
            {
                habUnitIds = new int[] { 48, 49, 45, 44, 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 };
            }
            else
            {
                habUnitIds = new int[] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 };
            }

            for (int i = 0; i < habUnitIds.Length; i++)
            {
                habUnitsListEx = new UnitList(2);

                habUnitList.Items.Add(new SelctionListItem(habUnitIds[i].ToString(), habUnitsListEx.Unit(habUnitIds[i])));
            }
            return habUnitList;
        }

        /// <summary>
        /// Einheitenliste im Menu "Geräte" sichtbar und auswählbar sind nur die Einheiten, die auch wirlich im DTM angezeigt werden. 
        /// Alle anderen Einheiten werden dieser Liste nicht geladen
        /// </summary>
        /// <param name="arg">Input-Argument from DtmMethod</param>
        /// <returns>Einheiten für Anzeige PV</returns>
        [DtmFunction("Liste der Einheiten für Secondary Value 2")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList SecondaryValue2PressureList(DtmMethodArgument arg)
        {
            SelectionList habUnitList = new SelectionList();
            UnitList habUnitsListEx;

            // One-item list: code 57 is the only unit offered.
            int[] habUnitIds = { 57 };
            

            for (int i = 0; i < habUnitIds.Length; i++)
            {
                habUnitsListEx = new UnitList(2);
                habUnitList.Items.Add(new SelctionListItem(habUnitIds[i].ToString(), habUnitsListEx.Unit(habUnitIds[i])));
            }
            return habUnitList;
        }

        /// <summary>
        /// Einheitenliste im Menu "Geräte" sichtbar und auswählbar sind nur die Einheiten, die auch wirlich im DTM angezeigt werden. 
        /// Alle anderen Einheiten werden dieser Liste nicht geladen
        /// </summary>
        /// <param name="arg">Input-Argument from DtmMethod</param>
        /// <returns>Einheiten für Anzeige PV</returns>
        [DtmFunction("Liste der Einheiten für FF Secondary Value 1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList FfSecondaryValue1PressureList(DtmMethodArgument arg)
        {
            SelectionList habUnitList = new SelectionList();
            UnitList habUnitsListEx;

            int[] habUnitIds;

            // Always the same ten codes as the non-level branch of SecondaryValue1PressureList,
            // with no dependence on ApplicationType.
            habUnitIds = new int[] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 };

            for (int i = 0; i < habUnitIds.Length; i++)
            {
                habUnitsListEx = new UnitList(2);
                habUnitList.Items.Add(new SelctionListItem(habUnitIds[i].ToString(), habUnitsListEx.Unit(habUnitIds[i])));
            }
            return habUnitList;
        }

        /// <summary>
        /// Einheitenliste im Menu "Geräte" sichtbar und auswählbar sind nur die Einheiten, die auch wirlich im DTM angezeigt werden. 
        /// Alle anderen Einheiten werden dieser Liste nicht geladen
        /// </summary>
        /// <param name="arg">Input-Argument from DtmMethod</param>
        /// <returns>Einheiten für Anzeige PV</returns>
        [DtmFunction("Liste der Einheiten für FF Secondary Value 2")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList FfSecondaryValue2PressureList(DtmMethodArgument arg)
        {
            SelectionList habUnitList = new SelectionList();
            UnitList habUnitsListEx;

            // Like SecondaryValue2PressureList, a one-item list holding code 57.
            int[] habUnitIds = { 57 };


            for (int i = 0; i < habUnitIds.Length; i++)
            {
                habUnitsListEx = new UnitList(2);
                habUnitList.Items.Add(new SelctionListItem(habUnitIds[i].ToString(), habUnitsListEx.Unit(habUnitIds[i])));
            }
            return habUnitList;
        }

        /// <summary>
        /// Einheitenliste im Menu "Totalisator" sichtbar und auswählbar sind nur die Einheiten, die auch wirlich im DTM angezeigt werden. 
        /// Alle anderen Einheiten werden dieser Liste nicht geladen
        /// </summary>
        /// <param name="arg">Input-Argument from DtmMethod</param>
        /// <returns>Einheiten für Anzeige PV</returns>
        [DtmFunction("Liste der Einheiten für Gesamt/Teilsummenzähler")]
        [UsedVariables("FlowUnitGroupSel")]
        [UsedFunctions("")]
        public virtual SelectionList TotalizerUnitList(DtmMethodArgument arg)
        {
            SelectionList habUnitList = new SelectionList();
            UnitList habUnitsListEx;

            // The default is the single code 251. FlowUnitGroupSel 8 replaces it with seven codes
            // and 9 with eleven, and any other value keeps the single entry. The two tests cannot
            // both match, so the second if needs no else.
            int[] habUnitIds = { 251 }; // Unitless

            if (arg.Variables.GetVariable("FlowUnitGroupSel").ValueInt == 8) //Masse
            {
                habUnitIds = new int[] { 61, 62, 63, 60, 64, 65, 125 }; // g, kg, t, UST, lb, Pfd, N
            }
            if (arg.Variables.GetVariable("FlowUnitGroupSel").ValueInt == 9)
            {
                habUnitIds = new int[] { 41, 236, 43, 113, 40, 112, 46, 42, 111, 124, 110 }; // l, hl, m3, ml, impPt, impQt, imp.Gal(UK) , Gal(US) , barrel(oil), hectoliter, US beer barrel(31gal)
            }

            for (int i = 0; i < habUnitIds.Length; i++)
            {
                habUnitsListEx = new UnitList(2);
                habUnitList.Items.Add(new SelctionListItem(habUnitIds[i].ToString(), habUnitsListEx.Unit(habUnitIds[i])));
            }
            return habUnitList;
        }

        [DtmFunction("Prüft bei Änderung der Dichte die Grenzwerte des Abgleichs")]
        [UsedVariables("ApplicationType,Density,DensityUnitSel,AdjustMinPhysical,DeviceUnit,AdjustMaxPhysical,AdjustMinPhysicalRangeMin,AdjustMaxPhysicalRangeMax,DensityRangeMin,DensityRangeMax")]
        [UsedFunctions("LevelValueVisible,RangeChecker.CheckRanges,UnitConversionTable.ConvertUnit")]
        public Boolean ValidateDensity(DtmMethodArgument arg)
        {
            // Result is true only when the entered text parses and passes RangeChecker and both
            // plausibility checks below. On a false result OutParameter carries the text the
            // caller can show.
            Boolean returnValue = true;
            // Density is checked only for ApplicationType 0 with a DeviceUnit that
            // LevelValueVisible accepts. Otherwise returnValue becomes false and the density range
            // message below is produced.
            if (arg.Variables.GetVariable("ApplicationType").ValueInt == 0 && LevelValueVisible(arg.Variables))
            {
                Double readDensity = 0.0;
                Double deviceDensity = arg.Variables.GetVariable("Density").ValueDbl;
                // Any exception from parsing arg.ValueToCheck is caught without rethrowing and
                // only marks the input invalid; readDensity then keeps 0.0, but it is not used
                // afterwards.
                try
                {
                    readDensity = DoubleParseWithException(arg.ValueToCheck);
                }
                catch
                {
                    returnValue = false;
                }
                // This block ends with a return, so the message block after the if/else runs only
                // for a parse failure or a failed ApplicationType/unit gate.
                if (returnValue) // kein formaeler Fehler
                {
                    RangeChecker rc = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                    // The &= keeps a false from CheckRanges while still running both plausibility
                    // checks. The parsed value is handed back as text formatted by Double.ToString
                    // in the current culture.
                    returnValue &= rc.CheckRanges(arg.ParameterList.Items.GetItemByName("Density"), readDensity.ToString());
                    // Converts the entered density from the user's DensityUnitSel to code 96. The
                    // result is compared against DensityRangeMin and DensityRangeMax below without
                    // converting them, so those limits are taken to be in code 96.
                    Double adjustmentMin = UnitConversionTable.ConvertUnit(readDensity, arg.Variables.GetVariable("DensityUnitSel").ValueInt, 96);
                    // Both adjustment points go from DeviceUnit to code 7, with the converted
                    // density as fourth argument, and each must lie within
                    // AdjustMinPhysicalRangeMin to AdjustMaxPhysicalRangeMax. Either one outside
                    // sets the dictionary text with key 2917.
                    Double applicationMinAdjustMin = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl, arg.Variables.GetVariable("DeviceUnit").ValueInt, 7, adjustmentMin);
                    Double applicationMinAdjustMax = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl, arg.Variables.GetVariable("DeviceUnit").ValueInt, 7, adjustmentMin);
                    Double minApplicationMinRange = arg.Variables.GetVariable("AdjustMinPhysicalRangeMin").ValueDbl;
                    Double maxApplicationMinRange = arg.Variables.GetVariable("AdjustMaxPhysicalRangeMax").ValueDbl;
                    if (applicationMinAdjustMin < minApplicationMinRange || applicationMinAdjustMin > maxApplicationMinRange || applicationMinAdjustMax < minApplicationMinRange || applicationMinAdjustMax > maxApplicationMinRange)
                    {
                        arg.OutParameter = arg.Dictionary.Text("2917");
                        returnValue = false;
                    }
                    Int32 unitSel = arg.Variables.GetVariable("DensityUnitSel").ValueInt;
                    // These limits are converted back to the user's unit only to build the
                    // message; the comparison uses the unconverted limits.
                    Double minDensityUnitSel = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityRangeMin").ValueDbl, 96, unitSel);
                    Double maxDensityUnitSel = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityRangeMax").ValueDbl, 96, unitSel);
                    Double minDensitySensor = arg.Variables.GetVariable("DensityRangeMin").ValueDbl;
                    Double maxDensitySensor = arg.Variables.GetVariable("DensityRangeMax").ValueDbl;
                    // If this check also fails it overwrites the 2917 text, so the range message
                    // wins. The format 0.### prints up to three decimals without trailing zeros,
                    // so limits 0.5 and 2.25 read "0.5...2.25".
                    if (adjustmentMin < minDensitySensor || adjustmentMin > maxDensitySensor)
                    {
                        arg.OutParameter = arg.Dictionary.Text("author2_sId_31", string.Format("{0:0.###}", minDensityUnitSel) + "..." + string.Format("{0:0.###}", maxDensityUnitSel));
                        returnValue = false;
                    }
                    return returnValue;
                }
            }
            else
            {
                returnValue = false;
            }
            // Reached here only with returnValue false. It builds the same range message as above
            // so that a parse failure or a failed gate still reports the accepted density range in
            // the user's unit.
            if (!returnValue) // formaeler Fehler ODER Fehler bei der Plausi
            {
                Int32 unitSel = arg.Variables.GetVariable("DensityUnitSel").ValueInt;
                Double minDensityUnitSel = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityRangeMin").ValueDbl, 96, unitSel);
                Double maxDensityUnitSel = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityRangeMax").ValueDbl, 96, unitSel);
                arg.OutParameter = arg.Dictionary.Text("author2_sId_31", string.Format("{0:0.###}", minDensityUnitSel) + "..." + string.Format("{0:0.###}", maxDensityUnitSel));
            }
            return returnValue;
        }

        /// <summary>
        /// Übernimmt die Einheit des sekundären Messwerts (PA/FF) als Geräteeinheit
        /// </summary>
        /// <param name="deviceTypeId"></param>
        /// <param name="devData"></param>
        [DtmFunction("SecValXUnit wird im Gerät nicht automatisch übertragen")]
        [UsedVariables("PaSecondaryValue1Unit,DeviceUnit,FfSecondaryValue1Unit")]
        [UsedFunctions("")]
        public virtual void DeviceUnitCorrection(String deviceTypeId, InstanceVariables devData)
        {
            // Same unit mapping as PostReadDeviceUnit, but it works on a given device type id and
            // variable set and leaves ApplUnitSel untouched.
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(deviceTypeId);
            ZalvarenSubDeviceId.MeasuringTypes measType = devId.MeasType;
            ZalvarenSubDeviceId.BusTypes bustype = devId.BusType;

            if (measType == ZalvarenSubDeviceId.MeasuringTypes.mpress || measType == ZalvarenSubDeviceId.MeasuringTypes.pgh || measType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
            {
                // The HART types and vbus return at once, pb and ff remap DeviceUnit, and any
                // other bus type leaves the switch with nothing changed.
                switch (bustype)
                {
                    case ZalvarenSubDeviceId.BusTypes.hart4L:
                    case ZalvarenSubDeviceId.BusTypes.hartax:
                    case ZalvarenSubDeviceId.BusTypes.hart2L1:
                    case ZalvarenSubDeviceId.BusTypes.hart2L2:
                    case ZalvarenSubDeviceId.BusTypes.vbus:
                        return;
                    case ZalvarenSubDeviceId.BusTypes.pb:
                        // Codes 47, 3, 10 and 9 become 44, 6, 7 and 8, other codes are copied as
                        // they are, and every case sets DeviceUnit's status to allDataLoaded.
                        switch (devData.GetVariable("PaSecondaryValue1Unit").ValueInt)
                        {
                            // Drucksensoren
                            case 47: // bar
                                devData.GetVariable("DeviceUnit").ValueInt = 44;
                                devData.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                break;
                            case 3: // kPa
                                devData.GetVariable("DeviceUnit").ValueInt = 6;
                                devData.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                break;
                            case 10:// mbar
                                devData.GetVariable("DeviceUnit").ValueInt = 7;
                                devData.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                break;
                            case 9: // mmWs
                                devData.GetVariable("DeviceUnit").ValueInt = 8;
                                devData.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                break;
                            default: // mbar, kPa, psi
                                devData.GetVariable("DeviceUnit").ValueInt = devData.GetVariable("PaSecondaryValue1Unit").ValueInt;
                                devData.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                break;
                        }
                        break;
                    case ZalvarenSubDeviceId.BusTypes.ff:
                        // FF counterpart that reads FfSecondaryValue1Unit and writes the same
                        // target codes.
                        switch (devData.GetVariable("FfSecondaryValue1Unit").ValueInt)
                        {
                            // Drucksensoren
                            case 47: // bar
                                devData.GetVariable("DeviceUnit").ValueInt = 44;
                                devData.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                break;
                            case 3: // kPa
                                devData.GetVariable("DeviceUnit").ValueInt = 6;
                                devData.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                break;
                            case 10:// mbar
                                devData.GetVariable("DeviceUnit").ValueInt = 7;
                                devData.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                break;
                            case 9: // mmWs
                                devData.GetVariable("DeviceUnit").ValueInt = 8;
                                devData.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                break;
                            default: // mbar, kPa, psi
                                devData.GetVariable("DeviceUnit").ValueInt = devData.GetVariable("FfSecondaryValue1Unit").ValueInt;
                                devData.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                break;
                        }
                        break;
                }
            }
        }

        #region menu anwendung


        /// <summary>
        /// Prüft ob Anwendung im Menu Anwendung sichtbar ist
        /// Visible des Parameters "ApplicationTypeSel" im Menu-Anwendung als "Liste".
        /// </summary>
        /// <param name="arg">Input-Argument from DtmMethod</param>
        /// <returns>true: Anwendung ist sichtbar; false: Anwendung ist nicht sichtbar</returns>
        [DtmFunction("Anwendung unter Menue-Service nicht immer sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public Boolean AnwendungBarServiceVisible(DtmMethodArgument arg)
        {
            // True only for mpress or pgh devices not on the ff bus whose numeric DeviceTypeNo
            // appears in the filter list; everything else returns false.
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            Boolean isSensorValueVisible = false;

            ZalvarenSubDeviceId.MeasuringTypes measType = devId.MeasType;

            if (measType == ZalvarenSubDeviceId.MeasuringTypes.mpress || measType == ZalvarenSubDeviceId.MeasuringTypes.pgh)
            {
                if (devId.BusType != ZalvarenSubDeviceId.BusTypes.ff)
                {
                    Int32[] deviceTypeNoFilter = new Int32[] { 51, 52, 53, 54, 61, 63, 64, 65, 66, 67 };
                    // Int32.Parse throws FormatException if DeviceTypeNo is not integer text. The
                    // loop has no break, so a match anywhere sets the flag and no later entry can
                    // clear it.
                    for (Int32 i = 0; i < deviceTypeNoFilter.Length; i++)
                    {
                        if (Int32.Parse(devId.DeviceTypeNo) == deviceTypeNoFilter[i])
                        {
                            isSensorValueVisible = true;
                        }
                    }

                }
            }

            return isSensorValueVisible;
        }

        /// <summary>
        /// Prüft ob PinBar im Menu service sichtbar ist
        /// Visible des Parameters "ApplicationTypeSel" im Menu-service als "Liste".
        /// </summary>
        /// <param name="arg">Input-Argument from DtmMethod</param>
        /// <returns>true: PinBar ist sichtbar; false: PinBar ist nicht sichtbar</returns>
        [DtmFunction("PIN unter Menue-Service nicht immer sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public Boolean PinBarServiceVisible(DtmMethodArgument arg)
        {
            // Starts true. Only an mpress or pgh device whose DeviceTypeNo text is exactly "150"
            // hides it, a string comparison in which "0150" would not match.
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            Boolean isSensorValueVisible = true;

            ZalvarenSubDeviceId.MeasuringTypes measType = devId.MeasType;

            if ((measType == ZalvarenSubDeviceId.MeasuringTypes.mpress) || measType == ZalvarenSubDeviceId.MeasuringTypes.pgh)
            {
                if (devId.DeviceTypeNo == "150")
                {
                    isSensorValueVisible = false;
                }
            }

            return isSensorValueVisible;
        }

        /// <summary>
        /// Prüft ob Anzeigeformat für den Messwert im Menu Anwendung sichtbar ist
        /// Visible des Parameters "PaSkalFormat" im Menu-Anwendung als "Liste".
        /// </summary>
        /// <param name="arg">Input-Argument from DtmMethod</param>
        /// <returns>true: Anzeigeformat für den Messwert ist sichtbar; false: Anzeigeformat für den Messwert ist nicht sichtbar</returns>
        [DtmFunction("Anzeigeformat(PaSkalFormat) nur bei Anzeigewert PaOut sichtbar")]
        [UsedVariables("DisplayValueSel")]
        [UsedFunctions("")]
        public Boolean VisiblePaSkalFormat(DtmMethodArgument arg)
        {
            Boolean isPaSkalFormatVisible = false;
            // True only for DisplayValueSel 6.
            if (arg.Variables.GetVariable("DisplayValueSel").ValueInt == 6)
            {
                isPaSkalFormatVisible = true;
            }
            return isPaSkalFormatVisible;
        }

        /// <summary>
        /// Prüft ob Einheit pF und Bustyp PA aktiv ist
        /// Einheit pF bei PA nur zusammen mit Messbereich 'mN'
        /// Visible des Parameters "ApplicationTypeSel" im Menu-Anwendung als "Liste".
        /// </summary>
        /// <param name="arg">Input-Argument from DtmMethod</param>
        /// <returns>true: IsCapacityUnitBusTypePa ist sichtbar; false: IsCapacityUnitBusTypePa ist nicht sichtbar</returns>
        [DtmFunction("Einheit pF und Bustyp PA")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public Boolean IsCapacityUnitBusTypePa(DtmMethodArgument arg)
        {
            Boolean value = false;
            // Returns true for the pb bus with DeviceUnit 153 and false for any other combination.
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            if (devId.BusType == ZalvarenSubDeviceId.BusTypes.pb && arg.Variables.GetVariable("DeviceUnit").ValueInt == 153)
            {
                return true; 
            }
            return value;
        }

        /// <summary>
        /// Prüft ob Einheit pF und Bustyp FF aktiv ist
        /// Einheit pF bei FF nur zusammen mit Messbereich 'mN'
        /// Visible des Parameters "ApplicationTypeSel" im Menu-Anwendung als "Liste".
        /// </summary>
        /// <param name="arg">Input-Argument from DtmMethod</param>
        /// <returns>true: IsCapacityUnitBusTypeFf ist sichtbar; false: IsCapacityUnitBusTypeFf ist nicht sichtbar</returns>
        [DtmFunction("Einheit pF und Bustyp FF")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public Boolean IsCapacityUnitBusTypeFf(DtmMethodArgument arg)
        {
            Boolean value = false;
            // Same test as IsCapacityUnitBusTypePa, applied to the ff bus.
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            if (devId.BusType == ZalvarenSubDeviceId.BusTypes.ff && arg.Variables.GetVariable("DeviceUnit").ValueInt == 153)
            {
                value = true;
            }
            return value;
        }

        /// <summary>
        /// Prüft ob Einheit nicht pF und Bustyp PA/FF
        /// Visible des Parameters "ApplicationTypeSel" im Menu-Anwendung als "Liste".
        /// </summary>
        /// <param name="arg">Input-Argument from DtmMethod</param>
        /// <returns>true: IsNotCapacityUnitBusTypePaFf ist sichtbar; false: IsNotCapacityUnitBusTypePaFf ist nicht sichtbar</returns>
        [DtmFunction("Einheit nicht pF und Bustyp PA/FF")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public Boolean IsNotCapacityUnitBusTypePaFf(DtmMethodArgument arg)
        {
            Boolean value = false;
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes bustype = devId.BusType;

            // On pb or ff exactly one of this method, IsCapacityUnitBusTypePa and
            // IsCapacityUnitBusTypeFf is true, and on any other bus all three are false; for
            // example ff with DeviceUnit 44 makes only this one true.
            if (bustype == ZalvarenSubDeviceId.BusTypes.pb || bustype == ZalvarenSubDeviceId.BusTypes.ff)
            {
                if (arg.Variables.GetVariable("DeviceUnit").ValueInt != 153)
                {
                    value = true;
                }

            }
            return value;
        }

        #endregion menu anwendung

        #region calibration
        /// <summary>
        /// Chooses DeviceUnit options for calibration by CalSensorTypeSel, with MediumTypeSel
        /// deciding sensor types 3 and 6. Code 153 heads every branch, so it is always the first
        /// item offered.
        /// </summary>
        [DtmFunction("Einheitenliste für DeviceUnit")]
        [UsedVariables("CalSensorTypeSel,MediumTypeSel")]
        [UsedFunctions("")]
        public SelectionList DeviceUnitListCal(DtmMethodArgument arg)
        {

            Int32[] habUnitIds;

            switch (arg.Variables.GetVariable("CalSensorTypeSel").ValueInt)
            {
                case 2:
                case 4:
                {
                    habUnitIds = new int[] { 153, 45, 44 };
                    break;
                }
                case 3:
                case 6:
                {
                    // MediumTypeSel 1 gives the same three codes as sensor types 2 and 4, and any
                    // other medium leaves only 153.
                    if (arg.Variables.GetVariable("MediumTypeSel").ValueInt == 1)
                    {
                        habUnitIds = new int[] { 153, 45, 44 };
                    }
                    else // bei Gasen == reine Füllstandsunit
                    {
                        habUnitIds = new int[] { 153 };
                    }
                    break;
                }
                case 1:
                case 5:
                {
                    habUnitIds = new int[] { 153 };
                    break;
                }
                // Unknown sensor types get the same single-code list as 1 and 5.
                default:
                    habUnitIds = new int[] { 153 };
                    break;
            }


            SelectionList habUnitList = new SelectionList();
            UnitList habUnitsListEx;

            // Items are built like the pressure lists: the key is the code's decimal text and the
            // label comes from UnitList(2).
            for (Int32 i = 0; i < habUnitIds.Length; i++)
            {
                habUnitsListEx = new UnitList(2);
                habUnitList.Items.Add(new SelctionListItem(habUnitIds[i].ToString(), habUnitsListEx.Unit(habUnitIds[i])));
            }
            return habUnitList;               
            
        }

        [DtmFunction("DK Eingabe anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public Boolean DielectricConstantVisibleCal(DtmMethodArgument arg)
        {
            Boolean visible = false;

            // Abfrage der DTM
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            // DeviceTypeNo is parsed as an integer here, so non-numeric text throws
            // FormatException. 62, 63 and 69 show the input, and any other number keeps it hidden.
            switch (Int32.Parse(devId.DeviceTypeNo))
            {
                // VEGACAL 62
                case 62:
                case 63:
                {
                    visible = true;
                    break;
                }
                // VEGACAL 69
                case 69:
                {
                    visible = true;
                    break;
                }
            }

            return visible;
            // Ende
        }


        [DtmFunction("Offset anzeigen")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public Boolean MeasValueOffsetVisibleCal(DtmMethodArgument arg)
        {
            // Hidden only when DeviceUnit is 153, the code that IsCapacityUnitBusTypePa and the
            // cap branch of PostReadDeviceUnit also single out.
            Boolean visible = false;
            Int32 unitSel= arg.Variables.GetVariable("DeviceUnit").ValueInt;
            if (unitSel != 153)
            {
                visible = true;
            }
            return visible;
            // Ende
        }

        /// <summary>
        /// Bei VEGACAL62: Eingabe von DK in Abhängigkeit des Sensortyps und den Einheiten erlaubt
        /// </summary>
        /// <param name="arg">Inputarray</param>
        /// <returns>True: Eingabe erlaubt; False: Keine Eingabe</returns>
        [DtmFunction("DK Eingabe freigeben")]
        [UsedVariables("CalSensorTypeSel,DeviceUnit,MediumTypeSel")]
        [UsedFunctions("")]
        public Boolean DielectricConstantEnabledCal(DtmMethodArgument arg)
        {
            // Starts true, but only sensor types 2 and 4 can keep it; 1, 3 and every other value
            // disable the input.
            Boolean enabled = true;

            // Abfrage der DTM
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            // Entscheidung Sensortyp
            switch (arg.Variables.GetVariable("CalSensorTypeSel").ValueInt)
            {
                case 1:
                case 3:
                {
                    enabled = false;
                    break;
                }
                // For sensor type 2 or 4, DeviceUnit 153 disables the input, and so does a
                // DeviceTypeNo of exactly "63" or "69" together with MediumTypeSel 1. The two
                // tests are independent, so either one alone is enough.
                case 2:
                case 4:
                {
                    // Unit Abhängigkeit
                    if (arg.Variables.GetVariable("DeviceUnit").ValueInt == 153)
                    {
                        enabled = false;
                    }

                    // Sonderabfrage bei dem Material Interface VEGACAL62
                    if (devId.DeviceTypeNo == "63" || devId.DeviceTypeNo == "69")
                    {
                        // Device type 62, which DielectricConstantVisibleCal also shows, is not
                        // subject to this medium test and stays enabled for MediumTypeSel 1 unless
                        // DeviceUnit is 153.
                        if (arg.Variables.GetVariable("MediumTypeSel").ValueInt == 1)
                        {
                            enabled = false;
                        }
                    }
                    break;
                }
                default:
                {
                    enabled = false;
                    break;
                }
            }

            return enabled;
        }
        #endregion
    }
}
