/*
 * Holds the rule functions for the Plics device family: availability and page-visibility checks,
 * enable/disable predicates for application parameters, default values, unit lookups and the
 * device-trend selection mapping. Each public method carries DtmFunction, UsedVariables and
 * UsedFunctions attributes listing the instance variables and sibling functions it touches. Most
 * methods first parse the context's DeviceTypeId into a ZalvarenSubDeviceId and branch on its
 * MeasType, BusType or DeviceTypeNo, then read or write named instance variables through
 * arg.Variables. The ServiceFlag and ServiceFlagRd variables tie several methods together: the
 * PostEdit methods set them to 1, and the Enabled predicates lock parameters while they are
 * nonzero. GetDeviceTrendModeParameterForSelection maps a trend selection to three device
 * parameters, and GetDeviceTrendModeSelectionForParameter inverts that map by searching it.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Functions for all Plics Header 
    /// </summary>
    public partial class PlicsMethods : DtmMethodsBase
    {
        #region Dtm functions

        // HART (PV) Methoden

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool DtmTrendAvailable(string subDeviceTypeId)
        {
            //SR/SR1V.005.010.001 in any case Plics Devices need to transfer the trend
            return true;
        }

        /// <summary>
        /// Service recording is offered exactly when an echo curve is, so any change to
        /// EchoCurveAvailable changes this answer as well.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("EchoCurveAvailable")]
        public override bool ServiceRecordingAvailable(string subDeviceTypeId)
        {
            // EchoCurveAvailable is reached through the class hierarchy or another part of this
            // partial class; the device type id is passed on unchanged.
            return EchoCurveAvailable(subDeviceTypeId);
        }

        /// <summary>
        /// A false-signal curve is offered only for the puls and son measuring types; every other
        /// measuring type, whatever its bus, returns false.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool FalseSignalCurveAvailable(string subDeviceTypeId)
        {
            // The sub-device id is parsed from the raw type id string on every call; nothing is
            // cached between calls.
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(subDeviceTypeId);
            return (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls || subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son);
        }

        /// <summary>
        /// Runs after the serial number has been read, so it can drop device-specific echo data
        /// from a previous device.
        /// </summary>
        [DtmFunction("Seriennummer geändert --> anderes Gerät angeschlossen --> Sensormerkmale etc.. löschen")]
        [UsedVariables("EchoCurve,EchoData")]
        [UsedFunctions("PostReadCheckSerialNumber")]
        public override bool PostReadCheckSerialNumber(string serialnumberOld, DtmMethodArgument arg)
        {
            // The base check runs first; if it reports failure, the echo variables are left
            // untouched and false is passed on, so clearing happens only after a successful base
            // check.
            if (!base.PostReadCheckSerialNumber(serialnumberOld, arg))
            {
                return false;
            }
            // Both variables are looked up by name and may be absent for some device types, which
            // is why each is null-checked before it is reset.
            ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable echoCurve = arg.Variables.GetVariable("EchoCurve");
            if (echoCurve != null)
            {
                echoCurve.ValueStr = ""; //reset echoCurve
                // Marking the status as defaultData, not just clearing the text, tells later logic
                // that the curve holds no loaded device data.
                echoCurve.Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.defaultData;
            }
            // The same local is reused for EchoData; the reset is identical to the one for
            // EchoCurve.
            echoCurve = arg.Variables.GetVariable("EchoData");
            if (echoCurve != null)
            {
                echoCurve.ValueStr = ""; //reset echoCurve
                echoCurve.Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.defaultData;
            }
            // Returns true whenever the base check passed, whether or not either echo variable
            // existed.
            return true;
        }

        /// <summary>
        /// Starts from visible and hides the configuration page for selected measuring/bus
        /// combinations; measuring types not listed in the switch keep true.
        /// </summary>
        [DtmFunction("Konfigurationsseite existiert für diesen Device-Type")]
        [UsedVariables("")]
        [UsedFunctions("PlattformSwitchSupport")]
        public override bool ConfigPageVisible(DtmContext context)
        {
            // Default true means an unknown or unlisted measuring type shows the page unless the
            // platform check below turns it off.
            bool retVal = true;
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
            // Example: a cap device on an ff bus becomes false here, while a cap device on a HART
            // bus stays true at this point.
            switch (subDeviceId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                    {
                        retVal = false; //SON-response 10.05.2013
                        break;
                    }
                // BarDif hides the page on every bus type, unlike the relative and absolute
                // pressure types, which hide it only on ff.
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    {
                        retVal = false; //BarDif-response 13.05.2013
                        break;
                    }
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    {
                        if (subDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                        {
                            retVal = false; //CapFf-response 13.05.2013
                        }
                        break;
                    }
                // Relative and absolute pressure share one branch, so both behave the same: hidden
                // on ff, visible on other buses.
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    {
                        if (subDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                        {
                            retVal = false; //Bar26Ff-response 13.05.2013
                        }
                        break;
                    }
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    {
                        if (subDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                        {
                            retVal = false; //Flex26Ff-response 13.05.2013
                        }
                        break;
                    }
                // Puls is listed explicitly but changes nothing, so it keeps the default true.
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    {
                        break;
                    }
            }

            //moved here, whole device needs a plattform switch to diplay ?? 12/2013
            if (!PlattformSwitchSupport(context) && !context.TypeData.ApprovalWhg)
            {
                // This check runs after the switch and can only turn a true into false; a type
                // hidden above stays hidden whatever the platform result is. The page survives
                // only if PlattformSwitchSupport returns true or ApprovalWhg is set.
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// The answer comes from the vendor settings alone; the device type in the context is not
        /// consulted.
        /// </summary>
        [DtmFunction("Elektroniktausch existiert für diesen Device-Type")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool HardwareExchangeSupported(DtmContext context)
        {
            return context.DtmVendor.HardwareExchangeFunction;
        }

        /// <summary>
        /// Only flex devices can hide the sensor-length page; every other measuring type returns
        /// true.
        /// </summary>
        [DtmFunction("Seite Sensorlänge (nur Flex) sichtbar für diesen Device-Type")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool SensLenPageVisible(DtmContext context)
        {
            bool retVal = true;
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
            // Within flex, device type numbers "63" and "65" hide the page and any other number
            // shows it; the comparison is exact string equality, so a padded or differently
            // formatted number would count as visible.
            if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
            {
                string s = subDeviceId.DeviceTypeNo;
                if (s == "63" || s == "65")
                {
                    retVal = false;
                }
                else
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// The five SetFf methods below share one pattern: a target variable is built by plain
        /// string concatenation of its part 0 followed by part 1, then marked as fully loaded.
        /// </summary>
        [DtmFunction("FfDeviceId zusammengesetzt aus FfDeviceId0 u. FfDeviceId1")]
        [UsedVariables("FfDeviceId,FfDeviceId0,FfDeviceId1")]
        [UsedFunctions("")]
        public void SetFfDeviceId(DtmMethodArgument arg)
        {
            // There is no null check here, unlike PostReadCheckSerialNumber, so all three
            // variables must exist for this device type or the call fails. Example: parts "AB" and
            // "CD" give "ABCD"; an empty part simply contributes nothing.
            arg.Variables.GetVariable("FfDeviceId").ValueStr = arg.Variables.GetVariable("FfDeviceId0").ValueStr + arg.Variables.GetVariable("FfDeviceId1").ValueStr;
            // The status is set after the value so the combined variable is reported as
            // allDataLoaded even though it was never read as a whole from the device.
            arg.Variables.GetVariable("FfDeviceId").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }

        [DtmFunction("FfPdTag zusammengesetzt aus FfPdTag0 u. FfPdTag1")]
        [UsedVariables("FfPdTag,FfPdTag0,FfPdTag1")]
        [UsedFunctions("")]
        public void SetFfPdTag(DtmMethodArgument arg)
        {
            // Same concatenation as SetFfDeviceId, applied to the PD tag parts in the order 0 then
            // 1.
            arg.Variables.GetVariable("FfPdTag").ValueStr = arg.Variables.GetVariable("FfPdTag0").ValueStr + arg.Variables.GetVariable("FfPdTag1").ValueStr;
            arg.Variables.GetVariable("FfPdTag").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }

        [DtmFunction("FfFb1Tag zusammengesetzt aus FfFb1Tag0 u. FfFb1Tag1")]
        [UsedVariables("FfFb1Tag,FfFb1Tag0,FfFb1Tag1")]
        [UsedFunctions("")]
        public void SetFfFb1Tag(DtmMethodArgument arg)
        {
            // Same concatenation, applied to function block 1's tag parts.
            arg.Variables.GetVariable("FfFb1Tag").ValueStr = arg.Variables.GetVariable("FfFb1Tag0").ValueStr + arg.Variables.GetVariable("FfFb1Tag1").ValueStr;
            arg.Variables.GetVariable("FfFb1Tag").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }

        [DtmFunction("FfFb2Tag zusammengesetzt aus FfFb2Tag0 u. FfFb2Tag1")]
        [UsedVariables("FfFb2Tag,FfFb2Tag0,FfFb2Tag1")]
        [UsedFunctions("")]
        public void SetFfFb2Tag(DtmMethodArgument arg)
        {
            // Same concatenation, applied to function block 2's tag parts.
            arg.Variables.GetVariable("FfFb2Tag").ValueStr = arg.Variables.GetVariable("FfFb2Tag0").ValueStr + arg.Variables.GetVariable("FfFb2Tag1").ValueStr;
            arg.Variables.GetVariable("FfFb2Tag").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }

        [DtmFunction("FfFb3Tag zusammengesetzt aus FfFb3Tag0 u. FfFb3Tag1")]
        [UsedVariables("FfFb3Tag,FfFb3Tag0,FfFb3Tag1")]
        [UsedFunctions("")]
        public void SetFfFb3Tag(DtmMethodArgument arg)
        {
            // Same concatenation, applied to function block 3's tag parts.
            arg.Variables.GetVariable("FfFb3Tag").ValueStr = arg.Variables.GetVariable("FfFb3Tag0").ValueStr + arg.Variables.GetVariable("FfFb3Tag1").ValueStr;
            arg.Variables.GetVariable("FfFb3Tag").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }

        /// <summary>
        /// A measurement counts as a difference measurement only for the barDif measuring type; bus
        /// type and variables play no part.
        /// </summary>
        [DtmFunction("Differenz-Messwert (-100%...+100%")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsDifferenceMeasurement(DtmMethodArgument arg)
        {
            // The device type comes from arg.Context, so arg and its Context must be non-null.
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            return subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif;
        }

        [DtmFunction("Differenz-Messwert (0%...+100%")]
        [UsedVariables("")]
        [UsedFunctions("IsDifferenceMeasurement")]
        public bool IsNotDifferenceMeasurement(DtmMethodArgument arg)
        {
            // The call is virtual, so an override of IsDifferenceMeasurement in a derived class
            // also changes this result.
            return !IsDifferenceMeasurement(arg);
        }

        /// <summary>
        /// Defaultwerte setzten die durch Spezialisierungen nicht möglich sind
        /// </summary>
        [DtmFunction("Defaultwerte setzten die durch Spezialisierungen nicht möglich sind")]
        [UsedVariables("PowerSupply")]
        [UsedFunctions("")]
        public override void SetSpecialDefaultValues(DtmMethodArgument arg, VvoDeviceTypeInfo thisDeviceInfo)
        {
            // Chooses the PowerSupply default from the bus type, since one variable covers all
            // Plics buses.
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable powerSupply = arg.Variables.GetVariable("PowerSupply");
            // If the device type has no PowerSupply variable, the method does nothing at all.
            if (powerSupply != null) //Zusammengefasst BUS für Plics
            {
                // The switch compares the enum member's name as text, so it depends on BusTypes
                // members being named exactly "pb" and "ff"; renaming them would silently send
                // those buses to the default branch.
                switch (subDeviceId.BusType.ToString())
                {
                    case "pb":
                        powerSupply.ValueInt = 5;
                        break;
                    case "ff":
                        powerSupply.ValueInt = 6;
                        break;
                    // Every other bus, including the HART variants, falls through to this default
                    // value.
                    default:
                        powerSupply.ValueInt = 3;
                        break;
                }
            }
        }

        /// <summary>
        /// Ausgabe für LoopCurrentMode
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Text für den aktuellen LoopCurrentMode ausgeben")]
        [UsedVariables("HartAddress")]
        [UsedFunctions("")]
        public string LoopCurrentModeValue(DtmMethodArgument arg)
        {
            // Picks one of two dictionary texts based on whether the HART address is zero.
            string retVal = "";
            // Only address 0 selects the first text; any nonzero address, including negative
            // values, selects the second. The variable must exist, as there is no null check.
            if (arg.Variables.GetVariable("HartAddress").ValueInt == 0)
            {
                retVal = arg.Dictionary.Text("editor_sId_120419_142134");
            }
            else
            {
                retVal = arg.Dictionary.Text("editor_sId_120419_142113");
            }
            return retVal;
        }
        #endregion

        #region Unit
        /// <summary>
        /// Ermittelt je nach Messwerttype die z. B. die Einheit aus zusammengesetzten Werte
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="measValueType"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("DeviceUnit,ScalingUnitSel,FfFb1OutScaleUnit,FfFb2OutScaleUnit,FfFb3OutScaleUnit,PaFbOutScaleUnit,FlowUnitSel")]
        [UsedFunctions("GetUnitForAdjustPercent,GetUnitForAdjustLinPercent,PaAddValueUnit")]
        public int GetUnitForMeasValueType(DtmMethodArgument arg, int measValueType)
        {
            // Maps a measured-value type number to a unit code: some types read a unit variable,
            // some delegate to a helper, and some return a fixed code.
            int unit = 0;
            // Type numbers without a case, such as 15, 16 or anything above 17, leave unit at 0.
            switch (measValueType)
            {
                case 0:     //Distance
                    // Types 0, 7, 13 and 14 all read the same DeviceUnit variable.
                    unit = arg.Variables.GetVariable("DeviceUnit").ValueInt;
                    break;
                case 1:     //Adjustment -> %SpreadPercent                             //kann sich ändern je nach Gerätetype --> wird gesondert abgefragt
                    // Delegates because the unit for this value depends on measuring type and bus,
                    // worked out in GetUnitForAdjustPercent.
                    unit = GetUnitForAdjustPercent(arg);
                    break;
                case 2:     //Adjustment -> %Lin                               //kann sich ändern je nach Gerätetype --> wird gesondert abgefragt
                    // Delegates to GetUnitForAdjustLinPercent, which depends on the bus type only.
                    unit = GetUnitForAdjustLinPercent(arg);
                    break;
                case 3:     //Adjustment -> Scaling
                    unit = arg.Variables.GetVariable("ScalingUnitSel").ValueInt;
                    break;
                case 4:     //Temperatur -> mp2..9   
                    // A fixed code that ignores every device setting.
                    unit = 39;
                    break;
                case 5:     //MinMaxTemp
                    unit = 32; // degC
                    break;
                case 6:     //Fb1
                    unit = arg.Variables.GetVariable("FfFb1OutScaleUnit").ValueInt;
                    break;
                case 7:     //PR
                    unit = arg.Variables.GetVariable("DeviceUnit").ValueInt;
                    break;
                case 8:     //Fb2
                    unit = arg.Variables.GetVariable("FfFb2OutScaleUnit").ValueInt;
                    break;
                case 9:     //Fb3
                    unit = arg.Variables.GetVariable("FfFb3OutScaleUnit").ValueInt;
                    break;
                case 10:    //MMtemp
                    // Same fixed code as type 5.
                    unit = 32;
                    break;
                case 11:    //PaFB -> PaSecondaryValue1,2 + PaPrimaryValue   //kann sich ändern je nach Gerätetype 
                    // PaAddValueUnit is called here but is not part of this file; its result is
                    // returned unchanged.
                    unit = PaAddValueUnit(arg);
                    break;
                case 12:    //PaFb
                    unit = arg.Variables.GetVariable("PaFbOutScaleUnit").ValueInt;
                    break;
                case 13:    //Distance -> VolPR
                    unit = arg.Variables.GetVariable("DeviceUnit").ValueInt;
                    break;
                case 14:    //Distance -> VolPR
                    unit = arg.Variables.GetVariable("DeviceUnit").ValueInt;
                    break;
                case 17:    //Flow
                    unit = arg.Variables.GetVariable("FlowUnitSel").ValueInt;
                    break;
            }
            return unit;
        }

        /// <summary>
        /// Einheit für PA/FF SecVal 1/2 kann sich ändern
        /// PA/FF BarRel/BarAbs --> PaSecondaryValue2Unit
        /// PA/FF Alle ->  PaSecondaryValue1Unit
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Einheit für PA/FF SecVal 1/2 kann sich ändern")]
        [UsedVariables("PaSecondaryValue2Unit,FfSecondaryValue2Unit, PaSecondaryValue1Unit,FfSecondaryValue1Unit")]
        [UsedFunctions("")]
        public int GetUnitForAdjustPercent(DtmMethodArgument arg)
        {
            // Starts from the no-unit code, which survives whenever the measuring type or bus type
            // is not matched below.
            int retVal = 251; //ohne Einheit
            ZalvarenSubDeviceId subDev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = subDev.BusType;
            // The measuring type decides which secondary value carries the unit: pressure types
            // use secondary value 2, level types use secondary value 1.
            switch (subDev.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    // HART buses get a fixed code; PB and FF read the unit variable that matches
                    // the bus. Any other bus keeps 251.
                    switch (busType)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                            retVal = 57;
                            break;
                        case ZalvarenSubDeviceId.BusTypes.pb:
                            // Example: a barRel device on pb returns whatever integer
                            // PaSecondaryValue2Unit currently holds.
                            retVal = arg.Variables.GetVariable("PaSecondaryValue2Unit").ValueInt;
                            break;
                        case ZalvarenSubDeviceId.BusTypes.ff:
                            retVal = arg.Variables.GetVariable("FfSecondaryValue2Unit").ValueInt;
                            break;
                    }
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    // Same bus split as the pressure branch, but reading the secondary value 1
                    // unit variables.
                    switch (busType)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                            retVal = 57;
                            break;
                        case ZalvarenSubDeviceId.BusTypes.pb:
                            retVal = arg.Variables.GetVariable("PaSecondaryValue1Unit").ValueInt;
                            break;
                        case ZalvarenSubDeviceId.BusTypes.ff:
                            retVal = arg.Variables.GetVariable("FfSecondaryValue1Unit").ValueInt;
                            break;
                    }
                    // Measuring types outside both groups fall out of the switch and return 251.
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Einheit für PA/FF Primary Value kann sich ändern
        /// PA/FF Alle ->  PaPrimaryValueUnit
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Einheit für PA/FF Primary Value kann sich ändern")]
        [UsedVariables("PaPrimaryValueUnit,FfPrimaryValueUnit")]
        [UsedFunctions("")]
        public int GetUnitForAdjustLinPercent(DtmMethodArgument arg)
        {
            // Unlike GetUnitForAdjustPercent, the measuring type plays no part here; only the bus
            // type selects the result.
            int retVal = 251; //ohne Einheit
            ZalvarenSubDeviceId subDev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // HART buses return 57, pb and ff read their primary-value unit variable, and any
            // other bus keeps 251.
            switch (subDev.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                    retVal = 57;
                    break;
                case ZalvarenSubDeviceId.BusTypes.pb:
                    retVal = arg.Variables.GetVariable("PaPrimaryValueUnit").ValueInt;
                    break;
                case ZalvarenSubDeviceId.BusTypes.ff:
                    retVal = arg.Variables.GetVariable("FfPrimaryValueUnit").ValueInt;
                    break;
            }
            return retVal;
        }

        #endregion

        #region Anwendung

        /// <summary>
        /// Gibt an bei welcher Behälterform der Rohrdurchmesser eingegeben werden kann
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Gibt an bei welcher Behälterform der Rohrdurchmesser eingegeben werden kann")]
        [UsedVariables("ApplicationTypeSel,VesselLiquidSel,AntennaType")]
        [UsedFunctions("")]
        public bool AnwendungRohrdurchmesserVisible(DtmMethodArgument arg)
        {
            // The pipe-diameter field is offered only for liquid applications with vessel
            // selections "2" or "3", and never for puls devices whose AntennaType is 3.
            ZalvarenSubDeviceId subDev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // ApplicationTypeSel "1" is the liquid case, as the comments in AnwMediumLiquidEnabled
            // show; any other value hides the field at once.
            if (arg.Variables.GetVariable("ApplicationTypeSel").ValueStr == "1")
            {
                string apptype = arg.Variables.GetVariable("VesselLiquidSel").ValueStr;
                if (subDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)
                {
                    // The AntennaType check applies to puls only; other measuring types never read
                    // AntennaType here.
                    if (arg.Variables.GetVariable("AntennaType").ValueInt == 3)
                    {
                        return false;
                    }
                    else
                    {
                        // The single | evaluates both comparisons; for bools it gives the same
                        // result as ||. Example: VesselLiquidSel "3" gives true, "1" gives false.
                        return apptype == "2" | apptype == "3";
                    }
                }
                else
                {
                    return apptype == "2" | apptype == "3";
                }

            }
            else
            {
                return false;
            }
        }

        [DtmFunction("Ändern eines Anwendungsparameters setzt ServiceFlag")]
        [UsedVariables("ServiceFlag")]
        [UsedFunctions("")]
        public bool PostEditAppParameter(DtmMethodArgument arg)
        {
            // Setting the flag to 1 locks the parameters guarded by AppParameterEnabled,
            // AppParameterVesselTypeEnabled and AnwMediumLiquidEnabled, because they all require
            // 0.
            arg.Variables.GetVariable("ServiceFlag").ValueInt = 1;
            // Marks the flag as changed offline so it is treated as modified data along with the
            // parameter that triggered it.
            arg.Variables.GetVariable("ServiceFlag").SetOfflineChanged();
            return true;
        }

        [DtmFunction("Ändern des Parameters PulseVelocity setzt ServiceFlagRd")]
        [UsedVariables("ServiceFlagRd")]
        [UsedFunctions("")]
        public bool PostEditAppParameterRd(DtmMethodArgument arg)
        {
            // ServiceFlagRd is the separate lock read by AnwendungRohrdurchmesserEnabled and, for
            // puls devices, AppParameterVesselTypeEnabled.
            arg.Variables.GetVariable("ServiceFlagRd").ValueInt = 1;
            arg.Variables.GetVariable("ServiceFlagRd").SetOfflineChanged();
            return true;
        }

        [DtmFunction("Gibt an bei welcher Behälterform der Rohrdurchmesser eingegeben werden kann")]
        [UsedVariables("ServiceFlagRd")]
        [UsedFunctions("")]
        public bool AnwendungRohrdurchmesserEnabled(DtmMethodArgument arg)
        {
            // Despite sharing its description with AnwendungRohrdurchmesserVisible, this only
            // gates editing: true only for puls devices whose ServiceFlagRd is still 0.
            ZalvarenSubDeviceId subDev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            return (subDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls) && (arg.Variables.GetVariable("ServiceFlagRd").ValueInt == 0);
        }

        [DtmFunction("Anwendungsparameter sperren wenn ServiceFlag gesetzt ist")]
        [UsedVariables("ServiceFlag")]
        [UsedFunctions("")]
        public bool AppParameterEnabled(DtmMethodArgument arg)
        {
            // Any nonzero ServiceFlag value, not only 1, disables the parameter.
            return (arg.Variables.GetVariable("ServiceFlag").ValueInt == 0);
        }

        [DtmFunction("Anwendungsparameter sperren wenn ServiceFlag gesetzt ist")]
        [UsedVariables("ServiceFlag,ServiceFlagRd")]
        [UsedFunctions("")]
        public bool AppParameterVesselTypeEnabled(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // Puls devices need both flags clear; other measuring types check ServiceFlag only and
            // ignore ServiceFlagRd.
            if (subDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)
            {
                return (arg.Variables.GetVariable("ServiceFlag").ValueInt == 0) && (arg.Variables.GetVariable("ServiceFlagRd").ValueInt == 0);
            }
            else
            {
                return (arg.Variables.GetVariable("ServiceFlag").ValueInt == 0);
            }
        }

        [DtmFunction("Umschaltung zwischen den Variablen für Flüssigkeit und Schüttgut")]
        [UsedVariables("ApplicationTypeSel,AntennaType")]
        [UsedFunctions("")]
        public bool AnwVesselLiqVisible(DtmMethodArgument arg)
        {
            // Shows the liquid vessel variables only for liquid applications ("1"), with the same
            // puls AntennaType 3 exception as AnwendungRohrdurchmesserVisible.
            ZalvarenSubDeviceId subDev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            string anwendungsTyp = arg.Variables.GetVariable("ApplicationTypeSel").ValueStr;
            if (subDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)
            {
                if (arg.Variables.GetVariable("AntennaType").ValueInt == 3)
                {
                    return false;
                }
                else
                {
                    return anwendungsTyp == "1";
                }
            }
            else
            {
                return anwendungsTyp == "1";
            }

        }

        [DtmFunction("Auswahl für Flüssigkeit und Schüttgut")]
        [UsedVariables("AntennaType")]
        [UsedFunctions("")]
        public bool ApplicationTypeSelVisible(DtmMethodArgument arg)
        {
            // The liquid/bulk selector is hidden only for puls devices with AntennaType 3; all
            // other devices always show it.
            ZalvarenSubDeviceId subDev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            if (subDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)
            {
                if (arg.Variables.GetVariable("AntennaType").ValueInt == 3)
                {
                    return false;
                }
            }
            return true;
        }

        [DtmFunction("Umschaltung zwischen den Variablen für Flüssigkeit und Schüttgut")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool AnwMediumLiqVisible(DtmMethodArgument arg)
        {
            // Liquid medium variables appear for "1" and bulk ones for "0" in AnwMediumSolVisible;
            // any other value hides both.
            return (arg.Variables.GetVariable("ApplicationTypeSel").ValueStr == "1");
        }

        [DtmFunction("")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool AnwMediumSolVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("ApplicationTypeSel").ValueStr == "0";
        }

        /// <summary>
        /// Rohrdurchmesser soll in mm/in angezeigt werden
        /// </summary>
        [DtmFunction("Einheit Rohrdurchmesser soll in mm/in angezeigt werden")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public int TubeDiameterUnit(DtmMethodArgument arg)
        {
            // Maps the device distance unit to the unit shown for pipe diameter; codes 44 and 47
            // give 47, and every other code, including the explicit 48, 45 and 49, gives 49.
            int retVal = 49;    //in if Pendant 
            // int.Parse throws a FormatException if DeviceUnit's text is not an integer, so the
            // variable must hold a numeric string.
            switch (int.Parse(arg.Variables.GetVariable("DeviceUnit").ValueStr))
            {
                case 48:
                case 45:
                case 49:
                    retVal = 49;
                    break;
                case 44:
                case 47:
                    retVal = 47; break;
                default: retVal = 49; break;
            }
            return retVal;
        }

        [DtmFunction("Empfindlichkeit ist ab Version  003.026.007 änderbar")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("")]
        public bool DielectricConstEnable(DtmMethodArgument arg)
        {
            // The firmware text is parsed by DeviceVersionInfo and only its Composite value is
            // compared.
            DeviceVersionInfo swversion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
            // The threshold 3026007 corresponds to the version 003.026.007 named in the attribute;
            // composites equal to or above it enable the control.
            return swversion.Composite >= 3026007;
        }

        [DtmFunction("Anwendung Medium bei SON nur bei Schüttgut anzeigen")]
        [UsedVariables("ServiceFlag,ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool AnwMediumLiquidEnabled(DtmMethodArgument arg)
        {
            // The ServiceFlag lock is checked first and overrides everything else, so a set flag
            // disables the medium selection on every device type.
            if (arg.Variables.GetVariable("ServiceFlag").ValueInt != 0)
            {
                return false;
            }
            ZalvarenSubDeviceId subDev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // Only son devices restrict the selection, enabling it for bulk applications and
            // disabling it for liquid ones.
            if (subDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son)
            {
                if (arg.Variables.GetVariable("ApplicationTypeSel").ValueStr == "1") //Flüssigkeit
                {
                    return false;
                }
                else
                {
                    return true;  //Schüttgut
                }
            }
            else
            {
                return true;    //Flüssigkeit und Schüttgut immer freigegeben
            }
        }

        #endregion Anwendung

        /// <summary>
        /// Anwendung Füllguttyp bei FLEX
        /// </summary>
        [DtmFunction("Anwendung Füllguttyp bei FLEX")]
        [UsedVariables("AntennaType")]
        [UsedFunctions("")]
        public bool AnwFlexMediumTypeVisible(DtmMethodArgument arg)
        {
            // Defaults to visible; a null arg returns true before any device data is read.
            bool retVal = true;
            if (arg == null)
            {
                return retVal;
            }
            ZalvarenSubDeviceId tid = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // The decision uses only DeviceTypeNo, not the measuring type, so any device whose
            // number is "67" hides the field.
            if (tid.DeviceTypeNo == "67")
            {
                retVal = false;
            }
            else
            {
                // For "66" the field is hidden only when AntennaType exists and equals 5; a
                // missing AntennaType leaves it visible.
                if (tid.DeviceTypeNo == "66")
                {
                    ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable antType = arg.Variables.GetVariable("AntennaType");
                    if (antType != null && antType.ValueInt == 5)
                        retVal = false;
                }
            }
            return retVal;
        }

        [DtmFunction("Anwendung Füllguttyp bei FLEX")]
        [UsedVariables("")]
        [UsedFunctions("AnwFlexMediumTypeVisible")]
        public bool AnwFlexMediumTypeReadOnly(DtmMethodArgument arg)
        {
            // Exact inverse of visibility, so the field is read-only wherever it is hidden; with a
            // null arg it is therefore editable.
            return !AnwFlexMediumTypeVisible(arg);
        }

        /// <summary>
        /// Bluetooth PIN-Eingabe nur wenn PIN nicht durch INI aktiviert
        /// </summary>
        [DtmFunction("Sichtbarkeit der Notiz für Bluetooth-Warnung")]
        [UsedVariables("PIN")]
        [UsedFunctions("")]
        public bool BluetoothWarningVisible(DtmMethodArgument arg)
        {
            // The variable is looked up as "Pin" and must exist; a value of 0 shows the warning,
            // and any other value hides it.
            if (arg.Variables.GetVariable("Pin").ValueInt == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Backlight only usable if Power supply is available
        /// </summary>
        [DtmFunction("Hintergrundbeleuchtung zur Bedienung freigeben")]
        [UsedVariables("PowerSupplyHw")]
        [UsedFunctions("")]
        public bool EnableBacklightSel(DtmMethodArgument arg)
        {
            // A device type without a PowerSupplyHw variable always allows the backlight
            // selection.
            if (arg.Variables.GetVariable("PowerSupplyHw") == null)
            {
                return true;
            }
            // int.Parse throws on non-numeric text; values of 1 or more enable the selection,
            // while 0 and negative values disable it.
            if (int.Parse(arg.Variables.GetVariable("PowerSupplyHw").ValueStr) >= 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Parameter GTrend/Modus /Zeitraster wird freigegeben bei bestimmter Einstellung von GTrend/Modus
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("TrendModeSel")]
        [UsedFunctions("")]
        public bool GTrendModusZeitraster(DtmMethodArgument arg)
        {
            // Trend mode "2" enables both this parameter and the measured-value difference
            // parameter; "0" enables only this one.
            string mode = arg.Variables.GetVariable("TrendModeSel").ValueStr;
            return (mode == "0" || mode == "2");
        }

        /// <summary>
        /// Parameter GTrend/Modus /Messwertdifferenz wird freigegeben bei bestimmter Einstellung von GTrend/Modus
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("TrendModeSel")]
        [UsedFunctions("")]
        public bool GTrendModusMesswertdifferenz(DtmMethodArgument arg)
        {
            // Enabled for modes "1" and "2"; mode "0" or any other text disables it.
            string mode = arg.Variables.GetVariable("TrendModeSel").ValueStr;
            return (mode == "1" || mode == "2");
        }

        /// <summary>
        /// Ermittelt die 3 Parameter für die Messwertauswahl des Gerätetrends
        /// </summary>
        /// <param name="selection"></param>
        /// <param name="trendMeasValNr"></param>
        /// <param name="trendMeasValSelect"></param>
        /// <param name="trendValueSel"></param>
        /// <param name="context"></param>
        [DtmFunction("Ermittelt die 3 Parameter für die Messwertauswahl des Gerätetrends")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void GetDeviceTrendModeParameterForSelection(int selection, ref int trendMeasValNr, ref int trendMeasValSelect, ref int trendValueSel, DtmContext context)
        {
            // Writes the three ref outputs for a known selection; a selection without a case
            // leaves all three exactly as the caller passed them in.
            switch (selection)
            {
                case 0: //Distanz
                    trendValueSel = (int)TrendModeSelectionEnum.distance;
                    trendMeasValNr = 1;
                    trendMeasValSelect = 2;
                    break;
                case 1: //Volumen 
                    trendValueSel = (int)TrendModeSelectionEnum.volume;
                    trendMeasValNr = 1;
                    trendMeasValSelect = 2;
                    break;
                case 2: //Stromstärke 
                    trendValueSel = (int)TrendModeSelectionEnum.currIntensity;
                    trendMeasValNr = 1;
                    trendMeasValSelect = 2;
                    break;
                case 3: //Signalamplitude 
                    trendValueSel = (int)TrendModeSelectionEnum.sigAmpl;
                    trendMeasValNr = 18;
                    trendMeasValSelect = 3;
                    break;
                // The fieldbus cases 6, 8, 9 and 12 apply only on their matching bus; on any other
                // bus they also leave the refs unchanged.
                case 6: //FF FB1
                    if (new ZalvarenSubDeviceId(context.DeviceTypeId).BusType == ZalvarenSubDeviceId.BusTypes.ff)
                    {
                        trendValueSel = (int)TrendModeSelectionEnum.fb1;
                        trendMeasValNr = 1;
                        trendMeasValSelect = 2;
                    }
                    break;
                case 12: // Pa FB
                    if (new ZalvarenSubDeviceId(context.DeviceTypeId).BusType == ZalvarenSubDeviceId.BusTypes.pb)
                    {
                        // Pa FB on pb uses the same fb1/1/2 triple as FF FB1 on ff, so the bus
                        // type keeps the two apart.
                        trendValueSel = (int)TrendModeSelectionEnum.fb1;
                        trendMeasValNr = 1;
                        trendMeasValSelect = 2;
                    }
                    break;

                case 8: //FF FB2
                    if (new ZalvarenSubDeviceId(context.DeviceTypeId).BusType == ZalvarenSubDeviceId.BusTypes.ff)
                    {
                        trendValueSel = (int)TrendModeSelectionEnum.fb1;
                        trendMeasValNr = 2;
                        trendMeasValSelect = 2;
                    }
                    break;
                case 9: //FF FB3
                    if (new ZalvarenSubDeviceId(context.DeviceTypeId).BusType == ZalvarenSubDeviceId.BusTypes.ff)
                    {
                        trendValueSel = (int)TrendModeSelectionEnum.fb1;
                        trendMeasValNr = 3;
                        trendMeasValSelect = 2;
                    }
                    break;
                case 11:    //PaFb -> PaSecondaryValue1,2 + PaPrimaryValue   //kann sich ändern je nach Gerätetype 
                    // trendValueSel is set before the measuring-type switch, so every device gets
                    // fb1 here and only the number depends on the measuring type.
                    trendValueSel = (int)TrendModeSelectionEnum.fb1;
                    // Case 11 applies regardless of bus type, unlike cases 6, 8, 9 and 12.
                    ZalvarenSubDeviceId.MeasuringTypes mt = new ZalvarenSubDeviceId(context.DeviceTypeId).MeasType;
                    switch (mt)
                    {
                        //trendMeasValNr -->MT-mp3 = SecVal1; MT-mp4 = SecVal2
                        //trendMeasValSelect -->ST-Nr2 = SekVal; ST-Nr3 = PrimVal
                        case ZalvarenSubDeviceId.MeasuringTypes.son:
                            trendMeasValNr = 3;
                            trendMeasValSelect = 2;
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.cap:
                            trendMeasValNr = 2;
                            trendMeasValSelect = 2;
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                        case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                        case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                            trendMeasValNr = 3;
                            trendMeasValSelect = 2;
                            break;
                        default:
                            trendMeasValNr = 2;
                            trendMeasValSelect = 2;
                            break;
                    }
                    break;

                case 7: //PR
                    trendValueSel = (int)TrendModeSelectionEnum.pr;
                    trendMeasValNr = 1;
                    trendMeasValSelect = 2;
                    break;
                case 13: //Pa Vol Ist
                    // Cases 0, 13, 4 and 5 share the distance selector and differ only in the
                    // number and select values (1/2, 3/2, 2/3 and 2/2), so the reverse lookup can
                    // still tell them apart.
                    trendValueSel = (int)TrendModeSelectionEnum.distance;
                    trendMeasValNr = 3;
                    trendMeasValSelect = 2;
                    break;
                case 14: //PaPR
                    trendValueSel = (int)TrendModeSelectionEnum.pr;
                    trendMeasValNr = 3;
                    trendMeasValSelect = 2;
                    break;
                case 4:  //Pa Sekundärwert (mp3)
                    trendValueSel = (int)TrendModeSelectionEnum.distance;
                    trendMeasValNr = 2;
                    trendMeasValSelect = 3;
                    break;
                case 5:
                    trendValueSel = (int)TrendModeSelectionEnum.distance;
                    trendMeasValNr = 2;
                    trendMeasValSelect = 2;
                    break;
                case 17: //FlowRate
                    trendValueSel = (int)TrendModeSelectionEnum.flowRate;
                    trendMeasValNr = 1;
                    trendMeasValSelect = 2;
                    break;
            }
        }


        /// <summary>
        /// Ermittelt Messwertauswahl des Gerätetrends ensprechend den 3 Parametern (Umkehrfunktion von GetDeviceTrendModeParameterForSelection)
        /// </summary>
        /// <param name="trendMeasValNr"></param>
        /// <param name="trendMeasValSelect"></param>
        /// <param name="trendValueSel"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        [DtmFunction("Ermittelt Messwertauswahl des Gerätetrends ensprechend den 3 Parametern (Umkehrfunktion von GetDeviceTrendModeParameterForSelection)")]
        [UsedVariables("")]
        [UsedFunctions("GetDeviceTrendModeParameterForSelection")]
        public int GetDeviceTrendModeSelectionForParameter(int trendMeasValNr, int trendMeasValSelect, int trendValueSel, DtmContext context)
        {
            // A result of 0 means either that selection 0 matched or that nothing matched, as both
            // return 0.
            int retVal = 0;
            // The three probes start at 0 and carry over between iterations, because the forward
            // function leaves them untouched for unknown selections.
            int testnr = 0, testmv = 0, testts = 0;

            // Tries every selection from 0 to 254 in order and stops at the first whose triple
            // equals the input, so the lowest matching selection wins. Example: on an ff son
            // device, fb1 with number 3 and select 2 matches case 9 before case 11 is reached.
            for (int i = 0; i < 255; i++)
            {
                // Values carried over from a skipped selection cannot cause a false match, because
                // that same triple was already compared on the previous iteration.
                GetDeviceTrendModeParameterForSelection(i, ref testnr, ref testmv, ref testts, context);
                if ((testnr == trendMeasValNr) && (testmv == trendMeasValSelect) && (testts == trendValueSel))
                {
                    retVal = i;
                    break;
                }
            }

            return retVal;
        }


        /// <summary>
        /// Gerätetrend bei Well5x erst ab Version 1.10 freigeben
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Gerätetrend bei Well5x erst ab Version 1.10 freigeben")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("")]
        public bool GTrendVisible(DtmMethodArgument arg)
        {
            bool retVal = true;
            // Only relative and absolute pressure devices with DeviceTypeNo "150" are gated by
            // firmware; every other device shows the trend.
            ZalvarenSubDeviceId subDev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (subDev.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    if (subDev.DeviceTypeNo == "150")
                    {
                        // FirmwareVersion must exist for these devices, since its value is read
                        // without a null check.
                        DeviceVersionInfo swversion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
                        // Composite values of 1010000 or more, which correspond to version 1.10
                        // named in the attribute, show the trend.
                        retVal = swversion.Composite >= 1010000;
                    }
                    break;
            }

            return retVal;
        }

        [DtmFunction("")]
        [UsedVariables("FalseSignalFunctionSel")]
        [UsedFunctions("")]
        public virtual bool StoersignalDistanceVisible(DtmMethodArgument arg)
        {
            // Values "0" and "1" show the distance field; "2" shows the range field in
            // StoersignalRangeVisible instead.
            string wert = arg.Variables.GetVariable("FalseSignalFunctionSel").ValueStr;
            return (wert == "0" || wert == "1");
        }

        [DtmFunction("")]
        [UsedVariables("FalseSignalFunctionSel")]
        [UsedFunctions("")]
        public virtual bool StoersignalRangeVisible(DtmMethodArgument arg)
        {
            string wert = arg.Variables.GetVariable("FalseSignalFunctionSel").ValueStr;
            return ((wert == "2"));
        }

        [DtmFunction("")]
        [UsedVariables("FalseSignalFunctionSel")]
        [UsedFunctions("")]
        public virtual bool StoerAusblendungActionEnabled(DtmMethodArgument arg)
        {
            // The action is enabled for the four known function values "0" to "3"; any other text,
            // including empty, disables it.
            string wert = arg.Variables.GetVariable("FalseSignalFunctionSel").ValueStr;
            return ((wert == "0") || (wert == "1") || (wert == "2") || (wert == "3"));
        }

        [DtmFunction("")]
        [UsedVariables("FalseSignalFunctionSel")]
        [UsedFunctions("")]
        public string FalseSignalQuestionText(ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData, TextProvider dictionary)
        {
            // Reads the selection as an integer from devData; values outside 0 to 3 return an
            // empty string.
            string retValText = "";
            // Unlike the other methods, this receives the variables and text provider directly
            // rather than a DtmMethodArgument, and FalseSignalFunctionSel must exist.
            switch (devData.GetVariable("FalseSignalFunctionSel").ValueInt)
            {
                case 0:
                    retValText = dictionary.Text("editor_sId_268");//Manuelle Ausblendung, Anzahl
                    break;

                case 1:
                    retValText = dictionary.Text("editor_sId_267");//Angepasste Störsignalausblendung
                    break;

                case 2:
                    retValText = dictionary.Text("editor_sId_266");//Störsignal-Erkennung neu
                    break;

                case 3:
                    retValText = dictionary.Text("editor_sId_265");//Störsignal aktualisieren 
                    break;
            }

            return retValText;
        }

    }
}
