/*
 * Answers the configuration UI's questions about whether a page, field or button should be shown
 * or editable for a pulse or flex level device. Each predicate reads named instance variables and
 * the context from the DtmMethodArgument it is given, and returns a bool. The methods keep no
 * state of their own, so they can be called in any order, as often as needed. Broader rules are
 * built from smaller ones: the probe-type groupings near the end and the adjustment and
 * permittivity checks are reused by later predicates. A few members serve other needs: they supply
 * a default SIL approval, store a probe length sent as a message, and list the variable names that
 * take part in simulation.
 */
using System;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public partial class P3PulsFlexFunctions : P3Functions
	{
		/// <summary>
		/// True when the device runs PA, HART or Modbus, so fieldbus devices that match none of
		/// these get false. Each protocol check is tried in turn, and the first match settles the
		/// result.
		/// </summary>
		[DtmFunction("Nur bei HART u. PA anzeigen, bei FF wird stattdessen FF_RB_DeviceID_Text angezeigt wird")]
		[UsedVariables("")]
		[UsedFunctions("IsPa,IsHart")]
		public bool DeviceTypeIdVisible(DtmMethodArgument arg)
		{
			bool result = false;
			if (IsPa(arg) || IsHart(arg) || IsModbus(arg))
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Hides the adjustment page in one case only, where every one of these holds: MediumType
		/// is 0, ApplicationTypeLiquids is 2 or 3, OverlappedGasPhase is 0, and the device is not
		/// flex revision 3. For example, MediumType 0, application 3 and gas phase 0 on a revision
		/// 2 flex give false. The same values with gas phase 1 give true.
		/// </summary>
		[DtmFunction("Seite Abgleich nicht bei Trennschicht ohne überlagerter Gasphase anzeigen")]
		[UsedVariables("MediumType,ApplicationTypeLiquids,OverlappedGasPhase")]
		[UsedFunctions("IsNotFlexRevision3")]
		public bool AdjustmentVisible(DtmMethodArgument arg)
		{
			if (arg.Variables.GetVariable("MediumType").ValueInt == 0)
			{
				int valueInt = arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt;
				if (valueInt == 2 || valueInt == 3)
				{
					if (arg.Variables.GetVariable("OverlappedGasPhase").ValueInt == 0 
						&& IsNotFlexRevision3(arg))
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Shown only when the adjustment page itself is visible and the device is not flex
		/// revision 3. On revision 3 the option is always hidden, whatever the adjustment page
		/// does.
		/// </summary>
		[DtmFunction("Seite Abgleich Trennschicht: Sichtbarkeit der Auswahl 'Abgleich der Füllstandmessung übernehmen'")]
		[UsedVariables("")]
		[UsedFunctions("AdjustmentVisible,IsFlexRevision3")]
		public bool CommonAdjustmentVisible(DtmMethodArgument arg)
		{
			if (AdjustmentVisible(arg))
			{
				if (IsFlexRevision3(arg))
				{
					return false;
				}
				else
				{
					return true;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Flex revision 3 always shows the adjustment values. On other revisions they are hidden
		/// only when the common adjustment is taken over (value 1) and an overlapped gas phase is
		/// set (value 1). Any other combination shows them.
		/// </summary>
		[DtmFunction("Abgleichwerte auf der Seite Abgleich anzeigen?")]
		[UsedVariables("CommonAdjustment_CommonAdjustment,OverlappedGasPhase")]
		[UsedFunctions("IsFlexRevision3")]
		public bool InterfaceAdjVisible(DtmMethodArgument arg)
		{
			if (IsFlexRevision3(arg))
			{
				return true;
			}
			if (arg.Variables.GetVariable("CommonAdjustment_CommonAdjustment").ValueInt == 1 
				&& arg.Variables.GetVariable("OverlappedGasPhase").ValueInt == 1)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Only for interface applications with ERCharacteristics set to 1. Its counterpart below
		/// needs ERCharacteristics 0, so within an interface application at most one of the two
		/// inputs is visible.
		/// </summary>
		[DtmFunction("Seite Anwendung, Distanzeingabe zur Berechnung von ER")]
		[UsedVariables("ERCharacteristics")]
		[UsedFunctions("IsInterfaceApp")]
		public bool ERDistanceValueVisible(DtmMethodArgument arg)
		{
			bool result = false;
			if (IsInterfaceApp(arg) && arg.Variables.GetVariable("ERCharacteristics").ValueInt == 1)
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Needs an interface application with ERCharacteristics 0, and also excludes both
		/// reference-probe groups defined further down (codes 6, 104, 105, 110, 111 and 203). A
		/// reference probe therefore never shows this value, even when the other conditions hold.
		/// </summary>
		[DtmFunction("Seite Anwendung, ER anzeigen")]
		[UsedVariables("ERCharacteristics")]
		[UsedFunctions("IsInterfaceApp,ProbeTypeCableRef,ProbeTypeCoaxRef")]
		public bool ERValueVisible(DtmMethodArgument arg)
		{
			bool result = false;
			if (IsInterfaceApp(arg) && arg.Variables.GetVariable("ERCharacteristics").ValueInt == 0 
				&& !ProbeTypeCableRef(arg) && !ProbeTypeCoaxRef(arg))
			{
				result = true;
			}
			return result;
		}
		/// <summary>
		/// The null check on MediumType keeps a device description that lacks this variable from
		/// failing here, and it returns false in that case. The flex check is made on the raw
		/// DeviceTypeId string. Only liquid media with ApplicationTypeLiquids 0 or 1 make the value
		/// visible.
		/// </summary>
		[DtmFunction("Messwert Dielektrizitätszahl nur bei Anwendung Füllstand anzeigen")]
		[UsedVariables("MediumType,ApplicationTypeLiquids")]
		[UsedFunctions("IsFlex")]
		public bool ERLevelValueVisible(DtmMethodArgument arg)
		{
			bool isVisible = false;
			InstanceVariable med = arg.Variables.GetVariable("MediumType");
			if (med != null && IsFlex(arg.Context.DeviceTypeId) && med.ValueInt == (int)MediumTypeEnumeration.MediumTypeEnum.Liquid)
			{
				int appType = arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt;
				if (
						appType == 0
					|| appType == 1
				   )
				{
					isVisible = true;
				}
			}
			return isVisible;
		}
		/// <summary>
		/// Combines the level permittivity rule above with the service check. Both must hold, and
		/// the service check is only evaluated when the first one is true.
		/// </summary>
		[DtmFunction("Messwert Dielektrizitätszahl nur bei Anwendung Füllstand anzeigen")]
		[UsedVariables("")]
		[UsedFunctions("ERLevelValueVisible,IsZalvarenService")]
		public bool IsZalvarenServiceERLevelValueVisible(DtmMethodArgument arg)
		{
			if (ERLevelValueVisible(arg) && IsZalvarenService(arg))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// True only for MediumType 0 on probes outside the coax group (codes 200, 201, 202, 204).
		/// Probe 203 falls into a separate coax reference group, so it is still allowed here.
		/// </summary>
		[DtmFunction("Seite Anwendung, ER anzeigen")]
		[UsedVariables("MediumType")]
		[UsedFunctions("ProbeTypeCoax")]
		public bool StoersignalausblendungActionP3Visible(DtmMethodArgument arg)
		{
			bool result = false;
			if (arg.Variables.GetVariable("MediumType").ValueInt == 0 && !ProbeTypeCoax(arg))
			{
				result = true;
			}
			return result;
		}

        /// <summary>
        /// The measuring type comes from decoding DeviceTypeId into a sub-device id. Any measuring
        /// type other than pulse or flex matches no case and keeps the initial false.
        /// </summary>
        [DtmFunction("Seite Anwendung, Rohrdurchmesser anzeigen")]
        [UsedVariables("MediumType,ApplicationTypeLiquids,ProbetypePulsRadar")]
        [UsedFunctions("ProbeTypeCoated")]
        public bool PipeDiameterVisible(DtmMethodArgument arg)
        {
            bool result = false;
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (zalvarenSubDeviceId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    {
                        // For pulse devices both checks below set the same flag, so either
                        // application on a liquid makes the diameter visible. Neither check ever
                        // resets the flag to false.
                        if (arg.Variables.GetVariable("MediumType").ValueInt == (int)MediumTypeEnumeration.MediumTypeEnum.Liquid)
                        {
                            // Anzeige wenn das Medium Flüssigkeit ist ("PipeDiameter_Visible = 
                            // MediumType == ENUM_MediumType::Liquid") und wenn die Anwendung Wasser (ApplicationTypeLiquids == 6) ist.
                            if (arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt == (int)ApplicationTypeEnumeration.ApplicationTypeLiquidsEnum.Water
                                && arg.Variables.GetVariable("ProbetypePulsRadar").ValueInt != (int)ProbeTypeEnumeration.ProbeTypePulsRadarEnum.Endress)
                            {
                                result = true;
                            }
                            // Anzeige wenn das Medium Flüssigkeit ist  ("MediumType == ENUM_MediumType::Liquid") 
                            // und wenn die Anwendung Abwasser (ApplicationTypeLiquids == 5) ist
                            if (arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt == (int)ApplicationTypeEnumeration.ApplicationTypeLiquidsEnum.Sewage
                                && arg.Variables.GetVariable("ProbetypePulsRadar").ValueInt != (int)ProbeTypeEnumeration.ProbeTypePulsRadarEnum.Endress)
                            {
                                result = true;
                            }
                        }
                        break;
                    }
                // Bei Flexsonden soll der Durchmesser bei beschichteten Sonden angezeigt werden
                // Sowohl bei Anwendung Flüssigkeit als auch bei Anwendung Grenzschicht
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    if (arg.Variables.GetVariable("MediumType").ValueInt == (int)MediumTypeEnumeration.MediumTypeEnum.Liquid 
                        && ProbeTypeCoated(arg)
                        && (arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt == 1 
                            || arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt == 3))
                    {
                        result = true;
                    }
                    break;
            }
            return result;
        }

		/// <summary>
		/// Visible only on HART devices whose additional electronics type reads 3. Every other bus
		/// type or electronics value hides the page.
		/// </summary>
		[DtmFunction("Seite Stromausgang2 nur sichtbar mit Zusatzelektronik")]
		[UsedVariables("DeviceConfig_AdditionalElectronicsType")]
		[UsedFunctions("IsHart")]
		public override bool CurrentOutput2Visible(DtmMethodArgument arg)
		{
			bool result = false;
			if (IsHart(arg) && arg.Variables.GetVariable("DeviceConfig_AdditionalElectronicsType").ValueInt == 3)
			{
				result = true;
			}
			return result;
		}

        /// <summary>
        /// After the HART standard check, the primary variable code must be 1 or 2. The range must
        /// also be exactly 0.0 to 100.0, since the doubles are compared with ==. A max of 99.5, for
        /// instance, hides the min/max current fields.
        /// </summary>
        [DtmFunction("Schnellinbetriebnahme Seite Abgleich: Min.-/Max. Strom bei 0/100% anzeigen")]
        [UsedVariables("DeviceVariableCodeForPV,AnalogChannel1_AdjustmentConfig_MinRange,AnalogChannel1_AdjustmentConfig_MaxRange")]
        [UsedFunctions("CheckHartStandardP3")]
        public override bool CurrentMinMaxAdjVisible(DtmMethodArgument arg)
        {
            bool result = false;
            if (CheckHartStandardP3(arg))
            {
                if (arg.Variables.GetVariable("DeviceVariableCodeForPV").ValueInt == 1 
                    || arg.Variables.GetVariable("DeviceVariableCodeForPV").ValueInt == 2)
                {
                    if (arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MinRange").ValueDbl == 0.0
                        && arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MaxRange").ValueDbl == 100.0)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

		/// <summary>
		/// The device must be reachable, because the button starts a calculation on it. The
		/// conditions are then the same interface and non-reference-probe test used for the ER
		/// characteristics list below.
		/// </summary>
		[DtmFunction("Knopf Dielektrizitätswert ermitteln nur bei Trennschicht sichtbar")]
		[UsedVariables("")]
		[UsedFunctions("IsInterfaceApp,ProbeTypeCableRef,ProbeTypeCoaxRef")]
		public bool ErCalculateVisible(DtmMethodArgument arg)
		{
			bool calculateVisible = false;
			if (arg.Context.CommunicationPossible && IsInterfaceApp(arg) && !ProbeTypeCableRef(arg) && !ProbeTypeCoaxRef(arg))
			{
				calculateVisible = true;
			}
			return calculateVisible;
		}

		/// <summary>
		/// Inside the communication check there are two independent ways to show the button. One is
		/// the interface rule with non-reference probes. The other is the solids permittivity field
		/// being visible on a flex revision 2 device. The second check can only turn the result on,
		/// never off.
		/// </summary>
		[DtmFunction("Knopf Dielektrizitätswert ermitteln nur bei Trennschicht oder Schüttgut(Er<1.5) sichtbar")]
		[UsedVariables("")]
		[UsedFunctions("IsInterfaceApp,ProbeTypeCableRef,ProbeTypeCoaxRef,EndOfProbeErConfig_ErVisible,IsFlexRevision2")]
		public bool ErCalculateSolidLiquidVisible(DtmMethodArgument arg)
		{
			bool calculateVisible = false;
			if (arg.Context.CommunicationPossible)
			{
				if (IsInterfaceApp(arg) && !ProbeTypeCableRef(arg) && !ProbeTypeCoaxRef(arg))
				{
					calculateVisible = true;
				}
                if (EndOfProbeErConfig_ErVisible(arg) && IsFlexRevision2(arg))
				{
					calculateVisible = true;
				}
			}
			return calculateVisible;
		}

		/// <summary>
		/// Same interface and non-reference-probe test as the calculate button, but without needing
		/// communication, so the list stays visible offline.
		/// </summary>
		[DtmFunction("Liste zur Ermittlung des Dk-Werts bei Trennschicht bei ausgewählten Sonden nicht sichtbar")]
		[UsedVariables("")]
		[UsedFunctions("IsInterfaceApp,ProbeTypeCableRef,ProbeTypeCoaxRef")]
		public bool ERCharacteristicsVisible(DtmMethodArgument arg)
		{
			bool result = false;
			if (IsInterfaceApp(arg) && !ProbeTypeCableRef(arg) && !ProbeTypeCoaxRef(arg))
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// All five conditions must hold: solids medium, not flex revision 3, ApplicationTypeSolids
		/// other than 2, no SIL approval, and granulate as the solids medium. Failing any one of
		/// them hides the field.
		/// </summary>
		[DtmFunction("Dielektrizitätswert Medium nur bei Schüttgut u. Medium Granulate /<1,5 sichtbar")]
		[UsedVariables("MediumType,ApplicationTypeSolids,MediumSolids")]
		[UsedFunctions("IsFlexRevision3,IsNotSIL")]
		public bool EndOfProbeErConfig_ErVisible(DtmMethodArgument arg)
		{
			bool result = false;
			if (arg.Variables.GetVariable("MediumType").ValueInt == (int)MediumTypeEnumeration.MediumTypeEnum.Solids
				&& !IsFlexRevision3(arg)
				&& arg.Variables.GetVariable("ApplicationTypeSolids").ValueInt != 2
				&& IsNotSIL(arg)
                && arg.Variables.GetVariable("MediumSolids").ValueInt == (int)MediumSolidsEnumeration.MediumSolidsEnum.Granulate
			   )
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Adds flex revision 2 and a possible device connection to the field's own visibility. The
		/// calculation is therefore offered only online, and only where the permittivity value can
		/// be seen.
		/// </summary>
		[DtmFunction("Berechnung Dielektrizitätswert Medium nur bei Schüttgut u. Medium Granulate /<1,5 sichtbar")]
		[UsedVariables("")]
		[UsedFunctions("EndOfProbeErConfig_ErVisible,IsFlexRevision2")]
		public bool CalculateEndOfProbeErConfig_Visible(DtmMethodArgument arg)
		{
			return (EndOfProbeErConfig_ErVisible(arg) && IsFlexRevision2(arg) && arg.Context.CommunicationPossible);
		}

		/// <summary>
		/// The two medium branches cannot both match, because MediumType holds one value. The note
		/// shows whenever the active medium's application list is set to its demonstration entry.
		/// </summary>
		[DtmFunction("Notiz für Demonstrationsmode anzeigen")]
		[UsedVariables("MediumType,ApplicationTypeLiquids,ApplicationTypeSolids")]
		[UsedFunctions("")]
		public bool DemonstrationNoteVisible(DtmMethodArgument arg)
		{
			bool isVisible = false;
			if (arg.Variables.GetVariable("MediumType").ValueInt == (int)MediumTypeEnumeration.MediumTypeEnum.Liquid
				&& arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt == (int)ApplicationTypeEnumeration.ApplicationTypeLiquidsEnum.Demonstration
			   )
			{
				isVisible = true;
			}
			if (arg.Variables.GetVariable("MediumType").ValueInt == (int)MediumTypeEnumeration.MediumTypeEnum.Solids
				&& arg.Variables.GetVariable("ApplicationTypeSolids").ValueInt == (int)ApplicationTypeEnumeration.ApplicationTypeSolidsEnum.Demonstration
			   )
			{
				isVisible = true;
			}
			return isVisible;
		}

		/// <summary>
		/// Starts out visible and is hidden by either condition: a SIL approval, or ApprovalWhg
		/// equal to 1. Both are checked even after the first has already hidden it, which does not
		/// change the outcome.
		/// </summary>
		[DtmFunction("sichtbar, wenn nicht SIL u. nicht WHG")]
		[UsedVariables("ApprovalWhg")]
		[UsedFunctions("IsSIL")]
		public bool IsNotSILandNotWHG(DtmMethodArgument arg)
		{
			bool retVal = true;
			if (IsSIL(arg))
			{
				retVal = false;
			}
			if (arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)
			{
				retVal = false;
			}
			return retVal;
		}

		/// <summary>
		/// A null context gives false before any variable is read. The sub-device id decoded from
		/// the context is then used both for the flex test and for the bus type.
		/// </summary>
		[DtmFunction("gibt an ob Linearisierugsassistent ausgeführt werden kann")]
		[UsedVariables("LinearisationTypeSel")]
		[UsedFunctions("IsFlex")]
		public override bool LinearizationAssistentAvailable(DtmMethodArgument arg)
		{
			bool retVal = false;
			if (arg.Context != null)
			{
				ZalvarenSubDeviceId vs = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

				// Wenn Flex dann neue Berechtigung
				if (IsFlex(vs))
				{
					// LinearisationTypeSel values from 0x80 upward enable the assistant. For
					// example, 0x7F gives false and 0x80 gives true.
					if (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt >= 0x80)
					{
						retVal = true;
					}
					// der Assi ist bei FF nicht verfügbar
					if (vs.BusType == ZalvarenSubDeviceId.BusTypes.ff)
					{
						retVal = false;
					}
				}
                else
                {
                    // Wenn alte Puls dann alte Berechtigung (Zalvaren-Service)
                    if (arg.Context.DtmLicence != (int)LincenseEnumeration.LincenseEnum.ZalvarenDev && arg.Variables.GetVariable("LinearisationTypeSel").ValueInt >= 0x80)
                    {
                        retVal = true;
                    }
                }
			}
			return retVal;
		}

        [DtmFunction("Seite Levelmaster: Übertragungsformat für Messwert 2 sichtbar")]
        [UsedVariables("ModbusSettings_LevelmasterNumberOfFloats")]
        [UsedFunctions("")]
        public bool LevelmasterFloat2DecimalPlacesVisible(DtmMethodArgument arg)
        {
            bool result = false;
            if (arg.Variables.GetVariable("ModbusSettings_LevelmasterNumberOfFloats").ValueInt == 2)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// The channel type and the unit text shown for DeviceUnit choose the parameter set for
        /// this flow structure. The field is visible when that set contains a parameter named
        /// exactly "ApproachWidth". An empty set gives false. The siblings below repeat this
        /// lookup, each for its own parameter name.
        /// </summary>
        [DtmFunction("Sichtbarkeit für FlowMcertApproachWidth ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public bool FlowMcertApproachWidthVisible(DtmMethodArgument arg)
        {
            int channelType = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            // The unit index is turned into its text through the unit table selected for this
            // device type. The parameter list is keyed by that text, not by the index.
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string unit = unitList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
            foreach (McertParameter parameter in McertDefinitions.GetParameterList(channelType, unit))
            {
                if (parameter.Name == "ApproachWidth")
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same parameter-set lookup as the approach width check, matching "CrestHeight".
        /// </summary>
        [DtmFunction("Sichtbarkeit für FlowMcertCrestHeight ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public bool FlowMcertCrestHeightVisible(DtmMethodArgument arg)
        {
            int channelType = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string unit = unitList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
            foreach (McertParameter parameter in McertDefinitions.GetParameterList(channelType, unit))
            {
                if (parameter.Name == "CrestHeight")
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same lookup, matching "CrestLength".
        /// </summary>
        [DtmFunction("Sichtbarkeit für FlowMcertCrestLength ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public bool FlowMcertCrestLengthVisible(DtmMethodArgument arg)
        {
            int channelType = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string unit = unitList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
            foreach (McertParameter parameter in McertDefinitions.GetParameterList(channelType, unit))
            {
                if (parameter.Name == "CrestLength")
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same lookup, matching "CrestWidth".
        /// </summary>
        [DtmFunction("Sichtbarkeit für FlowMcertCrestWidth ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public bool FlowMcertCrestWidthVisible(DtmMethodArgument arg)
        {
            int channelType = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string unit = unitList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
            foreach (McertParameter parameter in McertDefinitions.GetParameterList(channelType, unit))
            {
                if (parameter.Name == "CrestWidth")
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same lookup, matching "HumpHeight".
        /// </summary>
        [DtmFunction("Sichtbarkeit für FlowMcertHumpHeight ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public bool FlowMcertHumpHeightVisible(DtmMethodArgument arg)
        {
            int channelType = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string unit = unitList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
            foreach (McertParameter parameter in McertDefinitions.GetParameterList(channelType, unit))
            {
                if (parameter.Name == "HumpHeight")
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same lookup, matching "NotchAngle".
        /// </summary>
        [DtmFunction("Sichtbarkeit für FlowMcertNotchAngle ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public bool FlowMcertNotchAngleVisible(DtmMethodArgument arg)
        {
            int channelType = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string unit = unitList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
            foreach (McertParameter parameter in McertDefinitions.GetParameterList(channelType, unit))
            {
                if (parameter.Name == "NotchAngle")
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same lookup, matching "Slope".
        /// </summary>
        [DtmFunction("Sichtbarkeit für FlowMcertSlope ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public bool FlowMcertSlopeVisible(DtmMethodArgument arg)
        {
            int channelType = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string unit = unitList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
            foreach (McertParameter parameter in McertDefinitions.GetParameterList(channelType, unit))
            {
                if (parameter.Name == "Slope")
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same lookup, matching "ThroatLength".
        /// </summary>
        [DtmFunction("Sichtbarkeit für FlowMcertThroatLength ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public bool FlowMcertThroatLengthVisible(DtmMethodArgument arg)
        {
            int channelType = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string unit = unitList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
            foreach (McertParameter parameter in McertDefinitions.GetParameterList(channelType, unit))
            {
                if (parameter.Name == "ThroatLength")
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same lookup, matching "ThroatWidth". The comparison is an exact, case-sensitive string
        /// match.
        /// </summary>
        [DtmFunction("Sichtbarkeit für FlowMcertThroatWidth ermitteln")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public bool FlowMcertThroatWidthVisible(DtmMethodArgument arg)
        {
            int channelType = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string unit = unitList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
            foreach (McertParameter parameter in McertDefinitions.GetParameterList(channelType, unit))
            {
                if (parameter.Name == "ThroatWidth")
                {
                    return true;
                }
            }
            return false;
        }

		/// <summary>
		/// The selection can be seen only while no simulation is active. Any non-null name from the
		/// active simulation lookup hides it.
		/// </summary>
		[DtmFunction("gibt an ob Simulation läuft")]
		[UsedVariables("")]
		[UsedFunctions("GetParNameSimulationEnableValues")]
		public override bool SimulationMeasuredValueSelectionVisible(DtmMethodArgument arg)
		{
            return GetActiveSimulationName(arg) == null;
		}

		/// <summary>
		/// Three independent checks can each force the gas-phase choice off, and none of them can
		/// switch it back on. The coax reference probe blocks both interface applications. The
		/// cable or rod reference probes block only the interface-with-gas-phase application. A
		/// locked application blocks it in every case.
		/// </summary>
		[DtmFunction("Fix auf Nein, wenn ein bestimmter Sondentyp 'Coax_dia_42x16mm_HT_Ref' und Anwendung Trennschicht")]
		[UsedVariables("ApplicationTypeLiquids")]
		[UsedFunctions("ProbeTypeCoaxRef,ProbeTypeCableRef,ApplicationNotLocked")]
		public bool OverlappedGasPhaseEnabled(DtmMethodArgument arg)
		{
			bool retVal = true;
			if (ProbeTypeCoaxRef(arg) && (
				    arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt == (int)ApplicationTypeEnumeration.ApplicationTypeLiquidsEnum.Interface
				 || arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt == (int)ApplicationTypeEnumeration.ApplicationTypeLiquidsEnum.InterfaceGasphase)
			   )
			{
				retVal = false;
			}
			if (ProbeTypeCableRef(arg) && 
				arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt == (int)ApplicationTypeEnumeration.ApplicationTypeLiquidsEnum.InterfaceGasphase)
			{
				retVal = false;
			}
			if (!ApplicationNotLocked(arg))
			{
				retVal = false;
			}
			return retVal;
		}

		/// <summary>
		/// Needs an online connection and ProbeLenCalcAuto set to 1. Offline the button stays
		/// disabled whatever the variable holds.
		/// </summary>
		[DtmFunction("Knopf für Sondenlänge automatisch bestimmen freigeben")]
		[UsedVariables("ProbeLenCalcAuto")]
		[UsedFunctions("IsOnline")]
		public bool ProbeLenCalcAutoEnabled(DtmMethodArgument arg)
		{
			bool isEnabled = false;
			if (IsOnline(arg) && arg.Variables.GetVariable("ProbeLenCalcAuto").ValueInt == 1)
			{
				isEnabled = true;
			}
			return isEnabled;
		}

		/// <summary>
		/// Outside the assistant, the result is just whether the application is unlocked. Inside
		/// the assistant, the listed probe codes also lock the medium. A missing ProbeFlex_Type
		/// variable keeps the application-lock result.
		/// </summary>
		[DtmFunction("Bei speziellen Sondentypen darf das Medium nicht verändert werden")]
		[UsedVariables("ProbeFlex_Type")]
		[UsedFunctions("ApplicationNotLocked")]
		public bool MediumNotLocked(DtmMethodArgument arg)
		{
			bool retVal = true;
			retVal = ApplicationNotLocked(arg);
			if (arg.AssistantMode)
			{
				InstanceVariable probeType = arg.Variables.GetVariable("ProbeFlex_Type");
				if (probeType != null)
				{
					switch (probeType.ValueInt)
					{
						// These codes include every code of the cable reference group (6, 104,
						// 105, 110, 111), the centring-weight group (100, 107) and the coated
						// bulk-solids group (115, 116). The coated food group and the coax codes
						// are not in the list.
						case 0:
						case 4:
						case 6:
						case 100:
						case 101:
						case 104:
						case 105:
						case 106:
						case 107:
						case 110:
						case 111:
						case 112:
						case 114:
						case 115:
						case 116:
						case 117:
							retVal = false;
							break;
					}
				}
			}
			return retVal;
		}

        /// <summary>
        /// ApprovalSil is read as text and counts as SIL only when it equals "1". The
        /// non-short-circuit | evaluates both operands. Interface applications are always enabled.
        /// Other applications are disabled in the assistant or under SIL.
        /// </summary>
        [DtmFunction("Liste Enablen, wenn mehr als ein Eintrag verfügbar ist")]
        [UsedVariables("ApprovalSil")]
        [UsedFunctions("IsInterfaceApp")]
        public bool DeviceVariableCodeForPVEnabled(DtmMethodArgument arg)
        {
            bool retVal = true;
            bool sil = (arg.Variables.GetVariable("ApprovalSil").ValueStr == "1") ? true : false;
            if (!IsInterfaceApp(arg) && ((arg.AssistantMode) | (sil)))
            {
                retVal = false;
            }
            return retVal;
        }
        /// <summary>
        /// Preselections 3 and 4 lock the unit. Together with the min/max rule below, preselection
        /// 4 locks both the unit and the range, 3 locks only the unit, and 2 locks only the range.
        /// </summary>
        [DtmFunction("Editierbarkeit der Einheit bei Durchflussmessung auf Seite Skalierung im Inbetriebnahmeassistent")]
        [UsedVariables("FlowOpenChannelTypePreselection")]
        [UsedFunctions("")]
        public bool FlowScaleUnitEnabled(DtmMethodArgument arg)
        {
            bool retVal = true;
            int preselect = arg.Variables.GetVariable("FlowOpenChannelTypePreselection").ValueInt;
            if ((preselect == 3) || (preselect == 4))
            {
                retVal = false;
            }
            return retVal;
        }
        /// <summary>
        /// Preselections 2 and 4 lock the min/max range. Every other preselection, including 3,
        /// leaves it editable.
        /// </summary>
        [DtmFunction("Editierbarkeit des Min.-/Max. Wertes bei Durchflussmessung auf Seite Skalierung im Inbetriebnahmeassistent")]
        [UsedVariables("FlowOpenChannelTypePreselection")]
        [UsedFunctions("")]
        public bool FlowScaleMinMaxEnabled(DtmMethodArgument arg)
        {
            bool retVal = true;
            int preselect = arg.Variables.GetVariable("FlowOpenChannelTypePreselection").ValueInt;
            if ((preselect == 2) || (preselect == 4))
            {
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Groups probe codes 200, 201, 202 and 204. Code 203 is deliberately handled by the
        /// reference group below, so the two groups never overlap. A missing variable gives false,
        /// as in every probe-type check here.
        /// </summary>
        [DtmFunction("Sondentyp Koaxialsonden")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public bool ProbeTypeCoax(DtmMethodArgument arg)
        {
            bool probeTypeCoax = false;
            InstanceVariable valProbeType = arg.Variables.GetVariable("ProbeFlex_Type");
            if (valProbeType != null)
            {
                switch (valProbeType.ValueInt)
                {
                    case 200:
                    case 201:
                    case 202:
                    case 204:
                        probeTypeCoax = true;
                        break;
                }
            }
            return probeTypeCoax;
        }

        /// <summary>
        /// Matches the single code 203. It is used in several places above to exclude this probe
        /// from permittivity inputs and from the gas-phase choice.
        /// </summary>
        [DtmFunction("Sondentyp Koaxialsonden mit Referenz")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public bool ProbeTypeCoaxRef(DtmMethodArgument arg)
        {
            bool probeTypeCoaxRef = false;
            InstanceVariable valProbeType = arg.Variables.GetVariable("ProbeFlex_Type");
            if (valProbeType != null && valProbeType.ValueInt == 203)
            {
                probeTypeCoaxRef = true;
            }
            return probeTypeCoaxRef;
        }

        /// <summary>
        /// Codes 100 and 107. Both also appear in the medium lock list above.
        /// </summary>
        [DtmFunction("Sondentyp Seilsonden mit Zentriergewichten")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public bool ProbeTypeCableCw(DtmMethodArgument arg)
        {
            bool probeTypeCableCw = false;
            InstanceVariable valProbeType = arg.Variables.GetVariable("ProbeFlex_Type");
            if (valProbeType != null)
            {
                switch (valProbeType.ValueInt)
                {
                    case 100:
                    case 107:
                        probeTypeCableCw = true;
                        break;
                }
            }
            return probeTypeCableCw;
        }
        /// <summary>
        /// Codes 6, 104, 105, 110 and 111. This group is excluded from the ER value, the ER list
        /// and the calculate buttons.
        /// </summary>
        [DtmFunction("Sondentyp Stab/Seilsonden mit Referenz")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public bool ProbeTypeCableRef(DtmMethodArgument arg)
        {
            bool probeTypeCableRef = false;
            InstanceVariable valProbeType = arg.Variables.GetVariable("ProbeFlex_Type");
            if (valProbeType != null)
            {
                switch (valProbeType.ValueInt)
                {
                    case 6:
                    case 104:
                    case 105:
                    case 110:
                    case 111:
                       probeTypeCableRef = true;
                        break;
                }
            }
            return probeTypeCableRef;
        }

        /// <summary>
        /// Codes 2 and 113. This group is what lets flex devices show the pipe diameter.
        /// </summary>
        [DtmFunction("Sondentyp Beschichtete Sonden Food/Pharma")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public bool ProbeTypeCoated(DtmMethodArgument arg)
        {
            bool probeTypeCoated = false;
            InstanceVariable valProbeType = arg.Variables.GetVariable("ProbeFlex_Type");
            if (valProbeType != null)
            {
                switch (valProbeType.ValueInt)
                {
                    case 2:
                    case 113:
                        probeTypeCoated = true;
                        break;
                }
            }
            return probeTypeCoated;
        }
        /// <summary>
        /// Codes 115 and 116. No other group shown here contains them.
        /// </summary>
        [DtmFunction("Sondentyp Beschichtete Schüttgutsonden")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public bool ProbeTypeCableCoated(DtmMethodArgument arg)
        {
            bool probeTypeCableCoated = false;
            InstanceVariable valProbeType = arg.Variables.GetVariable("ProbeFlex_Type");
            if (valProbeType != null)
            {
                switch (valProbeType.ValueInt)
                {
                    case 115:
                    case 116:
                        probeTypeCableCoated = true;
                        break;
                }
            }
            return probeTypeCableCoated;
        }

        /// <summary>
        /// Returns the approval as text: "1" only for one exact DeviceTypeId string, and "0" for
        /// every other id.
        /// </summary>
        [DtmFunction("Defaultwert abhängig von der DeviceTypeId setzen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string DefaultApprovalSil(DtmMethodArgument arg)
        {
            string retVal = "0";
            if (arg.Context.DeviceTypeId == "31181")
            {
                retVal = "1";
            }
            return retVal;
        }

        /// <summary>
        /// Only flex devices accept the value, and an empty message is rejected with false. On
        /// success the text is written unparsed into ProbeFlex_Length and the variable is flagged
        /// as changed offline, so it is treated as a pending edit.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ProbeFlex_Length")]
        [UsedFunctions("")]
        public bool SaveProbeFlexLength(DtmMethodArgument arg, String messageData)
        {
            bool success = false;
            if (IsFlex(arg.Context.DeviceTypeId) && (messageData != ""))
            {
                arg.Variables.GetVariable("ProbeFlex_Length").ValueStr = messageData;
                arg.Variables.GetVariable("ProbeFlex_Length").SetOfflineChanged();
                success = true;
            }
            return success;
        }

        [DtmFunction("Parameteranpassung (für neue Parameter)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override void ParameterInitCustomization(DtmContext context, InstanceVariables devData, Parameters parList)
        {
        }

		/// <summary>
		/// The returned names start with the items from the simulation value list, followed by the
		/// device family's fixed enable/value pairs. Pulse devices get four fixed names, and flex
		/// devices get twelve, covering level and interface. A device that is neither gets an empty
		/// array.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("SimulationValuesList,IsFlex")]
		private String[] DynVariablesListForSimulation(DtmMethodArgument arg)
		{
			ArrayList list = new ArrayList();
			if (IsPuls(arg.Context.DeviceTypeId))
			{
				foreach (SimulationItem item in SimulationValuesList(arg))
				{
					list.Add(item.Name);
				}
				list.Add("SimulationPercent_Enable");
				list.Add("SimulationPercent_Value");
				list.Add("SimulationPhysical_Enable");
				list.Add("SimulationPhysical_Value");
			}

			if (IsFlex(arg.Context.DeviceTypeId))
			{
				foreach (SimulationItem item in SimulationValuesList(arg))
				{
					list.Add(item.Name);
				}
				list.Add("Level_SimulationLinPercent_Enable");
				list.Add("Level_SimulationLinPercent_Value");
				list.Add("Level_SimulationPercent_Enable");
				list.Add("Level_SimulationPercent_Value");
				list.Add("Level_SimulationPhysical_Enable");
				list.Add("Level_SimulationPhysical_Value");
				list.Add("Interface_SimulationLinPercent_Enable");
				list.Add("Interface_SimulationLinPercent_Value");
				list.Add("Interface_SimulationPercent_Enable");
				list.Add("Interface_SimulationPercent_Value");
				list.Add("Interface_SimulationPhysical_Enable");
				list.Add("Interface_SimulationPhysical_Value");
			}
			// ArrayList holds untyped objects, so ToArray with the element type is needed to
			// produce a string array instead of an object array.
			return (String[]) list.ToArray(typeof(String));
		}
	}
}
