/*
 * Builds the selection lists, unit lists and enable flags that a device configuration editor shows
 * for function blocks (FB), input blocks (EB), output blocks (PB) and relay blocks (AB). Most list
 * methods read current variable values through arg.Variables, pick a fixed set of keys in a
 * switch, and add SelctionListItem entries whose captions come from arg.Dictionary or, for units,
 * from UnitList. Several lists are tied to each other through their keys. The keys of
 * SkalierungMessgroesse are the messgroesse cases of SkalierungsMehListe, and the keys of
 * FbOpenChannelTypePreSelectionList are the preselection cases of FbOpenChannelTypeList. Unit
 * lists all pass their code arrays through CheckSiLimited before captions are looked up, so the
 * final list can be shorter than the array chosen in the switch.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System;
using System.Collections.Generic;
using System.Xml.XPath;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public partial class MetScanPrMethods : DtmMethodsBase
	{

		//***************************************************************************************************************
		[DtmFunction()]
		[UsedVariables("FbType,FbApplication,FbOpenChannelType")]
		[UsedFunctions()]
		public SelectionList SensorCharacteristicsUnitList(DtmMethodArgument arg, int application, int openChannelType)
		{
			// Builds the sensor characteristic unit list from the application argument and, for
			// application 0, from the block's FbType value.
			var selectionList = new SelectionList();

			var fbType = arg.Variables.GetVariable("FbType", VarCat.FB, arg.BlockNo).ValueInt;

			// Fallback used whenever no case below replaces it: an application other than 0, 1 or
			// 2, or application 0 with an FbType that is none of Level, Pressure or Generic. It
			// still goes through CheckSiLimited.
			var items = new int[] { 251 };

			switch (application)
			{
				case 0:
					// The FbType integer is cast to the FbApplications enum, so its numeric values
					// must line up with that enum for a case to match.
					switch ((BlockDefFB.FbApplications)fbType)
					{
						case BlockDefFB.FbApplications.Level:

							items = new int[] { 49, 48, 45, 47, 44, 8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13, 39 };

							break;

						case BlockDefFB.FbApplications.Pressure:

							items = new int[] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13, 39 };

							break;

						case BlockDefFB.FbApplications.Generic:
							items = new int[] { 49, 48, 45, 47, 44, 8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13,
								41, 236, 43, 113, 40, 112, 61, 62, 63, 24, 17, 138, 28, 131, 19, 73, 74, 75,
								80, 81, 82, 22, 16, 136, 26, 15, 130, 39, 106, 57, 251, 153, 32, 33, 35 };
							break;
					}

					break;

				case 1:
					// For application 1, openChannelType 9 narrows the list from five codes to two
					// of them.
					if (openChannelType == 9)
					{
						items = new int[] { 45, 44 };
					}
					else
					{
						items = new int[] { 49, 48, 45, 47, 44 };

					}

					break;

				case 2:

					items = new int[] { 49, 48, 45, 47, 44, 8, 7, 11, 12, 237, 6, 4, 5, 1, 2, 13 };
					break;
			}

			// Filtering happens after the case choice and before captions are built, so every list
			// branch above is subject to it.
			items = CheckSiLimited(items, arg);

			// One UnitList is made before the loop and reused for every code.
			var unitConversion = new UnitList(2);

			for (int i = 0; i < items.Length; i++)
			{
				// The key is the unit code as text, so the stored selection is the numeric code
				// rather than its caption.
				selectionList.Items.Add(new SelctionListItem(items[i].ToString(), unitConversion.Unit(items[i])));
			}

			return selectionList;
		}

		//***************************************************************************************************************
		[DtmFunction()]
		[UsedVariables("FbSourceBlock,EbValueSel")]
		[UsedFunctions()]
		public virtual SelectionList FbTypeList(DtmMethodArgument arg)
		{
			// Lists the FB type choices allowed by the EB value that feeds this FB and by the FB's
			// sensor type.
			var selectionList = new SelectionList();

			// FbSourceBlock is stored as a string and parsed to find the EB block index. int.Parse
			// throws if the string is not a whole number or is null.
			var ebBlockIndex = int.Parse(arg.Variables.GetVariable("FbSourceBlock", VarCat.FB, arg.BlockNo).ValueStr);

			// The EB block read here is the source block found above, not arg.BlockNo. Any EB
			// value without a case below leaves the list empty.
			switch ((BlockDefEB.SensorValues)int.Parse(arg.Variables.GetVariable("EbValueSel", VarCat.EB, ebBlockIndex).ValueStr))
			{
				//----------------------------------------
				case BlockDefEB.SensorValues.Phys:
				case BlockDefEB.SensorValues.DistLevelFlex67:
					{
						// The sensor type is read from this FB block's FbSensorType, not from the
						// EB block.
						switch ((BlockDefFB.SensorTypes)int.Parse(arg.Variables.GetVariable("FbSensorType", VarCat.FB, arg.BlockNo).ValueStr))
						{
							case BlockDefFB.SensorTypes.Son:
							case BlockDefFB.SensorTypes.Puls:
							case BlockDefFB.SensorTypes.Flex:
								selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("4331")));	// Level

								// Whether the "8" entry is offered depends on
								// FlowMeasurementAllowed. The same check repeats for each sensor
								// type that can offer it.
								if (FlowMeasurementAllowed(arg))
								{
									selectionList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("57")));	// Open Channel
								}

								break;

							case BlockDefFB.SensorTypes.InterfaceFlex:
								selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("4331")));	// Level

								// Interface sensors offer "5" instead of "8", gated by
								// InterfaceMeasurementAllowed.
								if (InterfaceMeasurementAllowed(arg))
								{
									selectionList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("3517")));
								}

								break;

							case BlockDefFB.SensorTypes.Bar:

								// ApplicationSel is read without a block category. Values 2 and 3
								// both reduce the list to the single "3" entry. Any other value
								// offers "2", "3" and optionally "8".
								if (arg.Variables.GetVariable("ApplicationSel").ValueInt == 2)
								{
									selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("2913")));	// Pressure
								}
								else if (arg.Variables.GetVariable("ApplicationSel").ValueInt == 3)
								{
									selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("2913")));	// Pressure
								}
								else
								{
									selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("4331")));	// Level
									selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("2913")));	// Pressure

									if (FlowMeasurementAllowed(arg))
									{
										selectionList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("57")));	// Open Channel
									}
								}

								break;

							case BlockDefFB.SensorTypes.Cap:
								selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("4331")));	// Level

								if (FlowMeasurementAllowed(arg))
								{
									selectionList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("57")));	// Open Channel
								}

								break;

							case BlockDefFB.SensorTypes.Current:
								// The "1" entry for Current sensors is only added when ApprovalWhg
								// is the string "0". Any other string, including "1", drops it.
								if (arg.Variables.GetVariable("ApprovalWhg").ValueStr == "0")
								{
									selectionList.Items.Add(new SelctionListItem("1",	arg.Dictionary.Text("6072")));													// Generic
								}

								selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("4331")));	// Level
								selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("2913")));	// Pressure

								if (FlowMeasurementAllowed(arg))
								{
									selectionList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("57")));	// Open Channel
								}

								break;

							// Also reached for SensorTypes values not named above, so the list
							// always has at least one entry in this branch.
							default: // no sensor type or one without valid combination found
								selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("4709"))); // Not Defined(FBTypSel)

								break;
						}

						break;
					}

				//----------------------------------------
				case BlockDefEB.SensorValues.Primary:

				case BlockDefEB.SensorValues.Secondary:

				case BlockDefEB.SensorValues.Third:

				case BlockDefEB.SensorValues.Forth:
					// These items use integer keys, while the other branches in this method use
					// string keys.
					selectionList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("6072")));	// Generic Value
					if (FlowMeasurementAllowed(arg))
					{
						selectionList.Items.Add(new SelctionListItem(8, arg.Dictionary.Text("57")));		// Open Channel
					}

					break;

				//----------------------------------------
				case BlockDefEB.SensorValues.Temp:
					// Temperature EB values offer only the "6" type and never the flow option.
					selectionList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("19"))); // Temperature	
					break;

			}

			return selectionList;
		}

		//***************************************************************************************************************
		public SelectionList FbOpenChannelTypePreSelectionList(DtmMethodArgument arg)
		{
			// Five fixed categories whose keys 1 to 5 are the preselection values that
			// FbOpenChannelTypeList switches on.
			var selectionList = new SelectionList();

			selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("Editor1_sId_160301_082614"))); // Standard weir
			selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("Editor1_sId_160301_082630"))); // Standard flume
			selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("Editor1_sId_160301_082644"))); // Channel
			selectionList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("Editor1_sId_160301_082704"))); // Custom flume
			selectionList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("Editor1_sId_160301_082723"))); // Custom weir

			return selectionList;
		}

		//***************************************************************************************************************
		public SelectionList FbOpenChannelTypeList(DtmMethodArgument arg, int preselection)
		{
			// Stays 0 unless the FbType variable exists for this block, so cases 3 and 4 below
			// then add their items.
			var fbType = 0;

			if (arg.Variables.GetVariable("FbType", VarCat.FB, arg.BlockNo) != null)
			{
				// The existence check uses arg.BlockNo, but the value is read as FbSensorType from
				// FB block 1.
				fbType = arg.Variables.GetVariable("FbSensorType", VarCat.FB, 1).ValueInt;		// all FB can only be FB1
			}

			var selectionList = new SelectionList();

			// A preselection outside 1 to 5 returns an empty list.
			switch (preselection)
			{
				case 1:
					// Keys "6", "5", "8" and "3" match keys in Linearisierung, so both lists name
					// the same stored values.
					selectionList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("11062")));	// Rectangular
					selectionList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("11072")));	// Trapezoidal
					selectionList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("3014")));			// V-Notch
					selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("editor2_sId_48")));	// USW
					break;

				case 2:
					selectionList.Items.Add(new SelctionListItem("241", arg.Dictionary.Text("Editor1_sId_160301_082432")));	// Palmer Bowlus
					selectionList.Items.Add(new SelctionListItem("242", arg.Dictionary.Text("Editor1_sId_160301_082450")));	// Parshall
					selectionList.Items.Add(new SelctionListItem("243", arg.Dictionary.Text("Editor1_sId_160301_165558")));	// 0.5d K
					selectionList.Items.Add(new SelctionListItem("244", arg.Dictionary.Text("Editor1_sId_160301_082520")));	// Leopold Lagco
					selectionList.Items.Add(new SelctionListItem("245", arg.Dictionary.Text("Editor1_sId_160301_082532")));	// Neyrpic Crump
					selectionList.Items.Add(new SelctionListItem("246", arg.Dictionary.Text("Editor1_sId_160301_082545")));	// Venturi
					break;

				case 3:
					// With fbType 6 this category is left empty.
					if (fbType != 6)
					{
						selectionList.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("editor2_sId_772")));
					}

					break;

				case 4:
					if (fbType != 6)
					{
						selectionList.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("editor2_sId_771")));
					}

					break;

				case 5:
					// MaxLtCount is read again on every pass and sets how many table entries
					// appear. With 3 the keys are "128", "129" and "130", and the captions use
					// text "6007" with "1", "2" and "3". With 0 or a negative count the list is
					// empty.
					for (int i = 0; i < arg.Variables.GetVariable("MaxLtCount").ValueInt; i++)
					{
						string value = (128 + i).ToString();

						selectionList.Items.Add(new SelctionListItem(value, arg.Dictionary.Text("6007", (i + 1).ToString())));	// LT i (INT32)
					}

					break;
			}

			return selectionList;
		}

		//***************************************************************************************************************
		[DtmFunction("Liste der möglichen Sensormessgrößen eines EBs zur Messstelle definiert durch arg.BlockNo(=FB-Nr!)")]
		[UsedVariables("FbSourceBlock,EbSensorTypeSel,ApplicationSel,ApprovalWhg")]
		[UsedFunctions()]
		public virtual SelectionList EbValueList(DtmMethodArgument arg)
		{
			// Lists the measured values the source EB can deliver, chosen by the EB's sensor type.
			// arg.BlockNo is the FB number and leads to the EB through FbSourceBlock.
			var selectionList = new SelectionList();

			var ebBlockIndex = int.Parse(arg.Variables.GetVariable("FbSourceBlock", VarCat.FB, arg.BlockNo).ValueStr);

			// EbSensorTypeSel is parsed and cast to the FB sensor type enum. Types without a case,
			// such as any value not named below, give an empty list.
			switch ((BlockDefFB.SensorTypes)int.Parse(arg.Variables.GetVariable("EbSensorTypeSel", VarCat.EB, ebBlockIndex).ValueStr))
			{
				case BlockDefFB.SensorTypes.Son:
				case BlockDefFB.SensorTypes.Puls:
				case BlockDefFB.SensorTypes.Flex:
					selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("8")));							// Sensor value
					selectionList.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("6112")));					// Sensor variable1
					selectionList.Items.Add(new SelctionListItem("12", arg.Dictionary.Text("6113")));				// Sensor variable2
					selectionList.Items.Add(new SelctionListItem("13", arg.Dictionary.Text("6114")));					// Sensor variable3
					selectionList.Items.Add(new SelctionListItem("14", arg.Dictionary.Text("6115")));					// Sensor variable4
					break;

				case BlockDefFB.SensorTypes.InterfaceFlex:

					// The first "0" entry for interface sensors depends on this FB's FbApprovalWhg
					// being "0". Without it the list starts at "9".
					if (arg.Variables.GetVariable("FbApprovalWhg", VarCat.FB, arg.BlockNo).ValueStr == "0")
					{
						selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("130")));						// Volume in storage tank
					}

					selectionList.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("editor2_sId_825")));				// Mass in storage tank
					selectionList.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("6112")));						// Sensor variable1
					selectionList.Items.Add(new SelctionListItem("12", arg.Dictionary.Text("6113")));					// Sensor variable2
					selectionList.Items.Add(new SelctionListItem("13", arg.Dictionary.Text("6114")));						// Sensor variable3
					selectionList.Items.Add(new SelctionListItem("14", arg.Dictionary.Text("6115")));						// Sensor variable4
					break;

				case BlockDefFB.SensorTypes.Bar:
					selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("10144")));				// Hydrostatic Pressure

					// The temperature entry "5" needs both conditions: FbApprovalWhg "0" and an
					// ApplicationSel other than 2.
					if ((arg.Variables.GetVariable("FbApprovalWhg", VarCat.FB, arg.BlockNo).ValueStr == "0") &&
						(arg.Variables.GetVariable("ApplicationSel").ValueInt != 2))
					{
						selectionList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("19"))); // Temperature
					}

					selectionList.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("6112")));					// Sensor variable1
					selectionList.Items.Add(new SelctionListItem("12", arg.Dictionary.Text("6113")));				// Sensor variable2
					selectionList.Items.Add(new SelctionListItem("13", arg.Dictionary.Text("6114")));					// Sensor variable3
					selectionList.Items.Add(new SelctionListItem("14", arg.Dictionary.Text("6115")));					// Sensor variable4
					break;

				case BlockDefFB.SensorTypes.Cap:
					selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("176")));					// Capacitance
					selectionList.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("6112")));					// Sensor variable1
					selectionList.Items.Add(new SelctionListItem("12", arg.Dictionary.Text("6113")));				// Sensor variable2
					selectionList.Items.Add(new SelctionListItem("13", arg.Dictionary.Text("6114")));					// Sensor variable3
					selectionList.Items.Add(new SelctionListItem("14", arg.Dictionary.Text("6115")));					// Sensor variable4
					break;

				case BlockDefFB.SensorTypes.Dif:
				// Dif and HART share the four sensor variable entries and have no primary "0"
				// entry.
				case BlockDefFB.SensorTypes.HART:
					selectionList.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("6112")));					// Sensor variable1
					selectionList.Items.Add(new SelctionListItem("12", arg.Dictionary.Text("6113")));				// Sensor variable2
					selectionList.Items.Add(new SelctionListItem("13", arg.Dictionary.Text("6114")));					// Sensor variable3
					selectionList.Items.Add(new SelctionListItem("14", arg.Dictionary.Text("6115")));					// Sensor variable4
					break;

				case BlockDefFB.SensorTypes.Current:
					selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("7059")));					// Output current
					break;

				case BlockDefFB.SensorTypes.Undefined:
					// The key "-1" marks an undefined sensor type instead of a real value.
					selectionList.Items.Add(new SelctionListItem("-1", arg.Dictionary.Text("6071")));				// Sensor type not defined
					break;
			}

			return selectionList;
		}

		//***************************************************************************************************************
		[DtmFunction]
		[UsedVariables()]
		[UsedFunctions()]
		public override SelectionList Linearisierung(DtmMethodArgument arg)
		{
			// Offers the linearisation curves. When CheckIfDifDurchfluss is true the geometric
			// shapes are left out and only linear, the optional "3" entry and the table entries
			// remain.
			var selectionList = new SelectionList();

			if (this.CheckIfDifDurchfluss(arg))
			{
				selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("3003")));	// linear(Level)

				// The "3" entry is offered only when an FbType variable exists for arg.BlockNo.
				// The same test is used in the other branch.
				if (arg.Variables.GetVariable("FbType", VarCat.FB, arg.BlockNo) != null)
				{
					selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("editor2_sId_48")));	// USW
				}

				// Each table entry gets key 128 plus its index. This is the same scheme
				// FbOpenChannelTypeList uses for preselection 5.
				for (int i = 0; i < arg.Variables.GetVariable("MaxLtCount").ValueInt; i++)
				{
					string value = (128 + i).ToString();

					selectionList.Items.Add(new SelctionListItem(value, arg.Dictionary.Text("6007", (i + 1).ToString())));	// LT i (INT32)
				}
			}
			else
			{
				selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("3003")));	// linear(Level)
				selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("3004")));	// cylindrical(Level,(Horizontal 1))
				selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("1039")));		// horiz. oval (Level)
				// Items are added in display order, not key order, so "6" comes before "5".
				selectionList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("11062")));		// Rectangular
				selectionList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("11072")));		// Trapezoidal

				if (arg.Variables.GetVariable("FbType", VarCat.FB, arg.BlockNo) != null)
				{
					selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("editor2_sId_48")));	// USW
				}

				selectionList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("3014")));		// V-Notch-Weir(Level)

				for (int i = 0; i < arg.Variables.GetVariable("MaxLtCount").ValueInt; i++)
				{
					string value = (128 + i).ToString();

					selectionList.Items.Add(new SelctionListItem(value, arg.Dictionary.Text("6007", (i + 1).ToString())));	// LT i (INT32)
				}
			}

			return selectionList;
		}

		//***************************************************************************************************************
		[DtmFunction("Eingangszuordnung Differenzmessung")]
		[UsedVariables()]
		[UsedFunctions()]
		public virtual SelectionList FbDifferenceSelection(DtmMethodArgument arg)
		{
			// The "2" entry is always present. "1" is added only when ApplicationSel is neither 2
			// nor 3.
			var selectionList = new SelectionList();

			if (arg.Variables.GetVariable("ApplicationSel").ValueInt != 2 && arg.Variables.GetVariable("ApplicationSel").ValueInt != 3)
			{
				selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("6073")));						// sensor 1
			}

			selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("6095")));				// sensor 1 - sensor 2

			return selectionList;
		}

		//***************************************************************************************************************
		[DtmFunction("Messwertauswahl Differenzmessung")]
		[UsedVariables()]
		[UsedFunctions()]
		public virtual SelectionList FbValueSelList(DtmMethodArgument arg)
		{
			// Builds the value selection for a difference measurement from EB blocks 1 and 2 and
			// FB blocks 1 and 2. These fixed block numbers are read regardless of arg.BlockNo.
			var selectionList = new SelectionList();

			// Every device type except "160625" gets an empty list.
			if (arg.Context.DeviceTypeId != "160625")
			{
				return selectionList;
			}

			selectionList.Items.Add(new SelctionListItem(1, "%"));
			selectionList.Items.Add(new SelctionListItem(2, "lin%"));

			// The "0" entry can only come from this branch when both EB blocks have EbValueSel 0
			// or 9, or from the else-if when both sensor types are 13.
			if ((arg.Variables.GetVariable("EbValueSel", VarCat.EB, 1).ValueInt == 0 || arg.Variables.GetVariable("EbValueSel", VarCat.EB, 1).ValueInt == 9) &&
				(arg.Variables.GetVariable("EbValueSel", VarCat.EB, 2).ValueInt == 0 || arg.Variables.GetVariable("EbValueSel", VarCat.EB, 2).ValueInt == 9))
			{
				// Sensor types not mapped below keep these placeholders. They differ ("a" vs "b"),
				// so two unmapped sensors never match and no "0" entry is added. Mapped sensors
				// must map to the same text key, for example types 3 and 14 both giving "8".
				string text1 = "a";
				switch (arg.Variables.GetVariable("EbSensorTypeSel", VarCat.EB, 1).ValueInt)
				{
					case 3:
					case 4:
					case 5:
					case 14:
						text1 = "8";
						break;
					case 1:
						text1 = "10144";
						break;
					case 6:
						text1 = "176";
						break;
				}

				string text2 = "b";

				switch (arg.Variables.GetVariable("EbSensorTypeSel", VarCat.EB, 2).ValueInt)
				{
					case 3:
					case 4:
					case 5:
					case 14:
						text2 = "8";
						break;
					case 1:
						text2 = "10144";
						break;
					case 6:
						text2 = "176";
						break;
				}

				// The matching text key is also the caption key for the "0" entry.
				if (text1 == text2)
				{
					selectionList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text(text1)));
				}
			}
			else if (arg.Variables.GetVariable("EbSensorTypeSel", VarCat.EB, 1).ValueInt == 13 &&
					 arg.Variables.GetVariable("EbSensorTypeSel", VarCat.EB, 2).ValueInt == 13)
			{
				selectionList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("3804")));
			}

			// Entry 3 needs both FB blocks to use the same scaling unit value.
			if (arg.Variables.GetVariable("FbScalingUnitSel", VarCat.FB, 1).ValueInt == arg.Variables.GetVariable("FbScalingUnitSel", VarCat.FB, 2).ValueInt)
			{
				selectionList.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("6037")));
			}

			// Entry 5 needs both EB blocks to select value 5.
			if (arg.Variables.GetVariable("EbValueSel", VarCat.EB, 1).ValueInt == 5 &&
				arg.Variables.GetVariable("EbValueSel", VarCat.EB, 2).ValueInt == 5)
			{
				selectionList.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("19"))); // Differential temperature
			}

			return selectionList;
		}

		//***************************************************************************************************************
		[DtmFunction]
		[UsedVariables()]
		public override SelectionList SkalierungMessgroesse(DtmMethodArgument arg)
		{
			// Keys 0 to 5 are always offered. 7 and 10 depend on version checks. Each key is a
			// messgroesse case in SkalierungsMehListe.
			var skallist = new SelectionList();

			skallist.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editor2_sId_130128_134710")));
			skallist.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("2611")));
			skallist.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("2610")));
			skallist.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("78")));										// Distance
			skallist.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("10144")));										// Hydrostatic
			skallist.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("57")));											// Flow
			// The "N" and "S" checks are independent, so either, both or neither of keys 7 and 10
			// may appear.
			if (this.IsCompatibleVersion("N", arg.Variables))
			{
				skallist.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("19")));	// Temperature
			}

			if (this.IsCompatibleVersion("S", arg.Variables))
			{
				skallist.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("2914")));
			}

			return skallist;
		}

		//*************************************************************************************************************
		[DtmFunction()]
		[UsedVariables()]
		[UsedFunctions("MetScanPrMethods.IsCompatibleVersion,CheckSiLimited")]
		public override SelectionList SkalierungsMehListe(DtmMethodArgument arg, int messgroesse, string mode)
		{
			// neue Einheit im UnqtUnits muss für die Skalierungs Einheitenanzeige dann auch in diese Liste aufgenommen werden.
			SelectionList skalierungsMehListe = new SelectionList();
			// Chosen after the code list is known, because the constructor takes the device type
			// id.
			UnitList unitsConversion;

			// Replaced in every branch of the switch, including default.
			int[] items = new int[1];

			ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

			// Version checks below go through the MetScanPrMethods instance registered for the
			// context's function namespace, not through this instance.
			MetScanPrMethods prMethods = (DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods);

			// Cases match the keys of SkalierungMessgroesse. The versioned cases give longer code
			// arrays when the named version check passes.
			switch (messgroesse)
			{
				//----------------------------------------
				case 0:
					if (prMethods.IsCompatibleVersion("S", arg.Variables))
					{
						items = new int[] { 57, 251, 240, 241, 242 };
					}
					else
					{
						items = new int[] { 57, 251 };
					}

					break;

				//----------------------------------------
				case 1:
					if (prMethods.IsCompatibleVersion("O", arg.Variables))
					{
						items = new int[] { 61, 62, 63, 60, 64, 65, 125 };
					}
					else
					{
						items = new int[] { 61, 62, 63 };
					}

					break;

				//----------------------------------------
				case 2:
					if (prMethods.IsCompatibleVersion("O", arg.Variables))
					{
						items = new int[] { 41, 236, 43, 113, 40, 112, 46, 42, 111, 124, 110 };
					}
					else
					{
						items = new int[] { 41, 236, 43, 113, 40, 112 };
					}

					break;

				//----------------------------------------
				case 3:
					items = new int[] { 49, 48, 45, 47, 44 };
					break;

				//----------------------------------------
				case 4:
					items = new int[] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13 };
					break;

				//----------------------------------------
				case 5:
					if (prMethods.IsCompatibleVersion("O", arg.Variables))
					{
						items = new int[] { 24, 17, 138, 25, 28, 131, 19, 29, 80, 81, 82, 83, 22, 16, 136, 235, 23, 26, 15, 130, 27, 132, 133, 134, 135, 137, 18, 30, 31, 70, 71, 72, 73, 74, 75, 76, 84, 85, 86, 87, 88, 77, 78, 79 };
					}
					else
					{
						items = new int[] { 24, 17, 138, 28, 131, 19, 80, 81, 82, 22, 16, 136, 26, 15, 130, 73, 74, 75 };
					}

					break;

				//----------------------------------------
				case 7:
					items = new int[] { 32, 33, 35 };
					break;

				//----------------------------------------
				case 10:
					items = new int[] { 92, 96, 91, 95, 97, 94, 93, 98, 99, 101, 103, 102, 105, 106, 104, 90 };
					break;

				//----------------------------------------
				default:
					// Unknown quantities, such as 6, give a one-element array holding 0.
					// CheckSiLimited and UnitList then see unit code 0.
					items = new int[1];
					break;
			}

			// Once we know which units we need to show, we need to filter the units with the SI/LIMIT flag.
			items = CheckSiLimited(items, arg);

			// The device type id is passed here, while the other unit lists in this class
			// construct UnitList(2) without it.
			unitsConversion = new UnitList(2, arg.Context.DeviceTypeId);			// Index 2 --> English name

			// skalierungsMehListe is filled with the Unit-mnemonics
			for (int i = 0; i < items.Length; i++)
			{
				// Keys are unit codes as text and captions come from the device-specific UnitList.
				skalierungsMehListe.Items.Add(new SelctionListItem(items[i].ToString(), unitsConversion.Unit(items[i])));
			}

			return skalierungsMehListe;
		}

		//***************************************************************************************************************
		[DtmFunction("Nachkommastellen Summenzähler")]
		[UsedVariables()]
		[UsedFunctions()]
		public SelectionList FbTotalizerDecimalPointSelList()
		{
			// Five fixed display patterns for totalizer decimals. The key is the number of digits
			// after the point, and each pattern keeps nine digit places.
			var selectionList = new SelectionList();

			selectionList.Items.Add(new SelctionListItem("0", "#########"));		// #########
			selectionList.Items.Add(new SelctionListItem("1", "########.#"));	// ########.#
			selectionList.Items.Add(new SelctionListItem("2", "#######.##"));	// #######.##
			selectionList.Items.Add(new SelctionListItem("3", "######.###"));	// ######.###
			selectionList.Items.Add(new SelctionListItem("4", "#####.####"));	// #####.####

			return selectionList;
		}

		//***************************************************************************************************************
		[DtmFunction("Totalizer Einheiten")]
		[UsedVariables()]
		[UsedFunctions()]
		public virtual SelectionList FbTotalizerUnitList(DtmMethodArgument arg)
		{
			// The totalizer units are a volume and mass subset. Every nonzero value that
			// ChangeTotalizerUnit returns is in the "O" array, while the shorter array holds only
			// six of them.
			var selectionList = new SelectionList();
			int[] items;

			if (this.IsCompatibleVersion("O", arg.Variables))
			{
				items = new int[] { 41, 236, 43, 113, 40, 112, 46, 42, 111, 124, 110, 61, 62, 63, 60, 64, 65, 125 };
			}
			else
			{
				items = new int[] { 41, 236, 43, 113, 40, 112 };
			}

			// Once we know which units we need to show, we need to filter the units with the SI/LIMIT flag.
			items = CheckSiLimited(items, arg);

			// A new UnitList is built for each code inside the loop.
			for (int i = 0; i < items.Length; i++)
			{
				UnitList unitsConversion;
				unitsConversion = new UnitList(2);			// Index 2 --> English name
				selectionList.Items.Add(new SelctionListItem(items[i].ToString(), unitsConversion.Unit(items[i])));
			}

			return selectionList;
		}


		//***************************************************************************************************************
		[DtmFunction("Totalizer Einheiten")]
		[UsedVariables()]
		[UsedFunctions()]
		public int ChangeTotalizerUnit(int skalUnit)
		{
			// Maps a scaling unit code to the totalizer unit of its group. For example, 24, 17 and
			// 138 give 41, 80 to 83 give 63, and an unlisted code such as 999 gives 0.
			int totUnit = 0;

			switch (skalUnit)
			{
				// Each group includes its own target code, so a code that is already a totalizer
				// unit, such as 41, maps to itself.
				case 17:
				case 24:
				case 41:
				case 138:
					totUnit = 41;
					break;

				case 19:
				case 28:
				case 29:
				case 43:
				case 131:
					totUnit = 43;
					break;

				case 16:
				case 22:
				case 23:
				case 31:
				case 40:
				case 136:
				case 235:
					totUnit = 40;
					break;

				case 15:
				case 26:
				case 27:
				case 112:
				case 130:
					totUnit = 112;
					break;

				case 61:
				case 73:
				case 74:
				case 75:
				case 76:
					totUnit = 61;
					break;

				case 63:
				case 80:
				case 81:
				case 82:
				case 83:
					totUnit = 63;
					break;

				case 62:
				case 77:
				case 78:
				case 79:
					totUnit = 62;
					break;

				case 64:
				case 84:
				case 85:
				case 86:
					totUnit = 64;
					break;

				case 65:
				case 87:
				case 88:
					totUnit = 65;
					break;

				case 42:
				case 46:
				case 60:
				case 110:
				case 111:
				case 113:
				case 124:
				case 125:
				case 236:
					// These totalizer units have no group and are passed through unchanged.
					totUnit = skalUnit;
					break;

				default:
					// 0 signals "no totalizer unit" and is not in the FbTotalizerUnitList arrays.
					totUnit = 0;
					break;
			}

			return totUnit;
		}

		//***************************************************************************************************************
		[DtmFunction("Messwertauswahl PLS")]
		[UsedVariables()]
		[UsedFunctions()]
		public SelectionList PbValueSelectionList(DtmMethodArgument arg)
		{
			// Lists the measured values a PB can output. Device "160662" is handled by
			// PbValueSelectionC62List instead and gets an empty list here.
			var selectionList = new SelectionList();

			if (arg.Context.DeviceTypeId == "160662")
			{
				return selectionList;
			}

			selectionList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("3804")));		// Range
			selectionList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("9")));			// Totalizer #1
			selectionList.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("11")));		// Totalizer #3 / Gasmenge
			selectionList.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("10")));		// Totalizer #2

			// Extra totalizer entries exist only for device types "160391" and "161391", and they
			// depend on FB block 1, not arg.BlockNo.
			if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
			{
				// Entry 19 needs FB1 to have FbType 8 and its first totalizer enabled (value
				// exactly 1).
				if (arg.Variables.GetVariable("FbType", VarCat.FB, 1).ValueInt == 8 && arg.Variables.GetVariable("FbTotalizerEnabled", VarCat.FB, 1).ValueInt == 1)
				{
					selectionList.Items.Add(new SelctionListItem(19, arg.Dictionary.Text("editor2_sId_130522_080040")));		// Totalizer #1
				}
			}

			if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
			{
				// Entry 20 also requires the "V" version check and the second totalizer enabled.
				if (this.IsCompatibleVersion("V", arg.Variables))
				{
					if (arg.Variables.GetVariable("FbType", VarCat.FB, 1).ValueInt == 8 && arg.Variables.GetVariable("FbTotalizer2Enabled", VarCat.FB, 1).ValueInt == 1)
					{
						selectionList.Items.Add(new SelctionListItem(20, arg.Dictionary.Text("editor2_sId_130522_080122")));	    // Totalizer #2
					}
				}
			}

			return selectionList;
		}

		//***************************************************************************************************************
		[DtmFunction("Messwertauswahl PLS für C62")]
		[UsedVariables("PbSourceBlock")]
		[UsedFunctions("ItemNoFromBlockNo,BlockNoFromItemNo")]
		public SelectionList PbValueSelectionC62List(DtmMethodArgument arg)
		{
			// The reverse of PbValueSelectionList: only device "160662" gets entries here.
			var selectionList = new SelectionList();

			if (arg.Context.DeviceTypeId != "160662")
			{
				return selectionList;
			}

			// The PB's source block number goes through an item number and back to an FB block
			// number. Both lookups are made for device "160662".
			var k = arg.Variables.GetVariable("PbSourceBlock", VarCat.PB, arg.BlockNo).ValueInt;
			// linked block
			var fromitem = this.ItemNoFromBlockNo(k, VarCat.FB, "160662");
			var blockno = this.BlockNoFromItemNo(fromitem, VarCat.FB, "", "160662");

			// Below 13, four consecutive keys starting at blockno are offered, in display order.
			// With blockno 5 the keys are 7, 6, 5 and 8. From 13 on, only the "3804" entry with
			// key blockno is offered.
			if (blockno < 13)
			{
				selectionList.Items.Add(new SelctionListItem(blockno + 2, arg.Dictionary.Text("3804")));		// Range
				selectionList.Items.Add(new SelctionListItem(blockno + 1, arg.Dictionary.Text("9")));			// Totalizer #1
				selectionList.Items.Add(new SelctionListItem(blockno, arg.Dictionary.Text("11")));		// Totalizer #3 / Gasmenge
				selectionList.Items.Add(new SelctionListItem(blockno + 3, arg.Dictionary.Text("10")));		// Totalizer #2
			}
			else
			{
				selectionList.Items.Add(new SelctionListItem(blockno, arg.Dictionary.Text("3804")));		// Range
			}

			return selectionList;
		}

		//***************************************************************************************************************
		[DtmFunction("Nachkommastellen PLS")]
		[UsedVariables()]
		[UsedFunctions()]
		public SelectionList PbDecimalPointSelList()
		{
			// Five fixed patterns. The key is the number of decimal places shown after a single
			// leading digit mark.
			var selectionList = new SelectionList();

			selectionList.Items.Add(new SelctionListItem("0", "#"));			// #
			selectionList.Items.Add(new SelctionListItem("1", "#.#"));		// #.#
			selectionList.Items.Add(new SelctionListItem("2", "#.##"));		// #.##
			selectionList.Items.Add(new SelctionListItem("3", "#.###"));		// #.###
			selectionList.Items.Add(new SelctionListItem("4", "#.####"));		// #.####

			return selectionList;
		}

		//***************************************************************************************************************
		[DtmFunction()]
		[UsedVariables()]
		[DDExportableList]
		public override SelectionList SilParameterList(DtmMethodArgument arg)
		{
			// Six fixed entries with integer keys 1 to 6.
			var selectionList = new SelectionList();

			selectionList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("editor3_sId_370")));						// SIL-Mode
			selectionList.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("editor3_sId_371")));					// default parameters
			selectionList.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("editor3_sId_372")));				// custom parameters
			selectionList.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("editor3_sId_373")));						// switch active
			selectionList.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("editor3_sId_374")));						// Device in SIL-Mode
			selectionList.Items.Add(new SelctionListItem(6, arg.Dictionary.Text("editor3_sId_375")));						// Device on SIL

			return selectionList;
		}

		//***************************************************************************************************************
		public override bool Scaled0And100PercentValues(DtmMethodArgument arg, ref double percent0, ref double percent100, ref int scalingUnit)
		{
			// Stays true unless any lookup or calculation in the try block throws.
			bool result = true;
			double linearUmin;
			double linearUmax;

			// Built before the try block, so a failure in this constructor is not caught here.
			ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			int measType = (int)subDevice.MeasType;

			try
			{
				// The linear range is fixed at 0 to 100. Any exception below is turned into a
				// false result.
				linearUmin = 0.0;
				linearUmax = 100.0;
				// Atempt values are equal for all types
				double atempSensMin = arg.Variables.GetVariable("FbScalingMin", VarCat.FB, arg.BlockNo).ValueDbl;
				double atempSensMax = arg.Variables.GetVariable("FbScalingMax", VarCat.FB, arg.BlockNo).ValueDbl;
				// The general two-point formula collapses here because linearUmin is 0. With
				// FbScalingMin 2 and FbScalingMax 12, percent0 is 2 - (10 / 100) * 0 = 2, and
				// percent100 is 2 + 100 * 10 / 100 = 12. So the results equal the scaling min and
				// max.
				percent0 = atempSensMin - ((atempSensMax - atempSensMin) / (linearUmax - linearUmin)) * linearUmin;
				percent100 = percent0 + 100.0 * (atempSensMax - atempSensMin) / (linearUmax - linearUmin);
				// Read last. If this lookup throws, percent0 and percent100 have already been
				// written through the ref parameters even though false is returned.
				scalingUnit = arg.Variables.GetVariable("FbScalingUnitSel", VarCat.FB, arg.BlockNo).ValueInt;
			}
			catch (System.Exception)
			{
				result = false;
			}

			return result;
		}

		/// <summary>
		/// DeviceLocked and DeviceNotLocked return opposite values of the same context flag, so
		/// exactly one of them is true.
		/// </summary>
		[DtmFunction()]
		[UsedVariables()]
		[UsedFunctions()]
		public virtual bool DeviceLocked(DtmMethodArgument arg)
		{
			return !arg.Context.DeviceUnLocked;
		}

		[DtmFunction()]
		[UsedVariables()]
		[UsedFunctions()]
		public virtual bool DeviceNotLocked(DtmMethodArgument arg)
		{
			return arg.Context.DeviceUnLocked;
		}

		//*************************************************************************************************************************
		[DtmFunction("")]
		[UsedVariables("AbRelaisModeSel")]
		[UsedFunctions()]
		public virtual bool AbFalseSignalFunctionSelEnabled(DtmMethodArgument arg)
		{
			// Only AB blocks 8 to 11 can be disabled. Every other block number returns true.
			if ((arg.BlockNo >= 8) && (arg.BlockNo <= 11))
			{
				InstanceVariable currentAb = arg.Variables.GetVariable("AbRelaisModeSel", VarCat.AB, arg.BlockNo);

				// A missing AbRelaisModeSel variable for the block also leaves the selection
				// enabled.
				if (currentAb != null)
				{
					// Relay modes 14 to 17 disable the false signal function selection. Any other
					// mode keeps it enabled.
					if ((currentAb.ValueInt == 14) ||
					   (currentAb.ValueInt == 15) ||
					   (currentAb.ValueInt == 16) ||
					   (currentAb.ValueInt == 17)
					   )
					{
						return false;
					}
				}
			}

			return true;
		}

		//*************************************************************************************************************************
		[DtmFunction("")]
		[UsedVariables("ProxyServerActive")]
		[UsedFunctions()]
		public bool ProxyServerAciveEnabled(DtmMethodArgument arg)
		{
			// Enabled only when ProxyServerActive is exactly 1. Any other value, including 2,
			// gives false.
			return (arg.Variables.GetVariable("ProxyServerActive").ValueInt == 1);
		}
	}
}
