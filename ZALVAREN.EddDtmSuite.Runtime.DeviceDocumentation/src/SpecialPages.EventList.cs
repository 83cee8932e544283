/*
 * Builds the hidden documentation pages that list a block's configured messages, grouped by
 * message type. For every MbTypes value except NONE, one type page is created, and the message
 * numbers from 1 to MaxMbCount are scanned for messages of that type. Each message that has at
 * least one delivery channel becomes a numbered tab page. The tab page holds its active state, a
 * receiver page, a type-specific send-criterion or send-time page, a notification page with the
 * content and format, and for one channel an optional router page. All values are read through the
 * shared VariablesAccess, devData, context, dictionary and paramList members and written with
 * AddParameter and Documentation.AddAttribute.
 */
using System;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class SpecialPages
    {
        /// <summary>
        /// Adds one page per message type to parentElement. BlockNo selects the block whose MbList
        /// bit array and MaxMbCount are read, while every value of an individual message is read
        /// with that message's own number as the index.
        /// </summary>
        private void ShowEventList(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // The function set registered for the context's namespace, cast to MetScanPrMethods.
            // It supplies the device-kind checks (IsPlicsMobile, IsPlicsMobile2) and the text
            // helpers used on every page.
            MetScanPrMethods met = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
            // Argument bundle bound to BlockNo. The device checks take it, and several branches
            // read variables and dictionary texts through its Variables and Dictionary properties
            // instead of through VariablesAccess.
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);

            // Scratch strings shared by all pages and messages. Every branch assigns them before
            // AddParameter reads them, so no value carries over on purpose.
            string sValue = "";
            string sValue2 = "";
            string unit = "";
            int nSourceBlock;
            int row;
            // Starts as BlockNo but is overwritten by the message loop, so inside that loop it
            // always holds the current message number.
            int index = BlockNo;
            // Channel flags of the current message. They are reset and filled again for each
            // matching message by MailFileType.
            bool bMail = false;
            bool bPis = false;
            bool bPlics = false;
            // Block-level bit array of active flags. Bit index-1 belongs to message index, so
            // message 3 is read from bit 2.
            ByteArray byMbCBAssignment = new ByteArray(VariablesAccess.GetValue("MbList", BlockNo));
            // Inclusive upper bound of the message scan, read once per call with the block number.
            int maxNo = VariablesAccess.GetIntValue("MaxMbCount", BlockNo);

            // Walks the enum values in declaration order, so the type pages appear in that order
            // under parentElement.
            foreach (BlockDefMB.MbTypes kType in Enum.GetValues(typeof(BlockDefMB.MbTypes)))
            {
                // Counts only the messages actually shown for this type, starting at 1 for each
                // type. For example, if messages 2 and 5 are the shown TIME messages, their labels
                // end in 1 and 2 while their page names stay Message2 and Message5.
                int cnt = 1;

                if (kType != BlockDefMB.MbTypes.NONE)
                {
                    // Container page for one message type. false.ToString() yields "False", which
                    // marks the page as not visible in the GUI.
                    SXmlElement type = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", false.ToString(), type);

                    // An enum value with no case here still gets its type page, but that page
                    // carries only the GUIVisible attribute, with no PageName and no Label.
                    switch (kType)
                    {
                        case BlockDefMB.MbTypes.TIME:
                            Documentation.AddAttribute("PageName", "TimeControlledMessages", type);
                            Documentation.AddAttribute("Label", dictionary.Text("6311"), type);
                            break;
                        case BlockDefMB.MbTypes.STATUS:
                            Documentation.AddAttribute("PageName", "StatusControlledMessages", type);
                            Documentation.AddAttribute("Label", dictionary.Text("6310"), type);
                            break;
                        case BlockDefMB.MbTypes.EVENT:
                            Documentation.AddAttribute("PageName", "EventControlledMessages", type);
                            Documentation.AddAttribute("Label", dictionary.Text("6309"), type);
                            break;
                        case BlockDefMB.MbTypes.TIMEEVENT:
                            Documentation.AddAttribute("PageName", "EventTimeControlledMessages", type);
                            Documentation.AddAttribute("Label", dictionary.Text("welsalio_sId_758"), type);
                            break;
                    }

                    // Every message is scanned again for each type. A message appears only under
                    // the type equal to its own MbType value.
                    for (index = 1; index <= maxNo; index++)
                    {
                        SXmlElement xml;
                        // MbType is read per message, with the message number as the index.
                        int MbType = VariablesAccess.GetIntValue("MbType", index);

                        if (MbType == (int)kType)
                        {
                            bMail = false;
                            bPis = false;
                            bPlics = false;
                            // Turns the message's file type into the three channel flags through
                            // ref parameters. The flags are cleared just before the call so that
                            // none can remain set from an earlier message.
                            MetScanPrMethods.MailFileType(VariablesAccess.GetIntValue("MbFileType", index), ref bMail, ref bPis, ref bPlics);

                            //Akkufehler dipslay entfernen!
                            bool akkuError = false;
                            // The single & evaluates IsPlicsMobile2 even when bPlics is false. The
                            // battery-state lookup below runs only when both are true.
                            if (met.IsPlicsMobile2(arg) & bPlics)
                            {
                                Plicsmobile2Functions funcs = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as Plicsmobile2Functions;
                                // The message whose number equals the index returned by
                                // AccuStateVisAvailable is left out of the list. Its threshold is
                                // shown instead as the VersandMAkku line on the time and
                                // time-event pages.
                                if (funcs.AccuStateVisAvailable(arg) == index)
                                    akkuError = true;
                            }

                            // Only messages with at least one channel and not excluded above
                            // produce a tab page. Skipped messages leave no page behind and do not
                            // advance cnt.
                            if ((bMail || bPis || bPlics) && !akkuError)
                            {
                                SXmlElement tabPage = new SXmlElement("Page");
                                Documentation.AddAttribute("PageName", "Message" + index.ToString(), tabPage);
                                // Post-increment: the label uses the current count, and the next
                                // shown message of this type gets the next number.
                                Documentation.AddAttribute("Label", dictionary.Text("6315") + " " + cnt++, tabPage);
                                Documentation.AddAttribute("GUIVisible", false.ToString(), tabPage);

                                // The bit for this message in the block's MbList selects one of
                                // two texts. The same pair of texts is used for the status-file
                                // option and the router active flag further down.
                                string sActive = byMbCBAssignment.GetBit(index - 1)
                                    ? dictionary.Text("1")
                                    : dictionary.Text("2");

                                AddParameter("Active", dictionary.Text("6312"), sActive, true, true, tabPage);

                                // Receiver page. Each channel flag adds the address entry under
                                // its own label, and only the mail channel also adds the subject.
                                xml = new SXmlElement("Page");
                                Documentation.AddAttribute("Label", dictionary.Text("6272"), xml);
                                Documentation.AddAttribute("PageName", "Receiver", xml);

                                if (bMail)
                                {
                                    // The message number is part of the variable name (for example
                                    // MailAddress3), and the lookup itself is made with index -1.
                                    AddParameter("MailAddress" + index.ToString(), dictionary.Text("40"), VariablesAccess.GetValue("MailAddress" + index.ToString(), -1), xml);
                                    AddParameter("MailSubject" + index.ToString(), dictionary.Text("6284"), VariablesAccess.GetValue("MailSubject" + index.ToString(), -1), xml);
                                }

                                if (bPis)
                                {
                                    AddParameter("MailAddress" + index.ToString(), dictionary.Text("29971"), VariablesAccess.GetValue("MailAddress" + index.ToString(), -1), xml);
                                }

                                if (bPlics)
                                {
                                    AddParameter("MailAddress" + index.ToString(), dictionary.Text("40"), VariablesAccess.GetValue("MailAddress" + index.ToString(), -1), xml);
                                }

                                tabPage.AddElement(xml);

                                // Send-criterion page, only for EVENT messages. It has three
                                // branches depending on the device kind reported by met.
                                if (MbType == (int)BlockDefMB.MbTypes.EVENT)
                                {
                                    xml = new SXmlElement("Page");
                                    Documentation.AddAttribute("Label", dictionary.Text("6313"), xml);
                                    Documentation.AddAttribute("PageName", "Sendekriterium", xml);

                                    // In this branch the unit comes from the source block's input
                                    // value. The text is the mode text, then " / ", then the
                                    // threshold followed by the unit string.
                                    if (met.IsPlicsMobile(arg) == true)
                                    {
                                        PlicsmobileFunctions funcs = new PlicsmobileFunctions();
                                        int SourceBlock = VariablesAccess.GetIntValue("MbSourceBlock", index);
                                        unit = DtmMethodsBase.UnitString(funcs.GetUnitForInputValue(SourceBlock, devData), "VVO2");
                                        // For example, a mode text M, threshold 50 and unit string
                                        // u give "M / 50u". GetMbBaText gets the mode selection,
                                        // the fixed value 2, the message number, the device data,
                                        // the dictionary and the device type id.
                                        sValue = met.GetMbBaText(VariablesAccess.GetIntValue("MbModeSel", index), 2, index, devData, dictionary, context.DeviceTypeId) + " / " + VariablesAccess.GetValue("MbThreshold", index) + unit;

                                        AddParameter("VersandBei", dictionary.Text("6314"), sValue, xml);

                                        // The hysteresis line is added only when the device passes
                                        // IsCompatibleVersion("C").
                                        if (met.IsCompatibleVersion("C", devData))
                                        {
                                            sValue = VariablesAccess.GetValue("MbHysteresis", index) + " %   " + met.GetMbHystBezug(index, devData, dictionary);
                                            AddParameter("MbHysteresis", dictionary.Text("3706"), sValue, xml);
                                        }
                                    }
                                    else if (met.IsPlicsMobile2(arg) == true)
                                    {
                                        // The source block number is read through arg.Variables
                                        // with the "MB" group and the message index.
                                        row = arg.Variables.GetVariable("MbSourceBlock", "MB", index).ValueInt;

                                        Plicsmobile2Functions funcs = new Plicsmobile2Functions();
                                        // When the source block value is 16, the criterion is a
                                        // fixed text plus the integer threshold with "%". In that
                                        // case no unit, mode text or hysteresis line is added.
                                        if (row == 16)
                                        {
                                            sValue = arg.Dictionary.Text("FentaTia_sId_171019_105843") + " " + arg.Variables.GetVariable("MbThreshold", "MB", index).ValueInt.ToString() + "%";

                                            AddParameter("VersandBei", dictionary.Text("6314"), sValue, xml);
                                        }
                                        else
                                        {
                                            // Same value as row, read again for the unit lookup,
                                            // which in this branch takes arg.Variables rather than
                                            // devData.
                                            int SourceBlock = arg.Variables.GetVariable("MbSourceBlock", "MB", index).ValueInt;
                                            unit = DtmMethodsBase.UnitString(funcs.GetUnitForInputValue(SourceBlock, arg.Variables), "VVO2");
                                            sValue = met.GetMbBaText(arg.Variables.GetVariable("MbModeSel", "MB", index).ValueInt, 2, index, arg.Variables, arg.Dictionary, arg.Context.DeviceTypeId) + " / " + VariablesAccess.GetValue("MbThreshold", index) + unit;

                                            AddParameter("VersandBei", dictionary.Text("6314"), sValue, xml);
                                            // In this branch the hysteresis line is added without
                                            // the version check that the other two branches apply.
                                            sValue = VariablesAccess.GetValue("MbHysteresis", index) + " %   " + met.GetMbHystBezug(index, devData, dictionary);
                                            AddParameter("MbHysteresis", dictionary.Text("3706"), sValue, xml);
                                        }
                                    }
                                    else
                                    {
                                        // row is the source block number. It is used both for the
                                        // output-value unit and as the index of the FbTag lookup.
                                        row = VariablesAccess.GetIntValue("MbSourceBlock", index);
                                        unit = DtmMethodsBase.UnitString(met.GetUnitForOutValue(VariablesAccess.GetIntValue("MbValueSel", index), row, devData), "VVO2");
                                        // Converts the block number to an item number within the
                                        // "FB" blocks. Only the device-type condition below uses
                                        // it.
                                        nSourceBlock = met.ItemNoFromBlockNo(row, "FB", context.DeviceTypeId);

                                        sValue = "";
                                        // When the source block has no FbTag, sValue stays empty,
                                        // but the VersandBei entry is still added with an empty
                                        // value.
                                        if (VariablesAccess.GetInstanceVariable("FbTag", row) != null)
                                        {
                                            // For device type id "160662" and item numbers above
                                            // 3, the threshold and unit are left out, and only the
                                            // mode text and the tag text are shown.
                                            if (context.DeviceTypeId == "160662" && nSourceBlock > 3)
                                            {
                                                sValue = met.GetMbBaText(VariablesAccess.GetIntValue("MbModeSel", index), 2, index, devData, dictionary, context.DeviceTypeId) + " / " + dictionary.Text("6123") + ": " + VariablesAccess.GetValue("FbTag", row);
                                            }
                                            else
                                            {
                                                sValue = met.GetMbBaText(VariablesAccess.GetIntValue("MbModeSel", index), 2, index, devData, dictionary, context.DeviceTypeId) + " / " + VariablesAccess.GetValue("MbThreshold", index) + unit + " / " + dictionary.Text("6123") + ": " + VariablesAccess.GetValue("FbTag", row);
                                            }

                                        }

                                        AddParameter("VersandBei", dictionary.Text("6314"), sValue, xml);

                                        if (met.IsCompatibleVersion("C", devData))
                                        {
                                            sValue = VariablesAccess.GetValue("MbHysteresis", index) + " %   " + met.GetMbHystBezug(index, devData, dictionary);
                                            AddParameter("MbHysteresis", dictionary.Text("3706"), sValue, xml);
                                        }
                                    }

                                    // The criterion page is attached to the tab page after all of
                                    // its entries have been added.
                                    tabPage.AddElement(xml);
                                }

                                // This block and the ones for status and time messages have texts
                                // and page names of their own, unlike the event block.
                                if (MbType == (int)BlockDefMB.MbTypes.TIMEEVENT)
                                {
                                    // Send-time page for TIMEEVENT messages. It uses the same page
                                    // name and label text as the TIME page.
                                    xml = new SXmlElement("Page");
                                    Documentation.AddAttribute("Label", dictionary.Text("6323"), xml);
                                    Documentation.AddAttribute("PageName", "Sendezeitpunkt", xml);

                                    // The time description comes from GetMbZeitText with the
                                    // message number and true as its last argument.
                                    sValue = met.GetMbZeitText(index, devData, dictionary, true);
                                    AddParameter("VersandZ", dictionary.Text("welsalio_sId_744"), sValue, xml);

                                    // A separate bit array holds this message's
                                    // measurement-point assignment. Bit i-1 stands for point i.
                                    ByteArray byCbAssignment = new ByteArray(devData.GetVariable("MbCbAssignment", "MB", index).ValueStr);
                                    // The first measurement-point line gets the heading label and
                                    // later lines get a blank label. first also decides whether
                                    // the interval line is shown.
                                    bool first = true;
                                    UnitList list = new UnitList(2);
                                    // Measurement points are numbered from 1 to MaxMstCount. That
                                    // count is read without an index and is evaluated again on
                                    // each pass.
                                    for (int i = 1; i <= VariablesAccess.GetIntValue("MaxMstCount"); i++)
                                    {
                                        if (byCbAssignment.GetBit(i - 1))
                                        {
                                            // Builds "text / threshold unit". The threshold is
                                            // read from the CB group and the unit text comes from
                                            // UnitList by the CbValueUnit code.
                                            sValue = arg.Dictionary.Text("welsalio_sId_757") + " / " + devData.GetVariable("CbThreshold", "CB", i).ValueStr;

                                            int sValueSel = devData.GetVariable("CbValueSel", "CB", i).ValueInt;
                                            sValue += " " + list.Unit(devData.GetVariable("CbValueUnit", "CB", i).ValueInt);

                                            // The existence check goes through arg.Variables, but
                                            // the tag value itself is read from devData. The tag
                                            // text is appended with the point number.
                                            if (arg.Variables.GetVariable("FbTag", "FB", i) != null)
                                                sValue = sValue + " / " + dictionary.Text("6123") + " " + i.ToString() + ": " + devData.GetVariable("FbTag", "FB", i).ValueStr;

                                            if (first)
                                            {
                                                AddParameter("VersandM" + i.ToString(), dictionary.Text("welsalio_sId_745"), sValue, xml);
                                                first = false;
                                            }
                                            else
                                                AddParameter("VersandM" + i.ToString(), " ", sValue, xml);
                                        }
                                    }

                                    //Akkustand  einbauen
                                    if (met.IsPlicsMobile2(arg) & bPlics)
                                    {
                                        Plicsmobile2Functions funcs = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as Plicsmobile2Functions;
                                        if (funcs.AccuStateVis(arg))
                                        {
                                            int akkuIndex = funcs.AccuStateVisAvailable(arg);
                                            if (akkuIndex != 0)
                                            {
                                                // The battery line shows the threshold of the
                                                // excluded message, found by akkuIndex, as an
                                                // integer with "%".
                                                sValue = arg.Dictionary.Text("FentaTia_sId_171026_075056") + " " + arg.Variables.GetVariable("MbThreshold", "MB", akkuIndex).ValueInt.ToString() + "%";

                                                // The battery line takes the heading only if no
                                                // measurement point was listed. It does not clear
                                                // first.
                                                if (first)
                                                    AddParameter("VersandMAkku", dictionary.Text("welsalio_sId_745"), sValue, xml);
                                                else
                                                    AddParameter("VersandMAkku", " ", sValue, xml);
                                            }
                                        }
                                    }

                                    // The minimum interval is shown only when at least one
                                    // measurement point was listed, because a battery line alone
                                    // leaves first true.
                                    if (!first)
                                    {
                                        // Integer division by 60, shown as minutes, so a stored
                                        // 150 becomes "2 min" and a stored 59 becomes "0 min".
                                        sValue = (arg.Variables.GetVariable("MbMinTimeIntervall", "MB", index).ValueInt / 60).ToString() + " min";
                                        AddParameter("VersandI", dictionary.Text("welsalio_sId_746"), sValue, xml);
                                    }
                                    tabPage.AddElement(xml);
                                }

                                // STATUS messages get a criterion page with one fixed text and no
                                // message-specific values.
                                if (MbType == (int)BlockDefMB.MbTypes.STATUS)
                                {
                                    xml = new SXmlElement("Page");
                                    Documentation.AddAttribute("Label", dictionary.Text("6313"), xml);
                                    Documentation.AddAttribute("PageName", "Sendekriterium", xml);

                                    sValue = dictionary.Text("4219");
                                    AddParameter("VersandBei", dictionary.Text("6314"), sValue, xml);

                                    tabPage.AddElement(xml);
                                }

                                // TIME messages show only the send time, plus the battery line
                                // when the same conditions as on the time-event page hold.
                                if (MbType == (int)BlockDefMB.MbTypes.TIME)
                                {
                                    xml = new SXmlElement("Page");
                                    Documentation.AddAttribute("Label", dictionary.Text("6323"), xml);
                                    Documentation.AddAttribute("PageName", "Sendezeitpunkt", xml);

                                    sValue = met.GetMbZeitText(index, devData, dictionary, true);
                                    AddParameter("Versand", dictionary.Text("6324"), sValue, xml);

                                    if (met.IsPlicsMobile2(arg) & bPlics)
                                    {
                                        Plicsmobile2Functions funcs = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as Plicsmobile2Functions;
                                        if (funcs.AccuStateVis(arg))
                                        {
                                            int akkuIndex = funcs.AccuStateVisAvailable(arg);
                                            if (akkuIndex != 0)
                                            {
                                                sValue = arg.Dictionary.Text("FentaTia_sId_171026_075056") + " " + arg.Variables.GetVariable("MbThreshold", "MB", akkuIndex).ValueInt.ToString() + "%";

                                                // Unlike the time-event page, the battery line here
                                                // always carries the heading label, because no
                                                // measurement-point lines come before it.
                                                AddParameter("VersandMAkku", dictionary.Text("welsalio_sId_745"), sValue, xml);
                                            }
                                        }
                                    }
                                    tabPage.AddElement(xml);
                                }

                                // Notification page: power scheme, message kind, content, assigned
                                // values, SMS count and file format, in that order.
                                xml = new SXmlElement("Page");
                                Documentation.AddAttribute("Label", dictionary.Text("6315"), xml);
                                Documentation.AddAttribute("PageName", "Benachrichtigung", xml);

                                // The power-scheme line is added only for IsPlicsMobile2 devices
                                // whose PmContinous value is 2. For it, arg is rebuilt with the
                                // message number as its index.
                                if (met.IsPlicsMobile2(arg) == true)
                                    if (arg.Variables.GetVariable("PmContinous").ValueInt == 2)
                                    {
                                        arg = new DtmMethodArgument(devData, context, dictionary, index, paramList);
                                        Plicsmobile2Functions funcs = new Plicsmobile2Functions();
                                        // GetPowerSchemeText returns a dictionary key, which is
                                        // then translated through arg.Dictionary.
                                        sValue = arg.Dictionary.Text(funcs.GetPowerSchemeText(arg));
                                        AddParameter("Energieschema", dictionary.Text("welsalio_sId_291"), sValue, xml);
                                    }

                                // Maps the file type to a message kind (sValue) and a content text
                                // (sValue2). For example, 11 gives "SMS" with text 38, 224 gives
                                // "E-Mail" with "Debug.log", and any value not listed falls to the
                                // default E-Mail case with text 6359.
                                switch (VariablesAccess.GetIntValue("MbFileType", index))
                                {
                                    case 0:
                                    case 1:
                                    case 2:
                                    case 3:
                                    case 4:
                                    case 5:
                                    case 6:
                                    case 7:
                                    case 8:
                                        sValue = "E-Mail";
                                        sValue2 = dictionary.Text("38");
                                        break;
                                    case 9:
                                        sValue = "E-Mail";
                                        sValue2 = dictionary.Text("6408");
                                        break;
                                    case 20:
                                    case 21:
                                    case 22:
                                    case 23:
                                    case 24:
                                        sValue = "E-Mail";
                                        sValue2 = dictionary.Text("6410");
                                        break;
                                    case 100:
                                        sValue = "E-Mail";
                                        sValue2 = dictionary.Text("6454");
                                        break;
                                    case 224:
                                        sValue = "E-Mail";
                                        sValue2 = "Debug.log";
                                        break;
                                    case 225:
                                        sValue = "E-Mail";
                                        sValue2 = "Modem.log";
                                        break;
                                    case 240:
                                        sValue = "E-Mail";
                                        sValue2 = "WEB-VV.log";
                                        break;
                                    case 241:
                                        sValue = "E-Mail";
                                        sValue2 = "SMTP.log";
                                        break;
                                    case 242:
                                        sValue = "E-Mail";
                                        sValue2 = "POP.log";
                                        break;
                                    case 111:
                                        sValue = "E-Mail";
                                        sValue2 = arg.Dictionary.Text("welsalio_sId_264");
                                        break;
                                    case 238:
                                        sValue = "E-Mail";
                                        sValue2 = dictionary.Text("6461");
                                        break;
                                    case 11:
                                        sValue = "SMS";
                                        sValue2 = dictionary.Text("38");
                                        break;
                                    case 13:
                                        sValue = "SMS";
                                        sValue2 = dictionary.Text("3854");
                                        break;
                                    case 40:
                                        // Cases 30, 40, 41, 60, 61, 63 and 64 set sValue2 to "",
                                        // which suppresses the content line below.
                                        sValue = arg.Dictionary.Text("Welsalio_sId_170421_131539");
                                        sValue2 = "";
                                        break;
                                    case 41:
                                        sValue = dictionary.Text("torberio_sId_51");
                                        sValue2 = "";
                                        break;
                                    case 30:
                                        sValue = dictionary.Text("welsalio_sId_826");
                                        sValue2 = "";
                                        break;
                                    case 60:
                                    case 63:
                                        sValue = dictionary.Text("Welsalio_sId_160616_135816");
                                        sValue2 = "";
                                        break;
                                    case 61:
                                    case 64:
                                        sValue = dictionary.Text("Welsalio_sId_150914_081239");
                                        sValue2 = "";
                                        break;
                                    default:
                                        sValue = "E-Mail";
                                        sValue2 = dictionary.Text("6359");
                                        break;
                                }

                                AddParameter("Nachrichtentyp", dictionary.Text("6369"), sValue, xml);

                                // The content entry is added only when the mapping above gave a
                                // non-empty text.
                                if (sValue2 != "")
                                {
                                    AddParameter("Nachrichteninhalt", dictionary.Text("6366"), sValue2, xml);
                                }

                                // array collects the assigned-value labels only in the generic
                                // device branch of the next switch. Its size is reused for the SMS
                                // count.
                                ArrayList array = new ArrayList();
                                ArrayList stArray = new ArrayList();

                                int nCount = 0;
                                int nSource = 0;

                                // Second pass on the same file type. It lists which values or
                                // curves the message carries, and the listed file types with an
                                // empty case add nothing.
                                switch (VariablesAccess.GetIntValue("MbFileType", index))
                                {
                                    case 20:
                                    case 21:
                                    case 22:
                                    case 23:
                                    case 24:
                                        {
                                            //Pocket drucken
                                            ByteArray byMbPBAssignment = new ByteArray(VariablesAccess.GetValue("MbPbAssignment", index));
                                            // nCount numbers the entry names Kurve0, Kurve1 and so
                                            // on, counting only the curves actually listed.
                                            nCount = 0;
                                            // Trend blocks are scanned 0-based up to MaxTbCount
                                            // exclusive. A trend is listed when it is active (1),
                                            // has a source above 0, that source is an active
                                            // measurement point, and bit i of MbPbAssignment is
                                            // set.
                                            for (int i = 0; i < VariablesAccess.GetIntValue("MaxTbCount", -1); i++)
                                            {
                                                if (VariablesAccess.GetIntValue("TrendActive", i) == 1)
                                                {
                                                    nSource = VariablesAccess.GetIntValue("TrendSourceBlock", i);

                                                    if (nSource > 0)
                                                    {
                                                        DtmMethodArgument m_args = new DtmMethodArgument(devData, context, dictionary, nSource, paramList);
                                                        if (met.IsMstActive(m_args))
                                                        {
                                                            if (byMbPBAssignment.GetBit(i))
                                                            {
                                                                if (nCount == 0)
                                                                {
                                                                    sValue = "(" + VariablesAccess.GetValue("FbTag", nSource) + ")";
                                                                    // The label shows the trend number from 1, so trend
                                                                    // index 0 is labeled with 1.
                                                                    AddParameter("Kurve" + nCount.ToString(), dictionary.Text("4363") + " " + (i + 1).ToString(), sValue, xml);
                                                                }
                                                                else
                                                                {
                                                                    // Every curve after the first gets a leading tab
                                                                    // before the bracketed tag.
                                                                    sValue = "\t(" + VariablesAccess.GetValue("FbTag", nSource) + ")";
                                                                    AddParameter("Kurve" + nCount.ToString(), dictionary.Text("4363") + " " + (i + 1).ToString(), sValue, xml);
                                                                }
                                                                nCount++;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            break;
                                        }
                                    // These file types show no assigned values on this page.
                                    case 13:        // SMS
                                    case 30:
                                    case 40:
                                    case 41:
                                    case 60:
                                    case 61:
                                    case 63:
                                    case 64:
                                    case 100:
                                    case 224:
                                    case 225:
                                    case 238:
                                    case 240:
                                    case 241:
                                    case 242:
                                        {
                                            break;
                                        }
                                    case 0:
                                    case 1:
                                    case 2:
                                    case 3:
                                    case 4:
                                    case 5:
                                    case 6:
                                    case 7:
                                    case 8:
                                    case 9:
                                    case 11:
                                        {
                                            // File types 0 to 11 list their assigned values in a
                                            // different way for each device kind.
                                            if (met.IsPlicsMobile(arg) == true)
                                            {
                                                ByteArray byMbPBAssignment2 = new ByteArray(VariablesAccess.GetValue("MbPbAssignment", index));
                                                // Bit i of MbPbAssignment selects szValues[i], so
                                                // bits 0 to 3 map to the four texts in this order.
                                                string[] szValues = new string[4]{ arg.Dictionary.Text("3102"),			// Füllstand
                                                                                    arg.Dictionary.Text("3113"),			// Temperatur
                                                                                    arg.Dictionary.Text("3804"),			// 4-20 mA-In
                                                                                    arg.Dictionary.Text("10")};				// Alarme
                                                bool first = true;
                                                for (int i = 0; i < szValues.Length; i++)
                                                {
                                                    sValue = szValues[i];
                                                    if (byMbPBAssignment2.GetBit(i))
                                                    {
                                                        if (first)
                                                        {
                                                            AddParameter("PlsWerte" + i.ToString(), dictionary.Text("2001"), sValue, xml);
                                                            first = false;
                                                        }
                                                        else
                                                            AddParameter("PlsWerte" + i.ToString(), " ", sValue, xml);
                                                    }
                                                }
                                            }
                                            else if (met.IsPlicsMobile2(arg) == true)
                                            {
                                                ByteArray byMbPBAssignment2 = new ByteArray(arg.Variables.GetVariable("MbPbAssignment", "MB", index).ValueStr);
                                                bool first = true;
                                                // Measurement points 1 to MaxMstCount are listed
                                                // when the point is active and bit i-1 is set. The
                                                // text is formatted with the point number.
                                                for (int maxMst = arg.Variables.GetVariable("MaxMstCount").ValueInt, i = 1; i <= maxMst; i++)
                                                {
                                                    // This four-argument constructor binds the argument
                                                    // to measurement point i and is called without
                                                    // paramList.
                                                    DtmMethodArgument m_args = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i);

                                                    if (met.IsMstActive(m_args))
                                                    {
                                                        if (byMbPBAssignment2.GetBit(i - 1))
                                                        {
                                                            sValue = arg.Dictionary.Text("7142", i.ToString());
                                                            if (first)
                                                            {
                                                                AddParameter("Messstellen" + i.ToString(), dictionary.Text("6125"), sValue, xml);
                                                                first = false;
                                                            }
                                                            else
                                                                AddParameter("Messstellen" + i.ToString(), " ", sValue, xml);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Generic devices: each set bit i-1, for i from 1 to
                                                // MaxPbCount, adds a numbered text. When
                                                // PbSourceBlock and that block's FbTag exist, the
                                                // tag is appended in brackets.
                                                ByteArray byMbPBAssignment2 = new ByteArray(VariablesAccess.GetValue("MbPbAssignment", index));
                                                sValue = "";
                                                for (int i = 1; i <= VariablesAccess.GetIntValue("MaxPbCount", -1); ++i)
                                                {
                                                    if (byMbPBAssignment2.GetBit(i - 1))
                                                    {
                                                        string text = dictionary.Text("4351", i.ToString());
                                                        if (VariablesAccess.GetValue("PbSourceBlock", i) != null)
                                                        {
                                                            nSource = VariablesAccess.GetIntValue("PbSourceBlock", i);

                                                            if (VariablesAccess.GetValue("FbTag", nSource) != null)
                                                            {
                                                                text = text + " (" + VariablesAccess.GetValue("FbTag", nSource) + ")";
                                                            }
                                                        }

                                                        array.Add(text);
                                                    }
                                                }
                                                // Fallback shown when no bit is set. It is replaced
                                                // by the first collected text when array is not
                                                // empty.
                                                sValue = dictionary.Text("6178");		// Alle Variablen

                                                if (array.Count > 0)
                                                {
                                                    sValue = array[0].ToString();
                                                }

                                                // The first value is named PlsWerte and later ones
                                                // PlsWerte1, PlsWerte2 and so on, so three collected
                                                // texts give PlsWerte, PlsWerte1 and PlsWerte2.
                                                AddParameter("PlsWerte", dictionary.Text("6316"), sValue, xml);

                                                for (int i = 1; i < array.Count; ++i)
                                                {
                                                    sValue = array[i].ToString();
                                                    AddParameter("PlsWerte" + i.ToString(), " ", sValue, xml);
                                                }
                                            }
                                            break;
                                        }
                                }

                                if (bPis)
                                {
                                    if (met.IsPlicsMobile2(arg) == false)
                                        if (VariablesAccess.GetIntValue("MbFileType", index) != 13)
                                        {
                                            // Integer arithmetic over the collected texts: 0 to 2
                                            // entries give 1, 3 to 5 give 2, 6 to 8 give 3. For
                                            // other device kinds array stays empty, so the result
                                            // is 1.
                                            sValue = ((array.Count + 3) / 3).ToString();
                                            AddParameter("AnzahlSms", dictionary.Text("6371"), sValue, xml);
                                        }
                                }

                                // File-format details for the mail channel. Types 9, 11, 13 and 20
                                // show only the format text, while 0 to 8 and 21 to 24 add the
                                // separators and the status-file option.
                                if (bMail)
                                {
                                    sValue = met.GetMbFileTypeText(VariablesAccess.GetIntValue("MbFileType", index), arg);

                                    switch (VariablesAccess.GetIntValue("MbFileType", index))
                                    {
                                        case 9:
                                        case 11:
                                        case 13:
                                        case 20:
                                            AddParameter("DatenVersendenAls", dictionary.Text("6318"), sValue, xml);
                                            break;
                                        case 0:
                                        case 1:
                                        case 2:
                                        case 3:
                                        case 4:
                                        case 5:
                                        case 6:
                                        case 7:
                                        case 8:
                                        case 21:
                                        case 22:
                                        case 23:
                                        case 24:
                                            AddParameter("DatenVersendenAls", dictionary.Text("6318"), sValue, xml);

                                            // The decimal separator is shown in quotes after an
                                            // indented text.
                                            AddParameter("MitDzp", " ", "    " + dictionary.Text("6321") + " \"" + VariablesAccess.GetValue("MbSeparatorDp", index) + "\"", xml);
                                            // A tab field separator is shown as the word TAB in
                                            // quotes, because the tab character itself would not
                                            // be visible.
                                            if (VariablesAccess.GetValue("MbSeparatorField", index) == "\t")
                                            {
                                                sValue = " \"TAB\"";
                                            }
                                            else
                                            {
                                                sValue = " \"" + VariablesAccess.GetValue("MbSeparatorField", index) + "\"";
                                            }
                                            AddParameter("MitListentrennzeichen", " ", "    " + dictionary.Text("6322") + sValue, xml);
                                            // The status-file line shows one of the same two texts
                                            // used for the Active entry, chosen by whether the
                                            // file type supports a status option.
                                            if (met.MbFileTypeHasStatusOption(VariablesAccess.GetIntValue("MbFileType", index)) == true)
                                            {
                                                sValue = dictionary.Text("1");
                                            }
                                            else
                                            {
                                                sValue = dictionary.Text("2");
                                            }
                                            AddParameter("StatusdateiAlsAnhang", dictionary.Text("6319"), sValue, xml);
                                            break;
                                    }
                                }

                                // The notification page is attached after every entry above has
                                // been added.
                                tabPage.AddElement(xml);

                                if (bPlics)
                                {
                                    // The router page is added only for the bPlics channel and
                                    // only when LucomRouterActiveVisible allows it.
                                    if (met.LucomRouterActiveVisible(arg))
                                    {
                                        xml = new SXmlElement("Page");
                                        Documentation.AddAttribute("Label", dictionary.Text("Welsalio_sId_140903_140809"), xml);
                                        Documentation.AddAttribute("PageName", "LucomRouter", xml);

                                        // LucomRouterActive is compared as the string "1", read
                                        // from devData rather than through VariablesAccess.
                                        if (devData.GetVariable("LucomRouterActive").ValueStr == "1")
                                            sValue = dictionary.Text("1");
                                        else
                                            sValue = dictionary.Text("2");
                                        AddParameter("LucomRouterActive", dictionary.Text("Welsalio_sId_140903_151627"), sValue, xml);

                                        // The user name, password, dial and reply lines are added
                                        // only when the router is active.
                                        if (devData.GetVariable("LucomRouterActive").ValueStr == "1")
                                        {
                                            sValue = VariablesAccess.GetValue("LucomRouterUserName");
                                            AddParameter("LucomRouterUserName", dictionary.Text("6239"), sValue, xml);

                                            sValue = VariablesAccess.GetValue("LucomRouterPassword");
                                            // The password is shown as one asterisk per character,
                                            // so an 8-character value appears as eight asterisks.
                                            string szTemp = new string('*', sValue.Length);
                                            AddParameter("LucomRouterPassword", dictionary.Text("6250"), szTemp, xml);

                                            // Heading line with a blank value. The three values
                                            // after it get a trailing space, so an empty value
                                            // still produces a non-empty entry.
                                            AddParameter("AdditionalAT", dictionary.Text("welsalio_sId_120308_163214"), " ", xml);
                                            sValue = VariablesAccess.GetValue("LucomRoutePreDial");
                                            AddParameter("LucomRoutePreDial", dictionary.Text("Welsalio_sId_140806_143932"), sValue + " ", xml);
                                            sValue = VariablesAccess.GetValue("LucomRouterPostReplace");
                                            AddParameter("LucomRouterPostReplace", dictionary.Text("Welsalio_sId_140806_143939"), sValue + " ", xml);
                                            sValue = VariablesAccess.GetValue("LucomRouterFailure");
                                            AddParameter("LucomRouterFailure", dictionary.Text("welsalio_sId_120309_081411"), sValue + " ", xml);
                                        }
                                        tabPage.AddElement(xml);
                                    }
                                }

                                // The tab page joins its type page only after all of its subpages
                                // have been added.
                                type.AddElement(tabPage);
                            }
                        }
                    }
                    // The type page is added even when no message of this type was shown, so
                    // parentElement always receives one page for each enum value other than NONE.
                    parentElement.AddElement(type);
                }
            }
        }
    }
}
