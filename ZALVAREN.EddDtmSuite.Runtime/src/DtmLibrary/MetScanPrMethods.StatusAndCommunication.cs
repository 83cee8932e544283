/*
 * Supplies the callbacks a DTM framework reaches through the attributed methods. They build the
 * reset selection list, turn status numbers into NAMUR icon categories and diagnostic texts,
 * decide whether communication settings are visible or enabled, keep paired variables consistent
 * after edits, and compare import data with the current device. Every method reads and writes the
 * variable store reached through arg.Variables, so the PostEdit and PostRead handlers change
 * values that the visibility predicates read later. The IP options are kept as bits in IpOptions
 * and mirrored into IpOptionDhcp and IpOptionAutoDns. The PPP modem APN is taken from
 * PppModemInitString and written back into it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class MetScanPrMethods : DtmMethodsBase
    {
        /// <summary>
        /// Builds the reset choices for the current device type. Item value 1 is added for each
        /// listed type. Other values depend on the type: 10001 on its own; 2100 plus the block
        /// number for each AB block with pump monitoring active (AB 3 gives 2103); 23; or 10000
        /// plus the number of each active Mst (Mst 2 gives 10002). An unlisted non-null type gets
        /// no switch items, only the version-gated item 6.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        public virtual SelectionList ResetAuswahl(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            string deviceId = arg.Context.DeviceTypeId;
            // A null device type returns the empty list at once, before the version check, so item
            // 6 is not added either.
            if (deviceId == null)
            {
                return list;
            }
            switch (deviceId)
            {
                case "160391":
                case "161391":
                    list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("tilo_sId_239")));
                    list.Items.Add(new SelctionListItem(10001, arg.Dictionary.Text("mara_sId_262", "")));
                    // Block numbers run from 1 up to and including MaxAbCount. The bound is read
                    // again through GetVariable on every pass.
                    for (int abNo = 1; abNo <= arg.Variables.GetVariable("MaxAbCount").ValueInt; abNo++)
                    {
                        InstanceVariable pumpMonitoringVariable = arg.Variables.GetVariable("AbPumpMonitoringActive", "AB", abNo);
                        // If a block has no AbPumpMonitoringActive variable, that block is skipped
                        // instead of failing.
                        if (pumpMonitoringVariable != null && pumpMonitoringVariable.ValueInt == 1)
                        {
                            // The label shows the item number mapped from the block, while the
                            // item value keeps the raw block number plus 2100.
                            int itemno = this.ItemNoFromBlockNo(abNo, "AB", arg.Context.DeviceTypeId);
                            list.Items.Add(new SelctionListItem(abNo + 2100, arg.Dictionary.Text("mara_sId_263", itemno.ToString())));
                        }
                    }
                    break;

                case "160624":
                    list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("tilo_sId_239")));
                    list.Items.Add(new SelctionListItem(10001, arg.Dictionary.Text("mara_sId_262", "")));
                    break;

                case "160625":
                case "160693":
                case "160662":
                    list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("tilo_sId_239")));
                    for (int mstNo = 1; mstNo <= arg.Variables.GetVariable("MaxMstCount").ValueInt; mstNo++)
                    {
                        // A per-point argument carries mstNo, so IsMstActive evaluates that one
                        // measuring point and not the whole device.
                        DtmMethodArgument argmst = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);
                        if (this.IsMstActive(argmst))
                        {
                            list.Items.Add(new SelctionListItem(mstNo + 10000, arg.Dictionary.Text("mara_sId_262", mstNo.ToString())));
                        }
                    }
                    break;
                case "160761":
                case "160762":
                    list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("tilo_sId_239")));
                    list.Items.Add(new SelctionListItem(23, arg.Dictionary.Text("mara_sId_419")));
                    break;
                case "160770":

                    list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("tilo_sId_239")));
                    break;
            }
            // Runs after the switch for any non-null device type, listed or not, whenever the
            // variables are compatible with version "D".
            if (IsCompatibleVersion("D", arg.Variables))
            {
                list.Items.Add(new SelctionListItem(6, arg.Dictionary.Text("mara_sId_264")));
            }
            return list;
        }

        /// <summary>
        /// Maps a status number, given as a string, to an icon category. An empty string gives
        /// unvisible, 0 gives ok and 29 gives temporarilyInvalid. Any other value is looked up in
        /// the warning, error and maintenance tables in that order, and a number in none of them
        /// gives unvisible. Examples: "44" gives warning, "80" gives error, "117" gives
        /// maintenance, "5" gives unvisible.
        /// </summary>
        [DtmFunction("Namur-Icon für Statusanzeige aus VVO Gerätestatus")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override DtmMethodsBase.StatusIconId GetNamurStatusIconIndex(DtmMethodArgument arg, string statusNo)
        {
            if (statusNo == "")
            {
                return DtmMethodsBase.StatusIconId.unvisible;
            }
            int[] warningStates = { 7, 11, 13, 16, 17, 21, 22, 26, 30, 44, 52, 53, 62, 86, 100, 104, 110, 111, 112, 113, 115, 116, 125 };
            int[] errorStates = { 3, 8, 12, 14, 15, 34, 35, 36, 37, 40, 41, 42, 43, 80 };
            int[] maintenanceStates = { 117 };

            int statusNoInt = DtmMethodsBase.IntParse(statusNo);
            if (statusNoInt == 0)
            {
                return DtmMethodsBase.StatusIconId.ok;
            }
            else if (statusNoInt == 29)
            {
                return DtmMethodsBase.StatusIconId.temporarilyInvalid;
            }
            else
            {
                // The three tables share no number, so the search order does not change the result
                // at present. If a number were added to two tables, the earlier table would win.
                for (int i = 0; i < warningStates.Length; i++)
                {
                    if (warningStates[i] == statusNoInt)
                    {
                        return DtmMethodsBase.StatusIconId.warning;
                    }
                }
                for (int i = 0; i < errorStates.Length; i++)
                {
                    if (errorStates[i] == statusNoInt)
                    {
                        return DtmMethodsBase.StatusIconId.error;
                    }
                }
                for (int i = 0; i < maintenanceStates.Length; i++)
                {
                    if (maintenanceStates[i] == statusNoInt)
                    {
                        return DtmMethodsBase.StatusIconId.maintenance;
                    }
                }
            }
            return DtmMethodsBase.StatusIconId.unvisible;
        }

        /// <summary>
        /// Translates a sensor NAMUR index into the MET index: 0 becomes 1, 1 becomes 5, and every
        /// other value passes through unchanged (3 stays 3). The result is therefore never 0 for
        /// any input.
        /// </summary>
        [DtmFunction("Namur-Index für Statusanzeige aus Mst-Gerätestatus")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public int NamurStatusNoToMET(int namurStatusNoSensor)
        {
            int statusNoMet = 0;
            switch (namurStatusNoSensor)
            {
                case 0:
                    statusNoMet = 1;
                    break;
                case 1:
                    statusNoMet = 5;
                    break;
                default:
                    statusNoMet = namurStatusNoSensor;
                    break;
            }
            return statusNoMet;
        }

        /// <summary>
        /// Returns false only for these pairs: MET 0 with sensor above 0; MET 1 with sensor above
        /// 1; MET 2 with sensor 3 or 4; MET 3 with sensor 4; MET 5 with sensor 2, 3 or 4. Every
        /// other MET value, such as 4, returns true. Examples: (2, 5) is true because 5 is not
        /// below 5, and (5, 3) is false.
        /// </summary>
        [DtmFunction("Namur-Index für Statusanzeige aus Mst-Gerätestatus")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool NamurStatusCompareMet(int namurStatusNoMet, int namurStatusNoSensor)
        {
            bool ret = true;
            switch (namurStatusNoMet)
            {
                case 0:
                    if (namurStatusNoSensor > 0)
                    {
                        ret = false;
                    }
                    break;
                case 1:
                    if (namurStatusNoSensor > 1)
                    {
                        ret = false;
                    }
                    break;
                case 2:
                    if (namurStatusNoSensor > 2 && namurStatusNoSensor < 5)
                    {
                        ret = false;
                    }
                    break;
                case 3:
                    if (namurStatusNoSensor > 3 && namurStatusNoSensor < 5)
                    {
                        ret = false;
                    }
                    break;
                case 5:
                    if (namurStatusNoSensor > 1 && namurStatusNoSensor < 5)
                    {
                        ret = false;
                    }
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Finds a diagnostic text for the status number. The listed numbers use fixed dictionary
        /// keys. Any other number builds the key "28" plus the number padded to three digits, so 5
        /// gives "28005" and 1234 gives "281234". A text beginning with "?" is replaced by "E"
        /// followed by the original statusNo string.
        /// </summary>
        [DtmFunction("Diagnosetexte für Gerätestatus/Messwertstatus")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetStatusText(DtmMethodArgument arg, string statusNo)
        {
            int statusNoInt = 0;
            string stateText = "";
            string statusId = "";
            try
            {
                // If statusNo does not parse, statusNoInt stays 0, so the key "28000" is looked
                // up. The "E" fallback still uses the raw text, for example "Eabc".
                statusNoInt = int.Parse(statusNo);
            }
            catch
            {
                //do nothing
            }
            switch (statusNoInt)
            {
                case 7:
                    stateText = arg.Dictionary.Text("28807");
                    break;
                case 8:
                    stateText = arg.Dictionary.Text("28799");
                    break;
                case 13:
                    stateText = arg.Dictionary.Text("28813");
                    break;
                case 26:
                    stateText = arg.Dictionary.Text("mara_sId_120131_090714");
                    break;
                case 37:
                    stateText = arg.Dictionary.Text("7837");
                    break;
                case 40:
                case 41:
                case 42:
                case 43:
                    stateText = arg.Dictionary.Text("3611");
                    break;
                case 52:
                    stateText = arg.Dictionary.Text("28852");
                    break;
                case 53:
                    stateText = arg.Dictionary.Text("28853");
                    break;
                case 80:
                    stateText = arg.Dictionary.Text("mara_sId_845");
                    break;
                case 86:
                    stateText = arg.Dictionary.Text("mara_sId_120131_104918");
                    break;
                case 100:

                    stateText = arg.Dictionary.Text("28900");
                    break;
                case 104:
                    stateText = arg.Dictionary.Text("28904");
                    break;
                case 113:
                    stateText = arg.Dictionary.Text("mara_sId_846");
                    break;
                case 115:
                    stateText = arg.Dictionary.Text("mara_sId_120131_103915");
                    break;
                case 116:
                    stateText = arg.Dictionary.Text("mara_sId_120131_104027");
                    break;
                case 117:
                    stateText = arg.Dictionary.Text("tilo_sId_200");
                    break;
                case 125:
                    stateText = arg.Dictionary.Text("mara_sId_847");
                    break;
            }
            // Also reached when one of the fixed keys returns an empty text, so that status falls
            // back to the numeric key.
            if (stateText == "")
            {
                statusId = "28" + statusNoInt.ToString("000");
                stateText = arg.Dictionary.Text(statusId);
            }
            if (stateText.StartsWith("?"))
            {
                stateText = "E" + statusNo;
            }
            return stateText;
        }

        /// <summary>
        /// Visible only for the ServiceEbene1 user level. Every other user level hides the retry
        /// count.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool HartRetryCountVisible(DtmMethodArgument arg)
        {
            if (arg.Context.DtmUser == DtmContext.DtmUsers.ServiceEbene1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Enabled only while CommunicationPossible is false. Once communication is possible, the
        /// hardware selection is locked.
        /// </summary>
        [DtmFunction("Hardwareauswahl darf nur im Offline-Zustand erfolgen")]
        [UsedFunctions("")]
        [UsedVariables("")]
        public bool CommunicationHardwareSelEnabled(DtmMethodArgument arg)
        {
            if (arg.Context.CommunicationPossible)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// After the end address is edited, start is pulled down to end if end is now below it, so
        /// that start ≤ end. Example: start 5 with end edited to 3 makes start 3 and marks it
        /// offline-changed.
        /// </summary>
        [DtmFunction("PostEdit für HartScanAddrEnd")]
        [UsedVariables("HartScanAddrEnd,HartScanAddrStart")]
        [UsedFunctions("")]
        public virtual void ChangeHartScanAddrEnd(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("HartScanAddrEnd").ValueInt < arg.Variables.GetVariable("HartScanAddrStart").ValueInt)
            {
                arg.Variables.GetVariable("HartScanAddrStart").ValueInt = arg.Variables.GetVariable("HartScanAddrEnd").ValueInt;
                arg.Variables.GetVariable("HartScanAddrStart").SetOfflineChanged();
            }
        }

        /// <summary>
        /// Mirror of the end handler. With end at 7, editing start to 9 raises end to 9. Together
        /// the two handlers keep the range that GetScanRange reports in order.
        /// </summary>
        [DtmFunction("PostEdit für HartScanAddrStart")]
        [UsedVariables("HartScanAddrEnd,HartScanAddrStart")]
        [UsedFunctions("")]
        public virtual void ChangeHartScanAddrStart(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("HartScanAddrEnd").ValueInt < arg.Variables.GetVariable("HartScanAddrStart").ValueInt)
            {
                arg.Variables.GetVariable("HartScanAddrEnd").ValueInt = arg.Variables.GetVariable("HartScanAddrStart").ValueInt;
                arg.Variables.GetVariable("HartScanAddrEnd").SetOfflineChanged();
            }
        }
        
        /// <summary>
        /// Only selection value 8 has any effect. For each variable in each block of the "TB"
        /// group, Modified is reset to 0 and Status to defaultData, not just TrendActive, and a
        /// TrendActive of 1 is switched to 0. Any other selection leaves the variables untouched.
        /// </summary>
        [DtmFunction("PostEdit für Einstellung der Kommunikations-Hardware")]
        [UsedFunctions("")]
        [UsedVariables("")]
        public void ChangeCommHardware(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt == 8) //USB
            {
                foreach (Block b in arg.Variables.Groups["TB"].Blocks)
                {
                    foreach (InstanceVariable var in b.Variables)
                    {
                        if (var.ID == "TrendActive" && var.ValueInt == 1)
                        {
                            var.ValueInt = 0;
                        }
                        var.Modified = 0;
                        var.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                    }
                }
            }
        }

        /// <summary>
        /// True for the Ethernet or Rs232 selection. If the CommunicationHardwareSel variable is
        /// missing, the result is false.
        /// </summary>
        [DtmFunction("Geräte mit Ethernet/RS232 Schnittstelle")]
        [UsedVariables("CommunicationHardwareSel")]
        public bool IsCommunication(DtmMethodArgument arg)
        {
            bool ret = false;
            InstanceVariable varHardwareSel = arg.Variables.GetVariable("CommunicationHardwareSel");
            if (varHardwareSel != null)
            {
                if (varHardwareSel.ValueInt == (int)CommHardware.Ethernet || varHardwareSel.ValueInt == (int)CommHardware.Rs232)
                {
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// True for Ethernet or Rs232, and also true for a non-SIL device compatible with "Q" whose
        /// HartDeactivated exists and is 0. CheckImportData calls this once with the live variables
        /// and once with an argument built only from the import data.
        /// </summary>
        [DtmFunction("Geräte mit Ethernet/RS232 Schnittstelle")]
        [UsedVariables("CommunicationHardwareSel")]
        public virtual bool IsCommunicationHart(DtmMethodArgument arg)
        {
            bool ret = false;
            InstanceVariable varHardwareSel = arg.Variables.GetVariable("CommunicationHardwareSel");
            if (varHardwareSel.ValueInt == (int)CommHardware.Ethernet || varHardwareSel.ValueInt == (int)CommHardware.Rs232)
            {
                ret = true;
            }
            if (!IsSIL(arg) && IsCompatibleVersion("Q", arg.Variables) && arg.Variables.GetVariable("HartDeactivated") != null &&
                arg.Variables.GetVariable("HartDeactivated").ValueInt == 0)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Plain negation of the Ethernet test, so it is true for Rs232 and for any other selection
        /// value.
        /// </summary>
        [DtmFunction("Geräte mit nicht Ethernet Schnittstelle")]
        [UsedVariables("CommunicationHardwareSel")]
        public bool IsNotEthernetCommunication(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt != (int)CommHardware.Ethernet);
        }

        [DtmFunction("Geräte mit Ethernet Schnittstelle")]
        [UsedVariables("CommunicationHardwareSel")]
        public bool IsEthernetCommunication(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt == (int)CommHardware.Ethernet);
        }

        [DtmFunction("Geräte mit Rs232 Schnittstelle")]
        [UsedVariables("CommunicationHardwareSel")]
        public bool IsRs232Communication(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt == (int)CommHardware.Rs232);
        }

        /// <summary>
        /// Visible for an Ethernet selection, and for any PPP mode, which IsPPP only reports on
        /// Rs232.
        /// </summary>
        [DtmFunction("Mail Konto sichtbar")]
        [UsedVariables("")]
        public bool MailAccountVisible(DtmMethodArgument arg)
        {
            if (IsEthernetCommunication(arg))
            {
                return true;
            }
            if (IsPPP(arg))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// All three conditions must hold: Rs232 hardware, Rs232ProtocollSel 4 or 5, and
        /// PppDirection In or Both.
        /// </summary>
        [DtmFunction("PPP Dial In")]
        [UsedVariables("CommunicationHardwareSel")]
        public virtual bool IsPPPDialIn(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt == (int)CommHardware.Rs232) //RS232
            {
                if (arg.Variables.GetVariable("Rs232ProtocollSel").ValueInt == 4 || //AntennaModem
                    arg.Variables.GetVariable("Rs232ProtocollSel").ValueInt == 5) //ModemCR260
                {
                    if (arg.Variables.GetVariable("PppDirection").ValueInt == (int)PPPDirection.In || //DialIn
                        arg.Variables.GetVariable("PppDirection").ValueInt == (int)PPPDirection.Both) //BothDirections
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same chain as dial-in but with Out or Both. A direction of Both makes both predicates
        /// true.
        /// </summary>
        [DtmFunction("PPP Dial Out")]
        [UsedVariables("CommunicationHardwareSel")]
        public virtual bool IsPPPDialOut(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt == (int)CommHardware.Rs232) //RS232
            {
                if (arg.Variables.GetVariable("Rs232ProtocollSel").ValueInt == 4 || //AntennaModem
                    arg.Variables.GetVariable("Rs232ProtocollSel").ValueInt == 5) //ModemCR260
                {
                    if (arg.Variables.GetVariable("PppDirection").ValueInt == (int)PPPDirection.Out || //DialOut
                        arg.Variables.GetVariable("PppDirection").ValueInt == (int)PPPDirection.Both) //BothDirections
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True if either direction applies, so MailAccountVisible also becomes true for any PPP
        /// configuration.
        /// </summary>
        [DtmFunction("PPP Mode")]
        [UsedVariables("CommunicationHardwareSel")]
        public bool IsPPP(DtmMethodArgument arg)
        {
            return (IsPPPDialOut(arg) || IsPPPDialIn(arg));
        }

        /// <summary>
        /// Bit 0 of IpOptions clear means the address is manual. IpOptions 2 gives true and 3 gives
        /// false.
        /// </summary>
        [DtmFunction("Manuelle IP-Adressvergabe")]
        [UsedVariables("IpOptions")]
        public bool ManualIpAddress(DtmMethodArgument arg)
        {
            if ((arg.Variables.GetVariable("IpOptions").ValueInt & 0x00000001) == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Bit 1 of IpOptions clear means the DNS server is manual. IpOptions 1 gives true and 3
        /// gives false.
        /// </summary>
        [DtmFunction("Manuelle DNS Server-Adressvergabe")]
        [UsedVariables("IpOptions")]
        public bool ManualDnsServerAddress(DtmMethodArgument arg)
        {
            if ((arg.Variables.GetVariable("IpOptions").ValueInt & 0x00000002) == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Copies the masked bits into the local variables unshifted. IpOptionDhcp gets 0 or 1,
        /// while IpOptionAutoDns gets 0 or 2, never 1. IpOptions 3 gives 1 and 2. Readers here test
        /// only for zero or nonzero.
        /// </summary>
        [DtmFunction("PostRead für lokale Variable IpOptionDhcp,IpOptionAutoDns")]
        [UsedVariables("IpOptions,IpOptionDhcp,IpOptionAutoDns")]
        public void GetIpOptions(DtmMethodArgument arg)
        {
            arg.Variables.GetVariable("IpOptionDhcp").ValueInt = arg.Variables.GetVariable("IpOptions").ValueInt & 0x00000001;
            arg.Variables.GetVariable("IpOptionAutoDns").ValueInt = arg.Variables.GetVariable("IpOptions").ValueInt & 0x00000002;
        }

        /// <summary>
        /// Turning DHCP off sets IpOptions to 0, clearing every bit, not only bit 0, and also sets
        /// the local IpOptionAutoDns to 0. Turning it on sets bits 0 and 1 and sets IpOptionAutoDns
        /// to 2, the encoding GetIpOptions produces, so IpOptions 0 becomes 3. Only IpOptions is
        /// marked offline-changed.
        /// </summary>
        [DtmFunction("PostEdit für IP-Optionen")]
        [UsedVariables("IpOptions")]
        public void ChangeIpOptionDhcp(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("IpOptionDhcp").ValueInt == 0)
            {
                arg.Variables.GetVariable("IpOptions").ValueInt = 0;
                arg.Variables.GetVariable("IpOptionAutoDns").ValueInt = 0;
            }
            else
            {
                arg.Variables.GetVariable("IpOptions").ValueInt = arg.Variables.GetVariable("IpOptions").ValueInt | 0x00000001;
                arg.Variables.GetVariable("IpOptions").ValueInt = arg.Variables.GetVariable("IpOptions").ValueInt | 0x00000002;
                arg.Variables.GetVariable("IpOptionAutoDns").ValueInt = 2;
            }
            arg.Variables.GetVariable("IpOptions").SetOfflineChanged();
        }

        /// <summary>
        /// Any nonzero value counts as DHCP, which covers the 1 that GetIpOptions stores.
        /// </summary>
        [DtmFunction("IP-Adresse automatisch beziehen(DHCP)")]
        [UsedVariables("IpOptionDhcp")]
        public bool IsIpOptionDhcp(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("IpOptionDhcp").ValueInt == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Clears or sets only bit 1 and leaves bit 0 and any higher bits as they are. IpOptions 3
        /// with IpOptionAutoDns 0 becomes 3 &amp; -3 = 1. IpOptions 1 with a nonzero
        /// IpOptionAutoDns becomes 3.
        /// </summary>
        [DtmFunction("PostEdit für IP-Optionen")]
        [UsedVariables("IpOptions")]
        public void ChangeIpOptionAutoDns(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("IpOptionAutoDns").ValueInt == 0)
            { //0xFFFFFFFD = -3
                arg.Variables.GetVariable("IpOptions").ValueInt = (arg.Variables.GetVariable("IpOptions").ValueInt & (-3));
            }
            else
            {
                arg.Variables.GetVariable("IpOptions").ValueInt = arg.Variables.GetVariable("IpOptions").ValueInt | 0x00000002;
            }
            arg.Variables.GetVariable("IpOptions").SetOfflineChanged();
        }
        
        /// <summary>
        /// Takes the APN out of the trimmed init string. When it starts with the 16-character
        /// prefix "AT+CGDCONT=1,IP,", the remainder becomes PppModemApn, so
        /// "AT+CGDCONT=1,IP,internet" gives "internet". Any other string, including plain "AT",
        /// leaves PppModemApn empty.
        /// </summary>
        [DtmFunction("Pre-Edit für PppModemInitString")]
        [UsedVariables("PppModemInitString,PppModemApn")]
        public void SetPppModemApn(DtmMethodArgument arg)
        {
            string apn = arg.Variables.GetVariable("PppModemInitString").ValueStr.Trim();
            if (apn == "AT")
            {
                arg.Variables.GetVariable("PppModemApn").ValueStr = "";
            }
            if (apn.StartsWith("AT+CGDCONT=1,IP,"))
            {
                arg.Variables.GetVariable("PppModemApn").ValueStr = apn.Substring(16);
            }
            else
            {
                arg.Variables.GetVariable("PppModemApn").ValueStr = "";
            }
        }

        /// <summary>
        /// Inverse of SetPppModemApn. An empty or blank APN writes "AT". Otherwise the trimmed APN
        /// gets the prefix, so " web " becomes "AT+CGDCONT=1,IP,web". The string is written and
        /// flagged offline-changed only when it differs, so re-entering the same APN raises no
        /// change.
        /// </summary>
        [DtmFunction("Post-Edit für PppModemInitString")]
        [UsedVariables("PppModemInitString,PppModemApn")]
        [UsedFunctions("")]
        public void ChangePppModemApn(DtmMethodArgument arg)
        {
            string apn = arg.Variables.GetVariable("PppModemApn").ValueStr.Trim();
            if (string.IsNullOrEmpty(apn))
            {
                if (arg.Variables.GetVariable("PppModemInitString").ValueStr != "AT")
                {
                    arg.Variables.GetVariable("PppModemInitString").ValueStr = "AT";
                    arg.Variables.GetVariable("PppModemInitString").SetOfflineChanged();
                }
            }
            else
            {
                apn = "AT+CGDCONT=1,IP," + apn;
                if (arg.Variables.GetVariable("PppModemInitString").ValueStr != apn)
                {
                    arg.Variables.GetVariable("PppModemInitString").ValueStr = apn;
                    arg.Variables.GetVariable("PppModemInitString").SetOfflineChanged();
                }
            }
        }

        /// <summary>
        /// The APN field is editable only when the init string is plain "AT" or carries the CGDCONT
        /// prefix, the two forms the APN handlers convert, and when FirmwareVersion is at least the
        /// composite value of the device type's "N" version. Any other init string disables the
        /// field.
        /// </summary>
        [DtmFunction("Enabled für PppModemApn")]
        [UsedVariables("PppModemInitString")]
        public virtual bool PppModemApnEnabled(DtmMethodArgument arg)
        {
            string apn = arg.Variables.GetVariable("PppModemInitString").ValueStr.Trim();
            if (apn == "AT" || apn.StartsWith("AT+CGDCONT=1,IP,"))
            {
                if (arg.Variables.GetVariable("FirmwareVersion").ValueInt >= CompatibleVersion(arg.Context.DeviceTypeId, "N").Composite)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        #region Analyzer
        /// <summary>
        /// True only for a Met6xx measuring type whose variables are compatible with "L" and have
        /// Ethernet selected. Every other measuring type returns false.
        /// </summary>
        public bool IpInfosAvailable(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subid = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            if (subid.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Met6xx)
            {
                if (!IsCompatibleVersion("L", arg.Variables))
                {
                    return false;
                }
                if (!IsEthernetCommunication(arg))
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Returns the HART scan range as "start;end" built from the value strings, for example
        /// "2;7". If either variable is missing it falls back to "0;15". The PostEdit handlers
        /// above keep start no greater than end.
        /// </summary>
        public override string GetScanRange(DtmMethodArgument arg)
        {
            string returnRange = "0;15";
            InstanceVariable varStartAddr = arg.Variables.GetVariable("HartScanAddrStart");
            InstanceVariable varStopAddr = arg.Variables.GetVariable("HartScanAddrEnd");
            if (varStartAddr != null && varStopAddr != null)
            {
                returnRange = varStartAddr.ValueStr + ";" + varStopAddr.ValueStr;
            }
            return returnRange;
        }

        #region Import
        /// <summary>
        /// Builds one comparison row per property and returns false if any row is marked as an
        /// error; every row is still filled either way. Device tag and serial number rows are
        /// informational only. The name row fails when the two DeviceTypeNo values differ. result
        /// is replaced by a new array holding the rows in the order they were added.
        /// </summary>
        public override bool CheckImportData(DtmMethodArgument arg, ImportMode mode, InstanceVariables importData, ref ImportCheckItem[] result)
        {
            bool ret = true;
            ArrayList ril = new ArrayList();
            ZalvarenSubDeviceId subIdImport = new ZalvarenSubDeviceId(importData.GetVariable("SubDeviceType").ValueStr);
            ZalvarenSubDeviceId subIdActual = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

            #region DeviceTag
            ImportCheckItem ici = new ImportCheckItem();
            ici.Label = arg.Dictionary.Text("3922");
            ici.CurrentValue = arg.Variables.GetVariable("DeviceTag").ValueStr;
            ici.ImportValue = getImportValue("DeviceTag", importData, arg);
            ril.Add(ici);
            #endregion

            #region Serialnumber
            ici = new ImportCheckItem();
            ici.Label = arg.Dictionary.Text("1099");
            ici.CurrentValue = arg.Variables.GetVariable("Serialnumber").ValueStr;
            ici.ImportValue = getImportValue("Serialnumber", importData, arg);
            ril.Add(ici);
            #endregion

            #region Name
            ici = new ImportCheckItem();
            ici.Label = arg.Dictionary.Text("28");
            ici.CurrentValue = arg.Variables.GetVariable("DeviceName").ValueStr;
            ici.ImportValue = getImportValue("DeviceName", importData, arg);
            ici.IsRelevant = true;
            if (subIdImport.DeviceTypeNo != subIdActual.DeviceTypeNo)
            {
                ici.Compatibility = ImportCheckItem.CompatibilityState.error;
                ret = false;
            }
            ril.Add(ici);
            #endregion

            #region FirmwareVersion
            ici = new ImportCheckItem();
            ici.Label = arg.Dictionary.Text("2223");
            // The current firmware is formatted through DeviceVersionInfo and the import value
            // through getImportValue, and the two strings are compared.
            DeviceVersionInfo actualVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
            ici.CurrentValue = actualVersion.ToString();
            ici.ImportValue = getImportValue("FirmwareVersion", importData, arg);
            ici.IsRelevant = true;
            // A firmware mismatch only counts once every value has been loaded, and even then it
            // is just a warning. ret is left unchanged.
            if ((ici.CurrentValue != ici.ImportValue) && (arg.Variables.GetVariable("FirmwareVersion").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
            {
                ici.Message = arg.Dictionary.Text("enno_sId_22");
                ici.MessageType = ImportCheckItem.ImportCheckMessageType.error;
                ici.Compatibility = ImportCheckItem.CompatibilityState.warning;
            }
            ril.Add(ici);
            #endregion

            if (subIdImport.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Met6xx)
            {
                #region CommunicationHardwareSel para with 5.0 compatibility
                if (subIdActual.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Met6xx)
                {
                    //compatibility for 5.0
                    if (arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt == 0)
                    {
                        arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt = 8;
                    }
                    if (importData.GetVariable("CommunicationHardwareSel").ValueInt == 0)
                    {
                        importData.GetVariable("CommunicationHardwareSel").ValueInt = 8;
                    }

                    ici = new ImportCheckItem();
                    ici.Label = arg.Dictionary.Text("31060");
                    ici.ImportValue = getImportValue("CommunicationHardwareSel", importData, arg);
                    // The current value is also formatted with getImportValue, using the live
                    // variables, so both columns are formatted the same way.
                    ici.CurrentValue = getImportValue("CommunicationHardwareSel", arg.Variables, arg);
                    ici.IsRelevant = true;
                    ril.Add(ici);
                    if (arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt != importData.GetVariable("CommunicationHardwareSel").ValueInt)
                    {
                        ici.Compatibility = ImportCheckItem.CompatibilityState.error;
                        ret = false;
                    }
                }
                else
                {
                    // A Met6xx import into a device of another measuring type fails the check
                    // without adding a new row.
                    ici.Compatibility = ImportCheckItem.CompatibilityState.error;
                    ret = false;
                }
                #endregion
            }

            if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
            {
                #region ApprovalSil
                ici = new ImportCheckItem();
                ici.Label = arg.Dictionary.Text("31376");
                ici.CurrentValue = DocumentationUtil.FormattedVariableValue("ApprovalSil", arg);
                ici.ImportValue = getImportValue("ApprovalSil", importData, arg);
                ici.IsRelevant = true;
                if (ici.CurrentValue != ici.ImportValue)
                {
                    ici.Compatibility = ImportCheckItem.CompatibilityState.error;
                    ret = false;
                }
                ril.Add(ici);
                #endregion

                #region Hart-Kommunikation

                // The HART state of the import is worked out from an argument built only from
                // importData, so the predicate sees the imported values.
                bool valueImport = this.IsCommunicationHart(new DtmMethodArgument(importData));
                bool valueDevice = this.IsCommunicationHart(arg);

                ici = new ImportCheckItem();
                ici.Label = arg.Dictionary.Text("7339");
                ici.CurrentValue = valueDevice ? arg.Dictionary.Text("1") : arg.Dictionary.Text("2");
                ici.ImportValue = valueImport ? arg.Dictionary.Text("1") : arg.Dictionary.Text("2");

                ici.IsRelevant = true;
                // Only an import that has HART going into a device without it is an error. The
                // reverse case passes.
                if (valueImport && !valueDevice)
                {
                    ici.Compatibility = ImportCheckItem.CompatibilityState.error;
                    ret = false;
                }
                ril.Add(ici);


                #endregion
            }

            #region Compatibility
            // The rows are copied from the untyped list into the typed array in the order they
            // were added.
            result = new ImportCheckItem[ril.Count];
            ril.CopyTo(result);
            return ret;
            #endregion
        }
        #endregion
    }
}
