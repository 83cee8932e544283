/*
 * Device callbacks that run around reads, edits, page changes and data import for the pulse and
 * flex level devices, all working on the instance variables carried by a DtmMethodArgument. Most
 * of them do more than copy values: they set each touched variable's Status or modified flag, and
 * that decides whether the runtime later treats the value as loaded, default or changed offline
 * and waiting to be written. Import runs in two steps: CheckImportData builds a list of compared
 * items and a compatibility verdict, and ImportData copies only the variables that the options
 * select and that pass a chain of per-variable filters. Scaling units run both ways through
 * ScalingUnitsList: the PostEditScalingUnitGroup methods take a unit group and pick its first
 * unit, and the SetScalingUnitGroupSel methods search the groups to find which one holds the
 * stored unit.
 */
using DES = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System;
using System.Resources;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3PulsFlexFunctions : P3Functions
    {
        /// <summary>
        /// Postedit des 2.HART Wertes
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Post Edit für die Auswahl des Zweiten HART-Wert(SV)")]
        [UsedVariables("DeviceVariableCodeForSV,AnalogChannel2_AdjustmentConfig_MinRange,AnalogChannel2_AdjustmentConfig_MaxRange")]
        [UsedFunctions("")]
        public override void PostEditDeviceVariableCodeForSV(DtmMethodArgument arg)
        {
            // Only a real user change (validModified) of the SV variable code triggers this; a
            // value that was just loaded or is still default leaves the range variables alone.
            if (arg.Variables.GetVariable("DeviceVariableCodeForSV").Status == InstanceVariables.InstanceDataStatusTypes.validModified)
            {
                // Marking both range bounds as changed offline queues them to be written together
                // with the new SV code, even though their values stay the same.
                arg.Variables.GetVariable("AnalogChannel2_AdjustmentConfig_MinRange").SetOfflineChanged();
                arg.Variables.GetVariable("AnalogChannel2_AdjustmentConfig_MaxRange").SetOfflineChanged();
            }
        }

        /// <summary>
        /// Längenabhängige Einheiten ändern (MIT Umrechnung der abh. Variablen)
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Nur für EDD")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostWriteChangeLengthDependendUnits(DtmMethodArgument arg)
        {
            // Heir wird schon alles richtig gesetzt, die Funktion wird überschrieben mit Leerem string, damit Interpreter sie nicht suchen muß.
        }

        /// <summary>
        /// Längenabhängige Einheiten ändern (OHNE Umrechnung der abh. Variablen)
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Längenabhängige Einheiten ändern OHNE abh. Variablen umrechnen")]
        [UsedVariables("")]
        [UsedFunctions("ChangeLengthDependendUnit")]
        public void PostReadChangeLengthDependendUnits(DtmMethodArgument arg)
        {
            // Both unit variables go through the same helper in this order; the false flag is
            // passed through unchanged to ChangeLengthDependendUnit.
            ChangeLengthDependendUnit(arg, "VelocityUnit", false);
            ChangeLengthDependendUnit(arg, "DampingUnit", false);
        }

        /// <summary>
        /// Berechnung des Änderungsdatums aus Einzelwerten
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Berechnung des Änderungsdatums aus Einzelwerten")]
        [UsedVariables("GlobalChangeYear,GlobalChangeMonth,GlobalChangeDay,GlobalChangeHour,GlobalChangeMinute,GlobalChangeSecond,LastModificationDate")]
        [UsedFunctions("")]
        public override void PostReadModificationDate(DtmMethodArgument arg)
        {
            // The parameter names come from overridable getters, not from literals, so a derived
            // class can point the date at other variables; the UsedVariables attribute lists the
            // default names.
            string ParNameGlobalChangeYear = GetParNameGlobalChangeYear();
            string ParNameGlobalChangeMonth = GetParNameGlobalChangeMonth();
            string ParNameGlobalChangeDay = GetParNameGlobalChangeDay();
            string ParNameGlobalChangeHour = GetParNameGlobalChangeHour();
            string ParNameGlobalChangeMinute = GetParNameGlobalChangeMinute();
            string ParNameGlobalChangeSecond = GetParNameGlobalChangeSecond();
            // int.Parse throws a FormatException for text that is not an integer, and these six
            // parses sit outside the try block below, so such text ends the method before
            // LastModificationDate is touched.
            int year = int.Parse(arg.Variables.GetVariable(ParNameGlobalChangeYear).ValueStr);
            int month = int.Parse(arg.Variables.GetVariable(ParNameGlobalChangeMonth).ValueStr);
            int day = int.Parse(arg.Variables.GetVariable(ParNameGlobalChangeDay).ValueStr);
            int hour = int.Parse(arg.Variables.GetVariable(ParNameGlobalChangeHour).ValueStr);
            int minute = int.Parse(arg.Variables.GetVariable(ParNameGlobalChangeMinute).ValueStr);
            int second = int.Parse(arg.Variables.GetVariable(ParNameGlobalChangeSecond).ValueStr); 
            try
            {
                // The DateTime constructor checks the parts as a calendar date, for example 2023,
                // 2, 29 or a month of 13 throws ArgumentOutOfRangeException, and the catch below
                // turns that into 0.
                DateTime dt = new DateTime(year, month, day, hour, minute, second);
                // The date is stored as an OLE Automation double (days since 30 December 1899,
                // with the time as a fraction), and that conversion goes through
                // OsSpecificMethods.
                arg.Variables.GetVariable("LastModificationDate").ValueDbl = OsSpecificMethods.ToOADate(dt);
            }
            catch
            {
                // An invalid combination of parts gives a stored date of 0 rather than an
                // exception.
                arg.Variables.GetVariable("LastModificationDate").ValueDbl = 0;
            }
            // The status is set to allDataLoaded on both paths, so a date that fell back to 0
            // still counts as loaded and not as modified.
            arg.Variables.GetVariable("LastModificationDate").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }

		/// <summary>
        /// Wenn die Geräteseriennummer geändert wird, dann Sensormerkmale löschen
        /// </summary>
        /// <param name="serialnumberOld"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Seriennummer geändert --> anderes Gerät angeschlossen --> Sensormerkmale etc.. löschen")]
        [UsedVariables("EchoCurve,EchoData,EventHistory")]
        [UsedFunctions("PostReadCheckSerialNumber")]
        public override bool PostReadCheckSerialNumber(string serialnumberOld,DtmMethodArgument arg)
        {
            // The base class decides whether the serial number check passes; when it returns
            // false, nothing here is cleared and false goes back to the caller.
            if (!base.PostReadCheckSerialNumber(serialnumberOld, arg))
            {
                return false;
            }
            // Each of the four echo variables is cleared only if it exists in the current variable
            // set: its value is set to an empty string and its status to defaultData, so it no
            // longer claims to hold data from the earlier device.
            InstanceVariable var = arg.Variables.GetVariable("EchoCurve");
            if (var != null)
            {
                var.ValueStr = "";
                var.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
            }
            var = arg.Variables.GetVariable("EchoData");
            if (var != null)
            {
                var.ValueStr = "";
                var.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
            }
            var = arg.Variables.GetVariable("ComparisonEchoCurve");
            if (var != null)
            {
                var.ValueStr = "";
                var.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
            }
            var = arg.Variables.GetVariable("ComparisonEchoData");
            if (var != null)
            {
                var.ValueStr = "";
                var.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
            }
            // EventHistory gets no null check, unlike the echo variables above, so it must exist
            // in every variable set this method runs on.
            arg.Variables.GetVariable("EventHistory").ValueStr = "";
            arg.Variables.GetVariable("EventHistory").Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
            return true;
        }

        /// <summary>
        /// Effektive Modbusadresse nach dem Upload in die TargetAdresse schreiben
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Effektive Modbusadresse nach dem Upload in die TargetAdresse schreiben")]
        [UsedVariables("TargetAddress,ModbusInfo_EffectiveModbusAddress")]
        [UsedFunctions("")]
        public void PostReadEffectiveModbusAddress(DtmMethodArgument arg)
        {
            // The value is copied as a string, so whatever text the effective Modbus address holds
            // after upload becomes the target address with no parsing or range check.
            arg.Variables.GetVariable("TargetAddress").ValueStr = arg.Variables.GetVariable("ModbusInfo_EffectiveModbusAddress").ValueStr;
        }




        /// <summary>
        /// Einheiten der Devicevariablen für dic Prozesswertanzeige , Anzeige im Monitor 
        /// (nicht mehr ausführen, steht schon im Gerätezustand)
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostReadDeviceUnit(DtmMethodArgument arg)
        {

        }



        /// <summary>
        /// Action bei Auswahl der Echokurve Hinweis löschen
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("")]
        [UsedVariables("ERCharacteristics")]
        [UsedFunctions("")]
        public void PreEditActionERCharacteristics(DtmMethodArgument arg)
        {
            // Resetting the value to 0 and the status to allDataLoaded makes the value look
            // freshly loaded, not edited, each time the echo curve is chosen.
            arg.Variables.GetVariable("ERCharacteristics").ValueInt = 0;
            arg.Variables.GetVariable("ERCharacteristics").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

        }

        /// <summary>
        /// Action bei Auswahl der Echokurve
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("")]
        [UsedVariables("ProfileManualAction_Action,ProbeLenCalcAuto")]
        [UsedFunctions("")]
        public void PreEditActionStoersignalausblendung(DtmMethodArgument arg)
        {
            //ProfileManualAction_Action
            //1 → To manual mode
            //2 → Enter BL measurement + FalseSignal + TrueMeasurementEnd
            if (IsFlexRevision3(arg))
            {
                // The action code depends on the device revision; IsFlexRevision3 is checked
                // first, so revision 3 devices never get the manual-mode code 1.
                arg.Variables.GetVariable("ProfileManualAction_Action").ValueInt = 9;       //9 → Overfill inspection server
            }
            else
            {
                arg.Variables.GetVariable("ProfileManualAction_Action").ValueInt = 1;         // To manual Mode im Abgleich
            }
            // The status is allDataLoaded, not modified, so the chosen action code is not treated
            // as a pending user change.
            arg.Variables.GetVariable("ProfileManualAction_Action").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            // ResetModified on ProbeLenCalcAuto drops any change still pending on it before the
            // fading-out action starts.
            arg.Variables.GetVariable("ProbeLenCalcAuto").ResetModified();
        }

        /// <summary>
        /// Action wird gesendet
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("")]
        [UsedVariables("ProbeLenCalcAuto")]
        [UsedFunctions("")]
        public void PreEditActionProbeLenCalcAuto(DtmMethodArgument arg)
        {
            // The auto probe-length action is reset to 0 with a loaded, unmodified status before
            // editing, so each edit starts from a clean state.
            arg.Variables.GetVariable("ProbeLenCalcAuto").ValueInt = 0;
            arg.Variables.GetVariable("ProbeLenCalcAuto").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            arg.Variables.GetVariable("ProbeLenCalcAuto").ResetModified();
           }

        /// <summary>
        /// Action wurde gesendet
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("")]
        [UsedVariables("ProbeLenCalcAuto")]
        [UsedFunctions("")]
        public void PostEditProbeLenCalcAuto(DtmMethodArgument arg)
        {
            // After the action was sent, only the status and modified flag are reset; the value
            // written during the edit stays in place.
            arg.Variables.GetVariable("ProbeLenCalcAuto").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            arg.Variables.GetVariable("ProbeLenCalcAuto").ResetModified();
        }

        /// <summary>
        /// Initialisierung des Ausblendbereiches
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Die Ausblendbereiche aus den aktuellen Abgleichwerten übernehmen")]
        [UsedVariables("LinAssist_FadingOutH1,LinAssist_FadingOutH2")]
        [UsedFunctions("GetLinAssistentFadingOutVol")]
        public bool PrePageFadingOutRange(DtmMethodArgument arg)
        {
            // A new LinTabManager is filled from the current adjustment values by
            // InitLinTabManager, and the fading-out heights are taken from it.
            LinTabManager LinTabMng = new LinTabManager();
            InitLinTabManager(arg, LinTabMng);
            // H1 is the top distance, VesselH - Adj100Height; for example a vessel height of 10
            // with a 100 % adjustment height of 8 gives H1 = 2.
            arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl = LinTabMng.VesselH - LinTabMng.Adj100Height;
            // H2 is the height of the 0 % adjustment point itself, measured from the bottom.
            arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl = LinTabMng.Adj0Height;
            // The fading-out volume helper gets the 0 % height as its reference, so the volume
            // shown matches H2.
            GetLinAssistentFadingOutVol(arg, LinTabMng, LinTabMng.Adj0Height);
            return true;
        }
        /// <summary>
        /// Übernahme des Ausblendbereiches in die Abgleichtabelle.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Die Leerdistanz in die Abgleichwerte übernehmen")]
        [UsedVariables("LinAssistentMode,LinAssist_FadingOutH1,LinAssist_FadingOutH2")]
        [UsedFunctions("InitLinTabManager,SaveLinTabManager")]
        public bool PostPageFadingOutRange(DtmMethodArgument arg)
        {
            // The manager is rebuilt from the current variables, so values edited on the page
            // before this callback are read in again.
            LinTabManager LinTabMng = new LinTabManager();
            InitLinTabManager(arg, LinTabMng);
            // Only mode 1 changes the table; modes 0, 2 and 3, and any other value that falls
            // through the switch, leave the manager as it was loaded.
            int LinAssistentMode = arg.Variables.GetVariable("LinAssistentMode").ValueInt;
            switch (LinAssistentMode)
            {
                case 1: // Linearization.Distance
                    float h1 = (float)arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl;
                    float h2 = (float)arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl;
                    // This turns the page values back into heights: VesselH - h1 undoes the H1
                    // formula from PrePageFadingOutRange, so with VesselH 10 and h1 2 the top
                    // height becomes 8 again; h2 goes in as the bottom height and the maximum
                    // distance is kept.
                    LinTabMng.ChangeHeight(LinTabMng.MaxDistance, h2, LinTabMng.VesselH - h1);
                    break;
                case 0: // kein Assistent gewählt
                case 2: // Linearization.Height
                case 3: // Linearization.Filling
                    break;
            }
            // The save runs for every mode, so in modes other than 1 it writes back the unchanged
            // table that was just loaded.
            SaveLinTabManager(arg, LinTabMng);
            return true;
        }

        /// <summary>
        /// P2-Device from import remapping
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("SubDeviceType,DeviceTag,Serialnumber,DeviceName,FirmwareVersion,ApprovalSil,ApprovalWhg")]
        [UsedFunctions("ImportInstanceDataP2,getImportValue")]
        public override bool CheckImportData(DtmMethodArgument arg, DtmMethodsBase.ImportMode mode, InstanceVariables importData, ref DtmMethodsBase.ImportCheckItem[] result)
        {
            // The verdict starts as compatible, and any item below that is set to error flips it
            // to false; a warning never does.
            bool compatibility = true;
            ArrayList variableList = new ArrayList();
            // Source and target identities are parsed from the SubDeviceType strings of the import
            // data and of the current device; the bus type name, measuring type, device type
            // number, family name and platform used below all come from these two objects.
            ZalvarenSubDeviceId idSource = new ZalvarenSubDeviceId(importData.GetVariable("SubDeviceType").ValueStr);
            ZalvarenSubDeviceId idTarget = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
            //-- Tag Name 
            DtmMethodsBase.ImportCheckItem variable = new DtmMethodsBase.ImportCheckItem();
            variable.Label = arg.Dictionary.Text("dev1_sId_235");
            variable.CurrentValue = (arg.Variables.GetVariable("DeviceTag").ValueStr);
            variable.ImportValue = getImportValue("DeviceTag", importData, arg);
            variableList.Add(variable);
            //-- Serial number
            variable = new DtmMethodsBase.ImportCheckItem();
            variable.Label = arg.Dictionary.Text("1099");
            variable.CurrentValue = arg.Variables.GetVariable("Serialnumber").ValueStr;
            variable.ImportValue = getImportValue("Serialnumber", importData, arg);
            // A serial number mismatch is an error only when restoring a backup; for other import
            // modes the item is listed but not marked relevant and not checked.
            if (mode == DtmMethodsBase.ImportMode.restoreBackup && variable.CurrentValue != variable.ImportValue)
            {
                variable.IsRelevant = true;
                variable.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                compatibility = false;
            }
            variableList.Add(variable);
            //-- Device name, HART, Profibus or Modbus
            variable = new DtmMethodsBase.ImportCheckItem();
            variable.Label = arg.Dictionary.Text("28");
            string deviceName = arg.Variables.GetVariable("DeviceName").ValueStr;
            // The current name gets the target bus type name appended unless it already ends with
            // it or with "SIL"; for example "Device" with bus type "HART" is shown as "Device
            // HART".
            if (!deviceName.EndsWith(idTarget.BusTypeName) && !deviceName.EndsWith("SIL"))
            {
                variable.CurrentValue = arg.Variables.GetVariable("DeviceName").ValueStr + " " + idTarget.BusTypeName;
            }
            else
            {
                variable.CurrentValue = arg.Variables.GetVariable("DeviceName").ValueStr;
            }
            deviceName = importData.GetVariable("DeviceName").ValueStr;
            // The imported name gets only the bus type suffix check, without the "SIL" exception
            // used for the current name.
            if (!deviceName.EndsWith(idSource.BusTypeName))
            {
                variable.ImportValue = getImportValue("DeviceName", importData, arg) + " " + idSource.BusTypeName;
            }
            else
            {
                variable.ImportValue = getImportValue("DeviceName", importData, arg);
            }            
            variable.IsRelevant = true;
            //-- Im Flexplattform DeviceTypeNo Vergleich hier casten wegen anderer Bedeutung (Probetype)
            if (idTarget.MeasType != ZalvarenSubDeviceId.MeasuringTypes.flex)
            {                
                // For non-flex targets, the device type numbers must have at least two characters
                // each, and their last two characters must match; for example "4711" and "0311"
                // both end in "11" and pass.
                if (idSource.DeviceTypeNo.Length < 2 || idTarget.DeviceTypeNo.Length < 2)
                {                    
                    variable.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                    compatibility = false;
                }
                else if (idSource.DeviceTypeNo.Substring(idSource.DeviceTypeNo.Length - 2, 2) != idTarget.DeviceTypeNo.Substring(idTarget.DeviceTypeNo.Length - 2, 2))
                {
                    variable.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                    compatibility = false;
                }
            }
            // A different measuring type is an error even for flex targets, where the device type
            // number check above is skipped.
            if (idSource.MeasType != idTarget.MeasType)
            {
                variable.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                compatibility = false;
            }
            variableList.Add(variable);
            //-- Firmware version
            variable = new DtmMethodsBase.ImportCheckItem();
            variable.Label = arg.Dictionary.Text("2223");
            // The current firmware is formatted through DeviceVersionInfo, while the imported
            // value comes from getImportValue, so the two strings compared below can only match if
            // both produce the same format.
            DeviceVersionInfo diTarget = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
            variable.CurrentValue = diTarget.ToString();
            variable.ImportValue = getImportValue("FirmwareVersion", importData, arg);
            variable.IsRelevant = true;
            // The family names are compared without their last character; for example "ABC1" and
            // "ABC2" both reduce to "ABC" and pass, and an empty family name on either side is an
            // error.
            if (idSource.FamilyName.Length < 1 || idTarget.FamilyName.Length < 1)
            {                
                variable.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                compatibility = false;
            }
            else if (idSource.FamilyName.Substring(0, idSource.FamilyName.Length - 1) != idTarget.FamilyName.Substring(0, idTarget.FamilyName.Length - 1))
            {
                variable.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                compatibility = false;
            }
            else if (variable.CurrentValue != variable.ImportValue && arg.Variables.GetVariable("FirmwareVersion").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
            {
                // A firmware difference with matching families is only a warning, and only when
                // the current firmware value is fully loaded; an unloaded target firmware gives no
                // message.
                variable.Message = arg.Dictionary.Text("dev2_sId_22");
                // A platform change adds a second dictionary text on a new line of the same
                // message.
                if (idSource.Plattform != idTarget.Plattform)
                {
                    variable.Message = variable.Message + "\r\n" + arg.Dictionary.Text("dev3_sId_111215_144434");
                }
                variable.MessageType = 1;
                variable.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.warning;
            }
            variableList.Add(variable);
            //-- 2 Wire device, 4..20 mA, Profiline, Highline..
            variable = new DtmMethodsBase.ImportCheckItem();
            variable.Label = arg.Dictionary.Text("dev1_sId_204");
            variable.CurrentValue = idTarget.BusTypeName;
            variable.ImportValue = idSource.BusTypeName;
            variable.IsRelevant = true;
            // The bus type must match exactly; this item also shows the bus type names themselves
            // and not variable values.
            if (idSource.BusTypeName != idTarget.BusTypeName)
            {
                variable.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                compatibility = false;
            }
            variableList.Add(variable);
            //-- Approval Level
            if (arg.Context.Plattform == "P3")
            {
                // The SIL approval item exists only on the "P3" platform and for flex targets, so
                // the result holds six or seven items depending on this check.
                if (idTarget.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
                {
                    variable = new DtmMethodsBase.ImportCheckItem();
                    variable.Label = arg.Dictionary.Text("11065");
                    variable.CurrentValue = getImportValue("ApprovalSil", arg.Variables, arg);
                    variable.ImportValue = getImportValue("ApprovalSil", importData, arg);
                    variable.IsRelevant = true;
                    if (variable.CurrentValue != variable.ImportValue)
                    {
                        variable.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                        compatibility = false;
                    }
                    variableList.Add(variable);
                }
            }
            // The WHG approval item is added for every device, and its current value is read
            // through getImportValue from the current variables, so both sides are formatted the
            // same way.
            variable = new DtmMethodsBase.ImportCheckItem();
            variable.Label = arg.Dictionary.Text("11066");
            variable.CurrentValue = getImportValue("ApprovalWhg", arg.Variables, arg);
            variable.ImportValue = getImportValue("ApprovalWhg", importData, arg);
            variable.IsRelevant = true;
            if (variable.CurrentValue != variable.ImportValue)
            {
                variable.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                compatibility = false;
            }
            variableList.Add(variable);
            // The ArrayList is copied into a typed array of exactly its length; the item order is
            // tag, serial number, device name, firmware, bus type, the optional SIL approval, then
            // WHG approval.
            result = new DtmMethodsBase.ImportCheckItem[variableList.Count];
            variableList.CopyTo(result);
            return compatibility;

        }

        /// <summary>
        /// Protokoll the Import
        /// </summary>
        /// <param name="import"></param>
        /// <param name="arg"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("FirmwareVersion,SubDeviceType,DeviceUnit,ProbetypePulsRadar,PA_PB_DeviceAddressWritability_Data")]
        [UsedFunctions("ImportDataOldStyle,ImportInstanceDataP2,ImportDeviceUnitCorrection,AddressImportCorrections")]
        public override bool ImportData(InstanceVariables import, DtmMethodArgument arg, DtmMethodsBase.ImportDataOptions options)
        {
            // The target firmware version is read once and used by every CheckVersion call in the
            // loop, so parameters that do not exist in the target's firmware are skipped.
            int FwTarget = arg.Variables.GetVariable("FirmwareVersion").ValueInt;
            ZalvarenSubDeviceId idSource = new ZalvarenSubDeviceId(import.GetVariable("SubDeviceType").ValueStr);
            ZalvarenSubDeviceId idTarget = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

            // The device unit is corrected before any value is copied: when DeviceUnit is selected
            // for import, the current variables are converted to the imported unit; otherwise the
            // import data are converted to the current unit, so the values copied next always
            // match the unit that ends up in place.
            if (options.ImportVariables.Contains("DeviceUnit"))
            {
                ImportDeviceUnitCorrection(arg.Variables, arg, "DeviceUnit", import.GetVariable("DeviceUnit").ValueStr);
            }
            else
            {
                ImportDeviceUnitCorrection(import, arg, "DeviceUnit", arg.Variables.GetVariable("DeviceUnit").ValueStr);
            }
            // Each source variable must pass every nested condition below before it is copied; a
            // failed condition skips that variable and has no other effect.
            foreach (InstanceVariable varSource in import.Variables)
            {
                // A source variable is considered only if the device description's parameter list
                // knows its ID.
                DES.Parameter p = arg.ParameterList.Items.GetItemByName(varSource.ID);
                if (p != null)
                {
                    InstanceVariable varTarget = arg.Variables.GetVariable(varSource.ID);
                    // The target must exist, the source must not be invalidModified, the user must
                    // have selected the variable in the import options, and the parameter must be
                    // valid for the target firmware.
                    if (varTarget != null && varSource.Status != InstanceVariables.InstanceDataStatusTypes.invalidModified && options.ImportVariables.Contains(varSource.ID) && (p.CheckVersion(FwTarget)))
                    {
                        // Each "ID != X || condition" test applies its condition only to variable
                        // X and lets all other variables through; here a TubeDiameter of 0 is
                        // never imported.
                        if (varSource.ID != "TubeDiameter" || varSource.ValueDbl != 0)
                        {
                            // Parameters whose ParameterClass is "L" are skipped when the source
                            // holds only default data, so defaults do not overwrite existing
                            // values of that class.
                            if ((string)p.GetPropertyValue("ParameterClass", "") != "L" || varSource.Status != InstanceVariables.InstanceDataStatusTypes.defaultData)
                            {
                                // Sensorlength_ResetValueBehaelterhoehe is imported only when
                                // ProbetypePulsRadar is 3 on both the target and the import side.
                                if (varSource.ID != "Sensorlength_ResetValueBehaelterhoehe" || (arg.Variables.GetVariable("ProbetypePulsRadar").ValueInt == 3 && import.GetVariable("ProbetypePulsRadar").ValueInt == 3))
                                {
                                    // FalseEchoCurveBlob is not imported into a SIL device.
                                    if (varSource.ID != "FalseEchoCurveBlob" || !IsSIL(arg))
                                    {
                                        // PA_PB_DeviceAddress_Data is skipped when the target's
                                        // bus type is pb and PA_PB_DeviceAddressWritability_Data
                                        // is 0; on other bus types it is imported.
                                        if (varSource.ID != "PA_PB_DeviceAddress_Data" || idTarget.BusType != ZalvarenSubDeviceId.BusTypes.pb || arg.Variables.GetVariable("PA_PB_DeviceAddressWritability_Data").ValueInt != 0)
                                        {
                                            // Pin nicht von Plattform importieren
                                            if (varSource.ID != "Pin" || !P3Functions.IsPuls(arg.Context.DeviceTypeId) || options.ImportModeSelection != DtmMethodsBase.ImportMode.cloneDevice)
                                            {
                                                // Skalierung nicht importieren für FlexLevel RevisionLevel 3
                                                if (IsFlexRevision3(arg) && (varSource.ID=="CommonAdjustment_CommonAdjustment" || varSource.ID=="CommonScaling_CommonSettings"))
                                                {
                                                    // nichts tun
                                                }
                                                else
                                                {
                                                    // A default value coming from another platform is
                                                    // copied without any status change, so it does not
                                                    // count as a change to write.
                                                    if (idSource.Plattform != idTarget.Plattform && varSource.Status == InstanceVariables.InstanceDataStatusTypes.defaultData)
                                                    {
                                                        varTarget.ValueStr = varSource.ValueStr;
                                                    }
                                                    else
                                                    {
                                                        // All other copies are marked as changed offline,
                                                        // except FalseSignal, which is marked loaded and
                                                        // unmodified, so after import it is not written as a
                                                        // change.
                                                        varTarget.ValueStr = varSource.ValueStr;
                                                        if (varSource.ID == "FalseSignal")
                                                        {
                                                            varTarget.ResetModified();
                                                            varTarget.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                                        }
                                                        else if (varSource.ID == "HartAddress")
                                                        {
                                                            // A HART address marked as changed triggers
                                                            // AddressImportCorrections on the current variables
                                                            // after the new value is in place.
                                                            varTarget.SetOfflineChanged();
                                                            AddressImportCorrections(arg.Variables, arg);
                                                        }
                                                        else
                                                        {
                                                            varTarget.SetOfflineChanged();
                                                        }
                                                    }
                                                    // Array variables get their elements merged through
                                                    // ImportFrom after the string copy; this runs in
                                                    // both the cross-platform and the normal branch.
                                                    if (varTarget is InstanceVariableArray)
                                                    {
                                                        (varTarget as InstanceVariableArray).ImportFrom((varSource as InstanceVariableArray), true);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The result is always true; variables that failed a filter are skipped silently and
            // not reported.
            return true;
        }

        /// <summary>
        /// Bei HART eine Änderung der Deviceunit nur in den aktuellen Daten und nicht in den Archivdaten nachziehen
        /// </summary>
        /// <param name="var"></param>
        /// <param name="arg"></param>
        /// <param name="NewDeviceUnitName"></param>
        /// <param name="NewDeviceUnit"></param>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("ChangeVariable")]
        public override void ImportDeviceUnitCorrection(InstanceVariables var, DtmMethodArgument arg, string NewDeviceUnitName, string NewDeviceUnit)
        {
            // arg.Variables müssen die neuen Variablen sein, deren Einheitenname angepasst werden soll, 
            // deshalb: anpassung der Hilfsvar newArg.Variables auf die var
            DtmMethodArgument newArg = new DtmMethodArgument(var, arg.Context, arg.Dictionary, arg.BlockNo, arg.ParameterList);
            // The cause is set to postEdit so that ChangeVariable runs on the given variable set
            // as it would after a user edit; wrapping var in a new argument makes the unit change
            // apply to var and not to arg.Variables.
            newArg.Cause = DtmMethodArgument.MethodCause.postEdit;
            ChangeVariable(NewDeviceUnitName, NewDeviceUnit, newArg, arg.ParameterList);
        }

        /// <summary>
        /// Vereinfachung für Rohr- Floww- Kalibrierung: Scalierung eines werts.
        ///  Bei Hart immer Hart-Messgröße ansehen
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override SelectionList SkalierungMessgroesse(DtmMethodArgument arg)
        {
            // Item values "0" to "5" are fixed positions; the dictionary keys only supply the
            // display texts.
            SelectionList selList = new SelectionList();
            selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("dev3_sId_130128_134710"))); //Bitte wählen
            selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("2611"))); // lin. Druck
            selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("2610"))); //dif. Druck
            selList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("78"))); //Abstand
            selList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("10144"))); // Volumenstrom
            selList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("57"))); //Füllstand
            return selList;
        }

        /// <summary>
        /// DE - HART Write Liste für Flowmeassurement
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("ScalingUnitGroupSel")]
        [UsedFunctions("AllScalingUnitsSel,ScalingUnitsList,PaOutscaleUnitList")]
        [DDExportableUnitList]
        public SelectionList FlowScaleUnitlist(DtmMethodArgument arg)
        {
            if (arg.GenerateMaxEnumList) return AllScalingUnitsSel(arg); //wird die Liste aus den Unit-Variablen ausgelesen,
                                                                            // enthält sie Einträge , die nicht für den aktuellen
                                                                            // Gerätetyp gültig sind.-> Umwandlung in double failed 
                                                                            // für Einheiten, die es in der HART-Tabelle nicht gibt.
            if (IsHart(arg))
            {
                // For HART devices the list depends on the chosen unit group, so it changes
                // whenever ScalingUnitGroupSel changes.
                int unitTable = arg.Variables.GetVariable("ScalingUnitGroupSel").ValueInt;

                return ScalingUnitsList(arg, unitTable);
            }
            else
            {
                // Devices that are not HART get their list from PaOutscaleUnitList, and the group
                // selection is ignored.
                return PaOutscaleUnitList(arg);
            }
        }

        /// <summary>
        /// DE - HART Write für den Pointer ScalingUnitSel- aus Skalierung 
        /// nimmt die eingestellte ScalingUnitGroupSel um die Einheiten zu holen
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("ScalingUnitGroupSel")]
        [UsedFunctions("AllScalingUnitsSel,ScalingUnitsList")]
        [DDExportableUnitList]
        public SelectionList ScalingUnitSel(DtmMethodArgument arg)
        {
            if (arg.GenerateMaxEnumList) return AllScalingUnitsSel(arg); //wird die Liste aus den Unit-Variablen ausgelesen,
            // enthält sie Einträge , die nicht für den aktuellen
            // Gerätetyp gültig sind.-> Umwandlung in double failed 
            // für ungültige Unit.
            int unitTable = arg.Variables.GetVariable("ScalingUnitGroupSel").ValueInt;
            // Unlike FlowScaleUnitlist, this list is always built from the HART group table,
            // whatever the bus type.
            return ScalingUnitsList(arg, unitTable);
        }
        /// <summary>
        /// DE - Überlsaufsicherung, etc... - Einheiten
        /// HART Geräte ermittelt Unter Unit und Messgröße die 
        /// entsprechende hart Unit aus der Hart Tabelle und 
        /// erstellt daraus die Selectionlist
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="messgroesse"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited,GetUnitCodeFromHart")]
        public override SelectionList ScalingUnitsList(DtmMethodArgument arg, int messgroesse)
        {
            // The list is built in three steps: pick the HART codes for the group, filter them
            // through CheckSiLimited, then convert each code for the current context.
            SelectionList selList = new SelectionList();
            int[] hartUnitArr = new int[1];
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // Group indexes 0 to 5 have fixed HART code arrays in display order; any other index,
            // including 6 to 9 as used by the SetScalingUnitGroupSel loops, falls to the default
            // single code 0.
            switch (messgroesse)
            {
                case 0:  //  all
                    hartUnitArr = new int[3] { 251, 39, 57 };
                    break;
                case 1: //Druck
                    hartUnitArr = new int[6] { 61, 62, 63, 60, 64, 65 }; break;
                case 2: //Durchfluss Volumen
                    hartUnitArr = new int[7] { 41, 236, 43, 113, 40, 112, 46 }; break;
                case 3: // Durchfluss metrisch
                    hartUnitArr = new int[5] { 49, 48, 45, 47, 44 }; break;
                case 4: //Länge
                    hartUnitArr = new int[12] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13 };
                    break;
                case 5: //Volumen
                    hartUnitArr = new int[29] { 24, 17, 138, 25, 73, 28, 131, 19, 29, 80, 81, 82, 22, 16, 136, 235, 23, 26, 15, 130, 27, 132, 133, 134, 135, 137, 18, 30, 31 };
                    break;
                default:
                    // A one-entry array for unknown groups keeps the lists built from it, and the
                    // Items[0] reads in the PostEditScalingUnitGroup methods, non-empty as long as
                    // CheckSiLimited keeps that entry.
                    hartUnitArr = new int[1] { 0 }; break;
            }
            hartUnitArr = CheckSiLimited(hartUnitArr, arg);  // Einheiten rausnehmen die nicht im Lin-Handler eingestellt werden dürfen
            UnitList uHart = new UnitList(UnitList.Table.HART);
            for (int i = 0; i < hartUnitArr.Length; i++)
            {
                // The stored item value is the context unit code from GetUnitCodeFromHart, while
                // the text is the HART table name; so selection variables hold converted codes,
                // and the SetScalingUnitGroupSel methods compare against these converted values.
                selList.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(hartUnitArr[i], arg.Context).ToString(), uHart.Unit(hartUnitArr[i])));
            }
            return selList;
        }

        // ----------
        // FlexLevel:
        // ----------
        /// <summary>
        /// PostEdit für Messgröße Skalierung Änderung (Flow Channel)
        /// in UnitGroup PulsRadar enthalten weil falls hier geändert wird, muss das andere Werkzeug (Pulsradar, HART, Profibus)
        /// in die gleiche UnitGroup laufen
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("")]
        [UsedVariables("ScalingUnitGroupSel,ScalingUnitSel")]
        [UsedFunctions("IsPuls,ScalingUnitsList")]
        public override void PostEditScalingUnitGroup(DtmMethodArgument arg)
        {
            // Only pulse devices reset the unit here; for others, changing the group leaves
            // ScalingUnitSel as it was.
            if (P3Functions.IsPuls(arg.Context.DeviceTypeId))
            {
                SelectionList selLis = ScalingUnitsList(arg, arg.Variables.GetVariable("ScalingUnitGroupSel").ValueInt);
                // The first unit of the new group becomes the selection, so that the unit is
                // always one the group's list contains; this needs ScalingUnitsList to return at
                // least one entry.
                arg.Variables.GetVariable("ScalingUnitSel").ValueInt = selLis.Items[0].NumValue;
                arg.Variables.GetVariable("ScalingUnitSel").SetOfflineChanged();
            }
        }

        /// <summary>
        /// PostEdit für Messgröße Skalierung Änderung (Level Channel)
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("")]
        [UsedVariables("Interface_ScalingUnitGroupSel,Interface_Scaling_ScalingUnit")]
        [UsedFunctions("IsFlex,ScalingUnitsList")]
        public void PostEditScalingUnitGroup_Interface(DtmMethodArgument arg)
        {
            // Same pattern as PostEditScalingUnitGroup, but only for flex devices and for the
            // interface channel's group and unit variables.
            if (P3Functions.IsFlex(arg.Context.DeviceTypeId))
            {
                SelectionList selLis = ScalingUnitsList(arg, arg.Variables.GetVariable("Interface_ScalingUnitGroupSel").ValueInt);
                arg.Variables.GetVariable("Interface_Scaling_ScalingUnit").ValueInt = selLis.Items[0].NumValue;
                arg.Variables.GetVariable("Interface_Scaling_ScalingUnit").SetOfflineChanged();
            }
        }

        /// <summary>
        /// PostEdit für Messgröße Skalierung Änderung (Level Channel)
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("")]
        [UsedVariables("Level_ScalingUnitGroupSel,Level_Scaling_ScalingUnit")]
        [UsedFunctions("IsFlex,ScalingUnitsList")]
        public void PostEditScalingUnitGroup_Level(DtmMethodArgument arg)
        {
            // Same pattern for the level channel: flex devices only, and the first unit of the
            // chosen group becomes the level scaling unit.
            if (P3Functions.IsFlex(arg.Context.DeviceTypeId))
            {
                SelectionList selLis = ScalingUnitsList(arg, arg.Variables.GetVariable("Level_ScalingUnitGroupSel").ValueInt);
                arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt = selLis.Items[0].NumValue;
                arg.Variables.GetVariable("Level_Scaling_ScalingUnit").SetOfflineChanged();
            }
        }


        /// <summary>
        /// Nach Änderung der HART-Messgröße der Range-Unit :<br/>
        ///  Umrechnung der Min.- Max der Range-Unit und 
        ///  Entsprechende Angleichung der Pointer in die MS-Unift-Table, 
        ///  damit die selctionlist nicht leer ist.
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Umrechnung der Min.- Max")]
        [UsedVariables("FlowScaleMax,FlowScaleMin,FlowScaleUnit,")]
        [UsedFunctions("")]
        public void PostEditFlowScaleUnit(DtmMethodArgument arg)
        {
            // Both bounds are converted from the old unit to the new unit, so the range keeps its
            // physical meaning; for example 0 to 2 in a unit converted to one 100 times smaller
            // becomes 0 to 200.
            double max = arg.Variables.GetVariable("FlowScaleMax").ValueDbl;
            double min = arg.Variables.GetVariable("FlowScaleMin").ValueDbl;
            int newUnitCode = arg.Variables.GetVariable("FlowScaleUnit").ValueInt;
            // The unit before the edit comes from PostEditOldValue as text, so this method depends
            // on being called as a post-edit with a numeric old value, or int.Parse throws.
            int oldUnitCode = int.Parse(arg.PostEditOldValue);
            UnitList ulMs = new UnitList(arg.Context.TypeData.UnitTableSelection);
            // The conversion uses the unit table selected for the device type, not the HART table
            // used by the selection lists.
            max = ulMs.ConvertUnit(max, oldUnitCode, newUnitCode);
            min = ulMs.ConvertUnit(min, oldUnitCode, newUnitCode);

            arg.Variables.GetVariable("FlowScaleMax").ValueDbl = max;
            arg.Variables.GetVariable("FlowScaleMin").ValueDbl = min;
        }

        /// <summary>
        /// Setzt den Pointer ScalingUnitGroupSel anhand des 
        /// bereits im Gerät vorliegenden Pointers (ScalingUnitSel) 
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("ScalingUnitSel,ScalingUnitGroupSel")]
        [UsedFunctions("ScalingUnitsList")]
        public bool SetScalingUnitGroupSel(DtmMethodArgument arg)
        {
            // The method works backwards from the stored unit: it searches which group's list
            // contains it and falls back to group 0 when none does.
            int unitSelGrp = 0;
            int unitSelGrpNew = 0;

            unitSelGrp = arg.Variables.GetVariable("ScalingUnitSel").ValueInt;

            SelectionList sl = new SelectionList();
            // All ten group indexes are searched and there is no break, so when a unit appears in
            // several lists the highest index wins; indexes 6 to 9 all produce the same default
            // list.
            for (int a = 0; a < 10; a++)
            {
                sl = ScalingUnitsList(arg, a);
                for (int i = 0; i < sl.Items.Count; i++)
                {
                    if (unitSelGrp == sl.Items[i].NumValue)
                    {
                        unitSelGrpNew = a;
                    }
                }
            }

            // The derived group is stored as loaded and unmodified, so filling it in does not
            // count as a user change to write.
            InstanceVariable iv = arg.Variables.GetVariable("ScalingUnitGroupSel");
            iv.ValueInt = unitSelGrpNew;
            //BUG_ID= 20013 - inconsistent status
            iv.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            iv.Modified = 0;
            return true;
        }
        /// <summary>
        /// The level and interface unit lists below follow ScalingUnitSel, each reading its own
        /// channel's group variable.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("Level_ScalingUnitGroupSel")]
        [UsedFunctions("ScalingUnitsList")]
        public SelectionList ScalingUnitSel_Level(DtmMethodArgument arg)
        {
            // Whatever group index the level channel holds is passed through, so an index outside
            // 0 to 5 gives the default one-entry list.
            int unitGrp = arg.Variables.GetVariable("Level_ScalingUnitGroupSel").ValueInt;
            return ScalingUnitsList(arg, unitGrp);
        }
        /// <summary>
        /// Interface channel counterpart of ScalingUnitSel_Level, using the interface group
        /// variable.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("Interface_ScalingUnitGroupSel")]
        [UsedFunctions("ScalingUnitsList")]
        public SelectionList ScalingUnitSel_Interface(DtmMethodArgument arg)
        {
            int unitGrp = arg.Variables.GetVariable("Interface_ScalingUnitGroupSel").ValueInt;
            return ScalingUnitsList(arg, unitGrp);
        }

        /// <summary>
        /// Level channel version of SetScalingUnitGroupSel: the same search over ten groups with
        /// the highest matching index winning, reading Level_Scaling_ScalingUnit and writing
        /// Level_ScalingUnitGroupSel.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("Level_Scaling_ScalingUnit,Level_ScalingUnitGroupSel")]
        [UsedFunctions("ScalingUnitsList")]
        public override bool SetScalingUnitGroupSel_Level(DtmMethodArgument arg)
        {
            int unitSel = 0;
            int unitSelGrpNew = 0;

            unitSel = arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt;

            SelectionList sl = new SelectionList();
            for (int a = 0; a < 10; a++)
            {
                sl = ScalingUnitsList(arg, a);
                for (int i = 0; i < sl.Items.Count; i++)
                {
				    if (unitSel == sl.Items[i].NumValue)
                    {
                        unitSelGrpNew = a;
                    }
                }
            }
            // The result is stored with status allDataLoaded and Modified 0, as in
            // SetScalingUnitGroupSel.
            InstanceVariable iv = arg.Variables.GetVariable("Level_ScalingUnitGroupSel");

            iv.ValueInt = unitSelGrpNew;
            //BUG_ID= 20013 - inconsistent status
            iv.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            iv.Modified = 0;
            return true;
        }

        /// <summary>
        /// Interface channel version of the same reverse lookup, from Interface_Scaling_ScalingUnit
        /// to Interface_ScalingUnitGroupSel.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("Interface_Scaling_ScalingUnit,Interface_ScalingUnitGroupSel")]
        [UsedFunctions("ScalingUnitsList")]
        public override bool SetScalingUnitGroupSel_Interface(DtmMethodArgument arg)
        {
            int unitSel = 0;
            int unitSelGrpNew = 0;

            unitSel = arg.Variables.GetVariable("Interface_Scaling_ScalingUnit").ValueInt;

            SelectionList sl = new SelectionList();
            // The search has the same limits as the other two variants: ten indexes, no early
            // exit, and group 0 when no list contains the unit.
            for (int a = 0; a < 10; a++)
            {
                sl = ScalingUnitsList(arg, a);
                for (int i = 0; i < sl.Items.Count; i++)
                {
                    if (unitSel == sl.Items[i].NumValue)
                    {
                        unitSelGrpNew = a;
                    }
                }
            }
            InstanceVariable iv = arg.Variables.GetVariable("Interface_ScalingUnitGroupSel");

            // Writing the group with a loaded status and no modified flag keeps this derived value
            // out of the set of pending changes.
            iv.ValueInt = unitSelGrpNew;
            //BUG_ID= 20013 - inconsistent status
            iv.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            iv.Modified = 0;
            return true;
        }
    }
}
