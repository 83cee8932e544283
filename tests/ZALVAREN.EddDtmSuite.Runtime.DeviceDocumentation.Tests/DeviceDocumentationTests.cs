using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.Documentation.Contracts.DataObjects;
using ZALVAREN.Documentation.Contracts.Enums;
using ZALVAREN.EddDtmSuite.Editor;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.Tests
{
    // One class: the environment of a documentation is static (SpecialPages, VariablesAccess), so
    // its tests must not run side by side.
    public class DeviceDocumentationTests
    {
        /// <summary>
        /// A device with the page "Settings" showing a damping and a service PIN; the PIN's
        /// parameter is marked to be left out of the documentation for the data system. Its page
        /// "Sensorlinearisierung" holds a sensor linearisation table of three points.
        /// </summary>
        private static Documentation Device(PrintSelection selection, Func<PictureType, object, string> pictures = null)
        {
            Parameters parameters = new Parameters();
            parameters.Items.Add(Parameter("SensorDamping", "Damping", "0"));
            parameters.Items.Add(Parameter("ServicePin", "Service PIN", ((int)BuildTree.DocumentationException.noPrintInDataSystem).ToString()));

            InstanceVariables devData = new InstanceVariables();
            foreach (var (name, value) in new[] { ("SubDeviceType", "11164"), ("DeviceTag", "TANK-7"), ("Serialnumber", "12345678"),
                                                  ("DeviceName", "Radar sensor"), ("FirmwareVersion", "1"), ("SensorDamping", "3"), ("ServicePin", "0815") })
            {
                InstanceVariable variable = new InstanceVariable(name, InstanceVariables.InstanceDataTypes.Ascii);
                variable.SetOnlineValue(value);
                devData.Add(variable);
            }
            parameters.Items.Add(Parameter("SensLinTabX", "Sensor linearisation", "0"));
            foreach (var (name, values) in new[] { ("SensLinTabX", new[] { "0", "50", "100" }), ("SensLinTabY", new[] { "0", "30", "100" }) })
            {
                InstanceVariableArray table = new InstanceVariableArray(name, InstanceVariables.InstanceDataTypes.Real);
                table.InitVariableArray(values.Length);
                for (int i = 0; i < values.Length; i++)
                    table.Variables[i].SetOnlineValue(values[i]);
                devData.Add(table);
            }

            Page settings = new Page { Name = "Settings" };
            settings.PageElements.Add(new PageElement { ID = "SensorDamping" });
            settings.PageElements.Add(new PageElement { ID = "ServicePin" });
            Pages pages = new Pages();
            pages.Items.Add(settings);
            pages.Items.Add(new Page { Name = "Sensorlinearisierung" });

            Treenodes tree = new Treenodes();
            tree.Items.Add(new Treenode { Name = "Settings", Label = "Settings", DtmUser = "Kunde" });
            tree.Items.Add(new Treenode { Name = "Sensorlinearisierung", Label = "Linearisation", DtmUser = "Kunde" });

            DtmContext context = new DtmContext { FunctionNameSpace = "P3", DeviceTypeId = "11164", IsApp = true };
            Documentation documentation = new Documentation();
            documentation.SetEnvironmentDeviceDocumentation(devData, parameters, new Transactions(), context, Dictionary(), pages, tree,
                null, null, false, pictures, selection, null, null);
            return documentation;
        }

        private static Parameter Parameter(string name, string label, string documentationException)
        {
            Parameter parameter = new Parameter { Name = name, DtmDataType = InstanceVariables.InstanceDataTypes.Ascii };
            parameter.PropertyList.Add(new ElementPropertyConst { Name = "Label", ConstValue = label, ReturnType = KnownProperty.AttributeReturnTypes.tString });
            parameter.PropertyList.Add(new ElementPropertyConst { Name = "DocumentationException", ConstValue = documentationException, ReturnType = KnownProperty.AttributeReturnTypes.tInt });
            return parameter;
        }

        private static TextProvider Dictionary()
        {
            TextProvider dictionary = new TextProvider(new LanguageList(new Language[0]));
            string xml = "<TextCollection><Text Id=\"5000\">Configuration</Text></TextCollection>";
            dictionary.LoadTextStorage(new MemoryStream(Encoding.UTF8.GetBytes(xml)), "EN");
            return dictionary;
        }

        private static IEnumerable<NavPage> AllPages(IEnumerable<NavPage> pages)
        {
            return pages.SelectMany(page => new[] { page }.Concat(AllPages(page.ChildNavPages)));
        }

        /// <summary>
        /// The documentation of the device holds the page with each parameter's caption and value,
        /// the comment on the cover, and comes out as XML that reads back the same.
        /// </summary>
        [Fact]
        public void DocumentationOfADeviceHoldsItsParameterNamesAndValues()
        {
            Documentation documentation = Device(PrintSelection.Standard);

            documentation.GenerateDocumentation("checked after cleaning");

            NavPage page = AllPages(documentation.Document.Items).Single(p => p.Name == "Settings");
            ElementResult damping = page.Items.Single(e => e.Name == "SensorDamping");
            Assert.Equal(("Damping", "3"), (damping.Text, damping.Value));
            Assert.Equal("checked after cleaning", documentation.Document.DeviceData.Single(e => e.Name == "UserNote").Value);

            using (Stream stream = documentation.WriteDocumenationToStream())
            {
                Navigation read = (Navigation)new XmlSerializer(typeof(Navigation)).Deserialize(stream);
                Assert.Contains(AllPages(read.Items).SelectMany(p => p.Items), e => e.Name == "SensorDamping" && e.Value == "3");
            }
        }

        /// <summary>
        /// The sensor linearisation page shows its table and the curve drawn from the table's
        /// points, and the documentation carries that picture.
        /// </summary>
        [Fact]
        public void DocumentationCarriesTheLinearisationCurvePicture()
        {
            LinearisationCurveDto drawn = null;
            Documentation documentation = Device(PrintSelection.Standard, (type, data) =>
            {
                drawn = type == PictureType.LinearisationCurve ? (LinearisationCurveDto)data : drawn;
                return "iVBORw0KGgo=";
            });

            documentation.GenerateDocumentation(string.Empty);

            Assert.Equal(new[] { 0.0, 50.0, 100.0 }, drawn.XAxisValues);
            Assert.Equal(new[] { 0.0, 30.0, 100.0 }, drawn.YAxisValues);
            NavPage page = AllPages(documentation.Document.Items).Single(p => p.Name == "Sensorlinearisierung");
            Assert.Equal("SensorLinearization", page.Items.Single(e => e.Name == "Sensorlinearisierung_Curve").Picture);
            Assert.Equal("iVBORw0KGgo=", documentation.Document.Pictures.Single(p => p.Name == "SensorLinearization").PictureAsBytes);
        }

        /// <summary>
        /// A parameter marked not to be printed for the data system is in the standard printout
        /// and left out of the one for the data system.
        /// </summary>
        [Theory]
        [InlineData(PrintSelection.Standard, true)]
        [InlineData(PrintSelection.DataSystem, false)]
        public void PrintSelectionLeavesOutWhatIsDeselected(PrintSelection selection, bool printed)
        {
            Documentation documentation = Device(selection);

            documentation.GenerateDocumentation(string.Empty);

            NavPage page = AllPages(documentation.Document.Items).Single(p => p.Name == "Settings");
            Assert.Equal(printed, page.Items.Any(e => e.Name == "ServicePin"));
            Assert.Contains(page.Items, e => e.Name == "SensorDamping");
        }

        /// <summary>
        /// The tank page of a lying tank with dished (Kloepper) ends shows each end's wall
        /// thickness and rim height h1, and the volume between the two adjustment heights.
        /// </summary>
        [Fact]
        public void TankPageOfALyingTankShowsItsDishedEndsAndUsableVolume()
        {
            Device(PrintSelection.Standard);
            TankDefinitionLy tank = new TankDefinitionLy { InnerDia = 1000.0, CentralHeight = 2000.0, Unit = "mm", AbglHe_0 = 100.0, AbglHe_100 = 50.0 };
            tank.top.WallThk = 8.0;
            tank.top.FlangeHeightH1 = 40.0;
            Assert.True(tank.Calculate());

            XmlDocument page = new XmlDocument();
            page.LoadXml(SpecialPages.SingleTankDefinition(tank, "m3", "0.000", 1e-9).XML);

            string Value(string name) => ((XmlElement)page.SelectSingleNode("//Parameter[@Name='" + name + "']")).GetAttribute("Value");
            Assert.Equal(("8 mm", "40 mm"), (Value("TopThick"), Value("TopLength")));
            Assert.Equal(((tank.Vol_100 - tank.Vol_0) * 1e-9).ToString("0.000") + " m3", Value("LinVolumn"));
            Assert.True(tank.Vol_100 - tank.Vol_0 > 0);
        }

        /// <summary>
        /// The proof test report shows the overall result and one row per test step that was run,
        /// OK in green and not OK in red; a step not run (result 0) is left out.
        /// </summary>
        [Fact]
        public void ProofTestReportHoldsItsTestResults()
        {
            XmlDocument test = new XmlDocument();
            test.LoadXml("<DeviceTest deviceName=\"Radar sensor\" deviceTag=\"TANK-7\" serialnumber=\"12345678\" result=\"2\" testdate=\"2026-12-13\">" +
                         "<FunctionTests>" +
                         "<levelCheck result=\"1\" label=\"Level\" level=\"4.20\" levelLabel=\"Measured level\"/>" +
                         "<currentCheck result=\"2\" label=\"Current output\"/>" +
                         "<relayCheck result=\"0\" label=\"Relay\"/>" +
                         "<stateSignal result=\"1\" label=\"State\" deviceState=\"0\" namurState=\"0\"/>" +
                         "</FunctionTests><Failure/></DeviceTest>");
            Documentation documentation = Device(PrintSelection.Standard);

            documentation.GenerateSilProofTestDocumentation(test);

            Navigation report = documentation.GetNavigation();
            ElementResult overall = report.Items.Single(p => p.Name == "DeviceTestCompleteResult").Items.Single(e => e.Name == "ResultValue");
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), overall.SymbolColorArgb);
            List<ElementResult> steps = report.Items.Single(p => p.Name == "DeviceTestStepResult").Items;
            Assert.Equal(new[] { "Level", "\t\t\t\t\t\tMeasured level", "Current output", "State" },
                         steps.Where(e => e.Name.StartsWith("Result") && !e.Name.StartsWith("ResultEmptyLine")).Select(e => e.Text));
            Assert.Equal("4.20", steps.Single(e => e.Text.EndsWith("Measured level")).Value);
            Assert.Equal(new[] { System.Drawing.Color.MediumSeaGreen.ToArgb(), System.Drawing.Color.Red.ToArgb() },
                         new[] { "Level", "Current output" }.Select(label => steps.Single(e => e.Text == label).SymbolColorArgb));
        }
    }
}
