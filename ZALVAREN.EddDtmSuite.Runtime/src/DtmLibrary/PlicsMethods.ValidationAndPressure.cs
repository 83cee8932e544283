/*
 * Checks values the user enters for level adjustment, zero, span and scaling, decides which device
 * pages and values are shown, builds option lists for the application and unit fields, and keeps
 * dependent variables consistent after an application or unit is read or edited. Every method
 * receives a DtmMethodArgument and shares state only through arg.Variables, arg.Context and
 * arg.ParameterList. The validation methods follow one pattern: parse ValueToCheck, run
 * RangeChecker, compare with the partner adjustment, then mark the edited variable validModified
 * or invalidModified and put a message in OutParameter. The visibility methods combine IsHart,
 * IsPa or IsFf with the measuring type parsed from the device type id. The post methods copy
 * ApplicationTypeSel into ApplicationType and push unit changes through ChangeVariable.
 */
#region using...

using System;
using System.Resources;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

#endregion


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Class containing DTM methods.
    /// </summary>
    public partial class PlicsMethods : DtmMethodsBase
    {
        #region validation methods

        /// <summary>
        /// Validierung Min.-Abgleich
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("Überprüfung auf Grenzwerte für Min.- Abgleich")]
        [UsedVariables("AdjustMaxPhysical,ApprovalWhg,SubDeviceType,AdjustMinPhysical,Density,DensityUnitSel,AdjustMinPhysicalRangeMin,AdjustMaxPhysicalRangeMax,AdjustMaxPhysicalRangeMin")]
        [UsedFunctions("RangeChecker.CheckRanges,UnitConversionTable.ConvertUnit")]
        public virtual bool ValidationCheckAdjustMinRange(DtmMethodArgument arg)
        {
            // get value of Max adjust
            double MaxAdjust = arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl;
            // value stays 0.0 when parsing fails; checkResult carries the outcome of every step
            // below, and each later block runs only while it is still true.
            double value = 0.0;
            bool checkResult = true;
            try
            {
                // Any exception from DoubleParseWithException is swallowed and turned into
                // checkResult = false, so non-numeric input ends in the allowed-range message of
                // the failure branch instead of an exception reaching the caller.
                value = DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                checkResult = false;
            }

            if (checkResult) // value is a number --> check ranges
            {
                // check ranges
                RangeChecker checker = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                // The parsed number goes back to CheckRanges as text via value.ToString(), and its
                // result replaces checkResult, so a failed range check skips the WHG block and
                // leads to the failure branch.
                checkResult = checker.CheckRanges(arg.ParameterList.Items.GetItemByName("AdjustMinPhysical"), value.ToString());

                // This comparison runs even when CheckRanges has just failed, so a value equal to
                // AdjustMaxPhysical gets the 3608 message instead of the range message, and it
                // returns before the Status of AdjustMinPhysical is touched.
                if (value == MaxAdjust)
                {
                    arg.OutParameter = arg.Dictionary.Text("3608"); // Value is identical to adjusted max.value. Impossible to scale the device.
                    return false;
                }


            }

            if (checkResult)
            {
                // The WHG comparison is made only when ApprovalWhg is exactly 1 and the range
                // check passed; for any other value the order of min and max is not checked here.
                if (arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)            // only important for WHG
                {
                    // The device id for this switch is built from the SubDeviceType variable
                    // string, while the failure branch below builds it from
                    // arg.Context.DeviceTypeId.
                    ZalvarenSubDeviceId DeviceData = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
                    // The required order depends on the measuring type. For flex, puls and son the
                    // min adjustment must be strictly greater than the max adjustment; for barAbs,
                    // barRel and cap it must be strictly smaller. Example: AdjustMaxPhysical 2.0
                    // and input 1.5 is rejected for flex (2.0 >= 1.5) but accepted for barRel. Any
                    // other measuring type, barDif included, skips the comparison.
                    switch (DeviceData.MeasType)
                    {
                        case ZalvarenSubDeviceId.MeasuringTypes.flex:
                        case ZalvarenSubDeviceId.MeasuringTypes.puls:
                        case ZalvarenSubDeviceId.MeasuringTypes.son:
                            if (MaxAdjust >= value)
                            {
                                arg.OutParameter = arg.Dictionary.Text("2046"); // WHG: Value not permissible. The values of adjust max/adjust min. have to be different.
                                return false;
                            }
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                        case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                        case ZalvarenSubDeviceId.MeasuringTypes.cap:
                            if (value >= MaxAdjust)
                            {
                                arg.OutParameter = arg.Dictionary.Text("2046"); // WHG: Value not permissible. The values of adjust max/adjust min. have to be different.
                                return false;
                            }
                            break;
                    }
                }
            }

            // Only the success path marks AdjustMinPhysical validModified; the two early returns
            // with message 2046 leave its Status unchanged.
            if (checkResult)
            {
                arg.Variables.GetVariable("AdjustMinPhysical").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                return true;
            }
            else
            {
                // The variable is marked invalidModified before the message is built, so the
                // status is set even if a conversion below throws.
                arg.Variables.GetVariable("AdjustMinPhysical").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;


                // The measuring type for the displayed limits comes from the context's device type
                // id, not from the SubDeviceType variable used in the WHG check.
                ZalvarenSubDeviceId DeviceData = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                ZalvarenSubDeviceId.MeasuringTypes MeasuringType = DeviceData.MeasType;

                double minRange = 0.0;
                double maxRange = 0.0;




                // All three pressure types, barDif included, take this branch; the lower limit
                // comes from AdjustMinPhysicalRangeMin and the upper limit from
                // AdjustMaxPhysicalRangeMax, both converted from unit code 7 to the current
                // DeviceUnit.
                if ((MeasuringType == ZalvarenSubDeviceId.MeasuringTypes.barRel) || (MeasuringType == ZalvarenSubDeviceId.MeasuringTypes.barAbs) || (MeasuringType == ZalvarenSubDeviceId.MeasuringTypes.barDif))
                {
                    // Density is converted first because the two limit conversions below pass it
                    // as their fourth argument.
                    double pressureDensity = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("Density").ValueDbl,
                   arg.Variables.GetVariable("DensityUnitSel").ValueInt, 96); //kg/dm3
                    minRange = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustMinPhysicalRangeMin").ValueDbl,
                       7, arg.Variables.GetVariable("DeviceUnit").ValueInt, pressureDensity);
                    maxRange = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustMaxPhysicalRangeMax").ValueDbl,
                       7, arg.Variables.GetVariable("DeviceUnit").ValueInt, pressureDensity);
                }
                else
                {
                    // For non-pressure types both limits are read from the AdjustMaxPhysicalRange
                    // variables and converted from unit code 45 to DeviceUnit without a density
                    // argument.
                    minRange = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustMaxPhysicalRangeMin").ValueDbl,
                        45, arg.Variables.GetVariable("DeviceUnit").ValueInt);
                    maxRange = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustMaxPhysicalRangeMax").ValueDbl,
                           45, arg.Variables.GetVariable("DeviceUnit").ValueInt);
                }



                // The "0.###" format keeps at most three decimals and drops trailing zeros;
                // minRange 0.12345 and maxRange 10 give the argument "0.123...10" for text
                // userA_sId_31.
                arg.OutParameter = arg.Dictionary.Text("userA_sId_31", string.Format("{0:0.###}", minRange) + "..." + string.Format("{0:0.###}", maxRange));
                return false;
            }
           
            
        }

        /// <summary>
        /// Validierung Min.-Abgleich in Prozent
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("Überprüfung auf Grenzwerte für Min.- Abgleich Prozent (nur wichtig für WHG")]
        [UsedVariables("AdjustMaxPercent,ApprovalWhg,AdjustMinPercent")]
        [UsedFunctions("RangeChecker.CheckRanges")]
        public virtual bool ValidationCheckAdjustMinPercent(DtmMethodArgument arg)
        {
            // get value of Max adjust
            double MaxAdjust = arg.Variables.GetVariable("AdjustMaxPercent").ValueDbl;
            // Same flow as the physical min check, against AdjustMaxPercent and without any
            // measuring-type distinction or unit conversion.
            double value = 0.0;
            bool checkResult = true;
            try
            {
                // Parse failure sets checkResult false and the method ends in the fixed -10...110
                // range message.
                value = DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                checkResult = false;
            }

            if (checkResult) // value is a number --> check ranges
            {
                // check ranges
                RangeChecker checker = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                // The range check reads the parameter item AdjustMinPercent, the variable whose
                // status is set below.
                checkResult = checker.CheckRanges(arg.ParameterList.Items.GetItemByName("AdjustMinPercent"), value.ToString());

                // Equality with the max percentage is tested before the WHG rule, so an equal
                // value gets message 3608, returns false and leaves the status unchanged.
                if (value == MaxAdjust)
                {
                    arg.OutParameter = arg.Dictionary.Text("3608"); // Value is identical to adjusted max.value. Impossible to scale the device.
                    return false;
                }


            }

            if (checkResult)
            {
                // Only applies when ApprovalWhg equals 1 and the range check passed.
                if (arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)            // only important for WHG
                {
                    // Under WHG the min percentage must be strictly below the max percentage; with
                    // AdjustMaxPercent 100, an input of 120 is rejected here, while 100 was
                    // already caught by the equality test.
                    if (value >= MaxAdjust)
                    {
                        arg.OutParameter = arg.Dictionary.Text("2046"); // WHG: Value not permissible. The values of adjust max/adjust min. have to be different.
                        return false;
                    }
                }
            }

            if (checkResult)
            {
                arg.Variables.GetVariable("AdjustMinPercent").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                return true;
            }
            else
            {
                // Any failure that reaches this branch (parse or range) marks AdjustMinPercent
                // invalidModified; the early WHG and equality returns do not.
                arg.Variables.GetVariable("AdjustMinPercent").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;


                // The limits shown are fixed rather than read from variables, giving the text
                // argument "-10...110".
                double minRange = -10;
                double maxRange = 110;



                arg.OutParameter = arg.Dictionary.Text("userA_sId_31", string.Format("{0:0.###}", minRange) + "..." + string.Format("{0:0.###}", maxRange));
                return false;
            }


        }

        /// <summary>
        /// Validierung Max.-Abgleich in Prozent
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("Überprüfung auf Grenzwerte für Max.- Abgleich Prozent")]
        [UsedVariables("AdjustMinPercent,ApprovalWhg,AdjustMaxPercent")]
        [UsedFunctions("RangeChecker.CheckRanges")]
        public virtual bool ValidationCheckAdjustMaxPercent(DtmMethodArgument arg)
        {
            // get value of Min adjust
            double minAdjust = arg.Variables.GetVariable("AdjustMinPercent").ValueDbl;
            // Mirror image of the min percent check: the partner value is AdjustMinPercent and the
            // edited variable is AdjustMaxPercent.
            double value = 0.0;
            bool checkResult = true;
            try
            {
                // Non-numeric input sets checkResult false and skips straight to the invalid
                // branch.
                value = DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                checkResult = false;
            }

            if (checkResult) // value is a number --> check ranges
            {
                // check ranges
                RangeChecker checker = new RangeChecker(arg.Context, arg.Dictionary,
                    arg.Variables, arg.ParameterList);
                // The range check result decides whether the WHG rule below is evaluated at all.
                checkResult = checker.CheckRanges(arg.ParameterList.Items.GetItemByName("AdjustMaxPercent"), value.ToString());

                // Equal min and max percentages are rejected with 3608 regardless of the range
                // result and without a status change.
                if (minAdjust == value)
                {
                    arg.OutParameter = arg.Dictionary.Text("3608"); // Value is identical to adjusted min.value. Impossible to scale the device.
                    return false;
                }



            }



            if (checkResult)
            {
                if (arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)            // only important for WHG
                {


                    // Under WHG the max percentage must be strictly greater than the min
                    // percentage; with AdjustMinPercent 0, an input of -5 is rejected.
                    if (minAdjust >= value)
                    {
                        arg.OutParameter = arg.Dictionary.Text("2046"); // WHG: Value not permissible. The values of adjust max/adjust min. have to be different.
                        return false;
                    }
                }
            }

            if (checkResult)
            {
                // Reached only when parsing, range check and, if active, the WHG rule all passed.
                arg.Variables.GetVariable("AdjustMaxPercent").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                return true;
            }
            else
            {
                // The same fixed -10 and 110 limits as the min percent check are reported.
                arg.Variables.GetVariable("AdjustMaxPercent").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                double minRange = -10;
                double maxRange = 110;



                arg.OutParameter = arg.Dictionary.Text("userA_sId_31", string.Format("{0:0.###}", minRange) +
                    "..." + string.Format("{0:0.###}", maxRange));
                return false;
            }

        }



        /// <summary>
        /// Validierung Zero
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("Überprüfung auf Grenzwerte für Zero Prozent")]
        [UsedVariables("AdjustSpanPhysical,ApprovalWhg,AdjustZeroPhysical,Density,DensityUnitSel,AdjustZeroPhysicalRangeMin,DeviceUnit,AdjustZeroPhysicalRangeMax")]
        [UsedFunctions("RangeChecker.CheckRanges,UnitConversionTable.ConvertUnit")]
        public virtual bool ValidationCheckAdjustZero(DtmMethodArgument arg)
        {
            // get value of Max adjust
            double MaxAdjust = arg.Variables.GetVariable("AdjustSpanPhysical").ValueDbl;
            // Unlike the min/max checks, zero has no equality test against the span; only range
            // and WHG order are checked.
            double value = 0.0;
            bool checkResult = true;
            try
            {
                // A parse exception is caught and becomes a failed check with the converted range
                // message.
                value = DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                checkResult = false;
            }

            if (checkResult) // value is a number --> check ranges
            {
                // check ranges
                RangeChecker checker = new RangeChecker(arg.Context, arg.Dictionary,
                    arg.Variables, arg.ParameterList);
                // The range result reads the parameter item AdjustZeroPhysical and gates the WHG
                // rule.
                checkResult = checker.CheckRanges(arg.ParameterList.Items.GetItemByName("AdjustZeroPhysical"), value.ToString());
            }

            if (checkResult)
            {
                // WHG rule applies only for ApprovalWhg equal to 1.
                if (arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)            // only important for WHG
                {


                    // Zero must be strictly below AdjustSpanPhysical; with span 5.0 an input of
                    // 5.0 or 6.0 is rejected, 4.9 passes.
                    if (value >= MaxAdjust)
                    {
                        arg.OutParameter = arg.Dictionary.Text("2046"); // WHG: Value not permissible. The values of adjust max/adjust min. have to be different.
                        return false;
                    }
                }
            }

            if (checkResult)
            {
                // Success marks AdjustZeroPhysical validModified; the WHG rejection above returns
                // without setting a status.
                arg.Variables.GetVariable("AdjustZeroPhysical").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                return true;
            }
            else
            {
                // The failure branch always uses the density-based conversion from unit code 7,
                // whatever the measuring type, with limits from the AdjustZeroPhysicalRange
                // variables.
                arg.Variables.GetVariable("AdjustZeroPhysical").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                // Density is converted first because it is the fourth argument of both limit
                // conversions that follow.
                double pressureDensity = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("Density").ValueDbl,
                    arg.Variables.GetVariable("DensityUnitSel").ValueInt, 96); //kg/dm3
                double minRange = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustZeroPhysicalRangeMin").ValueDbl,
                    7, arg.Variables.GetVariable("DeviceUnit").ValueInt, pressureDensity);
                double maxRange = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustZeroPhysicalRangeMax").ValueDbl,
                            7, arg.Variables.GetVariable("DeviceUnit").ValueInt, pressureDensity);
                // Limits are printed with up to three decimals and joined by "..." as the argument
                // of text userA_sId_31.
                arg.OutParameter = arg.Dictionary.Text("userA_sId_31", string.Format("{0:0.###}", minRange) +
                    "..." + string.Format("{0:0.###}", maxRange));
                return false;
            }

        }

        /// <summary>
        /// Validierung Span
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>

        [DtmFunction("Überprüfung auf Grenzwerte für Span Prozent")]
        [UsedVariables("AdjustZeroPhysical,ApprovalWhg,AdjustSpanPhysical,Density,DensityUnitSel,AdjustSpanPhysicalRangeMin,AdjustSpanPhysicalRangeMax,DeviceUnit")]
        [UsedFunctions("RangeChecker.CheckRanges,UnitConversionTable.ConvertUnit")]
        public virtual bool ValidationCheckAdjustSpan(DtmMethodArgument arg)
        {
            // get value of Min adjust
            double MinAdjust = arg.Variables.GetVariable("AdjustZeroPhysical").ValueDbl;
            // Counterpart of the zero check: AdjustZeroPhysical is the partner value and
            // AdjustSpanPhysical the edited one; there is no equality test.
            double value = 0.0;
            bool checkResult = true;
            try
            {
                // Non-numeric input leads to the converted range message below.
                value = DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                checkResult = false;
            }

            if (checkResult) // value is a number --> check ranges
            {
                // check ranges
                RangeChecker checker = new RangeChecker(arg.Context, arg.Dictionary,
                    arg.Variables, arg.ParameterList);
                // The range check on AdjustSpanPhysical gates the WHG rule.
                checkResult = checker.CheckRanges(arg.ParameterList.Items.GetItemByName("AdjustSpanPhysical"), value.ToString());
            }

            if (checkResult)
            {
                if (arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)            // only important for WHG
                {
                    // Under WHG the span must be strictly greater than the zero value; with zero
                    // 1.0, an input of 1.0 is rejected.
                    if (MinAdjust >= value)
                    {
                        arg.OutParameter = arg.Dictionary.Text("2046"); // WHG: Value not permissible. The values of adjust max/adjust min. have to be different.
                        return false;
                    }
                }
            }

            if (checkResult)
            {
                // Status is set validModified only after every active check passed.
                arg.Variables.GetVariable("AdjustSpanPhysical").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                return true;
            }
            else
            {
                // As in the zero check, the limits are converted from unit code 7 using density
                // for every measuring type.
                arg.Variables.GetVariable("AdjustSpanPhysical").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                double pressureDensity = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("Density").ValueDbl,
                    arg.Variables.GetVariable("DensityUnitSel").ValueInt, 96); //kg/dm3
                double minRange = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustSpanPhysicalRangeMin").ValueDbl,
                    7, arg.Variables.GetVariable("DeviceUnit").ValueInt, pressureDensity);
                double maxRange = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustSpanPhysicalRangeMax").ValueDbl,
                            7, arg.Variables.GetVariable("DeviceUnit").ValueInt, pressureDensity);
                // Same message format as the other physical checks, e.g. limits -1 and 2.5 give
                // "-1...2.5".
                arg.OutParameter = arg.Dictionary.Text("userA_sId_31", string.Format("{0:0.###}", minRange) +
                    "..." + string.Format("{0:0.###}", maxRange));
                return false;
            }

        }

       




        /// <summary>
        /// Validierung Scaling-Wertebereich
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("")]
        [UsedVariables("ScalingFormat")]
        [UsedFunctions("")]
        public bool ScalingMaxValidation(DtmMethodArgument arg)
        {
            // DoubleParse is used here instead of DoubleParseWithException, and no Status is set
            // by this method.
            double value = DoubleParse(arg.ValueToCheck);
            int formatVal = arg.Variables.GetVariable("ScalingFormat").ValueInt;
            // The absolute value is formatted with the ScalingFormat setting and every dot and
            // comma removed, so only digits and sign-free characters are counted whichever
            // separator the formatting uses. Example: if formatting 1234.5 yields "1234.5", the
            // result is "12345" (5 characters, accepted); "12345.6" becomes "123456" (6
            // characters, rejected).
            string valCheckStr = DocumentationUtil.FormattedValue(Math.Abs(value), formatVal).Replace(".", "").Replace(",", "");

            // Digits after the decimal separator count toward the limit of five, so the accepted
            // magnitude shrinks as ScalingFormat adds decimals.
            if (valCheckStr.Length <= 5)//- 99999 <= x <= 99999
                arg.OutParameter = "";
            else
                arg.OutParameter = arg.Dictionary.Text("2627", "-99999 ... 99999");

            // The return value repeats the same length test, so it always agrees with the message
            // set above: empty text on success.
            return (valCheckStr.Length <= 5);
        }

        /// <summary>
        /// Validierung Scaling-Wertebereich
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("ScalingMaxValidation")]
        public bool ScalingMinValidation(DtmMethodArgument arg)
        {
            // Both scaling limits share one rule, so the minimum gets exactly the same digit limit
            // and message as the maximum.
            return ScalingMaxValidation(arg);
        }

        #endregion validation methods

        #region visible methods

        /// <summary>
        /// Bar 6x mit HART
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("Bar 6x mit HART")]
        [UsedVariables("")]
        [UsedFunctions("IsHart")]
        public bool IsBarHart(DtmMethodArgument arg)
        {
            // True only when IsHart holds and the measuring type is barAbs or barRel; barDif and
            // all other types return false.
            bool result = false;
            if (IsHart(arg))
            {
                // The measuring type is parsed from the context's device type id only after IsHart
                // succeeded.
                ZalvarenSubDeviceId DeviceData = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                ZalvarenSubDeviceId.MeasuringTypes MeasuringType = DeviceData.MeasType;
                if ((MeasuringType == ZalvarenSubDeviceId.MeasuringTypes.barAbs) ||
                  (MeasuringType == ZalvarenSubDeviceId.MeasuringTypes.barRel))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Temperatur für Bar 6x mit HART
        /// </summary>
        /// <param name="arg">Argument for a DTM method</param>
        [DtmFunction("Temperatur fürBar 6x mit HART")]
        [UsedVariables("")]
        [UsedFunctions("IsHart,TempValueVisible")]
        public bool IsHartTempVisible(DtmMethodArgument arg)
        {
            // HART pressure devices show temperature: barAbs and barRel only when TempValueVisible
            // also agrees, barDif always.
            bool result = false;
            if (IsHart(arg))
            {
                ZalvarenSubDeviceId DeviceData = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                ZalvarenSubDeviceId.MeasuringTypes MeasuringType = DeviceData.MeasType;
                if ((MeasuringType == ZalvarenSubDeviceId.MeasuringTypes.barAbs) ||
                  (MeasuringType == ZalvarenSubDeviceId.MeasuringTypes.barRel))
                {
                    // TempValueVisible receives only the variable set, not the whole argument.
                    if (TempValueVisible(arg.Variables))
                    {
                        result = true;
                    }
                }
                else
                {
                    // Any measuring type other than barAbs, barRel or barDif stays false.
                    if (MeasuringType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Peak Temperatur für Bar 6x mit HART
        /// </summary>
        /// <param name="arg">Argument for a DTM method</param>
        [DtmFunction("Temperatur fürBar 6x mit HART")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsPeakTempVisible(DtmMethodArgument arg)
        {
            // Unlike its neighbours this check ignores bus type and measuring type and looks only
            // at the device type number.
            bool result = false;

            ZalvarenSubDeviceId DeviceData = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            // The non-short-circuit & evaluates both comparisons; the result is false only for
            // device type numbers "51" and "61" and true for every other number.
            if ((DeviceData.DeviceTypeNo != "51") & (DeviceData.DeviceTypeNo != "61"))
                result = true;

            return result;
        }


        /// <summary>
        /// Skalierter Messwert für Bar 6x mit HART
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("Skalierter Messwert für Bar 6x mit HART")]
        [UsedVariables("")]
        [UsedFunctions("IsHart")]
        public bool IsHartScaledVisible(DtmMethodArgument arg)
        {
            // Same shape as IsHartTempVisible, with an extra exclusion of device type "150" for
            // barAbs and barRel.
            bool result = false;
            if (IsHart(arg))
            {
                ZalvarenSubDeviceId DeviceData = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                ZalvarenSubDeviceId.MeasuringTypes MeasuringType = DeviceData.MeasType;
                if ((MeasuringType == ZalvarenSubDeviceId.MeasuringTypes.barAbs) ||
                  (MeasuringType == ZalvarenSubDeviceId.MeasuringTypes.barRel))
                {
                    // A barAbs or barRel device with type number "150" does not show the scaled
                    // value; barDif has no such exclusion.
                    if (DeviceData.DeviceTypeNo != "150")
                    {
                        result = true;
                    }
                }
                else
                {
                    if (MeasuringType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Bar 6x mit Pa
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("Bar 6x mit Pa")]
        [UsedVariables("")]
        [UsedFunctions("IsPa")]
        public bool IsBarPa(DtmMethodArgument arg)
        {
            // The PA counterpart of IsBarHart: IsPa and a barAbs or barRel measuring type.
            bool result = false;
            if (IsPa(arg))
            {
                ZalvarenSubDeviceId DeviceData = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                ZalvarenSubDeviceId.MeasuringTypes MeasuringType = DeviceData.MeasType;
                if ((MeasuringType == ZalvarenSubDeviceId.MeasuringTypes.barAbs) ||
                  (MeasuringType == ZalvarenSubDeviceId.MeasuringTypes.barRel))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Temperatur für Bar 6x mit Pa
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("Temperatur fürBar 6x mit Pa")]
        [UsedVariables("")]
        [UsedFunctions("IsPa,TempValueVisible")]
        public bool IsPaTempVisible(DtmMethodArgument arg)
        {
            bool result = false;
            // Unlike the HART variant, no measuring type is checked: any device for which IsPa and
            // TempValueVisible both hold shows the temperature.
            if (IsPa(arg) && TempValueVisible(arg.Variables))
            {
                result = true;
            }
            return result;
        }


        /// <summary>
        /// Bar 6x mit Ff
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("Bar 6x mit Ff")]
        [UsedVariables("")]
        [UsedFunctions("IsFf")]
        public bool IsBarFf(DtmMethodArgument arg)
        {
            // The FF counterpart of IsBarHart.
            bool result = false;
            if (IsFf(arg))
            {
                ZalvarenSubDeviceId DeviceData = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                ZalvarenSubDeviceId.MeasuringTypes MeasuringType = DeviceData.MeasType;
                if ((MeasuringType == ZalvarenSubDeviceId.MeasuringTypes.barAbs) ||
                  (MeasuringType == ZalvarenSubDeviceId.MeasuringTypes.barRel))
                {
                    result = true;
                }
            }
            return result;
        }


        /// <summary>
        /// Temperatur für Bar 6x mit Ff
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("Temperatur fürBar 6x mit Pa")]
        [UsedVariables("")]
        [UsedFunctions("IsFf,TempValueVisible")]
        public bool IsFfTempVisible(DtmMethodArgument arg)
        {
            bool result = false;
            // Like the PA variant, only the bus check and TempValueVisible decide; the measuring
            // type is not consulted.
            if (IsFf(arg) && TempValueVisible(arg.Variables))
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Dif 65 mit Hart
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("Dif 65 mit Hart")]
        [UsedVariables("")]
        [UsedFunctions("IsHart")]
        public bool IsDifHart(DtmMethodArgument arg)
        {
            // True only for HART devices whose measuring type is barDif.
            bool result = false;
            if (IsHart(arg))
            {
                ZalvarenSubDeviceId DeviceData = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                ZalvarenSubDeviceId.MeasuringTypes MeasuringType = DeviceData.MeasType;
                if (MeasuringType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
                {
                    result = true;
                }
            }
            return result;
        }
        /// <summary>
        /// Dif 65
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("Dif 65, Anwendung Durchfluss")]
        [UsedVariables("ApplicationType")]
        [UsedFunctions("")]
        public bool IsDifFlow(DtmMethodArgument arg)
        {
            // No bus check here; the result matches TotalizerVisible, which uses the same two
            // conditions.
            bool result = false;

            ZalvarenSubDeviceId DeviceData = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            // ApplicationType 2 is only offered by ApplicationPressure for barDif devices, as item
            // "2".
            if ((DeviceData.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif) && arg.Variables.GetVariable("ApplicationType").ValueInt == 2)
                result = true;

            return result;
        }

        /// <summary>
        /// Dif 65
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("Dif 65, Anwendung Durchfluss, Hart")]
        [UsedVariables("ApplicationType")]
        [UsedFunctions("IsHart")]
        public bool IsDifFlowHart(DtmMethodArgument arg)
        {
            // The && chain short-circuits, so the device id is parsed only after IsHart returned
            // true.
            bool result = false;

            // Same as IsDifFlow restricted to HART devices.
            if (IsHart(arg) == true && new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif
                && arg.Variables.GetVariable("ApplicationType").ValueInt == 2)
                result = true;

            return result;
        }

        /// <summary>
        /// Dif 65
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("Dif 65, Anwendung nicht Durchfluss, Hart")]
        [UsedVariables("ApplicationType")]
        [UsedFunctions("IsHart")]
        public bool IsDifNotFlowHart(DtmMethodArgument arg)
        {
            // Complement of IsDifFlowHart on the application: for a HART barDif device exactly one
            // of the two returns true.
            bool result = false;

            // Any ApplicationType other than 2, including 0 and 1, counts here.
            if (IsHart(arg) == true && new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif
                && arg.Variables.GetVariable("ApplicationType").ValueInt != 2)
                result = true;

            return result;
        }

        /// <summary>
        /// Dif 65
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("Dif 65 mit Pa")]
        [UsedVariables("")]
        [UsedFunctions("IsPa")]
        public bool IsDifPa(DtmMethodArgument arg)
        {
            // PA variant of IsDifHart.
            bool result = false;
            if (IsPa(arg))
            {
                ZalvarenSubDeviceId DeviceData = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                ZalvarenSubDeviceId.MeasuringTypes MeasuringType = DeviceData.MeasType;
                // Only barDif qualifies.
                if (MeasuringType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Dif 65
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("Dif 65 mit Ff")]
        [UsedVariables("")]
        [UsedFunctions("IsFf")]
        public bool IsDifFf(DtmMethodArgument arg)
        {
            // FF variant of IsDifHart.
            bool result = false;
            if (IsFf(arg))
            {
                ZalvarenSubDeviceId DeviceData = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                ZalvarenSubDeviceId.MeasuringTypes MeasuringType = DeviceData.MeasType;
                // Only barDif qualifies.
                if (MeasuringType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
                {
                    result = true;
                }
            }
            return result;
        }


        /// <summary>
        /// Dichteeingabe für Messung des Drucks in Längeneinheiten freigeben.
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("Dichteeingabe freigeben wenn Längeneinheit ausgewählt wurde")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public bool IsLevelApplication(DtmMethodArgument arg)
        {
            // Depends only on the current DeviceUnit, not on device type or bus.
            bool result = false;

            var deviceUnitInt = arg.Variables.GetVariable("DeviceUnit").ValueInt;

            // These four codes are exactly the ones DeviceUnitPressure adds at the head of its
            // list for ApplicationType 0, and PostEditApplicationTypeBar moves away from them when
            // another application is chosen.
            if (deviceUnitInt == 44  || deviceUnitInt == 45 ||deviceUnitInt == 48 ||deviceUnitInt == 49)
                result = true;

            return result;
        }
        #endregion visible methods

        #region selectionlist methods
        /// <summary>
        /// Option List für Application type (nur für Bar 6x möglich)
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList ApplicationPressure(DtmMethodArgument arg)
        {
            // The item names "0", "1" and "2" are the values later copied into ApplicationType and
            // tested by the visibility methods.
            SelectionList result = new SelectionList();
            // Entry "0" is always present, so every device type has at least one choice.
            result.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("10120")));
            ZalvarenSubDeviceId DeviceData = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.MeasuringTypes MeasuringType = DeviceData.MeasType;
            // barRel and barAbs get one extra entry "1"; barDif gets "1" and "2"; any other
            // measuring type keeps only "0".
            if ((MeasuringType == ZalvarenSubDeviceId.MeasuringTypes.barRel) || (MeasuringType == ZalvarenSubDeviceId.MeasuringTypes.barAbs))
            {
                result.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("10122")));

            }
            else if (MeasuringType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
            {
                result.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("10155")));      // flowing liquid
                result.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("10123")));      // flowing gas
            }


            return result;
        }

        /// <summary>
        /// List der einstellbaren Einheiten für Drucksensoren
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("Einheitenliste für Drucksensoren")]
        [UsedVariables("ApplicationType")]
        [UsedFunctions("")]
        public SelectionList DeviceUnitPressure(DtmMethodArgument arg)
        {
            // The unit offered depends on ApplicationType; array order is the display order.
            SelectionList result = new SelectionList();
            // Supplies the display text for each unit code in the loop below.
            UnitList listOfUnits = new UnitList(2);


            // Same as the list below with the four codes 48, 49, 45 and 44 placed first.
            int[] unitsArrayWithAltitude = {
                                         48, 49, 45, 44,
                                         8, 7, 11, 12, 237,
                                         6, 4, 5, 1, 2
        };

            // Used for every ApplicationType other than 0.
            int[] unitsArrayWithoutAltitude = {
                                         8, 7, 11, 12, 237,
                                         6, 4, 5, 1, 2 };




            int[] unitsArray;

            // Only ApplicationType 0 gets the longer list; 1 and 2 (and any other value) get the
            // shorter one.
            if (arg.Variables.GetVariable("ApplicationType").ValueInt == 0)
                unitsArray = unitsArrayWithAltitude;
            else
                unitsArray = unitsArrayWithoutAltitude;





            foreach (int unit in unitsArray)
            {
                // Each item's name is the unit code as text, which is the form in which
                // ChangeVariable elsewhere writes DeviceUnit.
                result.Items.Add(new SelctionListItem(unit.ToString(), listOfUnits.Unit(unit)));
            }
            return result;
        }

        #endregion selectionlist methods

        #region post methods

        /// <summary>
        /// Anwendung lesen
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("lokale Variable ApplicationType setzen")]
        [UsedVariables("ApplicationType,ApplicationTypeSel")]
        [UsedFunctions("")]
        public void PostReadApplicationTypeBar(DtmMethodArgument arg)
        {
            // Only the local ApplicationType is set; nothing else is adjusted on read, unlike
            // PostEditApplicationTypeBar.
            arg.Variables.GetVariable("ApplicationType").ValueInt = arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
        }

        /// <summary>
        /// Totalizer für DIF anzeigen (nur bei Durchfluss u. skaliert
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("Totalizer für DIF anzeigen (nur bei Durchfluss u. skaliert")]
        [UsedVariables("ApplicationType")]
        [UsedFunctions("")]
        public virtual bool TotalizerVisible(DtmMethodArgument arg)
        {
            // Same condition as IsDifFlow: barDif measuring type and ApplicationType 2.
            bool flag = false;
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            if (zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif && arg.Variables.GetVariable("ApplicationType").ValueInt == 2)
                flag = true;
            return flag;
        }

        /// <summary>
        /// Zählrichtung für negativen Durchfluss 
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("Zählrichtung für negativen Durchfluss")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList CountDirectionList(DtmMethodArgument arg)
        {
            // The list is fixed and does not depend on device or variables.
            SelectionList result = new SelectionList();

            // Three entries named "0", "1" and "2", in that order.
            result.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("userB_sId_61")));
            result.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("userB_sId_62")));
            result.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("userA_sId_455")));

            return result;
        }


        /// <summary>
        /// PostEdit Anwendung
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("lokale Variable ApplicationType setzen")]
        [UsedVariables("ApplicationType,ApplicationTypeSel,LinearisationTypeSel,PaSecondaryValue1Unit,FfSecondaryValue1Unit,DeviceUnit,DisplayValueSel")]
        [UsedFunctions("Linearisierung,SetLinTableValues,IsLevelApplication,SetScalingUnitGroupSel")]
        public void PostEditApplicationTypeBar(DtmMethodArgument arg)
        {
            // ApplicationType must be updated first, because everything below reads it, directly
            // or through Linearisierung and IsLevelApplication.
            arg.Variables.GetVariable("ApplicationType").ValueInt = arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;

            // The current LinearisationTypeSel is kept only if its string value equals the Name of
            // an item in the list Linearisierung now returns.
            SelectionList list = Linearisierung(arg);

            bool contained = false;
            // The loop does not stop at a match; the result is the same either way.
            foreach (SelctionListItem listItem in list.Items)
            {
                if (listItem.Name == arg.Variables.GetVariable("LinearisationTypeSel").ValueStr)
                    contained = true;
            }

            if (!contained)
            {
                // An entry no longer offered is replaced by 0 and flagged as changed offline, and
                // SetLinTableValues runs afterwards so the table follows the reset value.
                arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 0;
                arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                SetLinTableValues(arg);
            }

            //Messung des Füllstands
            bool tankApp = arg.Variables.GetVariable("ApplicationType").ValueInt == 0;
            // When DeviceUnit is one of the four codes IsLevelApplication checks and the
            // application is not 0, the unit is switched to code 7, since DeviceUnitPressure
            // offers those four codes only for ApplicationType 0.
            if (IsLevelApplication(arg) && tankApp == false)
            {
                ZalvarenSubDeviceId DeviceData = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                // The bus-specific secondary value unit is changed before DeviceUnit; bus types
                // other than pb and ff change only DeviceUnit.
                switch (DeviceData.BusType)
                {
                    case ZalvarenSubDeviceId.BusTypes.pb:
                        ChangeVariable("PaSecondaryValue1Unit", "7", arg, arg.ParameterList);
                        break;
                    case ZalvarenSubDeviceId.BusTypes.ff:
                        ChangeVariable("FfSecondaryValue1Unit", "7", arg, arg.ParameterList);
                        break;
                }
                ChangeVariable("DeviceUnit", "7", arg, arg.ParameterList);
            }

            // DisplayValueSel is written and flagged only if it differs from 1, so an unchanged
            // value is not marked as changed.
            if (arg.Variables.GetVariable("DisplayValueSel").ValueInt != 1)
            {
                arg.Variables.GetVariable("DisplayValueSel").ValueInt = 1;
                arg.Variables.GetVariable("DisplayValueSel").SetOfflineChanged();
            }
            // Runs last, after the application and units above are settled.
            SetScalingUnitGroupSel(arg);
           
        }

        /// <summary>
        /// PostEditSecondaryUnit 
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("")]
        [UsedVariables("PaSecondaryValue2Unit,FfSecondaryValue2Unit,DeviceUnit,PaSecondaryValue1Unit,FfSecondaryValue1Unit")]
        [UsedFunctions("PostReadDeviceUnit")]
        public virtual void PostEditSecValueXUnit(DtmMethodArgument arg)
        {
            // Behaviour splits by measuring type; types not listed in the switch change nothing.
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (zalvarenSubDeviceId.MeasType)
            {
                // For these four types DeviceUnit is derived from the secondary value 2 unit of
                // the PA or FF bus.
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    {
                        // The variable name depends on the bus type: PaSecondaryValue2Unit for pb,
                        // FfSecondaryValue2Unit for ff.
                        string variableName = "";
                        switch (zalvarenSubDeviceId.BusType)
                        {
                            case ZalvarenSubDeviceId.BusTypes.pb:
                                variableName = "PaSecondaryValue2Unit";
                                break;

                            case ZalvarenSubDeviceId.BusTypes.ff:
                                variableName = "FfSecondaryValue2Unit";
                                break;
                        }

                        // The lookup is checked for null before use, so a missing variable skips
                        // the unit change.
                        if (arg.Variables.GetVariable(variableName) != null)
                        {
                            // devUnitVal starts as the secondary unit itself, so codes not listed
                            // in the switch are passed to DeviceUnit unchanged.
                            var devUnitVal = arg.Variables.GetVariable(variableName).ValueStr;
                            var secondaryVal2Unit = arg.Variables.GetVariable(variableName).ValueStr;

                            // Groups of codes collapse to one: "45", "48" and "49" become "45";
                            // "44" and "47" become "44"; "153" stays "153". Example: a secondary
                            // unit "48" sets DeviceUnit to "45".
                            switch (secondaryVal2Unit)
                            {
                                case "45":
                                case "48":
                                case "49":
                                    devUnitVal = "45";
                                    break;
                                case "44":
                                case "47":
                                    devUnitVal = "44";
                                    break;
                                case "153":
                                    devUnitVal = "153";
                                    break;
                            }

                            ChangeVariable("DeviceUnit", devUnitVal, arg, arg.ParameterList);
                        }

                        // puls, son and flex leave the switch here; only cap continues to
                        // PostReadDeviceUnit.
                        if (zalvarenSubDeviceId.MeasType != ZalvarenSubDeviceId.MeasuringTypes.cap)
                        {
                            break;
                        }
                        PostReadDeviceUnit(arg);
                        return;
                    }

                // For pressure types DeviceUnit is copied straight from the secondary value 1
                // unit, with no code mapping.
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    {
                        // Chosen by bus type as above: PaSecondaryValue1Unit for pb,
                        // FfSecondaryValue1Unit for ff.
                        string securdaryValue1Unit = "";
                        switch (zalvarenSubDeviceId.BusType)
                        {
                            case ZalvarenSubDeviceId.BusTypes.pb:
                                securdaryValue1Unit = "PaSecondaryValue1Unit";
                                break;

                            case ZalvarenSubDeviceId.BusTypes.ff:
                                securdaryValue1Unit = "FfSecondaryValue1Unit";
                                break;
                        }

                        if (arg.Variables.GetVariable(securdaryValue1Unit) != null)
                        {
                            // Cause is set to postEdit before ChangeVariable, as
                            // PostEditDeviceUnit also does before its change.
                            arg.Cause = DtmMethodArgument.MethodCause.postEdit;
                            ChangeVariable("DeviceUnit", arg.Variables.GetVariable(securdaryValue1Unit).ValueStr, arg, arg.ParameterList);
                        }
                        // PostReadDeviceUnit runs for pressure types even when the secondary unit
                        // variable was not found.
                        PostReadDeviceUnit(arg);
                        break;
                    }
            }
        }

        /// <summary>
        /// postEditDeviceUnit 
        /// </summary>
        /// <param name="arg"> Argument for a DTM method</param>
        [DtmFunction("")]
        [UsedVariables("TubeDiameterUnit")]
        [UsedFunctions("postEditDeviceUnitCal")]
        public void PostEditDeviceUnit(DtmMethodArgument arg)
        {
            // Only puls and cap react; every other measuring type leaves the variables as they
            // are.
            ZalvarenSubDeviceId DeviceData = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (DeviceData.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    arg.Cause = DtmMethodArgument.MethodCause.postEdit;
                    // For puls the value computed by TubeDiameterUnit is written to
                    // TubeDiameterUnit as text, after Cause is set to postEdit.
                    ChangeVariable("TubeDiameterUnit", TubeDiameterUnit(arg).ToString(), arg, arg.ParameterList);
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    // For cap all follow-up work is delegated to postEditDeviceUnitCal.
                    postEditDeviceUnitCal(arg);
                    break;
            }
        }


        #endregion post methods

    }
}
