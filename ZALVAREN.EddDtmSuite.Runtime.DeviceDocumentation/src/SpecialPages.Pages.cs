/*
 * Prints pages that have no layout of their own by listing their parameters. BuildStandardPage and
 * the one-line page methods lead to AddPageParameters, which gets the page either directly or by
 * name from the static page list stored by SetPages. It keeps each element whose Visible property
 * resolves true and hands it to AddParameter. AddParameters1 and LinTabMcertDefinition build rows
 * whose values do not come from a page. SetPages must run before any page is looked up by name, or
 * every lookup adds nothing.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.Documentation.Contracts.Enums;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    /// <summary>
    /// The page print every page of the parameter tree gets when it has no content of its own:
    /// its visible parameters, each by AddParameter, which leaves out what the print selection
    /// excludes. The special pages below that have no layout of their own print the same way.
    /// </summary>
    public partial class SpecialPages
    {
        /// <summary>
        /// Pages of the device description, set with the environment.
        /// </summary>
        private static Pages pageList;

        /// <summary>
        /// Stored in a static field, so every instance and every later lookup by name sees the page
        /// list of the last environment set.
        /// </summary>
        internal static void SetPages(Pages pages)
        {
            pageList = pages;
        }

        private static void AddAttribute(string sName, string sValue, SXmlElement elem)
        {
            Documentation.AddAttribute(sName, sValue, elem);
        }

        /// <summary>
        /// Adds the page's parameters to parentElement.
        /// </summary>
        internal static void BuildStandardPage(Page page, SXmlElement parentElement, int BlockNo)
        {
            // A new instance is created for each call; the page list it reads is static, so no
            // per-page state has to be carried over.
            new SpecialPages().AddPageParameters(page, parentElement, BlockNo);
        }

        private void AddPageParameters(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // With no page list or an unknown page name the lookup gives null, and the overload
            // below then adds nothing.
            AddPageParameters(pageList?.getPageByName(sPageName), parentElement, BlockNo);
        }

        /// <summary>
        /// Each element of the page that names a parameter and resolves Visible to true is added
        /// in page order; labels and other elements without a parameter are left out.
        /// </summary>
        private void AddPageParameters(Page page, SXmlElement parentElement, int BlockNo)
        {
            if (page == null)
                return;
            // A block number of -1, as the tree pages pass it, becomes block 0 for resolving
            // visibility, while AddParameter still receives the -1 that was passed in.
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, Math.Max(BlockNo, 0), paramList);
            // The function set is chosen by the device's function namespace, so the same page can
            // resolve Visible differently on different device families.
            DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            foreach (PageElement element in page.PageElements)
            {
                // Skips null elements and elements whose ID names no parameter, such as labels, so
                // only rows with a value are printed.
                if (element == null || paramList.Items.GetItemByName(element.ID) == null)
                    continue;
                // Visibility is resolved separately for each element against the device data in
                // arg, so a parameter hidden by a condition on the current settings is left out of
                // the print.
                if (!(bool)functions.ResolveFunction(element.PropertyList.GetItemByName("Visible"), 0, arg, true))
                    continue;
                // Rows are appended in the order of the page's elements, which is the order they
                // appear in the document.
                AddParameter(element.ID, parentElement, BlockNo);
            }
        }

        /// <summary>
        /// A row whose value belongs to the variable variableId: its CDD entry comes from that
        /// parameter.
        /// </summary>
        private void AddParameters1(string id, string variableId, string sText, string sValue, bool bSynchronized, bool bVisible, SXmlElement parentElement, DtmMethodArgument arg)
        {
            string sCddEntry = string.Empty;
            // Only the CDD entry is taken from variableId; the row itself is still added under id
            // with the text and value given.
            Parameter param = paramList.Items.GetItemByName(variableId);
            if (param != null)
                sCddEntry = (string)param.GetPropertyValue("CDDentry", arg.Context, arg.Variables, dictionary, "", 0, "");
            AddParameter(id, sText, sValue, bSynchronized, bVisible, string.Empty, sCddEntry, parentElement);
        }

        private void DisplayAreasSettings(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            DisplayAreasSettingsBarMet(sPageName, parentElement, BlockNo);
        }

        private void EventList(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            ShowEventList(sPageName, parentElement, BlockNo);
        }

        /// <summary>
        /// The flume of an MCERT channel: its picture and its dimensions.
        /// </summary>
        private SXmlElement LinTabMcertDefinition(McertDataStorage mcertData, DtmMethodArgument methodArg)
        {
            SXmlElement page = new SXmlElement("Page");
            AddAttribute("Label", dictionary.Text("4504"), page);
            AddAttribute("PageName", "McertDefinition", page);

            // The flume type makes the picture name, so type 3 gives "McertFlume3"; the same name
            // is used for the image registered by AddImage, for the Parameter and for its Image
            // element, which ties the row to that picture.
            string pictureName = "McertFlume" + mcertData.FlumeType;
            AddImage(pictureName, PictureType.Flume, mcertData.FlumeType, 0.5);
            SXmlElement picture = new SXmlElement("Parameter");
            AddAttribute("Name", pictureName, picture);
            AddAttribute("Visible", true.ToString(), picture);
            AddAttribute("Synchronized", true.ToString(), picture);
            SXmlElement image = new SXmlElement("Image");
            AddAttribute("Name", pictureName, image);
            picture.AddElement(image);
            page.AddElement(picture);

            // The unit text comes from the device's unit list for the channel's unit code; it is
            // passed on to pick the dimension parameters of this flume type in that unit.
            string unit = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace).GetUnitList(methodArg).Unit(mcertData.UnitCode);
            foreach (McertParameter parameter in McertDefinitions.GetParameterList(mcertData.FlumeType, unit))
            {
                // Each dimension is printed with three decimals in the current culture, so a value
                // of 1.5 becomes "1.500", and the parameter's unit, if any, follows after a space.
                string value = mcertData.Get(parameter.Name).ToString("0.000");
                if (!string.IsNullOrEmpty(parameter.Unit))
                    value += " " + parameter.Unit;
                // The row label is the translated text followed by the short sign in parentheses,
                // and every row is marked synchronized and visible.
                AddParameter(parameter.Name, dictionary.Text(parameter.LabelId) + " (" + parameter.ShortSign + ")", value, true, true, page);
            }
            return page;
        }

        #region Pages without a layout of their own: they print the page's parameters

        /// <summary>
        /// Returns 1 after printing the page's parameters, while most of the pages in this region
        /// return nothing.
        /// </summary>
        private int ComparisonCurve(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); return 1; }
        private void AccessProtectionPage(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void AccessProtectionPM2Page(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void Adj1Point(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void AdjLinearization(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void AdjPointXRay(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void C62Input(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void DeviceMemory(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void DeviceTrendList(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void DeviceTrendStatusProTrac(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void DiagnoseModbus(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void DiagnoseSensor(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void DisplayC62(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void DisplayMetScanPrPage(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); }
        /// <summary>
        /// Like ComparisonCurve, it prints the page's parameters and returns 1.
        /// </summary>
        private int Echokurve(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); return 1; }
        private void ErrorOverviewP3(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void ErrorOverviewProTrac(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void EventOverviewPlicsMobile2(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); }
        /// <summary>
        /// The child list is not passed on; the page is printed from its own parameters alone.
        /// </summary>
        private void InputCommMember(string sPageName, SXmlElement parentElement, int BlockNo, string sChildList) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void InputMetScan(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void InputStandardize(string sPageName, SXmlElement parentElement, int BlockNo, string sChildList) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void InputSummation(string sPageName, SXmlElement parentElement, int BlockNo, string sChildList) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void InputVaporComp(string sPageName, SXmlElement parentElement, int BlockNo, string sChildList) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void InputXRayAlarm(string sPageName, SXmlElement parentElement, int BlockNo, string sChildList) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void LaborparameterP3(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void LinTableEditAdditionalGraphics(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); }
        /// <summary>
        /// Unlike the rest of this region, the three linearization variants are printed by
        /// Linearisierung and not by AddPageParameters.
        /// </summary>
        private void LinearisierungFlex80(string sPageName, SXmlElement parentElement, int BlockNo) { Linearisierung(sPageName, parentElement, BlockNo); }
        private void LinearisierungFmcw(string sPageName, SXmlElement parentElement, int BlockNo) { Linearisierung(sPageName, parentElement, BlockNo); }
        private void LinearisierungV2(string sPageName, SXmlElement parentElement, int BlockNo) { Linearisierung(sPageName, parentElement, BlockNo); }
        private void OutputsMetScan(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void ShowTrend(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void SourceType(string sPageName, SXmlElement parentElement, int BlockNo, string sChildList) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void StoermeldeRelaisPage(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void TempComp(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void TrendMemoryManagement(string sPageName, SXmlElement parentElement, int BlockNo) { AddPageParameters(sPageName, parentElement, BlockNo); }
        private void VaporComp(string sPageName, SXmlElement parentElement, int BlockNo, string sChildList) { AddPageParameters(sPageName, parentElement, BlockNo); }

        #endregion
    }
}
