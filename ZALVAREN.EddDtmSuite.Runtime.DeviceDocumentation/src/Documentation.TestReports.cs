/*
 * Builds printable test reports from an XML device-test document as a tree of navigation pages.
 * Both generator methods read the root DeviceTest element, its FunctionTests children and its
 * Failure children, and turn each value into an ElementResult row whose label comes from the
 * shared dictionary. They add pages in a fixed order: device info, comment, overall result with a
 * signature table, per-step results, then a failure list split into subpages. Each generator
 * replaces the nav field, so only the most recent call's pages remain, and GetNavigation hands
 * that tree to the caller afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Xml;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.Reports;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class Documentation
    {
        /// <summary>
        /// Builds the SIL proof-test report from the XML document into a new navigation tree.
        /// Besides the pages the setup report also has, it records a test method, test location,
        /// checksum and photo path, tracks whether a silCheck step failed, and adds an extra
        /// failure subpage for the SIL result.
        /// </summary>
        public void GenerateSilProofTestDocumentation(XmlDocument xmlDoc)
        {
            // Set only inside the function-test loop, by the last silCheck step with a non-zero
            // result, and read again when the SIL summary subpage is built after the failure list.
            bool isSilTestFailed = false;
            // Any exception raised by missing nodes, unparsable numbers or the page builders is
            // caught below, so the method returns normally and this.nav keeps whatever pages were
            // added before the failure.
            try
            {
                PrintDetails printDetails = new PrintDetails();
                printDetails.Headline = this.dictionary.Text("BakerT_sId_190311_160408");
                printDetails.HeadlineDescription = this.dictionary.Text("BakerT_sId_190311_160408"); // "Proof-Test-Durchführungsnachweis";
                // The enum member's name becomes the document type string, so renaming the member
                // changes the value handed to PrintDetails.
                printDetails.DocumentType = DocumentType.SilProofTest.ToString();
                printDetails.PrintDeviceData = true;
                // Texte für die Dokumentation
                string resultOkText = this.dictionary.Text("BakerT_sId_180927_072529") + "\t\t" + this.dictionary.Text("Oliver_sId_510"); //Ergebnis: Okay
                string resultNokText = this.dictionary.Text("BakerT_sId_180927_072631") + "\t\t" + this.dictionary.Text("BakerT_sId_180926_111456");// Ergebnis: not okay
                // These per-step texts pair the same result prefix with a different result word
                // than the first pair; the step rows and the failure rows below use these.
                string resultOkText2 = this.dictionary.Text("BakerT_sId_180927_072529") + "\t\t" + this.dictionary.Text("5");
                string resultNokText2 = this.dictionary.Text("BakerT_sId_180927_072631") + "\t\t" + this.dictionary.Text("149");
                // This third pair is used only for the overall result row on the summary page.
                string resultOkText3 = this.dictionary.Text("BakerT_sId_180927_072529") + "\t\t" + this.dictionary.Text("jonesk_sId_210416_151102"); //Ergebnis: erfolgreich Testdurchgeführt
                string resultNokText3 = this.dictionary.Text("BakerT_sId_180927_072631") + "\t\t" + this.dictionary.Text("jonesk_sId_210416_151134"); //Ergebnis: Fehler während Testdurchführung 
                // Row colours are stored as ARGB integers; 0 is used further down as the neutral
                // value that failure rows fall back to when no OK or not-OK state applies.
                int colorOkText = Color.MediumSeaGreen.ToArgb();
                int colorNokText = Color.Red.ToArgb();
                int colorNeutralText = 0;
                ElementResult element;

                // Xml-Daten extrahieren
                XmlElement testNode = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest");
                // XmlElement.GetAttribute returns an empty string for a missing attribute, so the
                // string values here never become null, but a missing DeviceTest element makes
                // testNode null and ends generation in the catch block.
                string deviceName = testNode.GetAttribute("deviceName");
                string deviceTag = testNode.GetAttribute("deviceTag");
                string serialNr = testNode.GetAttribute("serialnumber");
                string firmwareVersionAscii = testNode.GetAttribute("firmwareVersionAscii");
                string testDate = testNode.GetAttribute("testdate");
                string countFailure = testNode.GetAttribute("addFailure");
                // The overall result must be an integer; 1 means passed, and every other value is
                // shown as not OK on the summary page.
                int testResult = int.Parse(testNode.GetAttribute("result"));
                string comment = testNode.GetAttribute("comment");
                string orderNr = testNode.GetAttribute("orderNumber");
                string testMethod = testNode.GetAttribute("method");
                string testDate2 = testNode.GetAttribute("testDate");
                string testLocation = testNode.GetAttribute("testLocation");
                string testChecksum = testNode.GetAttribute("checksum");
                string photoPath = testNode.GetAttribute("photoPath");

                // Only tag and serial number are copied into the print details; the other
                // attributes are shown as rows on the pages below.
                printDetails.DeviceTag = deviceTag;
                printDetails.SerialNr = serialNr;

                // Documentation-Objekt wird hier erzeugt
                this.nav = new ZALVAREN.Documentation.Contracts.Navigation();
                this.WriteNoDeviceData(printDetails);

                // The nav field was replaced just above, so every page added from here belongs to
                // this report and no earlier report's pages remain; top-level pages appear in the
                // order they are added.
                NavPage child = new NavPage();
                child.Name = "DeviceTestInfo";
                child.Text = this.dictionary.Text("sId_1");
                this.nav.Items.Add(child);

                // Each row gets a fixed name, a dictionary label and the raw attribute value; the
                // five rows appear on the device info page in this order.
                element = new ElementResult("DeviceName", this.dictionary.Text("28"), deviceName);
                element.Synchronized = true;
                child.Items.Add(element);
                element = new ElementResult("DeviceTag", this.dictionary.Text("oliver_sId_235"), deviceTag);
                element.Synchronized = true;
                child.Items.Add(element);
                element = new ElementResult("Serialnumber", this.dictionary.Text("1099"), serialNr);
                element.Synchronized = true;
                child.Items.Add(element);
                element = new ElementResult("Version", this.dictionary.Text("2223"), firmwareVersionAscii);
                element.Synchronized = true;
                child.Items.Add(element);
                element = new ElementResult("OrderNumber", this.dictionary.Text("Kopf_sId_171018_67"), orderNr);
                element.Synchronized = true;
                child.Items.Add(element);

                NavPage child2 = new NavPage();
                child2.Name = "DeviceTestComment";
                child2.Text = this.dictionary.Text("25");
                this.nav.Items.Add(child2);
                // An empty or missing comment is shown as three dashes so the comment page is
                // never blank.
                if (string.IsNullOrEmpty(comment))
                {
                    comment = "---";
                }
                // Line endings are normalised to single line feeds before splitting, so CRLF, bare
                // CR and bare LF each count as one break; "a\r\nb\rc" gives 3 lines.
                int commentLineCount = comment.Replace("\r\n", "\n").Replace("\r", "\n").Split('\n').Length;
                // Lines beyond eight are matched by extra trailing line breaks: a 10-line comment
                // gets 2 extra CRLFs, while any comment of eight lines or fewer, such as the "---"
                // default, gets none.
                int addLineCount = commentLineCount - 8;
                if (addLineCount < 0) addLineCount = 0;
                // The comment is carried in Message rather than in the label or value, with empty
                // name text and value.
                element = new ElementResult("Comment", "", "") { Message = comment + string.Join("", Enumerable.Repeat("\r\n", addLineCount).ToArray()), Synchronized = true };
                child2.Items.Add(element);

                NavPage child3 = new NavPage();
                child3.Name = "DeviceTestCompleteResult";
                child3.Text = this.dictionary.Text("BakerT_sId_181004_155600");
                this.nav.Items.Add(child3);
                // The overall row uses the third text pair and the colour both from the same test:
                // result 1 gives the OK text in green, any other value the not-OK text in red.
                string header = testResult == 1 ? resultOkText3 : resultNokText3;
                element = new ElementResult("ResultValue", "#Ergebnis des Sensortests", header);
                element.Synchronized = true;
                element.SymbolColorArgb = testResult == 1 ? colorOkText : colorNokText;                
                child3.Items.Add(element);
                element = new ElementResult("Method", "#Verwendete Methode", testMethod);
                element.Synchronized = true;
                child3.Items.Add(element);
                element = new ElementResult("TestDate", this.dictionary.Text("martin_sId_593"), testDate);
                element.Synchronized = true;
                child3.Items.Add(element);
                // An empty test location is shown as three dashes, as the comment is; test method
                // and checksum are shown unchanged even when empty.
                element = new ElementResult()
                            {
                                Name = "TestLocation",
                                Text = this.dictionary.Text("jonesk_sId_201218_102403"),
                                Value = string.IsNullOrEmpty(testLocation)? "---" : testLocation,
                                Synchronized = true
                            };
                child3.Items.Add(element);
                element = new ElementResult("Checksum", "#Checksumme der SIL-Verriegelung", testChecksum);
                element.Synchronized = true;
                child3.Items.Add(element);
                // A row of single spaces only adds vertical space between the result rows and the
                // bold statement that follows.
                element = new ElementResult("ResultSpace1", " ", " ");
                element.Synchronized = true;
                child3.Items.Add(element);

                element = new ElementResult();
                element.Message = this.dictionary.Text("jonesk_sId_201218_101909"); //"Der Test wurde normgerecht unter Verwendung der angegebenen Mitteln durchgeführt:"
                element.Synchronized = true;
                element.IsBold = true;
                child3.Items.Add(element);

                // A single row holding a three-column table: date, tester and validator. The
                // column headings are nothing but line breaks (four for the date, three for the
                // others), and the widths are 20, 40 and 40; each column holds one row with its
                // dictionary caption.
                element = new ElementResult();
                element.ArrayElements = new List<ArrayColumn>();
                ArrayColumn arrayColumn = new ArrayColumn();
                arrayColumn.Name = "SignDate";
                arrayColumn.Text = "\r\n\r\n\r\n\r\n"; // 4 x Enter
                arrayColumn.Width = 20;
                ElementResult arrayElement = new ElementResult("SignDate2", "SignDate", this.dictionary.Text("oliver_sId_137"));
                arrayColumn.Rows.Add(arrayElement);
                element.ArrayElements.Add(arrayColumn);
                arrayColumn = new ArrayColumn();
                arrayColumn.Name = "SignTester";
                arrayColumn.Text = "\r\n\r\n\r\n"; // 3 x Enter
                arrayColumn.Width = 40;
                arrayElement = new ElementResult("SignTester2", "SignTester", this.dictionary.Text("BakerT_sId_181004_155639"));
                arrayColumn.Rows.Add(arrayElement);
                element.ArrayElements.Add(arrayColumn);
                arrayColumn = new ArrayColumn();
                arrayColumn.Name = "SignValidator";
                arrayColumn.Text = "\r\n\r\n\r\n"; // 3 x Enter
                arrayColumn.Width = 40;
                arrayElement = new ElementResult("SignValidator2", "SignValidator", this.dictionary.Text("BakerT_sId_181004_155728"));
                arrayColumn.Rows.Add(arrayElement);
                element.ArrayElements.Add(arrayColumn);
                child3.Items.Add(element);

                // The per-step results start on a new page, and the tab position of 75 percent is
                // set on this page.
                NavPage child4 = new NavPage();
                child4.Name = "DeviceTestStepResult";
                child4.Text = this.dictionary.Text("BakerT_sId_181005_071156") + ":"; //Test-Ergebnis
                child4.AddPageBreak = true;
                child4.TabPosPercent = 75;
                this.nav.Items.Add(child4);

                // Shared counter that gives every row on the step page a distinct name: Result0,
                // Result1 and so on, continuing across all steps.
                int number = 0;
                testNode = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests");

                // Every child of FunctionTests is treated as a test step, including the
                // stateSignal element that is read separately further down.
                foreach (XmlElement step in testNode.ChildNodes)
                {
                    // Step result values: 0 skips the step entirely, 1 shows it as OK in green,
                    // and any other value shows it as not OK in red.
                    testResult = Int32.Parse(step.GetAttribute("result"));
                    if (testResult != 0)
                    {
                        header = testResult == 1 ? resultOkText2 : resultNokText2;
                        // The step's own label attribute becomes the row label, and the counter is
                        // incremented after its value is used in the name.
                        element = new ElementResult("Result" + (number++).ToString(), step.GetAttribute("label"), header);
                        element.Synchronized = true;
                        element.SymbolColorArgb = testResult == 1 ? colorOkText : colorNokText;
                        child4.Items.Add(element);

                        // Each remaining attribute becomes a detail row only if a companion
                        // attribute named after it plus "Label" exists. For example, with
                        // result="1", label="Zero", offset="0.2" and offsetLabel="Offset", the
                        // step yields a "Zero" row with the OK text, then an indented "Offset" row
                        // with value 0.2.
                        foreach (XmlAttribute attr in step.Attributes)
                        {
                            string upperAttr = attr.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
                            // The comparison uses the upper-cased name, so result, label and the
                            // three state attributes are excluded whatever their case; the state
                            // attributes are read on their own from stateSignal below.
                            if (!upperAttr.Equals("RESULT") &&
                                !upperAttr.Equals("LABEL") &&
                                !upperAttr.Equals("DEVICESTATE") &&
                                !upperAttr.Equals("NAMURSTATE") &&
                                !upperAttr.Equals("DETAILEDSTATE"))
                            {
                                // Attributes that are themselves labels, such as offsetLabel, are
                                // skipped so they are not listed as values.
                                if (!upperAttr.EndsWith("LABEL"))
                                {
                                    // The companion lookup uses the original attribute name with
                                    // "Label" appended and is case-sensitive, so offset matches
                                    // offsetLabel but not offsetlabel; a missing companion gives
                                    // an empty string and no row.
                                    string label = step.GetAttribute(attr.Name + "Label");
                                    if (label != "")
                                    {
                                        element = new ElementResult("Result" + (number++).ToString(), "\t\t\t\t\t\t" + label, attr.Value);
                                        element.Synchronized = true;
                                        child4.Items.Add(element);
                                    }
                                }
                            }
                        }
                        // A blank row closes each shown step; its name reuses the current counter
                        // without incrementing it, so it does not clash with the Result names.
                        child4.Items.Add(new ElementResult("ResultEmptyLine" + number.ToString(), " ", " ") { Synchronized = true });

                        // Only a silCheck result of 2 sets the flag; a later silCheck step with
                        // result 1 or 3 clears it again.
                        if (step.Name == "silCheck") isSilTestFailed = testResult == 2;
                    }
                }

                // Liste der aufgetretenen Fehler
                XmlElement tempNode = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/stateSignal");
                // Both state codes must parse as integers; a missing stateSignal element or a
                // missing attribute throws and ends generation in the catch block.
                int deviceState = Int32.Parse(tempNode.GetAttribute("deviceState"));
                int namurState = Int32.Parse(tempNode.GetAttribute("namurState"));

                // The failure list also starts on a new page; its entries go into subpages grouped
                // by info text, or directly into this page when the info text is empty.
                NavPage child5 = new NavPage();
                child5.Name = "DeviceTestStepFailure";
                child5.Text = this.dictionary.Text("BakerT_sId_190110_074148")+ ":"; // auftretende Fehler
                child5.AddPageBreak = true;
                child5.TabPosPercent = 75;
                this.nav.Items.Add(child5);
                number = 0;
                // Holds the info text of the previous failure entry, so a new subpage is opened
                // only when the text changes between consecutive entries.
                string lastInfoText = "";
                int lastColorText = colorNeutralText;
                // Starts as the failure page itself, so entries whose InfoText is empty before any
                // non-empty one are added directly to it.
                NavPage childInfo = child5;
                testNode = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/Failure");
                foreach (XmlElement step in testNode.ChildNodes)
                {
                    // Reset for every entry, so each row gets its own colour and none carries over
                    // from the previous entry.
                    lastColorText = colorNeutralText;
                    // Only the string "1" counts as OK; "0", any other value or a missing
                    // attribute shows as not OK in red.
                    if (step.GetAttribute("Value") == "1")
                    {
                        header = resultOkText2;
                        lastColorText = colorOkText;
                    }
                    else
                    {
                        header = resultNokText2;
                        lastColorText = colorNokText;
                    }
                    // Grouping follows document order, not distinct values: InfoText values A, A,
                    // B, A produce three subpages (A, B, then A again) because only a change from
                    // the previous entry opens one.
                    if (step.GetAttribute("InfoText") != lastInfoText)
                    {
                        NavPage child5_2 = new NavPage();
                        child5_2.Name = "DeviceTestInfo" + lastInfoText;
                        child5_2.Text = "\r\n" + this.dictionary.Text(step.GetAttribute("InfoText"));
                        child5_2.TabPosPercent = 75;
                        child5_2.Underlined = true;
                        childInfo = child5_2;
                        child5.ChildNavPages.Add(child5_2);
                        lastInfoText = step.GetAttribute("InfoText");
                    }
                    // The value puts the result text on the first line, the state number indented
                    // on the next, and the state description after a blank line.
                    string failureDescription = header + "\r\n\t\t\t\t\t" +
                                                step.GetAttribute("StateNo") + "\r\n\r\n" +
                                                step.GetAttribute("StateDescription");
                    // TrimEnd removes the trailing breaks and tabs when the description is empty;
                    // if the state number is empty too, only the result text remains.
                    failureDescription = failureDescription.TrimEnd();

                    // TextId holds a dictionary key, so the row label is translated; the counter
                    // was reset to 0 above, giving names Failure0, Failure1 and so on on this
                    // page.
                    element = new ElementResult("Failure" + (number++).ToString(), this.dictionary.Text(step.GetAttribute("TextId")), failureDescription);
                    element.SymbolColorArgb = lastColorText;
                    element.Synchronized = true;
                    childInfo.Items.Add(element);
                    childInfo.Items.Add(new ElementResult("FailureEmptyLine" + number.ToString(), " ", " ") { Synchronized = true });
                }

                // The SIL summary subpage is always added after the failure entries, whether or
                // not any entry exists, and takes over childInfo for the rows below.
                childInfo = new NavPage();
                childInfo.Name = "SilTestInfo" + lastInfoText;
                childInfo.Text = "\r\n" + this.dictionary.Text("BakerT_sId_190311_160740");
                childInfo.TabPosPercent = 75;
                childInfo.Underlined = true;
                child5.ChildNavPages.Add(childInfo);

                // SIL-Test auf Fehler prüfen
                if (isSilTestFailed)
                {
                    // The flag from the step loop decides the SIL row: red not-OK text if the last
                    // non-zero silCheck result was 2, otherwise green OK text, including when no
                    // silCheck step exists.
                    header = resultNokText2;
                    lastColorText = colorNokText;
                } else
                {
                    header = resultOkText2;
                    lastColorText = colorOkText;
                }
                element = new ElementResult("Failure" + (number++).ToString(), this.dictionary.Text("BakerT_sId_190320_073220"), header);
                element.SymbolColorArgb = lastColorText;
                element.Synchronized = true;
                childInfo.Items.Add(element);

                // When the SIL test failed, an extra row with an explanatory dictionary text is
                // added, with the label starting on a new line and a single space as value.
                if (isSilTestFailed)
                {
                    element = new ElementResult("Failure" + (number++).ToString(), "\n" + this.dictionary.Text("BakerT_sId_190313_065842"), " ");
                    element.SymbolColorArgb = lastColorText;
                    element.Synchronized = true;
                    childInfo.Items.Add(element);
                }
                childInfo.Items.Add(new ElementResult("FailureEmptyLine" + number.ToString(), " ", " ") { Synchronized = true });

                // One more subpage for the additional-failure count is always appended after the
                // SIL subpage.
                childInfo = new NavPage();
                childInfo.Name = "DeviceTestInfo" + lastInfoText;
                childInfo.Text = "\r\n" + this.dictionary.Text("BakerT_sId_190311_084117");
                childInfo.TabPosPercent = 75;
                childInfo.Underlined = true;
                child5.ChildNavPages.Add(childInfo);

                lastColorText = colorNeutralText;
                // Only the combination of a non-zero device state and NAMUR state 4 can give a
                // non-OK colour; any other combination shows OK in green whatever the count.
                if (deviceState != 0 && namurState == 4)
                {
                    if (countFailure == "0")
                    {
                        // With that state combination and a count of exactly "0", one platform
                        // value shows a neutral dash, and all others show OK; a count other than
                        // "0", including an empty one, shows not OK in red.
                        if (this.context.Plattform == "P3")
                        {
                            header = "-";
                            lastColorText = colorNeutralText;
                        } else
                        {
                            header = resultOkText2;
                            lastColorText = colorOkText;
                        }
                    } else
                    {
                        header = resultNokText2;
                        lastColorText = colorNokText;
                    }
                }
                else
                {
                    header = resultOkText2;
                    lastColorText = colorOkText;
                }
                // When the count is anything other than "0", it is appended on a new indented line
                // under the result text; an empty count attribute also takes this branch and
                // appends nothing visible.
                if (countFailure == "0")
                {
                    element = new ElementResult("Failure" + (number++).ToString(), this.dictionary.Text("BakerT_sId_190311_084835"), header);
                }
                else
                {
                    element = new ElementResult("Failure" + (number++).ToString(), this.dictionary.Text("BakerT_sId_190311_084835"),
                        header + "\r\n\t\t\t\t\t" + countFailure);
                }
                element.SymbolColorArgb = lastColorText;
                element.Synchronized = true;
                childInfo.Items.Add(element);
                childInfo.Items.Add(new ElementResult("FailureEmptyLine" + number.ToString(), " ", " ") { Synchronized = true });


                // Foto
                NavPage childPhoto = new NavPage();
                childPhoto.Name = "Photo";
                childPhoto.Text = "\r\n" + this.dictionary.Text("jonesk_sId_201218_105651"); // "Geräteaufnahme
                childPhoto.TabPosPercent = 75;
                childPhoto.Underlined = true;
                // The photo path read from the DeviceTest attribute is passed with the current
                // navigation to the setup report helper.
                Reports.SetupTest.AddUserPicture(this.nav, photoPath);
            }
            catch (Exception ex)
            {
                // The exception is only written to trace output under the Documentation category;
                // callers get no error signal and must judge success from the navigation returned
                // by GetNavigation.
                Trace.WriteLine("# GenerateDiagnosisDocumentation Error: " + ex.Message, "Documentation");
                string msg = ex.Message;
            }
        }


        /// <summary>
        /// Builds a setup test report from the same XML layout as the SIL report, using the
        /// caller's headline and file type. It has no method, location, checksum, photo or SIL
        /// summary. Failure entries whose Value is neither "1" nor "0" are shown as neutral dashes
        /// and add an extra page of information texts at the end.
        /// </summary>
        public void GenerateSetupDocumentation(System.Xml.XmlDocument xmlDoc, string fileType, string headline)
        {
            try
            {
                PrintDetails printDetails = new PrintDetails();
                printDetails.Headline = headline;
                // Hyphens are removed from the file type before it becomes the document type, so
                // "A-B" becomes "AB".
                printDetails.DocumentType = fileType.Replace("-", "");
                printDetails.PrintDeviceData = true;
                // Texte für die Dokumentation
                string resultOkText = this.dictionary.Text("BakerT_sId_180927_072529") + "\t\t" + this.dictionary.Text("Oliver_sId_510"); //Ergebnis: Okay
                string resultNokText = this.dictionary.Text("BakerT_sId_180927_072631") + "\t\t" + this.dictionary.Text("BakerT_sId_180926_111456");// Ergebnis: not okay
                // Per-step and failure rows use this second pair; the overall row uses the first
                // pair.
                string resultOkText2 = this.dictionary.Text("BakerT_sId_180927_072529") + "\t\t" + this.dictionary.Text("5");
                string resultNokText2 = this.dictionary.Text("BakerT_sId_180927_072631") + "\t\t" + this.dictionary.Text("149");
                int colorOkText = Color.MediumSeaGreen.ToArgb();
                int colorNokText = Color.Red.ToArgb();
                int colorNeutralText = 0;
                ElementResult element;

                // Xml-Daten extrahieren
                XmlElement testNode = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest");
                string deviceName = testNode.GetAttribute("deviceName");
                string deviceTag = testNode.GetAttribute("deviceTag");
                string serialNr = testNode.GetAttribute("serialnumber");
                string firmwareVersionAscii = testNode.GetAttribute("firmwareVersionAscii");
                string testDate = testNode.GetAttribute("testdate");
                string countFailure = testNode.GetAttribute("addFailure");
                // Must parse as an integer; 1 means passed and any other value is shown as not OK.
                int testResult = int.Parse(testNode.GetAttribute("result"));
                string comment = testNode.GetAttribute("comment");

                printDetails.DeviceTag = deviceTag;
                printDetails.SerialNr = serialNr;

                // Documentation-Objekt wird hier erzeugt
                this.nav = new ZALVAREN.Documentation.Contracts.Navigation();
                this.WriteNoDeviceData(printDetails);

                NavPage child = new NavPage();
                child.Name = "DeviceTestInfo";
                child.Text = this.dictionary.Text("sId_1") + ":";
                this.nav.Items.Add(child);

                element = new ElementResult("DeviceName", this.dictionary.Text("28"), deviceName);
                element.Synchronized = true;
                child.Items.Add(element);
                element = new ElementResult("DeviceTag", this.dictionary.Text("oliver_sId_235"), deviceTag);
                element.Synchronized = true;
                child.Items.Add(element);
                element = new ElementResult("Serialnumber", this.dictionary.Text("1099"), serialNr);
                element.Synchronized = true;
                child.Items.Add(element);
                element = new ElementResult("Version", this.dictionary.Text("2223"), firmwareVersionAscii);
                element.Synchronized = true;
                child.Items.Add(element);

                NavPage child2 = new NavPage();
                child2.Name = "DeviceTestComment";
                child2.Text = this.dictionary.Text("25") + ":";
                this.nav.Items.Add(child2);
                if (string.IsNullOrEmpty(comment))
                {
                    comment = "---";
                }
                int commentLineCount = comment.Replace("\r\n", "\n").Replace("\r", "\n").Split('\n').Length;
                int addLineCount = commentLineCount - 8;
                if (addLineCount < 0) addLineCount = 0;
                element = new ElementResult("Comment", "", "") { Message = comment + string.Join("", Enumerable.Repeat("\r\n", addLineCount).ToArray()), Synchronized = true };
                child2.Items.Add(element);

                NavPage child3 = new NavPage();
                child3.Name = "DeviceTestCompleteResult";
                child3.Text = this.dictionary.Text("BakerT_sId_181004_155600") + ":";
                this.nav.Items.Add(child3);
                // Unlike the SIL report, the overall row uses the first text pair and is followed
                // by the test date row.
                string header = testResult == 1 ? resultOkText : resultNokText;
                element = new ElementResult("ResultValue", this.dictionary.Text("BakerT_sId_181127_140734"), header);
                element.Synchronized = true;
                element.SymbolColorArgb = testResult == 1 ? colorOkText : colorNokText;
                child3.Items.Add(element);
                // The date row takes the testdate attribute as it stands, without any parsing.
                element = new ElementResult("ResultDate", this.dictionary.Text("oliver_sId_137"), testDate);
                element.Synchronized = true;
                child3.Items.Add(element);

                element = new ElementResult("ResultSpace", " ", " ");
                element.Synchronized = true;
                child3.Items.Add(element);

                element = new ElementResult();
                element.ArrayElements = new List<ArrayColumn>();

                ArrayColumn arrayColumn = new ArrayColumn();
                arrayColumn.Name = "SignDate";
                arrayColumn.Text = "\r\n\r\n\r\n\r\n"; // 4 x Enter
                arrayColumn.Width = 20;
                ElementResult arrayElement = new ElementResult("SignDate2", "SignDate", this.dictionary.Text("oliver_sId_137"));
                arrayColumn.Rows.Add(arrayElement);
                element.ArrayElements.Add(arrayColumn);

                arrayColumn = new ArrayColumn();
                arrayColumn.Name = "SignTester";
                arrayColumn.Text = "\r\n\r\n\r\n"; // 3 x Enter
                arrayColumn.Width = 40;
                arrayElement = new ElementResult("SignTester2", "SignTester", this.dictionary.Text("BakerT_sId_181004_155639"));
                arrayColumn.Rows.Add(arrayElement);
                element.ArrayElements.Add(arrayColumn);

                arrayColumn = new ArrayColumn();
                arrayColumn.Name = "SignValidator";
                arrayColumn.Text = "\r\n\r\n\r\n"; // 3 x Enter
                arrayColumn.Width = 40;
                arrayElement = new ElementResult("SignValidator2", "SignValidator", this.dictionary.Text("BakerT_sId_181004_155728"));
                arrayColumn.Rows.Add(arrayElement);
                element.ArrayElements.Add(arrayColumn);

                child3.Items.Add(element);

                NavPage child4 = new NavPage();
                child4.Name = "DeviceTestStepResult";
                child4.Text = this.dictionary.Text("BakerT_sId_181005_071156") + ":"; //Test-Ergebnis
                child4.AddPageBreak = true;
                child4.TabPosPercent = 75;
                this.nav.Items.Add(child4);

                int number = 0;
                testNode = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests");

                // Same step handling as the SIL report: result 0 is skipped, companion-labelled
                // attributes become detail rows, and no silCheck flag is tracked here.
                foreach (XmlElement step in testNode.ChildNodes)
                {
                    testResult = Int32.Parse(step.GetAttribute("result"));
                    if (testResult != 0)
                    {
                        header = testResult == 1 ? resultOkText2 : resultNokText2;
                        element = new ElementResult("Result" + (number++).ToString(), step.GetAttribute("label"), header);
                        element.Synchronized = true;
                        element.SymbolColorArgb = testResult == 1 ? colorOkText : colorNokText;
                        child4.Items.Add(element);

                        foreach (XmlAttribute attr in step.Attributes)
                        {
                            string upperAttr = attr.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
                            if (!upperAttr.Equals("RESULT") &&
                                !upperAttr.Equals("LABEL") &&
                                !upperAttr.Equals("DEVICESTATE") &&
                                !upperAttr.Equals("NAMURSTATE") &&
                                !upperAttr.Equals("DETAILEDSTATE"))
                            {
                                if (!upperAttr.EndsWith("LABEL"))
                                {
                                    string label = step.GetAttribute(attr.Name + "Label");
                                    if (label != "")
                                    {
                                        element = new ElementResult("Result" + (number++).ToString(), "\t\t\t\t\t\t" + label, attr.Value);
                                        element.Synchronized = true;
                                        child4.Items.Add(element);
                                    }
                                }
                            }
                        }
                        child4.Items.Add(new ElementResult("ResultEmptyLine" + number.ToString(), " ", " ") { Synchronized = true });
                    }
                }

                // Liste der aufgetretenen Fehler
                XmlElement tempNode = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/stateSignal");
                int deviceState = Int32.Parse(tempNode.GetAttribute("deviceState"));
                int namurState = Int32.Parse(tempNode.GetAttribute("namurState"));

                NavPage child5 = new NavPage();
                child5.Name = "DeviceTestStepFailure";
                child5.Text = this.dictionary.Text("BakerT_sId_190110_074148") + ":"; // auftretende Fehler
                child5.AddPageBreak = true;
                child5.TabPosPercent = 75;
                this.nav.Items.Add(child5);

                number = 0;
                // Set when any failure entry has a Value other than "1" or "0", including a
                // missing attribute; it adds the extra information page after the failure list.
                bool warnConfig = false; // Achtung ParameterAbweichung bekommt die Farbe weiss!
                string lastInfoText = "";
                int lastColorText = colorNeutralText;
                NavPage childInfo = child5;
                testNode = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/Failure");
                foreach (XmlElement step in testNode.ChildNodes)
                {
                    // Reset per entry so that entries taking the third branch keep the neutral
                    // colour rather than the previous entry's colour.
                    lastColorText = colorNeutralText;
                    if (step.GetAttribute("Value") == "1")
                    {
                        header = resultOkText2;
                        lastColorText = colorOkText;
                    }
                    else if (step.GetAttribute("Value") == "0")
                    {
                        header = resultNokText2;
                        lastColorText = colorNokText;
                    }
                    else
                    {
                        // Such entries show a dash instead of an OK or not-OK text, while still
                        // being grouped by InfoText like the others.
                        warnConfig = true;
                        header = "-";
                    }
                    if (step.GetAttribute("InfoText") != lastInfoText)
                    {
                        NavPage child5_2 = new NavPage();
                        child5_2.Name = "DeviceTestInfo" + lastInfoText;
                        child5_2.Text = "\r\n" + this.dictionary.Text(step.GetAttribute("InfoText"));
                        child5_2.TabPosPercent = 75;
                        child5_2.Underlined = true;
                        childInfo = child5_2;
                        child5.ChildNavPages.Add(child5_2);
                        lastInfoText = step.GetAttribute("InfoText");
                    }
                    // Same layout as the SIL report: result text, indented state number, then
                    // description; TrimEnd drops trailing whitespace when the later parts are
                    // empty.
                    string failureDescription = header + "\r\n\t\t\t\t\t" +
                                                step.GetAttribute("StateNo") + "\r\n\r\n" +
                                                step.GetAttribute("StateDescription");
                    failureDescription = failureDescription.TrimEnd();

                    element = new ElementResult("Failure" + (number++).ToString(), this.dictionary.Text(step.GetAttribute("TextId")), failureDescription);
                    element.SymbolColorArgb = lastColorText;
                    element.Synchronized = true;
                    childInfo.Items.Add(element);
                    childInfo.Items.Add(new ElementResult("FailureEmptyLine" + number.ToString(), " ", " ") { Synchronized = true });
                }
                // The additional-failure subpage follows the failure entries directly, since this
                // report has no SIL subpage.
                childInfo = new NavPage();
                childInfo.Name = "DeviceTestInfo" + lastInfoText;
                childInfo.Text = "\r\n" + this.dictionary.Text("BakerT_sId_190311_084117");
                childInfo.TabPosPercent = 75;
                childInfo.Underlined = true;
                child5.ChildNavPages.Add(childInfo);

                lastColorText = colorNeutralText;
                // Same decision as the SIL report: a neutral dash only for a zero count on the one
                // platform value, red for any non-"0" count when the device state is non-zero and
                // the NAMUR state is 4, and green otherwise.
                if (deviceState != 0 && namurState == 4)
                {
                    if (countFailure == "0")
                    {
                        if(this.context.Plattform == "P3")
                        {
                            header = "-";
                            lastColorText = colorNeutralText;
                        } else
                        {
                            header = resultOkText2;
                            lastColorText = colorOkText;
                        }
                    } else
                    {
                        header = resultNokText2;
                        lastColorText = colorNokText;
                    }
                }
                else
                {
                    header = resultOkText2;
                    lastColorText = colorOkText;
                }

                if (countFailure == "0")
                {
                    element = new ElementResult("Failure" + (number++).ToString(), this.dictionary.Text("BakerT_sId_190311_084835"), header);
                }
                else
                {
                    element = new ElementResult("Failure" + (number++).ToString(), this.dictionary.Text("BakerT_sId_190311_084835"),
                        header + "\r\n\t\t\t\t\t" + countFailure);
                }
                element.SymbolColorArgb = lastColorText;
                element.Synchronized = true;
                childInfo.Items.Add(element);
                childInfo.Items.Add(new ElementResult("FailureEmptyLine" + number.ToString(), " ", " ") { Synchronized = true });

                // Adds a final top-level page holding two blank spacer rows and two dictionary
                // information texts, only when at least one failure entry took the third branch.
                if (warnConfig)
                {
                    NavPage childInfo1 = new NavPage();
                    childInfo1.Name = "npTestStepinfo2";
                    childInfo1.Text = " ";
                    childInfo1.TabPosPercent = 75;
                    this.nav.Items.Add(childInfo1);
                    element = new ElementResult("ResultSpace", " ", " ");
                    element.Synchronized = true;
                    childInfo1.Items.Add(element);
                    element = new ElementResult("ResultSpace1", " ", " ");
                    element.Synchronized = true;
                    childInfo1.Items.Add(element);
                    element = new ElementResult("Info1", this.dictionary.Text("BakerT_sId_181128_141455"), " ");
                    element.Synchronized = true;
                    childInfo1.Items.Add(element);
                    element = new ElementResult("Info2", this.dictionary.Text("BakerT_sId_181128_141508"), " ");
                    element.Synchronized = true;
                    childInfo1.Items.Add(element);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("# GenerateDiagnosisDocumentation Error: " + ex.Message, "Documentation");
                string msg = ex.Message;
            }
        }

        /// <summary>
        /// Returns the tree built by the last generator call; after a caught exception this is the
        /// partly filled tree from that call.
        /// </summary>
        public ZALVAREN.Documentation.Contracts.Navigation GetNavigation()
        {
            return this.nav;
        }
    }
}
