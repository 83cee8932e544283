/*
 * Visibility and availability rules for configuration pages, wizard steps and single fields of a
 * device with function (FB), relay (AB) and input (EB) blocks. Each public method takes a
 * DtmMethodArgument, reads one or more device variables from arg.Variables by name, block kind and
 * block number, and maps the integer or string codes it finds to a boolean or a string. Several
 * rules build on others: the pump-control checks reuse IsRelayPumpControl, the application checks
 * reuse IsTwoChannelType and IsApplication2Visible, and RelayPumpControlVisible builds a second
 * argument for another block. The methods keep no state of their own, so each call reflects the
 * variable values at the time it is made.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using ZALVAREN.EddDtmSuite.Runtime.Variables;
    using DeviceParameter = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable;


    public partial class MetV2Functions : MetScanPrMethods
    {
        #region Constant variables

        /// <summary>User defined Ed_Unit</summary>

        #endregion

        #region Functions
        // Movement

        #region Assi
        [DtmFunction("Distanzeinheit ausgewählt")]
        [UsedVariables("FbUnitSel")]
        [UsedFunctions("")]
        public bool IsDistanceUnit(DtmMethodArgument arg)
        {
            // retVal starts false, so any unit code not listed below falls through to false.
            bool retVal = false;
            // The unit selection is read from the FB block at arg.BlockNo, so the answer differs
            // per function block.
            int unitSel = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;

            switch (unitSel)
            {
                // Only codes 44, 45, 47, 48 and 49 count; 46 is not listed, so a value of 46
                // returns false while 47 returns true.
                case 44:
                case 45:
                case 47:
                case 48:
                case 49:
                    retVal = true;
                    break;
            }

            return retVal;

        }
        #endregion

        #region DTM-Durchgängigkeit

        /// <summary>
        /// Real-time clock availability depends only on the device family test below, not on any
        /// variable.
        /// </summary>
        [DtmFunction("gibt an ob eine Echtzeituhr vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool RealTimeClockAvailable(DtmMethodArgument arg)
        {
            // The result is exactly that of IsMet86x for the same argument.
            return IsMet86x(arg);
        }

        /// <summary>
        /// The configuration page is offered for every device type handled by this class.
        /// </summary>
        [DtmFunction("Konfigurationsseite existiert für diesen Device-Type")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool ConfigPageVisible(DtmContext context)
        {

            // Unconditional true; the context is not inspected.
            return true; 
        }
        #endregion

        /// <summary>
        /// One-channel here means the application view, not a channel count read from the device.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsOneChannel(DtmMethodArgument arg)
        {
            // Same test as IsGenericView: both return Context.IsApp, so they always agree.
            return arg.Context.IsApp;
        }

        [DtmFunction("Nur anzeigen bei generischer Darstellung (z.B. App oder EDD)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsGenericView(DtmMethodArgument arg)
        {
            // True only when the context reports the application view.
            return arg.Context.IsApp;
        }

        [DtmFunction("Anwendung die nur einen Eingangskanal benötigt")]
        [UsedVariables("FbApplicationType")]
        [UsedFunctions("")]
        public bool IsOneChannelApplication(DtmMethodArgument arg)
        {
            // Reads the application type of the FB block at arg.BlockNo.
            int applicationType = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt;
            switch (applicationType)
            {
                // Codes 0 to 6 and 8 to 10 are one-channel applications; 7 is missing on
                // purpose-free grounds of this list and instead appears in
                // IsTwoChannelApplication, and codes such as 128 return false here.
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 8:
                case 9:
                case 10:
                    return true;
                default:
                    return false;
            }
        }

        [DtmFunction("Anwendung die zwei Eingangskanäle benötigt")]
        [UsedVariables("FbApplicationType")]
        [UsedFunctions("")]
        public bool IsTwoChannelApplication(DtmMethodArgument arg)
        {
            // Reads FB block 1 whatever arg.BlockNo is, so the result always describes the first
            // application, unlike IsOneChannelApplication.
            int applicationType = arg.Variables.GetVariable("FbApplicationType", "FB", 1).ValueInt;
            switch (applicationType)
            {
                // Codes 7 and 128 to 135 need two inputs; together with the one-channel list this
                // covers 0 to 10 and 128 to 135, so a code such as 11 is neither one- nor
                // two-channel.
                case 7:
                case 128:
                case 129:
                case 130:
                case 131:
                case 132:
                case 133:
                case 134:
                case 135:
                    return true;
                default:
                    return false;
            }

        }

        [DtmFunction("2. Anwendung kann nicht immer eingestellt werden")]
        [UsedVariables("FbApplicationType")]
        [UsedFunctions("IsTwoChannelType")]
        public bool IsApplication2Visible(DtmMethodArgument arg)
        {
            // A second application can only be shown on a two-channel device type; for any other
            // DeviceType the method returns false without reading the application.
            if (IsTwoChannelType(arg))
            {
                // The decision rests on the first application, read from FB block 1.
                var applicationType = arg.Variables.GetVariable("FbApplicationType", "FB", 1).ValueInt;
                switch (applicationType)
                {
                    // A first application from the one-channel list, except code 0, leaves room
                    // for a second application and returns true; for example code 3 gives true,
                    // code 0 gives false.
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 8:
                    case 9:
                    case 10:
                        return true;
                }
                // Codes 7 and 128 to 135 return false here; code 0 and any unlisted code reach the
                // final return false.
                switch (applicationType)
                {
                    case 7:
                    case 128:
                    case 129:
                    case 130:
                    case 131:
                    case 132:
                    case 133:
                    case 134:
                    case 135:
                        return false;

                }

            }
            // Reached for devices that are not two-channel and for first-application codes not
            // matched above.
            return false;
        }

        /// <summary>
        /// Prüft in Assistenten, ob eine 3-Arten oder Abschöpfung am ersten Kanal konfiguriert ist, um eventuell einen zwei oder mehr Kanaldialog anzuzeigen (Füllmengenmessung).
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("2. Anwendung kann nicht immer eingestellt werden")]
        [UsedVariables("FbApplicationType")]
        [UsedFunctions("")]
        public bool IsMst3Available(DtmMethodArgument arg)
        {
            //z.Zt benutzt die Weiche zwar fbApplicationType von block 2 aber diese Seite selber benutzt block 1
            int applicationType = arg.Variables.GetVariable("FbApplicationType", "FB", 1).ValueInt;

            // Only codes 128 to 135 count; code 7, although a two-channel application in
            // IsTwoChannelApplication, returns false here.
            switch (applicationType)
            {
                case 128:
                case 129:
                case 130:
                case 131:
                case 132:
                case 133:
                case 134:
                case 135:
                    return true;
            }
            return false;

        }

        /// <summary>
        /// Prüft in Assistenten, ob Linearisierung notwendig?        
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Linearisierung für die Anwendung 1 notwendig?")]
        [UsedVariables("FbApplicationType")]
        [UsedFunctions("")]
        public bool IsLinearisationAvailable(DtmMethodArgument arg)
        {
            // The initial 0 is overwritten by the read below.
            int applicationType = 0;
            // The block number comes from the wizard data string, not from arg.BlockNo; int.Parse
            // throws if that string is null or not a whole number.
            int blockNo = int.Parse(arg.WizardData.BlockNo);
            applicationType = arg.Variables.GetVariable("FbApplicationType", "FB", blockNo).ValueInt;

            // Inverted list: codes 5, 10 and 129 to 132 hide linearisation, every other code,
            // including 0 and unlisted ones, shows it.
            switch (applicationType)
            {
                case 5:
                case 10:
                case 129:
                case 130:
                case 131:
                case 132:
                    return false;
                default:
                    return true;

            }
        }

        /// <summary>
        /// Switch-on time for relays is offered unconditionally.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        public override bool RelaisOnTimeAvailable(DtmMethodArgument arg)
        {
            // Unconditional true, no variable is read.
            return true;
        }

        /// <summary>
        /// Switch-on option for relays is offered unconditionally.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool RelaisSwitchOnAvailable(DtmMethodArgument arg)
        {
            // Unconditional true, no variable is read.
            return true;
        }

        /// <summary>
        /// Two-channel status is decided from the device-wide DeviceType variable, read without a
        /// block number.
        /// </summary>
        [DtmFunction("Handelt es sich um ein 2-Kanal Gerät")]
        [UsedVariables("DeviceType")]
        [UsedFunctions("")]
        public bool IsTwoChannelType(DtmMethodArgument arg)
        {
            // Six DeviceType codes are two-channel; every other code, for example 2161, returns
            // false.
            switch (arg.Variables.GetVariable("DeviceType").ValueInt)
            {
                case 2142:
                case 2162:
                case 2342:
                case 2362:
                case 2842:
                case 2862:
                    return true;
                default:
                    return false;
            }
        }
        

        /// <summary>
        /// The decision uses the context's device type id string, not a device variable.
        /// </summary>
        [DtmFunction("MET")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsAnalogChannel(DtmMethodArgument arg)
        {
            // Exact string comparison: only the three ids listed match, any other spelling or id
            // returns false.
            switch (arg.Context.DeviceTypeId)
            {
                case "162140":
                case "162340":
                case "162840":
                    return true;
            }

            return false;
        }


        [DtmFunction("MET")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsHartChannel(DtmMethodArgument arg)
        {
            // The SubDeviceType variable is read as a string; a null string matches no case and
            // falls through to false.
            string subDeviceType = arg.Variables.GetVariable("SubDeviceType").ValueStr;
            switch (subDeviceType)
            {
                // Three sub-device ids identify a HART channel; all others return false.
                case "162160":
                case "162360":
                case "162860":
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Diagnosis and measured-value pages use the generic pages for every device type handled
        /// here.
        /// </summary>
        [DtmFunction("Prüft ob die Diagnose-/Messwertdarstellung mit generischen Seiten dargestellt wird (Lagergeräte)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsDiagnosisPagesGeneric(DtmMethodArgument arg)
        {

            // Unconditional true.
            return true;

        }


        [DtmFunction("MET 4..20/HART Eingang")]
        [UsedVariables("FbSourceBlock")]
        [UsedFunctions("")]
        public bool IsCurrentInput(DtmMethodArgument arg)
        {
            // arg.BlockNo is treated as an item number and mapped to the FB block number for this
            // device type before the source block is read.
            int blockNumber = BlockNoFromItemNo(arg.BlockNo, "FB", "", arg.Context.DeviceTypeId);
            // FbSourceBlock of the mapped FB block says which input feeds this function block.
            int sourceBlockType = arg.Variables.GetVariable("FbSourceBlock", "FB", blockNumber).ValueInt;
            // Only the two analog input source blocks count as current input; any other source
            // block value returns false.
            if (sourceBlockType == (int)SourceBlockType.AnalogInput1 || sourceBlockType == (int)SourceBlockType.AnalogInput2)
                return true;
            else
                return false;
        }

        [DtmFunction("Auswahl der Berechnung 1-2 oder 2-1")]
        [UsedVariables("FbDifferenceOrder")]
        [UsedFunctions("")]
        public string InputDifferenceSelection(DtmMethodArgument arg)
        {
            // The stored string of FbDifferenceOrder is returned as is, without parsing or
            // validation.
            return arg.Variables.GetVariable("FbDifferenceOrder", "FB", arg.BlockNo).ValueStr;
        }



        [DtmFunction("MET 4..20/HART Eingang")]
        [UsedVariables("FbSourceBlock")]
        [UsedFunctions("")]
        public bool IsHartInput(DtmMethodArgument arg)
        {
            // Exact negation of IsCurrentInput, so any source block other than the two analog
            // inputs counts as HART input, including values that name no input at all.
            return !IsCurrentInput(arg);
        }


        [DtmFunction("Geräte mit HART-Eingang")]
        [UsedVariables("CommunicationHardwareSel")]
        public override bool IsCommunicationHart(DtmMethodArgument arg)
        {
            // The result equals IsHartChannel, which decides from the SubDeviceType string.
            if (IsHartChannel(arg))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        [DtmFunction("Ist bei Anwendung 2 deaktiviert?")]
        [UsedVariables("FbApplicationType")]
        [UsedFunctions("")]
        public bool IsApp2Deactivated(DtmMethodArgument arg)
        {
            // Reads the application of FB block 2; code 0 means the second application is
            // deactivated, any other code returns false.
            var fbApplicationType = arg.Variables.GetVariable("FbApplicationType", "FB", 2).ValueInt;
            return fbApplicationType == 0 ? true : false;
        }

        [DtmFunction("FB ist Differenzmessung")]
        [UsedVariables("FbType")]
        [UsedFunctions("")]
        public override bool IsFbDifference(DtmMethodArgument arg)
        {
            // The variable is fetched once and null-checked before use.
            var fbType = arg.Variables.GetVariable("FbType", "FB", arg.BlockNo);
            // A missing FbType yields false rather than a failed access to ValueInt; otherwise
            // true only for the SourceBlockCalc type.
            return fbType != null && fbType.ValueInt == (int)DifferenceFunctionBlock.SourceBlockCalc;
        }

        [DtmFunction("Ist bei Anwendung 1 Pumpstation ausgewählt, dann kann nur noch Universell u. deaktiviert ausgewählt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsNotApp1PumpStation(DtmMethodArgument arg)
        {
            // The first application is always read from FB block 1.
            var fbAppType = arg.Variables.GetVariable("FbApplicationType", "FB", 1).ValueInt;
            // Code 10 as first application returns false, every other code returns true.
            if (fbAppType == 10)
                return false;
            return true;
        }

        [DtmFunction("Gehört das Relais zu einer Pumpensteuerung?")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public bool IsRelayPumpControl(DtmMethodArgument arg, int abNo)
        {
            // The AB block number is a parameter so callers can test a block other than
            // arg.BlockNo.
            var abRelaisMode = arg.Variables.GetVariable("AbRelaisModeSel", "AB", abNo);
            // A missing AbRelaisModeSel variable makes the method return false.
            if (abRelaisMode != null)
            {
                // Any of the four pump-control relay modes counts; every other mode returns false.
                if (abRelaisMode.ValueInt == (int)AbRelaisModeSelEx.PumpControl1 ||
                    abRelaisMode.ValueInt == (int)AbRelaisModeSelEx.PumpControl2 ||
                    abRelaisMode.ValueInt == (int)AbRelaisModeSelEx.PumpControl3 ||
                    abRelaisMode.ValueInt == (int)AbRelaisModeSelEx.PumpControl4)
                {
                    return true;
                }
            }
            return false;

        }

        [DtmFunction("Gehört das Relais zu einer Pumpensteuerung?")]
        [UsedVariables("")]
        [UsedFunctions("IsRelayPumpControl")]
        public bool RelayPumpControlVisible(DtmMethodArgument arg)
        {
            // The relay at arg.BlockNo must first be in a pump-control mode.
            if (IsRelayPumpControl(arg, arg.BlockNo))
            {
                // The block number is shifted by 3 before checking the related block; for example
                // AB block 2 is checked as block 5.
                int fbblockNo = arg.BlockNo + 3;
                // A new argument shares the same variables, context and dictionary as arg and
                // differs only in block number, so the check below reads the shifted block.
                DtmMethodArgument iarg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, fbblockNo);

                // True only when the relay is in pump control and the shifted block passes
                // EbMwDigitalInputVisible.
                if (EbMwDigitalInputVisible(iarg))
                {
                    return true;
                }
            }
            return false;
        }

        [DtmFunction("Seite Schaltpunkte anzeigen")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public bool RelaySwitchingPointVisible(DtmMethodArgument arg)
        {

            // A missing AbRelaisModeSel variable skips the check and leaves the page visible.
            var abRelaisMode = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo);
            if (abRelaisMode != null)
            {
                // The two diaphragm-control modes and the two trend modes hide the switching-point
                // page; every other mode shows it.
                if (abRelaisMode.ValueInt == (int)AbRelaisModeSelEx.DiaphragmControlSwitchingPump1 ||
                    abRelaisMode.ValueInt == (int)AbRelaisModeSelEx.DiaphragmControlSwitchingPump2 ||
                    abRelaisMode.ValueInt == (int)AbRelaisModeSelEx.ContinuousValueTrendRising ||
                    abRelaisMode.ValueInt == (int)AbRelaisModeSelEx.ContinuousValueTrendFalling)
                {
                    return false;
                }
            }


            return true;
        }

        [DtmFunction("Die Bezugsgröße soll bei Betriebsart Tendenz steigend/fallend auf der Seite Relais x angezeigt werden")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public bool OutputsRelayAbValueSelVisible(DtmMethodArgument arg)
        {
            // A missing relay mode variable hides the reference value field.
            var abRelaisMode = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo);
            if (abRelaisMode != null)
            {
                // Only the rising and falling trend modes show the reference value; this is the
                // complement of part of the list in RelaySwitchingPointVisible.
                if (abRelaisMode.ValueInt == (int)AbRelaisModeSelEx.ContinuousValueTrendRising ||
                    abRelaisMode.ValueInt == (int)AbRelaisModeSelEx.ContinuousValueTrendFalling)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Pumpenweiche benutzen? Pumpenweiche Allow = Start
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool PumpWeatherAllowed(DtmMethodArgument arg)
        {
            // Unconditional true, so the PumpWeatherAllowed checks in IsAbPumpWeather and
            // IsAbPumpWeatherGroup never stop early with this class's implementation.
            return true;
        }

        /// <summary>
        /// Relais in normalem Betrieb? = Schönwetterpumpe aus
        /// return You have to return true if the AbPumpWeatherActive variable can be set to TRUE or FALSE.
        /// If this is the case, then the variable will be visible on the UI and all information belonging
        /// to it (e.g. bandwidth) will also be visible.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsAbPumpWeather(DtmMethodArgument arg)
        {
            // The scan only runs when the current relay block's AbType is not RelaisOn; for
            // RelaisOn blocks the method returns false.
            if (PumpWeatherAllowed(arg) && (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt != (int)FunctionsSourceBlock.RelaisOn))
            {
                // The relay mode value of the current block; relays are compared against it below.
                int modeSelAbNo = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt;
                // MaxRelaisCount bounds the scan; a value of 0 or less skips the loop and the
                // method returns false.
                int maxRelaisCount = arg.Variables.GetVariable("MaxRelaisCount").ValueInt;


                // Relay item numbers 1 to MaxRelaisCount are each mapped to an AB block number for
                // this device type.
                for (int i = 1; i <= maxRelaisCount; i++)
                {
                    int bNo = BlockNoFromItemNo(i, "AB", "relais", arg.Context.DeviceTypeId);

                    // Relays whose mode variable is missing are skipped by the null check below.
                    DeviceParameter tempV = arg.Variables.GetVariable("AbRelaisModeSel", "AB", bNo);

                    if (tempV != null)
                    {
                        // Only relays in pump-control mode 2 or 4 are considered.
                        if ((tempV.ValueInt == (int)AbRelaisModeSelEx.PumpControl2)
                            || (tempV.ValueInt == (int)AbRelaisModeSelEx.PumpControl4))
                        {

                            //so setzen dass nur einmal Schönwetter gewählt werden kann, in der Bestätigungsmask aber ignorieren.
                            if (tempV.ValueInt == modeSelAbNo)
                            {
                                // True as soon as a relay with the same mode as the current block
                                // has AbPumpWeatherActive set to 1, which can be the current block
                                // itself; for example current mode PumpControl2 and relay 3 in
                                // PumpControl2 with the flag set gives true, while relay 3 in
                                // PumpControl4 is skipped.
                                if (arg.Variables.GetVariable("AbPumpWeatherActive", "AB", bNo).ValueInt == 1)
                                {

                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            // Also reached when no relay matches the current mode or none has the flag set.
            return false;

        }

        /// <summary>
        /// Ist Pumpensteuerung 2 als Schönwetterpumpe definiert?
        /// return You have to return true if the AbPumpWeatherActive variable can be set to TRUE or FALSE.
        /// If this is the case, then the variable will be visible on the UI and all information belonging
        /// to it (e.g. bandwidth) will also be visible.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Prüft ob Schönwetterpumpe eingeschaltet ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsAbPumpWeatherGroup(DtmMethodArgument arg)
        {
            // Returns early when pump weather is not allowed.
            if (!PumpWeatherAllowed(arg)) return false;
            // Mode value of the current relay block, compared against every scanned relay.
            int modeSelAbNo = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt;


            // Scans a fixed four relay items rather than MaxRelaisCount as IsAbPumpWeather does;
            // item numbers are mapped to AB block numbers as there.
            for (int i = 1; i <= 4; i++)
            {
                int bNo = BlockNoFromItemNo(i, "AB", "relais", arg.Context.DeviceTypeId);

                // The null guard checks AbPumpWeatherActive; AbRelaisModeSel of the same block is
                // read below without its own null check.
                if (arg.Variables.GetVariable("AbPumpWeatherActive", "AB", bNo) != null)
                {
                    // Only relays in pump-control mode 2 or 4 take part.
                    if ((arg.Variables.GetVariable("AbRelaisModeSel", "AB", bNo).ValueInt == (int)AbRelaisModeSelEx.PumpControl2)
                       || (arg.Variables.GetVariable("AbRelaisModeSel", "AB", bNo).ValueInt == (int)AbRelaisModeSelEx.PumpControl4))
                    {
                        //so setzen dass nur einmal Schönwetter gewählt werden kann, in der Bestätigungsmask aber ignorieren.
                        if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", bNo).ValueInt == modeSelAbNo)
                        {
                            // A relay with the same mode as the current block and the weather flag
                            // at 1 makes the group visible.
                            if (arg.Variables.GetVariable("AbPumpWeatherActive", "AB", bNo).ValueInt == 1)
                            {

                                return true;
                            }
                        }
                    }
                }
            }


            // No matching relay among the four items gives false.
            return false;

        }


        [DtmFunction("Nur sichtbar, wenn die Konfiguration einer Anwendung unter 'Erweiterte Funktionen' geändert wurde")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool ApplicationConflictVisible(DtmMethodArgument arg)
        {
            // When a second application can be shown this single-application notice stays hidden.
            if (IsApplication2Visible(arg))
            {
                return false;
            }

            // A true result from CheckApplicationConfiguration hides the notice.
            if (CheckApplicationConfiguration(arg))
            {
                return false;
            }

            // Shown only when there is no second application and the configuration check returns
            // false; since ApplicationsConflictVisible requires IsApplication2Visible to be true,
            // the two notices are never both visible.
            return true;
        }

        [DtmFunction("Nur sichtbar, wenn die Konfiguration einer der beiden Anwendungen unter 'Erweiterte Funktionen' geändert wurde")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool ApplicationsConflictVisible(DtmMethodArgument arg)
        {
            // The two-application notice needs a visible second application.
            if (IsApplication2Visible(arg))
            {
                // As in ApplicationConflictVisible, a true configuration check hides the notice.
                if (CheckApplicationConfiguration(arg))
                {
                    return false;
                }

                return true;
            }
            
            // Without a second application this notice stays hidden.
            return false;
        }

        [DtmFunction("Pumpstation als zweite Anwendung sichtbar?")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool PumpstationListVisible(DtmMethodArgument arg)
        {
            // The sub-device id is built from the context's device type id, and its DeviceTypeNo
            // part is parsed as a whole number; int.Parse throws if that part is not numeric.
            var subDeviceType = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            int deviceTypeNo = int.Parse(subDeviceType.DeviceTypeNo);
            // Only device type number 162862 offers the pump station as second application.
            if (deviceTypeNo == 162862)
            {
                return true;
            }
            return false;
        }

        [DtmFunction("2. Anzeige sichtbar")]
        [UsedVariables("DisplayViews")]
        [UsedFunctions("")]
        public bool DisplayView2Visible(DtmMethodArgument arg)
        {
            // DisplayViews is the number of configured display views; view 2 shows for 2 or more,
            // so a value of 2 shows view 2 but not view 3.
            return arg.Variables.GetVariable("DisplayViews").ValueInt >= 2;
        }

        [DtmFunction("3. Anzeige sichtbar")]
        [UsedVariables("DisplayViews")]
        [UsedFunctions("")]
        public bool DisplayView3Visible(DtmMethodArgument arg)
        {
            // View 3 needs at least three display views.
            return arg.Variables.GetVariable("DisplayViews").ValueInt >= 3;
        }

        [DtmFunction("Anzeige Messwertbild 1, Anzeigewert 2 sichtbar")]
        [UsedVariables("DisplayView1MeasCount")]
        [UsedFunctions("")]
        public bool DisplayView12Visible(DtmMethodArgument arg)
        {
            // Each display view has its own measured-value count; value 2 of view 1 shows when the
            // count is 2 or more, value 3 when it is 3 or more.
            return arg.Variables.GetVariable("DisplayView1MeasCount").ValueInt >= 2;
        }

        [DtmFunction("Anzeige Messwertbild 1, Anzeigewert 3 sichtbar")]
        [UsedVariables("DisplayView1MeasCount")]
        [UsedFunctions("")]
        public bool DisplayView13Visible(DtmMethodArgument arg)
        {
            // Count of 3 or more for view 1.
            return arg.Variables.GetVariable("DisplayView1MeasCount").ValueInt >= 3;
        }

        [DtmFunction("Anzeige Messwertbild 2, Anzeigewert 2 sichtbar")]
        [UsedVariables("DisplayView2MeasCount")]
        [UsedFunctions("")]
        public bool DisplayView22Visible(DtmMethodArgument arg)
        {
            // Same rule as view 1, reading the count of view 2.
            return arg.Variables.GetVariable("DisplayView2MeasCount").ValueInt >= 2;
        }

        [DtmFunction("Anzeige Messwertbild 2, Anzeigewert 3 sichtbar")]
        [UsedVariables("DisplayView2MeasCount")]
        [UsedFunctions("")]
        public bool DisplayView23Visible(DtmMethodArgument arg)
        {
            // Count of 3 or more for view 2.
            return arg.Variables.GetVariable("DisplayView2MeasCount").ValueInt >= 3;
        }

        [DtmFunction("Anzeige Messwertbild 3, Anzeigewert 2 sichtbar")]
        [UsedVariables("DisplayView3MeasCount")]
        [UsedFunctions("")]
        public bool DisplayView32Visible(DtmMethodArgument arg)
        {
            // Same rule reading the count of view 3.
            return arg.Variables.GetVariable("DisplayView3MeasCount").ValueInt >= 2;
        }

        [DtmFunction("Anzeige Messwertbild 3, Anzeigewert 3 sichtbar")]
        [UsedVariables("DisplayView3MeasCount")]
        [UsedFunctions("")]
        public bool DisplayView33Visible(DtmMethodArgument arg)
        {
            // Count of 3 or more for view 3.
            return arg.Variables.GetVariable("DisplayView3MeasCount").ValueInt >= 3;
        }

        [DtmFunction("Anzeige Messwertbild 1, Auswahl Bargraph sichtbar")]
        [UsedVariables("DisplayView1MeasCount")]
        [UsedFunctions("")]
        public bool DisplayView11BarGraphVisible(DtmMethodArgument arg)
        {
            // The bar graph choice shows only when the view has exactly one value; a count of 2
            // shows value 2 but hides the bar graph.
            return arg.Variables.GetVariable("DisplayView1MeasCount").ValueInt == 1;
        }

        [DtmFunction("Anzeige Messwertbild 2, Auswahl Bargraph sichtbar")]
        [UsedVariables("DisplayView2MeasCount")]
        [UsedFunctions("")]
        public bool DisplayView21BarGraphVisible(DtmMethodArgument arg)
        {
            // Exactly one value in view 2.
            return arg.Variables.GetVariable("DisplayView2MeasCount").ValueInt == 1;
        }

        [DtmFunction("Anzeige Messwertbild 3, Auswahl Bargraph sichtbar")]
        [UsedVariables("DisplayView3MeasCount")]
        [UsedFunctions("")]
        public bool DisplayView31BarGraphVisible(DtmMethodArgument arg)
        {
            // Exactly one value in view 3.
            return arg.Variables.GetVariable("DisplayView3MeasCount").ValueInt == 1;
        }

        [DtmFunction("Sichtbarkeit der Seite Bedienung sperren/freigeben")]
        [UsedVariables("AccessProtection_ActiveMode_Mode")]
        [UsedFunctions("")]
        public bool AccessProtectionActiveVisible(DtmMethodArgument arg)
        {
            // The lock/unlock page shows only when the access protection mode equals 1; any other
            // value hides it.
            return arg.Variables.GetVariable("AccessProtection_ActiveMode_Mode").ValueInt == 1;
        }


        /// <summary>
        /// Bezugswert FB sichtbar in Abhängigkeit des Relaisymps: 
        /// Aktuelles Relais: Füllstand, Momentanwert (Differenz) 
        /// Pumpensteuerung: Füllstand, Massedurchfluss
        /// Überfüllsicherung, Leckstandsüberwachung, Trockenlaufschutz             
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Zeigt an ob AbValueSel sichtbar ist")]
        [UsedVariables("AbType")]
        [UsedFunctions("")]
        public override bool AbValueSelVisible(DtmMethodArgument arg)
        {
            // AbType of the current relay block selects which function it belongs to.
            int abType = arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt;
            switch (abType)
            {
                // Filling, pump control, overfill protection, leak detection and dry-run
                // protection show the reference value selection; every other AbType hides it.
                case (int)FunctionsSourceBlock.Filling:
                case (int)FunctionsSourceBlock.Pumpcontrol:
                case (int)FunctionsSourceBlock.OverfillProtection:
                case (int)FunctionsSourceBlock.LeakDetection:
                case (int)FunctionsSourceBlock.DryRunProtection:
                    return true;

            }
            return false;
        }



        [DtmFunction("")]
        [UsedVariables("AbRelaisModeSel,AbPumpSwitchingForce")]
        [UsedFunctions("")]
        public override bool AbSwitchOffDelayVisible(DtmMethodArgument arg)
        {
            // Unconditional true; the variables named in the attribute are not read here.
            return true;
        }

        [DtmFunction("Bandbreite für Schaltpunkte ist nur bei bestimmten Betriebsarten sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool AbBandWidthVisible(DtmMethodArgument arg)
        {
            // Unconditional true.
            return true;
        }

        [DtmFunction("Seite Abgleicheinheit im Assistenten anzeigen?")]
        [UsedVariables("FbSensorType")]
        [UsedFunctions("")]
        public bool AdjustmentUnitPageVisible(DtmMethodArgument arg)
        {
            // Only level and immersion sensor channels can show the adjustment unit page; other
            // sensor types return false at once.
            if (arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt == (int)SensorChannelType.Level ||
                arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt == (int)SensorChannelType.Immersion)
            {
                // The EB input block belonging to the current FB block supplies the unit
                // selection.
                int eb1No = EbNofromFbBlockNo(arg);
                // Unit codes that show the page; the same list appears in PressureUnitVisible, so
                // both must be changed together.
                int[] exUnitList = { 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 };
                UnitList unitList = new UnitList((int)UnitList.UnitListPhysicalQuantity.Pressure);
                // Linear search, so the order of the codes has no effect on the result.
                for (int i = 0; i < exUnitList.Length; i++)
                {
                    // True on the first code equal to the EB block's unit selection.
                    if (arg.Variables.GetVariable("EbUnitSel", "EB", eb1No).ValueInt == exUnitList[i])
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        [DtmFunction("Seiten für 2-Kanal Anwendungen sichtbar")]
        [UsedVariables("FbSensorType")]
        [UsedFunctions("")]
        public bool PageCh2Visible(DtmMethodArgument arg)
        {
            // Reads the application of the FB block at arg.BlockNo; only code 129 shows the
            // two-channel pages.
            var fbAppType = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt;
            if (fbAppType == 129)
            {
                return true;
            }
            return false;
        }

        [DtmFunction("Seiten für 2-Kanal Anwendungen mit kompletten Messstellenabfolge sichtbar")]
        [UsedVariables("FbSensorType")]
        [UsedFunctions("")]
        public bool PageCh2CalcVisible(DtmMethodArgument arg)
        {
            var fbAppType = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt;
            // Codes 130, 131 and 132 show the pages with the full measuring-point sequence; 129 is
            // handled by PageCh2Visible instead.
            if ((fbAppType == 130)
                || (fbAppType == 131)
                || (fbAppType == 132))
            {
                return true;
            }
            return false;
        }

        [DtmFunction("Seite Eingang nur bei Messstelle 1 u. Messstelle 2 sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool InputSelectionVisible(DtmMethodArgument arg)
        {
            var visible = false;

            // The input page is only considered for blocks 1 and 2.
            visible = ((arg.BlockNo == 1) || (arg.BlockNo == 2));


            // An analog channel device type hides the page even for blocks 1 and 2.
            if (IsAnalogChannel(arg)) visible = false;

            return visible;
        }

        [DtmFunction("Seite Abgleicheinheit: Dichte u. Dichteeinheit nur bei Druckeinheiten anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool PressureUnitVisible(DtmMethodArgument arg)
        {
            // The wizard block number is parsed from its string, and int.Parse throws if it is not
            // numeric.
            int blockNo = int.Parse(arg.WizardData.BlockNo);
            // Same unit code list as AdjustmentUnitPageVisible.
            int[] exUnitList = { 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 };
            UnitList unitList = new UnitList((int)UnitList.UnitListPhysicalQuantity.Pressure);
            for (int i = 0; i < exUnitList.Length; i++)
            {
                // AdjustmentUnit is read as a device-wide variable without a block number.
                if (arg.Variables.GetVariable("AdjustmentUnit").ValueInt == exUnitList[i])
                {
                    return true;
                }
            }

            return false;
        }

        [DtmFunction("Seite Abgleicheinheit: Dichte u. Dichteeinheit nur bei Druckeinheiten anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool UserDefinedScalingUnitVisible(DtmMethodArgument arg)
        {
            // Visible only when the scaling unit group of the current FB block is the user-defined
            // group.
            if (arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", arg.BlockNo).ValueInt == (int)FbScalingUnitGroup.UserDefinedUnit)
            {
                return true;
            }

            return false;
        }

        [DtmFunction("")]
        [UsedVariables("FbScalingUnitSel")]
        [UsedFunctions("")]
        public bool UserDefinedUnitSelected(DtmMethodArgument arg)
        {
            // Compares the scaling unit selection with the class member UserDefinedUnitNo.
            return (arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt == UserDefinedUnitNo);
        }

        // relay.dll
        [DtmFunction("Modus der Pumpensteuerung")]
        [UsedVariables("")]
        [UsedFunctions("IsRelayPumpControl")]
        public override bool AbRelaisOperationModeVisible(DtmMethodArgument arg)
        {
            // Same rule as PumpSwitchingForceVisible: both equal IsRelayPumpControl for the
            // current block.
            return IsRelayPumpControl(arg, arg.BlockNo);
        }

        [DtmFunction("Pumpenzwangsumschaltung sichtbar bei Betriebsart: Pumpensteuerungen")]
        [UsedVariables("")]
        [UsedFunctions("IsRelayPumpControl")]
        public override bool PumpSwitchingForceVisible(DtmMethodArgument arg)
        {
            // Forced pump switching is offered only for the four pump-control modes.
            return IsRelayPumpControl(arg, arg.BlockNo);
        }

        [DtmFunction("Umschaltzeit sichtbar bei Betriebsart: Pumpensteuerungen")]
        [UsedVariables("AbPumpSwitchingForce")]
        [UsedFunctions("")]
        public override bool AbPumpSwitchingForceTimeVisible(DtmMethodArgument arg)
        {
            // A missing AbPumpSwitchingForce variable hides the switching time.
            var abRelaisMode = arg.Variables.GetVariable("AbPumpSwitchingForce", "AB", arg.BlockNo);
            if (abRelaisMode != null)
            {
                // Any non-zero switching-force value shows the time field; 0 hides it.
                if (abRelaisMode.ValueInt != 0)
                {
                    return true;
                }
            }
            return false;
        }

        [DtmFunction("Betrieb mit Schönwetterpumpe")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public override bool AbPumpWeatherVisible(DtmMethodArgument arg)
        {
            // A missing relay mode hides the option.
            var abRelaisMode = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo);
            if (abRelaisMode != null)
            {
                // Only pump-control modes 2 and 4 can offer fair-weather pump operation.
                if ((abRelaisMode.ValueInt == (int)AbRelaisModeSelEx.PumpControl2 ||
                    (abRelaisMode.ValueInt == (int)AbRelaisModeSelEx.PumpControl4)))
                {

                    // The operation mode is read without a null check and must be Alternating.
                    if (arg.Variables.GetVariable("AbRelaisOperationMode", "AB", arg.BlockNo).ValueInt == (int)AbRelaisOperationMode.Alternating)
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        [DtmFunction("Zeigt an ob AbFalseSignalFunctionSel sichtbar ist")]
        [UsedVariables("AbRelaisModeLocalSel")]
        [UsedFunctions("")]
        public override bool AbFalseSignalFunctionSelVisible(DtmMethodArgument arg)
        {
            // Reads AbRelaisModeLocalSel and compares it with the AbRelaisModeSel enum, not the
            // AbRelaisModeSelEx values used elsewhere.
            int abType = arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo).ValueInt;
            switch (abType)
            {
                // Twelve modes show the false-signal function: overfill protection variants,
                // leakage maximum, diaphragm control, trends and the four pump controls.
                case (int)AbRelaisModeSel.OverfillProtDamBefareOrLimit:
                case (int)AbRelaisModeSel.OverfillProtDamBehindOrLimit:
                case (int)AbRelaisModeSel.OverfillProtPumpStationMaxValue:
                case (int)AbRelaisModeSel.LeakageDetectionMaxValue:
                case (int)AbRelaisModeSel.DieAphramPumpControlSwitchPump1:
                case (int)AbRelaisModeSel.DieAphramPumpControlSwitchPump2:
                case (int)AbRelaisModeSel.ContinuousValueTrendRising:
                case (int)AbRelaisModeSel.ContinuousValueTrendFalling:
                case (int)AbRelaisModeSel.PumpControl1:
                case (int)AbRelaisModeSel.PumpControl2:
                case (int)AbRelaisModeSel.PumpControl3:
                case (int)AbRelaisModeSel.PumpControl4:
                    return true;
            }
            return false;
        }

        [DtmFunction("Zeigt an ob AbFalseSignalFunctionSel sichtbar ist")]
        [UsedVariables("AbType")]
        [UsedFunctions("")]
        public bool AbFalseSignalFunctionSelAssiVisible(DtmMethodArgument arg)
        {
            // Same variable and same twelve cases as AbFalseSignalFunctionSelVisible, so both
            // always return the same result; keep the lists aligned.
            int abType = arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo).ValueInt;
            switch (abType)
            {
                case (int)AbRelaisModeSel.OverfillProtDamBefareOrLimit:
                case (int)AbRelaisModeSel.OverfillProtDamBehindOrLimit:
                case (int)AbRelaisModeSel.OverfillProtPumpStationMaxValue:
                case (int)AbRelaisModeSel.LeakageDetectionMaxValue:
                case (int)AbRelaisModeSel.DieAphramPumpControlSwitchPump1:
                case (int)AbRelaisModeSel.DieAphramPumpControlSwitchPump2:
                case (int)AbRelaisModeSel.ContinuousValueTrendRising:
                case (int)AbRelaisModeSel.ContinuousValueTrendFalling:
                case (int)AbRelaisModeSel.PumpControl1:
                case (int)AbRelaisModeSel.PumpControl2:
                case (int)AbRelaisModeSel.PumpControl3:
                case (int)AbRelaisModeSel.PumpControl4:
                    return true;
            }
            return false;
        }

        [DtmFunction("Sichtbarkeit Oberer Schaltpunkt/Unterer Schaltpunkt (Pumpensteuerung hat im Assi eine eigene Seite für Schaltpunkte")]
        [UsedVariables("AbType")]
        [UsedFunctions("IsRelayPumpControl")]
        public bool AbRelaisThresholdVisible(DtmMethodArgument arg)
        {
            // Only Filling relay blocks can show the upper and lower switching points.
            if (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt == (int)FunctionsSourceBlock.Filling)
            {
                // Pump-control relays are excluded because they use their own switching-point
                // page.
                if (IsRelayPumpControl(arg, arg.BlockNo))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        [DtmFunction("Modus der Pumpensteuerung bei Pumpensteuerung 2 sichtbar")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public bool AbRelaisOperationModePump2Visible(DtmMethodArgument arg)
        {
            // True only for pump-control mode 2; the same test as AbRelaisModePump2Visible.
            if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == (int)AbRelaisModeSelEx.PumpControl2)
            {
                return true;
            }

            return false;
        }

        [DtmFunction("Modus der Pumpensteuerung bei Pumpensteuerung 2 sichtbar")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public bool AbRelaisModePump2Visible(DtmMethodArgument arg)
        {
            // Identical result to AbRelaisOperationModePump2Visible.
            return (arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == (int)AbRelaisModeSelEx.PumpControl2);
        }

        [DtmFunction("Modus der Pumpensteuerung und Staffelbetrieb sichtbar")]
        [UsedVariables("AbRelaisOperationMode")]
        [UsedFunctions("IsRelayPumpControl")]
        public bool AbRelaisOperationModeSequencedVisible(DtmMethodArgument arg)
        {
            // The && short-circuits, so the operation mode is read only when the relay is in a
            // pump-control mode.
            if (IsRelayPumpControl(arg, arg.BlockNo)
                            && arg.Variables.GetVariable("AbRelaisOperationMode", "AB", arg.BlockNo).ValueInt == (int)AbRelaisOperationMode.Sequenced)
            {
                return true;
            }
            return false;
        }

        [DtmFunction("Modus der Pumpensteuerung und Wechselbetrieb sichtbar")]
        [UsedVariables("AbRelaisOperationMode")]
        [UsedFunctions("IsRelayPumpControl")]
        public bool AbRelaisOperationModeAlternatingVisible(DtmMethodArgument arg)
        {
            // Same pattern as the sequenced check, requiring the Alternating operation mode.
            if (IsRelayPumpControl(arg, arg.BlockNo)
                            && arg.Variables.GetVariable("AbRelaisOperationMode", "AB", arg.BlockNo).ValueInt == (int)AbRelaisOperationMode.Alternating)
            {
                return true;
            }
            return false;
        }

        [DtmFunction("Sichtbarkeit der Notiz für Pumpensteuerung 1")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public bool PumpControl1Visible(DtmMethodArgument arg)
        {
            // Each of the four note checks tests one pump-control mode, so at most one of them is
            // true for a block.
            return arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == (int)AbRelaisModeSelEx.PumpControl1;
        }

        [DtmFunction("Sichtbarkeit der Notiz für Pumpensteuerung 2")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public bool PumpControl2Visible(DtmMethodArgument arg)
        {
            // Pump-control mode 2 only.
            return arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == (int)AbRelaisModeSelEx.PumpControl2;
        }

        [DtmFunction("Sichtbarkeit der Notiz für Pumpensteuerung 3")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public bool PumpControl3Visible(DtmMethodArgument arg)
        {
            // Pump-control mode 3 only.
            return arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == (int)AbRelaisModeSelEx.PumpControl3;
        }

        [DtmFunction("Sichtbarkeit der Notiz für Pumpensteuerung 4")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public bool PumpControl4Visible(DtmMethodArgument arg)
        {
            // Pump-control mode 4 only.
            return arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == (int)AbRelaisModeSelEx.PumpControl4;
        }

        [DtmFunction("Sichtbarkeit der Relaisauswahl für die Schönwetterpumpe")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public bool AbPumpWeatherRelayVisible(DtmMethodArgument arg)
        {
            // The relay selection first requires the fair-weather option itself to be visible.
            if (AbPumpWeatherVisible(arg))
            {
                var abRelaisMode = arg.Variables.GetVariable("AbPumpWeatherActive", "AB", arg.BlockNo);
                // A missing AbPumpWeatherActive variable or any value other than 1 hides the relay
                // selection.
                if (abRelaisMode != null && abRelaisMode.ValueInt == 1) return true;
            }
            return false;

        }

        [DtmFunction("Sichtbarkeit der Relaisüberwachung")]
        [UsedVariables("AbPumpMonitoringActive")]
        [UsedFunctions("")]
        public bool AbPumpMonitoringDeviceVisible(DtmMethodArgument arg)
        {
            // Monitoring device settings show only when monitoring is active, value 1.
            return arg.Variables.GetVariable("AbPumpMonitoringActive", "AB", arg.BlockNo).ValueInt == 1;
        }

        [DtmFunction("Sichtbarkeit der Pumpenüberwachung nur bei Geräten mit HART")]
        [UsedVariables("DeviceType")]
        [UsedFunctions("")]
        public bool AbPumpMonitoringActiveVisible(DtmMethodArgument arg)
        {
            // DeviceType codes 2162, 2362 and 2862 also appear in IsTwoChannelType, while 2161,
            // 2361 and 2861 appear only here; any other code hides pump monitoring.
            var deviceType = arg.Variables.GetVariable("DeviceType").ValueInt;
            switch (deviceType)
            {
                case 2161:
                case 2162:
                case 2361:
                case 2362:
                case 2861:
                case 2862:
                    return true;
            }
            return false;
        }

        #endregion
    }
}
