/*
 * Builds the XML document fragment for the generic diagnostic view. It finds the "DiagnoseGruppe"
 * tree node and its page, then the visible child pages the current user level allows, and turns
 * each visible Value-type page element into a Parameter entry. Each entry has a name, a translated
 * label and a display value. Visibility and values come from the device-description functions
 * selected by the context's function namespace. On the main page, values come from the
 * dynamic-info XML. On submenu pages, values come from a value function, the live variables, or
 * the dynamic info, depending on the parameter's list function and the bus type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class Documentation
    {
        #region Generic diagnostic
        /// <summary>
        /// Returns a "root" element holding one "Page" child for the diagnostic group, followed by
        /// one "Page" per visible, user-permitted submenu page. Each Page carries Label and
        /// PageName attributes and "Parameter" children with Name, Text and Value attributes.
        /// dynInfo is expected to hold "DynVal" children keyed by a name attribute, matching page
        /// element IDs.
        /// </summary>
        private SXmlElement BuildDiagnosticGeneric(
            XmlElement dynInfo,
            InstanceVariables onlineData,
            Treenodes tree,
            Pages pageList,
            Parameters paramList)
        {
            // Entry and exit are traced under the "Documentation" category with "+" and "-"
            // prefixes, so nested builders can be followed in the trace log.
            Trace.WriteLine("+ BuildDiagnosticGeneric","Documentation");
            SXmlElement result = new SXmlElement("root");
            // The method argument bundles this instance's device data, context, dictionary and
            // parameter list. Every ResolveFunction and status-text call below evaluates against
            // it.
            DtmMethodArgument m = new DtmMethodArgument(devData, context, dictionary, 0, parList);
            DtmMethodsBase func = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
            // The bus type is only consulted later, to decide how measured-value status parameters
            // on submenu pages are formatted.
            ZalvarenSubDeviceId.BusTypes busType = zalvarenSubDeviceId.BusType;


            // Eigenschaften

            Treenode diagTreenode = tree.DeepFindNodeByName("DiagnoseGruppe", tree.Items);
            // The main diagnostic page node is built from the tree node's label and name. Its
            // parameters are filled only if a page of the same name exists.
            SXmlElement node = new SXmlElement("Page");
            AddAttribute("Label", diagTreenode.Label, node);
            AddAttribute("PageName", diagTreenode.Name, node);
            // When no page matches the tree node name, neither the main page nor any submenu page
            // is added, and an empty root is returned.
            Page p = pageList.getPageByName(diagTreenode.Name);
            if (p != null)
            {
                MvItemInfoList currentMvItems = new MvItemInfoList();
                currentMvItems.Blocks = new MvItemInfoListCollection();
                MvItemInfo blockInfo = new MvItemInfo(diagTreenode.Name, dictionary.Text(diagTreenode.LabelId));
                currentMvItems.Blocks.Add(blockInfo);
                // Null slots in the element list are skipped, so a sparse list simply yields fewer
                // parameters.
                for (int i = 0; i < p.PageElements.Count; i++)
                    if (p.PageElements[i] != null)
                    {
                        PageElement element = p.PageElements[i];
                        Parameter par = paramList.Items.GetItemByName(element.ID);
                        // An element is visible only if both its own Visible property and its
                        // parameter's Visible property resolve to true. Each property defaults to
                        // true when absent or unresolvable, and the parameter check is skipped
                        // when the element has no matching parameter.
                        bool visible = (bool)func.ResolveFunction(element.PropertyList.GetItemByName("Visible"), 0, m, true);
                        if (par != null)
                            visible &= (bool)func.ResolveFunction(par.PropertyList.GetItemByName("Visible"), 0, m, true);

                        // NamurState is always hidden on the main page, whatever its Visible
                        // properties say. The submenu loop has no such exclusion.
                        if (element.ID == "NamurState")
                            visible = false;

                        if (visible)
                            switch (element.Type)
                            {
                                // On the main page only Value elements produce output; buttons,
                                // alerts, strings and parameter grids are dropped.
                                case PageElement.InputFieldType.Button:
                                    break;
                                case PageElement.InputFieldType.Alert:
                                case PageElement.InputFieldType.LongString:
                                case PageElement.InputFieldType.ParameterGrid:
                                case PageElement.InputFieldType.SingleLineString:
                                    break;
                                case PageElement.InputFieldType.Value:
                                    if (par != null)
                                    {
                                        // The label id comes from the parameter's LabelId
                                        // property, but a non-empty LabelId on the page element
                                        // overrides it. The chosen id is translated through the
                                        // dictionary when the entry is written.
                                        string tmpdesc = (string) par.GetPropertyValue("LabelId", context, devData,
                                            dictionary, "", 0, "");
                                        if (element.LabelId != "")
                                            tmpdesc = element.LabelId;

                                        string vala;
                                        // The XPath selects the DynVal child whose name attribute
                                        // equals the element ID, for example
                                        // DynVal[@name="Status1"] for ID Status1.
                                        XmlElement e =
                                            (XmlElement) dynInfo.SelectSingleNode("DynVal[@name=\"" + element.ID + "\"]");
                                        if (e != null)
                                        {
                                            // valueStr "0" displays as "OK", an empty valueStr or
                                            // a missing DynVal displays as "---". Any other code,
                                            // say "5", is turned into status text by the function
                                            // set.
                                            if (e.GetAttribute("valueStr") == "0")
                                            {
                                                vala = "OK";
                                            }
                                            else if (e.GetAttribute("valueStr") == "")
                                            {
                                                vala = "---";
                                            }
                                            else
                                            {
                                                vala = func.GetMvalStatusText(m, e.GetAttribute("valueStr"));
                                            }
                                        }
                                        else
                                            vala = "---";

                                        SXmlElement node2 = new SXmlElement("Parameter");
                                        AddAttribute("Name", par.Name, node2);
                                        AddAttribute("Text", dictionary.Text(tmpdesc), node2);
                                        AddAttribute("Value", vala, node2);
                                        node.AddElement(node2);
                                    }
                                    break;
                            }
                    }
                // The main page is appended even if none of its elements produced a Parameter, so
                // the result always starts with it once the page exists.
                result.AddElement(node);
                // Submenü
                foreach (Treenode tn in diagTreenode.Items)
                    if (context.CheckUserLevel(tn.DtmUser))
                    {
                        // Child tree nodes whose DtmUser level the context rejects are skipped
                        // entirely. The page variable p is reused for each child's page.
                        p = pageList.getPageByName(tn.Name);
                        if (p != null)
                        {
                            // The page-level Visible property gates the whole submenu page. A
                            // hidden page adds no node at all, unlike the main page.
                            bool visible = (bool)func.ResolveFunction(p.PropertyList.GetItemByName("Visible"), 0, m, true);
                            if (visible)
                            {
                                // A fresh Page node is created per visible submenu page, replacing
                                // the reference to the previously appended one.
                                node = new SXmlElement("Page");
                                AddAttribute("Label", tn.Label, node);
                                AddAttribute("PageName", tn.Name, node);
                                for (int i = 0; i < p.PageElements.Count; i++)
                                    if (p.PageElements[i] != null)
                                    {
                                        PageElement element = p.PageElements[i];
                                        Parameter par = paramList.Items.GetItemByName(element.ID);

                                        // Same element-and-parameter visibility rule as on the
                                        // main page, defaulting to true.
                                        bool visible2 = (bool) func.ResolveFunction(
                                            element.PropertyList.GetItemByName("Visible"), 0, m, true);
                                        if (par != null)
                                            visible2 &= (bool) func.ResolveFunction(
                                                par.PropertyList.GetItemByName("Visible"), 0, m, true);

                                        if (visible2)
                                            switch (element.Type)
                                            {
                                                case PageElement.InputFieldType.Alert:
                                                case PageElement.InputFieldType.Button:
                                                case PageElement.InputFieldType.LongString:
                                                case PageElement.InputFieldType.ParameterGrid:
                                                case PageElement.InputFieldType.SingleLineString:
                                                    break;
                                                case PageElement.InputFieldType.Value:
                                                    // Value elements without a matching parameter are
                                                    // skipped, because name, label and value functions
                                                    // all come from the parameter.
                                                    if (par == null)
                                                        break;
                                                    string tmpdesc = "";
                                                    if (par != null)
                                                        tmpdesc = (string) par.GetPropertyValue("LabelId", context,
                                                            devData, dictionary, "", 0, "");
                                                    if (element.LabelId != "")
                                                        tmpdesc = element.LabelId;

                                                    // A non-empty result from the parameter's
                                                    // ValueFunction is used as the display value
                                                    // directly, and the list-function and DynVal logic
                                                    // below is bypassed.
                                                    string tmpval = (string) func.ResolveFunction(
                                                        par.PropertyList.GetItemByName("ValueFunction"), 0, m, "");
                                                    string vala;
                                                    if (tmpval == "")
                                                    {
                                                        bool isMVal = false;
                                                        bool isPV = false;

                                                        // The ListFunction classifies the parameter. The two
                                                        // measured-value status enumerations mark it as a
                                                        // status value, any other list function marks it as
                                                        // a process value, and no list function leaves both
                                                        // flags false.
                                                        ElementPropertyMethod ls =
                                                            par.PropertyList.GetItemByName("ListFunction") as
                                                                ElementPropertyMethod;
                                                        if (ls != null)
                                                        {
                                                            if (ls.Function == "EnumMeasuredValuesStatus" ||
                                                                ls.Function == "EnumPaOutValuesStatus")
                                                                isMVal = true;
                                                            else
                                                                isPV = true;
                                                        }

                                                        // The DynVal entry acts mainly as a presence check.
                                                        // When it is missing, the raw ValueStr of the live
                                                        // variable is shown unformatted. When it is present,
                                                        // status and process values are still read from the
                                                        // live variables, and only unclassified parameters
                                                        // use the DynVal attributes.
                                                        XmlElement e = (XmlElement) dynInfo.SelectSingleNode(
                                                            "DynVal[@name=\"" + element.ID + "\"]");
                                                        if (e != null)
                                                        {
                                                            if (isMVal)
                                                            {
                                                                // For Profibus3G and ProfibusFF devices the status
                                                                // variable is formatted like any other variable.
                                                                // Other bus types translate the raw status code
                                                                // through the function set's status text.
                                                                if (busType == ZalvarenSubDeviceId.BusTypes.Profibus3G ||
                                                                    busType == ZalvarenSubDeviceId.BusTypes.ProfibusFF)
                                                                    tmpval = DocumentationUtil.FormattedVariableValue(
                                                                        m.Variables.GetVariable(element.ID), m.Context,
                                                                        m.Variables, paramList.Items.GetItemByName(element.ID),
                                                                        m.Dictionary, 0, "");
                                                                else
                                                                    tmpval =
                                                                        func.GetMvalStatusText(m,
                                                                            m.Variables.GetVariable(element.ID)
                                                                                .ValueStr);

                                                                // An empty formatted or translated status falls back
                                                                // to "---".
                                                                if (tmpval != "")
                                                                    vala = tmpval;
                                                                else
                                                                    vala = "---";
                                                            }
                                                            else if (isPV)
                                                            {
                                                                // Process values with a list function are shown
                                                                // through the shared variable formatter, with "---"
                                                                // when it yields nothing.
                                                                tmpval =
                                                                    DocumentationUtil.FormattedVariableValue(
                                                                        m.Variables.GetVariable(element.ID), m.Context,
                                                                        m.Variables, paramList.Items.GetItemByName(element.ID),
                                                                        m.Dictionary, 0, "");
                                                                if (tmpval != "")
                                                                    vala = tmpval;
                                                                else
                                                                    vala = "---";

                                                            }
                                                            else
                                                            {
                                                                // Unclassified parameters combine the DynVal
                                                                // formatted value and unit. For example, valueStrFm
                                                                // "12.5" and unitStr "mA" give "12.5 mA", but only
                                                                // when the raw valueStr is non-empty.
                                                                if (e.GetAttribute("valueStr") != "")
                                                                    vala = e.GetAttribute("valueStrFm") + " " +
                                                                           e.GetAttribute("unitStr");
                                                                else
                                                                    vala = "---";
                                                            }
                                                        }
                                                        else
                                                            vala = m.Variables.GetVariable(element.ID).ValueStr;
                                                    }
                                                    else
                                                    {
                                                        vala = tmpval;
                                                    }

                                                    // Each emitted entry has the same shape as on the
                                                    // main page. Text is the dictionary translation of
                                                    // the chosen label id.
                                                    SXmlElement node2 = new SXmlElement("Parameter");
                                                    AddAttribute("Name", par.Name, node2);
                                                    AddAttribute("Text", dictionary.Text(tmpdesc), node2);
                                                    AddAttribute("Value", vala, node2);
                                                    node.AddElement(node2);
                                                    break;
                                            }
                                    }
                                // A visible submenu page is appended even when none of its
                                // elements produced a Parameter.
                                result.AddElement(node);
                            }
                        }
                    }
            }

            // The result is returned with the main page first, followed by submenu pages in tree
            // order.
            Trace.WriteLine("- BuildDiagnosticGeneric","Documentation");
            return result;
        }
        #endregion
    }
}
