/*
 * Imports a saved parameter set into the current device instance and supplies the lists and
 * conversions used by the assistant pages. ImportData first copies single values that pass
 * version, read-only, exclusion and context filters. It then rebuilds each numbered block present
 * in the import, using the type already held by the target, and merges the imported block
 * variables into it. The other methods build SelectionList items from firmware compatibility
 * letters checked by IsCompatibleVersion, the device type id and current variable values. They
 * also convert between a measuring point's CbValueSel and CbSourceBlock numbers.
 */
using System;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public partial class MetScanPrMethods : DtmMethodsBase
	{
		/// <summary>
		/// Always returns true. Runs one pass over single variables, then block passes in the order
		/// EB, FB, AB, PB, MB, CB, TB, LT. Each rebuilt block reads its type from the target
		/// variables before CreateBlock replaces it, so the new block keeps the target's current
		/// structure and only the values come from the import.
		/// </summary>
		public override bool ImportData(InstanceVariables import, DtmMethodArgument arg, ImportDataOptions options)
		{
			// Passed to parameter.CheckVersion, so parameters not valid for the target firmware
			// are left alone.
			int firmwareVersion = arg.Variables.GetVariable("FirmwareVersion").ValueInt;
			// Defaults to 8 when the device has no CommunicationHardwareSel variable. With sel 8,
			// Communication and Mail context parameters are not imported, and the TB pass is
			// skipped.
			int sel = 8;
			if (arg.Variables.GetVariable("CommunicationHardwareSel") != null)
			{
				sel = arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt;
			}
			// Ids in this list skip the read-only and FileNo test in the filter below. They must
			// still exist in the target, pass the version check and not be excluded.
			ArrayList forcedIds = new ArrayList();
			forcedIds.Add("HartScanAddrEnd");
			forcedIds.Add("HartScanAddrStart");
			forcedIds.Add("ApprovalWhg");
			forcedIds.Add("MailAccountAddress");
			forcedIds.Add("MailAccountName");
			forcedIds.Add("MailAccountResponseAddress");
			forcedIds.Add("MailServerAuthFlag");
			forcedIds.Add("MailServerAuthPassword");
			forcedIds.Add("MailServerAuthUsername");
			forcedIds.Add("MailServerPassword");
			forcedIds.Add("MailServerPop3");
			forcedIds.Add("MailServerSmtp");
			forcedIds.Add("MailServerUsername");
			forcedIds.Add("MailServerTlsActive");
			forcedIds.Add("MailServerTlsPort");
			// Adds MailAddress1 to MailAddress15 and MailSubject1 to MailSubject15, which is 30
			// ids.
			for (int i = 1; i <= 15; i++)
			{
				forcedIds.Add("MailAddress" + i);
				forcedIds.Add("MailSubject" + i);
			}
			forcedIds.Add("IpOptionAutoDns");
			forcedIds.Add("IpOptionDhcp");
			forcedIds.Add("PppModemDialPrefix");
			forcedIds.Add("PppModemInitString");
			forcedIds.Add("PppModemApn");
			forcedIds.Add("PppEnable");
			forcedIds.Add("PppDirection");
			forcedIds.Add("PppDialNumber");
			forcedIds.Add("PppRetry");
			forcedIds.Add("PppUserNameIn");
			forcedIds.Add("PppPasswordIn");
			forcedIds.Add("PppIdleTimeIn");
			forcedIds.Add("PppUserNameOut");
			forcedIds.Add("PppPasswordOut");
			forcedIds.Add("PppIdleTimeOut");
			forcedIds.Add("SmsModem");
			forcedIds.Add("SmsNumber");
			forcedIds.Add("SmsProviderSel");
			// Skipped only in cloneDevice mode, so those values keep the target's current
			// settings. IpOptionAutoDns and IpOptionDhcp are also forced ids, but the clone check
			// runs after the filter and still drops them.
			ArrayList networkIds = new ArrayList();
			networkIds.Add("Hostname");
			networkIds.Add("IpAddress");
			networkIds.Add("IpAddressDns1");
			networkIds.Add("IpAddressDns2");
			networkIds.Add("IpAddressGateway");
			networkIds.Add("IpOptions");
			networkIds.Add("IpSubmask");
			networkIds.Add("IpOptionAutoDns");
			networkIds.Add("IpOptionDhcp");
			// These two go into forcedIds, not networkIds, so a clone import still copies them.
			forcedIds.Add("RadioPin");
			forcedIds.Add("SafeOperation");
			// Never imported, even where another list would allow them, because the exclusion test
			// is ANDed into the filter.
			ArrayList excludedIds = new ArrayList();
			excludedIds.Add("ResetSel");
			excludedIds.Add("PasswordActivated");
			excludedIds.Add("PskEnabled");
			foreach (InstanceVariable importVariable in import.Variables)
			{
				// Import variables with no parameter definition for the target are ignored.
				Parameter parameter = arg.ParameterList.Items.GetItemByName(importVariable.ID);
				if (parameter != null)
				{
					InstanceVariable targetVariable = arg.Variables.GetVariable(importVariable.ID);
					// To be copied, a variable must meet all of these: a target variable exists;
					// the import status is not invalidModified; DeviceTag is copied only if
					// options.ImportTag is set; the firmware version check passes; the id is not
					// excluded. It must also either be writable and either carry a TransactionName
					// or have no FileNo property, or be a forced id.
					if (targetVariable != null && importVariable.Status != InstanceVariables.InstanceDataStatusTypes.invalidModified && (options.ImportTag || !(importVariable.ID == "DeviceTag")) && parameter.CheckVersion(firmwareVersion) && !excludedIds.Contains(targetVariable.ID) && ((!(bool)parameter.GetPropertyValue("ReadOnly", false) && ((string)parameter.GetPropertyValue("TransactionName", "") != "" || parameter.PropertyList.GetItemByName("FileNo") == null)) || forcedIds.Contains(targetVariable.ID)))
					{
						string parameterContext = (string)parameter.GetPropertyValue("ParameterContext", "");
						// Communication and Mail context parameters are blocked only when sel is
						// 8. Every other context passes.
						if (sel != 8 || (!(parameterContext == "Communication") && !(parameterContext == "Mail")))
						{
							if (options.ImportModeSelection == ImportMode.cloneDevice && networkIds.Contains(targetVariable.ID))
							{
								continue;
							}
							// The string value is copied first and the variable is marked as
							// changed offline. Array variables then also take their elements
							// through ImportFrom.
							targetVariable.ValueStr = importVariable.ValueStr;
							targetVariable.SetOfflineChanged();
							if (targetVariable is InstanceVariableArray)
							{
								(targetVariable as InstanceVariableArray).ImportFrom((InstanceVariableArray)importVariable, true);
							}
						}
					}
				}
			}

			// Block numbers run from 1 to MaxEbCount inclusive and are looked up by their decimal
			// string name. A number that has no block in the import is skipped and keeps its
			// current target block.
			for (int ebNo = 1; ebNo <= arg.Variables.GetVariable("MaxEbCount").ValueInt; ebNo++)
			{
				string group = "EB";
				Block importBlock = import.Groups[group].Blocks.GetItemByName(ebNo.ToString());
				if (importBlock != null)
				{
					BlockBuilder builder = new BlockBuilder(arg.Variables, arg.ParameterList);
					int ebType = arg.Variables.GetVariable("EbType", group, ebNo).ValueInt;
					// CreateBlock must run before the target block is looked up, because the merge
					// has to write into the freshly built block.
					builder.CreateBlock(ebNo, GetNewEbBlock(ebType));
					Block targetBlock = arg.Variables.Groups[group].Blocks.GetItemByName(ebNo.ToString());
					// Merges the imported block variables over the rebuilt block. The block is
					// then marked validModified so its values count as changed.
					arg.Variables.MergeParameters(importBlock.Variables, targetBlock.Variables, true, true, false);
					arg.Variables.Groups[group].Blocks.GetItemByName(ebNo.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);
				}
			}

			for (int fbNo = 1; fbNo <= arg.Variables.GetVariable("MaxFbCount").ValueInt; fbNo++)
			{
				string group = "FB";
				Block importBlock = import.Groups[group].Blocks.GetItemByName(fbNo.ToString());
				if (importBlock != null)
				{
					BlockBuilder builder = new BlockBuilder(arg.Variables, arg.ParameterList);
					int fbType = arg.Variables.GetVariable("FbType", group, fbNo).ValueInt;
					// The target's tag is kept unless ImportMstTag is set, in which case the
					// imported block's tag is used. Either way it is written back after the merge,
					// so it overrides whatever the merge left.
					string fbTag = arg.Variables.GetVariable("FbTag", group, fbNo).ValueStr;
					if (options.ImportMstTag)
					{
						fbTag = importBlock.Variables.GetItemByID("FbTag").ValueStr;
					}
					builder.CreateBlock(fbNo, GetNewFbBlock(fbType, fbNo, fbTag));
					Block targetBlock = arg.Variables.Groups[group].Blocks.GetItemByName(fbNo.ToString());
					arg.Variables.MergeParameters(importBlock.Variables, targetBlock.Variables, true, true, false);
					arg.Variables.Groups[group].Blocks.GetItemByName(fbNo.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);
					arg.Variables.GetVariable("FbTag", group, fbNo).ValueStr = fbTag;
					InstanceVariable fbTypeVariable = arg.Variables.GetVariable("FbType", "FB", fbNo);
					InstanceVariable sensorTypeVariable = arg.Variables.GetVariable("FbSensorType", "FB", fbNo);
					InstanceVariable approvalVariable = arg.Variables.GetVariable("ApprovalWhg");
					// After the merge, FbType 1 is changed to 2 when ApprovalWhg is 1 and
					// FbSensorType is 0. If any of the three variables is missing, nothing
					// changes.
					if (fbTypeVariable != null && sensorTypeVariable != null && approvalVariable != null && approvalVariable.ValueInt == 1 && sensorTypeVariable.ValueInt == 0 && fbTypeVariable.ValueInt == 1)
					{
						fbTypeVariable.ValueInt = 2;
					}
				}
			}

			for (int abNo = 1; abNo <= arg.Variables.GetVariable("MaxAbCount").ValueInt; abNo++)
			{
				string group = "AB";
				Block importBlock = import.Groups[group].Blocks.GetItemByName(abNo.ToString());
				if (importBlock != null)
				{
					BlockBuilder builder = new BlockBuilder(arg.Variables, arg.ParameterList);
					int abType = arg.Variables.GetVariable("AbType", group, abNo).ValueInt;
					// Falls back to 0 when the AB block has no AbRelaisModeSel variable.
					int relaisMode = 0;
					if (arg.Variables.GetVariable("AbRelaisModeSel", group, abNo) != null)
					{
						relaisMode = arg.Variables.GetVariable("AbRelaisModeSel", group, abNo).ValueInt;
					}
					builder.CreateBlock(abNo, GetNewAbBlock(abType, relaisMode, 0, arg.Context));
					Block targetBlock = arg.Variables.Groups[group].Blocks.GetItemByName(abNo.ToString());
					arg.Variables.MergeParameters(importBlock.Variables, targetBlock.Variables, true, true, false);
					arg.Variables.Groups[group].Blocks.GetItemByName(abNo.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);
				}
			}

			for (int pbNo = 1; pbNo <= arg.Variables.GetVariable("MaxPbCount").ValueInt; pbNo++)
			{
				string group = "PB";
				Block importBlock = import.Groups[group].Blocks.GetItemByName(pbNo.ToString());
				if (importBlock != null)
				{
					BlockBuilder builder = new BlockBuilder(arg.Variables, arg.ParameterList);
					// PB blocks are always rebuilt from the same definition, with no type read
					// from the target.
					builder.CreateBlock(pbNo, new BlockDefPB("0"));
					Block targetBlock = arg.Variables.Groups[group].Blocks.GetItemByName(pbNo.ToString());
					arg.Variables.MergeParameters(importBlock.Variables, targetBlock.Variables, true, true, false);
					arg.Variables.Groups[group].Blocks.GetItemByName(pbNo.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);
				}
			}

			for (int mbNo = 1; mbNo <= arg.Variables.GetVariable("MaxMbCount").ValueInt; mbNo++)
			{
				string group = "MB";
				Block importBlock = import.Groups[group].Blocks.GetItemByName(mbNo.ToString());
				if (importBlock != null)
				{
					BlockBuilder builder = new BlockBuilder(arg.Variables, arg.ParameterList);
					int mbType = arg.Variables.GetVariable("MbType", group, mbNo).ValueInt;
					int mbMode = arg.Variables.GetVariable("MbModeSel", group, mbNo).ValueInt;
					builder.CreateBlock(mbNo, GetNewMbBlock(mbType, mbMode));
					Block targetBlock = arg.Variables.Groups[group].Blocks.GetItemByName(mbNo.ToString());
					arg.Variables.MergeParameters(importBlock.Variables, targetBlock.Variables, true, true, false);
					arg.Variables.Groups[group].Blocks.GetItemByName(mbNo.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);
				}
			}

			// CB blocks are imported only when both the target and the import are compatible with
			// version letter R. A missing CB group in the import is tolerated.
			if (IsCompatibleVersion("R", arg.Variables) && IsCompatibleVersion("R", import))
			{
				for (int cbNo = 1; cbNo <= arg.Variables.GetVariable("MaxCbCount").ValueInt; cbNo++)
				{
					string group = "CB";
					if (import.Groups[group] != null)
					{
						Block importBlock = import.Groups[group].Blocks.GetItemByName(cbNo.ToString());
						if (importBlock != null)
						{
							BlockBuilder builder = new BlockBuilder(arg.Variables, arg.ParameterList);
							int cbSource = arg.Variables.GetVariable("CbSourceBlock", group, cbNo).ValueInt;
							builder.CreateBlock(cbNo, GetNewCbBlock(cbSource));
							Block targetBlock = arg.Variables.Groups[group].Blocks.GetItemByName(cbNo.ToString());
							arg.Variables.MergeParameters(importBlock.Variables, targetBlock.Variables, true, true, false);
							arg.Variables.Groups[group].Blocks.GetItemByName(cbNo.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);
						}
					}
				}
			}

			// Runs only when both sides are compatible with letter E and the hardware selection is
			// not 8. Unlike the other passes, TB numbers are zero-based, from 0 to MaxTbCount
			// minus 1.
			if (IsCompatibleVersion("E", arg.Variables) && IsCompatibleVersion("E", import) && sel != 8)
			{
				for (int tbNo = 0; tbNo < arg.Variables.GetVariable("MaxTbCount").ValueInt; tbNo++)
				{
					string group = "TB";
					if (import.Groups[group] != null)
					{
						Block importBlock = import.Groups[group].Blocks.GetItemByName(tbNo.ToString());
						if (importBlock != null)
						{
							BlockBuilder builder = new BlockBuilder(arg.Variables, arg.ParameterList);
							builder.CreateBlock(tbNo, new BlockDefTB("0"));
							Block targetBlock = arg.Variables.Groups[group].Blocks.GetItemByName(tbNo.ToString());
							arg.Variables.MergeParameters(importBlock.Variables, targetBlock.Variables, true, true, false);
							arg.Variables.Groups[group].Blocks.GetItemByName(tbNo.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);
						}
					}
				}
			}

			// LT numbers start at 128. For example, a MaxLtCount of 3 gives 128, 129 and 130. LT
			// blocks are not rebuilt, so the imported values merge into the target block that
			// already exists.
			for (int ltNo = 128; ltNo < 128 + arg.Variables.GetVariable("MaxLtCount").ValueInt; ltNo++)
			{
				string group = "LT";
				Block importBlock = import.Groups[group].Blocks.GetItemByName(ltNo.ToString());
				if (importBlock != null)
				{
					Block targetBlock = arg.Variables.Groups[group].Blocks.GetItemByName(ltNo.ToString());
					arg.Variables.MergeParameters(importBlock.Variables, targetBlock.Variables, true, true, false);
					arg.Variables.Groups[group].Blocks.GetItemByName(ltNo.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);
				}
			}
			
			return true;
		}
		/// <summary>
		/// Returns block numbers in ascending order from 1 to MaxMbCount. Blocks without an MbType
		/// variable are skipped. Blocks with MbType 0 are returned only for the none filter. A
		/// configured block is returned for allConfigured and for every filter whose file-type rule
		/// it matches, so one block can fit more than one filter.
		/// </summary>
		public static int[] ConfiguredMbList(DtmMethodArgument arg, MbSearchFilter filter)
		{
			ArrayList mbNumbers = new ArrayList();
			for (int i = 1; i <= arg.Variables.GetVariable("MaxMbCount").ValueInt; i++)
			{
				InstanceVariable mbType = arg.Variables.GetVariable("MbType", "MB", i);
				if (mbType == null)
				{
					continue;
				}
				int fileType;
				if (mbType.ValueInt != 0)
				{
					// Read only for configured blocks. An unconfigured block never has its
					// MbFileType checked.
					fileType = arg.Variables.GetVariable("MbFileType", "MB", i).ValueInt;
					if (filter == MbSearchFilter.allConfigured)
					{
						mbNumbers.Add(i);
					}
					// The mail filter works by exclusion, so any file type other than 40, 41, 30,
					// 11 and 13 matches. For example, type 60 appears under both mail and vis.
					if (fileType != 40 && fileType != 41 && fileType != 30 && fileType != 11 && fileType != 13 && filter == MbSearchFilter.mail)
					{
						mbNumbers.Add(i);
					}
					if ((fileType == 40 || fileType == 41 || fileType == 30) && filter == MbSearchFilter.webVV)
					{
						mbNumbers.Add(i);
					}
					if ((fileType == 60 || fileType == 61) && filter == MbSearchFilter.vis)
					{
						mbNumbers.Add(i);
					}
					if ((fileType == 11 || fileType == 13) && filter == MbSearchFilter.sms)
					{
						mbNumbers.Add(i);
					}
				}
				else
				{
					if (filter == MbSearchFilter.none)
					{
						mbNumbers.Add(i);
					}
				}
			}
			// The ArrayList holds boxed ints, so CopyTo can fill an int array directly. If nothing
			// matches, the result is empty.
			int[] array = new int[mbNumbers.Count];
			mbNumbers.CopyTo(array);
			return array;
		}
		#region Hilfsfunktionen für Assistent
		/// <summary>
		/// Returns 0 for a CbValueSel outside 0 to 3. Selections 1 and 2 always give 57. For device
		/// type 160662, selections 0 and 3 read FbUnitSelC6x from FB block (mstNo-1)*4+3 or +4; for
		/// example, mstNo 2 reads FB 7 or FB 8. Other devices read FbUnitSel or FbScalingUnitSel
		/// from FB block mstNo.
		/// </summary>
		[DtmFunction()]
		[UsedVariables()]
		public virtual int CbValueSelUnit(DtmMethodArgument arg, int mstNo, int CbValueSel)
		{
			int result = 0;
			switch (CbValueSel)
			{
				case 0:
					if (arg.Context.DeviceTypeId == "160662")
					{
						int fbNo = (mstNo - 1) * 4 + 3;
						result = arg.Variables.GetVariable("FbUnitSelC6x", "FB", fbNo).ValueInt;
					}
					else
					{
						result = arg.Variables.GetVariable("FbUnitSel", "FB", mstNo).ValueInt;
					}
					break;
				case 1:
					result = 57;
					break;
				case 2:
					result = 57;
					break;
				case 3:
					if (arg.Context.DeviceTypeId == "160662")
					{
						int fbNo = (mstNo - 1) * 4 + 4;
						result = arg.Variables.GetVariable("FbUnitSelC6x", "FB", fbNo).ValueInt;
					}
					else
					{
						result = arg.Variables.GetVariable("FbScalingUnitSel", "FB", mstNo).ValueInt;
					}
					break;
			}

			return result;
		}
		
		/// <summary>
		/// Each measuring point owns four consecutive source numbers. The selection 0, 1, 2 or 3
		/// maps to offset 3, 2, 1 or 4. For example, mstNo 3 with selection 1 gives 8+2=10. An
		/// unknown selection adds 0.
		/// </summary>
		[DtmFunction("Ermittlung des Parameter P35/1/CB-Nr./8 (CbSourceBlock) speziell für C62 und PLICSMOBILE")]
		[UsedVariables()]
		public int CBSourceBlockC62andPLICSMOBILE(int mstNo, int CbValueSel)
		{
			int CBSourceBlock = 0;

			//Index für Messstelle je Messstelle um 4 wachsend (MST 1 = 0, MST 2 = 4, MST 3 = 8 usw.
			int Index_MST = mstNo - 1;

			//Messwertende je Block durchnummerieren
			switch (CbValueSel)
			{
				case 0:
					CBSourceBlock = 3;
					break;
				case 1:
					CBSourceBlock = 2;
					break;
				case 2:
					CBSourceBlock = 1;
					break;
				case 3:
					CBSourceBlock = 4;
					break;
			}

			return (Index_MST * 4) + CBSourceBlock;
		}
		/// <summary>
		/// Inverse of CBSourceBlockC62andPLICSMOBILE. It subtracts 4*(mstNo-1) and maps offset 3,
		/// 2, 1 or 4 back to 0, 1, 2 or 3; for example, source 10 with mstNo 3 gives offset 2 and
		/// selection 1. Any other offset returns 0, the same result as offset 3.
		/// </summary>
		[DtmFunction("Ermittlung des gewählten Messwerts aus Parameter P35/1/CB-Nr./8 (CbSourceBlock) speziell für C62 und PLICSMOBILE")]
		[UsedVariables()]
		public int CBValueSelC62andPLICSMOBILE(int mstNo, int CbSourceBlock)
		{
			int CbValueSel = 0;

			//Index für Messstelle je Messstelle um 4 wachsend (MST 1 = 0, MST 2 = 4, MST 3 = 8 usw.
			int Index_MST = mstNo - 1;

			//Messwertende je Block durchnummerieren
			switch (CbSourceBlock - (Index_MST * 4))
			{
				case 3:
					CbValueSel = 0;
					break;
				case 2:
					CbValueSel = 1;
					break;
				case 1:
					CbValueSel = 2;
					break;
				case 4:
					CbValueSel = 3;
					break;
			}

			return CbValueSel;
		}
		#region Restartfunktionen
		/// <summary>
		/// Returns false in this class. It is virtual so that a derived device class can supply its
		/// own result.
		/// </summary>
		[DtmFunction("Restartfunktion nur für PLICSMOBILE 80")]
		[UsedVariables()]
		public virtual bool IsMailEventRestart(DtmMethodArgument arg)
		{
			return false;
		}
		#endregion
		/// <summary>
		/// Offers 13 entries for ind 2 to 14. Each value is ind*60 and its label is ind in minutes;
		/// for example, ind 5 gives value 300 labelled "5 min".
		/// </summary>
		[DtmFunction("Liste für den minimalen Sendeintervall")]
		[UsedVariables()]
		[UsedFunctions()]
		public SelectionList MbMinTimeIntervallList(DtmMethodArgument arg)
		{
			SelectionList retVal = new SelectionList();
			for (int ind = 2; ind < 15; ind++)
			{
				retVal.Items.Add(new SelctionListItem(ind * 60, ind.ToString() + " min"));
			}
			return retVal;
		}
		#region Listen-Auswahl und Bedingter Text
		#region Grundeinstellungen (MER Standard)
		/// <summary>
		/// Value 0 and the last two entries are always offered. Value 1 appears only when the
		/// firmware is compatible with letter B and ApprovalWhg is 0.
		/// </summary>
		[DtmFunction()]
		[UsedVariables("ApprovalWhg,FirmwareVersion")]
		[UsedFunctions("IsCompatibleVersion")]
		public SelectionList MetApplicationList(DtmMethodArgument arg)
		{
			SelectionList selectionList = new SelectionList();
			selectionList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6188")));
			if (IsCompatibleVersion("B", arg.Variables) && arg.Variables.GetVariable("ApprovalWhg").ValueInt == 0)
			{
				selectionList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("6187")));
			}
			selectionList.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("10154")));
            selectionList.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("author1_sId_140724_151332")));
            return selectionList;
		}
		#endregion
		#region Kommunikation
		/// <summary>
		/// For the first group of device type ids, 8 is always offered, and 12 and 9 only from
		/// letter B. Type 160693 offers only 12 and 9. Any other device type gets an empty list.
		/// </summary>
		[DtmFunction("Liste der Kommunikations-Hardware")]
		[UsedVariables()]
		[UsedFunctions("IsCompatibleVersion")]
		public SelectionList CommunicationHardwareSelList(DtmMethodArgument arg)
		{
			SelectionList selectionList = new SelectionList();
			string value = arg.Context.DeviceTypeId;
			switch (value)
			{
				case "160624":
				case "160625":
				case "160391":
				case "161391":
				case "160662":
					selectionList.Items.Add(new SelctionListItem(8, arg.Dictionary.Text("6178")));
					if (IsCompatibleVersion("B", arg.Variables))
					{
						selectionList.Items.Add(new SelctionListItem(12, arg.Dictionary.Text("6176")));
						selectionList.Items.Add(new SelctionListItem(9, arg.Dictionary.Text("6177")));
					}
					break;
				case "160693":
					selectionList.Items.Add(new SelctionListItem(12, arg.Dictionary.Text("6176")));
					selectionList.Items.Add(new SelctionListItem(9, arg.Dictionary.Text("6177")));
					break;
				default:
					break;
			}
			return selectionList;
		}
		#region Ethernet
		/// <summary>
		/// Value 1 is offered only from firmware letter L. Older firmware sees value 0 alone.
		/// </summary>
		[DtmFunction("DHCP")]
		[UsedVariables()]
		[UsedFunctions()]
		public SelectionList IpOptionDhcpList(DtmMethodArgument arg)
		{
			SelectionList selectionList = new SelectionList();
			selectionList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6472")));
			if (IsCompatibleVersion("L", arg.Variables))
			{
				selectionList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("6471")));
			}
			return selectionList;
		}
		/// <summary>
		/// Value 2 is offered only when bit 0 of IpOptions is set. For example, IpOptions 3 gives
		/// 3&amp;1=1 and the option is offered; IpOptions 2 gives 0 and it is not.
		/// </summary>
		[DtmFunction("DNS automatisch beziehen")]
		[UsedVariables()]
		[UsedFunctions()]
		public SelectionList IpOptionAutoDnsList(DtmMethodArgument arg)
		{
			SelectionList selectionList = new SelectionList();
			selectionList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6474")));
			if ((arg.Variables.GetVariable("IpOptions").ValueInt & 1) == 1)
			{
			   selectionList.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("6473")));
			}
			return selectionList;
		}
		#endregion
		#region RS232
		/// <summary>
		/// Items are added in the order 0, then 4 from letter C, then 1 from letter D. The
		/// displayed order therefore does not follow the stored values.
		/// </summary>
		[DtmFunction("Rs232 Protokoll")]
		[UsedVariables()]
		[UsedFunctions()]
		public SelectionList Rs232ProtocolList(DtmMethodArgument arg)
		{
			SelectionList selectionList = new SelectionList();
			selectionList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("author2_sId_199")));
			if (IsCompatibleVersion("C", arg.Variables))
			{
				selectionList.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("6229")));
			}
			if (IsCompatibleVersion("D", arg.Variables))
			{
                selectionList.Items.Add(new SelctionListItem(1,arg.Dictionary.Text("6360")));
			}
            
			return selectionList;
		}
		#endregion
		#region PPP
		/// <summary>
		/// Fixed list of three values, 1 to 3, independent of firmware and device.
		/// </summary>
		[DtmFunction("Ppp Richtung")]
		[UsedVariables()]
		[UsedFunctions()]
		public SelectionList PppDirectionList(DtmMethodArgument arg)
		{
            SelectionList selectionList = new SelectionList();
            selectionList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("7364")));
            selectionList.Items.Add(new SelctionListItem(2,arg.Dictionary.Text("7363")));
            selectionList.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("6244")));
			return selectionList;
		}
		#endregion
		
		/// <summary>
		/// The stored values are device codes 15, 16, 17 and 21, not the baud rates shown as
		/// labels. The method is virtual so a derived class can change the set.
		/// </summary>
		[DtmFunction("Rs232Baudrate")]
		[UsedVariables()]
		[UsedFunctions()]
		public virtual SelectionList Rs232BaudrateList(DtmMethodArgument arg)
		{
			SelectionList selectionList = new SelectionList();
			selectionList.Items.Add(new SelctionListItem(15, "9600"));
			selectionList.Items.Add(new SelctionListItem(16, "19200"));
			selectionList.Items.Add(new SelctionListItem(17, "38400"));
			selectionList.Items.Add(new SelctionListItem(21, "57600"));
			return selectionList;
		}
		/// <summary>
		/// Stored values 2, 1 and 0 with localized labels, listed in descending order.
		/// </summary>
		[DtmFunction("Rs232Parity")]
		[UsedVariables()]
		[UsedFunctions()]
		public SelectionList Rs232ParityList(DtmMethodArgument arg)
		{
			SelectionList selectionList = new SelectionList();
			selectionList.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("31011")));
			selectionList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("31012")));
			selectionList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6178")));
			return selectionList;
		}
		/// <summary>
		/// Stored codes 0 to 2 map to labels 1, 1.5 and 2 stop bits. The method is virtual so a
		/// derived class can narrow the list.
		/// </summary>
		[DtmFunction("Rs232StoppBits")]
		[UsedVariables()]
		[UsedFunctions()]
		public virtual SelectionList Rs232StoppBitsList(DtmMethodArgument arg)
		{
			SelectionList selectionList = new SelectionList();
			selectionList.Items.Add(new SelctionListItem(0, "1"));
			selectionList.Items.Add(new SelctionListItem(1, "1.5"));
			selectionList.Items.Add(new SelctionListItem(2, "2"));
			return selectionList;
		}
		/// <summary>
		/// Stored code 2 stands for 7 data bits and code 3 for 8.
		/// </summary>
		[DtmFunction("Rs232DataBits")]
		[UsedVariables()]
		[UsedFunctions()]
		public SelectionList Rs232DataBitsList(DtmMethodArgument arg)
		{
			SelectionList selectionList = new SelectionList();
			selectionList.Items.Add(new SelctionListItem(2, "7"));
			selectionList.Items.Add(new SelctionListItem(3, "8"));
			return selectionList;
		}
		#region Kommunikations Grundeinstellungen
		/// <summary>
		/// Value 0 is offered only while SmsModem is still 0 or the user level is at least
		/// ServiceEbene1. Once a lower-level user picks a modem, the list no longer lets them
		/// return to 0.
		/// </summary>
		[DtmFunction("SMS Modem")]
		[UsedVariables("SmsModem")]
		[UsedFunctions()]
		public SelectionList SmsModemList(DtmMethodArgument arg)
		{
			SelectionList selectionList = new SelectionList();
			selectionList.Items.Add(new SelctionListItem(1, "Phoenix Contact PSI Data/Fax"));
			selectionList.Items.Add(new SelctionListItem(2, "Siemens-GSM / Insys-GPRS"));
			if (arg.Variables.GetVariable("SmsModem").ValueInt == 0 || arg.Context.DtmUser >= DtmContext.DtmUsers.ServiceEbene1)
			{
				selectionList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6359")));
			}
			return selectionList;
		}
		#endregion
		#region Messaufgaben
		/// <summary>
		/// Reads FbSourceBlock of the current FB block, then EbValueSel of that EB block, then
		/// FbSensorType. All three are parsed with int.Parse, which throws on a non-numeric string.
		/// A sensor value not handled in the outer switch gives an empty list.
		/// </summary>
		[DtmFunction("Anwendungsliste für die Seite Messaufgaben im Assistenten(MET624 u. MET 391")]
		[UsedVariables("FbSourceBlock,EbValueSel,FbSensorType")]
		[UsedFunctions()]
		public virtual SelectionList FbApplicationList(DtmMethodArgument arg)
		{
			SelectionList selectionList = new SelectionList();
			int sourceBlock = 0;
			sourceBlock = int.Parse(arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueStr);
			switch ((BlockDefEB.SensorValues)int.Parse(arg.Variables.GetVariable("EbValueSel", "EB", sourceBlock).ValueStr))
			{
			case BlockDefEB.SensorValues.Phys:
			case BlockDefEB.SensorValues.DistLevelFlex67:
                // Under Phys or DistLevelFlex67, the offered applications depend on the sensor
                // type. Unknown sensor types get value 0 only.
                switch ((BlockDefFB.SensorTypes)int.Parse(arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueStr))
				{
				case BlockDefFB.SensorTypes.Son:
				case BlockDefFB.SensorTypes.Puls:
				case BlockDefFB.SensorTypes.Flex:
					selectionList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6188")));
					selectionList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("10123")));
					break;
				case BlockDefFB.SensorTypes.InterfaceFlex:
					selectionList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6188")));
					break;
				case BlockDefFB.SensorTypes.Bar:
					selectionList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6188")));
					selectionList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("10123")));
					selectionList.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("author1_sId_799")));
					break;
				case BlockDefFB.SensorTypes.Cap:
					selectionList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6188")));
					selectionList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("10123")));
					break;
				case BlockDefFB.SensorTypes.Current:
					selectionList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6188")));
					selectionList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("10123")));
					selectionList.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("author1_sId_799")));
					break;
				default:
					selectionList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6188")));
					break;
				}
				break;
			case BlockDefEB.SensorValues.Primary:
			case BlockDefEB.SensorValues.Secondary:
			case BlockDefEB.SensorValues.Third:
			case BlockDefEB.SensorValues.Forth:
				selectionList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6188")));
				selectionList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("10123")));
				break;
			case BlockDefEB.SensorValues.Temp:
				selectionList.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("19")));
				break;
			}
			return selectionList;
		}
		/// <summary>
		/// Values 1, 2 and 3 of application map directly to a single option each, and value 1
		/// depends on FlowMeasurementAllowed. Only application 0 inspects the source EB block and
		/// the FB sensor type. Any other application returns an empty list.
		/// </summary>
		[DtmFunction("Messgrößenliste für die Seite Messaufgaben im Assistenten(MET624 u. MET 391")]
		[UsedVariables("FbApplication")]
		[UsedFunctions()]
		public virtual SelectionList FbApplicationTypeList(DtmMethodArgument arg, int application)
		{
			SelectionList selectionList = new SelectionList();
			switch (application)
			{
				case 0:
					{
						int sourceBlock = int.Parse(arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueStr);
						BlockDefEB.SensorValues sensorValue = (BlockDefEB.SensorValues)int.Parse(arg.Variables.GetVariable("EbValueSel", "EB", sourceBlock).ValueStr);
						switch (sensorValue)
						{
							case BlockDefEB.SensorValues.Phys:
							case BlockDefEB.SensorValues.DistLevelFlex67:
							{
								BlockDefFB.SensorTypes sensorType = (BlockDefFB.SensorTypes)int.Parse(arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueStr);
								switch (sensorType)
								{
									case BlockDefFB.SensorTypes.Son:
									case BlockDefFB.SensorTypes.Puls:
									case BlockDefFB.SensorTypes.Flex:
										selectionList.Items.Add(new SelctionListItem(2.ToString(), arg.Dictionary.Text("4331")));
										break;
									case BlockDefFB.SensorTypes.InterfaceFlex:
									{
										int sourceBlockNo = arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueInt;
										// For InterfaceFlex, EbValueSel 0 offers only option 5,
										// and only if InterfaceMeasurementAllowed agrees. Any
										// other source value offers option 2.
										if (arg.Variables.GetVariable("EbValueSel", "EB", sourceBlockNo).ValueInt == 0)
										{
											if (InterfaceMeasurementAllowed(arg))
											{
												selectionList.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("3517")));
											}
										}
										else
										{
											selectionList.Items.Add(new SelctionListItem(2.ToString(), arg.Dictionary.Text("4331")));
										}
										break;
									}
									case BlockDefFB.SensorTypes.Bar:
										// When ApplicationSel is 2, only option 3 is offered.
										// Otherwise options 2 and 3 are both offered.
										if (arg.Variables.GetVariable("ApplicationSel").ValueInt == 2)
										{
											selectionList.Items.Add(new SelctionListItem(3.ToString(), arg.Dictionary.Text("2913")));
										}
										else
										{
											selectionList.Items.Add(new SelctionListItem(2.ToString(), arg.Dictionary.Text("4331")));
											selectionList.Items.Add(new SelctionListItem(3.ToString(), arg.Dictionary.Text("2913")));
										}
										break;
									case BlockDefFB.SensorTypes.Cap:
										selectionList.Items.Add(new SelctionListItem(2.ToString(), arg.Dictionary.Text("4331")));
										break;
									case BlockDefFB.SensorTypes.Current:
										// Compares the string form, so option 1 appears only when
										// ApprovalWhg's ValueStr is exactly "0".
										if (arg.Variables.GetVariable("ApprovalWhg").ValueStr == "0")
										{
											selectionList.Items.Add(new SelctionListItem(1.ToString(), arg.Dictionary.Text("6072")));
										}
										selectionList.Items.Add(new SelctionListItem(2.ToString(), arg.Dictionary.Text("4331")));
										selectionList.Items.Add(new SelctionListItem(3.ToString(), arg.Dictionary.Text("2913")));
										break;
									default:
										selectionList.Items.Add(new SelctionListItem(0.ToString(), arg.Dictionary.Text("4709")));
										break;
								}
								break;
							}
							// For Primary, Secondary, Third and Forth source values, only option 1
							// is offered. Any other source value adds nothing.
							case BlockDefEB.SensorValues.Primary:
							case BlockDefEB.SensorValues.Secondary:
							case BlockDefEB.SensorValues.Third:
							case BlockDefEB.SensorValues.Forth:
								if (application == 0)
								{
									selectionList.Items.Add(new SelctionListItem(1.ToString(), arg.Dictionary.Text("6072")));
								}
								break;
						}
						break;
					}
				case 3:
					selectionList.Items.Add(new SelctionListItem(6, arg.Dictionary.Text("19")));
					break;
				case 1:
					if (FlowMeasurementAllowed(arg))
					{
						selectionList.Items.Add(new SelctionListItem(8, arg.Dictionary.Text("57")));
					}
					break;
				case 2:
					selectionList.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("4331")));
					break;
			}
			return selectionList;
		}
		#endregion
		#endregion
		#endregion
		#endregion
	}
}
