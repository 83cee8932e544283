/*
 * Supplies the predicates, validators and formatters that the attributed device-description layer
 * calls by method name; the DtmFunction, UsedVariables and UsedFunctions attributes declare each
 * method's purpose and its dependencies. Visibility and enable checks combine a version-letter
 * test from IsCompatibleVersion with communication-type helpers and instance variables read from
 * arg.Variables by name, or by name, block type and arg.BlockNo. The PPP validators read a range
 * from the parameter list, parse arg.ValueToCheck, then write a status back onto the variable and,
 * on failure, a range message into arg.OutParameter. TrendValueFormat chooses between the scaling
 * format and the unit-based FormatInfo table, and the static method maps device identifiers to
 * sensor-type numbers.
 */
using System.Runtime;
using System.Security;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class MetScanPrMethods : DtmMethodsBase
    {

        #region Sichtbarkeits und Gültigkeitsfunktionen

        /// <summary>
        /// The three conditions are combined with short-circuit &amp;&amp;, so the service and
        /// communication helpers run only after the "T" version check passes; the port is shown
        /// only when all three hold.
        /// </summary>
        [DtmFunction("Port für TLS sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion,IsZalvarenService,IsCommunication")]
        public bool MailServerTlsPortVisible(DtmMethodArgument arg)
        {
            return this.IsCompatibleVersion("T", arg.Variables) && this.IsZalvarenService(arg) && this.IsCommunication(arg);
        }

        /// <summary>
        /// Depends only on the "T" compatibility check and reads no variables, so it does not
        /// change when other settings change.
        /// </summary>
        [DtmFunction("TLS anwählbar?")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion")]
        public bool MailServerTlsActiveVisible(DtmMethodArgument arg)
        {
            if (this.IsCompatibleVersion("T", arg.Variables))
                return true;
            return false;
        }

        /// <summary>
        /// Both the "U" version check and an Ethernet connection are required; over any other
        /// connection type the option cannot be chosen, whatever the firmware.
        /// </summary>
        [DtmFunction("LUCOM-Mobilfunkrouter anwählbar?")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion,IsEthernetCommunication")]
        public virtual bool LucomRouterActiveVisible(DtmMethodArgument arg)
        {
            if (this.IsCompatibleVersion("U", arg.Variables) && this.IsEthernetCommunication(arg))
                return true;
            return false;
        }

        /// <summary>
        /// Extends LucomRouterActiveVisible with a service check and the router switch itself.
        /// LucomRouterActive is compared as the string "1", so any other text, including "01" or an
        /// empty value, keeps the extra settings hidden.
        /// </summary>
        [DtmFunction("LUCOM-Mobilfunkrouter Einstellungen sichtbar?")]
        [UsedVariables("LucomRouterActive")]
        [UsedFunctions("IsCompatibleVersion,IsZalvarenService,IsEthernetCommunication")]
        public virtual bool LucomRouterAdditionalVisible(DtmMethodArgument arg)
        {
            if (this.IsCompatibleVersion("U", arg.Variables) && this.IsZalvarenService(arg) && 
                this.IsEthernetCommunication(arg) && arg.Variables.GetVariable("LucomRouterActive").ValueStr == "1")
                return true;
            return false;
        }

        /// <summary>
        /// Shown only for AB blocks 8 through 11 under the "S" check, and only when that block's
        /// AbRelaisModeSel holds one of the values 14, 15, 16 or 17. A missing variable gives false
        /// instead of an exception; for example, block 9 with mode 16 is visible, while block 12
        /// never is.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("AbRelaisModeSel")]
        public virtual bool PumpSwitchingForceVisible(DtmMethodArgument arg)
        {
            if (this.IsCompatibleVersion("S", arg.Variables) && arg.BlockNo >= 8 && arg.BlockNo <= 11)
            {
                InstanceVariable AbRelaisModeSel = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo);
                if (AbRelaisModeSel != null && (AbRelaisModeSel.ValueInt == 14 || AbRelaisModeSel.ValueInt == 15 || AbRelaisModeSel.ValueInt == 16 || AbRelaisModeSel.ValueInt == 17))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Inverse of IsAbPumpWeatherGroup: the force option can be edited only while that check
        /// returns false.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool PumpSwitchingForceEnabled(DtmMethodArgument arg)
        {
            return IsAbPumpWeatherGroup(arg) == false;
        }

        /// <summary>
        /// Uses the same rule as PumpSwitchingForceEnabled, so the relay operation mode and the
        /// forced switching option are locked and unlocked together.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool AbRelaisOperationModeEnabled(DtmMethodArgument arg)
        {
            return IsAbPumpWeatherGroup(arg) == false;
        }

        /// <summary>
        /// Uses the same block range 8 to 11 and the same "S" check as PumpSwitchingForceVisible,
        /// but tests AbPumpSwitchingForce instead of the relay mode. Any non-zero value shows the
        /// time field, and a missing variable hides it.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("AbPumpSwitchingForce")]
        [UsedFunctions("")]
        public virtual bool AbPumpSwitchingForceTimeVisible(DtmMethodArgument arg)
        {
            if (this.IsCompatibleVersion("S", arg.Variables) && arg.BlockNo >= 8 && arg.BlockNo <= 11)
            {
                InstanceVariable AbPumpSwitchingForce = arg.Variables.GetVariable("AbPumpSwitchingForce", "AB", arg.BlockNo);
                if (AbPumpSwitchingForce != null && AbPumpSwitchingForce.ValueInt != 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Four nested conditions must all hold: the "V" check, one of the two device type ids
        /// 160391 or 161391, block 8 to 11, and a relay mode of 14 to 17. Unlike the "S" methods
        /// above, the mode variable is read without a null check, and it is fetched again for each
        /// compared value.
        /// </summary>
        [DtmFunction("Modus der Pumpensteuerung nur bei 391/391 SIL sichtbar")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public virtual bool AbRelaisOperationModeVisible(DtmMethodArgument arg)
        {
            if (this.IsCompatibleVersion("V", arg.Variables))
                if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
                    if (arg.BlockNo >= 8 && arg.BlockNo <= 11)
                        if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == 14 || arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == 15 || arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == 16 || arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == 17)
                            return true;
            return false;
        }

        /// <summary>
        /// Works the other way from its neighbours: the delay is visible by default. It is hidden
        /// only when all of these hold: the "S" check, block 8 to 11, relay mode 14 to 17, and a
        /// non-zero AbPumpSwitchingForce. Example: block 10 with mode 14 and force 1 gives false;
        /// the same block with force 0, or any block outside 8 to 11, gives true.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("AbRelaisModeSel,AbPumpSwitchingForce")]
        [UsedFunctions("")]
        public virtual bool AbSwitchOffDelayVisible(DtmMethodArgument arg)
        {
            if (this.IsCompatibleVersion("S", arg.Variables) && arg.BlockNo >= 8 && arg.BlockNo <= 11)
            {
                InstanceVariable AbRelaisModeSel = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo);
                if (AbRelaisModeSel != null && (AbRelaisModeSel.ValueInt == 14 || AbRelaisModeSel.ValueInt == 15 || AbRelaisModeSel.ValueInt == 16 || AbRelaisModeSel.ValueInt == 17))
                    if (arg.Variables.GetVariable("AbPumpSwitchingForce", "AB", arg.BlockNo).ValueInt != 0)
                        return false;
            }
            return true;
        }

        /// <summary>
        /// Scans relay items 1 up to RelaisMax rather than the current block, so the graph is shown
        /// if any relay is in mode 14 to 17. The loop returns at the first match.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool DisplayGraphPunpControlVisible(DtmMethodArgument arg)
        {
            if (this.IsCompatibleVersion("S", arg.Variables))
            {
                // Four relays by default; device type 161391 checks only two. For example, with
                // RelaisMax 2 only items 1 and 2 are mapped to blocks.
                int RelaisMax = 4;
                if (arg.Context.DeviceTypeId == "161391")
                    RelaisMax = 2;
                for (int i = 1; i <= RelaisMax; i++)
                {
                    // Turns the relay item number into an AB block number for this device type, so
                    // each device's relay-to-block layout is respected instead of assuming fixed
                    // block numbers.
                    int block = this.BlockNoFromItemNo(i, "AB", "relais", arg.Context.DeviceTypeId);
                    InstanceVariable relayOperationMode = arg.Variables.GetVariable("AbRelaisModeSel", "AB", block);
                    if (relayOperationMode != null && (relayOperationMode.ValueInt == 14 || relayOperationMode.ValueInt == 15 || relayOperationMode.ValueInt == 16 || relayOperationMode.ValueInt == 17))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        [DtmFunction("")]
        [UsedVariables("Rs232ProtocollSel")]
        [UsedFunctions("")]
        public bool AdditionalATVisible(DtmMethodArgument arg)
        {
            // All three conditions must hold: the "S" check, the DTM user level ServiceEbene1, and
            // Rs232ProtocollSel equal to 4. The checks short-circuit left to right, so the
            // variable is read only after the first two pass.
            if (this.IsCompatibleVersion("S", arg.Variables) && arg.Context.DtmUser == DtmContext.DtmUsers.ServiceEbene1 && arg.Variables.GetVariable("Rs232ProtocollSel").ValueInt == 4)
            {
                return true;
            }
            return false;
        }

        [DtmFunction("Zugriffschutz für WebServer sichtbar?")]
        [UsedVariables("")]
        [UsedFunctions("IsEthernetCommunication")]
        public bool WebServerVisible(DtmMethodArgument arg)
        {
            // Requires an Ethernet connection and the "V" check; any other connection type hides
            // the web server protection settings.
            if (this.IsEthernetCommunication(arg) && this.IsCompatibleVersion("V", arg.Variables))
            {
                return true;
            }
            return false;
        }

        [DtmFunction("DTM-Fernzugriff: PSK ändern")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion,IsEthernetCommunication,IsRs232Communication")]
        public bool DtmRemoteAccessVisible(DtmMethodArgument arg)
        {
            // Accepts either Ethernet or RS-232 communication, then requires the "X" check.
            // Showing the key (below) uses "V" instead, so the two remote-access options can
            // differ on the same device.
            if (this.IsEthernetCommunication(arg) || this.IsRs232Communication(arg))
            {
                if (this.IsCompatibleVersion("X", arg.Variables))
                {
                    return true;
                }
            }
            return false;
        }

        [DtmFunction("DTM-Fernzugriff: PSK anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion,IsEthernetCommunication,IsRs232Communication")]
        public bool DtmRemoteAccessShowPSK(DtmMethodArgument arg)
        {
            // Besides the connection type and the "V" check, this needs
            // arg.Context.CommunicationPossible, so the key display stays hidden whenever the
            // context reports that communication is not possible.
            if (this.IsEthernetCommunication(arg) || this.IsRs232Communication(arg))
            {
                if (arg.Context.CommunicationPossible && this.IsCompatibleVersion("V", arg.Variables))
                {
                        return true;
                }
            }
            return false;
        }

        [DtmFunction("Zugriffschutz für DTM-Bedienung sichtbar?")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion")]
        public bool DtmOperationVisible(DtmMethodArgument arg)
        {
            // Starts as false, so any device type id not listed in the switch hides the access
            // protection for DTM operation.
            bool visible = false;
            switch (arg.Context.DeviceTypeId)
            {
                // Device 160391 always shows the protection, whatever the version check would say.
                case "160391":  // Versorgungsgerät 
                    visible = true;
                    break;
                // 161391 is listed explicitly only to force false; it gives the same result as an
                // unlisted id.
                case "161391":  // Versorgungsgerät 
                    visible = false;
                    break;
                // The three ids that fall through to this point share the "D" compatibility check;
                // without it they stay hidden.
                case "160693":  // MetScan 
                case "160625":  // NivoGuid/Press  
                case "160624":  // NivoHeight 
                    if (this.IsCompatibleVersion("D", arg.Variables))
                        visible = true;
                    break;

            }
            return visible;
        }

        [DtmFunction("Hinweis zur Schleichmengenunterdrückung anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion")]
        public bool TotalizerNoteVisible(DtmMethodArgument arg)
        {
            // The note depends only on the "V" check, so every device that passes that check shows
            // it.
            if (this.IsCompatibleVersion("V", arg.Variables))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Methoden

        /// <summary>
        /// Always reports a real-time clock for this device family, ignoring arg.
        /// </summary>
        [DtmFunction("gibt an ob eine Echtzeituhr vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool RealTimeClockAvailable(DtmMethodArgument arg)
        {
            return true;
        }

        /// <summary>
        /// Always returns true without inspecting arg, so no entry is ever treated as the VIS
        /// accumulator/battery event by this class.
        /// </summary>
        [DtmFunction("Abfrage, ob der zu prüfende MB für den Akku/Batteriestatus beim VIS-Event benutzt wird")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool IsNotVisAccuEvent(DtmMethodArgument arg)
        {
            return true;
        }

        #endregion

        #region Validierungsfunktionen

        /// <summary>
        /// Validates the value the user entered for PppRetry against the parameter's RangeMin and
        /// RangeMax properties, with "0" and "1" passed as the last arguments of the property
        /// lookups. A parse failure and an out-of-range value both set the status to
        /// invalidModified and place a range text in OutParameter. Example: range 0...10 with input
        /// "12" fails the bounds check, and the message receives "0...10".
        /// </summary>
        [DtmFunction("Überprüfung auf Grenzwerte für Wahlwiederholung (Dial-out)")]
        [UsedVariables("PppRetry")]
        [UsedFunctions("")]
        public bool ValidationPppRetry(DtmMethodArgument arg)
        {
            Parameter param = arg.ParameterList.Items.GetItemByName("PppRetry");
            int min = IntParse((string)param.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "0"));
            int max = IntParse((string)param.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "1"));
            // This value is replaced by the parsed ValueToCheck whenever parsing succeeds, and it
            // is not used for the range test when parsing fails.
            int value = arg.Variables.GetVariable("PppRetry").ValueInt;
            bool isValid = true;
            try
            {
                // Any exception from IntParse, for example on non-numeric text, is caught and
                // turned into a validation failure instead of being passed on.
                value = IntParse(arg.ValueToCheck);
            }
            catch
            {
                isValid = false;
            }

            if (isValid)
            {
                // Both bounds are inclusive: with range 0...10, both 0 and 10 pass.
                if (value < min || value > max)
                {
                    isValid = false;
                }
            }

            if (isValid)
            {
                // The status is written whatever the outcome, so a later valid entry clears an
                // earlier invalidModified mark.
                arg.Variables.GetVariable("PppRetry").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            }
            else
            {
                arg.Variables.GetVariable("PppRetry").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                // The "0.###" pattern is applied to integers, so the range prints without
                // decimals, for example "1...255".
                arg.OutParameter = arg.Dictionary.Text("user_sId_31", string.Format("{0:0.###}", min) + "..." + string.Format("{0:0.###}", max));
            }
            return isValid;

        }

        /// <summary>
        /// Same procedure as ValidationPppRetry, applied to PppIdleTimeIn and its own RangeMin and
        /// RangeMax.
        /// </summary>
        [DtmFunction("Überprüfung auf Grenzwerte für Idle-Time (Dial-in)")]
        [UsedVariables("PppIdleTimeIn")]
        public bool ValidationPppIdleTimeIn(DtmMethodArgument arg)
        {
            Parameter param = arg.ParameterList.Items.GetItemByName("PppIdleTimeIn");
            int min = IntParse((string)param.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "0"));
            int max = IntParse((string)param.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "1"));
            int value = arg.Variables.GetVariable("PppIdleTimeIn").ValueInt;
            bool isValid = true;
            try
            {
                value = IntParse(arg.ValueToCheck);
            }
            catch
            {
                isValid = false;
            }

            if (isValid)
            {
                if (value < min || value > max)
                {
                    isValid = false;
                }
            }

            if (isValid)
            {
                arg.Variables.GetVariable("PppIdleTimeIn").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            }
            else
            {
                arg.Variables.GetVariable("PppIdleTimeIn").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                // Uses the same dictionary text id as the other PPP validators, so all three show
                // the same message with their own range filled in.
                arg.OutParameter = arg.Dictionary.Text("user_sId_31", string.Format("{0:0.###}", min) + "..." + string.Format("{0:0.###}", max));
            }
            return isValid;

        }

        /// <summary>
        /// Same procedure as the other two PPP validators, applied to PppIdleTimeOut.
        /// </summary>
        [DtmFunction("Überprüfung auf Grenzwerte für Idle-Time (Dial-out)")]
        [UsedVariables("PppIdleTimeOut")]
        [UsedFunctions("")]
        public bool ValidationPppIdleTimeOut(DtmMethodArgument arg)
        {
            Parameter param = arg.ParameterList.Items.GetItemByName("PppIdleTimeOut");
            int min = IntParse((string)param.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "0"));
            int max = IntParse((string)param.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "1"));
            int value = arg.Variables.GetVariable("PppIdleTimeOut").ValueInt;
            bool isValid = true;
            try
            {
                value = IntParse(arg.ValueToCheck);
            }
            catch
            {
                isValid = false;
            }

            if (isValid)
            {
                if (value < min || value > max)
                {
                    isValid = false;
                }
            }

            if (isValid)
            {
                arg.Variables.GetVariable("PppIdleTimeOut").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            }
            else
            {
                arg.Variables.GetVariable("PppIdleTimeOut").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                arg.OutParameter = arg.Dictionary.Text("user_sId_31", string.Format("{0:0.###}", min) + "..." + string.Format("{0:0.###}", max));
            }
            return isValid;

        }


        #endregion

        #region Formatierung

        /// <summary>
        /// Maps a unit code mehX to a number of decimal places. Most cases subtract a fixed offset
        /// from a base of 4, or from dzpStandard when it is non-zero, and the result is clamped at
        /// 0. Example: mehX 8 gives 4 - 2 = 2; mehX 11 gives 0.
        /// </summary>
        [DtmFunction("Formatierung für die angegebene Einheit")]
        [UsedVariables("")]
        public override int FormatInfo(DtmMethodArgument arg, int mehX, int dzpStandard)
        {
            int decimalPlacesOut = 0;
            int decimalPlaces = 4;
            int decimalPlacesAct = 2;
            int decimalPlacesSet = 4;
            // A non-zero dzpStandard replaces the base only for the measurement-rate and time
            // units (decimalPlacesAct, decimalPlacesSet); the volume, pressure and other cases
            // always use decimalPlaces = 4.
            if (dzpStandard != 0)
            {
                decimalPlacesAct = dzpStandard;
                decimalPlacesSet = dzpStandard;
            }
            switch (mehX)
            {
                case 8: //Volumen
                    decimalPlacesOut = decimalPlaces - 2;
                    break;
                case 7: //Masse
                    decimalPlacesOut = decimalPlaces;
                    break;
                case 6: //Gewicht
                    decimalPlacesOut = decimalPlaces;
                    break;
                case 11: //Winkel
                    decimalPlacesOut = decimalPlaces - 4;
                    break;
                case 12: //Temperatur
                    decimalPlacesOut = decimalPlaces - 1;
                    break;
                case 237: //CTemperatur=K 
                    decimalPlacesOut = decimalPlaces;
                    break;
                case 1: //Druck
                    decimalPlacesOut = decimalPlaces - 1;
                    break;
                case 3: //Druck-N
                    decimalPlacesOut = decimalPlaces - 1;
                    break;
                case 4: //Druck-O
                    decimalPlacesOut = decimalPlaces - 3;
                    break;
                case 2: //Druck-/meter
                    decimalPlacesOut = decimalPlaces;
                    break;
                case 5: //Dichte
                    decimalPlacesOut = decimalPlaces - 1;
                    break;
                case 9: //flow-rate
                    decimalPlacesOut = decimalPlaces - 3;
                    break;
                case 10: // cubic meter
                    decimalPlacesOut = decimalPlaces;
                    break;
                case 153: //Ext Messrate
                    decimalPlacesOut = decimalPlacesAct;
                    break;
                case 49: // second
                    // With dzpStandard 3, seconds give 3 - 3 = 0; with dzpStandard 1 the result
                    // would be -2, which the clamp below raises to 0.
                    decimalPlacesOut = decimalPlacesSet - 3;
                    break;
                case 48: // ms
                    decimalPlacesOut = decimalPlacesSet - 2;
                    break;
                case 45: // minute
                    decimalPlacesOut = decimalPlacesSet;
                    break;
                case 47: // s
                    decimalPlacesOut = decimalPlacesSet - 1;
                    break;
                case 44: // hour
                    decimalPlacesOut = decimalPlacesSet;
                    break;
                // dB, 1/min, rad/s and the default case use fixed values that ignore both the base
                // and dzpStandard.
                case 57: // dB
                    decimalPlacesOut = 2;
                    break;
                case 106: // 1/min
                    decimalPlacesOut = 2;
                    break;
                case 39: // rad/s
                    decimalPlacesOut = 3;
                    break;
                default: // % oder anderes
                    decimalPlacesOut = 4;
                    break;
            }
            // Stops the subtracted cases from ever returning a negative count, for example when
            // dzpStandard is smaller than the offset or negative.
            if (decimalPlacesOut < 0) decimalPlacesOut = 0;
            return decimalPlacesOut;
        }


        /// <summary>
        /// Reads the decimal places from FbScalingFormat of the FB block at arg.BlockNo. Block 0 or
        /// below, and any exception while reading (for example a missing variable, whose ValueInt
        /// access would throw), fall back to 4.
        /// </summary>
        [DtmFunction("Formatierung für die angegebene Einheit")]
        [UsedVariables("")]
        public override int FormatInfoScaling(DtmMethodArgument arg, int dzpStandard)
        {
            try
            {
                if (arg.BlockNo > 0)
                {
                    return arg.Variables.GetVariable("FbScalingFormat", "FB", arg.BlockNo).ValueInt;
                }
                else
                {
                    return 4;
                }
            }
            catch
            {
                return 4;
            }
        }

        /// <summary>
        /// Selects the trend value's decimal places according to TrendValueSel of the TB block at
        /// arg.BlockNo.
        /// </summary>
        public override int TrendValueFormat(DtmMethodArgument arg)
        {
            // trend output value 
            int outputDecimalPlaces = 4;
            // Selection 3 goes through the scaling format; every other selection uses the unit
            // code stored in TrendValueUnit.
            if (arg.Variables.GetVariable("TrendValueSel", "TB", arg.BlockNo).ValueInt == 3) // "output of scaled value" 
            {
                outputDecimalPlaces = this.FormatInfoScaling(arg);
            }
            else
            {
                int mehX = arg.Variables.GetVariable("TrendValueUnit", "TB", arg.BlockNo).ValueInt;
                outputDecimalPlaces = this.FormatInfo(arg, mehX);
            }
            return outputDecimalPlaces;
        }

        #endregion

        #region Static 

        /// <summary>
        /// Maps a manufacturer id, device type id and device name to a sensor-type number. The
        /// order of the checks matters: an empty manufacturer id returns 13 before the name is
        /// looked at; otherwise a matching ten-character name prefix gives 2 for any manufacturer.
        /// Only manufacturer "98" reaches the detailed type mapping, and every other manufacturer
        /// gives 13.
        /// </summary>
        public static int GetSensortypeForDeviceTypeIdMet(string manufacturerId, string typeId, string name)
        {
            int sensorType = 0;
            if (manufacturerId == "")
            {
                sensorType = 13;
            }
            else
            if (name.Length >= 10 && name.Substring(0, 10) == "VEGADIF 55") // is independet from manufactorId and typeId
            {
                sensorType = 2;
            }
            else
            if (manufacturerId == "98")
            {
                // A null typeId skips the fixed-id switch and goes straight to the sub-device
                // decoding below with null.
                if (typeId != null)
                {
                    switch (typeId)
                    {
                        // Each listed typeId returns at once, so the measuring-type decoding below
                        // is never run for these ids. Example: ("98", "224", name) returns 2, and
                        // ("98", "", name) returns 0.
                        case "": // Stand Alone Gerät VEGADIF 53-56
                            sensorType = 0;
                            return sensorType;
                        case "224": // VEGADIF 65
                            sensorType = 2;
                            return sensorType;
                        case "170611": // ProTrac
                        case "170621": // ProTrac-X
                            sensorType = 13;
                            return sensorType;
                        case "90000": // VEGAPULS SR 68 HART
                        case "91000": // VEGAPULS SR 68 Pb
                        case "92000":
                        case "94000": // VEGAPULS SR 68 ProfiSafe
                            sensorType = 13;
                            return sensorType;
                    }
                }
                // For the remaining type ids, the measuring type decoded from typeId decides the
                // sensor type.
                ZalvarenSubDeviceId zalvarenDev = new ZalvarenSubDeviceId(typeId);
                switch (zalvarenDev.MeasType)
                {
                    case ZalvarenSubDeviceId.MeasuringTypes.barRel: // VEGABAR-Serie
                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs: // VEGABAR-Serie
                    case ZalvarenSubDeviceId.MeasuringTypes.barDif: // VEGABAR-Serie
                        sensorType = 1;
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.cap: // VEGACAP-Serie
                        sensorType = 6;
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.flex: // VEGAFLEX-Serie
                    {
                        // Ausnahme VEGAFLEX 59x: B20     
                        if (typeId == "31067")
                        {
                            // Only typeId "31067" within the flex measuring type gives 14; every
                            // other flex id gives 5.
                            sensorType = 14;
                        }
                        else
                        {
                            sensorType = 5;
                        }
                        break;
                    }
                    case ZalvarenSubDeviceId.MeasuringTypes.puls: // VEGAPULS-Serie
                    case ZalvarenSubDeviceId.MeasuringTypes.fmcw: // VEGAPULS-Serie
                    case ZalvarenSubDeviceId.MeasuringTypes.fmcwV2: // VEGAPULS-Serie
                        sensorType = 4;
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.son: // VEGASON-Serie
                        sensorType = 3;
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.proTrac: // ZALVAREN ProTrac        
                        sensorType = 13;
                        break;
                    // Unrecognized measuring types fall back to 13, the same value as the
                    // manufacturer-independent default below.
                    default:
                        sensorType = 13;
                        break;
                }
           
            }
            else
            {
                sensorType = 13; // VEGAVIB-Serie oder andere
            }
            return sensorType;
        }

        #endregion

        #region Enums


        /// <summary>
        /// Application selector for FB blocks, numbered 0 to 3.
        /// </summary>
        public enum FbApp
        {
            standard = 0,
            flow = 1,
            well = 2,
            temp = 3
        }

        /// <summary>
        /// Filter values for searching entries; none = -1 sits below the stored values 0 to 5, so
        /// it cannot clash with them.
        /// </summary>
        public enum MbSearchFilter
        {
            none = -1,
            notConfigured = 0,
            allConfigured = 1,
            webVV = 2,
            mail = 3,
            sms = 4,
            vis = 5
        }

        /// <summary>
        /// Direction flags where Both = 3 equals Out | In numerically.
        /// </summary>
        public enum PPPDirection
        {
            Out = 1,
            In = 2,
            Both = 3
        }

        /// <summary>
        /// The numeric values are device codes, not baud rates: bd9600 casts to 15, not 9600, so
        /// convert through the enum names and never through the numbers.
        /// </summary>
        public enum Rs232Baudrates
        {
            bd1200 = 9,
            bd2400 = 12,
            bd4800 = 13,
            bd9600 = 15,
            bd19200 = 16,
            bd38400 = 17,
            bd57600 = 21
        }

        /// <summary>
        /// Codes for 7 and 8 data bits stored as 2 and 3, not as the bit counts.
        /// </summary>
        public enum Rs232DataBits
        {
            dbit7 = 2,
            dbit8 = 3
        }

        public enum Rs232Parity
        {
            None = 0,
            Odd = 1,
            Even = 2
        }

        /// <summary>
        /// sbit1d5 is the 1.5 stop bit setting, coded as 1 between the 1-bit (0) and 2-bit (2)
        /// codes.
        /// </summary>
        public enum Rs232StoppBits
        {
            sbit1 = 0,
            sbit1d5 = 1,
            sbit2 = 2
        }

        public enum SmsModems
        {
            UserDef = 0,
            Phoenix = 1,
            Siemens = 2
        }

        /// <summary>
        /// Numbered from 1, pairing each setting for relay 3 with the next value for relay 4.
        /// </summary>
        public enum SilParameters
        {
            AusgangsbetriebsartRel3 = 1,
            AusgangsbetriebsartRel4 = 2,
            ObererSchaltpunktRel3 = 3,
            ObererSchaltpunktRel4 = 4,
            UntererSchaltpunktRel3 = 5,
            UntererSchaltpunktRel4 = 6
        }

        #endregion

        #region InstanceEnums

        /// <summary>
        /// Linearization types numbered 0 to 10 without gaps; None = 0 means no linearization
        /// documentation.
        /// </summary>
        public enum LinearizationDocuType
        {
            None = 0,
            Mcert = 1,
            TankSt = 2,
            TankLy = 3,
            TankSph = 4,
            TankSegment = 5,
            LinFormula = 6,
            Isco = 7,
            Import = 8,
            Peiltabelle = 9,
            Auslitern = 10
        }

        /// <summary>
        /// Protocol codes with no members for 2 and 3, so cast values must match these exact
        /// numbers.
        /// </summary>
        public enum CommProtocols
        {
            ZALVAREN = 0,
            ASCII = 1,
            PPP_VVO = 4,
            PPP = 5
        }

        /// <summary>
        /// Hardware codes are not in declaration order: None is 8, Rs232 is 9 and Ethernet is 12.
        /// </summary>
        public enum CommHardware
        {
            None = 8,
            Ethernet = 12,
            Rs232 = 9
        }

        #endregion InstanceEnums
    }// Ende der Klasse
} // Ende des Namespace
