using System;
using System.Diagnostics;
using System.Xml;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.Documentation.Contracts.Enums;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    /// <summary>
    /// The device documentation of a connected device: SetEnvironmentDeviceDocumentation hands in
    /// the device's data, GenerateDocumentation builds the cover, the device data and one chapter
    /// per page of the parameter tree, and Document (or WriteDocumenationToStream) hands it on.
    /// </summary>
    public partial class Documentation
    {
        private VvoDeviceTypeInfo deviceInfo;
        private Pages pageList;
        private Treenodes parameterTree;
        private XmlElement dynamicValues;
        private Func<PictureType, object, string> pictureGenerator;
        private LocalTimeEvents.UtcToLocalTimeEvent utcToLocalTime;

        /// <summary>
        /// The documentation built by the last Generate call.
        /// </summary>
        public Navigation Document
        {
            get { return this.nav; }
        }

        /// <summary>
        /// Hands in the device and how to print it. The device data is shared with the special
        /// pages and VariablesAccess, which are static, so one documentation is built at a time.
        /// </summary>
        public void SetEnvironmentDeviceDocumentation(
            InstanceVariables devData,
            Parameters parList,
            Transactions transList,
            DtmContext context,
            TextProvider dictionary,
            Pages pageList,
            Treenodes parameterTree,
            EventListLabels labels,
            SelectionLists enums,
            bool useBuiltinLogo,
            Func<PictureType, object, string> pictureGenerator,
            PrintSelection printSelection,
            XmlElement dynamicValues,
            LocalTimeEvents.UtcToLocalTimeEvent utcToLocalTime)
        {
            this.devData = devData;
            this.parList = parList;
            this.context = context;
            this.dictionary = dictionary;
            this.pageList = pageList;
            this.parameterTree = parameterTree;
            this.useBuiltinLogo = useBuiltinLogo;
            this.pictureGenerator = pictureGenerator;
            this.printingSelection = printSelection;
            this.dynamicValues = dynamicValues ?? new XmlDocument().CreateElement("dummy");
            this.utcToLocalTime = utcToLocalTime;

            VariablesAccess.SetEnv(devData, parList, context, dictionary);
            SpecialPages.SetEnv(devData, parList, transList, context, dictionary, labels, enums, printSelection);
            SpecialPages.SetPages(pageList);
        }

        /// <summary>
        /// Builds the documentation: the cover with the device data and the comment, the device
        /// data page of P3 devices, and a chapter "Configuration" holding one page per visible page
        /// of the parameter tree the user level allows.
        /// </summary>
        public void GenerateDocumentation(string comment)
        {
            Trace.WriteLine("+ GenerateDocumentation", "Documentation");
            nav = new Navigation();
            SpecialPages.Images.Clear();
            WriteDeviceDataForCover(comment ?? string.Empty);

            if (context.Plattform == "P3")
            {
                GenerateP3DeviceDataPage();
            }

            NavPage npRoot = new NavPage();
            npRoot.Name = "Conficuration";
            npRoot.Text = dictionary.Text("5000");
            nav.Items.Add(npRoot);

            try
            {
                SXmlElement root = BuildConfiguration(dynamicValues);
                if (parameterTree != null)
                {
                    foreach (Treenode treenode in parameterTree.Items)
                    {
                        BuildTreePage(treenode, root);
                    }
                }

                FdtXmlDocument xmlDocument = new FdtXmlDocument(root.XML);
                FdtXmlElement xmlElement = xmlDocument.SelectSingleElement("root");
                if (xmlElement != null)
                {
                    ReadPage(xmlElement, npRoot);
                    ReadTreenodes(xmlElement, npRoot);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("x GenerateDocumentation Error: " + ex.Message, "Documentation");
            }
            Trace.WriteLine("- GenerateDocumentation", "Documentation");
        }

        /// <summary>
        /// Adds the treenode's page with its parameters to parent, and its child nodes below it. A
        /// node without a page only passes its children on. A special page that is known to have
        /// no content for a documentation (result 0) adds no parameters.
        /// </summary>
        private void BuildTreePage(Treenode treenode, SXmlElement parent)
        {
            if (!context.CheckUserLevel(treenode.DtmUser))
                return;

            string pageName = string.IsNullOrEmpty(treenode.PageName) ? treenode.Name : treenode.PageName;
            Page page = pageList?.getPageByName(pageName);
            if (page == null)
            {
                foreach (Treenode child in treenode.Items)
                {
                    BuildTreePage(child, parent);
                }
                return;
            }

            DtmMethodArgument argument = new DtmMethodArgument(devData, context, dictionary, 0, parList);
            DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            if (!(bool)functions.ResolveFunction(page.PropertyList.GetItemByName("Visible"), 0, argument, true))
                return;

            SXmlElement pageElement = new SXmlElement("Page");
            string label = string.IsNullOrEmpty(treenode.LabelId) ? treenode.Label : dictionary.Text(treenode.LabelId);
            AddAttribute("Label", label, pageElement);
            AddAttribute("PageName", treenode.Name, pageElement);

            int result = SpecialPages.BuildSpecialPage(pageName, pageElement, -1, string.Empty, utcToLocalTime, pictureGenerator);
            if (result < 0)
            {
                SpecialPages.BuildStandardPage(page, pageElement, -1);
            }

            foreach (Treenode child in treenode.Items)
            {
                BuildTreePage(child, pageElement);
            }
            parent.AddElement(pageElement);
        }

        /// <summary>
        /// The diagnosis values: DIS sensors have their own list, all others the P3 diagnosis
        /// window list.
        /// </summary>
        private SXmlElement BuildDiagnostic(XmlElement dynInfo, InstanceVariables onlineData)
        {
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(context.DeviceTypeId);
            if (id.FamilyName == "DISG1")
            {
                return BuildDiagnosticDis(dynInfo, onlineData);
            }
            return BuildDiagnosticP3(dynInfo, onlineData);
        }
    }
}
