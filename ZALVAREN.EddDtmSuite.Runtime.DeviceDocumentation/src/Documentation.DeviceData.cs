/*
 * Collects the device facts and report settings for a generated documentation into the shared
 * Navigation object `nav`, then serializes `nav` as XML into a stream. Three builders fill
 * `nav.DeviceData` with ElementResult rows and `nav.Pictures` with the logo. The cover builder
 * reads live variables through VariablesAccess and the device-specific DtmMethodsBase;
 * WriteDeviceData and WriteNoDeviceData take their visible values from a PrintDetails. Each
 * builder appends visible rows (label, value, sync flag) plus hidden rows that carry captions,
 * layout flags, colours, language and PDF metadata. A builder has to run before
 * WriteDocumenationToStream, which serializes whatever `nav` holds at that moment.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using Fdt1SpecificFunctions;
using System.Xml.Serialization;
using ZALVAREN.Documentation.Contracts;
using SkiaSharp;
using System.Globalization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class Documentation
    {
        #region private data

        /// <summary>
        /// Runtime context of the DTM: install path (logo, view settings, language folder),
        /// language id, platform, connection state, app mode and function namespace.
        /// </summary>
        private DtmContext context;
        /// <summary>
        /// Instance variable set of the device; the cover builder reads the integer firmware
        /// version from it and hands it to the DTM method checks through DtmMethodArgument.
        /// </summary>
        private InstanceVariables devData;
        /// <summary>
        /// Localized text lookup; every caption, fallback label and hidden report text comes from
        /// here by key.
        /// </summary>
        private TextProvider dictionary;

        /// <summary>
        /// Parameter list passed along in DtmMethodArgument to the device-specific checks; this
        /// file does not read it.
        /// </summary>
        private Parameters parList;

        /// <summary>
        /// Target of all builders; rows and pictures are only appended, so calling two builders on
        /// the same instance leaves both sets of rows in it.
        /// </summary>
        private Navigation nav;
        #endregion

        /// <summary>
        /// Chooses the cover title; PrintSelection.DataSystem gets its own text, any other value
        /// gets the default text.
        /// </summary>
        private PrintSelection printingSelection;
        /// <summary>
        /// When true, the cover uses the logo embedded in this assembly instead of Logo.png from
        /// the DTM folder.
        /// </summary>
        private bool useBuiltinLogo;
        #region private functions

        /// <summary>
        /// Builds the cover page data from the current device variables. The bus type, platform and
        /// measuring type of the sub-device id decide which address, approval and range rows exist.
        /// Any exception is traced and swallowed, so `nav` keeps the rows added before the failure.
        /// The optional comment ends up in the hidden UserNote row.
        /// </summary>
        private void WriteDeviceDataForCover(string sComment = "")
        {
            Trace.WriteLine("+ WriteDeviceDataForCover", "Documentation");
            try
            {
                ElementResult element;

                // The SubDeviceType value is parsed once; its BusType, Plattform and MeasType
                // drive every branch below.
                ZalvarenSubDeviceId device = new ZalvarenSubDeviceId(VariablesAccess.GetValue("SubDeviceType"));

                if (device.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                {
                    // On platform P3 the tag comes from a different variable, but the row key
                    // stays "DeviceTag" so the report finds it under one name. The sync flag is
                    // still read from "DeviceTag" in both cases.
                    if (device.Plattform == "P3")
                        element = new ElementResult("DeviceTag", VariablesAccess.GetName("FF_RB_PDTag_Text"), VariablesAccess.GetValue("FF_RB_PDTag_Text"));
                    else
                        element = new ElementResult("DeviceTag", VariablesAccess.GetName("FfPdTag"), VariablesAccess.GetValue("FfPdTag"));

                    element.Synchronized = VariablesAccess.IsSyncronized("DeviceTag");
                    nav.DeviceData.Add(element);
                }
                else
                {
                    element = new ElementResult("DeviceTag", VariablesAccess.GetName("DeviceTag"), VariablesAccess.GetValue("DeviceTag"));
                    element.Synchronized = VariablesAccess.IsSyncronized("DeviceTag");
                    nav.DeviceData.Add(element);
                }

                // The method set is picked by the context's function namespace and is used below
                // for the serial number source, the WHG and SIL checks, the firmware text and the
                // Met8xx check.
                DtmMethodsBase dtm = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                if (dtm.SerialnumberAsciiAvailable())
                    element = new ElementResult("Serialnumber", VariablesAccess.GetName("SerialNumberAscii_SerialNumberAscii"), VariablesAccess.GetValue("SerialNumberAscii_SerialNumberAscii"));
                else
                    element = new ElementResult("Serialnumber", VariablesAccess.GetName("Serialnumber"), VariablesAccess.GetValue("Serialnumber"));

                // A numeric serial of "0" is shown as "---"; any other value, including an empty
                // one, passes unchanged.
                if (element.Value == "0")
                    element.Value = "---";

                element.Synchronized = VariablesAccess.IsSyncronized("Serialnumber");
                nav.DeviceData.Add(element);

                element = new ElementResult("DeviceName", VariablesAccess.GetName("DeviceName"), VariablesAccess.GetValue("DeviceName"));
                element.Synchronized = VariablesAccess.IsSyncronized("DeviceName");
                nav.DeviceData.Add(element);

                // The PowerSupply row is added only when the variable has a value.
                if (VariablesAccess.GetValue("PowerSupply") != "")
                {
                    element = new ElementResult("PowerSupply", VariablesAccess.GetName("PowerSupply"), VariablesAccess.GetValue("PowerSupply"));
                    element.Synchronized = VariablesAccess.IsSyncronized("PowerSupply");
                    nav.DeviceData.Add(element);
                }

                // Each bus family reads its address from its own variable, but all of them use the
                // row key "DeviceAddress". A bus type outside the ff, pb and HART/wireless/Loc
                // groups gets no address row.
                if (device.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                {
                    element = new ElementResult("DeviceAddress", VariablesAccess.GetName("FfNodeAddress"), VariablesAccess.GetValue("FfNodeAddress"));
                    element.Synchronized = VariablesAccess.IsSyncronized("FfNodeAddress");
                    nav.DeviceData.Add(element);
                }
                else if (device.BusType == ZalvarenSubDeviceId.BusTypes.pb)
                {
                    if (device.Plattform == "P3")
                        element = new ElementResult("DeviceAddress", VariablesAccess.GetName("PA_PB_DeviceAddress_Data"), VariablesAccess.GetValue("PA_PB_DeviceAddress_Data"));
                    else
                        element = new ElementResult("DeviceAddress", VariablesAccess.GetName("ProfibusAddress"), VariablesAccess.GetValue("ProfibusAddress"));

                    // Checks the row's Text and not its Value. When the variable's name text is
                    // empty, a dictionary caption is used. The PROFIBUS row is always marked
                    // synchronized, whatever the variable status is.
                    if(element.Text=="")
                        element.Text = dictionary.Text("2236");

                    element.Synchronized = true;
                    nav.DeviceData.Add(element);
                }
                else if (device.BusType == ZalvarenSubDeviceId.BusTypes.hart4L || device.BusType == ZalvarenSubDeviceId.BusTypes.hart2L1 || device.BusType == ZalvarenSubDeviceId.BusTypes.hart2L2 || device.BusType == ZalvarenSubDeviceId.BusTypes.hartax || device.BusType == ZalvarenSubDeviceId.BusTypes.HartWireless || device.BusType == ZalvarenSubDeviceId.BusTypes.Loc)
                {
                    // For HART-like buses the address row appears only when HartAddress has a
                    // value. A tilt device may also add an MgcAddress row.
                    if (VariablesAccess.GetValue("HartAddress") != "")
                    {
                        element = new ElementResult("DeviceAddress", VariablesAccess.GetName("HartAddress"), VariablesAccess.GetValue("HartAddress"));
                        element.Synchronized = VariablesAccess.IsSyncronized("HartAddress");
                        nav.DeviceData.Add(element);
                    }

                    if (device.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Tilt)
                    {
                        if (VariablesAccess.GetValue("MgcAddress") != "")
                        {
                            string prefix = VariablesAccess.GetName("MgcAddress");
                            // An empty variable name falls back to a dictionary caption, so the
                            // row is never printed without a label.
                            if (prefix == "")
                                prefix = dictionary.Text("txt_k1_sId_242");

                            element = new ElementResult("MgcAddress", prefix, VariablesAccess.GetValue("MgcAddress"));
                            element.Synchronized = true;
                            nav.DeviceData.Add(element);
                        }
                    }
                }

                // The argument bundles variables, context, dictionary and parameter list with 0 as
                // its numeric argument, and it is reused for every DTM check below.
                DtmMethodArgument argument = new DtmMethodArgument(devData, context, dictionary, 0, parList);

                // WHG visibility starts from the firmware-based check. For MetScanPrMethods the
                // extra check is ANDed in, so both must be true; for example CheckWhg true and
                // ApprovalWhgVisible false hides the row.
                bool visWhg = dtm.CheckWhg(context, devData.GetVariable("FirmwareVersion").ValueInt);

                if (dtm is MetScanPrMethods)
                {
                    visWhg &= (dtm as MetScanPrMethods).ApprovalWhgVisible(argument);
                }

                if (visWhg)
                {
                    if (VariablesAccess.GetValue("ApprovalWhg") != "")
                    {
                        element = new ElementResult("ApprovalWhg", VariablesAccess.GetName("ApprovalWhg"), VariablesAccess.GetValue("ApprovalWhg"));
                        InstanceVariable var = VariablesAccess.GetInstanceVariable("ApprovalWhg");
                        // Counts as synchronized when the status is Synchronized or
                        // NonSavedDataInDevice. This is a wider test than IsSyncronized, which the
                        // other rows use.
                        element.Synchronized = (var.Status == InstanceVariables.InstanceDataStatusTypes.Synchronized || var.Status == InstanceVariables.InstanceDataStatusTypes.NonSavedDataInDevice);
                        nav.DeviceData.Add(element);
                    }
                }

                if (dtm.CheckSil(argument))
                {
                    // The SIL row needs CheckSil plus at least one of: platform P3, a raw
                    // measuring type of 160, or Tilt. It also needs a non-empty ApprovalSil value.
                    if (context.Plattform == "P3" || (int)device.MeasType == 160 || device.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Tilt)
                        if (VariablesAccess.GetValue("ApprovalSil") != "")
                        {
                            element = new ElementResult("ApprovalSil", VariablesAccess.GetName("ApprovalSil"), VariablesAccess.GetValue("ApprovalSil"));
                            InstanceVariable var = VariablesAccess.GetInstanceVariable("ApprovalSil");
                            element.Synchronized = (var.Status == InstanceVariables.InstanceDataStatusTypes.Synchronized || var.Status == InstanceVariables.InstanceDataStatusTypes.NonSavedDataInDevice);
                            nav.DeviceData.Add(element);
                        }
                }

                // The shown firmware text is formatted by the device-specific method, while the
                // sync flag still comes from the FirmwareVersion variable.
                element = new ElementResult("FirmwareVersion", VariablesAccess.GetName("FirmwareVersion"), dtm.GetFirmwareVersionAscii(argument));
                element.Synchronized = VariablesAccess.IsSyncronized("FirmwareVersion");

                // Like the serial number, a firmware text of exactly "0" becomes "---".
                if (element.Value == "0")
                    element.Value = "---";

                nav.DeviceData.Add(element);

                // Only pressure, hydrostatic and differential pressure devices get a measuring
                // range row.
                if (device.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Pressure
                    || device.MeasType == ZalvarenSubDeviceId.MeasuringTypes.HydrostaticPressure
                    || device.MeasType == ZalvarenSubDeviceId.MeasuringTypes.DifferentialPressure)
                {
                    // The unit text comes from UnitList constructed with 2 and indexed with 7;
                    // both limits are printed in that one unit.
                    UnitList unitList = new UnitList(2);

                    string range = "";
                    // "0.00#" prints at least two and at most three decimals, in the current
                    // culture: 10 gives "10.00", 0.125 gives "0.125", 1.5 gives "1.50". The two
                    // limits and the unit are joined by the separator string below.
                    range += VariablesAccess.GetDblValue("MeasRangeMin").ToString("0.00#");
                    range += " � ";
                    range += VariablesAccess.GetDblValue("MeasRangeMax").ToString("0.00#");
                    range += " ";
                    range += unitList.Unit(7);

                    // Differential pressure skips this suffix. For the other two types a
                    // MeasurementType of 3 or 2 appends a bracketed dictionary text, and any other
                    // value appends nothing.
                    if (device.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Pressure|| device.MeasType == ZalvarenSubDeviceId.MeasuringTypes.HydrostaticPressure)
                    {
                        int measValue = VariablesAccess.GetIntValue("MeasurementType");

                        if (measValue == 3)
                            range += " (" + dictionary.Text("84") + ")";

                        if (measValue == 2)
                            range += " (" + dictionary.Text("85") + ")";
                    }
                    // The label comes from the dictionary rather than a variable name, and the row
                    // is always marked synchronized.
                    element = new ElementResult("MeasRange", dictionary.Text("3385"), range);
                    element.Synchronized = true;
                    nav.DeviceData.Add(element);
                }

                if (dtm.IsMet8xx(argument))
                {
                    element = new ElementResult("ChangeCounterSb", VariablesAccess.GetName("ChangeCounterSb"), VariablesAccess.GetValue("ChangeCounterSb"));
                    element.Synchronized = true;
                    nav.DeviceData.Add(element);
                }

                // App mode shows one dictionary-based version row. Otherwise two rows show the
                // creation and last-save DTM versions from variables.
                if (context.IsApp)
                {
                    element = new ElementResult("DtmVersionCreation", dictionary.Text("29037"), dictionary.Text("txt_k2_sId_210521_081239"));
                    element.Synchronized = true;
                    nav.DeviceData.Add(element);
                }
                else
                {
                    element = new ElementResult("DtmVersionCreation", VariablesAccess.GetName("DtmVersionCreation"), VariablesAccess.GetValue("DtmVersionCreation"));
                    element.Synchronized = true;
                    nav.DeviceData.Add(element);

                    element = new ElementResult("DTMVersionLastSave", VariablesAccess.GetName("DTMVersionLastSave"), VariablesAccess.GetValue("DTMVersionLastSave"));
                    element.Synchronized = true;
                    nav.DeviceData.Add(element);
                }

                // `title` is kept so that the PdfInfoTitle row further down repeats the same cover
                // title.
                string title = string.Empty;
                if (printingSelection==PrintSelection.DataSystem)
                {
                    title = dictionary.Text("txt_k3_sId_190910_160058");
                    element = new ElementResult("SensorDocumentation", "", dictionary.Text("txt_k3_sId_190910_160058"));
                }
                else
                {
                    title = dictionary.Text("5156");
                    element = new ElementResult("SensorDocumentation", "", dictionary.Text("5156"));
                }
                // The following hidden rows are not printed as data. They carry localized captions
                // and settings that the report layout reads by key.
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("Date", "", dictionary.Text("29036"));
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("Generated", "", dictionary.Text("29037"));
                element.Visible = false;
                nav.DeviceData.Add(element);

                // The location text in brackets depends on whether the connection is simulated. It
                // is used only in the non-app DTM_Collection text.
                string location = dictionary.Text("txt_k4_sId_180413_143554");
                if (context.ConnectionState == DtmContext.ConnectionStates.Simulation)
                    location = dictionary.Text("txt_k5_sId_200228_085725");

                if (context.IsApp)
                    element = new ElementResult("DTM_Collection", "", dictionary.Text("txt_k2_sId_210521_081239"));
                else
                    element = new ElementResult("DTM_Collection", "", context.DtmVendor.CollectionName + " " + context.DtmCollection + " (" + location + ")");

                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("Notes", "", dictionary.Text("25"));
                element.Visible = false;
                nav.DeviceData.Add(element);

                // The caller's comment travels as the hidden UserNote row; by default it is empty.
                element = new ElementResult("UserNote", "", sComment);
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("Contents", "", dictionary.Text("2241"));
                element.Visible = false;
                nav.DeviceData.Add(element);


                element = new ElementResult("Footnote", "", dictionary.Text("2226"));
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("PrintOutNote", "", dictionary.Text("29027"));
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("Print", "", dictionary.Text("txt_k1_sId_246"));
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("Page", "", dictionary.Text("29023"));
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("Cover", "", dictionary.Text("29041"));
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("DeviceData", "", dictionary.Text("3354"));
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("TableOfContent", "", dictionary.Text("2241"));
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("CreatedOn", "", dictionary.Text("txt_k3_vdsID_130221_171628"));
                element.Visible = false;
                nav.DeviceData.Add(element);

                // ExportTime is an OLE Automation date, formatted here with the invariant culture.
                // This row has no fallback, so 0 prints as "1899-12-30 00:00:00", unlike the
                // keyword timestamp below.
                element = new ElementResult("BackupDateValue", "", DateTime.FromOADate(VariablesAccess.GetDblValue("ExportTime")).ToString("yyyy-MM-dd HH\\:mm\\:ss", CultureInfo.InvariantCulture));
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("DocumentProperty", "", dictionary.Text("txt_k3_sId_201029_112250"));
                element.Visible = false;
                nav.DeviceData.Add(element);

                Picture picture = new Picture();
                picture.Name = "VendorImage";

                // The built-in logo is read from the manifest resource named after the executing
                // assembly. Otherwise Logo.png from the DTM folder is used; only the file name is
                // kept as the picture text in both cases.
                if (useBuiltinLogo)
                {
                    Assembly thisAssembly = Assembly.GetExecutingAssembly();
                    picture.PictureAsBytes = ImageConverter.SerializePicture(thisAssembly.GetManifestResourceStream(thisAssembly.GetName().Name + ".Resources.ZalvarenLogoYellow.png"));
                    picture.Text = "ZalvarenLogoYellow.png";
                }
                else
                {
                    string path = context.DtmPath + "\\Bitmaps\\Documentation\\Logo.png";
                    picture.PictureAsBytes = ImageConverter.SerializePicture(path);
                    picture.Text = Path.GetFileName(path);
                }
                nav.Pictures.Add(picture);

                // View settings are loaded from the DTM's xml folder on every call. The tree
                // colour is passed on as the decimal text of its ToArgb integer.
                ViewSettings viewSettings = ViewSettings.LoadFromFile(context.DtmPath + "\\xml\\ViewSettings.xml");
                element = new ElementResult("TableBackColorArgb", "", viewSettings.TreeColor.ToArgb().ToString());
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("LanguageId", "", context.LanguageId);
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("DictionaryPath", "", context.DtmPath + "\\language");
                element.Visible = false;
                nav.DeviceData.Add(element);

                // Becomes the PDF document title and matches the cover title chosen above.
                element = new ElementResult("PdfInfoTitle", "", title);
                element.Visible = false;
                nav.DeviceData.Add(element);

                // Keywords are space-separated Key:Value pairs. SnrAscii holds the ASCII serial
                // when the DTM supports it and the numeric serial otherwise, while Snr always
                // holds the numeric serial. Example: "Type:DeviceDocumentation SnrAscii:X Snr:Y
                // Tag:Z …".
                string keywords = "Type:DeviceDocumentation";
                if (dtm.SerialnumberAsciiAvailable())
                    keywords += " SnrAscii:" + VariablesAccess.GetValue("SerialNumberAscii_SerialNumberAscii");
                else
                    keywords += " SnrAscii:" + VariablesAccess.GetValue("Serialnumber");

                keywords += " Snr:" + VariablesAccess.GetValue("Serialnumber");
                keywords += " Tag:" + VariablesAccess.GetValue("DeviceTag");
                keywords += " DtmId:" + VariablesAccess.GetValue("SubDeviceType");
                keywords += " DeviceName:" + VariablesAccess.GetValue("DeviceName");

                // An ExportTime earlier than 1971-01-01, such as 0, which maps to 1899-12-30, is
                // replaced by the current local time, so the keyword never carries that
                // placeholder epoch.
                DateTime timeStamp = DateTime.FromOADate(VariablesAccess.GetDblValue("ExportTime"));
                if (timeStamp < new DateTime(1971, 1, 1))
                {
                    timeStamp = DateTime.Now;
                }
                // The escaped colons are written literally instead of as the culture's time
                // separator.
                keywords += " TimeStamp:" + timeStamp.ToString("yyyy-MM-dd HH\\:mm\\:ss");
                element = new ElementResult("PdfInfoKeywords", "", keywords);
                element.Visible = false;
                nav.DeviceData.Add(element);

                Trace.WriteLine("- WriteDeviceDataForCover", "Documentation");
            }
            catch (Exception ex)
            {
                // Errors are only traced. The caller gets no signal, and `nav` keeps whatever rows
                // were added before the failure.
                Trace.WriteLine("x WriteDeviceDataForCover Error: " + ex.Message, "Documentation");
                string message = ex.Message;
            }
        }

        /// <summary>
        /// Builds the device data rows from a PrintDetails instead of live variables. The
        /// visibility of the device rows follows details.PrintDeviceData, and every visible row is
        /// marked synchronized. Errors are traced and swallowed like in the cover builder.
        /// </summary>
        private void WriteDeviceData(PrintDetails details)
        {
            Trace.WriteLine("+ WriteDeviceData", "Documentation");
            try
            {
                // The headline is hidden and also reused below as the SensorDocumentation text and
                // the PDF title.
                ElementResult element = new ElementResult("Headline", "", details.Headline);
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("DeviceTag", dictionary.Text("6052"), details.DeviceTag);
                element.Visible = details.PrintDeviceData;
                element.Synchronized = true;
                nav.DeviceData.Add(element);

                element = new ElementResult("Serialnumber", dictionary.Text("1099"), details.SerialNr);
                element.Visible = details.PrintDeviceData;
                if (element.Value == "0")
                    element.Value = "---";
                element.Synchronized = true;
                nav.DeviceData.Add(element);

                element = new ElementResult("DeviceName", dictionary.Text("28"), details.DeviceName);
                element.Visible = details.PrintDeviceData;
                element.Synchronized = true;
                nav.DeviceData.Add(element);

                if (context.IsApp)
                {
                    element = new ElementResult("DtmVersionCreation", dictionary.Text("29037"), dictionary.Text("txt_k2_sId_210521_081239"));
                }
                else
                {
                    // Outside app mode, the version row shows the DTM version stored with the
                    // record.
                    element = new ElementResult("DtmVersionCreation", dictionary.Text("29040"), details.RecordDtmVersion);
                }
                element.Visible = details.PrintDeviceData;
                element.Synchronized = true;

                // Checked after either branch, so an app-mode text of "" or "0.0.0" is also
                // replaced by "---".
                if (element.Value == "0.0.0" || element.Value == "")
                    element.Value = "---";
                nav.DeviceData.Add(element);

                // The record start and end rows are added only when the details carry non-empty
                // texts, each on its own.
                if (details.RecordStartAt != "")
                {
                    element = new ElementResult("RecordStartAtStart", dictionary.Text("2140"), details.RecordStartAt);
                    element.Visible = details.PrintDeviceData;
                    element.Synchronized = true;
                    nav.DeviceData.Add(element);
                }

                if (details.RecordEndAt != "")
                {
                    element = new ElementResult("RecordEndAtStart", dictionary.Text("2141"), details.RecordEndAt);
                    element.Visible = details.PrintDeviceData;
                    element.Synchronized = true;
                    nav.DeviceData.Add(element);
                }

                element = new ElementResult("SensorDocumentation", "", details.Headline);
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("Print", "", dictionary.Text("txt_k1_sId_246"));
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("Date", "", dictionary.Text("29036"));
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("Page", "", dictionary.Text("29023"));
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("DeviceData", "", dictionary.Text("3354"));
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("Notes", "", dictionary.Text("25"));
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("PrintOutNote", "", dictionary.Text("29027"));
                element.Visible = false;
                nav.DeviceData.Add(element);

                // The logo always comes from the DTM folder here; useBuiltinLogo is not consulted.
                string path = context.DtmPath + "\\Bitmaps\\Documentation\\Logo.png";

                //leeres Bitmap falls Logo nicht existiert
                SKBitmap tmpBmp = new SKBitmap(1, 1);

                // A missing file keeps the 1x1 bitmap, so `nav.Pictures` still gets a VendorImage
                // entry and the report layout finds the picture by name. The missing path is
                // traced through a dictionary message.
                if (File.Exists(path))
                    tmpBmp = SKBitmap.Decode(path);
                else
                    Trace.WriteLine(dictionary.Text("111", path), "Documentation");

                // The picture text is always "Logo.png", taken from the path, even when the
                // placeholder bitmap is used.
                Picture picture = new Picture() { PictureAsBytes = ImageConverter.SerializePicture(tmpBmp) };
                picture.Name = "VendorImage";
                picture.Text = Path.GetFileName(path);
                nav.Pictures.Add(picture);

                // Same view settings, language and dictionary path rows as on the cover, so the
                // renderer gets the same settings whichever builder ran.
                ViewSettings viewSettings = ViewSettings.LoadFromFile(context.DtmPath + "\\xml\\ViewSettings.xml");
                element = new ElementResult("TableBackColorArgb", "", viewSettings.TreeColor.ToArgb().ToString());
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("LanguageId", "", context.LanguageId);
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("DictionaryPath", "", context.DtmPath + "\\language");
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("PdfInfoTitle", "", details.Headline);
                element.Visible = false;
                nav.DeviceData.Add(element);

                // The keywords are built from live variables, not from `details`. Tag and serial
                // in the PDF metadata can therefore differ from the rows printed above when the
                // details hold other values.
                string keywords = "Type:DeviceDocumentation";
                DtmMethodsBase dtm = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                if (dtm.SerialnumberAsciiAvailable())
                    keywords += " SnrAscii:" + VariablesAccess.GetValue("SerialNumberAscii_SerialNumberAscii");
                else
                    keywords += " SnrAscii:" + VariablesAccess.GetValue("Serialnumber");

                keywords += " Snr:" + VariablesAccess.GetValue("Serialnumber");
                keywords += " Tag:" + VariablesAccess.GetValue("DeviceTag");
                keywords += " DtmId:" + VariablesAccess.GetValue("SubDeviceType");
                keywords += " DeviceName:" + VariablesAccess.GetValue("DeviceName");

                // Same rule as on the cover: an export time before 1971 is replaced by the current
                // time.
                DateTime timeStamp = DateTime.FromOADate(VariablesAccess.GetDblValue("ExportTime"));
                if(timeStamp<new DateTime(1971,1,1))
                {
                    timeStamp = DateTime.Now;
                }
                keywords += " TimeStamp:" + timeStamp.ToString("yyyy-MM-dd HH\\:mm\\:ss");
                element = new ElementResult("PdfInfoKeywords", "", keywords);
                element.Visible = false;
                nav.DeviceData.Add(element);

                Trace.WriteLine("- WriteDeviceData", "Documentation");
            }
            catch (Exception ex)
            {
                // The exception is only traced; `nav` keeps the rows that were added before it.
                Trace.WriteLine("x WriteDeviceData Error: " + ex.Message, "Documentation");
                string message = ex.Message;
            }
        }

        /// <summary>
        /// Builds a document without visible device rows. Every entry is hidden and carries
        /// headline, identity values, "1" layout flags, captions, logo, settings and PDF metadata
        /// for the renderer.
        /// </summary>
        private void WriteNoDeviceData(PrintDetails details)
        {
            Trace.WriteLine("+ WriteDeviceData", "Documentation");
            try
            {
                ElementResult element = new ElementResult("Headline", "", details.Headline);
                element.Visible = false;
                nav.DeviceData.Add(element);

                // Only this builder adds a HeadlineDescription row.
                element = new ElementResult("HeadlineDescription", "", details.HeadlineDescription);
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("Serialnumber", "", details.SerialNr);
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("DeviceTag", "", details.DeviceTag);
                element.Visible = false;
                nav.DeviceData.Add(element);

                // These flags are passed as the string "1". They hide the device date, headline
                // numbers and selection dialog and widen line spacing in the renderer that reads
                // them.
                element = new ElementResult("WideLineSpacing", "", "1");
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("HideDeviceDate", "", "1");
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("HideHeadlineNumbers", "", "1");
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("HideSelectionDialog", "", "1");
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("Date", "", dictionary.Text("29036"));
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("Page", "", dictionary.Text("29023"));
                element.Visible = false;
                nav.DeviceData.Add(element);

                // Same logo handling as WriteDeviceData: a missing Logo.png is replaced by a 1x1
                // bitmap and the miss is traced.
                string path = context.DtmPath + "\\Bitmaps\\Documentation\\Logo.png";

                //leeres Bitmap falls Logo nicht existiert
                SKBitmap tmpBmp = new SKBitmap(1, 1);

                if (File.Exists(path))
                    tmpBmp = SKBitmap.Decode(path);
                else
                    Trace.WriteLine(dictionary.Text("111", path), "Documentation");

                Picture picture = new Picture() { PictureAsBytes = ImageConverter.SerializePicture(tmpBmp) };
                picture.Name = "VendorImage";
                picture.Text = Path.GetFileName(path);
                nav.Pictures.Add(picture);

                ViewSettings viewSettings = ViewSettings.LoadFromFile(context.DtmPath + "\\xml\\ViewSettings.xml");
                element = new ElementResult("TableBackColorArgb", "", viewSettings.TreeColor.ToArgb().ToString());
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("LanguageId", "", context.LanguageId);
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("DictionaryPath", "", context.DtmPath + "\\language");
                element.Visible = false;
                nav.DeviceData.Add(element);

                element = new ElementResult("PdfInfoTitle", "", details.Headline);
                element.Visible = false;
                nav.DeviceData.Add(element);

                // The Type keyword comes from details.DocumentType instead of the fixed
                // "DeviceDocumentation". The rest of the keywords are read from live variables.
                string keywords = "Type:" + details.DocumentType;
                DtmMethodsBase dtm = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                if (dtm.SerialnumberAsciiAvailable())
                    keywords += " SnrAscii:" + VariablesAccess.GetValue("SerialNumberAscii_SerialNumberAscii");
                else
                    keywords += " SnrAscii:" + VariablesAccess.GetValue("Serialnumber");

                keywords += " Snr:" + VariablesAccess.GetValue("Serialnumber");
                keywords += " Tag:" + VariablesAccess.GetValue("DeviceTag");
                keywords += " DtmId:" + VariablesAccess.GetValue("SubDeviceType");
                keywords += " DeviceName:" + VariablesAccess.GetValue("DeviceName");
                // Before 1971, including an export time of 0, the current time is used instead.
                DateTime timeStamp = DateTime.FromOADate(VariablesAccess.GetDblValue("ExportTime"));
                if (timeStamp < new DateTime(1971, 1, 1))
                {
                    timeStamp = DateTime.Now;
                }
                keywords += " TimeStamp:" + timeStamp.ToString("yyyy-MM-dd HH\\:mm\\:ss");
                element = new ElementResult("PdfInfoKeywords", "", keywords);
                element.Visible = false;
                nav.DeviceData.Add(element);

                Trace.WriteLine("- WriteDeviceData", "Documentation");
            }
            catch (Exception ex)
            {
                Trace.WriteLine("x WriteDeviceData Error: " + ex.Message, "Documentation");
                string message = ex.Message;
            }
        }
        #endregion

        #region public functions
        /// <summary>
        /// Writes the Documentation object to stream.
        /// </summary>
        /// <returns>Stream</returns>
        public Stream WriteDocumenationToStream()
        {
            //Instanzieren eines MemoryStreams mit Länge 0

            MemoryStream stream = new MemoryStream();

            // Returns `nav` serialized as XML in a MemoryStream positioned at its start, or null
            // when serialization throws, so callers must check for null.
            try
            {
                // The writer is not disposed, because disposing a StreamWriter would also close
                // the MemoryStream that is returned. Flush pushes its buffered characters, encoded
                // by StreamWriter's default UTF-8, into the stream before it is handed out.
                Trace.WriteLine("+ WriteDocumenation", "Documentation");

                //instanzieren des Output-Streams 
                TextWriter textWriter = new StreamWriter(stream);

                //instanzieren des XmlSerializer mit Typ der Dokumentation
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(Navigation));

                //serialisierend Daten in textWriter-Stream
                xmlSerializer.Serialize(textWriter, nav);

                //schreiben der restlichen Bytes im Buffer
                textWriter.Flush();

                Trace.WriteLine("- WriteDocumenation", "Documentation");

                // Rewinds so that a reader starts at the XML declaration instead of at the end of
                // the written data.
                stream.Seek(0, SeekOrigin.Begin);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("x WriteDocumenation Exception: " + ex.Message, "Documentation");
                // On failure the partly written MemoryStream is dropped and the caller receives
                // null.
                return null;
            }

            // The caller owns the returned stream and is responsible for disposing it.
            return stream;
        }

        #endregion
    }
}
