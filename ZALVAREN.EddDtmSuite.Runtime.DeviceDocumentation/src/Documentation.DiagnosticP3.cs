/*
 * Builds the diagnostic section of a device document as an XML tree under a "root" element. It
 * asks the DtmMethodsBase chosen by the context's function namespace for a diagnosis window list,
 * then walks its blocks in order. Each block becomes either a "Page" element holding "Parameter"
 * children or a single "Parameter" placed directly under the root. Values come from the DynVal
 * children of dynInfo, from device variables, or from the status-text functions on that
 * DtmMethodsBase. The same DtmMethodArgument is passed to every one of those calls. Each block is
 * handled inside its own try/catch, so a block that throws is traced and left out while the rest
 * still build.
 */
using System;
using System.Xml;
using System.Diagnostics;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class Documentation
    {
        /// <summary>
        /// dynInfo is expected to hold DynVal children keyed by a "name" attribute and carrying
        /// "valueStr", "valueStrFm", "unitStr" and sometimes "parameterStatus" attributes. The
        /// returned root keeps the block order of the window list.
        /// </summary>
        SXmlElement BuildDiagnosticP3(XmlElement dynInfo, InstanceVariables onlineData)
        {
            Trace.WriteLine("+ BuildDiagnosticP3", "Documentation");
            SXmlElement returnValue = new SXmlElement("root");
            // One argument object, built from the device data, context, dictionary and parameter
            // list, is shared by the window-list call and every status-text lookup below.
            DtmMethodArgument mArg = new DtmMethodArgument(this.devData, this.context, dictionary, 0, parList);
            // The function set is picked by the context's namespace, so the list contents and
            // status texts depend on which device family the context names.
            DtmMethodsBase mBase = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

            // Each block in the returned list has a Name, Label, ContentType and an Items list.
            // The Name drives the switch below.
            MvItemInfoList mwList = (MvItemInfoList)mBase.InvokeFunction("DiagnosisWindowList", mArg, "");

            // Blocks are processed strictly in list order, and output elements are appended in
            // that same order.
            for (int i = 0; i < mwList.Blocks.Count; i++)
            {
                // A failure inside one block reaches the catch at the end of the loop body. Any
                // element for that block not yet added to returnValue is lost, and later blocks
                // still run.
                try
                {
                    string valueStr;
                    // Block names not listed as cases fall to the default branch, which handles
                    // generic blocks by their items or content type.
                    switch (mwList.Blocks[i].Name)
                    {
                        case "ZalvarenState":
                            {
                                // The XPath selects the first DynVal child whose name attribute
                                // matches. SelectSingleNode returns null when none exists, and the
                                // null checks below turn that case into "---".
                                XmlElement dynVal = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"ZalvarenState\"]");
                                XmlElement dynVal2 = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"NamurState\"]");
                                XmlElement dynVal3 = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"DetailedState\"]");
                                valueStr = "";

                                if (dynVal != null)
                                {
                                    // GetAttribute returns an empty string for a missing
                                    // attribute, so a missing or empty valueStr both show "---".
                                    if (dynVal.GetAttribute("valueStr") == "")
                                    {
                                        valueStr = "---";
                                    }
                                    else
                                    {
                                        // The raw state string is parsed to an int and mapped to
                                        // display text by the function set.
                                        valueStr = mBase.GetStatusText(mArg, DtmMethodsBase.IntParse(dynVal.GetAttribute("valueStr")));
                                        // The detail is appended only when a detail value exists
                                        // and the main state is not "0". For example, state "3"
                                        // with detail "12" yields the state text followed by a new
                                        // line and "Detailstatus: 12". State "0" yields the state
                                        // text alone.
                                        if (dynVal3 != null && dynVal3.GetAttribute("valueStr") != "" && dynVal.GetAttribute("valueStr") != "0")
                                        {
                                            valueStr = valueStr + "\nDetailstatus: " + dynVal3.GetAttribute("valueStr");
                                        }
                                    }
                                }
                                else
                                {
                                    valueStr = "---";
                                }
                                // This block is emitted as a bare Parameter under the root rather
                                // than as a Page.
                                SXmlElement pElement = new SXmlElement("Parameter");
                                AddAttribute("Name", mwList.Blocks[i].Name, pElement);
                                AddAttribute("Text", mwList.Blocks[i].Label, pElement);
                                AddAttribute("Value", valueStr, pElement);
                                returnValue.AddElement(pElement);
                            }
                            break;

                        // These four measurement-value blocks share one handling path. Each
                        // becomes a Page with one Parameter per item that parList knows.
                        case "MeasValues":
                        case "InterfaceMeasValues":
                        case "OutputMeasValues":
                        case "AdditionalMeasValues":
                            {
                                SXmlElement pElement = new SXmlElement("Page");
                                AddAttribute("Label", mwList.Blocks[i].Label, pElement);
                                AddAttribute("PageName", mwList.Blocks[i].Name, pElement);
                                MvItemInfoList mkList = mwList.Blocks[i];
                                for (int j = 0; j < mkList.Items.Count; j++)
                                {
                                    // Items whose name is not found in parList are skipped
                                    // silently and produce no Parameter.
                                    Parameter valueParameter = parList.Items.GetItemByName(mkList.Items[j].Name);
                                    if (valueParameter != null)
                                    {
                                        String vname = mkList.Items[j].Label;
                                        // "---" stays the value if the lookup throws before
                                        // assignment or the bus type falls to the default branch.
                                        valueStr = "---";
                                        try
                                        {
                                            XmlElement dynVal = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"" + mkList.Items[j].Name + "\"]");
                                            // The sub-device id is rebuilt from the context's
                                            // DeviceTypeId for every item. Its bus type decides
                                            // how the status string is turned into text.
                                            ZalvarenSubDeviceId vsd = new ZalvarenSubDeviceId(this.context.DeviceTypeId);

                                            switch (vsd.BusType)
                                            {
                                                case ZalvarenSubDeviceId.BusTypes.Analog:
                                                case ZalvarenSubDeviceId.BusTypes.SidePro:
                                                case ZalvarenSubDeviceId.BusTypes.PBus2:
                                                case ZalvarenSubDeviceId.BusTypes.Profinet:
                                                case ZalvarenSubDeviceId.BusTypes.PlicsHost:

                                                    // On these bus types, "0" is shown as "OK" and an
                                                    // empty value as "---". Any other value is passed as
                                                    // a string to GetMvalStatusText.
                                                    if (dynVal.GetAttribute("valueStr") == "0")
                                                    {
                                                        valueStr = "OK";
                                                    }
                                                    else if (dynVal.GetAttribute("valueStr") == "")
                                                    {
                                                        valueStr = "---";
                                                    }
                                                    else
                                                    {
                                                        valueStr = mBase.GetMvalStatusText(mArg, dynVal.GetAttribute("valueStr"));
                                                    }

                                                    break;
                                                // On this bus type the raw status string is passed
                                                // through the quality-text function, with no special
                                                // case for "0" or empty.
                                                case ZalvarenSubDeviceId.BusTypes.pb:
                                                    valueStr = mBase.PaOutStatusQualityText(mArg, dynVal.GetAttribute("valueStr"));
                                                    break;

                                                // This bus type uses the same quality-text
                                                // formatting as the case above.
                                                case ZalvarenSubDeviceId.BusTypes.ff:
                                                    valueStr = mBase.PaOutStatusQualityText(mArg, dynVal.GetAttribute("valueStr"));
                                                    break;

                                                // Any other bus type leaves valueStr at "---".
                                                default:
                                                    break;
                                            }
                                            
                                        }
                                        catch (Exception ex)
                                        {
                                            // The exception is only traced, so the item is still
                                            // emitted below with whatever valueStr held when it
                                            // was thrown. This is usually "---" when the DynVal
                                            // lookup returned null.
                                            Trace.WriteLine("  BuildDiagnosticP3 " + vname + " Error: " + ex.Message, "Documentation");
                                        }

                                        SXmlElement pElement2 = new SXmlElement("Parameter");
                                        AddAttribute("Name", mkList.Items[j].Name, pElement2);
                                        AddAttribute("Text", vname, pElement2);
                                        AddAttribute("Value", valueStr, pElement2);
                                        pElement.AddElement(pElement2);
                                    }
                                }
                                // The page is added even when no item matched parList and it has
                                // no Parameter children.
                                returnValue.AddElement(pElement);
                            }
                            break;

                        case "PaOut1":
                        case "PaOut2":
                        case "PaOut3":
                            {
                                SXmlElement pElement = new SXmlElement("Page");
                                AddAttribute("Label", mwList.Blocks[i].Label, pElement);
                                AddAttribute("PageName", mwList.Blocks[i].Name, pElement);

                                // The function-block index is taken from the last character of the
                                // block name, so "PaOut2" gives "2" and the lookups target names
                                // like "PA_FB2_Out_Status". The case labels guarantee the suffix
                                // is 1, 2 or 3.
                                String v = "1";
                                if (mwList.Blocks[i].Name.EndsWith("2")) v = "2";
                                if (mwList.Blocks[i].Name.EndsWith("3")) v = "3";

                                // PA_FBx_Out/Status
                                XmlElement dynVal = (XmlElement)dynInfo.SelectSingleNode(String.Format("DynVal[@name=\"PA_FB{0}_Out_Status\"]", v));
                                // Every DynVal in this case is dereferenced without a null check.
                                // The page is therefore added only when all five named DynVal
                                // elements exist; otherwise the outer catch traces and drops the
                                // whole page.
                                valueStr = mBase.PaOutStatusQualityText(mArg, dynVal.GetAttribute("valueStr"));
                                SXmlElement sub = new SXmlElement("Parameter");
                                AddAttribute("Name", dynVal.GetAttribute("name"), sub);
                                AddAttribute("Text", dictionary.Text("3854"), sub);
                                AddAttribute("Value", valueStr, sub);
                                pElement.AddElement(sub);

                                // The same raw status string is decoded a second time into its
                                // substatus text. This second Parameter reuses the DynVal name
                                // with "Sub" appended, for example "PA_FB1_Out_StatusSub".
                                valueStr = mBase.PaOutStatusSubstatusText(mArg, dynVal.GetAttribute("valueStr"));
                                sub = new SXmlElement("Parameter");
                                AddAttribute("Name", dynVal.GetAttribute("name") + "Sub", sub);
                                AddAttribute("Text", dictionary.Text("1292"), sub);
                                AddAttribute("Value", valueStr, sub);
                                pElement.AddElement(sub);

                                // HiHi alarm
                                dynVal = (XmlElement)dynInfo.SelectSingleNode(String.Format("DynVal[@name=\"PA_FB{0}_HiHiAlm_AlarmState\"]", v));
                                // Alarm states are copied as their raw valueStr, with no
                                // formatting or unit.
                                valueStr = dynVal.GetAttribute("valueStr");
                                sub = new SXmlElement("Parameter");
                                AddAttribute("Name", dynVal.GetAttribute("name"), sub);
                                AddAttribute("Text", dictionary.Text("3509"), sub);
                                AddAttribute("Value", valueStr, sub);
                                pElement.AddElement(sub);

                                // Hi alarm
                                dynVal = (XmlElement)dynInfo.SelectSingleNode(String.Format("DynVal[@name=\"PA_FB{0}_HiAlm_AlarmState\"]", v));
                                valueStr = dynVal.GetAttribute("valueStr");
                                sub = new SXmlElement("Parameter");
                                AddAttribute("Name", dynVal.GetAttribute("name"), sub);
                                AddAttribute("Text", dictionary.Text("3510"), sub);
                                AddAttribute("Value", valueStr, sub);
                                pElement.AddElement(sub);

                                // Lo alarm
                                dynVal = (XmlElement)dynInfo.SelectSingleNode(String.Format("DynVal[@name=\"PA_FB{0}_LoAlm_AlarmState\"]", v));
                                valueStr = dynVal.GetAttribute("valueStr");
                                sub = new SXmlElement("Parameter");
                                AddAttribute("Name", dynVal.GetAttribute("name"), sub);
                                AddAttribute("Text", dictionary.Text("3511"), sub);
                                AddAttribute("Value", valueStr, sub);
                                pElement.AddElement(sub);

                                // LoLo alarm
                                dynVal = (XmlElement)dynInfo.SelectSingleNode(String.Format("DynVal[@name=\"PA_FB{0}_LoLoAlm_AlarmState\"]", v));
                                valueStr = dynVal.GetAttribute("valueStr");
                                sub = new SXmlElement("Parameter");
                                AddAttribute("Name", dynVal.GetAttribute("name"), sub);
                                AddAttribute("Text", dictionary.Text("3512"), sub);
                                AddAttribute("Value", valueStr, sub);
                                pElement.AddElement(sub);

                                // The page is appended only after all six parameters have been
                                // added, so it is never emitted partly filled.
                                returnValue.AddElement(pElement);
                            }
                            break;

                        case "DeviceInfo":
                            {
                                SXmlElement pElement = new SXmlElement("Page");
                                AddAttribute("Label", mwList.Blocks[i].Label, pElement);
                                AddAttribute("PageName", mwList.Blocks[i].Name, pElement);

                                //Devicetype
                                SXmlElement content1 = new SXmlElement("Parameter");
                                // Name and value come from VariablesAccess rather than from
                                // dynInfo. These entries therefore do not depend on the dynamic
                                // values supplied for this call.
                                AddAttribute("Name", VariablesAccess.GetName("DeviceName"), content1);
                                AddAttribute("Text", dictionary.Text("31360"), content1);
                                AddAttribute("Value", VariablesAccess.GetValue("DeviceName"), content1);
                                pElement.AddElement(content1);

                                //Serialnumber
                                SXmlElement content2 = new SXmlElement("Parameter");
                                AddAttribute("Name", VariablesAccess.GetName("Serialnumber"), content2);
                                AddAttribute("Text", dictionary.Text("1099"), content2);
                                AddAttribute("Value", VariablesAccess.GetValue("Serialnumber"), content2);
                                pElement.AddElement(content2);

                                // Firmwareversion
                                DeviceVersionInfo fw = new DeviceVersionInfo(mArg.Variables.GetVariable("FirmwareVersion").ValueStr, true);
                                SXmlElement content3 = new SXmlElement("Parameter");
                                // The Parameter name here is a fixed literal, not the variable
                                // name used to read the value.
                                AddAttribute("Name", "Softwareversion", content3);
                                AddAttribute("Text", dictionary.Text("2223"), content3);
                                AddAttribute("Value", fw.ToString(), content3);
                                pElement.AddElement(content3);

                                //Hardwareversion
                                DeviceVersionInfo HW_Version = new DeviceVersionInfo(mArg.Variables.GetVariable("HW_Version").ValueStr, true);
                                SXmlElement content4 = new SXmlElement("Parameter");
                                AddAttribute("Name", "Hardwareversion", content4);
                                // This label uses a text key in a different form from the purely
                                // numeric keys used elsewhere.
                                AddAttribute("Text", dictionary.Text("sId_16"), content4);
                                AddAttribute("Value", HW_Version.ToString(), content4);
                                pElement.AddElement(content4);

                                returnValue.AddElement(pElement);
                            }
                            break;

                        case "HartDeviceState":
                            {
                                SXmlElement pElement = new SXmlElement("Page");
                                AddAttribute("Label", mwList.Blocks[i].Label, pElement);
                                AddAttribute("PageName", mwList.Blocks[i].Name, pElement);
                                // "---" marks a missing or empty state. The check below uses it to
                                // fill every bit with "---".
                                string bitValue = "---";
                                XmlElement dynVal = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"HartDeviceState\"]");
                                if (dynVal != null)
                                {
                                    // Emptiness is tested on valueStr, but the formatted
                                    // valueStrFm is what gets parsed as a byte below.
                                    if (dynVal.GetAttribute("valueStr") != "")
                                        bitValue = dynVal.GetAttribute("valueStrFm");
                                    else
                                        bitValue = "---";
                                }
                                else
                                    bitValue = "---";
                                string[] bitStr = new string[8];
                                // The eight label texts are listed so that bitName[0] pairs with
                                // bitStr[0], which holds the most significant bit.
                                string[] bitName = { dictionary.Text("3625"), dictionary.Text("3626"), dictionary.Text("3627"), dictionary.Text("3628"), dictionary.Text("3629"), dictionary.Text("3630"), dictionary.Text("3631"), dictionary.Text("3632") };
                                if (bitValue != "---")
                                {
                                    // Byte.Parse accepts decimal text from 0 to 255. Anything else
                                    // throws, and the outer catch then drops this page.
                                    byte value = Byte.Parse(bitValue);
                                    // Bit j is stored at index 7 - j, so the array reads from the
                                    // most significant bit to the least. For example, value 5
                                    // (binary 00000101) gives bitStr = 0,0,0,0,0,1,0,1 as strings.
                                    for (int j = 0; j < 8; j++)
                                    {
                                        if ((value & (1 << j)) > 0)
                                            bitStr[7 - j] = "1";
                                        else
                                            bitStr[7 - j] = "0";
                                    }
                                }
                                else
                                {
                                    for (int j = 0; j < 8; j++)
                                    {
                                        bitStr[7 - j] = "---";
                                    }
                                }
                                for (int j = 0; j < 8; j++)
                                {
                                    SXmlElement content = new SXmlElement("Parameter");
                                    // Names get a two-digit index suffix, for example
                                    // "HartDeviceState03" for the fourth bit in display order.
                                    AddAttribute("Name", mwList.Blocks[i].Name + j.ToString("00"), content);
                                    AddAttribute("Text", bitName[j], content);
                                    AddAttribute("Value", bitStr[j], content);
                                    pElement.AddElement(content);
                                }
                                returnValue.AddElement(pElement);
                            }
                            break;

                        case "MeasurementSafety":
                            {
                                SXmlElement pElement = new SXmlElement("Page");
                                AddAttribute("Label", mwList.Blocks[i].Label, pElement);
                                AddAttribute("PageName", mwList.Blocks[i].Name, pElement);
                                // A block with no items still produces an empty Page, because the
                                // page is added after this check.
                                if (mwList.Blocks[i].Items.Count > 0)
                                {
                                    for (int j = 0; j < mwList.Blocks[i].Items.Count; j++)
                                    {
                                        string value = "";
                                        string name = mwList.Blocks[i].Items[j].Label;
                                        // This item is built from two on/off variables plus a
                                        // separate DynVal, instead of from a DynVal under its own
                                        // name.
                                        if (mwList.Blocks[i].Items[j].Name == "NoiseDetectionInfo")
                                        {
                                            // When the active flag is not 1, a fixed dictionary
                                            // text replaces the measured value.
                                            if (mArg.Variables.GetVariable("NoiseDetectionInfo_Active").ValueInt == 1)
                                            {
                                                XmlElement dynVal = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"NoiseDetectionInfo_NoiseLevelDiff\"]");
                                                // A valid reading shows value and unit. An invalid
                                                // one appends a further dictionary text after the
                                                // unit.
                                                if (mArg.Variables.GetVariable("NoiseDetectionInfo_Valid").ValueInt == 1)
                                                    value = dynVal.GetAttribute("valueStrFm") + " " + dynVal.GetAttribute("unitStr");
                                                else
                                                    value = dynVal.GetAttribute("valueStrFm") + " " + dynVal.GetAttribute("unitStr") + " " + dictionary.Text("1271");
                                            }
                                            else
                                                value = dictionary.Text("4709");
                                        }
                                        else
                                        {
                                            // Other items read their own DynVal by name and show
                                            // the formatted value, a space and the unit. A missing
                                            // DynVal throws here and drops the page through the
                                            // outer catch.
                                            XmlElement dynVal = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"" + mwList.Blocks[i].Items[j].Name + "\"]");
                                            value = dynVal.GetAttribute("valueStrFm") + " " + dynVal.GetAttribute("unitStr");
                                        }
                                        SXmlElement content = new SXmlElement("Parameter");
                                        // Parameter names use the block name plus the item's
                                        // two-digit position, not the item name.
                                        AddAttribute("Name", mwList.Blocks[i].Name + j.ToString("00"), content);
                                        AddAttribute("Text", name, content);
                                        AddAttribute("Value", value, content);
                                        pElement.AddElement(content);
                                    }
                                }
                                returnValue.AddElement(pElement);
                            }
                            break;

                        case "FfOut1":
                        case "FfOut2":
                        case "FfOut3":
                            {
                                SXmlElement pElement = new SXmlElement("Page");
                                AddAttribute("Label", mwList.Blocks[i].Label, pElement);
                                AddAttribute("PageName", mwList.Blocks[i].Name, pElement);

                                String v = "1";
                                if (mwList.Blocks[i].Name.EndsWith("2")) v = "2";
                                if (mwList.Blocks[i].Name.EndsWith("3")) v = "3";

                                // These blocks read the same PA_FB-prefixed status names as the
                                // PaOut cases, but emit only the quality and substatus entries,
                                // with no alarm states.
                                XmlElement dynVal = (XmlElement)dynInfo.SelectSingleNode(String.Format("DynVal[@name=\"PA_FB{0}_Out_Status\"]", v));
                                valueStr = mBase.PaOutStatusQualityText(mArg, dynVal.GetAttribute("valueStr"));
                                SXmlElement sub = new SXmlElement("Parameter");
                                AddAttribute("Name", dynVal.GetAttribute("name"), sub);
                                AddAttribute("Text", dictionary.Text("3854"), sub);
                                AddAttribute("Value", valueStr, sub);
                                pElement.AddElement(sub);

                                // The substatus is decoded from the same raw status value as the
                                // quality text above.
                                valueStr = mBase.PaOutStatusSubstatusText(mArg, dynVal.GetAttribute("valueStr"));
                                sub = new SXmlElement("Parameter");
                                AddAttribute("Name", dynVal.GetAttribute("name") + "Sub", sub);
                                AddAttribute("Text", dictionary.Text("1292"), sub);
                                AddAttribute("Value", valueStr, sub);
                                pElement.AddElement(sub);

                                returnValue.AddElement(pElement);
                            }
                            break;

                        default:
                            // Generic blocks with items become a Page. Blocks without items become
                            // a single Parameter named after the block.
                            if (mwList.Blocks[i].Items.Count > 0)
                            {
                                SXmlElement pElement = new SXmlElement("Page");
                                AddAttribute("Label", mwList.Blocks[i].Label, pElement);
                                AddAttribute("PageName", mwList.Blocks[i].Name, pElement);
                                for (int j = 0; j < mwList.Blocks[i].Items.Count; j++)
                                {
                                    // Only items whose control type is showStatus or showAtfStatus
                                    // produce a Parameter. Items with any other control type are
                                    // skipped.
                                    if (mwList.Blocks[i].Items[j].ControlType == MvItemInfo.ContolTypeSelection.showStatus)
                                    {
                                        String itemName = mwList.Blocks[i].Items[j].Name;
                                        XmlElement dynVal = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"" + itemName + "\"]");
                                        if (dynVal != null)
                                        {
                                            // A non-empty valueStr shows the formatted value, a
                                            // space and the unit. An empty one or a missing DynVal
                                            // shows "---".
                                            if (dynVal.GetAttribute("valueStr") != "")
                                                valueStr = dynVal.GetAttribute("valueStrFm") + " " + dynVal.GetAttribute("unitStr");
                                            else
                                                valueStr = "---";
                                        }
                                        else
                                            valueStr = "---";
                                        SXmlElement content = new SXmlElement("Parameter");
                                        AddAttribute("Name", itemName, content);
                                        AddAttribute("Text", mwList.Blocks[i].Items[j].Label, content);
                                        AddAttribute("Value", valueStr, content);
                                        pElement.AddElement(content);
                                    }

                                    // These items always get a single space as their value and
                                    // never read dynInfo.
                                    if (mwList.Blocks[i].Items[j].ControlType == MvItemInfo.ContolTypeSelection.showAtfStatus)
                                    {
                                        String itemName = mwList.Blocks[i].Items[j].Name;
                                        SXmlElement content = new SXmlElement("Parameter");
                                        AddAttribute("Name", itemName, content);
                                        AddAttribute("Text", mwList.Blocks[i].Items[j].Label, content);
                                        AddAttribute("Value", " ", content);
                                        pElement.AddElement(content);
                                    }
                                }
                                // The page is added even when none of its items had a matching
                                // control type.
                                returnValue.AddElement(pElement);
                            }
                            else
                            {
                                // The block itself is looked up as a DynVal by its own name.
                                XmlElement dynVal = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"" + mwList.Blocks[i].Name + "\"]");
                                valueStr = "";
                                if (dynVal != null)
                                {
                                    // ContentType decides the formatting. Any type other than
                                    // "Status" or "Value" leaves valueStr as the empty string set
                                    // above.
                                    switch (mwList.Blocks[i].ContentType)
                                    {
                                        case "Status":
                                            // This follows the same rule as the measurement-value
                                            // branch: "0" shows as "OK", empty shows as "---", and
                                            // anything else goes through GetMvalStatusText.
                                            if (dynVal.GetAttribute("valueStr") == "0")
                                            {
                                                valueStr = "OK";
                                            }
                                            else if (dynVal.GetAttribute("valueStr") == "")
                                            {
                                                valueStr = "---";
                                            }
                                            else
                                            {
                                                valueStr = mBase.GetMvalStatusText(mArg, dynVal.GetAttribute("valueStr"));
                                            }
                                            break;

                                        case "Value":
                                            if (dynVal.GetAttribute("valueStr") != "")
                                            {
                                                // Value and unit are joined without a space here, so
                                                // "12.5" with unit "m" gives "12.5m". The other
                                                // branches put a space between them.
                                                valueStr = dynVal.GetAttribute("valueStrFm") + dynVal.GetAttribute("unitStr");
                                            }
                                            else
                                            {
                                                // With no value present, the parameter's status code
                                                // is parsed from "parameterStatus" and shown as
                                                // status text instead.
                                                valueStr = mBase.GetStatusText(mArg, DtmMethodsBase.IntParse(dynVal.GetAttribute("parameterStatus")));
                                            }
                                            break;

                                        case "Variable":
                                            // Do nothing
                                            break;

                                        default:
                                            // Do nothing
                                            break;
                                    }
                                }
                                else
                                {
                                    // A missing DynVal shows "---" whatever the content type is.
                                    valueStr = "---";
                                }
                                // The Parameter is added directly under the root, as in the first
                                // case.
                                SXmlElement pElement = new SXmlElement("Parameter");
                                AddAttribute("Name", mwList.Blocks[i].Name, pElement);
                                AddAttribute("Text", mwList.Blocks[i].Label, pElement);
                                AddAttribute("Value", valueStr, pElement);
                                returnValue.AddElement(pElement);
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // The trace carries the failing block's name and the exception message. The
                    // literal text "mwList.Blocks[i].Name" is written into the message as it
                    // stands.
                    Trace.WriteLine("  BuildDiagnosticP3 " + mwList.Blocks[i].Name + " Error: mwList.Blocks[i].Name" + ex.Message, "Documentation");
                }
            }
            Trace.WriteLine("- BuildDiagnosticP3", "Documentation");
            // The root holds only the elements of blocks that completed without an exception
            // reaching this loop's catch.
            return returnValue;
        }
    }
}
