/*
 * Builds the special pages of the device documentation as SXmlElement trees that are appended to a
 * caller-supplied parent element. SetEnv must run first, because it stores the context, instance
 * variables, text provider, parameter list and other lookups in static fields that every page
 * builder reads. BuildSpecialPage then creates a fresh instance, publishes the picture delegate
 * through the static PictureGenerator property and dispatches on the page name. It returns 0 for
 * pages that add nothing, -1 for unknown names, and otherwise 1 or the builder's own result.
 * Linearisierung reads the linearisation table variables, emits a point table and a curve image
 * parameter, renders the curve through the delegate, and can append a tank or Mcert definition
 * table.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using ZALVAREN.Documentation.Contracts;
    using ZALVAREN.Documentation.Contracts.DataObjects;
    using ZALVAREN.Documentation.Contracts.Enums;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
    using ZALVAREN.EddDtmSuite.Runtime.Tank;
    using ZALVAREN.EddDtmSuite.Runtime.Text;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    /// <summary>
    /// Klasse zum Erstellen der Sonderseiten der Gerätedokumentation
    /// </summary>
    public partial class SpecialPages
    {
        /// <summary>
        /// Liste mit allen Bildern, die durch die EDD erstellt worden sind
        /// </summary>
        internal static List<Picture> images;

        /// <summary>
        /// Gibt die Liste nur zurück, wenn diese befüllt ist. 
        /// Ansonsten wird eine neue Liste mit Bildern erstellt 
        /// </summary>
        public static List<Picture> Images
        {
            get
            {
                // Creates and stores an empty list on first access, so callers never receive null.
                // Every later access returns that same list until the images field is reassigned.
                return images ?? (images = new List<Picture>());
            }
        }

        /// <summary>
        /// delegate für bildgeneration
        /// </summary>
        public static Func<PictureType, object, string> PictureGenerator
        {
            // Overwritten by every BuildSpecialPage call, so the page methods always see the
            // delegate passed to the most recent call rather than one fixed at startup.
            get;
            set;
        }
        /// <summary>
        /// Kontext
        /// </summary>
        static DtmContext context;
        /// <summary>
        /// InstnaceVariables
        /// </summary>
        static InstanceVariables devData;
        /// <summary>
        /// Textprovider
        /// </summary>
        static TextProvider dictionary;
        /// <summary>
        /// Parameterliste
        /// </summary>
        static Parameters paramList;
        /// <summary>
        /// Transaction list handed in through SetEnv and held statically like the other environment
        /// fields.
        /// </summary>
        static Transactions transactionsList;
        /// <summary>
        /// Print selection stored by SetEnv. It defaults to PrintSelection.Default when the caller
        /// omits it.
        /// </summary>
        private static PrintSelection printingSelection;

        public const int PICTURE_RAW_WIDTH = 1024;


        /// <summary>
        /// Stores the whole environment in static fields shared by all SpecialPages instances. A
        /// later call replaces every value, so pages built afterwards use the new device data. It
        /// must be called before BuildSpecialPage, since the builders dereference context, devData
        /// and dictionary without checking them.
        /// </summary>
        public static void SetEnv(InstanceVariables dev, Parameters para, Transactions transList, DtmContext cont, TextProvider dict, EventListLabels labels, SelectionLists enums, PrintSelection printingSelection = PrintSelection.Default)
        {
            context = cont;
            devData = dev;
            dictionary = dict;
            paramList = para;
            transactionsList = transList;
            labelsList = labels;
            enumList = enums;
            // The class name qualifier is required here because the optional parameter has the
            // same name as the static field and would otherwise assign to itself.
            SpecialPages.printingSelection = printingSelection;
        }

        /// <summary>
        /// Methode zum Erstellen der Seiten, die nach nicht der Standard Vorgehensweise geschrieben werden 
        /// </summary>
        /// <param name="sPageName"></param>
        /// <param name="parentElement"></param>
        /// <param name="BlockNo"></param>
        public static int BuildSpecialPage(string sPageName, SXmlElement parentElement, int BlockNo, string sChildList, LocalTimeEvents.UtcToLocalTimeEvent setUtcToLocalTime, Func<PictureType, object, string> pictureGenerator)
        {
            // Starts at 1, meaning the page was handled. It stays 1 for builders whose return
            // value is ignored, and also when a builder throws before any assignment.
            int result = 1;

            try
            {
                // A new instance per call keeps per-page state such as SetUtcToLocalTime separate.
                // The environment set by SetEnv remains static and shared.
                SpecialPages spc = new SpecialPages();

                // Assigned before the switch so that builders, which read the static property, get
                // this call's delegate.
                PictureGenerator = pictureGenerator;

                // Stored on the instance so the chosen builder can convert UTC timestamps through
                // the caller's handler.
                spc.SetUtcToLocalTime = setUtcToLocalTime;

                // The match is an exact, case-sensitive comparison of the page name. A name that
                // differs only in letter case falls through to the default branch.
                switch (sPageName)
                {
                    // This page adds no elements here and reports 0 to the caller.
                    case "Configuration":
                        result = 0;
                        break;
                    // All of these page names share one branch that adds nothing and returns 0.
                    case "Messwerte":
                    case "DTMTrend":
                    case "Simulation":
                    case "Comtest":
                    case "FirmwareUpdate":
                    case "DcMeasurement":
                    case "RealtimeClock":
                    case "ConfigurationMet":
                    case "MeasValuesMet":
                    case "SimulationMet6xx":
                    case "DiagnoseMetScanPrPage":
                    case "ScanMstPage":
                    case "C62Messstelle":
                    case "SimulationProTrac":
                    case "ErrorOverview":
                        result = 0;
                        break;
                    case "LinearisierungTabelle":
                        spc.Linearisierung(sPageName, parentElement, BlockNo);
                        break;
                    case "LinearisierungTabelleFlex80":
                        spc.LinearisierungFlex80(sPageName, parentElement, BlockNo);
                        break;
                    case "LinearisierungTabelleBar80":
                        spc.LinearisierungBar80(sPageName, parentElement, BlockNo);
                        break;
                    case "LinearisierungTabelleFmcw":
                        spc.LinearisierungFmcw(sPageName, parentElement, BlockNo);
                        break;
                    // Both table variants are built by the same LinearisierungV2 routine, with the
                    // page name passed along to distinguish them.
                    case "LinearisierungTabelleMetV2":
                    case "LinearisierungTabellePuls2x":
                        spc.LinearisierungV2(sPageName, parentElement, BlockNo);
                        break;
                    // All four edit-page names are routed to one builder, which receives the page
                    // name.
                    case "LinTableEditPulsP3":
                    case "LinTableEditPuls2x":
                    case "LinTableEditP4":
                    case "LinTableEditP2":
                        spc.LinTableEditAdditionalGraphics(sPageName, parentElement, BlockNo);
                        break;
                    case "StoersignalEditieren":
                        result = 0;
                        break;
                    case "Echodaten":
                        result = 0;
                        break;
                    case "Echokurve":
                        // The builder's own return value replaces the default 1, so it decides
                        // what the caller sees.
                        result = spc.Echokurve(sPageName, parentElement, BlockNo);
                        break;
                    case "GeraeteTrend":
                        spc.ShowTrend(sPageName, parentElement, BlockNo);
                        break;
                    case "GeraetetrendEinstellungen":
                        result = 0;
                        break;
                    case "DeviceDetails":
                        result = spc.DeviceDetails(sPageName, parentElement, BlockNo);
                        break;
                    case "DiagnoseModbus":
                        spc.DiagnoseModbus(sPageName, parentElement, BlockNo);
                        break;
                    case "DiagnoseSensor":
                        spc.DiagnoseSensor(sPageName, parentElement, BlockNo);
                        break;
                    case "Sensorlinearisierung":
                        spc.SensorLinearisierung(sPageName, parentElement, BlockNo);
                        break;
                    case "EventList":
                        spc.EventList(sPageName, parentElement, BlockNo);
                        break;
                    case "InputMetScan":
                        spc.InputMetScan(sPageName, parentElement, BlockNo);
                        break;
                    case "OutputsMetScan":
                        spc.OutputsMetScan(sPageName, parentElement, BlockNo);
                        break;
                    case "DisplayMetScanPrPage":
                        spc.DisplayMetScanPrPage(sPageName, parentElement, BlockNo);
                        break;
                    // Three page names, including the diagnosis documentation page, produce the
                    // same trend list output.
                    case "DeviceTrendList":
                    case "DeviceTrendListMetV2":
                    case "DiagnosePage_Documentation":
                        spc.DeviceTrendList(sPageName, parentElement, BlockNo);
                        break;

                    case "DeviceTrendConfig":
                        result = 0;
                        break;
                    case "TrendMemoryManagement":
                        spc.TrendMemoryManagement(sPageName, parentElement, BlockNo);
                        break;
                    case "StoermeldeRelaisPage":
                        spc.StoermeldeRelaisPage(sPageName, parentElement, BlockNo);
                        break;
                    case "AccessProtection":
                        spc.AccessProtectionPage(sPageName, parentElement, BlockNo);
                        break;
                    case "AccessProtectionPM2":
                        spc.AccessProtectionPM2Page(sPageName, parentElement, BlockNo);
                        break;
                    case "C62Input":
                        spc.C62Input(sPageName, parentElement, BlockNo);
                        break;
                    case "DisplayC62":
                        spc.DisplayC62(sPageName, parentElement, BlockNo);
                        break;
                    case "EventOverviewPlicsMobile2":
                        spc.EventOverviewPlicsMobile2(sPageName, parentElement, BlockNo);
                        break;
                    case "ErrorOverviewP3":
                        spc.ErrorOverviewP3(sPageName, parentElement, BlockNo);
                        break;
                    // The page name "EventOverview" is served by ErrorOverviewProTrac, not by a
                    // method of the same name.
                    case "EventOverview":
                        spc.ErrorOverviewProTrac(sPageName, parentElement, BlockNo);
                        break;
                    case "DeviceTrend":
                        result = 0;
                        break;
                    case "DeviceTrendStatusP3":
                        result = 0;
                        break;
                    case "DeviceTrendStatusProTrac":
                        spc.DeviceTrendStatusProTrac(sPageName, parentElement, BlockNo);
                        break;
                    case "AdjLinearization":
                        spc.AdjLinearization(sPageName, parentElement, BlockNo);
                        break;
                    case "Adj1Point":
                        spc.Adj1Point(sPageName, parentElement, BlockNo);
                        break;
                    case "AdjPointXRay":
                        spc.AdjPointXRay(sPageName, parentElement, BlockNo);
                        break;
                    case "TempComp":
                        spc.TempComp(sPageName, parentElement, BlockNo);
                        break;
                    // From here on, only the Input and compensation pages receive sChildList as an
                    // extra argument.
                    case "InputCommMember":
                        spc.InputCommMember(sPageName, parentElement, BlockNo, sChildList);
                        break;
                    case "InputSummation":
                    case "InputNormCompensation":
                        spc.InputSummation(sPageName, parentElement, BlockNo, sChildList);
                        break;
                    case "InputStandardize":
                        spc.InputStandardize(sPageName, parentElement, BlockNo, sChildList);
                        break;
                    case "InputXRayAlarm":
                        spc.InputXRayAlarm(sPageName, parentElement, BlockNo, sChildList);
                        break;
                    case "InputVaporComp":
                        spc.InputVaporComp(sPageName, parentElement, BlockNo, sChildList);
                        break;
                    case "VaporComp":
                        spc.VaporComp(sPageName, parentElement, BlockNo, sChildList);
                        break;
                    case "SourceType":
                        spc.SourceType(sPageName, parentElement, BlockNo, sChildList);
                        break;
                    case "ComparisonCurve":
                        // As with Echokurve and DeviceDetails, the comparison curve builder
                        // supplies the result directly.
                        result = spc.ComparisonCurve(sPageName, parentElement, BlockNo);
                        break;
                    case "EchoCurveStorage":
                        result = 0;
                        break;
                    case "EchoCurveStorageStatusP3":
                        result = 0;
                        break;
                    case "DeviceMemory":
                        spc.DeviceMemory(sPageName, parentElement, BlockNo);
                        break;
                    case "Laborparameter":
                        spc.LaborparameterP3(sPageName, parentElement, BlockNo);
                        break;
                    case "MetSensorSelectionV2":
                        spc.MetSensorSelectionV2(sPageName, parentElement, BlockNo);
                        break;
                    case "DisplayAreas":
                        spc.DisplayAreas(sPageName, parentElement, BlockNo);
                        break;
                    case "DisplayAreasSettings":
                        spc.DisplayAreasSettings(sPageName, parentElement, BlockNo);
                        break;
                    case "DisplayMetV2":
                        spc.DisplayMetV2(sPageName, parentElement, BlockNo);
                        break;
                    case "DisplayOperatingStatusMetV2":
                        spc.DisplayOperatingState(sPageName, parentElement, BlockNo);
                        break;
                    case "DisplayBar3L":
                        spc.DisplayBar3L(sPageName, parentElement, BlockNo);
                        break;
                    case "DisplayPoint":
                        spc.DisplayPoint(sPageName, parentElement, BlockNo);
                        break;
                    case "DisplayBar2L":
                        spc.DisplayBar2L(sPageName, parentElement, BlockNo);
                        break;
                    case "DisplayPuls42":
                        spc.DisplayPuls42(sPageName, parentElement, BlockNo);
                        break;
                    case "PlicsMobile2MstPageApp":
                        spc.PlicsMobile2MstPageApp(sPageName, parentElement, BlockNo);
                        break;
                    // Unrecognised page names add nothing and return -1, which lets the caller
                    // tell them apart from the pages that deliberately return 0.
                    default:
                        result = -1;
                        break;
                }
            }
            catch (Exception ex)
            {
                // Only the message is traced. The method still returns normally, with result
                // holding whatever was set before the exception, usually 1.
                Trace.WriteLine("SpecialPage Exception: " + ex.Message);
            }
            return result;
        }


        /// <summary>
        /// Linearisierungstabelle anzeigen
        /// </summary>
        /// <param name="sPageName"></param>
        /// <param name="parentElement"></param>
        private void Linearisierung(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // A value of -1 means no table index. It is passed as the index to the variable
            // lookups below and selects the generic header text.
            int linType = -1;
            DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            // For example, BlockNo 2 gives "LinearizationCurve2", while 0 or a negative block
            // gives "LinearizationCurve". The same name is used for the Image element and for the
            // generated picture.
            string sGraphicName = "LinearizationCurve" + ((BlockNo > 0) ? BlockNo.ToString() : string.Empty);

            // The plain variable name is looked up first. The Fb-prefixed name is used only when
            // the first one does not exist for this block.
            InstanceVariable linType1Var = VariablesAccess.GetInstanceVariable("LinearisationTypeSel", BlockNo);
            if (linType1Var == null)
            {
                linType1Var = VariablesAccess.GetInstanceVariable("FbLinearisationTypeSel", BlockNo);
            }
            // Without either variable the method adds nothing to parentElement.
            if (linType1Var != null)
            {
                linType = linType1Var.ValueInt;

                // Only selection values of 128 and above lead to a user table being documented.
                // Lower values leave the page empty.
                if (linType >= 128)
                {
                    // A negative block number resets linType to -1. The table lookups then use
                    // index -1, and the header shows text 4204 instead of the numbered text 6007.
                    if (BlockNo < 0)
                        linType = -1;
                    // The selection value itself serves as the index for LinTabX. The same index
                    // is reused below for the visibility, synchronisation and array lookups.
                    InstanceVariable linTabXVar = VariablesAccess.GetInstanceVariable("LinTabX", linType);
                    string sLinTabX = linTabXVar.ValueStr;

                    // The scaled column and its values are produced only when the raw table string
                    // ends with the "<Scaled/>" marker.
                    bool bWithScaledValues = sLinTabX.EndsWith("<Scaled/>");

                    DtmMethodArgument methodArg = new DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);

                    // The defaults 0 and 100 give a scale of 1 and an offset of 0, so the scaled
                    // values equal the linearised percent unless a branch below changes them.
                    double dblLinScaledTop = 0;
                    double dblLinScaledBottom = 100;
                    int iLinScaledUnitNum = 0;
                    bool isUserLinScaling = true;




                    string scaledTopUnitTxt = "%";
                    string scaledTopAbbreviationText = "Lin %";
                    string formatStringScaled = "0.000";
                    string formatStringUnit = "0.000";

                    double fltScale;
                    double fltOffset;
                    UnitList units;
                    string strUnit;
                    SXmlElement parameterElement;
                    SXmlElement tableElement;
                    SXmlElement graphic1Element;
                    InstanceVariableArray linVarTop;
                    InstanceVariableArray linVarBottom;
                    double[] FloatLinTabTop;
                    double[] FloatLinTabBottom;

                    string linTabTop;
                    string linTabBottom;

                    ViewSettings settings;
                    Color plotBackgroundColor;

                    ZalvarenSubDeviceId zalvarenSubDeviceId;
                    int linearisationCurveLength;
                    // Flex devices of the P3 platform compute the scaled range from the adjustment
                    // and vessel data. All other devices ask their function set for the scaled 0 %
                    // and 100 % values.
                    if (functions is P3Functions && P3Functions.IsFlex(context.DeviceTypeId))
                    {
                        LinTabManager linTabManager = new LinTabManager();
                        double adjDist0 = 0;
                        double adjDist100 = 100;

                        P3Functions p3Functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(methodArg.Context.FunctionNameSpace);
                        // Converts the physical adjustment into percent calibration points. The
                        // results are written into adjDist0 and adjDist100, which start at 0
                        // and 100.
                        DtmMethodsBase.NormalizePhysAdjTo100Percent(
                            devData.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl,
                            devData.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl,
                            devData.GetVariable("Level_AdjustmentData_MinPercentValue").ValueDbl,
                            devData.GetVariable("Level_AdjustmentData_MaxPercentValue").ValueDbl,
                            ref adjDist0, ref adjDist100);

                        // The percent calibration points from the normalisation above, together
                        // with scaling and vessel geometry, configure the manager before any table
                        // points are added.
                        linTabManager.AdjDist0 = (float)adjDist0;
                        linTabManager.AdjDist100 = (float)adjDist100;
                        linTabManager.Scale0 = (float)devData.GetVariable(p3Functions.GetParNameMinScale(methodArg)).ValueDbl;
                        linTabManager.Scale100 = (float)devData.GetVariable(p3Functions.GetParNameMaxScale(methodArg)).ValueDbl;
                        linTabManager.SocketH = (float)devData.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
                        linTabManager.VesselH = (float)devData.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;

                        InstanceVariableArray linTabVectorTop = (InstanceVariableArray)devData.GetVariable("LinTabX");
                        InstanceVariableArray linTabVectorBottom = (InstanceVariableArray)devData.GetVariable("LinTabY");

                        // Points are copied in order up to and including the first X value of 100
                        // or more. Y is indexed in parallel, so LinTabY needs at least as many
                        // entries as LinTabX up to that point.
                        for (int i = 0; i < linTabVectorTop.Variables.Count; i++)
                        {
                            float fltLinTabTop = (float)(linTabVectorTop.Variables[i]).ValueDbl;
                            float fltLinTabBtm = (float)(linTabVectorBottom.Variables[i]).ValueDbl;
                            linTabManager.InitPercentTablePoint(fltLinTabTop, fltLinTabBtm, i);
                            if (fltLinTabTop >= 100)
                            {
                                break;
                            }
                        }

                        // The manager converts 0 % and 100 % into displayed scaled values. These
                        // become the offset, stored in dblLinScaledTop, and the 100 % value,
                        // stored in dblLinScaledBottom, for the scale calculation below.
                        float linTabScaled0Top = linTabManager.GetDisplayedScaled(0.0f);
                        float linTabScaled100Top = linTabManager.GetDisplayedScaled(100.0f);

                        dblLinScaledTop = linTabScaled0Top;
                        dblLinScaledBottom = linTabScaled100Top;
                        iLinScaledUnitNum = devData.GetVariable(p3Functions.GetParNameScalingUnit(methodArg)).ValueInt;

                        // Flex devices get dictionary texts with a percent unit for the two
                        // percent columns instead of the plain defaults.
                        scaledTopUnitTxt = dictionary.Text("78") + " [%]";
                        scaledTopAbbreviationText = dictionary.Text("2610") + " [%]";
                        // The number of decimals comes from the FormatInfo property of LinTabX,
                        // defaulting to 3, so 3 yields the format "0.000". The scaled column gets
                        // its own decimal count from the device's scaling format parameter.
                        formatStringScaled = "0." + new string('0', (int)paramList.Items.GetItemByName("LinTabX").GetPropertyValue("FormatInfo", 3));
                        formatStringUnit = "0." + new string('0',
                            devData.GetVariable(p3Functions.GetParNameScalingFormat(methodArg)).ValueInt);
                    }
                    else
                    {
                        // The function set fills the two scaled values and the unit number by
                        // reference. The same decimals are then used for both the percent and the
                        // scaled columns.
                        isUserLinScaling = functions.Scaled0And100PercentValues(methodArg, ref dblLinScaledTop, ref dblLinScaledBottom, ref iLinScaledUnitNum);
                        formatStringScaled = "0." + new string('0', (int)paramList.Items.GetItemByName("LinTabX").GetPropertyValue("FormatInfo", 3));
                        formatStringUnit = formatStringScaled;
                    }
                    // Maps linearised percent linearly onto the scaled range. For example, 0 at 0
                    // % and 500 at 100 % give a scale of 5 and an offset of 0, so 40 % becomes
                    // 200.
                    fltScale = (dblLinScaledBottom - dblLinScaledTop) / 100.0;
                    fltOffset = dblLinScaledTop;
                    units = new UnitList(UnitList.ProductType.PT_DEFAULT);
                    // The unit number is turned into a unit string. An empty string later drops
                    // the bracketed unit from the scaled column header.
                    strUnit = units.Unit(iLinScaledUnitNum);

                    parameterElement = new SXmlElement("Parameter");
                    Documentation.AddAttribute("Name", "LinTab", parameterElement);
                    // For a user table the header shows its number as the selection minus 127, so
                    // 128 gives "1" and 130 gives "3".
                    if (linType != -1)
                        Documentation.AddAttribute("Text", dictionary.Text("6007", (linType1Var.ValueInt - 127).ToString()), parameterElement);
                    else
                        Documentation.AddAttribute("Text", dictionary.Text("4204"), parameterElement);
                    // Visibility and synchronisation are taken from the LinTabX variable at the
                    // same index as the table values.
                    Documentation.AddAttribute("Visible", VariablesAccess.IsVisible("LinTabX", linType).ToString(), parameterElement);
                    Documentation.AddAttribute("Synchronized", VariablesAccess.IsSyncronized("LinTabX", linType).ToString(), parameterElement);

                    tableElement = new SXmlElement("Table");
                    Documentation.AddAttribute("Name", "LinTab", tableElement);
                    Documentation.AddAttribute("Visible", true.ToString(), tableElement);

                    // The four columns are filled point by point in the loop below and attached to
                    // the table only afterwards.
                    SXmlElement column1 = new SXmlElement("Column");
                    Documentation.AddAttribute("Name", "Numbers", column1);
                    Documentation.AddAttribute("Text", "ID", column1);

                    SXmlElement column2 = new SXmlElement("Column");
                    Documentation.AddAttribute("Name", "Percent", column2);
                    Documentation.AddAttribute("Text", scaledTopUnitTxt, column2);

                    SXmlElement column3 = new SXmlElement("Column");
                    Documentation.AddAttribute("Name", "LinPercent", column3);
                    Documentation.AddAttribute("Text", scaledTopAbbreviationText, column3);

                    SXmlElement column4 = new SXmlElement("Column");
                    Documentation.AddAttribute("Name", "Scaled", column4);
                    if (strUnit != "")
                        Documentation.AddAttribute("Text", dictionary.Text("10") + " [" + strUnit + "]", column4);
                    else
                        Documentation.AddAttribute("Text", dictionary.Text("10"), column4);

                    //singlevalue auslesen
                    linVarTop = VariablesAccess.GetInstanceVariable("LinTabX", linType) as InstanceVariableArray;
                    // Both arrays are sized to the full vector length. Entries after the point
                    // that ends the loop stay 0.
                    linVarBottom = VariablesAccess.GetInstanceVariable("LinTabY", linType) as InstanceVariableArray;
                    FloatLinTabTop = new double[linVarTop.Variables.Count];
                    FloatLinTabBottom = new double[linVarBottom.Variables.Count];
                    // The loop also indexes linVarBottom with i, so the Y vector must be at least
                    // as long as the X vector up to the terminating point.
                    for (int i = 0; i < linVarTop.Variables.Count; i++)
                    {
                        linTabTop = linVarTop.Variables[i].ValueStr;
                        // The string value is parsed and reformatted, so the table shows the
                        // configured number of decimals, for example "12.5" becomes "12.500".
                        linTabTop = DtmMethodsBase.DoubleParse(linTabTop).ToString(formatStringScaled);

                        linTabBottom = linVarBottom.Variables[i].ValueStr;
                        linTabBottom = DtmMethodsBase.DoubleParse(linTabBottom).ToString(formatStringScaled);

                        AddParameter("LinTabX_" + (i + 1), (i + 1).ToString(), linTabTop, column2);
                        AddParameter("LinTabY_" + (i + 1), (i + 1).ToString(), linTabBottom, column3);
                        // Every row gets a one-based ID, and the same number is used in the
                        // parameter names, such as LinTabX_1 and Number_1.
                        AddParameter("Number_" + (i + 1), (i + 1).ToString(), (i + 1).ToString(), column1);

                        if (bWithScaledValues)
                        {
                            // The scaled value is computed from the already rounded Y text, not
                            // the raw value. For example, 12.3456 becomes "12.346", and with scale
                            // 5 and offset 0 that gives "61.730".
                            string linTabScaled = ((DtmMethodsBase.DoubleParse(linTabBottom) * fltScale) + fltOffset).ToString(formatStringUnit);
                            AddParameter("Scaled_" + (i + 1), (i + 1).ToString(), linTabScaled, column4);
                        }
                        // The unformatted doubles are kept separately as the data for the curve
                        // image.
                        FloatLinTabTop[i] = ((linVarTop.Variables[i])).ValueDbl;
                        FloatLinTabBottom[i] = ((linVarBottom.Variables[i])).ValueDbl;

                        // Setting i to Count ends the loop after the current row, so the point
                        // that reaches 100 is still included in the table and in the arrays.
                        if (((linVarTop.Variables[i])).ValueDbl >= 100.0)
                            i = linVarTop.Variables.Count; //die Zählvariable freiwillig hochsetzen
                    }

                    // Columns are attached in a fixed order: ID, percent, linearised percent and,
                    // only with the scaled marker, the scaled column. The scaled parameters are
                    // added only in that case as well.
                    tableElement.AddElement(column1);
                    tableElement.AddElement(column2);
                    tableElement.AddElement(column3);
                    if (bWithScaledValues)
                        tableElement.AddElement(column4);

                    parameterElement.AddElement(tableElement);

                    parentElement.AddElement(parameterElement);

                    // A second parameter holds the curve image. Its Image element carries the same
                    // name as the generated picture, so the two can be matched.
                    parameterElement = new SXmlElement("Parameter");
                    Documentation.AddAttribute("Name", sPageName + "_Curve", parameterElement);
                    Documentation.AddAttribute("Text", dictionary.Text("3343"), parameterElement);
                    Documentation.AddAttribute("Visible", true.ToString(), parameterElement);
                    Documentation.AddAttribute("Synchronized", true.ToString(), parameterElement);

                    graphic1Element = new SXmlElement("Image");
                    Documentation.AddAttribute("Name", sGraphicName, graphic1Element);

                    parameterElement.AddElement(graphic1Element);

                    parentElement.AddElement(parameterElement);
                    #region graphic creation



                    // Makes sure the shared image list exists before any picture is generated.
                    if (images == null)
                        images = new List<Picture>();

                    // The view settings are read from the file under the DTM path on every call of
                    // this page.
                    settings = ViewSettings.LoadFromFile(context.DtmPath + @"\xml\ViewSettings.xml");

                    plotBackgroundColor = settings.LinearisationBackgroundColorStandard;

                    zalvarenSubDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);

                    // P3 flow devices use the neutral linearisation background colour instead of
                    // the standard one.
                    if (zalvarenSubDeviceId.Plattform == "P3" && zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Flow)
                    {
                        plotBackgroundColor = settings.LinearisationBackgroundColorNeutral;
                    }

                    // Both axes are cut to the same point count, so the X and Y arrays passed to
                    // the picture always have equal length.
                    linearisationCurveLength = GetPointsCount(FloatLinTabTop);

                    // The curve is rendered through the current PictureGenerator delegate under
                    // sGraphicName, which matches the Image element added above.
                    GenerateLinPicture(PictureGenerator, new LinearisationCurveDto()
                    {
                        XAxisText = scaledTopUnitTxt,
                        XAxisValues = FloatLinTabTop.Take(linearisationCurveLength).ToArray(),
                        YAxisText = scaledTopAbbreviationText,
                        YAxisValues = FloatLinTabBottom.Take(linearisationCurveLength).ToArray(),
                    }, sGraphicName);
                    #endregion

                    // When the tank documentation variables are present, they take precedence over
                    // any definition serialised in the LinTabX string.
                    if (methodArg.Variables.Exists("LinearizationDocu_01"))
                    {
                        // A null result means no tank could be built from the variables, and no
                        // table is added.
                        TankDefinitionBase tankDefinition = TankDefinitionBase.GetTankFromVariables(methodArg.Variables, true, methodArg.Context);
                        if (tankDefinition != null)
                        {
                            // The definition is calculated before its table is built from it.
                            tankDefinition.Calculate();
                            tableElement = LinTabTankDefinition(tankDefinition, BlockNo);
                            parentElement.AddElement(tableElement);
                        }
                    }
                    else if (sLinTabX.StartsWith("<"))
                    {
                        LinCurveDefinition linDef = LinCurveDefinition.DeSerialize(sLinTabX);
                        if (linDef != null)
                        {
                            // An Mcert definition is documented from the separately stored Mcert
                            // data, not from the curve definition itself. Nothing is added if that
                            // data cannot be read.
                            if (linDef.TypeId == "ZALVAREN.EddDtmSuite.Runtime.Tank.TankDefinitionMcert")
                            {
                                McertDataStorage mcertData;
                                McertDataStorage.Read(methodArg, out mcertData);
                                if (mcertData != null)
                                {
                                    tableElement = this.LinTabMcertDefinition(mcertData, methodArg);
                                    parentElement.AddElement(tableElement);
                                }
                            }
                            else
                            {
                                // Every other definition type goes to the generic table builder
                                // together with the block number.
                                tableElement = LinTabTankDefinition(linDef, BlockNo);
                                parentElement.AddElement(tableElement);
                            }
                        }
                    }
                }
            }
        }
    }
}
