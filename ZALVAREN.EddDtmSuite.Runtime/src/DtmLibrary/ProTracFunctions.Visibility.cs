/*
 * Decides, from the device's parameter variables and its context, which ProTrac parameters, pages
 * and notes are shown or enabled, and also holds a post-edit rule and two display-text helpers.
 * Nearly every method reads ApplicationTypeSel or another selection variable through
 * arg.Variables.GetVariable and maps it to a bool. Many of them add a firmware gate through
 * IsCompatibleVersion with a version letter. Several methods build on others:
 * AdjustmentNoteVisible ORs the three adjustment-element checks, and DisplayTempUnitVisible asks
 * DisplayValue2Visible before it reads the second display value. IsPossibleInputForApplication and
 * IsMandatoryInputForApplication act as an application-by-input table, and the only write-back
 * happens in PostEditXRayAdjustMode, which PostEditXRayAdjustCountRateMin also calls.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class ProTracFunctions : PlicsMethods
    {
        /// <summary>
        /// Shown only when RelayValueSel is 2 or more and the application is not one of the two
        /// point-level kinds. Either check alone can hide it. For example, RelayValueSel 3 with
        /// application pointLevel gives false.
        /// </summary>
        [DtmFunction("Nur bei Relais-Ausgang Auswahl Basic value 'Process value/Mass flow' anzeigen")]
        [UsedVariables("RelayValueSel,ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool RelayModeSelVisible(DtmMethodArgument arg)
        {
            bool result = true;

            // Any selection index below 2 (0 or 1) hides the mode selector, whatever the
            // application is.
            if (arg.Variables.GetVariable("RelayValueSel").ValueInt < 2)
            {
                result = false;
            }

            Int32 applicationType = arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;

            // This check runs after the RelayValueSel check and can only clear the result, so
            // point-level applications always hide the selector.
            if (applicationType == (Int32)Applications.pointLevel || applicationType == (Int32)Applications.pointLevelSlave)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// This is the counterpart of RelayModeSelVisible for point-level setups. It is true
        /// exactly for pointLevel and pointLevelSlave, and it ignores RelayValueSel.
        /// </summary>
        [DtmFunction("Nur bei Relais-Ausgang Auswahl Basic value 'Process value/Mass flow' anzeigen, dieser Parameter gilt nur bei PointLevel u. Standardization Slave")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool RelayModeSelPointLevelVisible(DtmMethodArgument arg)
        {
            bool result = true;

            Int32 applicationType = arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;

            // The true set here is the same as in RelayValueSel2Visible and the opposite of
            // RelayValueSelVisible. Keep all three in step when the point-level set changes.
            switch (applicationType)
            {
                case (Int32)Applications.pointLevel:
                    result = true;
                    break;
                case (Int32)Applications.pointLevelSlave:
                    result = true;
                    break;
                default:
                    result = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// This is the exact complement of RelayValueSel2Visible: the ordinary reference-value
        /// selector is hidden for the two point-level applications and shown for every other value.
        /// </summary>
        [DtmFunction("Bei der Anwendung Pointlevel und Istwertkorrektur entfällt die Bezugsgröße")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool RelayValueSelVisible(DtmMethodArgument arg)
        {
            bool result = true;

            Int32 applicationType = arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;

            if (applicationType == (Int32)Applications.pointLevel || applicationType == (Int32)Applications.pointLevelSlave)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// True only for pointLevel and pointLevelSlave, so exactly one of RelayValueSelVisible and
        /// this method holds for any application value.
        /// </summary>
        [DtmFunction("Bei der Anwendung Pointlevel und Istwertkorrektur wird eine spezielle Bezugsgröße angezeigt")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool RelayValueSel2Visible(DtmMethodArgument arg)
        {
            bool result = false;

            Int32 applicationType = arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
            //ApplicationTypeSel auf PointLevel oder standardizationSlave
            if (applicationType == (Int32)Applications.pointLevel || applicationType == (Int32)Applications.pointLevelSlave)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// The note needs both a firmware compatible with version letter J and a point-level
        /// application. The &amp;&amp; skips the application lookup when the version check already
        /// fails.
        /// </summary>
        [DtmFunction("Bei der Anwendung Pointlevel und Istwertkorrektur wird eine spezielle Bezugsgröße angezeigt")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool RelayNoteVisible(DtmMethodArgument arg)
        {
            bool result = false;
            if (IsCompatibleVersion("J", arg.Variables) && RelayValueSel2Visible(arg))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Visible only when InpFlow equals the analog-input code. Every other value, unknown codes
        /// included, hides it.
        /// </summary>
        [DtmFunction("Anzeigen, wenn bei MassFlow-Anwendung der gewählte Eingang auf 'Analog Input' steht")]
        [UsedVariables("InpFlow")]
        [UsedFunctions("")]
        public bool FlowAnalogInputVisible(DtmMethodArgument arg)
        {
            bool result = true;

            if (arg.Variables.GetVariable("InpFlow").ValueInt != (Int32)FlowMeter.analogInput)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Mirrors FlowAnalogInputVisible for the digital-input code. At most one of the two can be
        /// true for a given InpFlow.
        /// </summary>
        [DtmFunction("Anzeigen, wenn bei MassFlow-Anwendung der gewählte Eingang auf 'Digital Input' steht")]
        [UsedVariables("InpFlow")]
        [UsedFunctions("")]
        public bool FlowDigitalInputVisible(DtmMethodArgument arg)
        {
            bool result = true;

            if (arg.Variables.GetVariable("InpFlow").ValueInt != (Int32)FlowMeter.digitalInput)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// True when either the first display value or, on the page layout that shows a second
        /// value, the second display value is a Fahrenheit or Kelvin temperature. The second check
        /// can only turn a false into true.
        /// </summary>
        [DtmFunction("Temperatureinheiten auf der Seite Display nur anzeigen, wenn Temperatur als Anzeigewert ausgewählt ist")]
        [UsedVariables("DisplayValueSel")]
        [UsedFunctions("")]
        public bool DisplayTempUnitVisible(DtmMethodArgument arg)
        {
            bool result = false;

            // Only the Fahrenheit and Kelvin codes count here. A display value of any other
            // temperature kind does not make the unit list visible.
            if (arg.Variables.GetVariable("DisplayValueSel").ValueInt == (Int32)DispValue.temperatureF || arg.Variables.GetVariable("DisplayValueSel").ValueInt == (Int32)DispValue.temperatureK)
            {
                result = true;
            }

            // DisplayedValue2 is read only after DisplayValue2Visible confirms that the second
            // value exists on the selected page, so a stale second value on another page layout
            // has no effect.
            if (DisplayValue2Visible(arg))
            {
                if (arg.Variables.GetVariable("DisplayedValue2").ValueInt == (Int32)DispValue.temperatureF || arg.Variables.GetVariable("DisplayedValue2").ValueInt == (Int32)DispValue.temperatureK)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// True for density, densitySlave and vaporCompensation. The switch has no default, so
        /// every other application keeps the initial false.
        /// </summary>
        [DtmFunction("Anzeige der Parameter auf Seite Abgleich")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool AdjustmentDensityElementsVisible(DtmMethodArgument arg)
        {
            bool result = false;

            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case (Int32)Applications.density:
                    result = true;
                    break;
                case (Int32)Applications.densitySlave:
                    result = true;
                    break;
                case (Int32)Applications.vaporCompensation:
                    result = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// True for level and summationSlave only. LevelCalibrationVisible uses the same two-member
        /// set.
        /// </summary>
        [DtmFunction("Anzeige der Parameter auf Seite Abgleich")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool AdjustmentLevelElementsVisible(DtmMethodArgument arg)
        {
            bool result = false;

            Int32 applicationType = arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;

            if (applicationType == (Int32)Applications.level || applicationType == (Int32)Applications.summationSlave)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// True for weighScale and weighScaleSumSlave only.
        /// </summary>
        [DtmFunction("Anzeige der Parameter auf Seite Abgleich")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool AdjustmentWeighScaleElementsVisible(DtmMethodArgument arg)
        {
            bool result = false;

            Int32 applicationType = arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;

            if (applicationType == (Int32)Applications.weighScale || applicationType == (Int32)Applications.weighScaleSumSlave)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Shows the note when any of the three adjustment-element groups is visible. The || stops
        /// at the first true helper, so later helpers are not evaluated in that case.
        /// </summary>
        [DtmFunction("Anzeige der zusätzlichen Note auf Seite Abgleich")]
        [UsedVariables("")]
        [UsedFunctions("AdjustmentLevelElementsVisible,AdjustmentDensityElementsVisible,AdjustmentWeighScaleElementsVisible")]
        public bool AdjustmentNoteVisible(DtmMethodArgument arg)
        {
            bool result = false;

            if (AdjustmentLevelElementsVisible(arg) || AdjustmentDensityElementsVisible(arg) || AdjustmentWeighScaleElementsVisible(arg))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// For pointLevel the one-point field is shown only on firmware not compatible with version
        /// J. For pointLevelSlave it is always shown, and for any other application it is hidden.
        /// </summary>
        [DtmFunction("Anzeige des Parameters für den DeltaI auf Seite Abgleich")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool PointLevelAdj1PointVisible(DtmMethodArgument arg)
        {
            bool result = false;

            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case (Int32)ProTracFunctions.Applications.pointLevel:
                    // The version check is negated, so newer firmware (compatible with J) hides
                    // the field for plain pointLevel.
                    result = !IsCompatibleVersion("J", arg.Variables);
                    break;
                case (Int32)ProTracFunctions.Applications.pointLevelSlave:
                    result = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Classifies the device from the context's DeviceTypeId string by wrapping it in
        /// ZalvarenSubDeviceId and asking IsHartDevice. No variables are read.
        /// </summary>
        [DtmFunction("HART-Geraet angeschlossen")]
        [UsedVariables("")]
        [UsedFunctions("IsHartDevice")]
        public bool IsHARTDevice(DtmMethodArgument arg)
        {
            bool result = false;

            ZalvarenSubDeviceId dId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            if (dId.IsHartDevice())
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// All three conditions must hold: the connection runs over HART, communication with the
        /// device is currently possible, and the user passes the ServiceEbene1 level check.
        /// </summary>
        [DtmFunction("Parameter HART Message anzeigen?")]
        [UsedVariables("")]
        [UsedFunctions("IsConnectedViaHart")]
        public bool HARTMessageVisible(DtmMethodArgument arg)
        {
            bool result = false;

            ZalvarenSubDeviceId dId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);


            if (IsConnectedViaHart(arg) && arg.Context.CommunicationPossible)
            {
                // The user level is passed as the enum member's name string produced by
                // ToString(), not as its numeric value.
                if (arg.Context.CheckUserLevel(DtmContext.DtmUsers.ServiceEbene1.ToString()))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Decides whether the assistant shows the adjustment page. The point-level kinds and
        /// xRayAlarm never show it, three slave kinds defer to GetSlaveOutput, and every other
        /// application shows it.
        /// </summary>
        [DtmFunction("Anzeige der Seite Abgleich im Assistent")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("GetSlaveOutput")]
        public bool AssiAdjustmentVisible(DtmMethodArgument arg)
        {
            bool result = true;
            // Every branch assigns result, so the initial true only documents the default that the
            // default branch also sets.
            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case (Int32)ProTracFunctions.Applications.pointLevel:
                    result = false;
                    break;
                case (Int32)ProTracFunctions.Applications.xRayAlarm:
                    result = false;
                    break;
                case (Int32)ProTracFunctions.Applications.pointLevelSlave:
                    result = false;
                    break;
                case (Int32)ProTracFunctions.Applications.summationSlave:
                    // GetSlaveOutput receives the same application it was matched on, so each
                    // slave kind decides by its own output setting.
                    result = GetSlaveOutput(ProTracFunctions.Applications.summationSlave, arg);
                    break;
                case (Int32)ProTracFunctions.Applications.weighScaleSumSlave:
                    result = GetSlaveOutput(ProTracFunctions.Applications.weighScaleSumSlave, arg);
                    break;
                case (Int32)ProTracFunctions.Applications.vaporCompensation:
                    result = GetSlaveOutput(ProTracFunctions.Applications.vaporCompensation, arg);
                    break;
                default:
                    result = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Decides whether the assistant shows linearization. summationSlave, vaporCompensation and
        /// xRayAlarm defer to GetSlaveOutput, four kinds are explicitly hidden, and any application
        /// not listed shows it.
        /// </summary>
        [DtmFunction("Anzeige der Seite Abgleich im Assistent")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("GetSlaveOutput")]
        public bool AssiAdjustmentLinearizationVisible(DtmMethodArgument arg)
        {
            bool result = false;
            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case (Int32)ProTracFunctions.Applications.summationSlave:
                    result = GetSlaveOutput(ProTracFunctions.Applications.summationSlave, arg);
                    break;
                case (Int32)ProTracFunctions.Applications.vaporCompensation:
                    result = GetSlaveOutput(ProTracFunctions.Applications.vaporCompensation, arg);
                    break;
                // Unlike AssiAdjustmentVisible, xRayAlarm is not hidden outright here but
                // delegated to GetSlaveOutput.
                case (Int32)ProTracFunctions.Applications.xRayAlarm:
                    result = GetSlaveOutput(ProTracFunctions.Applications.xRayAlarm, arg);
                    break;
                case (Int32)ProTracFunctions.Applications.pointLevel:
                    result = false;
                    break;
                case (Int32)ProTracFunctions.Applications.weighScale:
                    result = false;
                    break;
                case (Int32)ProTracFunctions.Applications.pointLevelSlave:
                    result = false;
                    break;
                case (Int32)ProTracFunctions.Applications.weighScaleSumSlave:
                    result = false;
                    break;
                default:
                    result = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// The point-adjustment page of the assistant appears only for pointLevel and xRayAlarm,
        /// the two kinds that AssiAdjustmentVisible always hides.
        /// </summary>
        [DtmFunction("Anzeige der Seite Abgleich im Assistent")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool AssiAdjustmentPointVisible(DtmMethodArgument arg)
        {
            bool result = false;
            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case (Int32)ProTracFunctions.Applications.pointLevel:
                    result = true;
                    break;
                case (Int32)ProTracFunctions.Applications.xRayAlarm:
                    result = true;
                    break;
                default:
                    result = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// The unit list is hidden for pointLevel, pointLevelSlave and xRayAlarm and shown for
        /// every other application value.
        /// </summary>
        [DtmFunction("Anzeige der Einheitenliste im Abgleichfenster")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool AdjDeviceUnitVisible(DtmMethodArgument arg)
        {
            bool result = true;
            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case (Int32)ProTracFunctions.Applications.pointLevel:
                    result = false;
                    break;
                case (Int32)ProTracFunctions.Applications.pointLevelSlave:
                    result = false;
                    break;
                case (Int32)ProTracFunctions.Applications.xRayAlarm:
                    result = false;
                    break;
                default:
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Hidden only when DampingFilterType equals the auto code. Manual and any other or unknown
        /// value show the integration time.
        /// </summary>
        [DtmFunction("Anzeige der Integrationszeit bei Einstellung 'Manuell'")]
        [UsedVariables("DampingFilterType")]
        [UsedFunctions("")]
        public bool IntegTimeVisible(DtmMethodArgument arg)
        {
            bool result = true;
            if (arg.Variables.GetVariable("DampingFilterType").ValueInt == (Int32)DampingFilterType.auto)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Delegates to IsApplication with a fresh two-element array. The result is true only for
        /// weighScale and weighScaleSumSlave.
        /// </summary>
        [DtmFunction("Anzeige der Integrationszeit bei Einstellung 'Manuell'")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication")]
        public bool LowFlowSuppressionVisible(DtmMethodArgument arg)
        {
            return IsApplication(arg, new Applications[] {Applications.weighScale, Applications.weighScaleSumSlave});
        }

        /// <summary>
        /// Three independent checks can each hide the dither settings: the service check fails, the
        /// alarm indication is the standard alarm, or the suppression info is visible. All three
        /// run, and none can set the result back to true.
        /// </summary>
        [DtmFunction("Anzeige der Dithering-Eigenschaften bei Einstellung Dithering")]
        [UsedVariables("XRayAlarmIndication")]
        [UsedFunctions("IsZalvarenService,XRaySuppressionInfoVisible")]
        public bool XRayDitherVisible(DtmMethodArgument arg)
        {
            bool result = true;

            // IsZalvarenService is resolved on the functions object registered for the context's
            // FunctionNameSpace, not called on this instance directly.
            if (!DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace).IsZalvarenService(arg))
            {
                result = false;
            }

            if (arg.Variables.GetVariable("XRayAlarmIndication").ValueInt == (Int32)XRayAlarmIndication.standardAlarm)
            {
                result = false;
            }

            // XRaySuppressionInfoVisible is evaluated even when an earlier check has already
            // cleared the result.
            if (XRaySuppressionInfoVisible(arg))
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// The null check comes first, so an XRaySlaveOutput variable missing from the set yields
        /// false instead of a dereference. Only the value 1 makes the output visible.
        /// </summary>
        [DtmFunction("Anzeige Stromabgleich in XRay Punktabgleich")]
        [UsedVariables("XRaySlaveOutput")]
        [UsedFunctions("")]
        public bool XRaySlaveOutputVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("XRaySlaveOutput") != null && arg.Variables.GetVariable("XRaySlaveOutput").ValueInt == 1;
        }

        /// <summary>
        /// Same pattern as XRaySlaveOutputVisible: a missing XRayAdjustMode gives false, and only
        /// mode 1 enables editing of the maximum count rate.
        /// </summary>
        [DtmFunction("Max.Pulsrate enabled Stromabgleich in XRay Punktabgleich")]
        [UsedVariables("XRayAdjustMode")]
        [UsedFunctions("")]
        public bool XRayAdjustCountRateMaxEnabled(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("XRayAdjustMode") != null && arg.Variables.GetVariable("XRayAdjustMode").ValueInt == 1;
        }

        /// <summary>
        /// Editing the minimum count rate reruns the mode rule, so that in mode 0 the maximum keeps
        /// following the new minimum.
        /// </summary>
        [DtmFunction("PostEdit XRayAdjustCountRateMin in XRay Punktabgleich")]
        [UsedVariables("XRayAdjustMode,XRayAdjustCountRateMax,XRayAdjustCountRateMin")]
        [UsedFunctions("")]
        public void PostEditXRayAdjustCountRateMin(DtmMethodArgument arg)
        {
            PostEditXRayAdjustMode(arg);
        }

        /// <summary>
        /// In mode 0 the maximum count rate is not edited by the user but derived as ten times the
        /// minimum. Any other mode, or a missing mode variable, leaves the maximum untouched.
        /// </summary>
        [DtmFunction("PostEdit XRayAdjustMode in XRay Punktabgleich")]
        [UsedVariables("XRayAdjustMode,XRayAdjustCountRateMax,XRayAdjustCountRateMin")]
        [UsedFunctions("")]
        public void PostEditXRayAdjustMode(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("XRayAdjustMode") != null && arg.Variables.GetVariable("XRayAdjustMode").ValueInt == 0)
            {
                // Integer arithmetic on the Int32 value. For example, a minimum of 150 gives a
                // maximum of 1500.
                Int32 maxCntRate = 10 * arg.Variables.GetVariable("XRayAdjustCountRateMin").ValueInt;
                // The maximum is written through its string form, ValueStr, so the value 1500 is
                // stored as the text "1500".
                arg.Variables.GetVariable("XRayAdjustCountRateMax").ValueStr = maxCntRate.ToString();
                // Marks the derived maximum as changed offline, so it is handled like a user edit
                // instead of keeping only the new value in memory.
                arg.Variables.GetVariable("XRayAdjustCountRateMax").SetOfflineChanged();
            }
        }

        /// <summary>
        /// Shows the count rate that corresponds to the maximum sigma coefficient: min + coeff *
        /// sqrt(min). For example, a minimum of 100 cnt/s and a coefficient of 3 give 100 + 3 * 10
        /// = 130, shown as "130 cnt/s".
        /// </summary>
        [DtmFunction("Display Function entsprechende Countrate zu XRayAdjustCountRateMin in XRay Punktabgleich")]
        [UsedVariables("XRayAdjustCountRateMax,XRayAdjustCountRateMin")]
        [UsedFunctions("")]
        public string XRaySigmaCoeffMaxCorrespondingCountsText(DtmMethodArgument arg)
        {
            double cntRateMin = arg.Variables.GetVariable("XRayAdjustCountRateMin").ValueDbl;
            // A negative minimum makes Math.Sqrt return NaN, and the result is then NaN as well.
            double return_value = Math.Sqrt(cntRateMin) * arg.Variables.GetVariable("XRaySigmaCoeffMax").ValueDbl + cntRateMin;
            // The "0" format rounds to a whole number with no decimals before the unit is
            // appended.
            return return_value.ToString("0") + " cnt/s";
        }

        /// <summary>
        /// Same formula as the maximum variant but with XRaySigmaCoeffMin. For example, a minimum
        /// of 400 and a coefficient of 2 give 400 + 2 * 20 = 440, shown as "440 cnt/s".
        /// </summary>
        [DtmFunction("Display Function entsprechende Countrate zu XRayAdjustCountRateMin in XRay Punktabgleich")]
        [UsedVariables("XRayAdjustCountRateMax,XRayAdjustCountRateMin")]
        [UsedFunctions("")]
        public string XRaySigmaCoeffMinCorrespondingCountsText(DtmMethodArgument arg)
        {
            double cntRateMin = arg.Variables.GetVariable("XRayAdjustCountRateMin").ValueDbl;
            double return_value = Math.Sqrt(cntRateMin) * arg.Variables.GetVariable("XRaySigmaCoeffMin").ValueDbl + cntRateMin;
            return return_value.ToString("0") + " cnt/s";
        }

        /// <summary>
        /// The override ignores the context and always returns false, so the configuration page
        /// never appears.
        /// </summary>
        [DtmFunction("Konfigurationsseite existiert für ProTrac nicht")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool ConfigPageVisible(DtmContext context)
        {
            return false;
        }

        /// <summary>
        /// The read-in times are hidden only when DataCollectMode equals the auto code. Manual and
        /// any other value show them.
        /// </summary>
        [DtmFunction("Anzeige der Einlesezeiten bei DataCollectMode = manuell")]
        [UsedVariables("DataCollectMode")]
        [UsedFunctions("")]
        public bool DataCollectTimeVisible(DtmMethodArgument arg)
        {
            bool result = true;

            if (arg.Variables.GetVariable("DataCollectMode").ValueInt == (Int32)DataCollectModeValue.auto)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// The counterpart of DataCollectTimeVisible: hidden only for the manual code. A mode value
        /// that is neither auto nor manual shows both fields.
        /// </summary>
        [DtmFunction("Anzeige der gewünschten Genauigkeit bei DataCollectMode = automatisch")]
        [UsedVariables("DataCollectMode")]
        [UsedFunctions("")]
        public bool DataCollectTargetAccuracyVisible(DtmMethodArgument arg)
        {
            bool result = true;

            if (arg.Variables.GetVariable("DataCollectMode").ValueInt == (Int32)DataCollectModeValue.manual)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// All three must hold, checked left to right with short-circuit: the application belongs
        /// to the CheckForDensityApp set, the firmware is compatible with version B, and
        /// StandardizationVisible is true.
        /// </summary>
        [DtmFunction("Anzeige der Density-Elemente auf der Seite Istwertkorrektur (manuell)")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("CheckForDensityApp,IsCompatibleVersion,StandardizationVisible")]
        public bool StandardizationValueDensityVisible(DtmMethodArgument arg)
        {
            bool result = false;

            // The raw integer is cast to the enum without range checking. A value matching no
            // member falls to the default branch of CheckForDensityApp and gives false.
            if (CheckForDensityApp((ProTracFunctions.Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt) &&
                        IsCompatibleVersion("B", arg.Variables) && StandardizationVisible(arg))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Only weighScale with at least one stored calibration point shows the info. A count of
        /// zero or below hides it.
        /// </summary>
        [DtmFunction("Anzeige der Density-Elemente auf der Seite Istwertkorrektur (manuell)")]
        [UsedVariables("ApplicationTypeSel,WeighCalibrationPoints")]
        [UsedFunctions("")]
        public bool AdjustCalInfoVisible(DtmMethodArgument arg)
        {
            bool result = false;

            if (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == (Int32)ProTracFunctions.Applications.weighScale &&
                arg.Variables.GetVariable("WeighCalibrationPoints").ValueInt > 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Visible only for the level application when the vapour compensation option is any value
        /// other than off.
        /// </summary>
        [DtmFunction("Anzeige der max. Dampfdichtekompensation auf der Seite Spezialparameter")]
        [UsedVariables("ApplicationTypeSel,OptVaporcomp")]
        [UsedFunctions("")]
        public bool VaporGainMaxVisible(DtmMethodArgument arg)
        {
            bool result = false;

            if (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == (Int32)ProTracFunctions.Applications.level &&
                arg.Variables.GetVariable("OptVaporcomp").ValueInt != (Int32)ProTracFunctions.VaporComp.off)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// True only for density itself. densitySlave and the other density-related kinds return
        /// false here.
        /// </summary>
        [DtmFunction("Anzeige des Dichte-Messwertes")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool DensityVisible(DtmMethodArgument arg)
        {
            bool result = false;
            if (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == (Int32)ProTracFunctions.Applications.density)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Six kinds show the Y linearization value: density, densitySlave, pointLevel,
        /// pointLevelSlave, xRayAlarm and vaporCompensation. CheckForDensityApp also includes
        /// weighScale and weighScaleSumSlave, which this method leaves out.
        /// </summary>
        [DtmFunction("Anzeige Y-Linearisierungswert für Dichteanwendungen")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool DensityCalibrationVisible(DtmMethodArgument arg)
        {
            bool result = false;

            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case (Int32)ProTracFunctions.Applications.density:
                    result = true;
                    break;
                case (Int32)ProTracFunctions.Applications.pointLevel:
                    result = true;
                    break;
                case (Int32)ProTracFunctions.Applications.densitySlave:
                    result = true;
                    break;
                case (Int32)ProTracFunctions.Applications.xRayAlarm:
                    result = true;
                    break;
                case (Int32)ProTracFunctions.Applications.pointLevelSlave:
                    result = true;
                    break;
                case (Int32)ProTracFunctions.Applications.vaporCompensation:
                    result = true;
                    break;
                default:
                    result = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Same two-member set as AdjustmentLevelElementsVisible, with ApplicationTypeSel read once
        /// for each comparison.
        /// </summary>
        [DtmFunction("Anzeige Y-Linearisierungswert für Füllstandsanwendungen")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool LevelCalibrationVisible(DtmMethodArgument arg)
        {
            bool result = false;

            if (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == (Int32)ProTracFunctions.Applications.level ||
                arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == (Int32)ProTracFunctions.Applications.summationSlave)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// True when either helper reports a density or a weigh-scale application. The weigh-scale
        /// helper is skipped once the density helper returns true.
        /// </summary>
        [DtmFunction("Anzeige Korrelationskoeffizient")]
        [UsedVariables("")]
        [UsedFunctions("IsApplicationDensity,IsApplicationWeighScale")]
        public bool CorrelationCoeffVisible(DtmMethodArgument arg)
        {
            if (IsApplicationDensity(arg) ||
                IsApplicationWeighScale(arg))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The flow measurement is shown when the flow comes from a frequency digital input or when
        /// the analog flow-meter input is visible.
        /// </summary>
        [DtmFunction("Anzeige Messwert Durchfluss")]
        [UsedVariables("")]
        [UsedFunctions("IsDigitalInputFrequencyFlow,InpAnalogFlowMeterVisible")]
        public bool FlowRateVisible(DtmMethodArgument arg)
        {
            if (IsDigitalInputFrequencyFlow(arg) ||
                InpAnalogFlowMeterVisible(arg))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same structure as FlowRateVisible, applied to the process-speed input.
        /// </summary>
        [DtmFunction("Anzeige Messwert Prozessgeschwindigkeit")]
        [UsedVariables("")]
        [UsedFunctions("IsDigitalInputFrequencyProcessSpeed,InpAnalogProcessSpeedVisible")]
        public bool ProcessSpeedVisible(DtmMethodArgument arg)
        {
            if (IsDigitalInputFrequencyProcessSpeed(arg) ||
                InpAnalogProcessSpeedVisible(arg))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The adhesion page needs firmware compatible with version J together with a
        /// standardization-slave or point-level application. The application check is skipped when
        /// the version check fails.
        /// </summary>
        [DtmFunction("Anzeige der Seite Anhaftungen bei Grenzstandmessungen oder Istwertkorrektur (ab Version 2.0)")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion,IsApplicationPointLevel")]
        public bool AdhereVisible(DtmMethodArgument arg)
        {
            if (IsCompatibleVersion("J", arg.Variables) && IsApplicationStdSlaveOrPointLevel(arg))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Depends only on PlicscomPageIdSel: true only when it equals page10004.
        /// DisplayTempUnitVisible relies on this to decide whether DisplayedValue2 matters.
        /// </summary>
        [DtmFunction("Anzeigewert 2 auf Seite Display anzeigen (ab Version 2.0)")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion,IsApplicationPointLevel")]
        public bool DisplayValue2Visible(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("PlicscomPageIdSel").ValueInt == (Int32)PlicsComId.page10004)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Requires that the device is the communication master (see IsCommunicationMaster) and
        /// that the namespace's functions object reports IsZalvarenService. The service lookup
        /// result is used only after the master check passes.
        /// </summary>
        [DtmFunction("Ist das Gerät ein Kommunikation Master")]
        [UsedVariables("MgcAddress")]
        [UsedFunctions("")]
        public bool IsCommunicationMasterVisible(DtmMethodArgument arg)
        {
            DtmMethodsBase funcBase = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            if (IsCommunicationMaster(arg) && funcBase.IsZalvarenService(arg))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Master status is decided solely by MgcAddress being exactly 99. Every other address
        /// value, 0 included, gives false.
        /// </summary>
        [DtmFunction("Ist das Gerät ein Kommunikation Master")]
        [UsedVariables("MgcAddress")]
        [UsedFunctions("")]
        public bool IsCommunicationMaster(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("MgcAddress").ValueInt == 99)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only weighScale on firmware compatible with version G can show the mass-per-length value
        /// in feet. Within that, the selected adjustment unit must be one of the stacked imperial
        /// codes.
        /// </summary>
        [DtmFunction("Messwert Massenbelag mit Einheit lb/ft = 247 verfügbar")]
        [UsedVariables("ApplicationTypeSel,WeighAdjustUnit")]
        [UsedFunctions("")]
        public bool MassLayerFeetVisible(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == (Int32)ProTracFunctions.Applications.weighScale 
                && IsCompatibleVersion("G", arg.Variables))
            {
                // The stacked case labels share one return true. Any other unit leaves the switch
                // and reaches the final return false.
                switch(arg.Variables.GetVariable("WeighAdjustUnit").ValueInt)
                {
                    case (int)ProTracFunctions.Units.lbPft: // 247
                    case (int)ProTracFunctions.Units.lbuft: // 80
                    case (int)ProTracFunctions.Units.lbin: // 81
                    case (int)ProTracFunctions.Units.lbyd: // 82
                    case (int)ProTracFunctions.Units.stuft: // 83
                    case (int)ProTracFunctions.Units.stin: // 84
                    case (int)ProTracFunctions.Units.styd: // 85
                    case (int)ProTracFunctions.Units.tnuft: // 86
                    case (int)ProTracFunctions.Units.tnin: // 87
                    case (int)ProTracFunctions.Units.tnyd: // 88
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The metric counterpart of MassLayerFeetVisible, with the same application and version
        /// gate and its own set of unit codes.
        /// </summary>
        [DtmFunction("Messwert Massenbelag mit Einheit kg/m = 248 verfügbar")]
        [UsedVariables("ApplicationTypeSel,WeighAdjustUnit")]
        [UsedFunctions("")]
        public bool MassLayerMeterVisible(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == (Int32)ProTracFunctions.Applications.weighScale 
                && IsCompatibleVersion("G", arg.Variables))
            {
                switch (arg.Variables.GetVariable("WeighAdjustUnit").ValueInt)
                {
                    case (int)ProTracFunctions.Units.kgPm: // 248
                    case (int)ProTracFunctions.Units.kgdm: // 73
                    case (int)ProTracFunctions.Units.kgcm: // 74
                    case (int)ProTracFunctions.Units.kgmm: // 75
                    case (int)ProTracFunctions.Units.gJl: // 76
                    case (int)ProTracFunctions.Units.gJdl: // 77
                    case (int)ProTracFunctions.Units.gJcl: // 78
                    case (int)ProTracFunctions.Units.gJml: // 79
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The override ignores the argument and always reports that a real-time clock exists.
        /// </summary>
        [DtmFunction("gibt an ob eine Echtzeituhr vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool RealTimeClockAvailable(DtmMethodArgument arg)
        {
            return true;
        }

        /// <summary>
        /// The suppression input needs firmware compatible with version K and any application other
        /// than weighScale or xRayAlarm.
        /// </summary>
        [DtmFunction("Eingang Fremdstrahlungsunterdrückung sichtbar?")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("IsCompatibleVersion")]
        public bool OptXRaySuppressionAvailable(DtmMethodArgument arg)
        {
            if (IsCompatibleVersion("K", arg.Variables) &&
                arg.Variables.GetVariable("ApplicationTypeSel").ValueInt != (Int32)Applications.weighScale &&
                arg.Variables.GetVariable("ApplicationTypeSel").ValueInt != (Int32)Applications.xRayAlarm)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Linear search for the current ApplicationTypeSel in apps, stopping at the first match.
        /// An empty array gives false, duplicate entries are harmless, and a null array throws when
        /// Length is read.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool IsApplication(DtmMethodArgument arg, Applications[] apps)
        {
            Int32 application = arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
            bool result = false;

            for (int i = 0; i < apps.Length; i++)
            {
                if (application == (Int32)apps[i])
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Decides whether input type inp may be assigned for the current application. Most cases
        /// need ApprovalSil to equal none, and some inputs also need a minimum firmware version.
        /// Applications without a case, and inputs without a case inside their application, give
        /// false.
        /// </summary>
        [DtmFunction("Auswahl der möglichen Slaves")]
        [UsedVariables("ApplicationTypeSel,ApprovalSil")]
        [UsedFunctions("IsCompatibleVersion")]
        public bool IsPossibleInputForApplication(DtmMethodArgument arg, InputTypes inp)
        {
            bool result = false;
            string deviceTypeId = arg.Context.DeviceTypeId;
            // The application is cast from the raw integer. A value with no case here falls
            // through the switch and the method returns false.
            Applications application = (Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
            Int32 approvalSil = arg.Variables.GetVariable("ApprovalSil").ValueInt;

            // Example: level with ApprovalSil none and inp vapor returns true only if
            // IsCompatibleVersion("F") holds. With the same inputs but a SIL approval set, vapor
            // is not listed in the else branch and the result is false.
            switch (application)
            {
                case Applications.density:
                    {
                        if (approvalSil == (Int32)Approvals.none)
                        {
                            switch (inp)
                            {
                                case InputTypes.autoStandardize:
                                    result = true;
                                    break;
                                case InputTypes.xRay:
                                    result = true;
                                    break;
                                case InputTypes.temperature:
                                    result = true;
                                    break;
                                case InputTypes.norm:
                                    // The norm input becomes available for density only from
                                    // version J on.
                                    if (IsCompatibleVersion("J", arg.Variables))
                                    {
                                        result = true;
                                    }
                                    break;
                                case InputTypes.xRaySuppression:
                                    if (IsCompatibleVersion("K", arg.Variables))
                                    {
                                        result = true;
                                    }
                                    break;
                            }
                        }
                        break;
                    }
                case Applications.summationSlave:
                    {
                        if (approvalSil == (Int32)Approvals.none)
                        {
                            switch (inp)
                            {
                                case InputTypes.autoStandardize:
                                    result = true;
                                    break;
                                case InputTypes.xRaySuppression:
                                    if (IsCompatibleVersion("K", arg.Variables))
                                    {
                                        result = true;
                                    }
                                    break;
                            }
                        }
                        break;
                    }
                case Applications.massFlow:
                    {
                        if (approvalSil == (Int32)Approvals.none)
                        {
                            switch (inp)
                            {
                                // Vapor is listed explicitly but stays false for massFlow, so it
                                // behaves like an input that has no case.
                                case InputTypes.vapor:
                                    result = false;
                                    break;
                                case InputTypes.xRay:
                                    result = true;
                                    break;
                                case InputTypes.temperature:
                                    result = true;
                                    break;
                                case InputTypes.autoStandardize:
                                    if (IsCompatibleVersion("B", arg.Variables))
                                    {
                                        result = true;
                                    }
                                    break;
                                case InputTypes.flow:
                                    result = true;
                                    break;
                                case InputTypes.xRaySuppression:
                                    if (IsCompatibleVersion("K", arg.Variables))
                                    {
                                        result = true;
                                    }
                                    break;
                            }
                        }
                        break;
                    }
                case Applications.weighScale:
                    {
                        if (approvalSil == (Int32)Approvals.none)
                        {
                            switch (inp)
                            {
                                case InputTypes.summation:
                                    result = true;
                                    break;
                                case InputTypes.moist:
                                    if (IsCompatibleVersion("H", arg.Variables))
                                    {
                                        result = true;
                                    }
                                    break;
                                case InputTypes.processSpeed:
                                    result = true;
                                    break;
                                case InputTypes.norm:
                                    if (IsCompatibleVersion("J", arg.Variables))
                                    {
                                        result = true;
                                    }
                                    break;
                                case InputTypes.xRay:
                                    result = true;
                                    break;
                                case InputTypes.autoNullrate:
                                    if (IsCompatibleVersion("J", arg.Variables))
                                    {
                                        result = true;
                                    }
                                    break;
                            }
                        }
                        break;
                    }
                case Applications.pointLevel:
                    {
                        if (approvalSil == (Int32)Approvals.none)
                        {
                            switch (inp)
                            {
                                case InputTypes.xRay:
                                    result = true;
                                    break;
                                case InputTypes.xRaySuppression:
                                    if (IsCompatibleVersion("K", arg.Variables))
                                    {
                                        result = true;
                                    }
                                    break;
                            }
                        }
                        break;
                    }
                case Applications.level:
                    {
                        // Level is the only application with an else branch for a SIL approval. In
                        // that case only summation can be allowed, and only when the device class
                        // is soliAndFiber.
                        if (approvalSil == (Int32)Approvals.none)
                        {
                            switch (inp)
                            {
                                case InputTypes.summation:
                                    result = true;
                                    break;
                                case InputTypes.autoStandardize:
                                    result = true;
                                    break;
                                case InputTypes.xRay:
                                    result = true;
                                    break;
                                case InputTypes.vapor:
                                    if (IsCompatibleVersion("F", arg.Variables))
                                    {
                                        result = true;
                                    }
                                    break;
                                case InputTypes.norm:
                                    if (IsCompatibleVersion("J", arg.Variables))
                                    {
                                        result = true;
                                    }
                                    break;
                                case InputTypes.xRaySuppression:
                                    if (IsCompatibleVersion("K", arg.Variables))
                                    {
                                        result = true;
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            switch (inp)
                            {
                                case InputTypes.summation:
                                    // deviceTypeId from the context is used only here, to get the
                                    // device class for SIL-approved level devices.
                                    if (this.GetDeviceClass(deviceTypeId) == ProtracDeviceClass.soliAndFiber)
                                    {
                                        result = true;
                                    }
                                    else
                                    {
                                        result = false;
                                    }
                                    break;
                            }
                        }
                        break;
                    }
            }

            return result;
        }

        /// <summary>
        /// Lists the inputs that must be assigned: flow for massFlow and processSpeed for
        /// weighScale. Every other combination gives false. Under ApprovalSil none, both of these
        /// are also allowed by IsPossibleInputForApplication.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsMandatoryInputForApplication(DtmMethodArgument arg, InputTypes inp)
        {
            bool result = false;
            Applications application = (Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;

            switch (application)
            {
                case Applications.massFlow:
                    if (inp == InputTypes.flow)
                    {
                        result = true;
                    }
                    break;
                case Applications.weighScale:
                    if (inp == InputTypes.processSpeed)
                    {
                        result = true;
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Takes the enum directly instead of reading a variable. It returns true for eight kinds
        /// (density, densitySlave, pointLevel, pointLevelSlave, weighScale, weighScaleSumSlave,
        /// xRayAlarm and vaporCompensation) and false for everything else.
        /// StandardizationValueDensityVisible uses it as its first gate.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool CheckForDensityApp(ProTracFunctions.Applications application)
        {
            switch (application)
            {
                case Applications.density:
                    return true;
                case Applications.densitySlave:
                    return true;
                case Applications.pointLevel:
                    return true;
                case Applications.weighScale:
                    return true;
                case Applications.xRayAlarm:
                    return true;
                case Applications.pointLevelSlave:
                    return true;
                case Applications.vaporCompensation:
                    return true;
                case Applications.weighScaleSumSlave:
                    return true;
                default:
                    return false;
            }
        }
    }
}
