  /*
   * Supplies page and simulation helpers for two device families, chosen by IsPuls and IsFlex: the
   * variables each page must refresh, availability flags for info and action pages, a
   * noise-detection display text, and simulation selection and visibility. The simulation members
   * form a chain. GetParNameSimulationEnableValues picks the enable-parameter names for the family
   * and bus type. GetActiveSimulationName returns the first of them that reads as switched on.
   * PreEditSimulationMeasuredValueSelection writes that name's numeric code into
   * Simulation_MeasuredValueSelection, and SimulationValueVisible compares the checked name
   * against that stored code. A device of neither family gets an empty list, null, no write or the
   * default true.
   */
  using System.Collections;
  using System.Collections.Generic;
  
  using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
  using ZALVAREN.EddDtmSuite.Runtime.Variables;
  
  namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
  {
  	public partial class P3PulsFlexFunctions : P3Functions
  	{
  		#region Dynamischen Variablenliste
  		/// <summary>
  		/// Builds the names of variables a page must refresh: a fixed set picked by pageId within
  		/// the device's family, then the simulation variables when simuActive is set or the page is
  		/// SimulationP3. trendActive is not read. Example: a Puls device, pageId "DeviceMemory" and
  		/// simuActive false give five Trend_ names followed by five echo-storage names, 10 entries.
  		/// A null pageId skips the page switch but can still return simulation names when
  		/// simuActive is true.
  		/// </summary>
  		[DtmFunction()]//KeepFunction (PRIO 3)
  		[UsedVariables("")]
  		[UsedFunctions("MeasValueWindowList,DiagnosisWindowList,DynVariablesListForSimulation,MeasValueTrendList")]
  		public override string[] DynVariablesListForPage(string pageId, DtmMethodArgument arg, bool simuActive, bool trendActive)
  		{
  			// Untyped list collects the names; ToArray(typeof(string)) at each return builds a
  			// string[] that the cast turns into the method's return type.
  			ArrayList dynVars = new ArrayList();
  			// The echo-storage names are resolved once through getters, before the family check,
  			// so both family branches and both storage pages use identical names; they are fetched
  			// even for pages that need none.
  			string parNameEchoStorageActivationStatus = GetParNameEchoStorageActivationStatus();
  			string parNameEchoStorageFirstEchoCurveTimes = GetParNameEchoStorageFirstEchoCurveTimes();
  			string parNameEchoStorageLastEchoCurveTimes = GetParNameEchoStorageLastEchoCurveTimes();
  			string parNameEchoStorageNumberRecordedEchoCurve = GetParNameEchoStorageNumberRecordedEchoCurve();
  			string parNameEchoStorageComparisonEchoCurveTime_s = GetParNameEchoStorageComparisonEchoCurveTime_s();
  			//Für P3 Puls
  			if (IsPuls(arg.Context.DeviceTypeId))
  			{
  				if (pageId != null) {
  					// Page ids without a case add nothing; the empty label "DeviceTrendStatusP3"
  					// falls through so it shares the DeviceTrend set.
  					switch(pageId)
  					{
  						//Startansicht
  						case "MainView":
  							dynVars.Add("NamurState");
  							dynVars.Add("ZalvarenState");
  							break;
  						//Gerättetrend
  						case "DeviceTrendStatusP3":
  						case "DeviceTrend":
  							dynVars.Add("Trend_ActivationStatus");
  							dynVars.Add("Trend_MaxNumberRecordedDataSet");
  							dynVars.Add("Trend_NumberRecordedDataSet");
  							dynVars.Add("Trend_RecordFirstTime_s");
  							dynVars.Add("Trend_RecordLastTime_s");
  							break;
  						//Echokurvenspeicher
  						case "EchoCurveStorageStatusP3":
  							// The status page takes four echo-storage names; only DeviceMemory
  							// adds the comparison-time name as a fifth.
  							dynVars.Add(parNameEchoStorageActivationStatus);
  							dynVars.Add(parNameEchoStorageFirstEchoCurveTimes);
  							dynVars.Add(parNameEchoStorageLastEchoCurveTimes);
  							dynVars.Add(parNameEchoStorageNumberRecordedEchoCurve);
  							break;
  						//Geätespeicher
  						case "DeviceMemory":
  							// DeviceMemory is the DeviceTrend set followed by the echo-storage set
  							// plus comparison time, in this order; nothing removes duplicates.
  							dynVars.Add("Trend_ActivationStatus");
  							dynVars.Add("Trend_MaxNumberRecordedDataSet");
  							dynVars.Add("Trend_NumberRecordedDataSet");
  							dynVars.Add("Trend_RecordFirstTime_s");
  							dynVars.Add("Trend_RecordLastTime_s");
  							dynVars.Add(parNameEchoStorageActivationStatus);
  							dynVars.Add(parNameEchoStorageFirstEchoCurveTimes);
  							dynVars.Add(parNameEchoStorageLastEchoCurveTimes);
  							dynVars.Add(parNameEchoStorageNumberRecordedEchoCurve);
  							dynVars.Add(parNameEchoStorageComparisonEchoCurveTime_s);
  							break;
  						//Fehlerübersicht
  						case "ErrorOverviewP3":
  							dynVars.Add("ParamModifStorageStatus_CurrentParameterModificationId");
  							dynVars.Add("EventStorageStatus_CurrentEventId");
  							break;
  						//Min.-/Max.-Abgleich
  						case "MinMaxAdjustment":
  							dynVars.Add("Distance");
  							break;
  					}
  				}
  				
  				// Simulation names are appended after the page names, so page-specific entries
  				// always come first; comparing a null pageId with == is false, so no exception
  				// arises here.
  				if (simuActive || pageId == "SimulationP3")
  					dynVars.AddRange(DynVariablesListForSimulation(arg));
  
  				return (string[])dynVars.ToArray(typeof(string));
  			//Für P3Flex
  			} else if (IsFlex(arg.Context.DeviceTypeId)) {
  				if (pageId != null) {
  					switch(pageId)
  					{
  						//Startansicht
  						case "MainView":
  							dynVars.Add("NamurState");
  							dynVars.Add("ZalvarenState");
  							break;
  						//Gerättetrend
  						case "DeviceTrendStatusP3":
  						case "DeviceTrend":
  							dynVars.Add("Trend_ActivationStatus");
  							dynVars.Add("Trend_MaxNumberRecordedDataSet");
  							dynVars.Add("Trend_NumberRecordedDataSet");
  							dynVars.Add("Trend_RecordFirstTime_s");
  							dynVars.Add("Trend_RecordLastTime_s");
  							break;
  						//Echokurvenspeicher
  						case "EchoCurveStorageStatusP3":
  							dynVars.Add(parNameEchoStorageActivationStatus);
  							dynVars.Add(parNameEchoStorageFirstEchoCurveTimes);
  							dynVars.Add(parNameEchoStorageLastEchoCurveTimes);
  							dynVars.Add(parNameEchoStorageNumberRecordedEchoCurve);
  							break;
  						//Geätespeicher
  						case "DeviceMemory":
  							dynVars.Add("Trend_ActivationStatus");
  							dynVars.Add("Trend_MaxNumberRecordedDataSet");
  							dynVars.Add("Trend_NumberRecordedDataSet");
  							dynVars.Add("Trend_RecordFirstTime_s");
  							dynVars.Add("Trend_RecordLastTime_s");
  							dynVars.Add(parNameEchoStorageActivationStatus);
  							dynVars.Add(parNameEchoStorageFirstEchoCurveTimes);
  							dynVars.Add(parNameEchoStorageLastEchoCurveTimes);
  							dynVars.Add(parNameEchoStorageNumberRecordedEchoCurve);
  							dynVars.Add(parNameEchoStorageComparisonEchoCurveTime_s);
  							break;
  						//Fehlerübersicht
  						case "ErrorOverviewP3":
  							dynVars.Add("ParamModifStorageStatus_CurrentParameterModificationId");
  							dynVars.Add("EventStorageStatus_CurrentEventId");
  							break;
  						//Detailpage MinMax
  						//Detailpage Alarm vorausschauen
  						//Detailpage Störsignalausblendung
  						case "Adjustment":
  						// Both the adjustment detail page and the false-signal action page poll
  						// only the first level distance-and-height value.
  						case "StoersignalausblendungActionFlexP3":
  							dynVars.Add("Level_PhysicalDistanceAndHeightValues_Value1");
  							break;
  						//Applikation/Abgleich
  						case "Application":
  						// The application and interface-adjustment pages poll the interface
  						// counterpart of that value instead.
  						case "AdjustmentInterface":
  							dynVars.Add("Interface_PhysicalDistanceAndHeightValues_Value1");
  							break;
  					}
  				}
  
  				if (simuActive || pageId == "SimulationP3")
  					dynVars.AddRange(DynVariablesListForSimulation(arg));
  
  				return (string[])dynVars.ToArray(typeof(string));
  			}
  			
  			// A device type that is neither Puls nor Flex yields an empty array rather than null.
  			return new string[]{};
  		}
  		#endregion
  		#region Boolsche Funktionen für Info-/Aktionspages
  		[DtmFunction()]//KeepFunction (PRIO 3)
  		[UsedVariables("")]
  		[UsedFunctions("")]
  		public override bool EchoCurveAvailable(string subDeviceTypeId)
  		{
  			// Reports an echo curve for every sub-device type; the argument is ignored.
  			return true;
  		}
  		
  		[DtmFunction()]//KeepFunction (PRIO 3)
  		[UsedVariables("")]
  		[UsedFunctions("")]
  		public override bool FalseSignalCurveAvailable(string subDeviceTypeId)
  		{
  			// The sub-device id string is parsed, and the false-signal curve is offered only for
  			// the measuring types fmcw and son; every other type returns false.
  			ZalvarenSubDeviceId subDeviceTypeID = new ZalvarenSubDeviceId(subDeviceTypeId);
  			return (subDeviceTypeID.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcw || subDeviceTypeID.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son);
  		}
  		
  		[DtmFunction()]//KeepFunction (PRIO 3)
  		[UsedVariables("")]
  		[UsedFunctions("")]
  		public override bool ServiceRecordingAvailable(string subDeviceTypeId)
  		{
  			// Reports service recording for every sub-device type; the argument is ignored.
  			return true;
  		}
  		
  		[DtmFunction("Gibt an ob eine Gerätespeicher/Ereignisliste vorhanden ist")]//KeepFunction (PRIO 3)
  		[UsedVariables("")]
  		[UsedFunctions("")]
  		public override bool DeviceMemoryAvailable(DtmMethodArgument arg)
  		{
  			//Geräte-/Parameteränderungsspeicher vorhanden
  			return true;
  		}
  		
  		[DtmFunction("Anzeige für 'Erhöhung des Systemrauschens'")]//KeepFunction (PRIO 3)
  		[UsedVariables("NoiseDetectionInfo_Active,NoiseDetectionInfo_Valid,NoiseDetectionInfo_NoiseLevelDiff")]
  		[UsedFunctions("")]
  		public string NoiseDetectionInfoValueFunction (DtmMethodArgument arg)
  		{
  			// The plain label stays the result when noise detection is not active or the Valid
  			// variable is missing.
  			string stringValue = arg.Dictionary.Text("4709"); //Erhöhung_des_Systemrauschens
  			
  			// Only an Active value of exactly 1 switches to the numeric display.
  			if (arg.Variables.GetVariable("NoiseDetectionInfo_Active").ValueInt == 1) {
  				InstanceVariable noiseDetectionInfoValid = arg.Variables.GetVariable("NoiseDetectionInfo_Valid");
  				if (noiseDetectionInfoValid != null) {
  					// Validity is taken from the text value: only "1" counts as valid, any other
  					// text as invalid. Example: Valid "1" and NoiseLevelDiff "3" give "3 dB";
  					// Valid "0" gives "3 dB " followed by the dictionary text.
  					bool noiseDetectionInfoValidValue = (noiseDetectionInfoValid.ValueStr == "1");
  					InstanceVariable noiseDetectionInfoNoiseLevelDiff = arg.Variables.GetVariable("NoiseDetectionInfo_NoiseLevelDiff");
  					if (noiseDetectionInfoValidValue == true) {
  						stringValue = noiseDetectionInfoNoiseLevelDiff.ValueStr + " dB";
  					}
  					else {
  						stringValue = noiseDetectionInfoNoiseLevelDiff.ValueStr + " dB " + arg.Dictionary.Text("1271"); //ungültig
  					}
  				}
  			}
  			
  			return stringValue;
  		}
  		
  		[DtmFunction("Auswahl des Parameternames für den Simulationswert")]//KeepFunction (PRIO 3)
  		[UsedVariables("")]
  		[UsedFunctions("")]
  		public string[] GetParNameSimulationEnableValues(DtmMethodArgument arg)
  		{
  			// The parsed device id gives the bus type, which picks the fieldbus-specific enable
  			// names appended to the common ones.
  			ZalvarenSubDeviceId deviceTypeId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
  			ZalvarenSubDeviceId.BusTypes busType = deviceTypeId.BusType;
  			
  			//Für P3Puls
  			if (IsPuls(deviceTypeId)) {
  				// Puls lists three common names plus three function-block enables for pb or ff, or
  				// SimulationCurrent_Enable for any other bus, so four names. List order matters
  				// because GetActiveSimulationName returns the first one that is on.
  				if (busType == ZalvarenSubDeviceId.BusTypes.pb) {
  					return new string[]{"SimulationPhysical_Enable", "SimulationPercent_Enable", "SimulationLinPercent_Enable", "PA_FB1_Simulate_Enabled", "PA_FB2_Simulate_Enabled", "PA_FB3_Simulate_Enabled"};
  				} else if (busType == ZalvarenSubDeviceId.BusTypes.ff) {
  					return new string[]{"SimulationPhysical_Enable", "SimulationPercent_Enable", "SimulationLinPercent_Enable", "FF_FB1_Simulate_EnableDisable", "FF_FB2_Simulate_EnableDisable", "FF_FB3_Simulate_EnableDisable"};
  				} else {
  					return new string[]{"SimulationPhysical_Enable", "SimulationPercent_Enable", "SimulationLinPercent_Enable", "SimulationCurrent_Enable"};
  				}
  			//Für P3Flex
  			} else if (IsFlex(deviceTypeId)) {
  				// Flex lists eleven shared level, interface and temperature names, then three
  				// block enables for pb or ff (14 names) or the two current-output enables
  				// otherwise (13 names).
  				if (busType == ZalvarenSubDeviceId.BusTypes.pb) {
  					return new string[]{"Level_SimulationPhysical_Enable", "Level_SimulationHeight_Enable", "Level_SimulationPercent_Enable", "Level_SimulationLinPercent_Enable", "Level_SimulationReliability_Enable", "Interface_SimulationPhysical_Enable", "Interface_SimulationHeight_Enable", "Interface_SimulationPercent_Enable", "Interface_SimulationLinPercent_Enable", "Interface_SimulationReliability_Enable", "Simulation_Temperature_Enable", "PA_FB1_Simulate_Enabled", "PA_FB2_Simulate_Enabled", "PA_FB3_Simulate_Enabled"};
  				} else if (busType == ZalvarenSubDeviceId.BusTypes.ff) {
  					return new string[]{"Level_SimulationPhysical_Enable", "Level_SimulationHeight_Enable", "Level_SimulationPercent_Enable", "Level_SimulationLinPercent_Enable", "Level_SimulationReliability_Enable", "Interface_SimulationPhysical_Enable", "Interface_SimulationHeight_Enable", "Interface_SimulationPercent_Enable", "Interface_SimulationLinPercent_Enable", "Interface_SimulationReliability_Enable", "Simulation_Temperature_Enable", "FF_FB1_Simulate_EnableDisable", "FF_FB2_Simulate_EnableDisable", "FF_FB3_Simulate_EnableDisable"};
  				} else {
  					return new string[]{"Level_SimulationPhysical_Enable", "Level_SimulationHeight_Enable", "Level_SimulationPercent_Enable", "Level_SimulationLinPercent_Enable", "Level_SimulationReliability_Enable", "Interface_SimulationPhysical_Enable", "Interface_SimulationHeight_Enable", "Interface_SimulationPercent_Enable", "Interface_SimulationLinPercent_Enable", "Interface_SimulationReliability_Enable", "Simulation_Temperature_Enable", "MainCurrentOutput_Simulation_Enable", "SecondCurrentOutput_Simulation_Enable"};
  				}
  			}
  			// Neither family gives null; callers that iterate the result depend on the family
  			// checks matching.
  			return null;
  		}
  		
  		[DtmFunction()]//KeepFunction (PRIO 3)
  		[UsedVariables("Simulation_MeasuredValueSelection")]
  		[UsedFunctions("GetActiveSimulationName,IsPuls,IsFlex")]
  		public void PreEditSimulationMeasuredValueSelection(DtmMethodArgument arg)
  		{
  			ZalvarenSubDeviceId deviceTypeId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
  			ZalvarenSubDeviceId.BusTypes busType = deviceTypeId.BusType;
  			// Finds the enable variable that is currently on; when none is on the result is null,
  			// both branches are skipped and Simulation_MeasuredValueSelection keeps its previous
  			// value.
  			string simulationName = GetActiveSimulationName(arg);
  			
  			//Für P3Puls
  			if (IsPuls(deviceTypeId) && simulationName != null) {
  				// Name-to-code table for Puls; the codes must stay identical to those tested in
  				// SimulationValueVisible or the wrong value field is shown. Example:
  				// PA_FB2_Simulate_Enabled set to 1 writes 8, and SimulationValueVisible then shows
  				// the FB2 entries. A name with no case leaves 0.
  				int simulationTypeValue = 0;
  				//Standardwert ist 0 = altes Benutzerinterface
  				if (simulationName != null) {
  					switch(simulationName)
  					{
  						case "SimulationPhysical_Enable":
  							simulationTypeValue = 0;
  							break;
  						case "SimulationPercent_Enable":
  							simulationTypeValue = 1;
  							break;
  						case "SimulationLinPercent_Enable":
  							simulationTypeValue = 2;
  							break;
  						case "SimulationCurrent_Enable":
  							simulationTypeValue = 4;
  							break;
  						case "PA_FB1_Simulate_Enabled":
  						// PA and FF block enables share codes 7, 8 and 9, since only one bus
  						// type's block names are ever in the list.
  						case "FF_FB1_Simulate_EnableDisable":
  							simulationTypeValue = 7;
  							break;
  						case "PA_FB2_Simulate_Enabled":
  						case "FF_FB2_Simulate_EnableDisable":
  							simulationTypeValue = 8;
  							break;
  						case "PA_FB3_Simulate_Enabled":
  						case "FF_FB3_Simulate_EnableDisable":
  							simulationTypeValue = 9;
  							break;
  					}
  				}
  				// The code is written even when it stays at 0, overwriting any earlier selection.
  				arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt = simulationTypeValue;
  			}
  			//Für P3Flex
  			if (IsFlex(deviceTypeId) && simulationName != null) {
  				// Flex table: level physical, percent and lin-percent keep the Puls codes 0, 1 and
  				// 2, and the main current output shares code 4; interface and the other measured
  				// values use their own codes.
  				int simulationTypeValue = 0;
  				//Standardwert ist 0 = altes Benutzerinterface
  				if (simulationName != null) {
  					switch(simulationName)
  					{
  						case "Interface_SimulationPhysical_Enable":
  							simulationTypeValue = 13;
  							break;
  						case "Interface_SimulationHeight_Enable":
  							simulationTypeValue = 17;
  							break;
  						case "Interface_SimulationPercent_Enable":
  							simulationTypeValue = 14;
  							break;
  						case "Interface_SimulationLinPercent_Enable":
  							simulationTypeValue = 15;
  							break;
  						case "Interface_SimulationReliability_Enable":
  							simulationTypeValue = 18;
  							break;
  						case "Simulation_LayerThickness_Enable":
  							simulationTypeValue = 19;
  							break;
  						case "Level_SimulationPhysical_Enable":
  							simulationTypeValue = 0;
  							break;
  						case "Level_SimulationHeight_Enable":
  							simulationTypeValue = 6;
  							break;
  						case "Level_SimulationPercent_Enable":
  							simulationTypeValue = 1;
  							break;
  						case "Level_SimulationLinPercent_Enable":
  							simulationTypeValue = 2;
  							break;
  						case "Level_SimulationReliability_Enable":
  							simulationTypeValue = 11;
  							break;
  						case "Simulation_Dielectricity_Enable":
  							simulationTypeValue = 12;
  							break;
  						case "Simulation_Temperature_Enable":
  							simulationTypeValue = 5;
  							break;
  						case "MainCurrentOutput_Simulation_Enable":
  							simulationTypeValue = 4;
  							break;
  						case "SecondCurrentOutput_Simulation_Enable":
  							simulationTypeValue = 20;
  							break;
  						case "PA_FB1_Simulate_Enabled":
  						case "FF_FB1_Simulate_EnableDisable":
  							simulationTypeValue = 7;
  							break;
  						case "PA_FB2_Simulate_Enabled":
  						case "FF_FB2_Simulate_EnableDisable":
  							simulationTypeValue = 8;
  							break;
  						case "PA_FB3_Simulate_Enabled":
  						case "FF_FB3_Simulate_EnableDisable":
  							simulationTypeValue = 9;
  							break;
  					}
  				}
  				// Written only for a Flex device with an enable switched on, like the Puls branch
  				// above.
  				arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt = simulationTypeValue;
  			}
  		}
  
  		/// <summary>
  		/// Walks the enable names in list order and returns the first whose variable exists and
  		/// reads as on. FF block enables count as on at 2, all others at 1. Missing variables are
  		/// skipped, and null means none is on. Example: an ff Puls device with FF_FB1 at 1 and
  		/// FF_FB2 at 2 returns FF_FB2_Simulate_EnableDisable, because 1 does not count as on for FF
  		/// blocks.
  		/// </summary>
  		[DtmFunction()]//KeepFunction (PRIO 3)
  		[UsedVariables("")]
  		[UsedFunctions("GetParNameSimulationEnableValues")]
  		private string GetActiveSimulationName(DtmMethodArgument arg)
  		{
  			foreach(string simulationName in GetParNameSimulationEnableValues(arg))
  			{
  				InstanceVariable variable = arg.Variables.GetVariable(simulationName);
  				if (variable != null) {
  					if (simulationName == "FF_FB1_Simulate_EnableDisable" || simulationName == "FF_FB2_Simulate_EnableDisable" || simulationName == "FF_FB3_Simulate_EnableDisable") {
  						//Funktioniert anders
  						if (variable.ValueInt == 2)
  							return simulationName;
  					} else {
  						if (variable.ValueInt == 1)
  							return simulationName;
  					}
  				}
  			}
  			return null;
  		}
  		
  		/// <summary>
  		/// Decides whether arg.ValueToCheck is shown, in two stages. With no enable switched on,
  		/// the family's simulation value fields are hidden. After that, each enable or value name
  		/// is shown only when the stored selection code matches its code. Names in neither switch,
  		/// and devices of neither family, get true. Example: Flex with code 13 shows
  		/// Interface_SimulationPhysical_Value and hides Level_SimulationPhysical_Value.
  		/// </summary>
  		[DtmFunction("steuert Sichtbarkeit von Simulationswerten")]//KeepFunction (PRIO 3)
  		[UsedVariables("Simulation_MeasuredValueSelection")]
  		[UsedFunctions("GetParNameSimulationEnableValues")]
   		public override bool SimulationValueVisible(DtmMethodArgument arg)
   		{
   			ZalvarenSubDeviceId deviceTypeId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
   			ZalvarenSubDeviceId.BusTypes busType = deviceTypeId.BusType;
   			
   			// Computed once, before the family check, from the live enable variables; the code
   			// compared later comes from Simulation_MeasuredValueSelection instead, so the two can
   			// differ if PreEditSimulationMeasuredValueSelection has not run.
   			bool activeSimulationFound = (GetActiveSimulationName(arg) != null);
   			
   			//Für P3Puls
   			if (IsPuls(deviceTypeId)) {
   
   				//Sichtbarkeit im alten Benutzerinterface (SettingsUserInterface_SelectedMenueGui = 0)
   				if (!activeSimulationFound) {
   					// Only value names are hidden here; enable names go on to the code check.
   					// Example: no simulation on and code 0 keeps SimulationPhysical_Enable visible
   					// but hides SimulationPhysical_Value.
   					switch(arg.ValueToCheck)
   					{
   						case "SimulationPhysical_Value":
   						case "SimulationPercent_Value":
  						case "SimulationLinPercent_Value":
  						case "SimulationCurrent_Value":
  						// Simulation_Temperature_Value is hidden only while nothing is on; it has
  						// no case in the code switch below, so with a simulation active it reaches
  						// the final true.
  						case "Simulation_Temperature_Value":
  						case "PA_FB1_Simulate_Value":
  						case "PA_FB2_Simulate_Value":
  						case "PA_FB3_Simulate_Value":
  						case "FF_FB1_Simulate_SimulateValue":
  						case "FF_FB2_Simulate_SimulateValue":
  						case "FF_FB3_Simulate_SimulateValue":
  							return false;
   					}
   				}
  
  				// Each enable name and its value name share one case, so both appear or disappear
  				// together.
  				int simulationTypeValue = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;
  				switch(arg.ValueToCheck)
  				{
  					case "SimulationPhysical_Enable":
  					case "SimulationPhysical_Value":
  						return (simulationTypeValue == 0);
  					case "SimulationPercent_Enable":
  					case "SimulationPercent_Value":
  						return (simulationTypeValue == 1);
  					case "SimulationLinPercent_Enable":
  					case "SimulationLinPercent_Value":
  						return (simulationTypeValue == 2);
  					case "SimulationCurrent_Enable":
  					case "SimulationCurrent_Value":
  						return (simulationTypeValue == 4);
  					case "PA_FB1_Simulate_Enabled":
  					case "PA_FB1_Simulate_Value":
  					case "FF_FB1_Simulate_EnableDisable":
  					case "FF_FB1_Simulate_SimulateValue":
  						return (simulationTypeValue == 7);
  					case "PA_FB2_Simulate_Enabled":
  					case "PA_FB2_Simulate_Value":
  					case "FF_FB2_Simulate_EnableDisable":
  					case "FF_FB2_Simulate_SimulateValue":
  						return (simulationTypeValue == 8);
  					case "PA_FB3_Simulate_Enabled":
  					case "PA_FB3_Simulate_Value":
  					case "FF_FB3_Simulate_EnableDisable":
  					case "FF_FB3_Simulate_SimulateValue":
  						return (simulationTypeValue == 9);
  				}
  			}
  			//Für P3Flex
  			if (IsFlex(deviceTypeId)) {
  
  				//Sichtbarkeit im alten Benutzerinterface (SettingsUserInterface_SelectedMenueGui = 0)
  				if (!activeSimulationFound) {
  					// Flex hides all value fields of its table, including layer thickness and
  					// dielectricity, while no enable is on.
  					switch(arg.ValueToCheck)
  					{
  						case "Interface_SimulationPhysical_Value":
  						case "Interface_SimulationHeight_Value":
  						case "Interface_SimulationPercent_Value":
  						case "Interface_SimulationLinPercent_Value":
  						case "Interface_SimulationReliability_Value":
  						case "Simulation_LayerThickness_Value":
   						case "Level_SimulationPhysical_Value":
  						case "Level_SimulationHeight_Value":
  						case "Level_SimulationPercent_Value":
  						case "Level_SimulationLinPercent_Value":
  						case "Level_SimulationReliability_Value":
  						case "Simulation_Dielectricity_Value":
  						case "Simulation_Temperature_Value":
  						case "MainCurrentOutput_Simulation_Value":
  						case "SecondCurrentOutput_Simulation_Value":
  						case "PA_FB1_Simulate_Value":
  						case "PA_FB2_Simulate_Value":
  						case "PA_FB3_Simulate_Value":
  						case "FF_FB1_Simulate_SimulateValue":
  						case "FF_FB2_Simulate_SimulateValue":
  						case "FF_FB3_Simulate_SimulateValue":
  							return false;
  					}
  				}
  
  				// Codes here mirror the Flex table in PreEditSimulationMeasuredValueSelection.
  				int simulationTypeValue = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;
  				switch(arg.ValueToCheck)
  				{
  					case "Interface_SimulationPhysical_Enable":
  					case "Interface_SimulationPhysical_Value":
  						return (simulationTypeValue == 13);
  					case "Interface_SimulationHeight_Enable":
  					case "Interface_SimulationHeight_Value":
  						return (simulationTypeValue == 17);
  					case "Interface_SimulationPercent_Enable":
  					case "Interface_SimulationPercent_Value":
  						return (simulationTypeValue == 14);
  					case "Interface_SimulationLinPercent_Enable":
  					case "Interface_SimulationLinPercent_Value":
  						return (simulationTypeValue == 15);
  					case "Interface_SimulationReliability_Enable":
  					case "Interface_SimulationReliability_Value":
  						return (simulationTypeValue == 18);
  					case "Simulation_LayerThickness_Enable":
  					case "Simulation_LayerThickness_Value":
  						return (simulationTypeValue == 19);
  					case "Simulation_Dielectricity_Enable":
  					case "Simulation_Dielectricity_Value":
  						return (simulationTypeValue == 12);
  					case "Level_SimulationPhysical_Enable":
  					case "Level_SimulationPhysical_Value":
  						return (simulationTypeValue == 0);
  					case "Level_SimulationHeight_Enable":
  					case "Level_SimulationHeight_Value":
  						return (simulationTypeValue == 6);
  					case "Level_SimulationPercent_Enable":
  					case "Level_SimulationPercent_Value":
  						return (simulationTypeValue == 1);
  					case "Level_SimulationLinPercent_Enable":
  					case "Level_SimulationLinPercent_Value":
  						return (simulationTypeValue == 2);
  					case "Level_SimulationReliability_Enable":
  					case "Level_SimulationReliability_Value":
  						return (simulationTypeValue == 11);
  					case "Simulation_Temperature_Enable":
  					case "Simulation_Temperature_Value":
  						return (simulationTypeValue == 5);
  					case "MainCurrentOutput_Simulation_Enable":
  					case "MainCurrentOutput_Simulation_Value":
  						return (simulationTypeValue == 4);
  					case "SecondCurrentOutput_Simulation_Enable":
  					case "SecondCurrentOutput_Simulation_Value":
  						return (simulationTypeValue == 20);
  					// Block cases are the same as for Puls, so PA and FF names for one block share
  					// a code.
  					case "PA_FB1_Simulate_Enabled":
  					case "PA_FB1_Simulate_Value":
  					case "FF_FB1_Simulate_EnableDisable":
  					case "FF_FB1_Simulate_SimulateValue":
  						return (simulationTypeValue == 7);
  					case "PA_FB2_Simulate_Enabled":
  					case "PA_FB2_Simulate_Value":
  					case "FF_FB2_Simulate_EnableDisable":
  					case "FF_FB2_Simulate_SimulateValue":
  						return (simulationTypeValue == 8);
  					case "PA_FB3_Simulate_Enabled":
  					case "PA_FB3_Simulate_Value":
  					case "FF_FB3_Simulate_EnableDisable":
  					case "FF_FB3_Simulate_SimulateValue":
  						return (simulationTypeValue == 9);
  				}
  			}
  			
  			//Standardwert true
  			return true;
  		}
  		#endregion Boolsche Funktionen für Infopages
  	}
  }
