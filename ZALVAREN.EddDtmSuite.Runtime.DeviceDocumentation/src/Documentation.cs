/*
 * Turns device data into a navigable documentation structure in two stages. Each public Generate
 * method first gets an intermediate XML tree of nested Page elements holding Parameter elements.
 * For measured values it builds this tree itself from the tree nodes, pages and dynamic values;
 * the other methods get it from BuildDiagnostic, BuildDiagnosticGeneric or BuildConfiguration. It
 * then replaces the shared nav field, writes cover data, optionally adds a P3 device data page,
 * and adds a root NavPage. Finally ReadPage and ReadTreenodes walk the XML and fill nav with
 * NavPage and ElementResult objects, using ReadTables and ReadImages for nested Table and Image
 * elements. Because the Read methods add to nav directly, nav must be recreated before they run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class Documentation
    {
        #region Measuring documentation
        /// <summary>
        /// Measurement documentation with HART devices 
        /// </summary>
        /// <param name="xeDynamicValues"></param>
        /// <param name="deviceInfo"></param>
        /// <param name="tree"></param>
        /// <param name="pageList"></param>
        /// <param name="paramList"></param>
        public void GenerateMeasValuesDocumentationGeneric(XmlElement xeDynamicValues, VvoDeviceTypeInfo deviceInfo, Treenodes tree, DeviceDescription.Pages pageList, Parameters paramList)
        {
            // Collects one Page element for each child page that is shown; it is serialized and
            // parsed again below, and its root element is the "root" element selected there.
            SXmlElement sXMLRoot = new SXmlElement("root");
            // Bundles device data, context, dictionary and parList for evaluating Visible
            // expressions and for the variable fallback when no dynamic value exists.
            DtmMethodArgument dtmMethodArgument = new DtmMethodArgument(devData, context, dictionary, 0, parList);
            // The function set is chosen by the context's function namespace, so how Visible
            // expressions resolve depends on that namespace.
            DtmMethodsBase dtmFunctions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            XmlElement xeDynamicValue;
            SXmlElement sXmlValues, sXmlParameter;
            string strValue;
            // Measuring point informations
            Treenode MesswertGruppe = tree.DeepFindNodeByName("MesswertGruppe", tree.Items);
            sXmlValues = new SXmlElement("Page");
            AddAttribute("Label", MesswertGruppe.Label, sXmlValues);
            AddAttribute("PageName", MesswertGruppe.Name, sXmlValues);
            // Looks up the page for the group itself. When none exists, nothing is built and nav
            // is not replaced, so the previous documentation stays in place.
            DeviceDescription.Page page = pageList.getPageByName(MesswertGruppe.Name);
            if (page != null)
            {
                /*
                 * The blocks for individual divisions
                 */
                MvItemInfoList mvItemInfoList = new MvItemInfoList();
                mvItemInfoList.Blocks = new MvItemInfoListCollection();
                MvItemInfo mvItemInfo = new MvItemInfo(MesswertGruppe.Name, dictionary.Text(MesswertGruppe.LabelId));
                mvItemInfoList.Blocks.Add(mvItemInfo);

                foreach (Treenode treenode in MesswertGruppe.Items)
                {
                    // Children whose DtmUser level the context rejects are skipped entirely,
                    // together with all their page elements.
                    if (context.CheckUserLevel(treenode.DtmUser))
                    {
                        // The page variable is reused for each child page; children with no page
                        // of the same name produce no Page element.
                        page = pageList.getPageByName(treenode.Name);
                        if (page != null)
                        {
                            // The resolved value is cast to bool, so the page's Visible expression
                            // must yield a boolean or the cast throws.
                            bool isVisible = (bool)dtmFunctions.ResolveFunction(page.PropertyList.GetItemByName("Visible"), 0, dtmMethodArgument, true);
                            if (isVisible)
                            {
                                sXmlValues = new SXmlElement("Page");
                                AddAttribute("Label", treenode.Label, sXmlValues);
                                AddAttribute("PageName", treenode.Name, sXmlValues);

                                string sLabel = "";
                                for (int iElementNumber = 0; iElementNumber < page.PageElements.Count; iElementNumber++)
                                {
                                    // Null slots in PageElements are skipped rather than ending
                                    // the loop.
                                    if (page.PageElements[iElementNumber] != null)
                                    {
                                        DeviceDescription.PageElement pageElement = page.PageElements[iElementNumber];
                                        // Parameter is null when the element ID matches no
                                        // parameter; only the page element's own visibility then
                                        // applies.
                                        Parameter parameter = paramList.Items.GetItemByName(pageElement.ID);
                                        isVisible = (bool)dtmFunctions.ResolveFunction(pageElement.PropertyList.GetItemByName("Visible"), 0, dtmMethodArgument, true);
                                        // Both flags must be true. For example, an element that
                                        // resolves visible but whose parameter resolves hidden is
                                        // left out.
                                        if (parameter != null) isVisible &= (bool)dtmFunctions.ResolveFunction(parameter.PropertyList.GetItemByName("Visible"), 0, dtmMethodArgument, true);
                                        if (isVisible)
                                        {
                                            // Only Measvalue elements produce a Parameter entry;
                                            // elements of any other type are ignored even when
                                            // visible.
                                            switch (pageElement.Type)
                                            {
                                                case DeviceDescription.PageElement.InputFieldType.Measvalue:
                                                    {
                                                        sLabel = "";
                                                        // The label is a dictionary id, translated later.
                                                        // The parameter's LabelId is the default: with
                                                        // parameter id "123" and element LabelId "", the
                                                        // text comes from "123".
                                                        if (parameter != null) sLabel = (string)parameter.GetPropertyValue("LabelId", context, devData, dictionary, "", 0, "");
                                                        // A non-empty LabelId on the page element overrides
                                                        // the parameter's label id.
                                                        if (pageElement.LabelId != "") sLabel = pageElement.LabelId;

                                                        // Finds the DynVal child whose name attribute equals
                                                        // the element ID; the ID is inserted into the XPath
                                                        // literally between double quotes.
                                                        xeDynamicValue = (XmlElement)xeDynamicValues.SelectSingleNode("DynVal[@name=\"" + pageElement.ID + "\"]");
                                                        if (xeDynamicValue != null)
                                                        {
                                                            // A non-empty valueStr selects the formatted value
                                                            // plus unit, e.g. valueStrFm "12.5" and unitStr "m"
                                                            // give "12.5 m"; an empty valueStr gives "---". When
                                                            // no DynVal exists, the variable's ValueStr is used
                                                            // instead.
                                                            if (xeDynamicValue.GetAttribute("valueStr") != "")
                                                                strValue = xeDynamicValue.GetAttribute("valueStrFm") + " " + xeDynamicValue.GetAttribute("unitStr");
                                                            else
                                                                strValue = "---";
                                                        }
                                                        else
                                                            strValue = dtmMethodArgument.Variables.GetVariable(pageElement.ID).ValueStr;
                                                        sXmlParameter = new SXmlElement("Parameter");
                                                        // Without a matching parameter the element ID
                                                        // doubles as the name.
                                                        AddAttribute("Name", parameter != null ? parameter.Name : pageElement.ID, sXmlParameter);
                                                        AddAttribute("Text", dictionary.Text(sLabel), sXmlParameter);
                                                        AddAttribute("Value", strValue, sXmlParameter);
                                                        sXmlValues.AddElement(sXmlParameter);
                                                        break;
                                                    }
                                            }
                                        }
                                    }
                                }
                                // This runs only for a child of MesswertGruppe that passed the user
                                // level and visibility checks.
                                sXMLRoot.AddElement(sXmlValues);
                            }
                        }
                    }
                }

                // Parses the serialized XML so the same reading path as the other Generate methods
                // can be used.
                FdtXmlDocument xmlDocument = new FdtXmlDocument(sXMLRoot.XML);
                // nav is replaced before the cover data, the P3 page and the root page are
                // written; ReadPage and ReadTreenodes add to this new instance.
                nav = new Navigation();
                WriteDeviceDataForCover("");

                // >>>>>>>>>> P3 <<<<<<<<<<
                if (context.Plattform == "P3")
                {
                    GenerateP3DeviceDataPage();
                }
                NavPage npRoot = new NavPage();
                npRoot.Name = "MeasRange";
                // The root page text is dictionary entry "2001".
                npRoot.Text = dictionary.Text("2001");
                nav.Items.Add(npRoot);

                FdtXmlElement xmlElement = xmlDocument.SelectSingleElement("root");
                if (xmlElement != null)
                {
                    // ReadPage picks up Parameter elements directly under root, and ReadTreenodes
                    // handles the Page elements. Here only Page elements were added to root, so
                    // all content comes through ReadTreenodes.
                    ReadPage(xmlElement, npRoot);
                    ReadTreenodes(xmlElement, npRoot);
                }
            }

            // This method has no try/catch, so unlike the other Generate methods its exceptions
            // reach the caller and the trace line is then not written.
            Trace.WriteLine("- GenerateMeasValuesDocumentationGeneric", "Documentation");
        }
        #endregion

        #region Diagnosis documentation
        /// <summary>
        /// Diagnostic documentation with HART devices 
        /// </summary>
        /// <param name="xeDynamicValues"></param>
        /// <param name="deviceInfo"></param>
        /// <param name="onlineData"></param>
        public void GenerateDiagnosisDocumentation(XmlElement xeDynamicValues, VvoDeviceTypeInfo deviceInfo, InstanceVariables onlineData)
        {
            // Any exception is traced and swallowed, so the caller gets no signal and nav may be
            // left partly filled.
            try
            {
                // Stored in the field so later steps in this instance work with the current device
                // type.
                this.deviceInfo = deviceInfo;
                if (xeDynamicValues == null)
                {
                    // A null input is replaced by an empty detached element, so BuildDiagnostic
                    // always receives an element.
                    xeDynamicValues = new XmlDocument().CreateElement("dummy");
                }

                // Builds the intermediate Page/Parameter tree from dynamic values and online data;
                // it must contain a "root" element for anything to be read.
                SXmlElement sDiagnosticElement = BuildDiagnostic(xeDynamicValues, onlineData);
                FdtXmlDocument xmlDocument = new FdtXmlDocument(sDiagnosticElement.XML);
                nav = new Navigation();
                WriteDeviceDataForCover("");

                // >>>>>>>>>> P3 <<<<<<<<<<
                if (context.Plattform == "P3")
                {
                    GenerateP3DeviceDataPage();
                }
                NavPage npRoot = new NavPage();
                npRoot.Name = "Diagnosis";
                // The root page text is dictionary entry "100".
                npRoot.Text = dictionary.Text("100");
                nav.Items.Add(npRoot);


                FdtXmlElement xmlElement = xmlDocument.SelectSingleElement("root");
                if (xmlElement != null)
                {
                    ReadPage(xmlElement, npRoot);
                    ReadTreenodes(xmlElement, npRoot);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("# GenerateDiagnosisDocumentation Error: " + ex.Message, "Documentation");
                string Message = ex.Message;
            }
        }
       
        /// <summary>
        /// Diagnostic documentation with HART devices 
        /// </summary>
        /// <param name="xeDynamicValues"></param>
        /// <param name="deviceInfo"></param>
        public void GenerateDiagnosisDocumentationGeneric(XmlElement xeDynamicValues, VvoDeviceTypeInfo deviceInfo, InstanceVariables onlineData, Treenodes tree, DeviceDescription.Pages pageList, Parameters paramList)
        {
            try
            {
                this.deviceInfo = deviceInfo;
                if (xeDynamicValues == null)
                {
                    xeDynamicValues = new XmlDocument().CreateElement("dummy");
                }

                // Same flow as GenerateDiagnosisDocumentation, except that the tree, pages and
                // parameters drive which diagnostic pages are built.
                SXmlElement sDiagnosticElement = BuildDiagnosticGeneric(xeDynamicValues, onlineData, tree, pageList, paramList);
                FdtXmlDocument xmlDocument = new FdtXmlDocument(sDiagnosticElement.XML);
                nav = new Navigation();
                // Unlike the other Generate methods, the P3 device data page that follows is added
                // without checking context.Plattform.
                WriteDeviceDataForCover("");

                // >>>>>>>>>> P3 <<<<<<<<<<
                GenerateP3DeviceDataPage();
                NavPage npRoot = new NavPage();
                npRoot.Name = "Diagnosis";
                npRoot.Text = dictionary.Text("100");
                nav.Items.Add(npRoot);

                FdtXmlElement xmlElement = xmlDocument.SelectSingleElement("root");
                if (xmlElement != null)
                {
                    ReadPage(xmlElement, npRoot);
                    ReadTreenodes(xmlElement, npRoot);
                }
            }
            catch (Exception ex)
            {
                // Errors are traced with the same text as the non-generic variant, so trace output
                // does not tell the two apart.
                Trace.WriteLine("# GenerateDiagnosisDocumentation Error: " + ex.Message, "Documentation");
                string Message = ex.Message;
            }
        }
        #endregion

        #region Configuration documentation
        /// <summary>
        /// Configuration documentation with HART devices 
        /// </summary>
        /// <param name="xeDynamicValues"></param>
        /// <param name="deviceInfo"></param>
        public void GenerateConfigurationDocumentation(XmlElement xeDynamicValues, VvoDeviceTypeInfo deviceInfo)
        {
            try
            {
                this.deviceInfo = deviceInfo;

                // Unlike the diagnosis methods, a null xeDynamicValues is passed to
                // BuildConfiguration unchanged.
                SXmlElement sConfigurationElement = BuildConfiguration(xeDynamicValues);
                FdtXmlDocument xmlDocument = new FdtXmlDocument(sConfigurationElement.XML);
                nav = new Navigation();
                WriteDeviceDataForCover("");

                // >>>>>>>>>> P3 <<<<<<<<<<
                if (context.Plattform == "P3")
                {
                    GenerateP3DeviceDataPage();
                }
                NavPage npRoot = new NavPage();
                ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
                npRoot.Name = "Conficuration";
                // The root page text is dictionary entry "5000"; configuration pages without
                // special placement become its children.
                npRoot.Text = dictionary.Text("5000");
                nav.Items.Add(npRoot);

                FdtXmlElement xmlElement = xmlDocument.SelectSingleElement("root");
                if (xmlElement != null)
                {
                    ReadPage(xmlElement, npRoot);
                    ReadTreenodes(xmlElement, npRoot);
                }
            }
            catch (Exception ex)
            {
                // Trace output here also includes the indented stack trace, unlike the other
                // Generate methods.
                Trace.WriteLine("x GenerateConfigurationDocumentation Error: " + ex.Message, "Documentation");
                Trace.Indent();
                Trace.WriteLine("  " + ex.StackTrace, "Documentation");
                Trace.Unindent();
                string Message = ex.Message;
            }
        }
        #endregion

        #region Read documentation
        /// <summary>
        /// Die Treenodes in den PageIDs werden in ein NavPage übertragen
        /// </summary>
        /// <param name="xmlElement"></param>
        /// <param name="npRoot"></param>
        /// <returns></returns>
        private int ReadTreenodes(FdtXmlElement xmlElement, NavPage npRoot)
        {
            // Counts Parameter elements found by ReadPage at this level and in all nested Page
            // elements.
            int iElements = 0;

            // Konfigurationsseiten auslesen
            FdtXmlElementList xmlElements = xmlElement.SelectElements("Page");
            // GroupedPage is local to this call, so an Extended page is placed before the
            // Echokurve group only when an Echokurve or ComparisonCurve sibling came earlier in
            // the same loop.
            NavPage GroupedPage = null;
            NavPage ScanMstGroupPage = null;

            foreach (FdtXmlElement xmlConfigElement in xmlElements)
            {
                string Label = xmlConfigElement.GetAttribute("Label");
                string PageName = xmlConfigElement.GetAttribute("PageName");
                string IndexNo = xmlConfigElement.GetAttribute("IndexNo");
                string SplitPageAlowed = xmlConfigElement.GetAttribute("SplitPageAlowed");
                int iElementsL = 0;
                NavPage npChild = new NavPage();
                // IndexNo is appended so repeated pages get distinct names, e.g. PageName "mst"
                // with IndexNo "2" gives "mst2".
                npChild.Name = PageName + IndexNo;
                npChild.Text = Label;
                // The comparison ignores case, so "True" and "TRUE" also allow splitting.
                if (SplitPageAlowed.ToLower() == "true")
                {
                    npChild.SplitPageAllowed = true;
                }
                try
                {
                    #region Read Page
                    // Reads the child's own parameters first, then recurses into its nested pages
                    // with npChild as parent. Nested pages with special names still go to the top
                    // level of nav, because nav is shared.
                    iElementsL += ReadPage(xmlConfigElement, npChild);
                    iElementsL += ReadTreenodes(xmlConfigElement, npChild);

                    // The first matching branch wins, so the order of these checks decides
                    // placement. Name checks other than the two-spelling special parameter case
                    // are exact and case-sensitive.
                    if (PageName.Equals("Spezialparameter") || (PageName.Equals("SpecialParameter")))
                    {
                        // Special parameter pages go to the top level with a wider label column;
                        // lab parameter pages get 67 percent.
                        npChild.TabPosPercent = 65;
                        nav.Items.Add(npChild);
                    }
                    else if (PageName.Equals("Laborparameter"))
                    {
                        npChild.TabPosPercent = 67;
                        nav.Items.Add(npChild);
                    }
                    else if ((PageName.Equals("ScanMst")) || (PageName.StartsWith("EventOverviewP3_")) || (npRoot == null))
                    {
                        // "ScanMst", pages starting with "EventOverviewP3_", and any page read
                        // with a null parent are added at the top level.
                        nav.Items.Add(npChild);
                    }
                    else if (PageName.Equals("Echokurve") || PageName.Equals("ComparisonCurve"))
                    {
                        // Echokurve and ComparisonCurve pages share one top-level group, found by
                        // name or created on first use; only top-level items are searched.
                        GroupedPage = nav.Items.Find(image => image.Name == "Echokurve");
                        if (GroupedPage == null)
                        {
                            GroupedPage = new NavPage();
                            GroupedPage.Name = "Echokurve";
                            GroupedPage.Text = dictionary.Text("2807");
                            GroupedPage.Text = dictionary.Text("dev_sId_131217_171149");
                            nav.Items.Add(GroupedPage);
                        }
                        GroupedPage.ChildNavPages.Add(npChild);
                    }
                    else if (PageName.StartsWith("mst"))
                    {
                        // Pages whose names start with lowercase "mst" go under one top-level
                        // "ScanMst" group. If a "ScanMst" page from the XML was added earlier,
                        // Find returns it and these pages become its children.
                        ScanMstGroupPage = nav.Items.Find(image => image.Name == "ScanMst");
                        if (ScanMstGroupPage == null)
                        {
                            ScanMstGroupPage = new NavPage();
                            ScanMstGroupPage.Name = "ScanMst";
                            ScanMstGroupPage.Text = dictionary.Text("6125");
                            nav.Items.Add(ScanMstGroupPage);
                        }
                        ScanMstGroupPage.ChildNavPages.Add(npChild);
                    }
                    else if ((PageName.Equals("C62Messstelle")) || (PageName.Equals("ScanMstPage")) || (PageName.Equals("ErrorOverviewP3")))
                    {
                        //not to do
                    }
                    else if (PageName.StartsWith("DiagnoseGruppeExtended") || PageName.StartsWith("MesswertGruppeExtended"))
                    {
                        if (GroupedPage != null)
                        {
                            // Inserting at the group's index puts the Extended page directly
                            // before the Echokurve group.
                            int iIndex = nav.Items.IndexOf(GroupedPage);
                            nav.Items.Insert(iIndex, npChild);
                        }
                        else
                        {
                            nav.Items.Add(npChild);
                        }
                    }
                    else
                    {
                        // Any other page becomes a child of the page that contains it.
                        npRoot.ChildNavPages.Add(npChild);
                    }
                    #endregion Read Page

                    // The count is added only after placement succeeds; a page whose reading
                    // throws contributes nothing.
                    iElements += iElementsL;
                }
                catch (Exception ex)
                {
                    // A failing page is traced and skipped, and the loop goes on with the next
                    // sibling.
                    Trace.WriteLine("x ReadTreenodes Error: " + ex.Message, "Documentation");
                    string Message = ex.Message;
                }
            }

            return iElements;
        }

        /// <summary>
        /// Die Einstellungen, Meßwerte, Diagnosen, usw. aus einer Page werden in Result Elemente übertragen.
        /// </summary>
        /// <param name="xmlElement"></param>
        /// <param name="np"></param>
        /// <returns></returns>
        private int ReadPage(FdtXmlElement xmlElement, NavPage np)
        {
            // Returns the number of Parameter elements seen, including any whose Add failed,
            // because the counter is increased after the try.
            int iElements = 0;
            FdtXmlElementList xmlElements = xmlElement.SelectElements("Parameter");
            foreach (FdtXmlElement xe in xmlElements)
            {
                ElementResult erRoot = new ElementResult();
                erRoot.Name = xe.GetAttribute("Name");
                erRoot.Text = xe.GetAttribute("Text");
                erRoot.Value = xe.GetAttribute("Value");
                erRoot.Message = xe.GetAttribute("Message");
                erRoot.Unit = xe.GetAttribute("Unit");
                erRoot.CddEntry = xe.GetAttribute("CDDentry");
                string isVisible = xe.GetAttribute("Visible");
                // Visible is true unless the attribute reads "false" in any case, so a missing or
                // other value means visible.
                if (isVisible.ToLower() != "false") erRoot.Visible = true; else erRoot.Visible = false;
                string breakAfter = xe.GetAttribute("Synchronized");
                // The Synchronized attribute follows the same rule: only "false" in any case turns
                // it off.
                if (breakAfter.ToLower() != "false") erRoot.Synchronized = true; else erRoot.Synchronized = false;

                // Tables
                FdtXmlElementList xmlTables = xe.SelectElements("Table");
                // The row count returned by ReadTables is not used here.
                ReadTables(xmlTables, erRoot);

                // Images
                FdtXmlElementList xmlImages = xe.SelectElements("Image");
                ReadImages(xmlImages, erRoot);

                // A failing Add is swallowed, so the parameter is dropped from the page without a
                // trace.
                try
                {
                    np.Items.Add(erRoot);
                }
                catch (Exception ex)
                {
                    string Message = ex.Message;
                }

                iElements++;
            }

            return iElements;
        }

        /// <summary>
        /// Turns Table/Column/Parameter elements into columns of rows on erRoot and returns the
        /// total row count. If an exception occurs, the remaining tables are skipped but columns
        /// already added are kept.
        /// </summary>
        private int ReadTables(FdtXmlElementList xmlTables, ElementResult erRoot)
        {
            int iElement = 0;

            try
            {
                foreach (FdtXmlElement xeTable in xmlTables)
                {
                    // Created lazily, so ArrayElements stays null for parameters without a Table.
                    if (erRoot.ArrayElements == null)
                    {
                        erRoot.ArrayElements = new List<ArrayColumn>();
                    }
                    string Text = xeTable.GetAttribute("Text");
                    // Each table overwrites Description, so with several tables the last table's
                    // Text remains, while all their columns are appended to one list.
                    erRoot.Description = Text;

                    FdtXmlElementList xmlColumns = xeTable.SelectElements("Column");
                    int xmlColumnsCount = xmlColumns.List.Count;

                    foreach (FdtXmlElement xmlColumn in xmlColumns)
                    {
                        ArrayColumn arrayColumn = new ArrayColumn();
                        arrayColumn.Name = xmlColumn.GetAttribute("Name");
                        arrayColumn.Text = xmlColumn.GetAttribute("Text");

                        FdtXmlElementList xmlParameters = xmlColumn.SelectElements("Parameter");
                        foreach (FdtXmlElement xmlParameter in xmlParameters)
                        {
                            string sName = xmlParameter.GetAttribute("Name");
                            string sText = xmlParameter.GetAttribute("Text");
                            string sValue = xmlParameter.GetAttribute("Value");
                            // Rows carry only name, text and value; other attributes of the row
                            // Parameter are not read.
                            ElementResult erRow = new ElementResult(sName, sText, sValue);
                            arrayColumn.Rows.Add(erRow);
                            iElement++;
                        }
                        erRoot.ArrayElements.Add(arrayColumn);
                    }
                }
            }
            catch (Exception ex)
            {
                string Message = ex.Message;
                Trace.WriteLine("x ReadTable Error: " + ex.Message, "Documentation");
            }
            return iElement;
        }

        /// <summary>
        /// Links a parameter to a known picture. Only images whose Name matches an entry in
        /// SpecialPages.Images are used; unnamed or unknown images are ignored.
        /// </summary>
        private int ReadImages(FdtXmlElementList xmlImages, ElementResult erRoot)
        {
            int piItems = 0;
            Picture pPic;
            string Timestamp;
            string Text;

            try
            {
                foreach (FdtXmlElement xeImg in xmlImages)
                {
                    string sName = xeImg.GetAttribute("Name");
                    Text = xeImg.GetAttribute("Text");
                    Timestamp = xeImg.GetAttribute("Timestamp");
                    if (sName != "")
                    {
                        pPic = SpecialPages.Images.Find(image => image.Name == sName);
                        if (pPic != null)
                        {
                            erRoot.Picture = sName;
                            erRoot.Description = Text;
                            // The timestamp replaces the Value read from the Parameter element,
                            // and with several matching images the last one wins.
                            erRoot.Value = Timestamp;
                            // The Contains check keeps each picture once in nav.Pictures even when
                            // several parameters refer to it.
                            if (!nav.Pictures.Contains(pPic)) nav.Pictures.Add(pPic);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string Message = ex.Message;
                Trace.WriteLine("x ReadImage Error: " + ex.Message, "Documentation");
            }
            return piItems;
        }
        #endregion Read documentation
    }
}
