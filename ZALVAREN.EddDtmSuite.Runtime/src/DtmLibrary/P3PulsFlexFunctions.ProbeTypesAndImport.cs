/*
 * Answers probe-type and device-variant questions for the Puls and Flex device families, builds
 * the selection lists shown in their editors, and moves imported parameter values into new
 * instance variables. Each public function reads only the variables and device context carried by
 * its DtmMethodArgument, so its result changes as soon as the selected probe type, bus type or
 * firmware changes. During import, SpecialImport is called once per variable pair; it either
 * copies a value, renumbers an enumeration, converts a unit, or leaves the new variable unchanged.
 * For the array variables it hands off to SpecialImportArray. The overrides pick parameter names,
 * list entries and 0%/100% scaling points from the measuring type and bus type decoded out of the
 * device type id.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	/// <summary>
	/// Contains the Puls and Flex specific functions.
	/// </summary>
	public partial class P3PulsFlexFunctions : P3Functions
	{
		#region Flex specific functions

		/// <summary>
		/// Returns true, if currently selected probe type is one of the rod 8mm or cable 2mm/4mm types,
		/// but only if IsFlexRevision2 returns true.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("ProbeFlex_Type")]
		[UsedFunctions("IsFlexRevision2")]
		public virtual bool IsProbeTypeCable_dia_4mmVisible(DtmMethodArgument arg)
		{
			bool returnValue = false;

			// The revision check comes first, so on any other revision the result is false
			// whatever probe is selected.
			if (IsFlexRevision2(arg))
			{
				// The stored integer is cast to the enum without a range check, so a value that
				// matches no named member falls through every case and leaves the result false.
				P3PulsFlexFunctions.ProbeTypesFlex probeType = (P3PulsFlexFunctions.ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
				// The rod 8 mm entry and both 2 mm cable variants are accepted here alongside the
				// 4 mm cables, exactly as the summary lists.
				switch (probeType)
				{
					case ProbeTypesFlex.Rod_dia_8mm:
					case ProbeTypesFlex.Cable_dia_2mm_CW:
					case ProbeTypesFlex.Cable_dia_2mm_GW:
					case ProbeTypesFlex.Cable_dia_4mm_CW:
					case ProbeTypesFlex.Cable_dia_4mm_GW:
					case ProbeTypesFlex.Cable_dia_4mm:
						returnValue = true;
						break;
				}
			}

			return returnValue;
		}

		/// <summary>
		/// Returns true if currently selected probe is one the following types:
		///		ProbeTypes.Rod_dia_16mm
		///		ProbeTypes.Cable_dia_6mm_solids_GW
		///		ProbeTypes.Cable_dia_11mm_coated_GW
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("ProbeFlex_Type")]
		[UsedFunctions("")]
		public virtual bool IsProbeTypeGroup2(DtmMethodArgument arg)
		{
			bool returnValue = false;

			// Same unchecked cast as the other group tests; only the three listed members give
			// true.
			P3PulsFlexFunctions.ProbeTypesFlex probeType = (P3PulsFlexFunctions.ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
			switch (probeType)
			{
				case ProbeTypesFlex.Rod_dia_16mm:
				case ProbeTypesFlex.Cable_dia_6mm_solids_GW:
				case ProbeTypesFlex.Cable_dia_11mm_coated_GW:
					returnValue = true;
					break;
			}

			return returnValue;
		}

		/// <summary>
		/// Returns true if currently selected probe is one the following types:
		///		ProbeTypes.Cable_dia_4mm_solids_GW
		///		ProbeTypes.Cable_dia_6mm_coated_GW
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("ProbeFlex_Type")]
		[UsedFunctions("")]
		public virtual bool IsProbeTypeGroup3(DtmMethodArgument arg)
		{
			bool returnValue = false;

			P3PulsFlexFunctions.ProbeTypesFlex probeType = (P3PulsFlexFunctions.ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
			// An if is enough here because the group has only two members.
			if (probeType == ProbeTypesFlex.Cable_dia_4mm_solids_GW ||
				probeType == ProbeTypesFlex.Cable_dia_6mm_coated_GW)
			{
				returnValue = true;
			}

			return returnValue;
		}

		/// <summary>
		/// Returns true if currently selected probe is one the following types:
		///		ProbeTypes.Rod_dia_16mm_HT
		///		ProbeTypes.Cable_dia_2mm_CW_HT
		///		ProbeTypes.Cable_dia_2mm_GW_HT
		///		ProbeTypes.Cable_dia_4mm_CW_HT
		///		ProbeTypes.Cable_dia_4mm_GW_HT
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("ProbeFlex_Type")]
		[UsedFunctions("")]
		public virtual bool IsProbeTypeGroup4(DtmMethodArgument arg)
		{
			bool returnValue = false;

			// Group 4 holds only the HT variants; the matching "_Ref" variants are tested
			// separately by IsProbeTypeGroup5, so neither group contains a member of the other.
			P3PulsFlexFunctions.ProbeTypesFlex probeType = (P3PulsFlexFunctions.ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
			switch (probeType)
			{
				case ProbeTypesFlex.Rod_dia_16mm_HT:
				case ProbeTypesFlex.Cable_dia_2mm_CW_HT:
				case ProbeTypesFlex.Cable_dia_2mm_GW_HT:
				case ProbeTypesFlex.Cable_dia_4mm_CW_HT:
				case ProbeTypesFlex.Cable_dia_4mm_GW_HT:
					returnValue = true;
					break;
			}

			return returnValue;
		}

		/// <summary>
		/// Returns true if currently selected probe is one the following types:
		///		ProbeTypes.Rod_dia_16mm_HT_Ref
		///		ProbeTypes.Cable_dia_2mm_CW_HT_Ref
		///		ProbeTypes.Cable_dia_2mm_GW_HT_Ref
		///		ProbeTypes.Cable_dia_4mm_CW_HT_Ref
		///		ProbeTypes.Cable_dia_4mm_GW_HT_Ref
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("ProbeFlex_Type")]
		[UsedFunctions("")]
		public virtual bool IsProbeTypeGroup5(DtmMethodArgument arg)
		{
			bool returnValue = false;

			// Only the "_Ref" variants match, so a plain HT probe gives false here even though it
			// gives true in IsProbeTypeGroup4.
			P3PulsFlexFunctions.ProbeTypesFlex probeType = (P3PulsFlexFunctions.ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
			switch (probeType)
			{
				case ProbeTypesFlex.Rod_dia_16mm_HT_Ref:
				case ProbeTypesFlex.Cable_dia_2mm_CW_HT_Ref:
				case ProbeTypesFlex.Cable_dia_2mm_GW_HT_Ref:
				case ProbeTypesFlex.Cable_dia_4mm_CW_HT_Ref:
				case ProbeTypesFlex.Cable_dia_4mm_GW_HT_Ref:
					returnValue = true;
					break;
			}

			return returnValue;
		}

		/// <summary>
		/// Returns true if currently selected probe type has the value 1
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("ProbeFlex_Type")]
		[UsedFunctions("")]
		public virtual bool IsProbeTypeGroup6(DtmMethodArgument arg)
		{
			bool returnValue = false;

			// Groups 6 to 14 compare the raw integer rather than an enum member, so each of them
			// is true for exactly one stored value.
			if (arg.Variables.GetVariable("ProbeFlex_Type").ValueInt == 1)
			{
				returnValue = true;
			}

			return returnValue;
		}

		/// <summary>
		/// Returns true if currently selected probe type has the value 2
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("ProbeFlex_Type")]
		[UsedFunctions("")]
		public virtual bool IsProbeTypeGroup7(DtmMethodArgument arg)
		{
			bool returnValue = false;

			if (arg.Variables.GetVariable("ProbeFlex_Type").ValueInt == 2)
			{
				returnValue = true;
			}

			return returnValue;
		}

		/// <summary>
		/// Returns true if currently selected probe type has the value 3
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("ProbeFlex_Type")]
		[UsedFunctions("")]
		public virtual bool IsProbeTypeGroup8(DtmMethodArgument arg)
		{
			bool returnValue = false;

			if (arg.Variables.GetVariable("ProbeFlex_Type").ValueInt == 3)
			{
				returnValue = true;
			}

			return returnValue;
		}

		/// <summary>
		/// Returns true if currently selected probe type has the value 113
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("ProbeFlex_Type")]
		[UsedFunctions("")]
		public virtual bool IsProbeTypeGroup9(DtmMethodArgument arg)
		{
			bool returnValue = false;

			// The same raw comparison as groups 6 to 8, this time against 113.
			if (arg.Variables.GetVariable("ProbeFlex_Type").ValueInt == 113)
			{
				returnValue = true;
			}

			return returnValue;
		}

		/// <summary>
		/// Returns true if currently selected probe type has the value 200
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("ProbeFlex_Type")]
		[UsedFunctions("")]
		public virtual bool IsProbeTypeGroup10(DtmMethodArgument arg)
		{
			bool returnValue = false;

			// Groups 10 to 14 test the consecutive values 200 to 204, one value per method.
			if (arg.Variables.GetVariable("ProbeFlex_Type").ValueInt == 200)
			{
				returnValue = true;
			}

			return returnValue;
		}

		/// <summary>
		/// Returns true if currently selected probe type has the value 201
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("ProbeFlex_Type")]
		[UsedFunctions("")]
		public virtual bool IsProbeTypeGroup11(DtmMethodArgument arg)
		{
			bool returnValue = false;

			if (arg.Variables.GetVariable("ProbeFlex_Type").ValueInt == 201)
			{
				returnValue = true;
			}

			return returnValue;
		}

		/// <summary>
		/// Returns true if currently selected probe type has the value 202
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("ProbeFlex_Type")]
		[UsedFunctions("")]
		public virtual bool IsProbeTypeGroup12(DtmMethodArgument arg)
		{
			bool returnValue = false;

			if (arg.Variables.GetVariable("ProbeFlex_Type").ValueInt == 202)
			{
				returnValue = true;
			}

			return returnValue;
		}

		/// <summary>
		/// Returns true if currently selected probe type has the value 203
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("ProbeFlex_Type")]
		[UsedFunctions("")]
		public virtual bool IsProbeTypeGroup13(DtmMethodArgument arg)
		{
			bool returnValue = false;

			if (arg.Variables.GetVariable("ProbeFlex_Type").ValueInt == 203)
			{
				returnValue = true;
			}

			return returnValue;
		}

		/// <summary>
		/// Returns true if currently selected probe type has the value 204
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("ProbeFlex_Type")]
		[UsedFunctions("")]
		public virtual bool IsProbeTypeGroup14(DtmMethodArgument arg)
		{
			bool returnValue = false;

			if (arg.Variables.GetVariable("ProbeFlex_Type").ValueInt == 204)
			{
				returnValue = true;
			}

			return returnValue;
		}

		/// <summary>
		/// Liste für die bekannten Eigenschaften des oberen Mediums (bei Trennschicht)
		/// </summary>
		[DtmFunction("Liste für die bekannten Eigenschaften des oberen Mediums (bei Trennschicht)")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList()]
		public SelectionList ERCharacteristicsList(DtmMethodArgument arg)
		{
			// The list always has two entries with the fixed keys "0" and "1"; only their display
			// texts come from the dictionary.
			SelectionList list = new SelectionList();
			list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editorA_sId_120104_163400")));
			list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editorA_sId_120104_163446")));
			return list;
		}

		/// <summary>
		/// Liste für die bekannten Eigenschaften des oberen Mediums (bei Trennschicht)
		/// </summary>
		[DtmFunction("Liste für die bekannten Eigenschaften des oberen Mediums (bei Trennschicht)")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList()]
		public SelectionList EndOfProbeDecissionMode_ModeList(DtmMethodArgument arg)
		{
			SelectionList list = new SelectionList();
			list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("31164")));
			list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("31310")));
			// Entries "0" and "1" are always present, while entry "2" is offered only when
			// IsNotSIL returns true. For example, a SIL device gets a two-entry list.
			if (IsNotSIL(arg))
			{
				list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("editorA_sId_533")));
			}
			return list;
		}

		#endregion Flex specific functions

		#region P3 DTM export

		/// <summary>
		/// Überträgt einen importierten Parameterwert in den neuen Parameter.
		/// Für einige Parameter wird das Format dabei umgerechnet.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("SubDeviceType,DeviceUnit,TubeDiameterUnit")]
		[UsedFunctions("UnitConversionTable.ConvertUnit,UnitList.GetUnitCodeFromHart")]
		private bool SpecialImport(ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable ivOld, ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable ivNew, ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables importP2, DtmMethodArgument arg)
		{
			// Both selectors start at 0 and are only reassigned inside the matching case. Because
			// of that, any old value that has no mapping in a renumbering switch ends up as 0 in
			// the new variable.
			int oldSelected = 0;
			int newSelected = 0;

			try
			{
				// Each case either copies the value and its status, converts it, or does nothing.
				// In the do-nothing cases the new variable keeps whatever it held before the call.
				switch (ivOld.ID)
				{
					case "DeviceType":
					// DeviceType and every ID without its own case get a plain string copy of both
					// value and status.
					default:
						ivNew.ValueStr = ivOld.ValueStr;
						ivNew.Status = ivOld.Status;
						break;
					case "PaSkalFormat":
						ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId subDev = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId(importP2.GetVariable("SubDeviceType").ValueStr);
						// The formatting value is only taken over for a pb sub-device with a
						// non-empty old value. In every other case ivNew is left untouched.
						if (ivOld.ValueStr != "" && subDev.BusType == ZalvarenSubDeviceId.BusTypes.pb)
						{
							ivNew.ValueStr = ivOld.ValueStr;
							ivNew.Status = ivOld.Status;
						}
						break;
					case "ScalingFormat":
						subDev = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId(importP2.GetVariable("SubDeviceType").ValueStr);
						// This is the opposite bus test to PaSkalFormat: the value is copied for
						// every bus type except pb.
						if (ivOld.ValueStr != "" && subDev.BusType != ZalvarenSubDeviceId.BusTypes.pb)
						{
							ivNew.ValueStr = ivOld.ValueStr;
							ivNew.Status = ivOld.Status;
						}
						break;

					case "FfTbOffset":
						subDev = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId(importP2.GetVariable("SubDeviceType").ValueStr);
						// Only an ff sub-device takes over this offset; for pb the PaTbOffset case
						// below does the same job.
						if (ivOld.ValueStr != "" && subDev.BusType == ZalvarenSubDeviceId.BusTypes.ff)
						{
							ivNew.ValueStr = ivOld.ValueStr;
							ivNew.Status = ivOld.Status;
						}
						break;
					case "PaTbOffset":
						subDev = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId(importP2.GetVariable("SubDeviceType").ValueStr);
						if (ivOld.ValueStr != "" && subDev.BusType == ZalvarenSubDeviceId.BusTypes.pb)
						{
							ivNew.ValueStr = ivOld.ValueStr;
							ivNew.Status = ivOld.Status;
						}
						break;
					case "CurrentMinSel":
						// The selection index shifts down by one, so an old value of 4 becomes 3.
						ivNew.ValueInt = ivOld.ValueInt - 1;
						ivNew.Status = ivOld.Status;
						break;
					case "CurrentMaxSel":
						// The selection index shifts down by three, so an old value of 5 becomes
						// 2.
						ivNew.ValueInt = ivOld.ValueInt - 3;
						ivNew.Status = ivOld.Status;
						break;
					case "VesselLiquidSel":
						// P3 dtm Format needs to be converted to P2 format
						oldSelected = ivOld.ValueInt;
						// 1=Basin have been converted
						// 2=Gutter => 5=Gutter
						// 3=Flume => 6=Flume
						// 4=Flume => 3=Flume
						// 5=River => 3=Flume
						switch (oldSelected)
						{
							case 1:
								newSelected = 0;
								break;
							case 2:
								newSelected = 5;
								break;
							case 3:
								newSelected = 6;
								break;
							case 4:
								newSelected = 3;
								break;
							case 5:
								newSelected = 3;
								break;
						}
						// Worked case: an old value of 4 or 5 both become 3. An old value of 0 or
						// 6 matches no case and becomes 0.
						ivNew.ValueInt = newSelected;
						ivNew.Status = ivOld.Status;
						break;
					case "VesselSolidSel":
						// P3 dtm Format needs to be converted to P2 format
						oldSelected = ivOld.ValueInt;
						// 1=Silo have been converted
						// 2=Hopper => 1=Hopper
						switch (oldSelected)
						{
							case 1:
								newSelected = 0;
								break;
							case 2:
								newSelected = 1;
								break;
						}
						// An old value of 2 becomes 1. Old 1 and every unmapped value become 0.
						ivNew.ValueInt = newSelected;
						ivNew.Status = ivOld.Status;
						break;
					case "TubeDiameter":
						// Both units are read from the imported variable set importP2, not from
						// the container of ivOld, so those two variables must already be present
						// there.
						int deviceUnit = importP2.GetVariable("DeviceUnit").ValueInt;
						int tubeDiameterUnit = importP2.GetVariable("TubeDiameterUnit").ValueInt;
						// The diameter is converted from its own unit into the device unit before
						// it is stored as a double.
						ivNew.ValueDbl = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(ivOld.ValueDbl, tubeDiameterUnit, deviceUnit);
						ivNew.Status = ivOld.Status;
						break;
					case "CurrentModeSel":
						// P3 dtm Format needs to be converted to P2 format
						oldSelected = ivOld.ValueInt;
						// 33 have been converted
						// 35 => 1
						switch (oldSelected)
						{
							case 33:
								newSelected = 0;
								break;
							case 35:
								newSelected = 1;
								break;
						}
						// Only 33 and 35 are mapped explicitly; 35 becomes 1, and 33 or any other
						// value becomes 0.
						ivNew.ValueInt = newSelected;
						ivNew.Status = ivOld.Status;
						break;
					case "LinTabX":
						// The whole value is copied as a string first; SpecialImportArray then
						// overwrites the values element by element when both variables are arrays.
						ivNew.ValueStr = ivOld.ValueStr;
						ivNew.Status = ivOld.Status;
						SpecialImportArray(ivOld, ivNew, importP2, arg);
						break;
					case "LinTabY":
						ivNew.ValueStr = ivOld.ValueStr;
						ivNew.Status = ivOld.Status;
						SpecialImportArray(ivOld, ivNew, importP2, arg);
						break;
					case "CurrentFailureModeSel":
						// P3 dtm Format needs to be converted to P2 format
						oldSelected = ivOld.ValueInt;
						// The mapping here is 1→2, 2→3, 5→1 and 6→0. Values 3, 4 and anything else
						// also end up as 0.
						switch (oldSelected)
						{
							case 1:
								newSelected = 2;
								break;
							case 2:
								newSelected = 3;
								break;
							case 5:
								newSelected = 1;
								break;
							case 6:
								newSelected = 0;
								break;
						}
						ivNew.ValueInt = newSelected;
						ivNew.Status = ivOld.Status;
						break;
					case "ApplicationTypeSel":
						// P3 dtm Format needs to be converted to P2 format
						oldSelected = ivOld.ValueInt;
						// 0=fluid => 1=fluid
						// 1=solid => 0=solid
						switch (oldSelected)
						{
							case 0:
								newSelected = 1;
								break;
							case 1:
								newSelected = 0;
								break;
						}
						// The two values swap: 0 becomes 1 and 1 becomes 0. Any other value falls
						// back to 0.
						ivNew.ValueInt = newSelected;
						ivNew.Status = ivOld.Status;
						break;
					case "MediumLiquidSel":
						// P3 dtm Format needs to be converted to P2 format
						oldSelected = ivOld.ValueInt;
						// 1=default => 0=default
						// 2=diffusing liquid => 1=diffusing liquid
						// 3=flotation liquid => 2=flotation liquid
						switch (oldSelected)
						{
							case 1:
								newSelected = 0;
								break;
							case 2:
								newSelected = 1;
								break;
							case 3:
								newSelected = 2;
								break;
						}
						// The index moves down by one for 1 to 3, so 3 becomes 2. Anything outside
						// that range becomes 0.
						ivNew.ValueInt = newSelected;
						ivNew.Status = ivOld.Status;
						break;
					case "MediumSolidSel":
						// P3 dtm Format needs to be converted to P2 format
						oldSelected = ivOld.ValueInt;
						// 1=uniformly_distributed => 0=uniformly_distributed
						// 2=pack_density_not_constant => 1=pack_density_not_constant
						// 3=pack_density_variable => 2=pack_density_variable
						switch (oldSelected)
						{
							case 1:
								newSelected = 0;
								break;
							case 2:
								newSelected = 1;
								break;
							case 3:
								newSelected = 2;
								break;
						}
						// Same down-by-one mapping as MediumLiquidSel.
						ivNew.ValueInt = newSelected;
						ivNew.Status = ivOld.Status;
						break;
					case "DeviceUnit":
					case "PaFbOutScaleUnit":
					case "PaPrimaryValueUnit":
					case "PaSecondaryValue1Unit":
					case "PaSecondaryValue2Unit":
						// The unit is always copied as a string first. For a pb sub-device with a
						// non-empty old value, the integer is then replaced with the code that
						// GetUnitCodeFromHart returns for the old integer.
						subDev = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId(importP2.GetVariable("SubDeviceType").ValueStr);
						ivNew.ValueStr = ivOld.ValueStr;
						ivNew.Status = ivOld.Status;
						if (ivOld.ValueStr != "" && subDev.BusType == ZalvarenSubDeviceId.BusTypes.pb)
						{
							ivNew.ValueInt = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList.GetUnitCodeFromHart(ivOld.ValueInt, arg.Context);
						}
						break;
					case "DisplayValueSel":
						ivNew.ValueStr = ivOld.ValueStr;
						ivNew.Status = ivOld.Status;
						subDev = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId(importP2.GetVariable("SubDeviceType").ValueStr);
						// Non-pb devices keep the plain string copy made above. Only pb devices
						// with a non-empty value get renumbered.
						if (ivOld.ValueStr != "" && subDev.BusType == ZalvarenSubDeviceId.BusTypes.pb)
						{
							// P3 dtm Format needs to be converted to P2 format
							oldSelected = ivOld.ValueInt;
							// 0=distance_ => 10=distance
							// 1=level => 1=Level
							// 2=percent => 2=Percent
							// 3=fixvalue is no longer present in P3
							// 4=scaledvalue is no longer present in P3
							// 5=current is no longer present in P3
							// 6=current => 7=Current
							// 7=level_linearized => 6=Level Linearized
							switch (oldSelected)
							{
								// Mapping: 0→10, 1→1, 2→2, 6→7, 7→6. Values 3 to 5, or anything
								// else, become 0.
								case 0:
									newSelected = 10;
									break;
								case 1:
									newSelected = 1;
									break;
								case 2:
									newSelected = 2;
									break;
								case 6:
									newSelected = 7;
									break;
								case 7:
									newSelected = 6;
									break;
							}
							ivNew.ValueInt = newSelected;
						}
						break;
				}
			}
			catch
			{
				// Any exception in a conversion, such as a missing SubDeviceType or unit variable,
				// falls back to a plain copy of the string and the status.
				ivNew.ValueStr = ivOld.ValueStr;
				ivNew.Status = ivOld.Status;
			}

			// The result is true on every path, including the catch block, so callers cannot tell
			// a conversion from a fallback copy.
			return true;
		}

		/// <summary>
		/// Convert old array to new array.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		private bool SpecialImportArray(ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable ivOld, ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable ivNew, ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables importP2, DtmMethodArgument arg)
		{
			// If either variable is not an array, nothing is changed here and the string copy made
			// by the caller stands.
			if (ivOld is InstanceVariableArray && ivNew is InstanceVariableArray)
			{
				InstanceVariableArray ivaOld = ivOld as InstanceVariableArray;
				InstanceVariableArray ivaNew = ivNew as InstanceVariableArray;
				int countOld = ivaOld.Variables.Count;
				int countNew = ivaNew.Variables.Count;
				// The loop runs over the new array's length, so any old elements beyond that
				// length are dropped.
				for (int cntNew = 0; cntNew < countNew; cntNew++)
				{
					// Worked case: with 3 old and 5 new elements, indices 0–2 are copied and
					// indices 3–4 are reset.
					if (cntNew < countOld)
					{
						ivaNew.Variables[cntNew].ValueStr = ivaOld.Variables[cntNew].ValueStr;
						ivaNew.Variables[cntNew].Status = ivaOld.Variables[cntNew].Status;
					}
					else
					{
						// Elements the old array lacks are cleared to an empty string and marked
						// as default data, so no value from before the import survives in them.
						ivaNew.Variables[cntNew].ValueStr = "";
						ivaNew.Variables[cntNew].Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.defaultData;
					}
				}
			}
			// Returns true whether or not the two variables were arrays.
			return true;
		}
		#endregion P3 DTM export

		#region override

		/// <summary>
		/// Returns the enum list for the display value.
		/// </summary>
		[DtmFunction("Liste für den Anzeigewert auf Seite Display")]
		[UsedVariables("FirmwareVersion")]
		[UsedFunctions("IsInterfaceApp,CurrentOutput2Visible")]
		[DDExportableList()]
		public override SelectionList DisplayMessgroessen(DtmMethodArgument arg)
		{
			SelectionList list = new SelectionList();

			// Both the bus type and the measuring type are decoded from the device type id in the
			// context, not from the variable set.
			ZalvarenSubDeviceId subdevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			ZalvarenSubDeviceId.BusTypes busType = subdevice.BusType;
			ZalvarenSubDeviceId.MeasuringTypes measType = subdevice.MeasType;

			switch (measType)
			{
				case ZalvarenSubDeviceId.MeasuringTypes.flex:
					{
						bool visible = false;
						// When the maximal list is being generated, the conditional entries are
						// included whatever the device state is, so the list holds every possible
						// key.
						if (arg.GenerateMaxEnumList)
						{
							visible = true;
						}
						else if (IsInterfaceApp(arg))
						{
							visible = true;
						}
						if (visible)
						{
							list.Items.Add(new SelctionListItem("14", arg.Dictionary.Text("editorA_sId_120312_175433")));
							list.Items.Add(new SelctionListItem("15", arg.Dictionary.Text("editorA_sId_120312_175718")));
							list.Items.Add(new SelctionListItem("17", arg.Dictionary.Text("editorA_sId_120312_175627")));
							list.Items.Add(new SelctionListItem("13", arg.Dictionary.Text("editorA_sId_120104_163446")));
							// Key "16" is added only for HART or Modbus devices, even when the
							// maximal list is requested.
							if (IsHart(arg) || IsModbus(arg))
							{
								list.Items.Add(new SelctionListItem("16", arg.Dictionary.Text("editorA_sId_120312_173130")));
							}
							list.Items.Add(new SelctionListItem("18", arg.Dictionary.Text("editorA_sId_120312_175828")));
							list.Items.Add(new SelctionListItem("19", arg.Dictionary.Text("editorA_sId_120312_175900")));
						}
					}
					// The bus-specific entries are appended after any Flex interface entries. For
					// a Flex device, the final list is the interface block followed by the bus
					// block.
					switch (busType)
					{
						case ZalvarenSubDeviceId.BusTypes.hart4L:
						case ZalvarenSubDeviceId.BusTypes.hart2L1:
						case ZalvarenSubDeviceId.BusTypes.hart2L2:
							list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editorA_sId_120313_080055")));
							list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("editorA_sId_120313_080132")));
							list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("editorA_sId_120313_080236")));
							list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editorA_sId_120105_151012")));
							list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("editorA_sId_120313_080202")));
							list.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("editorA_sId_120312_175803")));
							list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("editorB_sId_205")));
							// Key "12" is left out whenever IsInterfaceApp is true, in this bus
							// block and in the pb/ff and Modbus blocks below.
							if (!IsInterfaceApp(arg))
							{
								list.Items.Add(new SelctionListItem("12", arg.Dictionary.Text("editorA_sId_120105_160052")));
							}
							list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("3502")));
							// Key "20" needs either the maximal list or a visible second current
							// output.
							if (arg.GenerateMaxEnumList)
							{
								list.Items.Add(new SelctionListItem("20", arg.Dictionary.Text("editorA_sId_111021_162327")));
							}
							else if (CurrentOutput2Visible(arg))
							{
								list.Items.Add(new SelctionListItem("20", arg.Dictionary.Text("editorA_sId_111021_162327")));
							}
							break;
						// pb and ff share one block here. They also get keys "7" to "9", which the
						// HART block does not offer.
						case ZalvarenSubDeviceId.BusTypes.pb:
						case ZalvarenSubDeviceId.BusTypes.ff:
							list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editorA_sId_120105_151012")));
							list.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("editorA_sId_130121_144033")));
							list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editorA_sId_130121_144114")));
							list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("editorA_sId_130121_144216")));
							list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("editorA_sId_120313_080236")));
							list.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("editorA_sId_120312_175803")));
							if (!IsInterfaceApp(arg))
							{
								list.Items.Add(new SelctionListItem("12", arg.Dictionary.Text("editorA_sId_120105_160052")));
							}
							list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("editorB_sId_205")));
							list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("editorA_sId_429")));
							list.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("editorA_sId_430")));
							list.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("editorA_sId_431")));
							break;
						// The Modbus block is the HART block without keys "4" and "20".
						case ZalvarenSubDeviceId.BusTypes.modbus:
							list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editorA_sId_120313_080055")));
							list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("editorA_sId_120313_080132")));
							list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("editorA_sId_120313_080236")));
							list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editorA_sId_120105_151012")));
							list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("editorA_sId_120313_080202")));
							list.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("editorA_sId_120312_175803")));
							list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("editorB_sId_205")));
							if (!IsInterfaceApp(arg))
							{
								list.Items.Add(new SelctionListItem("12", arg.Dictionary.Text("editorA_sId_120105_160052")));
							}
							break;
					}
					break;
				// For Puls devices only HART, pb and ff get entries, so any other bus type returns
				// an empty list. A measuring type that is neither Flex nor Puls also returns an
				// empty list.
				case ZalvarenSubDeviceId.MeasuringTypes.puls:
					switch (busType)
					{
						case ZalvarenSubDeviceId.BusTypes.hart4L:
						case ZalvarenSubDeviceId.BusTypes.hart2L1:
						case ZalvarenSubDeviceId.BusTypes.hart2L2:
							list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("8")));
							list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("2003")));
							list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("9")));
							list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("11")));
							list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("10")));
							list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("18")));
							break;
						case ZalvarenSubDeviceId.BusTypes.pb:
							list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("8")));
							list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("2003")));
							// The firmware version string is parsed into a composite number so it
							// can be compared with a single threshold.
							DeviceVersionInfo vi = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr, true);
							// Key "10" needs a composite version of at least 4010000, unless the
							// maximal list is being generated.
							if (vi.Composite >= 4010000 || arg.GenerateMaxEnumList)
							{
								list.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("46")));
							}
							list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("47")));
							list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("48")));
							list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("editorA_sId_429")));
							list.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("editorA_sId_430")));
							list.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("editorA_sId_431")));
							break;
						// Unlike pb, the ff block always includes key "10" and has no firmware
						// check.
						case ZalvarenSubDeviceId.BusTypes.ff:
							list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("8")));
							list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("2003")));
							list.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("46")));
							list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("47")));
							list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("48")));
							list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("editorA_sId_429")));
							list.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("editorA_sId_430")));
							list.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("editorA_sId_431")));
							break;
					}
					break;
			}
			// Keys are added in the order shown above, and that order is the order the list is
			// returned in.
			return list;
		}

		/// <summary>
		/// Check whether SubDevice is an Flex device. If yes the Flex specific Variables are used
		/// to read the scaling values.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("Level_Scaling_MinScaledValue,Level_Scaling_MaxScaledValue,MinScaledValue,MaxScaledValue,ScalingUnitSel")]
		[UsedFunctions("IsFlex")]
		public override bool Scaled0And100PercentValues(DtmMethodArgument arg, ref double percent0, ref double percent100, ref int scalingUnit)
		{
			bool returnValue = true;
			// The measuringType local is read here but not used afterwards; the Flex check below
			// works from the device type id instead.
			ZalvarenSubDeviceId subdevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			ZalvarenSubDeviceId.MeasuringTypes measuringType = subdevice.MeasType;

			try
			{
				// For pb the method returns false before any calculation, so percent0, percent100
				// and scalingUnit keep the values the caller passed in.
				if (subdevice.BusType == ZalvarenSubDeviceId.BusTypes.pb)
				{
					returnValue = false; // we can't calc a valid 0% and 100% point based on this device type
				}
				else
				{
					double percentFrom = 0;
					double percentTo = 100;
					double scaledMinValue;
					double scaledMaxValue;

					// choose correct variables
					if (P3PulsFlexFunctions.IsFlex(arg.Context.DeviceTypeId))
					{
						// Flex devices take their scaled range from the level-scaling variables.
						scaledMinValue = arg.Variables.GetVariable("Level_Scaling_MinScaledValue").ValueDbl;
						scaledMaxValue = arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").ValueDbl;
					}
					else
					{
						// All other devices take their scaled range from the generic
						// MinScaledValue and MaxScaledValue.
						scaledMinValue = arg.Variables.GetVariable("MinScaledValue").ValueDbl;
						scaledMaxValue = arg.Variables.GetVariable("MaxScaledValue").ValueDbl;
					}

					// calculate 0% and 100% point
					percent0 = scaledMinValue - ((scaledMaxValue - scaledMinValue) / (percentTo - percentFrom) * percentFrom);
					// Because percentFrom is 0 and percentTo is 100, percent0 equals the scaled
					// minimum and percent100 equals the scaled maximum. For example, min 2 and max
					// 12 give percent0 = 2 − (10/100·0) = 2 and percent100 = 2 + 100·10/100 = 12.
					percent100 = percent0 + 100 * (scaledMaxValue - scaledMinValue) / (percentTo - percentFrom);

					// The unit is read last, so if this lookup throws, the two percent values have
					// already been written when false is returned.
					scalingUnit = arg.Variables.GetVariable("ScalingUnitSel").ValueInt;
				}
			}
			catch (Exception)
			{
				// Any exception, for example from a missing variable, turns the result into false
				// without rethrowing.
				returnValue = false;
			}
			return returnValue;
		}

		/// <summary>
		/// Parametername für Skalierungseinheit abhängig vom 
		/// tatsächlich verwendeten Bustyp zurückgeben.
		/// </summary>
		[DtmFunction("Parametername für Skalierungseinheit abhängig vom Bustyp zurückgeben")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override string GetParNameScalingUnit(DtmMethodArgument arg)
		{
			// Only the bus type and measuring type decide the name; pb and ff each return a fixed
			// function-block parameter name.
			string returnValue = "";
			ZalvarenSubDeviceId subDev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			switch (subDev.BusType)
			{
				case ZalvarenSubDeviceId.BusTypes.pb:
					returnValue = "PA_FB1_OutScale_UnitCode";
					break;
				case ZalvarenSubDeviceId.BusTypes.ff:
					returnValue = "FF_FB1_OutScale_UnitCode";
					break;
				default:
					// For non-fieldbus devices, Puls takes precedence. Flex devices then choose
					// the level or interface scaling name depending on ScalingVisible.
					if (P3PulsFlexFunctions.IsPuls(subDev))
					{
						returnValue = "ScaledValueUnit";
					}
					else if (ScalingVisible(arg))
					{
						// This branch is reached only when the device is not Puls and
						// ScalingVisible is true; otherwise the interface name below is returned.
						returnValue = "Level_Scaling_ScalingUnit";
					}
					else
					{
						returnValue = "Interface_Scaling_ScalingUnit";
					}
					break;
			}
			return returnValue;
		}

		/// <summary>
		/// Parametername für Skalierungsformat abhängig vom 
		/// tatsächlich verwendeten Bustyp zurückgeben.
		/// </summary>
		[DtmFunction("Parametername für Skalierungsformat abhängig vom Bustyp zurückgeben")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override string GetParNameScalingFormat(DtmMethodArgument arg)
		{
			string returnValue = "";
			// The structure mirrors GetParNameScalingUnit, so the unit and format names for one
			// device always come from the same parameter family.
			ZalvarenSubDeviceId subDev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			switch (subDev.BusType)
			{
				case ZalvarenSubDeviceId.BusTypes.pb:
					returnValue = "PA_FB1_OutScale_DecPoint";
					break;
				case ZalvarenSubDeviceId.BusTypes.ff:
					returnValue = "FF_FB1_OutScale_DecPoint";
					break;
				// The decision order is the same as for the unit name: Puls first, then level or
				// interface scaling for the other devices.
				default:
					if (P3PulsFlexFunctions.IsPuls(subDev))
					{
						returnValue = "ScalingFormat";
					}
					else if (ScalingVisible(arg))
					{
						returnValue = "Level_Scaling_DecimalPlacesDisplay";
					}
					else
					{
						returnValue = "Interface_Scaling_DecimalPlacesDisplay";
					}
					break;
			}
			return returnValue;
		}

		#endregion override
	}
}
