/*
 * Holds the MET V2 DTM's rules for which pages, nodes, inputs and outputs are visible and which
 * settings can be edited, plus post-edit handlers that reset totalizer fields and rebuild
 * current-output blocks. Most rules read instance variables from arg.Variables by name, group (AB,
 * FB or TB) and block number, usually arg.BlockNo. Wrapper rules fix a block or measuring-point
 * number and hand it to a shared helper. Several helpers query other blocks by building a new
 * DtmMethodArgument that keeps the same variables, context and dictionary but carries a different
 * block number. The edit handlers write values and flag them with SetOfflineChanged, and
 * NewAbCurrentMode can recreate a whole AB block and then call ChangeAbUnitValue for it.
 */
using System.Collections.Generic;

using ZALVAREN.EddDtmSuite.Runtime.Variables;

// Title - MetV2
//
// Dependent modules:
//      eddRuntime
//      DtmLibrary
//
// Description:
//      DTM-Funktionen, die für MET V2.x Geräte gültig sind.
//
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Alle Funktionen, die nur für Geräte eine MET-Applikation benötigt werden
    /// </summary>
    public partial class MetV2Functions : MetScanPrMethods
    {
        [DtmFunction("Relais: Rückmeldezeit sichtbar")]
        [UsedVariables("AbPumpMonitoringActive,")]
        [UsedFunctions("")]
        public bool AbPumpMonitoringTimeVisible(DtmMethodArgument arg)
        {
            // Visible only when the AB block's AbPumpMonitoringActive is exactly 1; 0 or any other
            // value hides the response time.
            if (arg.Variables.GetVariable("AbPumpMonitoringActive", "AB", arg.BlockNo).ValueInt == 1)
                return true;

            return false;
        }
        /// <summary>
        /// The three relay wrappers differ only in the fixed AB block number (8, 9 and 10) that
        /// they pass to IsRelayPumpControl in place of arg.BlockNo, so the result does not depend
        /// on which block the caller is on.
        /// </summary>
        [DtmFunction("Relais 1: Relaisschaltpunkte der Pumpensteuerung sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("IsRelayPumpControl")]
        public bool Relay1SwitchingPointVisible(DtmMethodArgument arg)
        {
            // Blocknummer des Relais
            const int blockNo = 8;
            return IsRelayPumpControl(arg, blockNo);
        }
        [DtmFunction("Relais 2: Relaisschaltpunkte der Pumpensteuerung sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("IsRelayPumpControl")]
        public bool Relay2SwitchingPointVisible(DtmMethodArgument arg)
        {
            // Blocknummer des Relais
            const int blockNo = 9;
            return IsRelayPumpControl(arg, blockNo);
        }
        [DtmFunction("Relais 3: Relaisschaltpunkte der Pumpensteuerung sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("IsRelayPumpControl")]
        public bool Relay3SwitchingPointVisible(DtmMethodArgument arg)
        {
            // Blocknummer des Relais
            const int blockNo = 10;
            return IsRelayPumpControl(arg, blockNo);
        }
        [DtmFunction("Sichtbarkeit der Info auf der Seite Störmelderelais")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool FalseSaveRelayInfoVisible(DtmMethodArgument arg)
        {
            // Exact inverse of FalseSafeRelayActivateEnabled: the info text appears precisely when
            // changing the fault relay is refused.
            return !FalseSafeRelayActivateEnabled(arg);
        }
        [DtmFunction("Sichtbarkeit der Info des angeschlossenen HART-Sensors")]
        [UsedVariables("FbSourceBlock")]
        [UsedFunctions("")]
        public bool SensorInfoVisible(DtmMethodArgument arg)
        {
            // Shows the HART sensor info only when the FB block's FbSourceBlock is below 16. For
            // example, a value of 2 gives true, while 16 or more gives false.
            if (arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueInt < 16)
            {
                return true;
            }
            return false;
        }
        [DtmFunction("Sichtbarkeit der Seite Sensorkennwerte(4..20mA)")]
        [UsedVariables("")]
        [UsedFunctions("IsCurrentInput")]
        public bool SensorCharacteristicsVisible(DtmMethodArgument arg)
        {
            // Block 3 is always excluded. InputMst3Visible returns true for exactly that block, so
            // this page and the measuring-point-3 input page never both show for a current input.
            if (IsCurrentInput(arg) && (arg.BlockNo != 3))
            {
                return true;
            }
            return false;
        }
        [DtmFunction("Sichtbarkeit der Seite Sensorkennwerte(HART-Gerät)")]
        [UsedVariables("")]
        [UsedFunctions("IsHartInput")]
        public bool MetSensorValueSelVisible ( DtmMethodArgument arg )
        {
            // Same block-3 exclusion as the 4..20 mA page, but gated by IsHartInput instead of
            // IsCurrentInput.
            if (IsHartInput(arg) && (arg.BlockNo != 3))
            {
                return true;
            }
            return false;
        }
        [DtmFunction("Sichtbarkeit der Seite Eingang für Mst 3")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool InputMst3Visible(DtmMethodArgument arg)
        {
            // True only on block 3, the one block excluded by both sensor-characteristics rules
            // above.
            return (arg.BlockNo == 3);
        }
        [DtmFunction("Eingang 1 an eine Messstelle angeschlossen?")]
        [UsedVariables("")]
        [UsedFunctions("EbInputVisible")]
        public bool EbInput1Visible(DtmMethodArgument arg)
        {
            // Input 1 and input 2 pass only their EB number; EbInputVisible searches all measuring
            // points for one that is fed by it.
            int ebNo = 1;
            return EbInputVisible(arg, ebNo);
        }
        [DtmFunction("Eingang 2 an eine Messstelle angeschlossen?")]
        [UsedVariables("")]
        [UsedFunctions("EbInputVisible")]
        public bool EbInput2Visible(DtmMethodArgument arg)
        {
            int ebNo = 2;
            return EbInputVisible(arg, ebNo);
        }
        [DtmFunction("Eingang an eine Messstelle angeschlossen?")]
        [UsedVariables("MaxMstCount,FbSourceBlock")]
        [UsedFunctions("IsMstActive")]
        public bool EbInputVisible(DtmMethodArgument arg, int ebNo)
        {
            // MstNo runs from 1 to MaxMstCount inclusive, and MaxMstCount is re-read on every
            // pass. If MaxMstCount is 0 the loop never runs and the input is reported as
            // unconnected.
            for (int MstNo = 1; MstNo <= arg.Variables.GetVariable("MaxMstCount").ValueInt; MstNo++)
            {
                // IsMstActive takes only an argument, so each measuring point is passed as a copy
                // that shares variables, context and dictionary but carries MstNo as its block
                // number.
                DtmMethodArgument method = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, MstNo);
                // An input counts as connected when an active point's FB block names it in
                // FbSourceBlock, and FbSourceBlock is read only for active points. Example: point
                // 2 is active and FB 2 has FbSourceBlock 1, so EbInputVisible(arg, 1) returns true
                // at MstNo 2. The first match ends the scan.
                if (IsMstActive(method) && (arg.Variables.GetVariable("FbSourceBlock", "FB", MstNo).ValueInt == ebNo))
                {
                    return true;
                }
            }
            return false;
        }
        [DtmFunction("Messstelle 1: Sichtbarkeit der Relais/Stromausgänge auf den Seiten Diagnose/Messwerte")]
        [UsedVariables("AbSourceBlock")]
        [UsedFunctions("")]
        public bool AbMwStateMst1Visible(DtmMethodArgument arg)
        {
            const int MstNo = 1;
            // AbSourceBlock of the current AB block is compared with the measuring point number. A
            // missing variable gives false rather than an exception.
            InstanceVariable instVar = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo);
            if (instVar != null && instVar.ValueInt == MstNo)
                return true;
            else
                return false;
        }
        [DtmFunction("Messstelle 2: Sichtbarkeit der Relais/Stromausgänge auf den Seiten Diagnose/Messwerte")]
        [UsedVariables("AbSourceBlock")]
        [UsedFunctions("")]
        public bool AbMwStateMst2Visible(DtmMethodArgument arg)
        {
            const int MstNo = 2;
            // Same test as the measuring-point-1 rule, against point 2.
            InstanceVariable instVar = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo);
            if (instVar != null && instVar.ValueInt == MstNo)
                return true;
            else
                return false;
        }
        [DtmFunction("Messstelle 3: Sichtbarkeit der Relais/Stromausgänge auf den Seiten Diagnose/Messwerte")]
        [UsedVariables("AbSourceBlock")]
        [UsedFunctions("")]
        public bool AbMwStateMst3Visible(DtmMethodArgument arg)
        {
            const int MstNo = 3;
            // Same test as the measuring-point-1 rule, against point 3.
            InstanceVariable instVar = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo);
            if (instVar != null && instVar.ValueInt == MstNo)
                return true;
            else
                return false;
        }
        [DtmFunction("Sichtbarkeit der benutzten Relaisausgänge auf den Seiten Diagnose/Messwerte")]
        [UsedVariables("")]
        [UsedFunctions("AbRelaisVisible")]
        public bool AbRelais1Visible(DtmMethodArgument arg)
        {
            // The six relay wrappers map relays 1 to 6 onto AB blocks 8 to 13 and ignore
            // arg.BlockNo.
            int abNo = 8;
            return AbRelaisVisible(arg, abNo);
        }
        [DtmFunction("Sichtbarkeit der benutzten Relaisausgänge auf den Seiten Diagnose/Messwerte")]
        [UsedVariables("")]
        [UsedFunctions("AbRelaisVisible")]
        public bool AbRelais2Visible(DtmMethodArgument arg)
        {
            int abNo = 9;
            return AbRelaisVisible(arg, abNo);
        }
        [DtmFunction("Sichtbarkeit der benutzten Relaisausgänge auf den Seiten Diagnose/Messwerte")]
        [UsedVariables("")]
        [UsedFunctions("AbRelaisVisible")]
        public bool AbRelais3Visible(DtmMethodArgument arg)
        {
            int abNo = 10;
            return AbRelaisVisible(arg, abNo);
        }
        [DtmFunction("Sichtbarkeit der benutzten Relaisausgänge auf den Seiten Diagnose/Messwerte")]
        [UsedVariables("")]
        [UsedFunctions("AbRelaisVisible")]
        public bool AbRelais4Visible(DtmMethodArgument arg)
        {
            int abNo = 11;
            return AbRelaisVisible(arg, abNo);
        }
        [DtmFunction("Sichtbarkeit der benutzten Relaisausgänge auf den Seiten Diagnose/Messwerte")]
        [UsedVariables("")]
        [UsedFunctions("AbRelaisVisible")]
        public bool AbRelais5Visible(DtmMethodArgument arg)
        {
            int abNo = 12;
            return AbRelaisVisible(arg, abNo);
        }
        [DtmFunction("Sichtbarkeit der benutzten Relaisausgänge auf den Seiten Diagnose/Messwerte")]
        [UsedVariables("")]
        [UsedFunctions("AbRelaisVisible")]
        public bool AbRelais6Visible(DtmMethodArgument arg)
        {
            int abNo = 13;
            return AbRelaisVisible(arg, abNo);
        }
        [DtmFunction("Sichtbarkeit der benutzten Relaisausgänge auf den Seiten Diagnose/Messwerte")]
        [UsedVariables("AbSourceBlock")]
        [UsedFunctions("")]
        public bool AbRelaisVisible(DtmMethodArgument arg, int abNo)
        {
            // Unlike most rules here, this reads AbSourceBlock from block abNo rather than from
            // arg.BlockNo.
            InstanceVariable instVar = arg.Variables.GetVariable("AbSourceBlock", "AB", abNo);
            if (instVar != null)
            {
                int intVal = instVar.ValueInt;
                // A relay counts as used when its source is measuring point 1, 2 or 3. A value of
                // 0, any other number, or a missing variable hides it.
                if (intVal == 1 || intVal == 2 || intVal == 3)
                    return true;
            }
            return false;
        }
        [DtmFunction("Sichtbarkeit der benutzten Stromausgänge auf der Seite Messwerte")]
        [UsedVariables("AbSourceBlock")]
        [UsedFunctions("")]
        public bool AbCurrentOutputVisible(DtmMethodArgument arg)
        {
            // Same 1-to-3 test as AbRelaisVisible, but on arg.BlockNo.
            // MeasuredValuesCurrentOutputsVisible calls it with copies for blocks 2, 3 and 4.
            InstanceVariable instVar = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo);
            if (instVar != null)
            {
                int intVal = instVar.ValueInt;
                if (intVal == 1 || intVal == 2 || intVal == 3)
                    return true;
            }
            return false;
        }
        [DtmFunction("Sichtbarkeit der der benutzten Ausgänge der Messstelle 1")]
        [UsedVariables("AbSourceBlock")]
        [UsedFunctions("")]
        public bool AbMst1Visible(DtmMethodArgument arg)
        {
            const int MstNo = 1;
            // Matches only measuring point 1; a missing AbSourceBlock gives false.
            InstanceVariable instVar = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo);
            if (instVar != null)
            {
                int intVal = instVar.ValueInt;
                if (intVal == MstNo)
                    return true;
            }
            return false;
        }
        [DtmFunction("Sichtbarkeit der der benutzten Ausgänge der Messstelle 2")]
        [UsedVariables("AbSourceBlock")]
        [UsedFunctions("")]
        public bool AbMst2Visible(DtmMethodArgument arg)
        {
            const int MstNo = 2;
            // Same check against measuring point 2.
            InstanceVariable instVar = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo);
            if (instVar != null)
            {
                int intVal = instVar.ValueInt;
                if (intVal == MstNo)
                    return true;
            }
            return false;
        }
        [DtmFunction("Sichtbarkeit der der benutzten Ausgänge der Messstelle 3")]
        [UsedVariables("AbSourceBlock")]
        [UsedFunctions("")]
        public bool AbMst3Visible(DtmMethodArgument arg)
        {
            const int MstNo = 3;
            // Same check against measuring point 3.
            InstanceVariable instVar = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo);
            if (instVar != null)
            {
                int intVal = instVar.ValueInt;
                if (intVal == MstNo)
                    return true;
            }
            return false;
        }
        [DtmFunction("Sichtbarkeit der der benutzten Digitaleingänge")]
        [UsedVariables("AbPumpMonitoringActive")]
        [UsedFunctions("")]
        public bool EbMwDigitalInputVisible(DtmMethodArgument arg)
        {
            // Digital inputs depend on DeviceType. The first three codes allow blocks 11 and 12,
            // the next three allow blocks 11 to 14, and any other device type shows none.
            switch (arg.Variables.GetVariable("DeviceType").ValueInt)
            {
                case 0x871: // MET871
                case 0x939:
                case 0xB2D:
                {
                    // Example: block 13 is shown on a 0x872 device but hidden on a 0x871 device.
                    if (((arg.BlockNo >= 11) && (arg.BlockNo <= 12)))
                        return true;
                    else
                        return false;
                }
                case 0x872:  // MET872
                case 0x93A:
                case 0xB2E:
                {
                    if (((arg.BlockNo >= 11) && (arg.BlockNo <= 14)))
                        return true;
                    else
                        return false;
                }
                default:
                {
                    return false;
                }
            }

        }
        [DtmFunction("Sichtbarkeit der der Messwertseite Digitaleingänge")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool MeasuredValuesDigitalInputVisible ( DtmMethodArgument arg )
        {
            // Delegates to AbPumpMonitoringActiveVisible with the caller's argument unchanged.
            return AbPumpMonitoringActiveVisible ( arg );
        }
        [DtmFunction("Sichtbarkeit der der Messwertseite Stromausgänge")]
        [UsedVariables("")]
        [UsedFunctions("IsGenericView,AbCurrentOutputVisible")]
        public bool MeasuredValuesCurrentOutputsVisible(DtmMethodArgument arg)
        {
            // Probes AB blocks 2, 3 and 4 in that order through argument copies, without using
            // arg.BlockNo. The first block whose source is measuring point 1 to 3 makes the page
            // visible.
            DtmMethodArgument Method = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 2);
            if (AbCurrentOutputVisible(Method))
                return true;
            Method = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 3);
            if (AbCurrentOutputVisible(Method))
                return true;
            Method = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 4);
            if (AbCurrentOutputVisible(Method))
                return true;
            return false;
        }
        [DtmFunction("Sichtbarkeit der der Messwertseite Relaisausgänge")]
        [UsedVariables("")]
        [UsedFunctions("IsGenericView,AbRelais1Visible,AbRelais2Visible,AbRelais3Visible,AbRelais4Visible,AbRelais5Visible,AbRelais6Visible")]
        public bool MeasuredValuesRelayOutputsVisible(DtmMethodArgument arg)
        {
            // Short-circuits at the first relay among AB blocks 8 to 13 that has a measuring point
            // as its source.
            if (AbRelais1Visible(arg) || AbRelais2Visible(arg) || AbRelais3Visible(arg) || AbRelais4Visible(arg) || AbRelais5Visible(arg) || AbRelais6Visible(arg))
                return true;
            return false;
        }
        [DtmFunction("Sichtbarkeit der Diagnoseseite Kommunikationsstatistik")]
        [UsedVariables("")]
        [UsedFunctions("IsHartChannel,EbInput1Visible,EbInput2Visible")]
        public bool IsDiagnoseCommStatisticsVisible(DtmMethodArgument arg)
        {
            // Requires IsHartChannel to be true and at least one of inputs 1 and 2 to be
            // connected. The input scans run only when the channel test passes.
            if (IsHartChannel(arg) && (EbInput1Visible(arg) || EbInput2Visible(arg)))
                return true;
            return false;
        }
        [DtmFunction("Sichtbarkeit der Echtzeituhr im Navigationsbaum")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool RealtimeClockVisible(DtmMethodArgument arg)
        {
            // Delegates to IsMet86x.
            return IsMet86x (arg);
        }
        [DtmFunction("Gerätetrend Assistent: Sichtbarkeit Auswahl Zeitraster")]
        [UsedVariables("DeviceTrendAssist_Samplerate")]
        [UsedFunctions("")]
        public bool TrendSamplerateSelVisible ( DtmMethodArgument arg )
        {
            // Any nonzero DeviceTrendAssist_Samplerate shows the selection. The variable is looked
            // up by name alone, with no group or block number.
            return ( arg.Variables.GetVariable ( "DeviceTrendAssist_Samplerate" ).ValueInt != 0 );
        }
        [DtmFunction ( "Gerätetrend Assistent: Sichtbarkeit Auswahl Messwertdifferenz" )]
        [UsedVariables ( "DeviceTrendAssist_Difference" )]
        [UsedFunctions ( "" )]
        public bool TrendTriggerDifferenceVisible ( DtmMethodArgument arg )
        {
            // Same nonzero rule, for DeviceTrendAssist_Difference.
            return ( arg.Variables.GetVariable ( "DeviceTrendAssist_Difference" ).ValueInt != 0 );
        }
        [DtmFunction("Gerätetrend Assistent: Sichtbarkeit Auswahl Startbedingung")]
        [UsedVariables("TrendStartConditionEnabled")]
        [UsedFunctions("")]
        public bool TrendStartConditionVisible(DtmMethodArgument arg)
        {
            // Reads the TB block for arg.BlockNo; a nonzero value shows the start-condition
            // selection.
            return (arg.Variables.GetVariable("TrendStartConditionEnabled", "TB", arg.BlockNo).ValueInt != 0);
        }
        [DtmFunction ( "Gerätetrend Assistent: Sichtbarkeit Auswahl Stoppbedingung" )]
        [UsedVariables ( "TrendStopConditionEnabled" )]
        [UsedFunctions ( "" )]
        public bool TrendStopConditionVisible ( DtmMethodArgument arg )
        {
            // Same nonzero TB rule, for the stop condition.
            return ( arg.Variables.GetVariable ( "TrendStopConditionEnabled", "TB", arg.BlockNo ).ValueInt != 0 );
        }
        public override bool RelaisValueScaledVisible ( DtmMethodArgument arg )
        {
            // AbType 8, 10 and 13 hide the scaled relay value; every other type shows it.
            int abType = arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt;
            switch ( abType )
            {
                // Grenzwert
                case 8:
                // ZVU
                case 10:
                // Diagnose Meldung
                case 13:
                {
                    return ( false );
                }
            }
            return ( true );
        }
        [DtmFunction("Sichtbarkeit des Knotens Gerätespeicher")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool DeviceMemoryVisible(DtmMethodArgument arg)
        {
            // The memory node follows the trend page exactly, so both use the same device-type
            // list.
            return DeviceTrendVisible(arg);
        }
        [DtmFunction("Sichtbarkeit der Seite Messwertspeicher (Geraet)")]
        [UsedVariables("DeviceType")]
        [UsedFunctions("")]
        public bool DeviceTrendVisible(DtmMethodArgument arg)
        {
            // The same six DeviceType codes that allow digital inputs in EbMwDigitalInputVisible
            // make the trend page visible; any other type hides it.
            switch (arg.Variables.GetVariable("DeviceType").ValueInt)
            {
                case 0x871: // MET871
                case 0x939:
                case 0xB2D:
                case 0x872:  // MET872
                case 0x93A:
                case 0xB2E:
                    {
                        return true;
                    }

                default:
                    {
                        return false;
                    }
            }
        }
        [DtmFunction("Seite Configuration nur editierbar, wenn noch nie Verbindung zum Gerät aufgenommen wurde")]
        [UsedVariables("DeviceName")]
        [UsedFunctions("")]
        public bool ConfigurationMet8xxEnabled(DtmMethodArgument arg)
        {
            // Editable while DeviceName's status is anything other than allDataLoaded. Once a full
            // load has set that status, the configuration page locks.
            return !(arg.Variables.GetVariable("DeviceName").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded);
        }
        [DtmFunction("Assistent für die Einstellung der Anwendungen bedienbar?")]
        [UsedVariables("")]
        [UsedFunctions("CheckApplicationConfiguration")]
        public bool ApplicationEnable(DtmMethodArgument arg)
        {
            // Delegates to CheckApplicationConfiguration.
            return CheckApplicationConfiguration(arg);
        }
        [DtmFunction("gibt an ob Linearisierugsassistent ausgeführt werden kann")]
        [UsedVariables("FbLinearisationTypeSel")]
        [UsedFunctions("")]
        public override bool LinearizationAssistentAvailable(DtmMethodArgument arg)
        {
            // Never available in assistant mode. Otherwise FbLinearisationTypeSel of the FB block
            // must be at least 0x80; a missing variable gives false.
            if (!arg.AssistantMode)
            {
                InstanceVariable instVarFbLinearizationTypeSel = arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", arg.BlockNo);
                if ((instVarFbLinearizationTypeSel != null) && (instVarFbLinearizationTypeSel.ValueInt >= 0x80))
                    return true;
            }
            return false;
        }
        [DtmFunction("Ermöglicht das Ändern des Störmelderelais")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool FalseSafeRelayActivateEnabled (DtmMethodArgument arg)
        {
            // A FalseSafeRelayActivate of 1 allows editing immediately, without inspecting the
            // relay.
            if (arg.Variables.GetVariable("FalseSafeRelayActivate").ValueInt == 1)
            {
                return true;
            }
            int maxRelaisCount = arg.Variables.GetVariable("MaxRelaisCount").ValueInt;
            // The item number MaxRelaisCount is converted into an AB block number for this device
            // type by BlockNoFromItemNo.
            int realBlockNo = BlockNoFromItemNo(maxRelaisCount, "AB", "relais", arg.Context.DeviceTypeId);
            arg.Variables.GetVariable("AbSourceBlock", "AB", realBlockNo);
            // If that block has an AbSourceBlock, its value is used as a measuring-point number,
            // and editing is refused when that point is active. A missing variable or an inactive
            // point allows editing.
            if (arg.Variables.GetVariable("AbSourceBlock", "AB", realBlockNo) != null)
            {
                int MstNo = arg.Variables.GetVariable("AbSourceBlock", "AB", realBlockNo).ValueInt;
                DtmMethodArgument Method = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, MstNo);
                if(IsMstActive(Method))
                {
                    return false;
                }                
            }            
            return true;
        }
        [DtmFunction("Bei der Anwendung 'Universell' und Einheit 'mA' sollen die beiden Werte disabled sein")]
        [UsedVariables("FbApplicationType,FbUnitSel")]
        [UsedFunctions("")]
        public bool EbRangeEnabled(DtmMethodArgument arg)
        {
            // The FB block is obtained from FbNofromEbNodeBlockNo, so both checks read FB
            // variables of that block rather than of arg.BlockNo.
            int fbNo = FbNofromEbNodeBlockNo(arg);
            // Disabled only when FbApplicationType is 1 and FbUnitSel is 39. For example, type 1
            // with unit 57 stays enabled, and so does any other type with unit 39.
            if (arg.Variables.GetVariable("FbApplicationType", "FB", fbNo).ValueInt == 1)
            {
                if (arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).ValueInt == 39)
                {
                    return false;
                }
            }
            return true;
        }
        [DtmFunction("Einstellung für Summenzähler 1 nur änderbar, wenn S1 aktiviert ist")]
        [UsedVariables("FbTotalizerEnabled")]
        [UsedFunctions("")]
        public bool FbTotalizerSettingsEnabled(DtmMethodArgument arg)
        {
            // Settings are editable only when FbTotalizerEnabled is exactly 1; a missing variable
            // keeps them locked.
            InstanceVariable FbTotalizerEnabledInstVar = arg.Variables.GetVariable("FbTotalizerEnabled", "FB", arg.BlockNo);
            if (FbTotalizerEnabledInstVar != null)
            {
                if (FbTotalizerEnabledInstVar.ValueInt == 1)
                    return true;
            }
            return false;
        }
        [DtmFunction("Einstellung für Summenzähler 2 nur änderbar, wenn S2 aktiviert ist")]
        [UsedVariables("FbTotalizer2Enabled")]
        [UsedFunctions("")]
        public bool FbTotalizer2SettingsEnabled(DtmMethodArgument arg)
        {
            // Same rule for totalizer 2, using FbTotalizer2Enabled.
            InstanceVariable FbTotalizer2EnabledInstVar = arg.Variables.GetVariable("FbTotalizer2Enabled", "FB", arg.BlockNo);
            if (FbTotalizer2EnabledInstVar != null)
            {
                if (FbTotalizer2EnabledInstVar.ValueInt == 1)
                    return true;
            }
            return false;
        }
        [DtmFunction("Summenzähler 1 aktiv?")]
        [UsedVariables("FbType, FbTotalizerEnabled")]
        [UsedFunctions("")]
        public bool FbTotalizerActive(DtmMethodArgument arg)
        {
            // Checks FB blocks 1 and 2 through argument copies and ignores arg.BlockNo. Either
            // totalizer on either block makes the result true.
            int fbNo = 1;
            DtmMethodArgument Method = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, fbNo);
            if (FbTotalizer1Active(Method) || FbTotalizer2Active(Method))
                return true;

            fbNo = 2;
            Method = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, fbNo);
            if (FbTotalizer2Active(Method) || FbTotalizer1Active(Method))
                return true;
            return false;
        }
        [DtmFunction("Summenzähler 1 aktiv?")]
        [UsedVariables("FbType, FbTotalizerEnabled")]
        [UsedFunctions("")]
        public bool FbTotalizer1Active(DtmMethodArgument arg)
        {
            // A totalizer counts only when FbApplicationType is 8. With any other application
            // type, an FbTotalizerEnabled of 1 still returns false.
            if (arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt == 8)
            {
                InstanceVariable TotalizerEnabledInstVar = arg.Variables.GetVariable("FbTotalizerEnabled", "FB", arg.BlockNo);
                if (TotalizerEnabledInstVar != null)
                {
                    if (TotalizerEnabledInstVar.ValueInt == 1)
                        return true;
                }
            }
            return false;
        }
        [DtmFunction("Summenzähler 2 aktiv?")]
        [UsedVariables("FbType,FbTotalizer2Enabled")]
        [UsedFunctions("")]
        public bool FbTotalizer2Active(DtmMethodArgument arg)
        {
            // Same application-type gate as totalizer 1, then tests FbTotalizer2Enabled for
            // exactly 1.
            if (arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt == 8)
            {
                InstanceVariable TotalizerEnabledInstVar = arg.Variables.GetVariable("FbTotalizer2Enabled", "FB", arg.BlockNo);
                if (TotalizerEnabledInstVar != null)
                {
                    if (TotalizerEnabledInstVar.ValueInt == 1)
                        return true;
                }
            }
            return false;
        }
        [DtmFunction("")]
        [UsedVariables("FbTotalizerEnabled,FbTotalizer2Enabled")]
        [UsedFunctions("")]
        public override void PostEditTotalizerEnabled(DtmMethodArgument arg)
        {
            // Switching totalizer 1 off also sets FbTotalizer2Enabled to 0 and flags it as
            // changed, so totalizer 2 cannot stay enabled without totalizer 1.
            if (arg.Variables.GetVariable("FbTotalizerEnabled", "FB", arg.BlockNo).ValueInt == 0)
            {
                arg.Variables.GetVariable("FbTotalizer2Enabled", "FB", arg.BlockNo).ValueInt = 0;
                arg.Variables.GetVariable("FbTotalizer2Enabled", "FB", arg.BlockNo).SetOfflineChanged();
            }
            else
            {
                // Switching it on sets the pulse factor to "1" and the total digits to "9". Unit,
                // decimal point and scale are flagged offline-changed but keep their current
                // values.
                arg.Variables.GetVariable("FbTotalizerPulseFactor", "FB", arg.BlockNo).ValueStr = "1";
                arg.Variables.GetVariable("FbTotalizerPulseFactor", "FB", arg.BlockNo).SetOfflineChanged();
                arg.Variables.GetVariable("FbTotalizerUnitSel", "FB", arg.BlockNo).SetOfflineChanged();
                arg.Variables.GetVariable("FbTotalizerDecimalPointSel", "FB", arg.BlockNo).SetOfflineChanged();
                arg.Variables.GetVariable("FbTotalizerScale", "FB", arg.BlockNo).SetOfflineChanged();
                arg.Variables.GetVariable("FbTotalizerTotalDigits", "FB", arg.BlockNo).ValueStr = "9";
                arg.Variables.GetVariable("FbTotalizerTotalDigits", "FB", arg.BlockNo).SetOfflineChanged();
                arg.Variables.GetVariable("FbTotalizerPulseFactor", "FB", arg.BlockNo).ValueStr = "1";
                arg.Variables.GetVariable("FbTotalizerPulseFactor", "FB", arg.BlockNo).SetOfflineChanged();
            }
        }
        [DtmFunction("")]
        [UsedVariables("FbTotalizer2Enabled,FbTotalizerEnabled")]
        [UsedFunctions("")]
        public override void PostEditTotalizer2Enabled(DtmMethodArgument arg)
        {
            // Runs on every edit of FbTotalizer2Enabled, whether it was switched on or off. It
            // sets the pulse factor to "1" and the total digits to "9" and flags unit and decimal
            // point as changed; unlike totalizer 1, no scale is flagged.
            arg.Variables.GetVariable("FbTotalizer2PulseFactor", "FB", arg.BlockNo).ValueStr = "1";
            arg.Variables.GetVariable("FbTotalizer2PulseFactor", "FB", arg.BlockNo).SetOfflineChanged();
            arg.Variables.GetVariable("FbTotalizer2UnitSel", "FB", arg.BlockNo).SetOfflineChanged();
            arg.Variables.GetVariable("FbTotalizer2DecimalPointSel", "FB", arg.BlockNo).SetOfflineChanged();
            arg.Variables.GetVariable("FbTotalizer2TotalDigits", "FB", arg.BlockNo).ValueStr = "9";
            arg.Variables.GetVariable("FbTotalizer2TotalDigits", "FB", arg.BlockNo).SetOfflineChanged();
            arg.Variables.GetVariable("FbTotalizer2PulseFactor", "FB", arg.BlockNo).ValueStr = "1";
            arg.Variables.GetVariable("FbTotalizer2PulseFactor", "FB", arg.BlockNo).SetOfflineChanged();
        }
        [DtmFunction("Zeigt an ob AbFalseSignalFunctionSel editierbar ist")]
        [UsedVariables("AbRelaisModeLocalSel")]
        [UsedFunctions("")]
        public override bool AbFalseSignalFunctionSelEnabled(DtmMethodArgument arg)
        {
            // Relay modes 14 to 17 lock the fault signal function; every other mode leaves it
            // editable.
            int AbRelaisModeLocalSel = arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo).ValueInt;
            switch (AbRelaisModeLocalSel)
            {
                case 14:
                case 15:
                case 16:
                case 17:
                    {
                        return false;
                    }
            }
            return true;
        }
        [DtmFunction("Erzeugt neuen Stromausgangs-AB falls Betriebsart umgeschaltet wurde")]
        [UsedVariables("AbType,AbSourceBlock,AbCurrentModeSel,AbCurrentLimitSel")]
        [UsedFunctions("ChangeAbUnitValue")]
        public override int NewAbCurrentMode(DtmMethodArgument arg)
        {
            // AbType chooses the branch: 3 handles the pulse and frequency modes, 10 handles the
            // standard current ranges. Any other type changes nothing.
            int AbType = arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt;
            int TempInt = 0;
            // AbSourceBlock is kept as a string for the block-definition constructors. It is
            // parsed with int.Parse wherever an FB block number is needed, and a non-numeric value
            // throws there.
            string AbSrcBlockNo = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueStr;
            switch (AbType)
            {
                // Stromausgang Manuell
                case 3:
                    BlockBuilder builder;
                    // The selected mode is saved in TempInt before the block is recreated. It is
                    // written back to the new block's AbCurrentModeSel afterwards, so the rebuilt
                    // block holds the chosen mode.
                    TempInt = arg.Variables.GetVariable("AbCurrentModeSel", "AB", arg.BlockNo).ValueInt;
                    switch (TempInt)
                    {
                        // Impuls / Frequenz
                        case 12:
                        // Impuls invertiert / Frequenz invierert
                        case 13:
                            //creates new analog block definition from new AbCurrentModeSel value
                            builder = new BlockBuilder(arg.Variables, arg.ParameterList);
                            // Recreates this AB block from the pulse current-output definition
                            // bound to the source block, with status validModified.
                            builder.CreateBlock(arg.BlockNo, new BlockDefAbStromPulse(AbSrcBlockNo), InstanceVariables.InstanceDataStatusTypes.validModified);

                            arg.Variables.GetVariable("AbCurrentModeSel", "AB", arg.BlockNo).ValueInt = TempInt;
                            // Units are refreshed only for this AB block (changeAllAb is false),
                            // and only when the source FB block has an FbScalingUnitSel.
                            if (arg.Variables.GetVariable("FbScalingUnitSel", "FB", int.Parse(AbSrcBlockNo)) != null)
                            {
                                ChangeAbUnitValue(arg, int.Parse(AbSrcBlockNo), false);
                            }
                            break;
                        default:
                            // Other modes rebuild nothing; only AbCurrentLimitSel is flagged
                            // offline-changed.
                            arg.Variables.GetVariable("AbCurrentLimitSel", "AB", arg.BlockNo).SetOfflineChanged();
                            break;
                    }
                    break;
                // Stromausgang Standard
                case 10:
                    TempInt = arg.Variables.GetVariable("AbCurrentModeSel", "AB", arg.BlockNo).ValueInt;
                    switch (TempInt)
                    {
                        // 4-20 mA
                        case 33:
                        //0-20 mA
                        case 34:
                        //20-4 mA
                        case 35:
                        //20-0 mA
                        case 36:
                            //creates new analog block definition from new AbCurrentModeSel value
                            builder = new BlockBuilder(arg.Variables, arg.ParameterList);
                            // Modes 33 to 36 rebuild the block from the standard current-output
                            // definition. Any other mode under AbType 10 leaves everything as it
                            // is.
                            builder.CreateBlock(arg.BlockNo, new BlockDefAbStromStd(AbSrcBlockNo), InstanceVariables.InstanceDataStatusTypes.validModified);

                            arg.Variables.GetVariable("AbCurrentModeSel", "AB", arg.BlockNo).ValueInt = TempInt;
                            break;
                    }
                    break;
            }
            // Every branch returns 0, so the return value carries no outcome.
            return 0;
        }
        [DtmFunction("Einheiten für Ausgaenge ermitteln")]
        [UsedVariables("FbScalingUnitSel,AbType,AbUnitSel,AbValueSel")]
        [UsedFunctions("")]
        public override void ChangeAbUnitValue(DtmMethodArgument arg, int fbNo)
        {
            // The two-argument override updates every matching AB block by passing changeAllAb as
            // true.
            ChangeAbUnitValue(arg, fbNo, true);
        }
        public void ChangeAbUnitValue(DtmMethodArgument arg, int fbNo, bool changeAllAb)
        {
            // Block numbers are stored as strings and are parsed to int for the filter and the
            // variable lookups.
            foreach (Block block in arg.Variables.Groups["AB"].Blocks)
            {
                int absBlockNo = int.Parse(block.BlockNo);
                // Only blocks that BlockArrayNodeFilter accepts for group AB and fbNo are
                // processed; all others are skipped.
                if (BlockArrayNodeFilter(absBlockNo, "AB", "", arg.Variables, fbNo, arg.Context))
                {
                    // With changeAllAb false, only the block equal to arg.BlockNo is changed,
                    // which is how NewAbCurrentMode calls it.
                    if (changeAllAb || absBlockNo == arg.BlockNo)
                    {
                        InstanceVariable instVarAbType = arg.Variables.GetVariable("AbType", "AB", int.Parse(block.BlockNo));
                        InstanceVariable instVarAbUnitSel = arg.Variables.GetVariable("AbUnitSel", "AB", int.Parse(block.BlockNo));
                        // AbUnitSel and AbType must both exist; otherwise the block is left
                        // untouched.
                        if (instVarAbUnitSel != null)
                        {
                            if (instVarAbType != null)
                            {
                                // When OnlineInfo.SilDevice is 1, AB blocks 10 and 11 are fixed to
                                // unit 39, the mA code also used below. The type and
                                // value-selection rules are skipped for those blocks.
                                if (arg.Context.OnlineInfo.SilDevice == 1)
                                {
                                    if (block.BlockNo == "10" || block.BlockNo == "11")
                                    {
                                        instVarAbUnitSel.ValueInt = 39;
                                        continue;
                                    }
                                }
                                // For AbType 8 or 10, the unit is the FB scaling unit mapped
                                // through GetAbUnitCode. The result is also copied into
                                // AbFlowPulseValUnit where that variable exists.
                                if (instVarAbType.ValueInt == 8 || instVarAbType.ValueInt == 10)
                                {
                                    instVarAbUnitSel.ValueInt = GetAbUnitCode(arg.Variables.GetVariable("FbScalingUnitSel", "FB", fbNo).ValueInt);
                                    if (arg.Variables.GetVariable("AbFlowPulseValUnit", "AB", int.Parse(block.BlockNo)) != null)
                                    {
                                        arg.Variables.GetVariable("AbFlowPulseValUnit", "AB", int.Parse(block.BlockNo)).SetOfflineValue(instVarAbUnitSel.ValueInt);
                                    }
                                }
                                else
                                {
                                    // All other types take their unit from AbValueSel; if
                                    // AbValueSel is missing, the current unit stays.
                                    InstanceVariable instVarAbValueSel = arg.Variables.GetVariable("AbValueSel", "AB", int.Parse(block.BlockNo));
                                    if (instVarAbValueSel != null)
                                    {
                                        switch (instVarAbValueSel.ValueInt)
                                        {
                                            // Einheit ist vom Messstellenwert (Level/Level (Weg)/Flow)
                                            case 3:
                                                // The FB scaling unit is copied raw here, without
                                                // the GetAbUnitCode mapping used for types 8 and 10.
                                                instVarAbUnitSel.ValueInt = arg.Variables.GetVariable("FbScalingUnitSel", "FB", fbNo).ValueInt;
                                                continue;
                                            // Einheit ist vom Temperaturwert
                                            case 1:
                                            case 2:
                                                // Value selections 1 and 2 both write unit 57.
                                                instVarAbUnitSel.ValueInt = 57;
                                                continue;
                                            // Einheit ist mA
                                            case 4:
                                                instVarAbUnitSel.ValueInt = 39;
                                                continue;
                                            default:
                                                // Any other selection keeps the current unit.
                                                continue;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        [DtmFunction("Bedienbarkeit der Speicherbereiche")]
        [UsedVariables("TrendActionMw")]
        [UsedFunctions("")]
        public bool TrendMaxMemoryEnabled(DtmMethodArgument arg)
        {
            // Memory ranges are editable only while TrendActionMw of the TB block is 0; any
            // nonzero value locks them.
            int TrendActionMw = arg.Variables.GetVariable("TrendActionMw", "TB", arg.BlockNo).ValueInt;
            if (TrendActionMw != 0)
            {
                return false;
            }
            return true;
        }
        [DtmFunction("Änderungen über verschiedene Kommunikationskanäle sollen nicht zeitgleich möglich sein")]
        [UsedVariables("ParameterizationState_ConnectionState,ParameterizationState_State")]
        [UsedFunctions("DeviceLocked")]
        public bool DeviceLockedEnabled(DtmMethodArgument arg)
        {
            // Editing is refused only when DeviceLocked is true and
            // ParameterizationState_ConnectionState exists and equals 1. In every other case,
            // including a missing variable, the device stays enabled.
            if (DeviceLocked(arg))
            {
                if (arg.Variables.GetVariable("ParameterizationState_ConnectionState") != null)
                {
                    int ConnectionState = arg.Variables.GetVariable("ParameterizationState_ConnectionState").ValueInt;
                    int State = arg.Variables.GetVariable("ParameterizationState_State").ValueInt;
                    if (ConnectionState == 1)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
