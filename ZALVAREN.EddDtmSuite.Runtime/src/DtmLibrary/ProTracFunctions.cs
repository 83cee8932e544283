/*
 * Decides, from device variables read by name through arg.Variables.GetVariable, which parameters,
 * pages, channels and live values the device user interface should show, and whether a shared
 * digital or analog input is still free for a given function. Each method reads integer selector
 * codes such as ApplicationTypeSel, InpProcessSpeed, InpFlow or the various output flags, and
 * returns a bool. The composite checks build on the simpler ones. For example, IsDigitalInputUsed
 * combines the frequency and switching checks, and the HART and channel variants add IsHart, IsPa,
 * IsFf or IsChannelActiv from elsewhere in the partial class. Nothing is cached or stored between
 * calls, so every result reflects the variable values at the moment of the call, and the methods
 * can be called in any order.
 */
#region Usings


#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class ProTracFunctions : PlicsMethods
    {
        /// <summary>
        /// Returns true only when PointLevelAdjustMode is exactly 0. Any other value, including the
        /// 1 checked by PointLevelCountRateMaxVisible, hides the parameter.
        /// </summary>
        [DtmFunction("Parameter nur bei 1-Punktabgleich anzeigen")]
        [UsedVariables("PointLevelAdjustMode")]
        [UsedFunctions("")]
        public bool PointLevelPercentDeltaiVisible(DtmMethodArgument arg)
        {
            // Starts as false so that an unexpected adjust-mode value hides the parameter instead
            // of showing it.
            bool ret = false;

            if (arg.Variables.GetVariable("PointLevelAdjustMode").ValueInt == 0)
            {
                ret = true;
            }

            return ret;
        }


        /// <summary>
        /// Mirror of PointLevelPercentDeltaiVisible, true only for mode 1. For modes 0 and 1
        /// exactly one of the two helpers is true; for any other value neither is.
        /// </summary>
        [DtmFunction("Parameter nur bei 2-Punktabgleich anzeigen")]
        [UsedVariables("PointLevelAdjustMode")]
        [UsedFunctions("")]
        public bool PointLevelCountRateMaxVisible(DtmMethodArgument arg)
        {
            bool ret = false;

            if (arg.Variables.GetVariable("PointLevelAdjustMode").ValueInt == 1)
            {
                ret = true;
            }

            return ret;
        }


        /// <summary>
        /// Checks whether the single digital input can be given to the function named by mode.
        /// Every other function that currently claims the input clears the result, while the block
        /// for the asking function itself is skipped, so its own selection never blocks it.
        /// Example: with InpXRayDig = 1 and all other selectors off, mode inpDigXRay gives true but
        /// mode inpDigAS gives false.
        /// </summary>
        [DtmFunction("Abfrage, ob der eine digitale Eingang schon verwendet ist")]
        [UsedVariables("InpXRayDig,InpAutostandardizeDig,InpProcessSpeed,InpFlow")]
        [UsedFunctions("")]
        public bool IsDigitalInputFree(enDigInput mode, DtmMethodArgument arg)
        {
            // Starts as true and each block below can only set it to false, so the result is the
            // AND of all checks and their order does not matter.
            bool ret = true;

            // The X-ray function claims the input when InpXRayDig is 1.
            if (mode != enDigInput.inpDigXRay)
            {
                if (arg.Variables.GetVariable("InpXRayDig").ValueInt == 1)
                {
                    ret = false;
                }
            }

            // Autostandardization claims the input when InpAutostandardizeDig is 1.
            if (mode != enDigInput.inpDigAS)
            {
                if (arg.Variables.GetVariable("InpAutostandardizeDig").ValueInt == 1)
                {
                    ret = false;
                }
            }

            if (mode != enDigInput.inpDigBS)
            {
                // Process speed claims the input for any value above 1. That covers both 2 (tested
                // as frequency use in IsDigitalInputFrequencyUsed) and 3 (tested as switching use
                // in IsDigitalInputSwitchingUsed), whereas the other checks match a single value.
                if (arg.Variables.GetVariable("InpProcessSpeed").ValueInt > 1)
                {
                    ret = false;
                }
            }

            // Only InpFlow value 2 counts here, the same value IsDigitalInputFrequencyFlow treats
            // as frequency use. Value 1 is handled as an analog claim in IsAnalogInputFree.
            if (mode != enDigInput.inpDigFlow)
            {
                if (arg.Variables.GetVariable("InpFlow").ValueInt == 2)
                {
                    ret = false;
                }
            }

            // An OptAutoNullrate of 1 claims the input, the same condition
            // IsDigitalInputSwitchingUsed counts as switching use.
            if (mode != enDigInput.inpDigAutoNullRate)
            {
                if (arg.Variables.GetVariable("OptAutoNullrate").ValueInt == 1)
                {
                    ret = false;
                }
            }

            return ret;
        }


        /// <summary>
        /// Only application codes 1, 2, 4 and 5 can report the digital input as used. For them the
        /// result is the OR of the frequency and switching checks. Codes 0, 3 and 6 to 10, and any
        /// unlisted value, return false without evaluating either helper.
        /// </summary>
        [DtmFunction("Abfrage, ob der eine digitale Eingang als Schalteingang verwendet wird")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("IsDigitalInputFrequencyUsed,IsDigitalInputSwitchingUsed")]
        public bool IsDigitalInputUsed(DtmMethodArgument arg)
        {
            bool ret = false;

            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 1: // Level
                case 2: // Density
                case 4: // Massflow
                case 5: // Weighscale
                    // Both helpers run even when the first one already returns true. Only the
                    // combined result matters, so the second call adds no effect beyond its reads.
                    if (true == IsDigitalInputFrequencyUsed(arg))
                    {
                        ret = true;
                    }
                    if (true == IsDigitalInputSwitchingUsed(arg))
                    {
                        ret = true;
                    }
                    break;

                case 0: // Standard
                case 3: // PointLevel
                case 6: // SummationSlave
                case 7: // XRay
                case 8: // StdSlave
                case 9: // VaporSlave
                case 10: // WeighScaleSumSlave
                    break;
            }

            return ret;
        }


        /// <summary>
        /// True when the flow input is visible with InpFlow = 2, or the process speed input is
        /// visible with InpProcessSpeed = 2. A value of 2 on an input whose visibility helper
        /// returns false is ignored. The result equals IsDigitalInputFrequencyFlow OR
        /// IsDigitalInputFrequencyProcessSpeed.
        /// </summary>
        [DtmFunction("Abfrage, ob der eine digitale Eingang als Frequenzeingang verwendet wird")]
        [UsedVariables("InpFlow,InpProcessSpeed")]
        [UsedFunctions("InpFlowMeterVisible,InpProcessSpeedVisible")]
        public bool IsDigitalInputFrequencyUsed(DtmMethodArgument arg)
        {
            bool ret = false;

            if (true == InpFlowMeterVisible(arg))
            {
                if (arg.Variables.GetVariable("InpFlow").ValueInt == 2)
                {
                    ret = true;
                }
            }
            if (true == InpProcessSpeedVisible(arg))
            {
                if (arg.Variables.GetVariable("InpProcessSpeed").ValueInt == 2)
                {
                    ret = true;
                }
            }

            return ret;
        }


        /// <summary>
        /// Flow half of IsDigitalInputFrequencyUsed, with the same visibility gate and the same
        /// value 2.
        /// </summary>
        [DtmFunction("Abfrage, ob der digitale Eingang als Frequenzeingang für Durchfluss verwendet wird")]
        [UsedVariables("InpFlow")]
        [UsedFunctions("InpFlowMeterVisible")]
        public bool IsDigitalInputFrequencyFlow(DtmMethodArgument arg)
        {
            bool ret = false;

            if (true == InpFlowMeterVisible(arg))
            {
                if (arg.Variables.GetVariable("InpFlow").ValueInt == 2)
                {
                    ret = true;
                }
            }

            return ret;
        }


        /// <summary>
        /// Process speed half of IsDigitalInputFrequencyUsed; InpProcessSpeed 2 is described in
        /// ProcessSpeedDigitalInputVisible as the frequency input selection.
        /// </summary>
        [DtmFunction("Abfrage, ob der digitale Eingang als Frequenzeingang für Prozessgeschwindigkeit verwendet wird")]
        [UsedVariables("InpProcessSpeed")]
        [UsedFunctions("InpProcessSpeedVisible")]
        public bool IsDigitalInputFrequencyProcessSpeed(DtmMethodArgument arg)
        {
            bool ret = false;

            if (true == InpProcessSpeedVisible(arg))
            {
                if (arg.Variables.GetVariable("InpProcessSpeed").ValueInt == 2)
                {
                    ret = true;
                }
            }

            return ret;
        }


        /// <summary>
        /// Counts four sources of switching use: X-ray digital, autostandardize digital, process
        /// speed value 3, and the auto null rate option. Only the process speed source is gated by
        /// a visibility helper; the other three count whatever application is selected.
        /// </summary>
        [DtmFunction("Abfrage, ob der eine digitale Eingang als Schalteingang verwendet wird")]
        [UsedVariables("InpXRayDig,InpAutostandardizeDig,InpProcessSpeed")]
        [UsedFunctions("InpProcessSpeedVisible")]
        public bool IsDigitalInputSwitchingUsed(DtmMethodArgument arg)
        {
            bool ret = false;

            // Each condition below only sets the result to true, so the result is the OR of the
            // four conditions and their order does not matter.
            if (arg.Variables.GetVariable("InpXRayDig").ValueInt == 1)
            {
                ret = true;
            }

            if (arg.Variables.GetVariable("InpAutostandardizeDig").ValueInt == 1)
            {
                ret = true;
            }

            if (true == InpProcessSpeedVisible(arg))
            {
                // InpProcessSpeed 3 is the line down contact selection named in
                // ProcessSpeedStopModeVisible.
                if (arg.Variables.GetVariable("InpProcessSpeed").ValueInt == 3)
                {
                    ret = true;
                }
            }

            if (arg.Variables.GetVariable("OptAutoNullrate").ValueInt == 1)
            {
                ret = true;
            }

            return ret;
        }


        /// <summary>
        /// These single-type checks compare ApplicationTypeSel with one Applications member cast to
        /// int. Their agreement with the numeric cases in the switch statements of this class
        /// therefore depends on that enum's values.
        /// </summary>
        [DtmFunction("Abfrage, ob eine Dichteanwendung ausgewählt ist")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool IsApplicationDensity(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == (int)Applications.density);
        }


        [DtmFunction("Abfrage, ob eine Massenstromanwendung ausgewählt ist")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool IsApplicationWeighScale(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == (int)Applications.weighScale);
        }


        [DtmFunction("Abfrage, ob eine MassenstromanwendungSum ausgewählt ist")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool IsApplicationWeighScaleSumSlave(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == (int)Applications.weighScaleSumSlave);
        }


        [DtmFunction("Abfrage, ob eine Grenzstanderfassung ausgewählt ist")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool IsApplicationPointLevel(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == (int)Applications.pointLevel);
        }


        [DtmFunction("Abfrage, ob eine Istwertkorrektur ausgewählt ist")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool IsApplicationStdSlave(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == (int)Applications.stdSlave);
        }


        /// <summary>
        /// Logical complement of IsApplicationStdSlaveOrPointLevel. The nested ifs call
        /// IsApplicationStdSlave only when the PointLevel check is false.
        /// </summary>
        [DtmFunction("Abfrage, ob werder PointLevel noch StdSlave ausgewählt ist")]
        [UsedVariables("")]
        [UsedFunctions("IsApplicationPointLevel,IsApplicationStdSlave")]
        public bool IsApplicationNotStdSlaveOrPointLevel(DtmMethodArgument arg)
        {
            bool ret = false;

            if (false == IsApplicationPointLevel(arg))
            {
                if (false == IsApplicationStdSlave(arg))
                {
                    ret = true;
                }
            }

            return ret;
        }


        /// <summary>
        /// True when either type matches. The || skips the StdSlave read once PointLevel is true.
        /// </summary>
        [DtmFunction("Abfrage, ob PointLevel oder StdSlave ausgewählt ist")]
        [UsedVariables("")]
        [UsedFunctions("IsApplicationPointLevel,IsApplicationStdSlave")]
        public bool IsApplicationStdSlaveOrPointLevel(DtmMethodArgument arg)
        {
            bool ret = false;

            if (IsApplicationPointLevel(arg) ||
                IsApplicationStdSlave(arg))
            {
                ret = true;
            }

            return ret;
        }


        [DtmFunction("Abfrage, ob Massedurchfluss aktiv ist")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool IsApplicationMassFlow(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == (int)Applications.massFlow);
        }


        /// <summary>
        /// Exact negation of IsApplicationMassFlow, so any application code other than mass flow,
        /// including unknown codes, returns true.
        /// </summary>
        [DtmFunction("Abfrage, ob Massedurchfluss nicht aktiv ist")]
        [UsedVariables("")]
        [UsedFunctions("IsApplicationMassFlow")]
        public bool IsApplicationNotMassFlow(DtmMethodArgument arg)
        {
            return !IsApplicationMassFlow(arg);
        }


        [DtmFunction("Abfrage, ob Level aktiv ist")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool IsApplicationLevel(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == (int)Applications.level);
        }


        [DtmFunction("Abfrage, ob summationSlave aktiv ist")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool IsApplicationSummationSlave(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == (int)Applications.summationSlave);
        }


        /// <summary>
        /// Both conditions must hold. Because &amp;&amp; short-circuits, SsSlaveOutput is read only
        /// when the summation slave application is selected.
        /// </summary>
        [DtmFunction("Abfrage, ob summationSlave aktiv ist und Ausgänge aktiviert")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool IsApplicationSummationSlaveWithOutput(DtmMethodArgument arg)
        {
            return (IsApplicationSummationSlave(arg) && (arg.Variables.GetVariable("SsSlaveOutput").ValueInt == 1));
        }


        [DtmFunction("Abfrage, ob Dampfkompensation aktiv ist")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool IsApplicationVaporCompensation(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == (int)Applications.vaporCompensation);
        }


        /// <summary>
        /// Same pattern as the summation slave variant, but with VaporSlaveOutput. The output flag
        /// must be exactly 1.
        /// </summary>
        [DtmFunction("Abfrage, ob Dampfkompensation aktiv ist und Ausgänge aktiviert")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("IsApplicationVaporCompensation")]
        public bool IsApplicationVaporCompensationWithOutput(DtmMethodArgument arg)
        {
            return (IsApplicationVaporCompensation(arg) && (arg.Variables.GetVariable("VaporSlaveOutput").ValueInt == 1));
        }


        [DtmFunction("Abfrage, ob xRayAlarm aktiv ist")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool IsApplicationXRayAlarm(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == (int)Applications.xRayAlarm);
        }


        /// <summary>
        /// Any non-zero OptNormCompensation counts as used, not just 1.
        /// </summary>
        [DtmFunction("Abfrage, ob Eingang Norm-Compensation aktiv ist")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool IsInputNormCompensationUsed(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("OptNormCompensation").ValueInt != 0);
        }


        /// <summary>
        /// Reads ApplicationTypeSel up to three times and returns true on the first match among
        /// summation slave, density and mass flow.
        /// </summary>
        [DtmFunction("Abfrage, die Anwendung Summation,Density oder MassFlow ist")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool IsApplicationSummationDensityMassFlow(DtmMethodArgument arg)
        {
            return ((arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == (int)Applications.summationSlave) ||
                    (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == (int)Applications.density) ||
                    (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == (int)Applications.massFlow));
        }


        /// <summary>
        /// Decides whether the analog input is in use, based on the application. Density and mass
        /// flow use it for temperature compensation or an analog flow input, and weigh scale uses
        /// it for an analog process speed or moisture input. Example: type 5 with InpProcessSpeed 1
        /// gives true, while type 2 with the same settings gives false unless OptTempcomp or
        /// InpFlow is 1. Codes 0 and 3 have no case and fall through to false like the listed ones.
        /// </summary>
        [DtmFunction("Abfrage, ob ein analoger Eingang verwendet wird")]
        [UsedVariables("ApplicationTypeSel,OptTempcomp,InpFlow,InpProcessSpeed,InpMoist")]
        [UsedFunctions("")]
        public bool IsAnalogInputUsed(DtmMethodArgument arg)
        {
            bool ret = false;

            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 2: // Density
                case 4: // Massflow
                    if ((arg.Variables.GetVariable("OptTempcomp").ValueInt == 1) ||
                        (arg.Variables.GetVariable("InpFlow").ValueInt == 1))
                    {
                        ret = true;
                    }
                    break;

                case 5: // Weighscale
                    if ((arg.Variables.GetVariable("InpProcessSpeed").ValueInt == 1) ||
                        (arg.Variables.GetVariable("InpMoist").ValueInt == 1))
                    {
                        ret = true;
                    }
                    break;

                case 1: // Level
                case 6: // SummationSlave
                case 7: // XRay
                case 8: // StdSlave
                case 9: // VaporSlave
                case 10: // WeighScaleSumSlave
                    break;

            }

            return ret;
        }


        /// <summary>
        /// Types 0, 1, 2, 4 and 5 always show the process value. Slave types 6, 9 and 10 show it
        /// only when their own output flag is exactly 1. Types 3, 7, 8 and any unknown code return
        /// false.
        /// </summary>
        [DtmFunction("Abfrage, ob der Prozesswert angezeigt werden soll")]
        [UsedVariables("ApplicationTypeSel,SsSlaveOutput,VaporSlaveOutput,WeighScaleSumSlaveOutput")]
        [UsedFunctions("")]
        public bool ProcessValueUsed(DtmMethodArgument arg)
        {
            bool ret = false;

            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 0: // Standard
                case 1: // Level
                case 2: // Density
                case 4: // Massflow
                case 5: // Weighscale
                    ret = true;
                    break;

                case 6: // SummationSlave
                    if (arg.Variables.GetVariable("SsSlaveOutput").ValueInt == 1)
                    {
                        ret = true;
                    }
                    break;

                case 9: // VaporSlave
                    if (arg.Variables.GetVariable("VaporSlaveOutput").ValueInt == 1)
                    {
                        ret = true;
                    }
                    break;

                case 10: // WeighScaleSumSlave
                    if (arg.Variables.GetVariable("WeighScaleSumSlaveOutput").ValueInt == 1)
                    {
                        ret = true;
                    }
                    break;
            }

            return ret;
        }


        /// <summary>
        /// Level-focused subset of ProcessValueUsed: Standard and Level always, SummationSlave only
        /// with SsSlaveOutput = 1, everything else false.
        /// </summary>
        [DtmFunction("Abfrage, ob der Prozesswert angezeigt werden soll")]
        [UsedVariables("ApplicationTypeSel,SsSlaveOutput")]
        [UsedFunctions("")]
        public bool ProcessValueLevelUsed(DtmMethodArgument arg)
        {
            bool ret = false;

            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 0: // Standard
                case 1: // Level
                    ret = true;
                    break;

                case 6: // SummationSlave
                    if (arg.Variables.GetVariable("SsSlaveOutput").ValueInt == 1)
                    {
                        ret = true;
                    }
                    break;
            }

            return ret;
        }


        /// <summary>
        /// Density-focused subset: Standard, Density and Massflow always, VaporSlave only with
        /// VaporSlaveOutput = 1. The explicit Level and PointLevel cases give false, the same as
        /// any unlisted code.
        /// </summary>
        [DtmFunction("Anwendung Density: Abfrage, ob der Prozesswert angezeigt werden soll")]
        [UsedVariables("ApplicationTypeSel,VaporSlaveOutput")]
        [UsedFunctions("")]
        public bool ProcessValueDensityUsed(DtmMethodArgument arg)
        {
            bool ret = false;

            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 0: // Standard
                case 2: // Density
                case 4: // Massflow
                    ret = true;
                    break;

                case 9: // VaporSlave
                    if (arg.Variables.GetVariable("VaporSlaveOutput").ValueInt == 1)
                    {
                        ret = true;
                    }
                    break;

                case 1: // Level
                case 3: // PointLevel
                    break;
            }

            return ret;
        }


        /// <summary>
        /// Weigh-scale-focused subset: Standard and Weighscale always, WeighScaleSumSlave only with
        /// its output flag set to 1.
        /// </summary>
        [DtmFunction("Anwendung WeighScale: Abfrage, ob der Prozesswert angezeigt werden soll")]
        [UsedVariables("ApplicationTypeSel,WeighScaleSumSlaveOutput")]
        [UsedFunctions("")]
        public bool ProcessValueWeighScaleUsed(DtmMethodArgument arg)
        {
            bool ret = false;

            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 0: // Standard
                case 5: // Weighscale
                    ret = true;
                    break;

                case 10: // WeighScaleSumSlave
                    if (arg.Variables.GetVariable("WeighScaleSumSlaveOutput").ValueInt == 1)
                    {
                        ret = true;
                    }
                    break;
            }

            return ret;
        }


        /// <summary>
        /// AND of ProcessValueUsed and IsHart. Because of short-circuiting, IsHart is evaluated
        /// only when the process value would be shown at all.
        /// </summary>
        [DtmFunction("Abfrage, ob der Prozesswert angezeigt werden soll(bei Hart)")]
        [UsedVariables("")]
        [UsedFunctions("ProcessValueUsed,IsHart")]
        public bool ProcessValueHartUsed(DtmMethodArgument arg)
        {
            bool ret = false;

            if (ProcessValueUsed(arg) &&
                IsHart(arg))
            {
                ret = true;
            }

            return ret;
        }


        /// <summary>
        /// True only for a HART device with the mass flow application; IsHart is checked first.
        /// </summary>
        [DtmFunction("Abfrage, ob die Dichte angezeigt werden soll(bei Hart)")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("IsHart")]
        public bool DensityValueHartUsed(DtmMethodArgument arg)
        {
            bool ret = false;

            if (IsHart(arg) &&
                (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == (int)Applications.massFlow))
            {
                ret = true;
            }

            return ret;
        }


        /// <summary>
        /// Same shape as DensityValueHartUsed, but it requires the weigh scale application.
        /// </summary>
        [DtmFunction("Abfrage, ob die Dichte angezeigt werden soll(bei Hart)")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("IsHart")]
        public bool ProcessSpeedValueHartUsed(DtmMethodArgument arg)
        {
            bool ret = false;

            if (IsHart(arg) &&
                (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == (int)Applications.weighScale))
            {
                ret = true;
            }

            return ret;
        }


        /// <summary>
        /// True only when the device is HART and the temperature input is visible; the visibility
        /// helper runs only if IsHart returns true.
        /// </summary>
        [DtmFunction("Abfrage, ob die Temperatur angezeigt werden soll(bei Hart)")]
        [UsedVariables("")]
        [UsedFunctions("IsHart,InpTemperatureVisible")]
        public bool TemperatureValueHartUsed(DtmMethodArgument arg)
        {
            bool ret = false;

            if (IsHart(arg) &&
                InpTemperatureVisible(arg))
            {
                ret = true;
            }

            return ret;
        }


        /// <summary>
        /// Channels are only relevant for PA or FF devices. For any other device the method returns
        /// false without reading ChannelAvailable.
        /// </summary>
        [DtmFunction("Abfrage, ob die Channel 1 angezeigt werden soll(bei Pa/Ff)")]
        [UsedVariables("ChannelAvailable")]
        [UsedFunctions("IsPa,IsFf,IsChannelActiv")]
        public bool Ch01Used(DtmMethodArgument arg)
        {
            // Zero-based channel index passed to IsChannelActiv; channel 1 maps to 0. The ten
            // ChNNUsed methods differ only in this value, which is always the display number minus
            // one.
            int ch = 0;
            bool ret = false;

            if (IsPa(arg) ||
                IsFf(arg))
            {
                // The raw integer of ChannelAvailable is passed unchanged, so IsChannelActiv alone
                // decides how the index is matched against it.
                if (true == IsChannelActiv(arg.Variables.GetVariable("ChannelAvailable").ValueInt, ch))
                {
                    ret = true;
                }
            }

            return ret;
        }


        [DtmFunction("Abfrage, ob die Channel 2 angezeigt werden soll(bei Pa/Ff)")]
        [UsedVariables("ChannelAvailable")]
        [UsedFunctions("IsPa,IsFf,IsChannelActiv")]
        public bool Ch02Used(DtmMethodArgument arg)
        {
            // Index 1 selects the second channel; otherwise identical to Ch01Used.
            int ch = 1;
            bool ret = false;

            if (IsPa(arg) ||
                IsFf(arg))
            {
                if (true == IsChannelActiv(arg.Variables.GetVariable("ChannelAvailable").ValueInt, ch))
                {
                    ret = true;
                }
            }

            return ret;
        }


        [DtmFunction("Abfrage, ob die Channel 3 angezeigt werden soll(bei Pa/Ff)")]
        [UsedVariables("ChannelAvailable")]
        [UsedFunctions("IsPa,IsFf,IsChannelActiv")]
        public bool Ch03Used(DtmMethodArgument arg)
        {
            // Index 2 for the third channel.
            int ch = 2;
            bool ret = false;

            if (IsPa(arg) ||
                IsFf(arg))
            {
                if (true == IsChannelActiv(arg.Variables.GetVariable("ChannelAvailable").ValueInt, ch))
                {
                    ret = true;
                }
            }

            return ret;
        }


        [DtmFunction("Abfrage, ob die Channel 4 angezeigt werden soll(bei Pa/Ff)")]
        [UsedVariables("ChannelAvailable")]
        [UsedFunctions("IsPa,IsFf,IsChannelActiv")]
        public bool Ch04Used(DtmMethodArgument arg)
        {
            // Index 3 for the fourth channel.
            int ch = 3;
            bool ret = false;

            if (IsPa(arg) ||
                IsFf(arg))
            {
                if (true == IsChannelActiv(arg.Variables.GetVariable("ChannelAvailable").ValueInt, ch))
                {
                    ret = true;
                }
            }

            return ret;
        }


        [DtmFunction("Abfrage, ob die Channel 5 angezeigt werden soll(bei Pa/Ff)")]
        [UsedVariables("ChannelAvailable")]
        [UsedFunctions("IsPa,IsFf,IsChannelActiv")]
        public bool Ch05Used(DtmMethodArgument arg)
        {
            // Index 4 for the fifth channel.
            int ch = 4;
            bool ret = false;

            if (IsPa(arg) ||
                IsFf(arg))
            {
                if (true == IsChannelActiv(arg.Variables.GetVariable("ChannelAvailable").ValueInt, ch))
                {
                    ret = true;
                }
            }

            return ret;
        }


        [DtmFunction("Abfrage, ob die Channel 6 angezeigt werden soll(bei Pa/Ff)")]
        [UsedVariables("ChannelAvailable")]
        [UsedFunctions("IsPa,IsFf,IsChannelActiv")]
        public bool Ch06Used(DtmMethodArgument arg)
        {
            // Index 5 for the sixth channel.
            int ch = 5;
            bool ret = false;

            if (IsPa(arg) ||
                IsFf(arg))
            {
                if (true == IsChannelActiv(arg.Variables.GetVariable("ChannelAvailable").ValueInt, ch))
                {
                    ret = true;
                }
            }

            return ret;
        }


        [DtmFunction("Abfrage, ob die Channel 7 angezeigt werden soll(bei Pa/Ff)")]
        [UsedVariables("ChannelAvailable")]
        [UsedFunctions("IsPa,IsFf,IsChannelActiv")]
        public bool Ch07Used(DtmMethodArgument arg)
        {
            // Index 6 for the seventh channel.
            int ch = 6;
            bool ret = false;

            if (IsPa(arg) ||
                IsFf(arg))
            {
                if (true == IsChannelActiv(arg.Variables.GetVariable("ChannelAvailable").ValueInt, ch))
                {
                    ret = true;
                }
            }

            return ret;
        }


        [DtmFunction("Abfrage, ob die Channel 8 angezeigt werden soll(bei Pa/Ff)")]
        [UsedVariables("ChannelAvailable")]
        [UsedFunctions("IsPa,IsFf,IsChannelActiv")]
        public bool Ch08Used(DtmMethodArgument arg)
        {
            // Index 7 for the eighth channel.
            int ch = 7;
            bool ret = false;

            if (IsPa(arg) ||
                IsFf(arg))
            {
                if (true == IsChannelActiv(arg.Variables.GetVariable("ChannelAvailable").ValueInt, ch))
                {
                    ret = true;
                }
            }

            return ret;
        }


        [DtmFunction("Abfrage, ob die Channel 9 angezeigt werden soll(bei Pa/Ff)")]
        [UsedVariables("ChannelAvailable")]
        [UsedFunctions("IsPa,IsFf,IsChannelActiv")]
        public bool Ch09Used(DtmMethodArgument arg)
        {
            // Index 8 for the ninth channel.
            int ch = 8;
            bool ret = false;

            if (IsPa(arg) ||
                IsFf(arg))
            {
                if (true == IsChannelActiv(arg.Variables.GetVariable("ChannelAvailable").ValueInt, ch))
                {
                    ret = true;
                }
            }

            return ret;
        }


        [DtmFunction("Abfrage, ob die Channel 10 angezeigt werden soll(bei Pa/Ff)")]
        [UsedVariables("ChannelAvailable")]
        [UsedFunctions("IsPa,IsFf,IsChannelActiv")]
        public bool Ch10Used(DtmMethodArgument arg)
        {
            // Index 9 for the tenth channel, the highest index these methods pass.
            int ch = 9;
            bool ret = false;

            if (IsPa(arg) ||
                IsFf(arg))
            {
                if (true == IsChannelActiv(arg.Variables.GetVariable("ChannelAvailable").ValueInt, ch))
                {
                    ret = true;
                }
            }

            return ret;
        }


        /// <summary>
        /// Decides whether the relay output value is shown. Types 0, 1, 2, 4 and 5 always show it.
        /// Slave types 6, 9 and 10 follow their output flags. XRay (7) and unknown codes return
        /// false.
        /// </summary>
        [DtmFunction("Abfrage, ob der Relaisausgang angezeigt werden soll")]
        [UsedVariables("ApplicationTypeSel,SsSlaveOutput,VaporSlaveOutput,WeighScaleSumSlaveOutput")]
        [UsedFunctions("")]
        public bool RelayValueUsed(DtmMethodArgument arg)
        {
            bool ret = false;

            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 0: // Standard
                case 1: // Level
                case 2: // Density
                case 4: // Massflow
                case 5: // Weighscale
                    ret = true;
                    break;

                case 3: // PointLevel
                case 8: // StdSlave
                    // PointLevel and StdSlave show the relay value only when the version check
                    // fails. SwitchingStateValueUsed applies the opposite test to these two
                    // applications, so for them one display is chosen over the other by the "J"
                    // compatibility result.
                    if (false == IsCompatibleVersion("J", arg.Variables))
                    {
                        ret = true;
                    }
                    break;

                case 6: // SummationSlave
                    if (arg.Variables.GetVariable("SsSlaveOutput").ValueInt == 1)
                    {
                        ret = true;
                    }
                    break;

                case 9: // VaporSlave
                    if (arg.Variables.GetVariable("VaporSlaveOutput").ValueInt == 1)
                    {
                        ret = true;
                    }
                    break;

                case 10: // WeighScaleSumSlave
                    if (arg.Variables.GetVariable("WeighScaleSumSlaveOutput").ValueInt == 1)
                    {
                        ret = true;
                    }
                    break;
            }

            return ret;
        }


        /// <summary>
        /// True only when PointLevel or StdSlave is selected and IsCompatibleVersion("J") is true.
        /// The version check runs only after the application check passes.
        /// </summary>
        [DtmFunction("Abfrage, ob der Schaltzustand angezeigt werden soll")]
        [UsedVariables("")]
        [UsedFunctions("IsApplicationStdSlaveOrPointLevel")]
        public bool SwitchingStateValueUsed(DtmMethodArgument arg)
        {
            bool ret = false;

            if (IsApplicationStdSlaveOrPointLevel(arg) &&
                IsCompatibleVersion("J", arg.Variables))
            {
                ret = true;
            }

            return ret;
        }


        /// <summary>
        /// Decides whether the current output is shown. The bus type parsed from the SubDeviceType
        /// string is checked first, and only the three Plics bus types reach the application
        /// switch. Any other bus type returns false whatever application is selected.
        /// </summary>
        [DtmFunction("Abfrage, ob der Stromausgang angezeigt werden soll")]
        [UsedVariables("SubDeviceType,ApplicationTypeSel,SsSlaveOutput,XRaySlaveOutput,VaporSlaveOutput,WeighScaleSumSlaveOutput")]
        [UsedFunctions("")]
        public bool CurrentValueUsed(DtmMethodArgument arg)
        {
            bool ret = false;

            // A new ZalvarenSubDeviceId is built from the string value on every call; only its
            // BusType is used here.
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

            switch (subDeviceId.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.PlicsHost:
                case ZalvarenSubDeviceId.BusTypes.PlicsSlave:
                case ZalvarenSubDeviceId.BusTypes.PlicsExt:
                    switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
                    {
                        // Unlike RelayValueUsed, PointLevel (3) and StdSlave (8) always show the
                        // current output, with no version check.
                        case 0: // Standard
                        case 1: // Level
                        case 2: // Density
                        case 3: // PointLevel
                        case 4: // Massflow
                        case 5: // Weighscale
                        case 8: // StdSlave
                            ret = true;
                            break;

                        case 6: // SummationSlave
                            if (arg.Variables.GetVariable("SsSlaveOutput").ValueInt == 1)
                            {
                                ret = true;
                            }
                            break;

                        // XRay is the only application gated by XRaySlaveOutput. In the other
                        // display checks of this class XRay never shows a value.
                        case 7: // XRay
                            if (arg.Variables.GetVariable("XRaySlaveOutput").ValueInt == 1)
                            {
                                ret = true;
                            }
                            break;

                        case 9: // VaporSlave
                            if (arg.Variables.GetVariable("VaporSlaveOutput").ValueInt == 1)
                            {
                                ret = true;
                            }
                            break;

                        case 10: // WeighScaleSumSlave
                            if (arg.Variables.GetVariable("WeighScaleSumSlaveOutput").ValueInt == 1)
                            {
                                ret = true;
                            }
                            break;
                    }
                    break;
            }

            return ret;
        }


        /// <summary>
        /// AND of CurrentValueUsed and IsHart. The bus type and application logic run first, and
        /// IsHart is called only when they succeed.
        /// </summary>
        [DtmFunction("Abfrage, ob der Stromausgang angezeigt werden soll (HART)")]
        [UsedVariables("")]
        [UsedFunctions("CurrentValueUsed,IsHart")]
        public bool CurrentValueHartUsed(DtmMethodArgument arg)
        {
            bool ret = false;

            if (CurrentValueUsed(arg) &&
                IsHart(arg))
            {
                ret = true;
            }

            return ret;
        }


        /// <summary>
        /// Analog counterpart of IsDigitalInputFree. It starts as true, every other function that
        /// claims the analog input clears it, and the asking function's own block is skipped.
        /// Example: OptTempcomp = 1 gives true for mode inpAnalogTC but false for mode
        /// inpAnalogFlow.
        /// </summary>
        [DtmFunction("Abfrage, ob der analoge Eingang schon verwendet ist")]
        [UsedVariables("InpProcessSpeed,InpFlow,InpMoist,OptMoistcomp,OptTempcomp")]
        [UsedFunctions("InpFlowMeterVisible")]
        public bool IsAnalogInputFree(enAnalogInput mode, DtmMethodArgument arg)
        {
            bool ret = true;

            // InpProcessSpeed 1 is the analog (4...20 mA) selection named in
            // ProcessSpeedAnalogInputVisible. Unlike the flow check below, it is not gated by a
            // visibility helper.
            if (mode != enAnalogInput.inpAnalogBS)
            {
                if (arg.Variables.GetVariable("InpProcessSpeed").ValueInt == 1)
                {
                    ret = false;
                }
            }

            if (mode != enAnalogInput.inpAnalogFlow)
            {
                // The flow claim counts only while the flow input is visible, matching the gate
                // used in the digital frequency checks.
                if (true == InpFlowMeterVisible(arg))
                {
                    if (arg.Variables.GetVariable("InpFlow").ValueInt == 1)
                    {
                        ret = false;
                    }
                }
            }

            if (mode != enAnalogInput.inpAnalogMoist)
            {
                // Moisture claims the input only when both OptMoistcomp and InpMoist are 1;
                // InpMoist = 1 with the option off does not count.
                if (arg.Variables.GetVariable("OptMoistcomp").ValueInt == 1)
                {
                    if (arg.Variables.GetVariable("InpMoist").ValueInt == 1)
                    {
                        ret = false;
                    }
                }
            }

            if (mode != enAnalogInput.inpAnalogTC)
            {
                // Temperature compensation has no separate input selector: enabling OptTempcomp
                // alone claims the analog input.
                if (arg.Variables.GetVariable("OptTempcomp").ValueInt == 1)
                {
                    ret = false;
                }
            }

            return ret;
        }


        /// <summary>
        /// Per these descriptions, the InpProcessSpeed codes are 0 none (constant speed), 1 analog,
        /// 2 frequency and 3 line down contact. This method is true for 0 or 3, and
        /// ProcessSpeedPvVisible is true for 1 or 2. Each code from 0 to 3 therefore enables
        /// exactly one of the two, and any code outside that range makes both false.
        /// </summary>
        [DtmFunction("Nur bei Auswahl 'None (constant speed)' oder 'Digital input (line down contact)' anzeigen")]
        [UsedVariables("InpProcessSpeed")]
        [UsedFunctions("")]
        public bool ProcessSpeedPvConstVisible(DtmMethodArgument arg)
        {
            bool ret = true;

            // Reads the variable twice; false only when the value is neither 0 nor 3.
            if (arg.Variables.GetVariable("InpProcessSpeed").ValueInt != 0 &&
                arg.Variables.GetVariable("InpProcessSpeed").ValueInt != 3)
            {
                ret = false;
            }

            return ret;
        }


        /// <summary>
        /// True only for InpProcessSpeed 1.
        /// </summary>
        [DtmFunction("Nur bei Auswahl 'Analog input (4...20mA)' anzeigen")]
        [UsedVariables("InpProcessSpeed")]
        [UsedFunctions("")]
        public bool ProcessSpeedAnalogInputVisible(DtmMethodArgument arg)
        {
            bool ret = true;

            if (arg.Variables.GetVariable("InpProcessSpeed").ValueInt != 1)
            {
                ret = false;
            }

            return ret;
        }


        /// <summary>
        /// True only for InpProcessSpeed 2, the same value IsDigitalInputFrequencyProcessSpeed
        /// checks.
        /// </summary>
        [DtmFunction("Nur bei Auswahl 'Digital input (Frequency input)' anzeigen")]
        [UsedVariables("InpProcessSpeed")]
        [UsedFunctions("")]
        public bool ProcessSpeedDigitalInputVisible(DtmMethodArgument arg)
        {
            bool ret = true;

            if (arg.Variables.GetVariable("InpProcessSpeed").ValueInt != 2)
            {
                ret = false;
            }

            return ret;
        }


        /// <summary>
        /// True only for InpProcessSpeed 3, the same value IsDigitalInputSwitchingUsed counts as
        /// switching use.
        /// </summary>
        [DtmFunction("Nur bei Auswahl 'Digital input (line down contact)' anzeigen")]
        [UsedVariables("InpProcessSpeed")]
        [UsedFunctions("")]
        public bool ProcessSpeedStopModeVisible(DtmMethodArgument arg)
        {
            bool ret = true;

            if (arg.Variables.GetVariable("InpProcessSpeed").ValueInt != 3)
            {
                ret = false;
            }

            return ret;
        }


        /// <summary>
        /// True for the two measured-speed selections, 1 and 2.
        /// </summary>
        [DtmFunction("Nur bei Auswahl 'Digital input (Frequency input)' oder 'Analog input (4...20mA)' anzeigen")]
        [UsedVariables("InpProcessSpeed")]
        [UsedFunctions("")]
        public bool ProcessSpeedPvVisible(DtmMethodArgument arg)
        {
            bool ret = true;

            if (arg.Variables.GetVariable("InpProcessSpeed").ValueInt != 1 &&
                arg.Variables.GetVariable("InpProcessSpeed").ValueInt != 2)
            {
                ret = false;
            }

            return ret;
        }


        /// <summary>
        /// Starts as true, so Standard, Level, Density, Massflow and any unlisted code show the
        /// page. Only the listed slave and special types hide it.
        /// </summary>
        [DtmFunction("Seite 'Istwertkorrektur' nur bei bestimmten Anwendungen freigeben")]
        [UsedVariables("ApplicationTypeSel,SsSlaveOutput")]
        [UsedFunctions("")]
        public bool StandardizationVisible(DtmMethodArgument arg)
        {
            bool ret = true;

            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 3: // PointLevel
                case 5: // Weighscale
                case 7: // XRay
                case 8: // StdSlave
                case 9: // VaporSlave
                case 10: // WeighScaleSumSlave
                    ret = false;
                    break;

                case 6: // SummationSlave
                    // SummationSlave hides the page only when SsSlaveOutput is exactly 0; any
                    // other value, not just 1, keeps it visible.
                    if (arg.Variables.GetVariable("SsSlaveOutput").ValueInt == 0)
                    {
                        ret = false;
                    }
                    break;
            }

            return ret;
        }

        /// <summary>
        /// True only for RelayValueSel 1. That value makes RelayProcessValueVisible false, so at
        /// most one of the two is ever true.
        /// </summary>
        [DtmFunction("Nur bei Relais-Ausgang Auswahl Basic value 'Gauge Temperature' anzeigen")]
        [UsedVariables("RelayValueSel")]
        [UsedFunctions("")]
        public bool RelayTempVisible(DtmMethodArgument arg)
        {
            bool ret = true;

            if (arg.Variables.GetVariable("RelayValueSel").ValueInt != 1)
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Two independent conditions must both pass: the application is neither PointLevel nor
        /// StdSlave, and RelayValueSel is at least 2. Example: application 2 with RelayValueSel 3
        /// gives true, and the same application with RelayValueSel 1 gives false.
        /// </summary>
        [DtmFunction("Nur bei Relais-Ausgang Auswahl Basic value 'Process value/Mass flow' anzeigen")]
        [UsedVariables("RelayValueSel,ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool RelayProcessValueVisible(DtmMethodArgument arg)
        {
            bool ret = true;

            // Only codes 3 and 8 clear the result here. Every other code, including unknown ones,
            // leaves it to the relay selection check.
            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 3: // PointLevel
                case 8: // StdSlave
                    ret = false;
                    break;

            }

            // Runs even after the application check has already cleared the result. It can only
            // lower the result, and it rejects 0, 1 and any negative value.
            if (arg.Variables.GetVariable("RelayValueSel").ValueInt < 2)
            {
                ret = false;
            }

            return ret;

        }
    }
}
