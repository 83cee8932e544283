/*
 * Supplies device-specific callbacks for a DTM runtime. Each method builds a ZalvarenSubDeviceId,
 * either from the context's DeviceTypeId or from the SubDeviceType variable, and branches on its
 * measuring type, bus type and device type number. From that it picks change-counter lists, header
 * text, scaling values, visibility flags, echo-curve support and SIL or WHG availability.
 * SetLinTableValues writes predefined tables from SpecialLinTable into LinTabX/LinTabY, and
 * PostReadLinTable matches a read-back table to recover the selector. For WHG, PreChangeCheckWhg
 * checks parameters without changing them, then PostEditChangeWhg calls CheckWhgParameter with
 * changes enabled. All state is held in the instance variables of arg.Variables, and corrected
 * values are flagged with SetOfflineChanged.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;


using static ZALVAREN.EddDtmSuite.Runtime.VvoMessageBox;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// User method class.
    /// </summary>
    public partial class PlicsMethods : DtmMethodsBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PlicsMethods()
            : base()
        {
        }


        /// <summary>
        /// returns a comma separared list of variable names with ChangeCounter type
        /// </summary>
        /// <param name="arg">hash with key/value pairs necessary for method call (for future extensions)</param>
        /// <remarks>
        /// DtmMethodArgument represents all the objects available in key/value pair in an object. 
        /// For the server side application, it contains a dictionary(for storing text reference), global variables, instance variables and communication channel. 
        /// For the client side application, it will also have a reference to the object that is the graphical representation of the method invokation.
        /// </remarks>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetChangeCounterList(DtmMethodArgument arg)
        {
           
            // The measuring type comes from the context's DeviceTypeId, not from the SubDeviceType
            // variable, so the list depends only on the device type and not on any values read
            // from the device.
            ZalvarenSubDeviceId dev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (dev.MeasType)
            {
                // puls, son and flex share the longest list, and it is the only one that contains
                // ChangeCounterFalseEchos.
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    return "ChangeCounterUserParameter,ChangeCounterLinTable,ChangeCounterFalseEchos,ChangeCounterLabParameter";
                // cap gets the same list as puls, son and flex, but without the false-echo
                // counter.
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    return "ChangeCounterUserParameter,ChangeCounterLinTable,ChangeCounterLabParameter";
                // The three bar types keep the user-parameter and linearisation-table counters and
                // use ChangeCounterSensLin in place of ChangeCounterLabParameter.
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:                
                    return "ChangeCounterUserParameter,ChangeCounterLinTable,ChangeCounterSensLin";                
                // Any other measuring type returns an empty string, so the caller receives no
                // counter names at all.
                default:
                    return "";
            }
        }

        /// <summary>
        /// The following method returns the textreference which should be used for header cell, column 2
        /// </summary>
        /// <remarks>WARNING! Do not modify the method name</remarks>
        /// <param name="arg">hash with key/value pairs necessary for method call (for future extensions)</param>
        [DtmFunction("")]
        [UsedVariables("ApplicationType")]
        [UsedFunctions("DocumentationUtil.FormattedVariableValue")]
        public override string SgHeaderTextCol2(DtmMethodArgument arg)
        {
            // Starts empty, so every measuring type other than barDif ends up with an empty header
            // cell.
            string strHeader = "";
            

            // As in GetChangeCounterList, the type is taken from the context's DeviceTypeId, not
            // from a device variable.
            ZalvarenSubDeviceId dev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            if (dev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
            {
                // The header is the dictionary text "2224", then ": ", then the formatted
                // ApplicationType value. The matching ApplicationType parameter-list item is
                // passed so the value can be formatted like the parameter itself.
                strHeader = arg.Dictionary.Text("2224") + ": " +
                        DocumentationUtil.FormattedVariableValue(arg.Variables.GetVariable("ApplicationType"), arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName("ApplicationType"), arg.Dictionary, 0, "");
                
            }     


            return strHeader;
        }

        #region Lineare Tabelle für Durchflusskurve ===================================================================================================================

        /// <summary>
        /// custom method to set Lin Table values according to LinearisationType selected   
        /// </summary>
        /// <param name="arg">hash with key/value pairs necessary for method call (for future extensions)</param>
        /// <returns>success or failure</returns>
        [DtmFunction("Setzt Tabellenwerte für Durchflusstabellen")]
        [UsedVariables("LinearisationTypeSel,LinearisationType,LinTabX,LinTabY")]
        [UsedFunctions("SpecialLinTable,IsHart,IsDifferenceMeasurement,PostEditCurrentModeSel")]
        public bool SetLinTableValues(DtmMethodArgument arg)
        {
            int linType = 0;
            // The selector is a local variable. Its value decides whether a predefined table is
            // written (5, 6, 8), the user's own table is kept (128), or the value is passed
            // through unchanged.
            linType = arg.Variables.GetVariable("LinearisationTypeSel").ValueInt;
            
            // For the predefined curves the device-side LinearisationType is always set to 128, so
            // the device treats the written points like a user table. PostReadLinTable later
            // recognises them by comparing the points.
            if (linType == 5 || linType == 6 || linType == 8)
            {
                //Werte aus Methode holen         
                arg.Variables.GetVariable("LinearisationType").ValueInt = 128;                
                // These writes set Status to validModified directly rather than calling
                // SetOfflineChanged, and the two table arrays below are flagged the same way.
                arg.Variables.GetVariable("LinearisationType").Status = InstanceVariables.InstanceDataStatusTypes.validModified;

                // LinTabX and LinTabY are read as whole arrays, and the loop indexes both with the
                // same i. LinTabY therefore needs at least as many entries as LinTabX.
                InstanceVariableArray linTabX = arg.Variables.GetVariable("LinTabX") as InstanceVariableArray;
                InstanceVariableArray linTabY = arg.Variables.GetVariable("LinTabY") as InstanceVariableArray;

                // SpecialLinTable returns points in hundredths. PostReadLinTable compares the same
                // points against stored values multiplied by 100.
                LtPts[] LTVal = SpecialLinTable(linType);

                // The loop covers the whole capacity of LinTabX, not just the length of the
                // predefined curve, so every slot is written.
                for (int i = 0; i < linTabX.Variables.Count; i++)
                {
                    if (i < LTVal.Length)
                    {
                        // Dividing by 100.0 keeps the result a double. For example, a point x of
                        // 2550 becomes 25.5, whereas integer division would truncate it to 25.
                        linTabX.Variables[i].ValueDbl = LTVal[i].x / 100.0;
                        linTabY.Variables[i].ValueDbl = LTVal[i].y / 100.0;
                    }
                    else //löschen der nicht beschriebenen Reste     
                    {
                        // Slots past the end of the predefined curve are zeroed, so no points from
                        // an earlier, longer table remain in the arrays.
                        linTabX.Variables[i].ValueDbl = 0;
                        linTabY.Variables[i].ValueDbl = 0;
                    }
                }

                // Both arrays are flagged as modified once, after all points have been written.
                linTabX.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                linTabY.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            }
            else if (linType == 128)
            {
                // For 128 only the type is written, and LinTabX/LinTabY keep whatever the user has
                // entered.
                arg.Variables.GetVariable("LinearisationType").ValueInt = 128;
                arg.Variables.GetVariable("LinearisationType").SetOfflineChanged();
            }
            else
            {
                // Any other selector value, for example 0 or 7, is copied straight into
                // LinearisationType and no table points are touched.
                arg.Variables.GetVariable("LinearisationType").ValueInt = linType;
                arg.Variables.GetVariable("LinearisationType").SetOfflineChanged();
            }

            // Only HART devices that are difference measurements run PostEditCurrentModeSel after
            // the linearisation change. For all others the method ends without further effects.
            if (IsHart(arg) && IsDifferenceMeasurement(arg))
            {
                PostEditCurrentModeSel(arg);
            }

            // No branch reports failure, so the result is always true.
            return true;
        }
        #endregion

        /// <summary>
        /// sets local Variable LinearisationTypeSel
        /// </summary>
        /// <param name="arg">hash with key/value pairs necessary for method call (for future extensions)</param>
        [DtmFunction("Setzt laoale Variable LinearisationTypeSel für Durchflusskurven")]
        [UsedVariables("LinearisationType,LinearisationTypeSel,LinTabX,LinTabY")]
        [UsedFunctions("SpecialLinTable")]
        public void PostReadLinTable(DtmMethodArgument arg)
        {
            // Any device type other than 128 is copied into the selector as is. The selector is
            // marked as loaded and unmodified, so reading from the device does not appear as a
            // user edit.
            if (arg.Variables.GetVariable("LinearisationType").ValueInt != 128)
            {
                arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = arg.Variables.GetVariable("LinearisationType").ValueInt;
                arg.Variables.GetVariable("LinearisationTypeSel").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                arg.Variables.GetVariable("LinearisationTypeSel").Modified = 0;
                return;
            }

            // For 128 the selector starts as 128, meaning a user table. It is replaced below only
            // if the stored points equal one of the predefined curves.
            arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 128;
            arg.Variables.GetVariable("LinearisationTypeSel").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

            // Candidates 5 to 8 are tried in order, and the first matching curve wins because of
            // the break below. This range includes 7, which SetLinTableValues does not treat as a
            // predefined curve.
            for (int i = 5; i <= 8; i++)
            {
                bool match = true;

                DtmMethodsBase.LtPts[] LTVal = SpecialLinTable(i);
                // Only as many points as the candidate curve has are compared. Any extra entries
                // in LinTabX/LinTabY, zero or not, do not stop a match.
                for (int j = 0; j < LTVal.Length; j++)
                {
                    // Elements are fetched one at a time by index. A missing (null) element is
                    // skipped rather than counted as a mismatch.
                    InstanceVariable linTabX = arg.Variables.GetVariable("LinTabX", "", 0, j);
                    // The stored value is scaled by 100 and rounded before comparing, which
                    // absorbs floating-point noise. For example, 25.4999999 gives 2549.99999,
                    // which rounds to 2550 and matches a curve point x of 2550.
                    if (linTabX != null && ((int)Math.Round(linTabX.ValueDbl * 100.0,0)) != LTVal[j].x)
                    {
                        match = false;
                        break;
                    }              


                    // Y is checked only after X has matched at this index, and the first mismatch
                    // in either array ends the test for this candidate.
                    InstanceVariable linTabY = arg.Variables.GetVariable("LinTabY", "", 0, j);
                    if (linTabY != null && ((int)Math.Round(linTabY.ValueDbl * 100.0,0)) != LTVal[j].y)
                    {
                        match = false;
                        break;
                    }
                }

                // On a match the selector takes the candidate number and Modified is reset. When
                // no candidate matches, the selector stays at 128 and Modified is left as it was,
                // unlike the non-128 path above.
                if (match)
                {
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = i;
                    arg.Variables.GetVariable("LinearisationTypeSel").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    arg.Variables.GetVariable("LinearisationTypeSel").Modified = 0;
                    break;
                }
                
               
            }
            
            
        }



        /// <summary>
        /// method returns scaled 0 and full scale values as well as the scaling unit code; if this is not possible it returns false
        /// </summary>
        /// <param name="arg">hash with key/value pairs necessary for method call (for future extensions)</param>
        /// <param name="percent0">the scaled 0% value as ref-parameter</param>
        /// <param name="percent100">the scaled 100% value as ref-parameter</param>
        /// <param name="scalingUnit">the unit code as ref-parameter</param>
        /// <remarks>
        /// DtmMethodArgument represents all the objects available in key/value pair in an object.
        /// For the server side application, it contains a dictionary(for storing text reference), 
        /// global variables, instance variables and communication channel.
        /// For the client side application, it will also have a reference to the object
        /// that is the graphical representation of the method invokation.
        /// The ref parameters return the scaled0 and scaled100 values and the unit code.
        /// </remarks>
        [DtmFunction("")]
        [UsedVariables("PaFbPvScale0,PaFbPvScale100,PaFbOutScaleMin,PaFbOutScaleMax,PaFbOutScaleUnit,ScalingMin,ScalingMax,ScalingUnitSel")]
        [UsedFunctions("")]
        public override bool Scaled0And100PercentValues(ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument arg, ref double percent0, ref double percent100, ref int scalingUnit)
        {
            // Starts true, and only an exception thrown inside the try block turns it false.
            bool convSuccessful = true;
            ZalvarenSubDeviceId vsdId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.MeasuringTypes measType = vsdId.MeasType;

            try
            {
                // PROFIBUS devices derive the range from the function-block scales. All other bus
                // types read ScalingMin, ScalingMax and ScalingUnitSel directly.
                if (vsdId.BusType == ZalvarenSubDeviceId.BusTypes.pb)
                {
                    double scaleMin = arg.Variables.GetVariable("PaFbPvScale0").ValueDbl;
                    double scaleMax = arg.Variables.GetVariable("PaFbPvScale100").ValueDbl;
                    double outMin = arg.Variables.GetVariable("PaFbOutScaleMin").ValueDbl;
                    double outMax = arg.Variables.GetVariable("PaFbOutScaleMax").ValueDbl;

                    // This maps PV values 0 and 100 through the straight line from the PV scale
                    // onto the OUT scale. For example, scale 20..100 and out 0..8 give a slope of
                    // 0.1, so percent0 = 0 - 0.1*20 = -2.
                    percent0 = outMin - (outMax - outMin) / (scaleMax - scaleMin) * scaleMin;
                    // Continuing the example, percent100 = -2 + 100*0.1 = 8, which is the OUT
                    // value at PV 100.
                    percent100 = percent0 + 100.0 * (outMax - outMin) / (scaleMax - scaleMin);
                    scalingUnit = arg.Variables.GetVariable("PaFbOutScaleUnit").ValueInt;
                }
                else
                {
                    // Non-PROFIBUS devices pass the configured scaling values through without any
                    // calculation.
                    percent0 = arg.Variables.GetVariable("ScalingMin").ValueDbl;
                    percent100 = arg.Variables.GetVariable("ScalingMax").ValueDbl;
                    scalingUnit = arg.Variables.GetVariable("ScalingUnitSel").ValueInt;
                }
            }
            catch (Exception)
            {
                // When a lookup throws, any ref parameter assigned before the throw keeps its new
                // value, while the caller still receives false.
                convSuccessful = false;
            }

            return convSuccessful;
        }

        #region Trennschichtmessung Flex 67===============================================================================================================================
        /// <summary>
        /// checks if a Flex 667x Dtm ist actually a Trennschichtmessung
        /// </summary>
        /// <param name="arg">hash with key/value pairs necessary for method call (for future extensions)</param>
        /// <returns>true = device is actually Trennschichtmessung</returns>
        [DtmFunction("Trennschichtmessung Flex 67??")]
        [UsedVariables("SubDeviceType,DeviceType")]
        [UsedFunctions("")]
        public bool IsInterfaceFlex(DtmMethodArgument arg)
        {
            bool actIsInterface = false;
            // The type is taken from the SubDeviceType variable, so the result follows the
            // parameters read from the device rather than the context's DeviceTypeId.
            ZalvarenSubDeviceId subDevType = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
          

            // Both conditions must hold: a flex measuring type and a DeviceType variable equal to
            // 67. A flex device with any other DeviceType is not counted.
            if (subDevType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex && arg.Variables.GetVariable("DeviceType").ValueInt == 67)
            {
                actIsInterface = true;
            }

            return actIsInterface;
        }

        /// <summary>
        /// checks if a Flex 667x is actually not a Trennschichtmessung
        /// </summary>
        /// <param name="arg">hash with key/value pairs necessary for method call (for future extensions)</param>
        /// <returns>true = device is not Trennschichtmessung</returns>
        [DtmFunction("Angeschlossenes Gerät ist kein Trennschicht-Flex")]
        [UsedVariables("")]
        [UsedFunctions("IsInterfaceFlex")]
        public bool IsNotInterfaceFlex(DtmMethodArgument arg)
        {
            // This is a plain negation, so it is also true for every device that is not flex at
            // all.
            return !IsInterfaceFlex(arg);
        }

        /// <summary>
        /// Checks if Hart device is not an interface Flex
        /// </summary>
        /// <param name="arg">hash with key/value pairs necessary for method call (for future extensions)</param>
        /// <returns>true if hart and not interface flex</returns>
        [DtmFunction("Trennschichtmessung Flex 67??")]
        [UsedVariables("")]
        [UsedFunctions("IsHart,IsNotInterfaceFlex")]
        public bool IsHartNotInterfaceFlex(DtmMethodArgument arg)
        {
            bool IsDevice = false;          
            
            // Short-circuit evaluation means IsNotInterfaceFlex, and so the SubDeviceType lookup,
            // runs only for HART devices.
            if( IsHart(arg) && IsNotInterfaceFlex(arg))
            {
                IsDevice = true;
            }

            return IsDevice;
        }

        /// <summary>
        /// Checks if Hart device is an interface Flex
        /// </summary>
        /// <param name="arg">hash with key/value pairs necessary for method call (for future extensions)</param>
        /// <returns>true if hart and interface flex</returns>
        [DtmFunction("Trennschichtmessung Flex 67??")]
        [UsedVariables("")]
        [UsedFunctions("IsHart,IsInterfaceFlex")]
        public bool IsHartInterfaceFlex(DtmMethodArgument arg)
        {
            bool IsDevice = false;

            // True only when both hold; for a non-HART device IsInterfaceFlex is not evaluated.
            if (IsHart(arg) && IsInterfaceFlex(arg))
            {
                IsDevice = true;
            }

            return IsDevice;
        }

        /// <summary>
        /// Checks if PA device is not an interface Flex
        /// </summary>
        /// <param name="arg">hash with key/value pairs necessary for method call (for future extensions)</param>
        /// <returns>true if PA and not interface flex</returns>
        [DtmFunction("Trennschichtmessung Flex 67??")]
        [UsedVariables("")]
        [UsedFunctions("IsPa,IsNotInterfaceFlex")]
        public bool IsPaNotInterfaceFlex(DtmMethodArgument arg)
        {
            bool IsDevice = false;

            // This is the PA counterpart of IsHartNotInterfaceFlex and follows the same
            // short-circuit order.
            if (IsPa(arg) && IsNotInterfaceFlex(arg))
            {
                IsDevice = true;
            }

            return IsDevice;
        }

       /// <summary>
        /// Checks if PA device is an interface Flex
        /// </summary>
        /// <param name="arg">hash with key/value pairs necessary for method call (for future extensions)</param>
        /// <returns>true if PA and interface flex</returns>
        [DtmFunction("Trennschichtmessung Flex 67??")]
        [UsedVariables("")]
        [UsedFunctions("IsPa,IsInterfaceFlex")]
        public bool IsPaInterfaceFlex(DtmMethodArgument arg)
        {
            bool IsDevice = false;

            // True only for PA devices that IsInterfaceFlex also accepts.
            if (IsPa(arg) && IsInterfaceFlex(arg))
            {
                IsDevice = true;
            }

            return IsDevice;
        }

        /// <summary>
        /// Checks if FF device is not an interface Flex
        /// </summary>
        /// <param name="arg">hash with key/value pairs necessary for method call (for future extensions)</param>
        /// <returns>true if FF and not interface flex</returns>
        [DtmFunction("Trennschichtmessung Flex 67??")]
        [UsedVariables("")]
        [UsedFunctions("IsFf,IsNotInterfaceFlex")]
        public bool IsFfNotInterfaceFlex(DtmMethodArgument arg)
        {
            bool IsDevice = false;

            // This is the FF counterpart of IsHartNotInterfaceFlex.
            if (IsFf(arg) && IsNotInterfaceFlex(arg))
            {
                IsDevice = true;
            }

            return IsDevice;
        }

        /// <summary>
        /// Checks if FF device is an interface Flex
        /// </summary>
        /// <param name="arg">hash with key/value pairs necessary for method call (for future extensions)</param>
        /// <returns>true if FF and interface flex</returns>
        [DtmFunction("Trennschichtmessung Flex 67??")]
        [UsedVariables("")]
        [UsedFunctions("IsFf,IsInterfaceFlex")]
        public bool IsFfInterfaceFlex(DtmMethodArgument arg)
        {
            bool IsDevice = false;

            // True only for FF devices that IsInterfaceFlex also accepts.
            if (IsFf(arg) && IsInterfaceFlex(arg))
            {
                IsDevice = true;
            }

            return IsDevice;
        }

        /// <summary>
        ///     methode to ensure that measurementType DK-Value is only visible if SubDeviceType is of Flex 67 and Firmware >= 3030000
        /// </summary>
        /// <param name="arg">hash with key/value pairs necessary for method call (for future extensions)</param>
        /// <returns>true if IsInterfaceFlex is true and FirmwareVersion >= 3030000 else false</returns>
        [DtmFunction("DK-Wert Messung bei Flex 67??")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("IsInterfaceFlex")]
        public bool Flex67DcCalculateVisible(DtmMethodArgument arg)
        {
            bool measVisible = false;
            
            // IsInterfaceFlex runs first, so the firmware string is parsed only for devices that
            // pass it. The composite firmware number must be at least 3030000.
            if (IsInterfaceFlex(arg) && new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr).Composite >= 3030000)
            {
                measVisible = true;
            }

            return measVisible;
        }
        #endregion


        /// <summary>
        /// For new Echoloader += 3.9.1 for Flex or Plics
        /// </summary>
        /// <param name="arg">hash with key/value pairs necessary for method call (for future extensions)</param>
        /// <returns>true if the new echo loader is to be used</returns>
        [DtmFunction("Unterscheidung der Funktion zum Laden der Gerätekurven")]
        [UsedVariables("SubDeviceType,FirmwareVersion")]
        [UsedFunctions("")]
        public bool NewEcholoaderVersion(DtmMethodArgument arg)
        {
            bool booNewVersion = false;

            ZalvarenSubDeviceId subDevType = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

            // Flex devices always use the new loader, whatever their firmware. The firmware string
            // is parsed only for the other measuring types.
            if (subDevType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
            {
                booNewVersion = true;
            }
            else
            {
                DeviceVersionInfo firmware = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
                // The comparison is inclusive, so a composite of exactly 3009010 already selects
                // the new loader.
                if (firmware.Composite >= 3009010)
                {
                    booNewVersion = true;
                }
            }

            return booNewVersion;
        }

        /// <summary>
        /// Checks if devices has SIL approval and FW/BOOT >= 3025000
        /// </summary>
        /// <remarks>
        /// Zur Kontrolle der SIL-Zulässigkeit bei  ParameterDownload müssen die OnlineParameter für 'FirmwareVersion,FirmwareVersionBoot' benutzt werden.
        /// </remarks>
        /// <returns>true if the SIL version is available</returns>
        [DtmFunction("Zur Kontrolle der SIL-Zulässigkeit bei  ParameterDownload müssen die OnlineParameter für 'FirmwareVersion,FirmwareVersionBoot' benutzt werden.")]
        [UsedVariables("FirmwareVersion,FirmwareVersionBoot,SubDeviceType,RadarFrequency,MeasRangeMax")]
        [UsedFunctions("")]
        public override bool CheckSilVersion(DtmMethodArgument arg)
        {
            // Application and boot firmware are both parsed, and every threshold below must be met
            // by both numbers.
            DeviceVersionInfo firmwareInfo = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
            DeviceVersionInfo bootInfo = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersionBoot").ValueStr);

            ZalvarenSubDeviceId dTypeId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);          

            bool silVersionAvailable = false;
           

            // Without SIL approval in the type data, or for a non-HART device, the result stays
            // false and the measuring type is never examined.
            if (arg.Context.TypeData.ApprovalSil && dTypeId.IsHartDevice())
            {
                switch (dTypeId.MeasType)
                {
                    // barDif never qualifies for SIL.
                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                        // DeviceTypeNo is parsed with int.Parse, which throws a FormatException on
                        // non-numeric text. That exception is not caught in this method.
                        switch (int.Parse(dTypeId.DeviceTypeNo))
                        {
                            case 51:
                            case 52:
                            case 54:
                            case 55:
                            case 61:                                                              
                            case 64:                            
                            case 65:                            
                            case 66:
                            case 67:
                                // These device numbers need both firmware composites to be at
                                // least 3022000.
                                if ((firmwareInfo.Composite >= 3022000) && (bootInfo.Composite >= 3022000))
                                {
                                    silVersionAvailable = true;
                                }
                                break;
                            case 53:                                
                            case 63:                                
                                // Device numbers 53 and 63 also need MeasRangeMax, parsed with
                                // DoubleParse, to be at most 1000, in addition to the same
                                // firmware threshold.
                                if ((firmwareInfo.Composite >= 3022000) && (bootInfo.Composite >= 3022000) && (DtmMethodsBase.DoubleParse(arg.Variables.GetVariable("MeasRangeMax").ValueStr) <= 1000))
                                {
                                    silVersionAvailable = true;
                                }
                                break;
                            default:
                                break;                                
                        }
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.cap:
                        switch (int.Parse(dTypeId.DeviceTypeNo))
                        {
                            case 62:
                            case 63:
                            case 64:
                            case 65:
                            case 66:
                            case 69:
                                // cap devices use their own lower threshold: both composites must
                                // be at least 1001000.
                                if ((firmwareInfo.Composite >= 1001000) && (bootInfo.Composite >= 1001000))
                                {
                                    silVersionAvailable = true;
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.puls:
                        // devTypeNo is declared in this section but is only assigned and used in
                        // the flex section. C# gives all switch sections one shared scope.
                        int devTypeNo;
                        switch (int.Parse(dTypeId.DeviceTypeNo))
                        {
                            case 67:
                                // Device number 67 qualifies without any firmware check.
                                silVersionAvailable = true;
                                break;
                            case 61:
                            case 62:
                            case 63:
                            case 68:
                                // RadarFrequency is read as a string and parsed with int.Parse. A
                                // value of 4 raises the firmware threshold to 3025000, and any
                                // other value needs 3022000.
                                if (int.Parse(arg.Variables.GetVariable("RadarFrequency").ValueStr) == 4)
                                {
                                    if ((firmwareInfo.Composite >= 3025000) && (bootInfo.Composite >= 3025000))
                                    {
                                        silVersionAvailable = true;
                                    }
                                }
                                else
                                {
                                    if ((firmwareInfo.Composite >= 3022000) && (bootInfo.Composite >= 3022000))
                                    {
                                        silVersionAvailable = true;
                                    }
                                }
                                break;
                            case 65:
                            case 66:
                                // Device numbers 65 and 66 need 3022000 regardless of
                                // RadarFrequency.
                                if ((firmwareInfo.Composite >= 3022000) && (bootInfo.Composite >= 3022000))
                                {
                                    silVersionAvailable = true;
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.son:
                        // S-version son devices leave the switch at once and never qualify.
                        if (dTypeId.IsSVersion())
                        {
                            break;
                        }
                        switch (int.Parse(dTypeId.DeviceTypeNo))
                        {
                            case 61:
                            case 62:
                            case 63:
                                // son devices 61 to 63 need both composites to be at least
                                // 3026000.
                                if ((firmwareInfo.Composite >= 3026000) && (bootInfo.Composite >= 3026000))
                                {
                                    silVersionAvailable = true;
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.flex:
                        devTypeNo = int.Parse(dTypeId.DeviceTypeNo);
                        // Only flex device numbers 61, 62, 63, 65 and 66 qualify, and each needs
                        // both composites to be at least 3023000. For example, 64 fails whatever
                        // its firmware.
                        if (((devTypeNo == 61) || (devTypeNo == 62) || (devTypeNo == 63) || (devTypeNo == 65) || (devTypeNo == 66)) && (firmwareInfo.Composite >= 3023000) && (bootInfo.Composite >= 3023000))
                        {
                            silVersionAvailable = true;
                        }
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.proTrac:
                        // proTrac qualifies whenever the SIL-approval and HART checks above have
                        // passed.
                        silVersionAvailable = true;
                        break;
                    default:
                        break;
                }
            }


            return silVersionAvailable;
        }
        /// <summary>
        /// Override Method, checks if device has WHG approval
        /// </summary>
        /// <param name="context">device context</param>
        /// <param name="version">version number</param>
        /// <returns>true if device has WHG approval</returns>
        [DtmFunction("Prüft ob das Gerät WHG unterstützt")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool CheckWhg(DtmContext context, int version)
        {
            bool hasWhgApproval = false;

            // Without WHG approval in the type data the result is false, and the measuring and bus
            // types are never examined.
            if (context.TypeData.ApprovalWhg)
            {
                //alle Geräte integrieren
                hasWhgApproval = true;

                //Komm.-Schnittstelle = Foundation Fieldbus: Geräte sind immer WHG konform
                ZalvarenSubDeviceId subDevType = new ZalvarenSubDeviceId(context.DeviceTypeId);
                // A Foundation Fieldbus bus type clears the result here, before the measuring-type
                // checks.
                if (subDevType.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                {
                    hasWhgApproval = false;
                }
                
                // son and barDif also clear the result regardless of bus type. Every other type
                // keeps the value from the steps above.
                switch (subDevType.MeasType)
                {
                       case ZalvarenSubDeviceId.MeasuringTypes.son:
                        hasWhgApproval = false;
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                         hasWhgApproval=false;
                         break;
                    default:
                        break;
                }               
            }

            return hasWhgApproval;
        }

        /// <summary>
        /// post edit method of ApprovalWhg
        /// </summary>
        /// <param name="arg">hash with key/value pairs necessary for method call (for future extensions)</param>
        [DtmFunction("Post Edit Methode für WHG")]
        [UsedVariables("ApprovalWhg")]
        [UsedFunctions("CheckWhgParameter")]
        public virtual void PostEditChangeWhg(DtmMethodArgument arg)
        {
            // this method is called after the edit of the variable ApprovalWhg has ended.
            // it will be called after all reloads of the device variables, because of changed
            // variables usage.
            if (arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)
            {
                // Only switching WHG on triggers the corrections, with changeParameters true.
                // Switching it off leaves all parameters as they are.
                CheckWhgParameter(arg, true);
            }

            return;
        }
        /// <summary>
        /// pre edit method of ApprovalWhg
        /// </summary>
        /// <param name="arg">hash with key/value pairs necessary for method call (for future extensions)</param>
        [DtmFunction("Pre Edit Methode für WHG")]
        [UsedVariables("")]
        [UsedFunctions("CheckWhgParameter")]
        public virtual bool PreChangeCheckWhg(DtmMethodArgument arg)
        {
            // ValueToCheck is the proposed new value as a string, and "1" means WHG is being
            // switched on.
            if (arg.ValueToCheck == "1") // Whg gewählt
            {
                // First confirmation, using dictionary text 3403. Cancel rejects the edit by
                // returning false.
                VvoDialogResult rc = arg.Context.VvoFdtQuestionBox(arg.Dictionary.Text("3403"),
                    VvoMessageBoxButtons.OKCancel);

                if (rc == VvoDialogResult.OK)
                {
                    // This is a check only (changeParameters false). If all parameters already
                    // conform, no second question is asked.
                    if (CheckWhgParameter(arg, false))
                    {
                        rc = VvoDialogResult.OK;
                    }
                    else
                    {
                        // If some parameters do not conform, a second question (text 3404) asks
                        // whether to go on. The corrections themselves are made later by
                        // PostEditChangeWhg.
                        rc = arg.Context.VvoFdtQuestionBox(arg.Dictionary.Text("3404"),
                            VvoMessageBoxButtons.OKCancel);
                    }
                    if (rc == VvoDialogResult.OK)
                    {
                        return true;
                    }
                }

                return false;
            }
            else
            {
                // Any value other than "1" switches WHG off and needs a single confirmation (text
                // 3406). OK accepts and Cancel rejects.
                VvoDialogResult rc = arg.Context.VvoFdtQuestionBox(arg.Dictionary.Text("3406"),
                   VvoMessageBoxButtons.OKCancel);
                if (rc == VvoDialogResult.OK)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// This method is static and reads the SubDeviceType variable from the passed
        /// InstanceVariables. It returns true for barDif and for barRel/barAbs except device
        /// numbers 51, 55, 61 and 65, and false for every other measuring type. DeviceTypeNo is
        /// parsed with int.Parse only in the barRel/barAbs branch.
        /// </summary>
        [DtmFunction("Temperatur bei Drucksensoren nur bei bestimmten Sensoren anzeigen")]
        [UsedVariables("SubDeviceType")]
        [UsedFunctions("")]
        public static bool TempValueVisible(InstanceVariables devData)
        {
            ZalvarenSubDeviceId vsdId = new ZalvarenSubDeviceId(devData.GetVariable("SubDeviceType").ValueStr);

            switch (vsdId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    switch (int.Parse(vsdId.DeviceTypeNo))
                    {   
                        case 51:                            
                        case 55:                            
                        case 61:
                        case 65:
                            return false;
                        default:
                            return true;
                    }
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// method checks SIL parameters
        /// </summary>
        /// <param name="arg">hash with key/value pairs necessary for method call (for future extensions)</param>
        /// <param name="changeParameters">parameters will be changed on true</param>
        /// <returns>true if sil parameters are ok or are changed, false if changeParameters is false and sil parameters are wrong</returns>
        [DtmFunction("Prüft und ändert SIL Parameter")]
        [UsedVariables("CurrentFailureModeSel,FirmwareVersion,SubDeviceType,ApprovalWhg,LabParamUbyte61,LabParamUword37")]
        [UsedFunctions("")]
        protected override bool checkSilParameter( DtmMethodArgument arg, bool changeParameters)
        {
            // Any mismatch sets this to false even when changeParameters then corrects the value.
            // A true result therefore means nothing needed changing.
            bool retVal = true;
            // cfm first holds CurrentFailureModeSel. The second switch below reuses it for the two
            // lab parameters.
            InstanceVariable cfm = arg.Variables.GetVariable("CurrentFailureModeSel");

            DeviceVersionInfo deviceInfo = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
            ZalvarenSubDeviceId dTypeId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

            switch (dTypeId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:                
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                case ZalvarenSubDeviceId.MeasuringTypes.flex:                
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    // A composite of 3025000 or lower (inclusive), or WHG switched on, requires
                    // failure mode 1. Otherwise 6 is required. For example, 3025000 without WHG
                    // needs 1, while 3026000 without WHG needs 6.
                    if ((deviceInfo.Composite <= 3025000) || arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)
                    {
                        if (cfm.ValueInt != 1)
                        {
                            retVal = false;
                            if (changeParameters)
                            {
                                cfm.ValueInt = 1;
                                cfm.SetOfflineChanged();
                            }
                        }
                    }
                    else
                    {
                        if (cfm.ValueInt != 6)
                        {
                            retVal = false;
                            if (changeParameters)
                            {
                                cfm.ValueInt = 6;
                                cfm.SetOfflineChanged();
                            }
                        }
                    }
                    break;
                // For cap the firmware is ignored, and only the WHG setting chooses between modes
                // 1 and 6.
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    // Types not listed in this switch, such as proTrac, skip the failure-mode
                    // check entirely.
                    if (arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)
                    {
                        if (cfm.ValueInt != 1)
                        {
                            retVal = false;
                            if (changeParameters)
                            {
                                cfm.ValueInt = 1;
                                cfm.SetOfflineChanged();
                            }
                        }
                    }
                    else
                    {
                        if (cfm.ValueInt != 6)
                        {
                            retVal = false;
                            if (changeParameters)
                            {
                                cfm.ValueInt = 6;
                                cfm.SetOfflineChanged();
                            }
                        }
                    }
                    break;
            }

            // puls, son and flex must also have LabParamUbyte61 = 1 and LabParamUword37 = 60. Each
            // mismatch is found and corrected on its own, so all three settings can be changed in
            // one call.
            switch (dTypeId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    cfm = arg.Variables.GetVariable("LabParamUbyte61");
                    if (cfm.ValueInt != 1)
                    {
                        retVal = false;
                        if (changeParameters)
                        {
                            cfm.ValueInt = 1;
                            cfm.SetOfflineChanged();
                        }
                    }
                    cfm = arg.Variables.GetVariable("LabParamUword37");
                    if (cfm.ValueInt != 60)
                    {
                        retVal = false;
                        if (changeParameters)
                        {
                            cfm.ValueInt = 60;
                            cfm.SetOfflineChanged();
                        }
                    }
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Method checks if WHG parameters are ok
        /// </summary>
        /// <param name="arg">hash with key/value pairs necessary for method call (for future extensions)</param>
        /// <param name="changeParameters">parameters will be changed on true</param>
        /// <returns>true if all WHG parameters are correct</returns>
        [DtmFunction("Prüft und ändert WHG Parameter")]
        [UsedVariables("SubDeviceType,AdjustMaxPhysical,AdjustMinPhysical,OperationRangeMin,OperationRangeMax,AdjustMaxPercent,AdjustMinPercent,LabParamUbyte61,LabParamUword37,AdjustZeroPhysical,AdjustSpanPhysical,MeasRangeMin,MeasRangeMax,DeviceUnit,LinearisationType,CurrentModeSel,CurrentFailureModeSel")]
        [UsedFunctions("linearizationWithWhgAllowed")]
        public virtual bool CheckWhgParameter(DtmMethodArgument arg, bool changeParameters)
        {
            // As in checkSilParameter, the result turns false on any mismatch, whether or not the
            // value is then corrected.
            bool retVal = true;

            ZalvarenSubDeviceId dTypeId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);            
            switch (dTypeId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    // For puls, son and flex, AdjustMaxPhysical must be below AdjustMinPhysical.
                    // For example, Max 0.5 with Min 10 passes, while Max 10 with Min 0.5 fails.
                    if (arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl >= arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl)
                    {
                        retVal = false;
                        if (changeParameters)
                        {
                            // The correction keeps that orientation: Max takes OperationRangeMin
                            // and Min takes OperationRangeMax.
                            arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl = arg.Variables.GetVariable("OperationRangeMin").ValueDbl;
                            arg.Variables.GetVariable("AdjustMaxPhysical").SetOfflineChanged();

                            arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl = arg.Variables.GetVariable("OperationRangeMax").ValueDbl;
                            arg.Variables.GetVariable("AdjustMinPhysical").SetOfflineChanged();
                        }                        
                    }
                    // The percent adjustment must have Max above Min. Equal values also fail, and
                    // the correction resets them to 100 and 0.
                    if (arg.Variables.GetVariable("AdjustMaxPercent").ValueDbl <= arg.Variables.GetVariable("AdjustMinPercent").ValueDbl)
                    {
                        retVal = false;
                        if (changeParameters)
                        {
                            arg.Variables.GetVariable("AdjustMaxPercent").ValueDbl = 100;
                            arg.Variables.GetVariable("AdjustMaxPercent").SetOfflineChanged();
                            arg.Variables.GetVariable("AdjustMinPercent").ValueDbl = 0;
                            arg.Variables.GetVariable("AdjustMinPercent").SetOfflineChanged();
                        }
                    }
                    // These are the same lab-parameter values that checkSilParameter requires for
                    // puls, son and flex.
                    if (arg.Variables.GetVariable("LabParamUbyte61").ValueInt != 1)
                    {
                        retVal = false;
                        if (changeParameters)
                        {
                            arg.Variables.GetVariable("LabParamUbyte61").ValueInt = 1;
                            arg.Variables.GetVariable("LabParamUbyte61").SetOfflineChanged();
                        }
                    }
                    if (arg.Variables.GetVariable("LabParamUword37").ValueInt != 60)
                    {
                        retVal = false;
                        if (changeParameters)
                        {
                            arg.Variables.GetVariable("LabParamUword37").ValueInt = 60;
                            arg.Variables.GetVariable("LabParamUword37").SetOfflineChanged();
                        }
                    }
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    // Device number "150" is compared as a string and skips the zero/span check.
                    // Every other pressure device needs zero strictly below span, and the
                    // correction sets span to MeasRangeMax and zero to 0.
                    if (dTypeId.DeviceTypeNo != "150" && arg.Variables.GetVariable("AdjustZeroPhysical").ValueDbl >= arg.Variables.GetVariable("AdjustSpanPhysical").ValueDbl)
                    {
                        retVal = false;
                        if (changeParameters)
                        {
                            arg.Variables.GetVariable("AdjustSpanPhysical").ValueDbl = arg.Variables.GetVariable("MeasRangeMax").ValueDbl;
                            arg.Variables.GetVariable("AdjustSpanPhysical").SetOfflineChanged();

                            arg.Variables.GetVariable("AdjustZeroPhysical").ValueDbl = 0;
                            arg.Variables.GetVariable("AdjustZeroPhysical").SetOfflineChanged();
                        }                        
                    }
                    // Unlike the puls/son/flex branch, pressure types need AdjustMinPhysical below
                    // AdjustMaxPhysical, and the correction resets them to MeasRangeMin and
                    // MeasRangeMax.
                    if (arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl >= arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl)
                    {
                        retVal = false;
                        if (changeParameters)
                        {
                            arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl = arg.Variables.GetVariable("MeasRangeMax").ValueDbl;
                            arg.Variables.GetVariable("AdjustMaxPhysical").SetOfflineChanged();

                            arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl = arg.Variables.GetVariable("MeasRangeMin").ValueDbl;
                            arg.Variables.GetVariable("AdjustMinPhysical").SetOfflineChanged();
                        }                                               
                    }
                    if (arg.Variables.GetVariable("AdjustMaxPercent").ValueDbl <= arg.Variables.GetVariable("AdjustMinPercent").ValueDbl)
                    {
                        retVal = false;
                        if (changeParameters)
                        {
                            arg.Variables.GetVariable("AdjustMaxPercent").ValueDbl = 100;
                            arg.Variables.GetVariable("AdjustMaxPercent").SetOfflineChanged();
                            arg.Variables.GetVariable("AdjustMinPercent").ValueDbl = 0;
                            arg.Variables.GetVariable("AdjustMinPercent").SetOfflineChanged();
                        }
                    }
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    // cap also needs Min below Max. The correction sets Min to 0 and picks Max
                    // according to DeviceUnit.
                    if (arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl >= arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl)
                    {
                        retVal = false;
                        if (changeParameters)
                        {
                            // With DeviceUnit 153 the unit is kept and Max becomes 3000. With any
                            // other unit, Max becomes 32 and the unit is forced to 45, so the
                            // value and the unit change together.
                            if (arg.Variables.GetVariable("DeviceUnit").ValueInt == 153)
                            {
                                arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl = 3000;
                                arg.Variables.GetVariable("AdjustMaxPhysical").SetOfflineChanged();
                            }
                            else
                            {
                                arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl = 32;
                                arg.Variables.GetVariable("AdjustMaxPhysical").SetOfflineChanged();
                                arg.Variables.GetVariable("DeviceUnit").ValueInt = 45;
                                arg.Variables.GetVariable("DeviceUnit").SetOfflineChanged();
                            }
                            arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl = 0;
                            arg.Variables.GetVariable("AdjustMinPhysical").SetOfflineChanged();
                        }
                    }
                    break;
            }

            // This check applies to every measuring type. A non-zero linearisation is kept only if
            // the firmware allows it. Short-circuit evaluation means the firmware is checked only
            // when the type is non-zero.
            if (arg.Variables.GetVariable("LinearisationType").ValueInt != 0 && linearizationWithWhgAllowed(arg) == false)
            {
                retVal = false;
                if (changeParameters)
                {
                    arg.Variables.GetVariable("LinearisationType").ValueInt = 0;
                    arg.Variables.GetVariable("LinearisationType").SetOfflineChanged();
                }
            }           

            // The current-output checks apply only to HART devices. PA, FF and other bus types
            // skip them.
            if (dTypeId.IsHartDevice())
            {
                if (arg.Variables.GetVariable("CurrentModeSel").ValueInt != 33) // SIL Wert [0,5-12,5]
                {
                    retVal = false;
                    if (changeParameters)
                    {
                        arg.Variables.GetVariable("CurrentModeSel").ValueInt = 33;
                        arg.Variables.GetVariable("CurrentModeSel").SetOfflineChanged();
                    }
                }
                // Failure mode 1 or 5 is accepted, but the correction always picks 1.
                if (arg.Variables.GetVariable("CurrentFailureModeSel").ValueInt != 1 && arg.Variables.GetVariable("CurrentFailureModeSel").ValueInt != 5)
                {
                    retVal = false;
                    if (changeParameters)
                    {
                        arg.Variables.GetVariable("CurrentFailureModeSel").ValueInt = 1;
                        arg.Variables.GetVariable("CurrentFailureModeSel").SetOfflineChanged();    
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// checks if linearization is allowed according to firmware
        /// </summary>
        /// <param name="arg">hash with key/value pairs necessary for method call (for future extensions)</param>
        /// <returns>true if linearization allowed</returns>
        [DtmFunction("Ab bestimmten Firmwareversionen kann in WHG Geräten auch die Linearisierung verwendet werden")]
        [UsedVariables("SubDeviceType,FirmwareVersion")]
        [UsedFunctions("")]
        private bool linearizationWithWhgAllowed(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId dTypeId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
            // FirmwareVersion is read here through ValueInt and compared directly with
            // composite-style thresholds. The other methods parse it through DeviceVersionInfo
            // instead.
            int firmwareVersion = arg.Variables.GetVariable("FirmwareVersion").ValueInt;
            // Measuring types not listed below keep 0 as the minimum, so any firmware value of 0
            // or more allows linearisation.
            int minVersionRequired = 0;

            switch (dTypeId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                case ZalvarenSubDeviceId.MeasuringTypes.flex:                    
                    // puls, son and flex need at least 3025002.
                    minVersionRequired = 3025002; 
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    // Pressure device number "150" has its own, lower minimum of 1000000.
                    if (dTypeId.DeviceTypeNo == "150")
                    {
                        minVersionRequired = 1000000;   
                    }
                    else
                    {
                        // All other pressure devices need at least 3022004. For example, 3022003
                        // returns false, and CheckWhgParameter then resets LinearisationType to 0.
                        minVersionRequired = 3022004; 
                    }
                    break;

                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    // cap needs at least 1000004.
                    minVersionRequired = 1000004;   
                    break;
            }

            return firmwareVersion >= minVersionRequired;
        }

        /// <summary>
        /// Aktuell kann der Datentyp echo_curve nur bei Flex-, Marley- und Plicsgeräte verwendet werden.         
        /// </summary>
        /// <param name="subDeviceTypeId">SubDeviceType, z.b. xx6?</param>
        /// <returns>Liefert true wenn das Gerät die Echokurve unterstützt</returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool EchoCurveAvailable(string subDeviceTypeId)
        {
            // The type is built from the passed string rather than from the context or device
            // variables. Only flex, puls and son report echo-curve support, the same three types
            // that get the false-echo counter in GetChangeCounterList.
            ZalvarenSubDeviceId vsdId = new ZalvarenSubDeviceId(subDeviceTypeId);
            return (vsdId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex) || (vsdId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls) || (vsdId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son);
        }
    }
}
