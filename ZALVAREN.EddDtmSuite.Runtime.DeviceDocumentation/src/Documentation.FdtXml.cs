/*
 * Builds an FDT documentation XML string for a DTM function call. GetDocumentation reads the
 * function ID from the incoming call XML and picks a dictionary title for it. It then writes a
 * root FDT element with the device classification and version information, and appends the
 * variable tree built from the shared nav field. That tree starts with a device-data block,
 * followed by one nested DocumentVariables element per navigation page, with each page recursing
 * into its child pages. Every attribute is written through the static AddAttribute, which formats
 * both name and value for XML first.
 */
#region Using

using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    #region DeviceDocumentation

    public partial class Documentation
    {
        #region Public Functions

        /// <summary>
        /// Returns the serialized documentation XML; addUnits is passed down to every variable
        /// builder and decides whether unit and cddentry attributes are written.
        /// </summary>
        public string GetDocumentation(string functionCall, bool addUnits = false)
        {
            #region Trace

            Trace.WriteLine("+ GetDocumentation (" + functionCall + ")", "Documentation");

            #endregion

            string sDocu = "";
            // Stays none when the call string is null or empty, or has no FDTFunctionCall element;
            // that leads to an empty title below.
            FunctionID funcID = FunctionID.none;

            if (!string.IsNullOrEmpty(functionCall))
            {
                FdtXmlDocument doc = new FdtXmlDocument(functionCall);

                if (doc != null)
                {
                    FdtXmlElement elem = doc.SelectSingleElement("x:FDT/x:FDTFunctionCall");
                    if (elem != null)
                        funcID = (FunctionID)DtmMethodsBase.IntParse(elem.GetAttribute("func:functionId"));
                }
            }

            // If anything inside fails, the error is traced and the method returns an empty
            // string, because sDocu is assigned only after the whole tree has been built.
            try
            {
                SXmlElement elemRoot = new SXmlElement("FDT");
                elemRoot.AddAttribute("xmlns", "x-schema:DTMDocumentationSchema.xml");
                elemRoot.AddAttribute("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");
                elemRoot.AddAttribute("xmlns:dtmi", "x-schema:DTMInformationSchema.xml");

                // Maps five function IDs to dictionary texts; any other ID, including none, still
                // gets a title attribute, but with an empty value.
                if (funcID == FunctionID.fdtOnlineParameterize)
                    elemRoot.AddAttribute("title", dictionary.Text("11061"));
                else if (funcID == FunctionID.fdtOfflineParameterize)
                    elemRoot.AddAttribute("title", dictionary.Text("3580"));
                else if (funcID == FunctionID.fdtObserve)
                    elemRoot.AddAttribute("title", dictionary.Text("38"));
                else if (funcID == FunctionID.fdtDiagnosis)
                    elemRoot.AddAttribute("title", dictionary.Text("100"));
                else if (funcID == FunctionID.fdtConfiguration)
                    elemRoot.AddAttribute("title", dictionary.Text("5000"));
                else
                    elemRoot.AddAttribute("title", "");

                elemRoot.AddAttribute("fdt:classificationId", deviceInfo.FdtClassificationId);
                // The same descriptor text is written again on the VersionInformation child below.
                elemRoot.AddAttribute("fdt:descriptor", dictionary.Text(deviceInfo.TypeDescriptorTextId));

                SXmlElement elemVIRoot = new SXmlElement("fdt:VersionInformation");
                elemVIRoot.AddAttribute("name", deviceInfo.Name);
                elemVIRoot.AddAttribute("vendor", deviceInfo.VendorName);
                elemVIRoot.AddAttribute("version", context.DtmVersion);
                elemVIRoot.AddAttribute("date", context.DtmDate);
                elemVIRoot.AddAttribute("descriptor", dictionary.Text(deviceInfo.TypeDescriptorTextId));
                elemRoot.AddElement(elemVIRoot);

                // Takes the navigation from the nav field rather than from the function call, so
                // the content does not depend on which function was requested.
                SXmlElement elemVariables = GetDocumentationElements(nav, addUnits);
                elemRoot.AddElement(elemVariables);

                sDocu = elemRoot.XML;

                #region Trace

                Trace.WriteLine("- GetDocumentation", "Documentation");

                #endregion
            }
            #region Catch

            catch (Exception ex)
            {
                Trace.WriteLine("x GetDocumentation Error: " + ex.Message, "Documentation");
            }

            #endregion

            return sDocu;
        }

        /// <summary>
        /// Produces the top-level DocumentVariables element: the device-data block first, then one
        /// child block per page in navi.Items, in list order.
        /// </summary>
        SXmlElement GetDocumentationElements(ZALVAREN.Documentation.Contracts.Navigation navi, bool addUnits)
        {
            SXmlElement elemVariables = new SXmlElement("DocumentVariables");
            AddAttribute("fdt:name", dictionary.Text("4203"), elemVariables);

            // On the "P3" platform the device-data block is left out, but the pages are still
            // added.
            if (context.Plattform == "P3")
            {
            }
            else
            {
                elemVariables.AddElement(GetDocumentationDeviceData(navi, addUnits));
            }

            foreach (ZALVAREN.Documentation.Contracts.NavPage np in navi.Items)
            {
                SXmlElement elemVariablesSub = GetDocumentationElements(np, addUnits);
                elemVariables.AddElement(elemVariablesSub);
            }

            return elemVariables;
        }

        /// <summary>
        /// Builds a flat DocumentVariables block from navi.DeviceData, with one DocumentVariable
        /// for each visible entry.
        /// </summary>
        SXmlElement GetDocumentationDeviceData(ZALVAREN.Documentation.Contracts.Navigation navi, bool addUnits)
        {
            SXmlElement elemVariables, elemVariable;
            elemVariables = new SXmlElement("DocumentVariables");

            string sDeviceDataName = dictionary.Text("5156");
            // The id built here is not read again in this method.
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(VariablesAccess.GetValue("SubDeviceType"));
            // Under the DataSystem print selection, the block name comes from a different
            // dictionary text than the default one.
            if (printingSelection == PrintSelection.DataSystem)
            {
                sDeviceDataName = dictionary.Text("axel_sId_190910_160058"); // Device data
            }
            AddAttribute("fdt:name", sDeviceDataName, elemVariables);

            foreach (ZALVAREN.Documentation.Contracts.ElementResult me in navi.DeviceData)
            {
                // Invisible entries are skipped entirely, not written as empty variables.
                if (me.Visible)
                {
                    elemVariable = new SXmlElement("DocumentVariable");

                    AddAttribute("fdt:name", me.Text, elemVariable);
                    AddAttribute("fdt:display", me.Value, elemVariable);
                    
                    // The descriptor is added only when it is non-empty, so the attribute is
                    // absent rather than empty.
                    if (me.Description != null && me.Description != "")  AddAttribute("fdt:descriptor", me.Description, elemVariable);
                    
                    if(addUnits)
                    {
                        if(me.Unit != null && me.Unit != "") AddAttribute("unit", me.Unit, elemVariable);
                        if(me.CddEntry != null && me.CddEntry != "") AddAttribute("cddentry", me.CddEntry, elemVariable);
                    }

                    elemVariables.AddElement(elemVariable);
                }
            }

            return elemVariables;
        }

        /// <summary>
        /// Builds one page block named after the page. Each visible item becomes a table, a graphic
        /// reference or a plain variable, and child pages are appended after all items.
        /// </summary>
        SXmlElement GetDocumentationElements(ZALVAREN.Documentation.Contracts.NavPage np, bool addUnits)
        {
            SXmlElement elemVariables, elemVariable;
            elemVariables = new SXmlElement("DocumentVariables");
            AddAttribute("fdt:name", np.Text, elemVariables);

            foreach (ZALVAREN.Documentation.Contracts.ElementResult me in np.Items)
            {
                if (me.Visible)
                {
                    // Items with array elements are treated as tables, whatever their Picture or
                    // Value holds.
                    if (me.ArrayElements != null && me.ArrayElements.Count > 0)
                    {
                        SXmlElement elemTable = new SXmlElement("DocumentVariables");
                        AddAttribute("fdt:name", me.Text, elemTable);

                        // Two columns are written as name/value pairs. For example, column texts
                        // "Point" and "Level" with rows 1/10 and 2/20 give a header variable
                        // Point=Level, then 1=10 and 2=20.
                        if (me.ArrayElements.Count == 2)
                        {
                            string name = me.ArrayElements[0].Text;
                            string value = me.ArrayElements[1].Text;

                            elemVariable = new SXmlElement("DocumentVariable");

                            AddAttribute("fdt:name", name, elemVariable); //name
                            AddAttribute("fdt:display", value, elemVariable); //value
                            elemTable.AddElement(elemVariable);

                            // The row count is taken from the first column, so the second column
                            // must have at least as many rows or indexing throws.
                            for (int i = 0; i < me.ArrayElements[0].Rows.Count; i++)
                            {
                                elemVariable = new SXmlElement("DocumentVariable");

                                AddAttribute("fdt:name", (me.ArrayElements[0].Rows[i]).Value, elemVariable);
                                AddAttribute("fdt:display", (me.ArrayElements[1].Rows[i]).Value, elemVariable);
                                elemTable.AddElement(elemVariable);
                            }
                        }
                        else
                        {
                            // Handles one column or three or more: each line is packed into
                            // fdt:display with " | " between cells, and fdt:name is left empty.
                            string name, value;

                            #region Table
                            elemVariable = new SXmlElement("DocumentVariable");
                            name = me.ArrayElements[0].Text;

                            // For example, columns A, B and C give the header "A | B | C"; a
                            // single column gives just its own text.
                            for (int i = 1; i < me.ArrayElements.Count; i++)
                            {
                                name += " | ";
                                name += me.ArrayElements[i].Text;
                            }

                            AddAttribute("fdt:name", "", elemVariable);
                            AddAttribute("fdt:display", name, elemVariable);
                            elemTable.AddElement(elemVariable);

                            // Rows again follow the first column's count: row j of columns with 1,
                            // 2, 3 becomes "1 | 2 | 3", and every column needs at least that many
                            // rows.
                            for (int j = 0; j < me.ArrayElements[0].Rows.Count; j++)
                            {
                                value = me.ArrayElements[0].Rows[j].Value;
                                for (int i = 1; i < me.ArrayElements.Count; i++)
                                {
                                    value += " | ";
                                    value += me.ArrayElements[i].Rows[j].Value;
                                }

                                elemVariable = new SXmlElement("DocumentVariable");

                                AddAttribute("fdt:name", "", elemVariable);
                                AddAttribute("fdt:display", value, elemVariable);
                                elemTable.AddElement(elemVariable);
                            }
                            #endregion
                        }
                        elemVariables.AddElement(elemTable);
                    }
                    else if (me.Picture != null && me.Picture != "")
                    {
                        // Picture print
                        elemVariable = new SXmlElement("GraphicReference");

                        AddAttribute("title", me.Text, elemVariable);
                        AddAttribute("path", me.Picture, elemVariable);
                        // For pictures, the item's Value is written as the timestamp, not as a
                        // display value.
                        AddAttribute("timestamp", me.Value, elemVariable);
                        if (me.Description != null && me.Description != "")
                            AddAttribute("fdt:descriptor", me.Description, elemVariable);

                        elemVariables.AddElement(elemVariable);
                    }
                    else
                    {
                        // standard print

                        elemVariable = new SXmlElement("DocumentVariable");

                        AddAttribute("fdt:name", me.Text, elemVariable);
                        AddAttribute("fdt:display", me.Value, elemVariable);
                        if (me.Description != null && me.Description != "")
                            AddAttribute("fdt:descriptor", me.Description, elemVariable);
                        
                        // Unit and cddentry are written only on plain variables; table cells and
                        // graphic references never get them.
                        if (addUnits)
                        {
                            if (me.Unit != null && me.Unit != "") AddAttribute("unit", me.Unit, elemVariable);
                            if (me.CddEntry != null && me.CddEntry != "") AddAttribute("cddentry", me.CddEntry, elemVariable);
                        }

                        elemVariables.AddElement(elemVariable);
                    }
                }  
            }

            // Child pages nest as further DocumentVariables elements, so the output depth follows
            // the navigation tree.
            foreach (ZALVAREN.Documentation.Contracts.NavPage npp in np.ChildNavPages)
            {
                SXmlElement elemSubVariables = GetDocumentationElements(npp, addUnits);
                elemVariables.AddElement(elemSubVariables);
            }

            return elemVariables;
        }

        /// <summary>
        /// Every builder in this class writes attributes through here, so both the name and the
        /// value always pass through FormatTextForXML before SXmlElement.AddAttribute receives
        /// them.
        /// </summary>
        public static void AddAttribute(string sName, string sValue, SXmlElement elem)
        {
            // A new DtmUtil instance is created on every call.
            DtmUtil dtmUtil = new DtmUtil();
            sName = dtmUtil.FormatTextForXML(sName);
            sValue = dtmUtil.FormatTextForXML(sValue);

            elem.AddAttribute(sName, sValue);
        }
        #endregion
    }
    #endregion
}
