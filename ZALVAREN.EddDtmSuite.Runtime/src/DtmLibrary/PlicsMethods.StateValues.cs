/*
 * Turns device data into display values for trend and diagnosis pages. TrendValToTrendShowVal
 * reads a raw trend value and picks a conversion path from the device measuring type and the trend
 * mode selection. It converts the value into the chosen display unit, formats it with the
 * configured number of decimals, and writes it, with the source status, into a display variable.
 * ParameterInitCustomization fills three trend display variables that still hold default data by
 * calling their post-read handlers. The remaining functions build status strings, either from the
 * global device state or by passing a fixed output state variable name to shared state and
 * substate helpers.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;

// Global Type Definitions 

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class PlicsMethods : DtmMethodsBase
    {
        #region Enumerations

        /// <summary>
        /// Enumeration of Global Type: CalSensorTypes
        /// </summary>
        public enum CalSensorTypes: int
        {
            
            /// <summary>
            /// Values start at 1, so a stored 0, or any value above 6, has no named member; casting
            /// such an int still yields an enum value, so a switch on this type needs a default.
            /// </summary>
            STYP_BLANK_62 = 1, 
            STYP_BLANK_HR = 2, 
            STYP_ISO_63_64 = 3, 
            STYP_ISO_HR = 4, 
            STYP_BLANK_65 = 5, 
            STYP_ISO_66 = 6,
        }

        #endregion Enumerations
        //
        #region DtmMethods

        #region Syntheticmethods

        [DtmFunction("")]
        [UsedVariables("TrendValueUnit,TrendMeasValNr,TrendMeasValSelect,TrendValueSel,Density,DensityUnitSel,FlowUnitSel")]
        [UsedFunctions("TrendValueFormat,GetDeviceTrendModeSelectionForParameter,UnitConversionTable.IsSameClass,UnitConversionTable.IsPressureUnit,UnitConversionTable.ConvertUnit")]
        protected  void TrendValToTrendShowVal(DtmMethodArgument arg, string sTrendVal, string sTrendShowVal)
        {
            	// Both variable names come from the caller, so this one method serves any pair of
            	// raw and display trend variables, while TrendValueUnit is shared by all of them.
            	InstanceVariable TrendVal = arg.Variables.GetVariable(sTrendVal);
            	InstanceVariable TrendShowVal = arg.Variables.GetVariable(sTrendShowVal);
            	InstanceVariable TrendValueUnit = arg.Variables.GetVariable("TrendValueUnit");
            
            	// If any of the three lookups fails, the display variable is left unchanged,
            	// including its status.
            	if(TrendVal == null || TrendShowVal == null || TrendValueUnit == null)
            		return; //Variables are missing
            
            	double TrendValue = TrendVal.ValueDbl;
            	// This unit code starts as the trend display unit and is checked against unit
            	// classes below; the mode 17 branch replaces it with the flow unit selection.
            	int TrendunitViewSub = TrendValueUnit.ValueInt;
            	string sTrendValWrite;
            	int decimalPlaces;
            
            	// The decimal count is read once here and applied only in the final format
            	// pattern.
            	decimalPlaces = this.TrendValueFormat(arg); 
            
            	//Check the Device-Type
            	ZalvarenSubDeviceId devType = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            	//TF377055
            	int DevSelTmp = this.GetDeviceTrendModeSelectionForParameter(arg.Variables.GetVariable("TrendMeasValNr").ValueInt, arg.Variables.GetVariable("TrendMeasValSelect").ValueInt, arg.Variables.GetVariable("TrendValueSel").ValueInt, arg.Context);
            	//only for pressure values:
            	if(DevSelTmp == 0) { 
            		// Mode selection 0 takes this branch. Within the pressure cases, the checks
            		// run in sequence on the same TrendValue, so their order decides which
            		// conversion sees which intermediate value.
            		switch( devType.MeasType)
            		{
            			case ZalvarenSubDeviceId.MeasuringTypes.bar:
            			case ZalvarenSubDeviceId.MeasuringTypes.mbar:
            			case ZalvarenSubDeviceId.MeasuringTypes.barDif:
            				// For pressure devices, a display unit in the class of unit 45 is
            				// reached from unit 7 with the density as an extra argument, so the
            				// density must first be brought into unit 96.
            				if(UnitConversionTable.IsSameClass(TrendunitViewSub, 45))   //TF342324
            				{
            					double fDensity = arg.Variables.GetVariable("Density").ValueDbl;  
            					// Density is converted only when its own unit differs from 96;
            					// otherwise it is used as read.
            					if( arg.Variables.GetVariable("DensityUnitSel").ValueInt != 96)
            					{
            						fDensity = UnitConversionTable.ConvertUnit(fDensity,
            							arg.Variables.GetVariable("DensityUnitSel").ValueInt,
            							96);
            					} 
            
            					TrendValue = UnitConversionTable.ConvertUnit(
            						TrendValue,
            						7,
            						TrendunitViewSub,
            						fDensity);
            				} 
            
            				//TF363011 Umrechnung von mbar nach bar Werten
            				if(UnitConversionTable.IsPressureUnit(TrendunitViewSub))
            				{
            					// Pressure display units are converted from unit 7, the same
            					// source unit used in the density path above.
            					TrendValue = UnitConversionTable.ConvertUnit(TrendValue, 7, TrendunitViewSub);
            				}  
            
            				// TF383908
            				// Sonderfall inH2O darf nur als imperiales Einheitensystem oder als Barometrische Einheit auf
            				// der Bedienoberfläche dargestellt werden.
            				if(UnitConversionTable.IsSameClass(TrendunitViewSub, 73)) 
            				{
            					// Display units in the class of unit 73 are converted from unit 73
            					// rather than from unit 7.
            					TrendValue = UnitConversionTable.ConvertUnit(TrendValue, 73, TrendunitViewSub); 
            				}        
            				break; //case ZalvarenSubDeviceId.MeasuringTypes...
            			default :
            				// Other measuring types use no density. Only display units in the
            				// class of unit 45 are converted, starting from unit 45; any other
            				// unit leaves the raw value as read.
            				if(UnitConversionTable.IsSameClass(TrendunitViewSub, 45))   //TF342324
            				{
            					TrendValue = UnitConversionTable.ConvertUnit(TrendValue, 45, TrendunitViewSub);
            				} 
            				break;//default
            		}
            	}
            
            	// TF416157: Trendanzeige (bar) bei Durchflussmodul
            	//Only for Flowunits (inh2o, l/s, ...)
            	if(DevSelTmp == 17)
            	{
            		// Mode 17 applies only to differential pressure devices; for any other type
            		// the value passes through unconverted.
            		if(devType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
            		{
            			// The target here is the flow unit selection, not the trend display unit.
            			// Only classes 73 and 28 are converted, and any other flow unit leaves the
            			// value unchanged.
            			TrendunitViewSub = arg.Variables.GetVariable("FlowUnitSel").ValueInt;
            
            			if(UnitConversionTable.IsSameClass(TrendunitViewSub, 73))
            			{
            				TrendValue = UnitConversionTable.ConvertUnit(TrendValue, 73, TrendunitViewSub); 
            			}
            			else if(UnitConversionTable.IsSameClass(TrendunitViewSub, 28))
            			{ 
            				TrendValue = UnitConversionTable.ConvertUnit(TrendValue, 28, TrendunitViewSub);
            			}
            
            		}
            	}
            	//TF354046 Trend-Graph - 1 Nachkommastelle zu wenig     
            
            	sTrendValWrite = TrendValue.ToString("0."+new string('0',decimalPlaces));              
            
            	// The text was built from a pattern of one leading zero plus decimalPlaces zeros
            	// after the point. For example, 2 decimals gives "0.00", and 12.3456 becomes
            	// "12.35", using the current culture's decimal separator. Status and Modified are
            	// then copied, so the display variable reports the same state as the raw value it
            	// mirrors.
            	TrendShowVal.ValueStr = sTrendValWrite;
            	TrendShowVal.Status = TrendVal.Status;
            	TrendShowVal.Modified = TrendVal.Modified;
        }
        
        /// <summary>
        ///For additional interaction with the DevData
        ///This Method provides the Entry point for a user-defined data-initialization.
        /// </summary> 
        [DtmFunction("Parameteranpassung (für neue Parameter)")]
        [UsedVariables("TrendTriggerDifferenceShow,TrendStartConditionThresholdShow,TrendStopConditionThresholdShow")]
        [UsedFunctions("PostReadTrendTriggerDifference,PostReadTrendStartConditionThreshold,PostReadTrendStopConditionThreshold")]
        public override   void ParameterInitCustomization(DtmContext context, InstanceVariables devData, Parameters parList)
        {
            // ParameterInit Methode Manual Customization
            
        		DtmMethodArgument arg = new DtmMethodArgument(devData, context, (TextProvider)null);
        
        		// The handlers share one argument built without a text provider. A display
        		// variable is recomputed only while its status is still defaultData, so values
        		// already read or set are not overwritten. The null test skips device data that
        		// lack the variable.
        		if(null != devData.GetVariable("TrendTriggerDifferenceShow") && devData.GetVariable("TrendTriggerDifferenceShow").Status==InstanceVariables.InstanceDataStatusTypes.defaultData)
        		{
        			this.PostReadTrendTriggerDifference(arg);
        		}
        
        		// The start threshold display follows the same defaultData rule.
        		if(null != devData.GetVariable("TrendStartConditionThresholdShow") && devData.GetVariable("TrendStartConditionThresholdShow").Status==InstanceVariables.InstanceDataStatusTypes.defaultData)
        		{
        			this.PostReadTrendStartConditionThreshold(arg);
        		}
        
        		// The stop threshold display follows the same defaultData rule.
        		if(null != devData.GetVariable("TrendStopConditionThresholdShow") && devData.GetVariable("TrendStopConditionThresholdShow").Status==InstanceVariables.InstanceDataStatusTypes.defaultData)
        		{
        			this.PostReadTrendStopConditionThreshold(arg);
        		}
        
            // End-of Manual Customization
        }
        #endregion Syntheticmethods
        //
        #region Notifications
        //
        #endregion Notifications
        //
        #region Functions

        [DtmFunction("Anzeige des Gerätestatus für Seite Diagnose")]
        [UsedVariables("DeviceState,NamurState")]
        [UsedFunctions("GetStatusId,GetStatusText")]
        public override string ZalvarenStateValueFunction(DtmMethodArgument arg)
        {
            	string sReturnValue;
            
            	// The global device state string drives both the id lookup and the text lookup.
            	string SDeviceStateGlobal = arg.Variables.GetVariable("DeviceState").ValueStr;
            	string SDeviceOutputStateId = GetStatusId(arg, SDeviceStateGlobal, "0");
            	string SDeviceOutputText = GetStatusText(arg, SDeviceStateGlobal);
            
            	// With id A and text B, the result is "A (B)". An empty text returns the id alone,
            	// without brackets.
            	if(SDeviceOutputText != "")
            		sReturnValue = SDeviceOutputStateId + " (" + SDeviceOutputText + ")";
            	else
            		sReturnValue = SDeviceOutputStateId;
            
            	return sReturnValue;
        }
        
        /// <summary>
        /// Each output function below only forwards a fixed state variable name. The state and
        /// substate functions of one output read the same variable and differ only in the helper
        /// they call.
        /// </summary>
        [DtmFunction("Status für Profibus-Ausgang 1 ermitteln")]
        [UsedVariables("PaOutState")]
        [UsedFunctions("GetFbOutState")]
        public virtual   string PaFb1OutStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutState( arg, "PaOutState");
        }
        
        [DtmFunction("SubStatus für Profibus-Ausgang 1 ermitteln")]
        [UsedVariables("PaOutState")]
        [UsedFunctions("GetFbOutSubState")]
        public virtual   string PaFb1OutSubStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutSubState(arg, "PaOutState");
        }
        
        [DtmFunction("Status für Profibus-Ausgang 2 ermitteln")]
        [UsedVariables("PaOutState2")]
        [UsedFunctions("GetFbOutState")]
        public virtual   string PaFb2OutStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutState( arg, "PaOutState2");
        }
        
        [DtmFunction("SubStatus für Profibus-Ausgang 2 ermitteln")]
        [UsedVariables("PaOutState2")]
        [UsedFunctions("GetFbOutSubState")]
        public virtual   string PaFb2OutSubStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutSubState( arg, "PaOutState2");
        }
        
        /// <summary>
        /// Unlike the Profibus variants above, the FF variants are not virtual, so derived classes
        /// cannot override them.
        /// </summary>
        [DtmFunction("Status für FF-Ausgang 1 ermitteln")]
        [UsedVariables("FfOut1State")]
        [UsedFunctions("GetFbOutState")]
        public    string FfFb1OutStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutState( arg, "FfOut1State");
        }
        
        [DtmFunction("SubStatus für FF-Ausgang 1 ermitteln")]
        [UsedVariables("FfOut1State")]
        [UsedFunctions("GetFbOutSubState")]
        public    string FfFb1OutSubStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutSubState(arg, "FfOut1State");
        }
        
        [DtmFunction("Status für FF-Ausgang 2 ermitteln")]
        [UsedVariables("FfOut2State")]
        [UsedFunctions("GetFbOutState")]
        public    string FfFb2OutStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutState( arg, "FfOut2State");
        }
        
        [DtmFunction("SubStatus für FF-Ausgang 2 ermitteln")]
        [UsedVariables("FfOut2State")]
        [UsedFunctions("GetFbOutSubState")]
        public    string FfFb2OutSubStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutSubState( arg, "FfOut2State");
        }
        
        [DtmFunction("Status für FF-Ausgang 3 ermitteln")]
        [UsedVariables("FfOut3State")]
        [UsedFunctions("GetFbOutState")]
        public    string FfFb3OutStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutState( arg, "FfOut3State");
        }
        
        [DtmFunction("SubStatus für FF-Ausgang 3 ermitteln")]
        [UsedVariables("FfOut3State")]
        [UsedFunctions("GetFbOutSubState")]
        public    string FfFb3OutSubStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutSubState( arg, "FfOut3State");
        }

        #endregion Functions

        #endregion DtmMethods
    }
}
