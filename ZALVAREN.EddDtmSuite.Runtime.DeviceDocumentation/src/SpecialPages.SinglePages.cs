/*
 * Builds standalone documentation pages as SXmlElement trees, each wrapped in a "root" element
 * that holds one "Page" made of attribute-only "Parameter" elements. The measured-value page also
 * stores its bitmap in the shared static images list and links it from the XML only by the name
 * "DtmTrend". The three event-overview builders add a "View" parameter and then let an instance
 * generator method fill the same page. The compare export reads header attributes from the first
 * child of an XmlDocument, resets the shared counter Id, and recursively turns nested Headline
 * elements into numbered sub-pages with four-column tables. The tank builders forward to
 * TankDefinition with fixed defaults.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZALVAREN.Documentation.Contracts;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class SpecialPages
    {
        /// <summary>
        /// Returns a root holding one page with a Date parameter, an optional FileName parameter
        /// and an image parameter. The pixel data does not go into the XML tree; it goes into the
        /// shared images list, so the call changes that list as well as returning the tree.
        /// </summary>
        public static ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement SingleMeasValues(
            SkiaSharp.SKBitmap img, String date, String filename, String sMeasValueName)
        {
            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement root
                = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("root");

            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement elPage = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Page");
            Documentation.AddAttribute("Label", sMeasValueName, elPage);
            Documentation.AddAttribute("PageName", "DtmTrend", elPage);
            Documentation.AddAttribute("GenericPage", false.ToString(), elPage);
            Documentation.AddAttribute("GuiVisible", true.ToString(), elPage);

            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement param1 = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Parameter");
            Documentation.AddAttribute("Name", "Date", param1);
            // The label text is looked up from dictionary by key, while the date argument is
            // written unchanged as the Value.
            Documentation.AddAttribute("Text", dictionary.Text("29036"), param1);
            Documentation.AddAttribute("Value", date, param1);
            Documentation.AddAttribute("Synchronized", true.ToString(), param1);
            Documentation.AddAttribute("Visible", true.ToString(), param1);
            elPage.AddElement(param1);

            // The FileName parameter is left out only when printingSelection is DataSystem; for
            // any other selection it is added, and the filename argument is not checked first.
            if (printingSelection != PrintSelection.DataSystem)
            {
                param1 = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "FileName", param1);
                Documentation.AddAttribute("Text", dictionary.Text("29953"), param1);
                Documentation.AddAttribute("Value", filename, param1);
                Documentation.AddAttribute("Synchronized", true.ToString(), param1);
                Documentation.AddAttribute("Visible", true.ToString(), param1);
                elPage.AddElement(param1);
            }

            // This parameter has no Value. Its child Image element names "DtmTrend", the same name
            // given to the Picture below, and that shared name is the only link between page and
            // picture.
            param1 = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Parameter");
            Documentation.AddAttribute("Name", "DtmTrend", param1);
            Documentation.AddAttribute("Text", "", param1);
            Documentation.AddAttribute("Visible", true.ToString(), param1);
            Documentation.AddAttribute("Synchronized", true.ToString(), param1);

            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement elImg = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Image");
            Documentation.AddAttribute("Name", "DtmTrend", elImg);
            param1.AddElement(elImg);

            elPage.AddElement(param1);

            root.AddElement(elPage);
            // The list is created on first use here, and every later call reuses and changes the
            // same static list.
            if (images == null)
                images = new List<Picture>();

            ZALVAREN.Documentation.Contracts.Picture image = new Picture();
            // The bitmap is turned into a byte array by ImageConverter.SerializePicture before it
            // is stored with the fixed name and text.
            image.PictureAsBytes = Fdt1SpecificFunctions.ImageConverter.SerializePicture(img);
            image.Name = "DtmTrend";
            image.Text = "DtmTrend.png";
            // The first earlier picture named "DtmTrend" is removed before the new one is added,
            // so repeated calls keep one DtmTrend entry instead of adding one per call.
            var imgOld = images.Find(pic => pic.Name == "DtmTrend");
            if(imgOld != null)
            {
                images.Remove(imgOld);
            }
            images.Add(image);

            return root;
        }

        /// <summary>
        /// Builds an event-overview page whose View parameter holds the selection string. A new
        /// SpecialPages instance's GenerateEventOverviewP3 then appends its content to the same
        /// page element before the page is put under root.
        /// </summary>
        public static ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement SingleEventOverviewP3(ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.EventHistory evh, String selection)
        {
            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement root
                = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("root");
            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement page = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Page");
            Documentation.AddAttribute("Label", dictionary.Text("editorA_sId_174"), page);
            Documentation.AddAttribute("PageName", "EventOverview", page);
            Documentation.AddAttribute("GenericPage", false.ToString(), page);
            Documentation.AddAttribute("GuiVisible", true.ToString(), page);

            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement sel = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Parameter");
            Documentation.AddAttribute("Name", "View", sel);
            Documentation.AddAttribute("Text", dictionary.Text("4608"), sel);
            Documentation.AddAttribute("Value", selection, sel);
            Documentation.AddAttribute("Synchronized", true.ToString(), sel);
            Documentation.AddAttribute("Visible", true.ToString(), sel);
            page.AddElement(sel);

            // The date argument given to the generator is a dictionary text, not the selection.
            // The ProTrac variant below passes the selection instead.
            String date = dictionary.Text("editorA_sId_192");
            SpecialPages doc = new SpecialPages();
            doc.GenerateEventOverviewP3(evh, date, page);

            root.AddElement(page);

            return root;
        }

        /// <summary>
        /// Has the same page label, name and View parameter as the P3 variant; only the generator
        /// called and its date argument differ.
        /// </summary>
        public static ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement SingleEventOverviewProTrac(ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.EventHistory evh, String selection)
        {
            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement root = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("root");
            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement page = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Page");
            Documentation.AddAttribute("Label", dictionary.Text("editorA_sId_174"), page);
            Documentation.AddAttribute("PageName", "EventOverview", page);
            Documentation.AddAttribute("GenericPage", false.ToString(), page);
            Documentation.AddAttribute("GuiVisible", true.ToString(), page);

            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement sel = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Parameter");
            Documentation.AddAttribute("Name", "View", sel);
            Documentation.AddAttribute("Text", dictionary.Text("4608"), sel);
            Documentation.AddAttribute("Value", selection, sel);
            Documentation.AddAttribute("Synchronized", true.ToString(), sel);
            Documentation.AddAttribute("Visible", true.ToString(), sel);
            page.AddElement(sel);

            // Unlike the P3 and PlicsMobile2 variants, this passes the selection string itself as
            // the date argument.
            string date = selection;
            SpecialPages doc = new SpecialPages();
            doc.GenerateEventOverviewProTrac(evh, date, page);

            root.AddElement(page);
            return root;
        }

        /// <summary>
        /// Differs from the P3 variant in the page-label key, the dictionary key used for the date
        /// argument, and the generator method.
        /// </summary>
        public static ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement SingleEventOverviewPlicsMobile2(ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.EventHistory evh, String selection)
        {
            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement root = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("root");
            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement page = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Page");
            Documentation.AddAttribute("Label", dictionary.Text("EditorA_sId_160824_090733"), page);
            Documentation.AddAttribute("PageName", "EventOverview", page);
            Documentation.AddAttribute("GenericPage", false.ToString(), page);
            Documentation.AddAttribute("GuiVisible", true.ToString(), page);

            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement sel = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Parameter");
            Documentation.AddAttribute("Name", "View", sel);
            Documentation.AddAttribute("Text", dictionary.Text("4608"), sel);
            Documentation.AddAttribute("Value", selection, sel);
            Documentation.AddAttribute("Synchronized", true.ToString(), sel);
            Documentation.AddAttribute("Visible", true.ToString(), sel);
            page.AddElement(sel);

            string date = dictionary.Text("editorB_sId_331");
            SpecialPages doc = new SpecialPages();
            doc.GenerateEventOverviewPlicsMobile2(evh, date, page);

            root.AddElement(page);
            return root;
        }

        /// <summary>
        /// Expects docCompare.FirstChild to be an element with the header attributes File1Head,
        /// File2Head, Headline, File1, File2, FilterHead and Filter. If the first child is another
        /// node kind, such as an XML declaration or a comment, the explicit cast throws
        /// InvalidCastException.
        /// </summary>
        public static ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement SingleExportDataCompare(XmlDocument docCompare)
        {
            // Id is reset so that the page names and table names of each export count from 1.
            // CreateCompareFromDocument increments it for every page and table it makes.
            Id = 0;
            SpecialPages doc = new SpecialPages();
            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement root
                = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("root");

            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement page = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Page");
            XmlElement elCompareHead = (XmlElement)docCompare.FirstChild;
            // The two file headings are read once and passed down through every level of
            // recursion, where they become the File1 and File2 column captions.
            string sFile1Head = elCompareHead.GetAttribute("File1Head");
            string sFile2Head = elCompareHead.GetAttribute("File2Head");
            // XmlElement.GetAttribute returns an empty string for a missing attribute, so absent
            // header values yield empty labels and values, not exceptions.
            Documentation.AddAttribute("Label", elCompareHead.GetAttribute("Headline"), page);
            Documentation.AddAttribute("PageName", "Compare", page);
            Documentation.AddAttribute("GenericPage", false.ToString(), page);
            Documentation.AddAttribute("GuiVisible", true.ToString(), page);

            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement param = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Parameter");
            Documentation.AddAttribute("Name", "File1", param);
            Documentation.AddAttribute("Text", elCompareHead.GetAttribute("File1Head"), param);
            Documentation.AddAttribute("Value", elCompareHead.GetAttribute("File1"), param);
            Documentation.AddAttribute("Synchronized", true.ToString(), param);
            Documentation.AddAttribute("Visible", true.ToString(), param);
            page.AddElement(param);

            param = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Parameter");
            Documentation.AddAttribute("Name", "File2", param);
            Documentation.AddAttribute("Text", elCompareHead.GetAttribute("File2Head"), param);
            Documentation.AddAttribute("Value", elCompareHead.GetAttribute("File2"), param);
            Documentation.AddAttribute("Synchronized", true.ToString(), param);
            Documentation.AddAttribute("Visible", true.ToString(), param);
            page.AddElement(param);

            param = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Parameter");
            Documentation.AddAttribute("Name", "Filter", param);
            Documentation.AddAttribute("Text", elCompareHead.GetAttribute("FilterHead"), param);
            Documentation.AddAttribute("Value", elCompareHead.GetAttribute("Filter"), param);
            Documentation.AddAttribute("Synchronized", true.ToString(), param);
            Documentation.AddAttribute("Visible", true.ToString(), param);
            page.AddElement(param);

            // SelectNodes("Headline") on an element matches only its direct Headline children;
            // deeper Headline elements are reached through the recursion in
            // CreateCompareFromDocument.
            XmlNodeList headlines = elCompareHead.SelectNodes("Headline");
            foreach (XmlElement el in headlines)
            {
                page.AddElement(doc.CreateCompareFromDocument(el, sFile1Head, sFile2Head));
            }

            root.AddElement(page);
            return root;
        }

        /// <summary>
        /// Turns one Headline element into a sub-page. If the element has Parameter children, it
        /// adds one table laid out column by column. It then recurses into its child Headline
        /// elements, so the page nesting follows the XML nesting.
        /// </summary>
        protected ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement CreateCompareFromDocument(XmlElement el, String sFile1Head, String sFile2Head)
        {
            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement page
                = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Page");

            // Pre-increment gives each page the next number. Example: after the reset, the first
            // top-level Headline gets PageName "1". If it has Parameters, its table takes 2,
            // giving "CompTable_2", "Comp_2", "Par_2" and so on, and the next Headline page gets
            // "3".
            Documentation.AddAttribute("PageName", (++Id).ToString(), page);
            Documentation.AddAttribute("Label", el.GetAttribute("Name"), page);
            Documentation.AddAttribute("GUIVisible", true.ToString(), page);

            XmlNodeList cmpList = el.SelectNodes("Parameter");
            // A Headline with no Parameter children gets no table and uses no Id for one; its page
            // holds only its sub-pages.
            if (cmpList.Count > 0)
            {
                int parID = ++Id;
                ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement param = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "CompTable_" + parID, param);
                Documentation.AddAttribute("Visible", true.ToString(), param);
                Documentation.AddAttribute("Synchronized", true.ToString(), param);

                ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement tbl = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Table");
                Documentation.AddAttribute("Name", "Comp_" + parID, tbl);
                Documentation.AddAttribute("Visible", true.ToString(), tbl);

                // Spaltendefinitionen
                ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement colPar = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Column");
                Documentation.AddAttribute("Name", "Par_" + parID, colPar);
                Documentation.AddAttribute("Text", "", colPar);
                ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement colRes = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Column");
                Documentation.AddAttribute("Name", "Result_" + parID, colRes);
                Documentation.AddAttribute("Text", "", colRes);
                ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement colF1 = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Column");
                Documentation.AddAttribute("Name", "File1_" + parID, colF1);
                Documentation.AddAttribute("Text", sFile1Head, colF1);
                ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement colF2 = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Column");
                Documentation.AddAttribute("Name", "File2_" + parID, colF2);
                Documentation.AddAttribute("Text", sFile2Head, colF2);

                // parCnt counts rows from 1 and goes into each cell's Name and Text. For example,
                // the third Parameter of table 2 gives the cells Par_2_3, Res_2_3, F1_2_3 and
                // F2_2_3, all with Text "3", which lines up one row across the four separate
                // Column elements.
                int parCnt = 0;
                ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement cel;        // ColumnElement
                foreach (XmlElement par in cmpList)
                {
                    parCnt++;
                    cel = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Parameter");
                    Documentation.AddAttribute("Name", "Par_" + parID + "_" + parCnt, cel);
                    Documentation.AddAttribute("Text", parCnt.ToString(), cel);
                    // The Name, Result, Value1 and Value2 attributes of the source Parameter fill
                    // the four cells of this row, and a missing attribute gives an empty value.
                    Documentation.AddAttribute("Value", par.GetAttribute("Name"), cel);
                    colPar.AddElement(cel);

                    cel = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Parameter");
                    Documentation.AddAttribute("Name", "Res_" + parID + "_" + parCnt, cel);
                    Documentation.AddAttribute("Text", parCnt.ToString(), cel);
                    Documentation.AddAttribute("Value", par.GetAttribute("Result"), cel);
                    colRes.AddElement(cel);

                    cel = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Parameter");
                    Documentation.AddAttribute("Name", "F1_" + parID + "_" + parCnt, cel);
                    Documentation.AddAttribute("Text", parCnt.ToString(), cel);
                    Documentation.AddAttribute("Value", par.GetAttribute("Value1"), cel);
                    colF1.AddElement(cel);

                    cel = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("Parameter");
                    Documentation.AddAttribute("Name", "F2_" + parID + "_" + parCnt, cel);
                    Documentation.AddAttribute("Text", parCnt.ToString(), cel);
                    Documentation.AddAttribute("Value", par.GetAttribute("Value2"), cel);
                    colF2.AddElement(cel);
                }

                // The columns are attached only after they are filled, and the order of these
                // calls sets the column order: name, result, file 1, file 2.
                tbl.AddElement(colPar);         // Spaltendefinition
                tbl.AddElement(colRes);
                tbl.AddElement(colF1);
                tbl.AddElement(colF2);
                param.AddElement(tbl);
                page.AddElement(param);
            }

            // Recursion continues the shared Id counter depth-first, so a child Headline is
            // numbered after its parent's table and before the parent's later siblings.
            XmlNodeList hdlList = el.SelectNodes("Headline");
            foreach (XmlElement hdl in hdlList)
            {
                page.AddElement(CreateCompareFromDocument(hdl, sFile1Head, sFile2Head));
            }
            return page;
        }

        /// <summary>
        /// Wraps the page from TankDefinition in a root element. It forwards the volume unit,
        /// format and factor, and passes true, an empty text and block 0 for the other arguments.
        /// </summary>
        public static ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement SingleTankDefinition(ZALVAREN.EddDtmSuite.Runtime.Tank.LinCurveDefinition tank, String sVolUnit, String sVolFormat, double dVolFactor)
        {
            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement root = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement("root");
            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement page = TankDefinition(tank, sVolUnit, sVolFormat, dVolFactor, true, "", 0);
            root.AddElement(page);
            return root;
        }

        /// <summary>
        /// Returns the bare page without a root wrapper, unlike SingleTankDefinition. It passes an
        /// empty unit, format "0", factor 1.0, false and an empty text, so only the block number
        /// comes from the caller.
        /// </summary>
        public static ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement LinTabTankDefinition(ZALVAREN.EddDtmSuite.Runtime.Tank.LinCurveDefinition tank, int blockNo)
        {
            return TankDefinition(tank, "", "0", 1.0, false, "", blockNo);
        }

        /// <summary>
        /// Same as the overload above, except that the caller's text100Percent is passed through
        /// instead of an empty text.
        /// </summary>
        public static ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SXmlElement LinTabTankDefinition(ZALVAREN.EddDtmSuite.Runtime.Tank.LinCurveDefinition tank, string text100Percent, int blockNo)
        {
            return TankDefinition(tank, "", "0", 1.0, false, text100Percent, blockNo);
        }
    }
}
