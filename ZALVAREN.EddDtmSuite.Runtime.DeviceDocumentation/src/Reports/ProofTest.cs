/*
 * Builds the navigation model for a proof-test PDF report from the device's current variables. The
 * approval mode chooses the report title, a type tag for the PDF keywords and the assistant id
 * used to pick documentation topics. GenerateProofTestNavigation reads identity, firmware,
 * checksum, location, note and picture values once. It then fills the navigation in a fixed order:
 * hidden DeviceData settings for the header and PDF metadata, the info, comment and result pages,
 * two test-type pages, the topics printed by SetupTest.PrintTopics, an optional photo page and the
 * logo picture. GetTestResult turns a result into the checkbox code string kept on the result
 * element.
 */
using System.Collections.Generic;
using SkiaSharp;
using System;
using System.IO;
using System.Text;
using CyraRen;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.Reports
{
    public static class ProofTest
    {
        /// <summary>
        /// The attribute lists two names for this single export, so both refer to the same
        /// navigation builder.
        /// </summary>
        [ExportedMethod(new string[] { "GenerateProofTestNavigation", "PostPageProofTestDocumentationP4" })]
        public static Navigation GenerateProofTestNavigation(DtmMethodArgument arg)
        {
            var dictionary = arg.Dictionary;
            Navigation navigation = new Navigation();

            // These defaults stand unless the approval mode is 1, 2 or 3. Any other value keeps
            // the default title key, the type "ProofTest" and an empty assistId. imageType never
            // changes, so every file name uses "ProofTest" whatever the mode.
            string assistId = string.Empty;
            string proofTestNavName = dictionary.Text("editorA_sId_180926_072131");
            string deviceType = "ProofTest";
            string imageType= "ProofTest";

            // Mode 1 gives the SIL variant, mode 2 WHG and mode 3 both. Each case sets the title,
            // the keyword type tag and the assistant id together, so the three stay consistent
            // with one another.
            switch (arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt)
            {
                case 1:
                    proofTestNavName = dictionary.Text("editorA_sId_190311_160408");
                    deviceType = "SilProofTest";
                    assistId = "ProofTest.SIL";
                    break;
                case 2:
                    proofTestNavName = dictionary.Text("editorB_sId_200608_140624");
                    deviceType = "WhgProofTest";
                    assistId = "ProofTest.WHG";
                    break;
                case 3:
                    proofTestNavName = dictionary.Text("editorC_sId_201222_100845");
                    deviceType = "SilWhgProofTest";
                    assistId = "ProofTest.SIL.WHG";
                    break;
            }

            // The functions object is looked up by the context's function namespace. It supplies
            // the firmware parameter name, the test-method list and the SIL/WHG checks used below.
            PulsP4Functions manager = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as PulsP4Functions;

            // Mandatory fields, normalize afterwards the text
            string sn = arg.Variables.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr;
            string serialNumber = arg.Variables.GetVariable("Serialnumber").ValueStr;
            string deviceName = arg.Variables.GetVariable("DeviceName").ValueStr;
            string deviceTag = arg.Variables.GetVariable("DeviceTag").ValueStr;
            string subDeviceType = arg.Context.OnlineInfo.SubDeviceType;
            // The firmware parameter name comes from the functions object rather than a fixed
            // string, so the variable read depends on the device family.
            string fwVersion = arg.Variables.GetVariable(manager.GetParNameFirmwareVersionAscii()).ValueStr;
            // Captured once, so the file name, the PDF keywords and the TimeStamp row on the
            // result page all show the same instant.
            DateTime timeStamp = DateTime.Now;
            // Looks up the list entry whose id equals the integer ProofAssist_Mode and returns its
            // label translated through the dictionary.
            string testMethod = manager.ProofAssistModeList(arg).GetLabelById(arg.Variables.GetVariable("ProofAssist_Mode").ValueInt, dictionary);
            // For SIL devices the report shows the checksum from the last lock. Otherwise it shows
            // the current parameter checksum. The label chosen on the next line follows the same
            // test, so text and value always match.
            string crc32 = manager.IsSIL(arg) ? arg.Variables.GetVariable("ParameterModificationChecksumLastLock_Crc32Value").ValueStr :
                                                arg.Variables.GetVariable("ParameterModificationCurrentChecksum_Crc32Value").ValueStr;
            string checksumText = manager.IsSIL(arg) ? dictionary.Text("editorB_sId_211118_110858") : dictionary.Text("editorA_sId_210824_145045");
            string guidOfPicture = arg.Variables.GetVariable("ProofAssist_PictureInfo").ValueStr;
            string location = arg.Variables.GetVariable("ProofAssist_Location").ValueStr;

            // An empty location is replaced by the "---" placeholder here, before it reaches the
            // result page.
            if (string.IsNullOrEmpty(location))
            {
                location = "---";
            }

            string orderNumber = arg.Variables.GetVariable("OrderNumberComplete").ValueStr;
            Pages deviceDescriptionPages = APP.Model.DeviceDataModel.DeviceModel.Pages;
            StringBuilder sbTestType = new StringBuilder();

            // Each applicable type is added as its own line. A device that is both SIL and WHG
            // lists both, one per line, and a device that is neither leaves the TestType value
            // empty.
            if (manager.IsSIL(arg))
            {
                sbTestType.AppendLine(dictionary.Text("sId_46"));
            }

            if (manager.IsWHG(arg))
            {
                sbTestType.AppendLine(dictionary.Text("6179"));
            }

            // Both serial values are passed to the normaliser. The result is used only in the file
            // name, while the report itself shows the raw ASCII serial.
            string serialNumberNormalized = DtmMethodsBase.NormalizeForFileName(sn, serialNumber);

            // Mandatory fields, pdfInfo Title
            navigation.DocumentFileName = $"{serialNumberNormalized}_{imageType}_{timeStamp:yyyy-MM-dd_HH-mm-ss}.pdf";
            
            // Comment
            string commentText = arg.Variables.GetVariableOrDefault("ProofAssist_Note", string.Empty).ValueStr;
            
            // Mandatory fields, pdfInfo keywords
            string devKey = $"Type:{deviceType} SnrAscii:{sn} Snr:{serialNumber} Tag:{deviceTag} DtmId:{subDeviceType} DeviceName:{deviceName} TimeStamp:{timeStamp:G}";

            // Used for the Pdf: Info in the topright corner of the documentation
            ElementResult er = new ElementResult("Headline", string.Empty, proofTestNavName) { Synchronized = true, Visible = false };
            // The hidden DeviceData entries (Visible = false) carry settings and header texts for
            // the PDF rather than report rows. The "1" values act as switches, and the headline,
            // tag, serial and name feed the header area.
            navigation.DeviceData.Add(er);
            er = new ElementResult("HeadlineDescription", string.Empty, testMethod) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(er);
            er = new ElementResult("DeviceTag", string.Empty, deviceTag) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(er);
            er = new ElementResult("Serialnumber", string.Empty, sn) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(er);
            er = new ElementResult("DeviceName", string.Empty, deviceName) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(er);
            er = new ElementResult("WideLineSpacing", string.Empty, "1") { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(er);
            er = new ElementResult("HideDeviceDate", string.Empty, "1") { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(er);
            er = new ElementResult("HideHeadlineNumbers", string.Empty, "1") { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(er);
            er = new ElementResult("HideSelectionDialog", string.Empty, "1") { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(er);
            er = new ElementResult("Date", string.Empty, dictionary.Text("29036")) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(er);
            er = new ElementResult("Page", string.Empty, dictionary.Text("29023")) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(er);
            // The colour is passed through as a string, and its interpretation is left to the
            // consumer of DeviceData.
            er = new ElementResult("TableBackColorArgb", string.Empty, "-64") { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(er);
            er = new ElementResult("LanguageId", string.Empty, dictionary.CurrentLanguage.ShortName) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(er);	            
            // Used for Pdf:Info  see above
            er = new ElementResult("PdfInfoTitle", string.Empty, proofTestNavName) { Synchronized = true, Visible = false };
            // The title and keywords are stored here as PdfInfo entries. As an example, mode 1
            // sets Type:SilProofTest followed by the serials, tag, DtmId, name and timestamp as
            // space-separated key:value pairs.
            navigation.DeviceData.Add(er);
            er = new ElementResult("PdfInfoKeywords", string.Empty, devKey) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(er);

            // Start of Report
            NavPage pageIdent = new NavPage
            {
                Name        = "ProofTestInfo",
                Text        = dictionary.Text("sId_1") + ":",
                Underlined = false,
            };
            // The first visible page repeats name, tag and serial from the hidden header entries
            // and adds the firmware version and order number.
            er = new ElementResult("DeviceName", dictionary.Text("28"), deviceName) { Synchronized = true };
            pageIdent.Items.Add(er);
            er = new ElementResult("DeviceTag", dictionary.Text("editorD_sId_235"), deviceTag) { Synchronized = true };
            pageIdent.Items.Add(er);
            er = new ElementResult("Serialnumber", dictionary.Text("1099"), sn) { Synchronized = true };
            pageIdent.Items.Add(er);
            er = new ElementResult("Version", dictionary.Text("2223"), fwVersion) { Synchronized = true };
            pageIdent.Items.Add(er);
            er = new ElementResult("OrderNumber", dictionary.Text("editorE_sId_171018_67"), orderNumber) { Synchronized = true };
            pageIdent.Items.Add(er);
            navigation.Items.Add(pageIdent);

            // pageIdent is reused for a second page. That is safe because the first page was
            // already added to navigation.Items above.
            pageIdent = new NavPage()
            {
                Name = "Comment",
                Text = dictionary.Text("25") + ":",
                Underlined = false,
            };

            er = new ElementResult()
            {
                Name = "Comment",
                Message = string.IsNullOrEmpty(commentText) ? "---" : commentText,
                Synchronized = true
            };

            pageIdent.Items.Add(er);
            // This spacer row has line breaks as its value, which put vertical space after the
            // comment text.
            er = new ElementResult("Space1", " ", " \n \n ") { Synchronized = true };
            pageIdent.Items.Add(er);
            navigation.Items.Add(pageIdent);

            // Testresult
            NavPage pageResult = new NavPage()
            {
                Name = "TestResult",
                Text = dictionary.Text("editorA_sId_181004_155600") + ":",
                Underlined = false,
            };
            // testResult is fixed to true here. The Value therefore takes the first dictionary
            // text, and GetTestResult(bool) yields the OK checkbox code.
            bool testResult = true;
            er = new ElementResult()
            {
                Name       = "TestResult",
                Text       = dictionary.Text("editorB_sId_211118_104205"),
                Value      = testResult ? dictionary.Text("editorC_sId_210416_151102") : dictionary.Text("editorC_sId_210416_151134"),
                TestResult = GetTestResult(testResult),
                Synchronized = true
            };

            pageResult.Items.Add(er);

            er = new ElementResult("Method", dictionary.Text("editorB_sId_211118_104339"), testMethod) { Synchronized = true };
            pageResult.Items.Add(er);
            // The "G" format gives the general date with long time in the current culture, so the
            // rendered text depends on the culture in effect.
            er = new ElementResult("TimeStamp", dictionary.Text("editorE_sId_171018_69"), string.Format("{0:G}", timeStamp)) { Synchronized = true };
            pageResult.Items.Add(er);
            er = new ElementResult()
            {
                Name  = "TestLocation",
                Text  = dictionary.Text("editorC_sId_201218_102403"),
                Value = string.IsNullOrEmpty(location) ? "---" : location,
                Synchronized = true
            };
            pageResult.Items.Add(er);
            er = new ElementResult("Checksum", checksumText, crc32) { Synchronized = true };
            pageResult.Items.Add(er);

            er = new ElementResult("Space1", "", "") { Synchronized = true };
            pageResult.Items.Add(er);

            // Signature Line
            er = new ElementResult("SignatureLine", "", "");
            // The signature row is a two-column array with widths of 40 and 60. Each column header
            // is four line breaks, leaving blank lines above its single row, which holds the date
            // or tester label.
            er.ArrayElements = new List<ArrayColumn>();
            er.ArrayElements.Add(new ArrayColumn()
            {
                Name = "SignatureDate",
                Text = "\n\n\n\n",
                Width = 40,
                Rows = new List<ElementResult>() { new ElementResult() { Value = dictionary.Text("editorD_sId_137") } }
            });
            er.ArrayElements.Add(new ArrayColumn()
            {
                Name = "TesterSignature",
                Text = "\n\n\n\n",
                Width = 60,
                Rows = new List<ElementResult>() { new ElementResult() { Value = dictionary.Text("editorA_sId_181004_155639") } }
            });
            pageResult.Items.Add(er);
            navigation.Items.Add(pageResult);

            // AddPageBreak starts the test-type section on a new page. The second headline page
            // reuses the same name but does not break, so both sections flow together.
            NavPage pageTopicsHeadline = new NavPage()
            {
                Name              = "TestTypeHeadline",
                Text              = dictionary.Text("editorB_sId_211118_113458"), // 1. Test type(s)
                Underlined        = true,
                AddPageBreak      = true,
                TabPosPercent     = 73,
            };
            er = new ElementResult("TestType", dictionary.Text("editorB_sId_211118_113544"), sbTestType.ToString()) { Synchronized = true };
            pageTopicsHeadline.Items.Add(er);
            navigation.Items.Add(pageTopicsHeadline);

            pageTopicsHeadline = new NavPage()
            {
                Name          = "TestTypeHeadline",
                Text          = dictionary.Text("editorC_sId_210104_123242"), // 2. Test-Method
                Underlined    = true,
                AddPageBreak  = false,
                TabPosPercent = 73,
            };

            er = new ElementResult("TestType", dictionary.Text("editorB_sId_211118_115358"), testMethod) { Synchronized = true };
            pageTopicsHeadline.Items.Add(er);
            navigation.Items.Add(pageTopicsHeadline);

            // Now write the used topics to the first placeholder
            DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic[] topics = PulsP4Functions.GetProofTestAssistantDocumentationTopics(arg);
            SetupTest.PrintTopics(arg, navigation, manager, deviceDescriptionPages, DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.Placeholder1, assistId, topics);

            // Generate Chapter Photo of Measureing Point
            if (!string.IsNullOrEmpty(guidOfPicture))
            {
                NavPage pagePhoto = new NavPage()
                {
                    Name         = "PhotoMeasuringPoint",
                    Text         = dictionary.Text("editorC_sId_201218_105651"), // Photo of measuring point
                    TabPosPercent = 75,
                    Underlined   = true,
                    AddPageBreak = true,
                };

                navigation.Items.Add(pagePhoto);

                er = new ElementResult()
                {
                    Name             = "PhotoMeasuringPointPic",
                    Synchronized     = true,
                    Picture          = "PhotoMeasuringPointPicture",
                };

                pagePhoto.Items.Add(er);
                SetupTest.AddUserPicture(navigation, guidOfPicture);
            }

            // Add Vegalogo
            using (Stream stream = DtmXmlsLib.GetStreamOfFile("Misc.VegalogoYellow.png"))
            {
                using (SKBitmap skbitmap = SKBitmap.Decode(stream))
                {
                    using (SKData data = skbitmap.Encode(SKEncodedImageFormat.Png, 100))
                    {
                        navigation.Pictures.Add(new Picture()
                        {
                            Name            = "VendorImage",
                            Encoding        = "base64",
                            PictureAsBytes  = Convert.ToBase64String(data.ToArray())
                        });
                    }
                }
            }

            return navigation;
        }

        /// <summary>
        /// Gets the PDF checkbox string for the test result flag.
        /// </summary>
        /// <param name="testResult">true if proof test was successful, otherwise false.</param>
        /// <returns>A string with the checkbox code (SPECIAL_CHARACTER__TEST_OK/ SPECIAL_CHARACTER__TEST_FAILED).</returns>
        private static string GetTestResult(bool testResult)
        {
            return testResult ? "SPECIAL_CHARACTER__TEST_OK" : "SPECIAL_CHARACTER__TEST_FAILED";
        }


        /// <summary>
        /// Maps a three-state result to a checkbox code: Passed gives OK, Failed gives FAILED, and
        /// any other value gives an empty string, so no checkbox code is set.
        /// </summary>
        private static string GetTestResult(TestResult testResult)
        {
            switch (testResult)
            {
                case TestResult.Passed:
                    return "SPECIAL_CHARACTER__TEST_OK";
                case TestResult.Failed:
                    return "SPECIAL_CHARACTER__TEST_FAILED";
                default: // TestResult.Unknown
                    return string.Empty;
            }
        }
    }
}
