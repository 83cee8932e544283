/*
 * Builds the navigation model for a SIL verification printout from an XML document whose root
 * element is Verification. It produces a device-info page, a page tabulating the SafeParams
 * entries and, for every device name but one, a page tabulating the NonSilParams entries. Each
 * table is three ArrayColumn objects whose rows are added together, so row i of every column
 * describes the same XML entry, followed by a two-part signature line. The nav field is replaced
 * near the start of each run, and any exception ends the run silently.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Xml;

    using ZALVAREN.Documentation.Contracts;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

    public partial class Documentation
    {
        /// <summary>
        /// The Tag and Snr attributes of the root element feed both the print header and the
        /// device-info page. XmlElement.GetAttribute returns an empty string for a missing
        /// attribute, so absent data shows as blank fields rather than failing.
        /// </summary>
        public void GenerateSilVerificationDocumentation(XmlDocument silDocument, VvoDeviceTypeInfo deviceInfo)
        {
            try
            {
                var _document = new PrintDetails();

                // A bare name here matches only a child of the document node, that is the root
                // element. If the root has another name this is null, and the first GetAttribute
                // call below throws into the catch.
                var silVerification = silDocument.SelectSingleNode("Verification") as XmlElement;

                _document.Headline = this.dictionary.Text("editorA_sId_591");
                // The text matches the name of the SilDocumentation member of the DocumentType
                // enum declared below.
                _document.DocumentType = "SilDocumentation";
                _document.PrintDeviceData = true;
                _document.DeviceTag = silVerification.GetAttribute("Tag");
                _document.SerialNr = silVerification.GetAttribute("Snr");

                // Erstelle Dokumentation der SilParameter aus der Xml-Datei
                this.nav = new Navigation();
                WriteNoDeviceData(_document);

                var page = new NavPage { Name = "deviceInfo", Text = this.dictionary.Text("sId_1") };
                this.nav.Items.Add(page);

                var elem = new ElementResult("DeviceName", dictionary.Text("28"), silVerification.GetAttribute("Name"))
                               {
                                   Synchronized = true,
                               };
                page.Items.Add(elem);

                elem = new ElementResult("DeviceTag", dictionary.Text("6052"), silVerification.GetAttribute("Tag"))
                           {
                               Synchronized = true,
                           };
                page.Items.Add(elem);

                elem = new ElementResult("Serialnumber", dictionary.Text("1099"), silVerification.GetAttribute("Snr"))
                           {
                               Synchronized = true,
                           };
                page.Items.Add(elem);

                // The date is the moment of generation in the current culture's short date
                // pattern, not a value taken from the XML.
                elem = new ElementResult("CreationDate", dictionary.Text("editorA_sId_593"), DateTime.Now.ToShortDateString())
                           {
                               Synchronized = true,
                           };
                page.Items.Add(elem);

                page = new NavPage { Name = "sil", Text = this.dictionary.Text("editorA_sId_592") };
                this.nav.Items.Add(page);

                // Column widths add up to 46 + 27 + 27 = 100. The signature line below splits the
                // same 100 as 73 + 27, so its date field sits under the value column.
                var data = new ElementResult();
                data.ArrayElements = new List<ArrayColumn>();
                var col1 = new ArrayColumn("silParameter", this.dictionary.Text("4208")) { Width = 46 };
                var col2 = new ArrayColumn("silVerificateion", this.dictionary.Text("editorA_sId_594")) { Width = 27 };
                var col3 = new ArrayColumn("silValue", this.dictionary.Text("5327")) { Width = 27 };

                var xmlElements = silVerification.SelectSingleNode("SafeParams") as XmlElement;
                if (xmlElements != null)
                {
                    // Walks child elements in document order. The as-cast yields null for a child
                    // node that is not an element, such as an XML comment, and the loop ends
                    // there.
                    var silElements = xmlElements.FirstChild as XmlElement;
                    while (silElements != null)
                    {
                        string id = silElements.GetAttribute("Id");
                        string paramId = silElements.GetAttribute("ParamId");
                        string name = silElements.GetAttribute("Name");
                        string value = silElements.GetAttribute("Value");
                        // An entry is listed when at least one of ParamId, Name or Value is
                        // non-empty, and an entry with only an Id is skipped. All three columns
                        // skip it together, so rows stay aligned.
                        if (!string.IsNullOrEmpty(paramId) || !string.IsNullOrEmpty(name) || !string.IsNullOrEmpty(value))
                        {
                            // Row keys embed the Id attribute: Id="3" gives silParamId3, silName3
                            // and silValue3. Ids are not checked for uniqueness, so repeated Ids
                            // yield repeated keys.
                            col1.Rows.Add(new ElementResult(string.Format("silParamId{0}", id), "ParamId", paramId));
                            col2.Rows.Add(new ElementResult(string.Format("silName{0}", id), "Name", name));
                            col3.Rows.Add(new ElementResult(string.Format("silValue{0}", id), "Value", value));
                        }

                        silElements = silElements.NextSibling as XmlElement;
                    }
                }

                // The columns are added even when SafeParams is missing or empty, which gives a
                // table with headers and no rows.
                data.ArrayElements.Add(col1);
                data.ArrayElements.Add(col2);
                data.ArrayElements.Add(col3);
                data.SignatureLine = new List<SignatureLinePart>();
                data.SignatureLine.Add(new SignatureLinePart("silSigEmpty", string.Empty) { Width = 73 });
                data.SignatureLine.Add(new SignatureLinePart("silSigDate", this.dictionary.Text("editorB_sId_369")) { Width = 27 });
                page.Items.Add(data);

                // Erstelle Dokumentation der NonSilParameter aus der Xml-Datei

                // Darf nur erstellt werden wenn das Device nicht 391er ist
                if (silVerification.GetAttribute("Name") != "VEGAMET 391")
                {
                    // This is reached when Name differs from the one excluded name by exact,
                    // case-sensitive comparison, including when Name is missing and reads as an
                    // empty string.
                    page = new NavPage { Name = "nonSil", Text = this.dictionary.Text("editorA_sId_120319_162250") };
                    this.nav.Items.Add(page);

                    // New objects are created instead of clearing the old ones, because the SIL
                    // table already on its page still references them.
                    data = new ElementResult();
                    data.ArrayElements = new List<ArrayColumn>();
                    col1 = new ArrayColumn("nonSilParameter", this.dictionary.Text("4208")) { Width = 46 };
                    col2 = new ArrayColumn("nonSilVerificateion", this.dictionary.Text("editorA_sId_594")) { Width = 27 };
                    col3 = new ArrayColumn("nonSilValue", this.dictionary.Text("5327")) { Width = 27 };

                    // The walk, filter and key scheme are the same as for SafeParams, with a
                    // nonSil key prefix so these keys differ from the SIL rows.
                    var xmlnonSilElements = silVerification.SelectSingleNode("NonSilParams") as XmlElement;
                    if (xmlnonSilElements != null)
                    {
                        var nonSilElements = xmlnonSilElements.FirstChild as XmlElement;
                        while (nonSilElements != null)
                        {
                            string id = nonSilElements.GetAttribute("Id");
                            string paramId = nonSilElements.GetAttribute("ParamId");
                            string name = nonSilElements.GetAttribute("Name");
                            string value = nonSilElements.GetAttribute("Value");
                            if (!string.IsNullOrEmpty(paramId) || !string.IsNullOrEmpty(name) || !string.IsNullOrEmpty(value))
                            {
                                col1.Rows.Add(new ElementResult(string.Format("nonSilParamId{0}", id), "ParamId", paramId));
                                col2.Rows.Add(new ElementResult(string.Format("nonSilName{0}", id), "Name", name));
                                col3.Rows.Add(new ElementResult(string.Format("nonSilValue{0}", id), "Value", value));
                            }

                            nonSilElements = nonSilElements.NextSibling as XmlElement;
                        }
                    }

                    data.ArrayElements.Add(col1);
                    data.ArrayElements.Add(col2);
                    data.ArrayElements.Add(col3);
                    data.SignatureLine = new List<SignatureLinePart>();
                    data.SignatureLine.Add(new SignatureLinePart("nonSilSigEmpty", string.Empty) { Width = 73 });
                    data.SignatureLine.Add(new SignatureLinePart("nonSilSigDate", this.dictionary.Text("editorB_sId_369")) { Width = 27 });
                    page.Items.Add(data);
                }
            }
            catch
            {
                // Do nothing, document will not be changed
            }
        }

        /// <summary>
        /// SilWhgProofTest combines two bits, 0x40 | 0x100 = 0x140, so HasFlag(SilProofTest) is
        /// also true for it.
        /// </summary>
        [Flags]
        public enum DocumentType
        {
            /// <summary>
            /// Zero means no flag is set, so HasFlag(Default) is true for every value.
            /// </summary>
            Default = 0x0,

            DeviceDocumentation = 0x10,

            SilDocumentation = 0x20,

            SilProofTest = 0x40,

            DeviceTest = 0x80,

            WhgProofTest = 0x100,

            SilWhgProofTest = SilProofTest | WhgProofTest,
        }

        /// <summary>
        /// Values count up implicitly from 1, so fdtAdjustSetValue is 2 and none is 30. No member
        /// is 0, and inserting a member renumbers every later one.
        /// </summary>
        private enum FunctionID
        {
            fdtOfflineParameterize = 1,

            fdtAdjustSetValue,

            fdtAssetManagement,

            fdtAuditTrail,

            fdtConfiguration,

            fdtDiagnosis,

            fdtForce,

            fdtManagement,

            fdtObserve,

            fdtOfflineCompare,

            fdtOnlineCompare,

            fdtOnlineParameterize,

            fdtIdentify,

            fdtCalibration,

            fdtMainOperation,

            fdtNetworkManagement,

            zalvarenDeviceUpdate,

            zalvarenVvoPassword,

            zalvarenAbout,

            zalvarenServiceLogin,

            zalvarenChildAddress,

            zalvarenChangeSlaveAddress,

            zalvarenHwExchange,

            zalvarenComtest,

            zalvarenParameterDump,

            zalvarenScanAndAdd,

            vetaTestFunc,

            zalvarenChangeDeviceAddress,

            zalvarenCommissioningAssistant,

            none,
        }

        /// <summary>
        /// Static, so one map is shared by every Documentation instance for the life of the
        /// process.
        /// </summary>
        private static Dictionary<string, MethodInfo> _identifiedMethods = new Dictionary<string, MethodInfo>();
    }
}
