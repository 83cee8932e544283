/*
 * Builds a trend recording of device measured values and appends timestamped rows to it. SetEnv
 * hands the device data, parameters, context and text dictionary to the manager and to its single
 * AppTrend file. CreateTrend then opens a new file, asks P3Functions.MeasValueList for the
 * measured-value list and turns each entry into one column: a value entry, a ColEntry entry and a
 * MenuEntry entry, all in parallel lists that share one index. UpdateTrend reads the _mwList kept
 * by CreateTrend, matches incoming MeasurementValue objects by ID against the column names and
 * adds one row with quality flags and state texts. CreateTrend must therefore run before
 * UpdateTrend, and SetEnv before both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.CrossPlatformPlugins;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using Zalvaren.App.Logging;
using ArrayList = ZALVAREN.EddDtmSuite.Runtime.ArrayList;

namespace ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording
{
    /// <summary>
    /// Holds one AppTrend and the measured-value list it was built from. Column layout is fixed
    /// when the trend is created and is later addressed purely by list index.
    /// </summary>
    public class AppTrendManager
    {
        /// <summary>
        /// Created once in the constructor and kept for the object's lifetime. It is cast to
        /// TrendFileBase to set its environment and path, and read through GetValue to reach the
        /// DtmTrendData whose parallel lists are filled here.
        /// </summary>
        private AppTrend _trendFile;
        /// <summary>
        /// Starts true and is cleared as the first step of CreateTrend.
        /// </summary>
        private bool _firstUpload;
        /// <summary>
        /// True after the constructor and after CreateTrend writes a header; UpdateTrend sets it
        /// false once a row has been passed on.
        /// </summary>
        private bool _emptyFile;
        /// <summary>
        /// Set true in the constructor and again at the end of a successful CreateTrend.
        /// </summary>
        private bool _loadUnits;
        /// <summary>
        /// Set by CreateTrend. Whether Blocks is null selects the layout in both CreateTrend and
        /// UpdateTrend, and UpdateTrend writes each item's latest value and unit text back into it.
        /// </summary>
        private MvItemInfoList _mwList;
        /// <summary>
        /// Item count of the flat measured-value list, status items included; UpdateTrend
        /// resynchronises it when the list size differs.
        /// </summary>
        private int _nrOfMeasValues;
        /// <summary>
        /// Resolved from the IoC container in the constructor; here it only records exceptions
        /// raised while building a trend.
        /// </summary>
        IAppEventLogger _logger;
        /// <summary>
        /// Set true in the constructor and again by CreateTrend once the column lists are built.
        /// </summary>
        bool _newTrend;
        bool _waitForFirstTimeWithSerialNumber;

        public InstanceVariables DevData { get; set; }
        public TextProvider Dictionary { get; set; }
        public DtmContext Context { get; set; }
        public Parameters ParameterList { get; set; }

        /// <summary>
        /// Column names of the current trend, in the order CreateTrend appended them, so index n
        /// matches column n of the other lists. Every name added by CreateTrend is a string, so the
        /// cast succeeds. ToList returns a new list, so changes to it do not reach the trend.
        /// </summary>
        public List<string> MeasurementParameters
        {
            get
            {
                // GetValue hands back the trend data object; the as-cast yields null when that
                // object is not a DtmTrendData.
                TrendData trendData;
                _trendFile.GetValue(out trendData);
                var dtmTrendData = trendData as DtmTrendData;
                return dtmTrendData.alName.Cast<string>().ToList();
            }
        }

        /// <summary>
        /// Puts every flag into its "nothing recorded yet" state. The environment properties stay
        /// unset until SetEnv is called.
        /// </summary>
        public AppTrendManager()
        {
            _trendFile = new AppTrend();
            _newTrend = true;
            _waitForFirstTimeWithSerialNumber = true;
            _emptyFile = true;
            _loadUnits = true;
            _firstUpload = true;
            _nrOfMeasValues = 0;
            // Logger comes from the service locator, so one must be registered before an instance
            // is constructed.
            _logger = Ioc.Current.GetInstance<IAppEventLogger>();
        }

        /// <summary>
        /// Must be called before CreateTrend and UpdateTrend, which read DevData, Context,
        /// Dictionary and ParameterList. The same objects are also copied into the trend file, so
        /// the file and this manager look at one device state. Being virtual, a subclass can
        /// replace this wiring.
        /// </summary>
        public virtual void SetEnv(InstanceVariables devData, Parameters parameterList, DtmContext context, TextProvider dictionary)
        {
            DevData = devData;
            Dictionary = dictionary;
            Context = context;
            ParameterList = parameterList;
            ((TrendFileBase)_trendFile).Dictionary = dictionary;
            ((TrendFileBase)_trendFile).Context = context;
            ((TrendFileBase)_trendFile).DevData = devData;
        }

        /// <summary>
        /// Splits the given full path into directory and file name for the trend file, closes
        /// whatever file was open and starts a new one, then fills the header fields and column
        /// lists. The column layout depends on whether the measured-value list comes back grouped
        /// into blocks or as flat items. Any exception inside the try block is logged and not
        /// rethrown, so the caller gets no error signal.
        /// </summary>
        public void CreateTrend(string fileName)
        {
            // Cleared before anything else, so the flag is already false even when the method
            // later returns early or fails.
            _firstUpload = false;
            ((TrendFileBase)_trendFile).Filepath = System.IO.Path.GetDirectoryName(fileName);
            ((TrendFileBase)_trendFile).Filename = System.IO.Path.GetFileName(fileName);
            ((TrendFileBase)_trendFile).CloseFile();
            ((TrendFileBase)_trendFile).NewFile();

            // Fetched after NewFile so the header and column lists are written into the data of
            // the file just started.
            TrendData trendData;
            _trendFile.GetValue(out trendData);
            var dtmTrendData = trendData as DtmTrendData;
            try
            {
                // Application version comes from IInfoService, not from the device.
                dtmTrendData.deviceTrendInfo.DtmVersion = Ioc.Current.GetInstance<IInfoService>().AppVersionName;
                dtmTrendData.trendSensorInfo.DeviceName = DevData.GetVariable("DeviceName").ValueStr;
                dtmTrendData.trendSensorInfo.DeviceTypeNo = DevData.GetVariable("SubDeviceType").ValueStr;
                dtmTrendData.trendSensorInfo.SerialNumber = DevData.GetVariable("Serialnumber").ValueStr;
                // The function set is looked up by the context's namespace and cast to
                // P3Functions. It supplies both the ASCII serial check and the measured-value
                // list.
                var functions = DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace) as P3Functions;
                // Argument bundle passed to MeasValueList. It carries the current device data,
                // context, dictionary and parameters, with 0 as the fourth value.
                var methodArgument = new DtmMethodArgument(DevData, Context, Dictionary, 0, ParameterList);
                // The ASCII serial number is only read when the device function set reports it is
                // available; otherwise that header field is left as it was.
                if (functions.SerialnumberAsciiAvailable())
                    dtmTrendData.trendSensorInfo.SerialNumberAscii = DevData.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr;
                dtmTrendData.trendSensorInfo.Tag = DevData.GetVariable("DeviceTag").ValueStr;
                dtmTrendData.trendSensorInfo.UnitTableSelection = Context.TypeData.UnitTableSelection;
                // The returned list is kept in _mwList because UpdateTrend walks the same items
                // later.
                _mwList = functions.MeasValueList(methodArgument);
                // With no list, the method leaves before the flags are reset and before
                // CreateFileHeader, so no header is written for this file.
                if (_mwList == null)
                    return;

                // Grouped layout: blocks whose names start with "mst" become parent menu entries
                // with their values as children; blocks starting with "ab" add one column each;
                // blocks of any other name are skipped.
                if (_mwList.Blocks != null)
                {
                    // y1 is the 1-based column id shared by ColEntry.alId and MenuEntry.alValueId,
                    // and y2 is the 0-based column index stored in MenuEntry.alIndexOfCol. Both
                    // advance once per column, so after three columns y1 is 4 and y2 is 3.
                    var y1 = 1;
                    var y2 = 0;
                    // parentPosition is the MenuEntry index of the latest mst parent. mstNr is its
                    // number; both carry over to the blocks that follow it.
                    int parentPosition = -1;
                    int mstNr = 0;

                    foreach (MvItemInfoList block in _mwList.Blocks)
                    {
                        // The prefix test is case-insensitive. The number is parsed from the fifth
                        // character onward, so a block named "mst_3" yields mstNr 3.
                        if (block.Name.ToLower().StartsWith("mst"))
                        {
                            mstNr = DtmMethodsBase.IntParse(block.Name.Substring(4));
                            // Parent row for the mst block: it has no column (alIndexOfCol -1) and
                            // no parent (-1). Its own index is kept in parentPosition so the
                            // children below can point back to it.
                            dtmTrendData.MenuEntry.alIsParent.Add(true);
                            dtmTrendData.MenuEntry.alParentPosition.Add(-1);
                            parentPosition = dtmTrendData.MenuEntry.alParentPosition.Count - 1;
                            dtmTrendData.MenuEntry.alValueId.Add("");
                            dtmTrendData.MenuEntry.alStatusId.Add("");
                            dtmTrendData.MenuEntry.alText.Add("");
                            dtmTrendData.MenuEntry.alTextId.Add("6123");
                            dtmTrendData.MenuEntry.alMstNr.Add("0");
                            dtmTrendData.MenuEntry.alTypeNr.Add(mstNr.ToString());
                            dtmTrendData.MenuEntry.alIndexOfCol.Add(-1);
                            dtmTrendData.MenuEntry.alUserVisibility.Add(true);

                            // Each item of the mst block becomes a column, except items whose name
                            // ends in "status", compared case-insensitively.
                            for (int x = 0; x < block.Items.Count; x++)
                            {
                                MvItemInfo blockMI = block.Items[x];
                                if (!((MvItemInfoList)blockMI).Name.ToLower().EndsWith("status"))
                                {
                                    string legendEntryText = "";
                                    string unitText = "";
                                    string mid = ((MvItemInfoList)blockMI).Name;
                                    bool userVisibility = true;
                                    // Default range 0 to 1 is kept whenever the device variable
                                    // for a bound is missing.
                                    double min_temp = 0;
                                    double max_temp = 1;
                                    // Range bounds come from function-block variables indexed by
                                    // mstNr. Each bound is only overwritten when its variable
                                    // exists, and the legend text id depends on the value kind.
                                    switch (mid)
                                    {
                                        case "MW_phys":
                                            if (DevData.GetVariable("FbAdjustMinPhysical", "FB", mstNr) != null)
                                                min_temp = DevData.GetVariable("FbAdjustMinPhysical", "FB", mstNr).ValueDbl;
                                            if (DevData.GetVariable("FbAdjustMaxPhysical", "FB", mstNr) != null)
                                                max_temp = DevData.GetVariable("FbAdjustMaxPhysical", "FB", mstNr).ValueDbl;
                                            legendEntryText = "3804";
                                            break;
                                        case "MW_skal":
                                            if (DevData.GetVariable("FbScalingMin", "FB", mstNr) != null)
                                                min_temp = DevData.GetVariable("FbScalingMin", "FB", mstNr).ValueDbl;
                                            if (DevData.GetVariable("FbScalingMax", "FB", mstNr) != null)
                                                max_temp = DevData.GetVariable("FbScalingMax", "FB", mstNr).ValueDbl;
                                            legendEntryText = "10";
                                            break;
                                        // Percent values start from 0 to 100, so a missing
                                        // adjustment variable still gives a full percent scale.
                                        case "MW_proz":
                                            min_temp = 0;
                                            max_temp = 100;
                                            if (DevData.GetVariable("FbAdjustMinPercent", "FB", mstNr) != null)
                                                min_temp = DevData.GetVariable("FbAdjustMinPercent", "FB", mstNr).ValueDbl;
                                            if (DevData.GetVariable("FbAdjustMaxPercent", "FB", mstNr) != null)
                                                max_temp = DevData.GetVariable("FbAdjustMaxPercent", "FB", mstNr).ValueDbl;
                                            legendEntryText = "9";
                                            break;
                                        case "MW_linproz":
                                            min_temp = 0;
                                            max_temp = 100;
                                            if (DevData.GetVariable("FbAdjustMinPercent", "FB", mstNr) != null)
                                                min_temp = DevData.GetVariable("FbAdjustMinPercent", "FB", mstNr).ValueDbl;
                                            if (DevData.GetVariable("FbAdjustMaxPercent", "FB", mstNr) != null)
                                                max_temp = DevData.GetVariable("FbAdjustMaxPercent", "FB", mstNr).ValueDbl;
                                            legendEntryText = "11";
                                            break;
                                        // Switching values use a fixed 0 to 1 range and also get a
                                        // fixed unit id, unlike the other kinds, whose unit text
                                        // stays empty.
                                        case "MW_schalt":
                                            min_temp = 0;
                                            max_temp = 1;
                                            unitText = "1100";
                                            legendEntryText = "7315";
                                            break;
                                        // Unknown item names read the percent adjustment variables
                                        // but keep the 0 to 1 default when those are absent, and
                                        // get no legend id.
                                        default:
                                            if (DevData.GetVariable("FbAdjustMinPercent", "FB", mstNr) != null)
                                                min_temp = DevData.GetVariable("FbAdjustMinPercent", "FB", mstNr).ValueDbl;
                                            if (DevData.GetVariable("FbAdjustMaxPercent", "FB", mstNr) != null)
                                                max_temp = DevData.GetVariable("FbAdjustMaxPercent", "FB", mstNr).ValueDbl;
                                            legendEntryText = "";
                                            break;
                                    }

                                    // A non-empty label overrides the legend id with the key of
                                    // the first dictionary match. When nothing matches, the id
                                    // chosen in the switch stays.
                                    if (((MvItemInfoList)blockMI).Label != "")
                                    {
                                        ArrayList columnHeader = Dictionary.Search(((MvItemInfoList)blockMI).Label, true, true);
                                        if (columnHeader.Count > 0)
                                            legendEntryText = ((DictionaryEntry)columnHeader[0]).Key.ToString();
                                    }

                                    // Bounds are stored ordered, so reversed device settings still
                                    // give min less than or equal to max. For example, min 5 and
                                    // max 2 are stored as 2 and 5.
                                    dtmTrendData.alMinValue.Add(min_temp <= max_temp ? min_temp : max_temp);
                                    dtmTrendData.alMaxValue.Add(min_temp <= max_temp ? max_temp : min_temp);
                                    // Every value list receives exactly one entry per column here.
                                    // UpdateTrend uses the index of a name in alName to address
                                    // the same column in all the other lists, so the lists must
                                    // stay the same length.
                                    dtmTrendData.alValueName.Add(legendEntryText);
                                    dtmTrendData.alValueNameNr.Add("");
                                    dtmTrendData.alParentName.Add("6123");
                                    dtmTrendData.alParentNameNr.Add(mstNr.ToString());
                                    dtmTrendData.alValueUnits.Add(unitText);
                                    dtmTrendData.alValueUnitStrings.Add("");
                                    // Column name is the block name followed by the item name,
                                    // e.g. "mst_3" and "MW_phys" give "mst_3MW_phys". These names
                                    // are what UpdateTrend's IndexOf lookup searches.
                                    dtmTrendData.alName.Add(block.Name + ((MvItemInfoList)blockMI).Name);
                                    dtmTrendData.alFormat.Add(3);
                                    dtmTrendData.alUserVisibility.Add(userVisibility);

                                    // The column id equals the alValueId given to the matching
                                    // menu entry below, which ties the two together.
                                    dtmTrendData.ColEntry.alId.Add(y1.ToString());
                                    dtmTrendData.ColEntry.alColType.Add("skal");
                                    dtmTrendData.ColEntry.alFbNr.Add(mstNr.ToString());
                                    dtmTrendData.ColEntry.alMmessGr.Add("");
                                    dtmTrendData.ColEntry.alVisibleUnit.Add(unitText);
                                    dtmTrendData.ColEntry.alStorageUnit.Add(unitText);
                                    dtmTrendData.ColEntry.alUnitString.Add("");
                                    dtmTrendData.ColEntry.alFormatDzp.Add("2");
                                    // Scale limits are read back from the entries just appended,
                                    // so they reflect the ordered values, not the raw ones.
                                    dtmTrendData.ColEntry.alScaleMin.Add(dtmTrendData.alMinValue[dtmTrendData.alMinValue.Count - 1].ToString());
                                    dtmTrendData.ColEntry.alScaleMax.Add(dtmTrendData.alMaxValue[dtmTrendData.alMaxValue.Count - 1].ToString());
                                    dtmTrendData.ColEntry.alBlockNr.Add("");
                                    dtmTrendData.ColEntry.alTypeId.Add("");
                                    dtmTrendData.ColEntry.alTypeIdNr.Add("");

                                    // Post-increment gives this entry the current index; the first
                                    // column gets 0 and y2 then becomes 1.
                                    dtmTrendData.MenuEntry.alIndexOfCol.Add(y2++);
                                    dtmTrendData.MenuEntry.alIsParent.Add(false);
                                    // Child entries point to the most recent mst parent entry.
                                    dtmTrendData.MenuEntry.alParentPosition.Add(parentPosition);
                                    dtmTrendData.MenuEntry.alValueId.Add(y1.ToString());
                                    dtmTrendData.MenuEntry.alText.Add("");
                                    dtmTrendData.MenuEntry.alTextId.Add(legendEntryText);
                                    dtmTrendData.MenuEntry.alMstNr.Add(mstNr.ToString());
                                    dtmTrendData.MenuEntry.alTypeNr.Add("");
                                    dtmTrendData.MenuEntry.alUserVisibility.Add(userVisibility);
                                    y1++;
                                }
                            }
                        }
                        else if (block.Name.ToLower().StartsWith("ab"))
                        {
                            if (block.Items.Count > 0)
                            {
                                string legendEntryText = "";
                                string adpUnitText = "";
                                string unitText = "";
                                double min_temp;
                                double max_temp;
                                // Range, legend id and unit depend on the block's content type.
                                // Current gets 0 to 20 with the text unit "mA"; Relais gets 0 to
                                // 1; anything else gets 0 to 100 with no legend or unit.
                                switch (block.ContentType)
                                {
                                    case "Current":
                                        min_temp = 0;
                                        max_temp = 20;
                                        legendEntryText = "18";
                                        unitText = "39";
                                        adpUnitText = "mA";
                                        break;
                                    case "Relais":
                                        min_temp = 0;
                                        max_temp = 1;
                                        legendEntryText = "6075";
                                        unitText = "1100";
                                        break;
                                    default:
                                        min_temp = 0;
                                        max_temp = 100;
                                        break;
                                }
                                // Stays hidden unless the label has a dictionary match and the
                                // label text ends with the block's item number. For example, a
                                // matched label ending in "2" with ItemNo 2 becomes visible.
                                bool userVisibility = false;
                                if (block.Label != "")
                                {
                                    ArrayList columnHeader = Dictionary.Search(block.Label, true, true);
                                    if (columnHeader.Count > 0)
                                    {
                                        legendEntryText = ((DictionaryEntry)columnHeader[0]).Key.ToString();
                                        userVisibility = block.Label.EndsWith(block.ItemNo.ToString()) == true;
                                    }
                                }

                                dtmTrendData.alMinValue.Add(min_temp <= max_temp ? min_temp : max_temp);
                                dtmTrendData.alMaxValue.Add(min_temp <= max_temp ? max_temp : min_temp);
                                dtmTrendData.alValueName.Add(legendEntryText);
                                // Visible columns get an empty name number; hidden ones carry the
                                // item number instead.
                                if (userVisibility)
                                {
                                    dtmTrendData.alValueNameNr.Add("");
                                }
                                else
                                {
                                    dtmTrendData.alValueNameNr.Add(block.ItemNo.ToString());
                                }
                                dtmTrendData.alParentName.Add("6123");
                                dtmTrendData.alParentNameNr.Add(mstNr.ToString());
                                dtmTrendData.alValueUnits.Add(unitText);
                                dtmTrendData.alValueUnitStrings.Add(adpUnitText);
                                // Named after the block plus its first item, so only that item's
                                // value can later match this column.
                                dtmTrendData.alName.Add(block.Name + ((MvItemInfoList)block.Items[0]).Name);
                                dtmTrendData.alFormat.Add(3);
                                dtmTrendData.alUserVisibility.Add(userVisibility);
                                dtmTrendData.ColEntry.alId.Add(y1.ToString());
                                dtmTrendData.ColEntry.alColType.Add("skal");
                                dtmTrendData.ColEntry.alFbNr.Add(mstNr.ToString());
                                dtmTrendData.ColEntry.alMmessGr.Add("");
                                dtmTrendData.ColEntry.alVisibleUnit.Add(unitText);
                                dtmTrendData.ColEntry.alStorageUnit.Add(unitText);
                                dtmTrendData.ColEntry.alUnitString.Add(adpUnitText);
                                dtmTrendData.ColEntry.alFormatDzp.Add("2");
                                dtmTrendData.ColEntry.alScaleMin.Add(dtmTrendData.alMinValue[dtmTrendData.alMinValue.Count - 1].ToString());
                                dtmTrendData.ColEntry.alScaleMax.Add(dtmTrendData.alMaxValue[dtmTrendData.alMaxValue.Count - 1].ToString());
                                dtmTrendData.ColEntry.alBlockNr.Add("");
                                dtmTrendData.ColEntry.alTypeId.Add("");
                                dtmTrendData.ColEntry.alTypeIdNr.Add("");
                                // These menu entries are appended in a different order from the
                                // mst branch, but each list still gets one entry. MenuEntry
                                // visibility is always true here, independent of the
                                // alUserVisibility value stored above.
                                dtmTrendData.MenuEntry.alIsParent.Add(false);
                                dtmTrendData.MenuEntry.alParentPosition.Add(parentPosition);
                                dtmTrendData.MenuEntry.alValueId.Add(y1.ToString());
                                dtmTrendData.MenuEntry.alText.Add("");
                                dtmTrendData.MenuEntry.alTextId.Add(legendEntryText);
                                dtmTrendData.MenuEntry.alMstNr.Add(mstNr.ToString());
                                dtmTrendData.MenuEntry.alTypeNr.Add(block.ItemNo.ToString());
                                dtmTrendData.MenuEntry.alIndexOfCol.Add(y2++);
                                dtmTrendData.MenuEntry.alUserVisibility.Add(true);
                                y1++;
                            }
                        }
                    }
                }
                else
                {
                    // Flat layout: columns are numbered from the same starting points as in the
                    // grouped layout. There are no parent entries.
                    var y1 = 1;
                    var y2 = 0;

                    // Every item of the flat list is visited; those whose content type is "status"
                    // (any case) are skipped. A null content type does not count as status.
                    for (int y = 0; y < _mwList.Items.Count; y++)
                    {
                        if (!(((MvItemInfoList)_mwList.Items[y]).ContentType != null && ((MvItemInfoList)_mwList.Items[y]).ContentType.ToLower() == "status"))
                        {
                            string legendEntryText = "";
                            string colType = "";
                            string mid = ((MvItemInfoList)_mwList.Items[y]).Name;
                            double min_temp = 0;
                            double max_temp = 1;
                            bool userVisibility = true;
                            // The item name picks the range source and column type ("skal", "phys"
                            // or "relais"). Each bound is overwritten only when its device
                            // variable exists. Several cases set no column type and leave it
                            // empty.
                            switch (mid)
                            {
                                case "Current":
                                case "MainCurrentValue_Value":
                                case "SecondCurrent_Value_Value":
                                    min_temp = 0;
                                    max_temp = 20;
                                    colType = "skal";
                                    break;
                                case "Distance":
                                case "Level":
                                    if (DevData.GetVariable("AdjustMinPhysical") != null)
                                        min_temp = DevData.GetVariable("AdjustMinPhysical").ValueDbl;
                                    if (DevData.GetVariable("AdjustMaxPhysical") != null)
                                        max_temp = DevData.GetVariable("AdjustMaxPhysical").ValueDbl;
                                    colType = "phys";
                                    break;
                                case "Level_PhysicalDistanceAndHeightValues_Value1":
                                case "Level_PhysicalDistanceAndHeightValues_Value2":
                                    if (DevData.GetVariable("Level_AdjustmentData_MinPhysicalValue") != null)
                                        min_temp = DevData.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl;
                                    if (DevData.GetVariable("Level_AdjustmentData_MaxPhysicalValue") != null)
                                        max_temp = DevData.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl;
                                    colType = "phys";
                                    break;
                                case "Interface_PhysicalDistanceAndHeightValues_Value1":
                                case "Interface_PhysicalDistanceAndHeightValues_Value2":
                                    if (DevData.GetVariable("Interface_AdjustmentData_MinPhysicalValue") != null)
                                        min_temp = DevData.GetVariable("Interface_AdjustmentData_MinPhysicalValue").ValueDbl;
                                    if (DevData.GetVariable("Interface_AdjustmentData_MaxPhysicalValue") != null)
                                        max_temp = DevData.GetVariable("Interface_AdjustmentData_MaxPhysicalValue").ValueDbl;
                                    colType = "phys";
                                    break;
                                case "PhysicalPressureAndHeightValues_Value1":
                                case "PhysicalPressureAndHeightValues_Value2":
                                    if (DevData.GetVariable("AdjustmentData_MinPhysicalValue") != null)
                                        min_temp = DevData.GetVariable("AdjustmentData_MinPhysicalValue").ValueDbl;
                                    if (DevData.GetVariable("AdjustmentData_MaxPhysicalValue") != null)
                                        max_temp = DevData.GetVariable("AdjustmentData_MaxPhysicalValue").ValueDbl;
                                    colType = "phys";
                                    break;
                                // Both variable pairs are tried. When both exist, MinScaledValue
                                // and MaxScaledValue win because they are read last.
                                case "Scaled":
                                    if (DevData.GetVariable("ScalingMin") != null)
                                        min_temp = DevData.GetVariable("ScalingMin").ValueDbl;
                                    if (DevData.GetVariable("ScalingMax") != null)
                                        max_temp = DevData.GetVariable("ScalingMax").ValueDbl;
                                    if (DevData.GetVariable("MinScaledValue") != null)
                                        min_temp = DevData.GetVariable("MinScaledValue").ValueDbl;
                                    if (DevData.GetVariable("MaxScaledValue") != null)
                                        max_temp = DevData.GetVariable("MaxScaledValue").ValueDbl;
                                    colType = "skal";
                                    break;
                                case "Level_ScaledValue_Value":
                                    if (DevData.GetVariable("Level_Scaling_MinScaledValue") != null)
                                        min_temp = DevData.GetVariable("Level_Scaling_MinScaledValue").ValueDbl;
                                    if (DevData.GetVariable("Level_Scaling_MaxScaledValue") != null)
                                        max_temp = DevData.GetVariable("Level_Scaling_MaxScaledValue").ValueDbl;
                                    break;
                                case "Interface_ScaledValue_Value":
                                    if (DevData.GetVariable("Interface_Scaling_MinScaledValue") != null)
                                        min_temp = DevData.GetVariable("Interface_Scaling_MinScaledValue").ValueDbl;
                                    if (DevData.GetVariable("Interface_Scaling_MaxScaledValue") != null)
                                        max_temp = DevData.GetVariable("Interface_Scaling_MaxScaledValue").ValueDbl;
                                    break;
                                case "ScaledValue_Value":
                                    if (DevData.GetVariable("Scaling_MinScaledValue") != null)
                                        min_temp = DevData.GetVariable("Scaling_MinScaledValue").ValueDbl;
                                    if (DevData.GetVariable("Scaling_MaxScaledValue") != null)
                                        max_temp = DevData.GetVariable("Scaling_MaxScaledValue").ValueDbl;
                                    break;
                                // Only the upper bound changes, so these columns run from the
                                // default 0 to 100.
                                case "Percent":
                                case "LinPercent":
                                case "Level_ProportionalValueAndLinValues_Value1":
                                case "Level_ProportionalValueAndLinValues_Value2":
                                case "Interface_ProportionalValueAndLinValues_Value1":
                                case "Interface_ProportionalValueAndLinValues_Value2":
                                case "ProportionalValueAndLinValues_Value1":
                                case "ProportionalValueAndLinValues_Value2":
                                    max_temp = 100;
                                    colType = "skal";
                                    break;
                                case "RelayOut":
                                case "SwitchingState1_Value":
                                case "SwitchingState2_Value":
                                    min_temp = 0;
                                    max_temp = 1;
                                    colType = "relais";
                                    break;
                                // This column is recorded but marked hidden, with the default
                                // range 0 to 1.
                                case "CountRateUnfiltered":
                                    colType = "skal";
                                    userVisibility = false;
                                    break;
                                case "FlowValue_Value":
                                    if (DevData.GetVariable("FlowElementCharacteristic_FlowValueMin") != null)
                                        min_temp = DevData.GetVariable("FlowElementCharacteristic_FlowValueMin").ValueDbl;
                                    if (DevData.GetVariable("FlowElementCharacteristic_FlowValueMax") != null)
                                        max_temp = DevData.GetVariable("FlowElementCharacteristic_FlowValueMax").ValueDbl;
                                    break;
                                // Fixed range 400 to 1000, with no device variable involved.
                                case "PmtVoltageActual":
                                    min_temp = 400;
                                    max_temp = 1000;
                                    break;
                                default:
                                    colType = "skal";
                                    break;
                            }
                            // Unlike the grouped layout, the label is always searched. When
                            // nothing matches, the raw label text becomes the legend.
                            ArrayList columnHeader = Dictionary.Search(((MvItemInfoList)_mwList.Items[y]).Label, true, true);
                            if (columnHeader.Count > 0)
                                legendEntryText = ((DictionaryEntry)columnHeader[0]).Key.ToString();
                            else
                                legendEntryText = ((MvItemInfoList)_mwList.Items[y]).Label;

                            dtmTrendData.alMinValue.Add(min_temp <= max_temp ? min_temp : max_temp);
                            dtmTrendData.alMaxValue.Add(min_temp <= max_temp ? max_temp : min_temp);
                            dtmTrendData.alValueName.Add(legendEntryText);
                            dtmTrendData.alValueNameNr.Add("");
                            // Flat columns have no parent name, number or unit at creation;
                            // UpdateTrend fills in the unit strings later.
                            dtmTrendData.alParentName.Add("");
                            dtmTrendData.alParentNameNr.Add("");
                            dtmTrendData.alValueUnits.Add("");
                            dtmTrendData.alName.Add(((MvItemInfoList)_mwList.Items[y]).Name);
                            dtmTrendData.alFormat.Add(3);
                            dtmTrendData.alUserVisibility.Add(userVisibility);

                            dtmTrendData.ColEntry.alId.Add(y1.ToString());
                            dtmTrendData.ColEntry.alColType.Add(colType);
                            // Every flat column carries function block number "1" and format "3".
                            dtmTrendData.ColEntry.alFbNr.Add("1");
                            dtmTrendData.ColEntry.alMmessGr.Add("");
                            dtmTrendData.ColEntry.alVisibleUnit.Add("");
                            dtmTrendData.ColEntry.alStorageUnit.Add("");
                            dtmTrendData.ColEntry.alUnitString.Add("");
                            dtmTrendData.ColEntry.alFormatDzp.Add("3");
                            dtmTrendData.ColEntry.alScaleMin.Add(dtmTrendData.alMinValue[dtmTrendData.alMinValue.Count - 1].ToString());
                            dtmTrendData.ColEntry.alScaleMax.Add(dtmTrendData.alMaxValue[dtmTrendData.alMaxValue.Count - 1].ToString());
                            dtmTrendData.ColEntry.alBlockNr.Add("");
                            dtmTrendData.ColEntry.alTypeId.Add("");
                            dtmTrendData.ColEntry.alTypeIdNr.Add("");

                            dtmTrendData.MenuEntry.alIndexOfCol.Add(y2++);
                            dtmTrendData.MenuEntry.alIsParent.Add(false);
                            // All flat menu entries sit at the top level, so their parent position
                            // is -1.
                            dtmTrendData.MenuEntry.alParentPosition.Add(-1);
                            dtmTrendData.MenuEntry.alValueId.Add(y1.ToString());
                            dtmTrendData.MenuEntry.alText.Add("");
                            dtmTrendData.MenuEntry.alTextId.Add(legendEntryText);
                            dtmTrendData.MenuEntry.alMstNr.Add("");
                            dtmTrendData.MenuEntry.alTypeNr.Add("");
                            dtmTrendData.MenuEntry.alUserVisibility.Add(userVisibility);
                            y1++;
                        }
                    }
                    // The stored count includes the skipped status items, because it is taken from
                    // Items.Count and not from the number of columns created.
                    _nrOfMeasValues = _mwList.Items.Count;
                }
                // The flags are reset and the header is written only after all column lists are
                // complete, so the header describes the final layout.
                _newTrend = true;
                _emptyFile = true;
                _trendFile.CreateFileHeader();
                _loadUnits = true;
            }
            catch (Exception e)
            {
                // The failure is logged and swallowed. Lists filled before the exception stay in
                // place, and the header and flag steps after it do not run.
                _logger.Log("Error creating trend", "AppTrendManager", e);
            }
        }

        /// <summary>
        /// Passes straight through to the trend file; UpdateTrend calls it after each row it adds.
        /// </summary>
        public void AddNewData()
        {
            _trendFile.AddNewData();
        }

        /// <summary>
        /// Turns one batch of measurement values into one trend row. Rows are only recorded for the
        /// flat layout, and only when the platform is "P3", the sub-device measuring type is
        /// undefined, or the family is "DISG1". Values are matched to columns by name. Row values
        /// default to 0.0, and quality defaults to 1 for columns that received no value.
        /// </summary>
        public void UpdateTrend(List<MeasurementValue> measurementValues)
        {
            MeasurementValue measurementValue;
            ArrayList newData = new ArrayList();
            UnitList unitList = new UnitList(Context.TypeData.UnitTableSelection);
            // Captured once at entry, so every value in the row shares this timestamp.
            DateTime today = DateTime.Now;
            bool UnitChanged = false;
            TrendData trendData;
            _trendFile.GetValue(out trendData);
            var dtmTrendData = trendData as DtmTrendData;
            // Grouped (block) layouts add no rows in this method.
            if (_mwList.Blocks == null)
            {
                var zalvarenSubDeviceId = new ZalvarenSubDeviceId(Context.DeviceTypeId);
                if (Context.Plattform == "P3" || zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.undefined || zalvarenSubDeviceId.FamilyName == "DISG1")
                {
                    // One value slot and one quality slot per column, preset to 0.0 and 1, so
                    // columns without a matching value still keep the row aligned.
                    newData = new ArrayList(dtmTrendData.alName.Count);
                    ArrayList alQuality = new ArrayList(dtmTrendData.alName.Count);
                    string namurstate = "";
                    string detailedstate = "";
                    string vegastate = "";
                    bool userVisibility = true;

                    for (int i = 0; i < dtmTrendData.alName.Count; i++)
                    {
                        newData.Add(0.0);
                        alQuality.Add(1);
                    }

                    // Keeps the stored item count in step with the current list size.
                    if (_nrOfMeasValues != _mwList.Items.Count)
                    {
                        _nrOfMeasValues = _mwList.Items.Count;
                    }

                    // Every list item is visited, including those that were not made into columns,
                    // so state items can be read and each item's text gets refreshed.
                    for (int x = 0; x < _mwList.Items.Count; x++)
                    {
                        MvItemInfo connitem = _mwList.Items[x];
                        string selValue = ((MvItemInfoList)connitem).Name;

                        // The first value whose ID equals the item name is used. Later duplicates
                        // with the same ID are ignored.
                        measurementValue = measurementValues.FirstOrDefault(item => item.ID == selValue);
                        if (measurementValue != null)
                        {
                            string newValueText = measurementValue.FormattedValue;
                            string newValueUnit = measurementValue.Unit;
                            // Suffixes are tested case-insensitively. Both "devicestate" and
                            // "vegastate" items write the same vegastate text, so if both exist
                            // the later item in list order wins.
                            if (selValue.ToLower().EndsWith("devicestate"))
                            {
                                if (newValueText != "") vegastate = newValueText; else vegastate = "";
                            }
                            else if (selValue.ToLower().EndsWith("vegastate"))
                            {
                                if (newValueText != "") vegastate = newValueText; else vegastate = "";
                            }
                            else if (selValue.ToLower().EndsWith("detailedstate"))
                            {
                                if (newValueText != "") detailedstate = newValueText; else detailedstate = "";
                            }
                            else if (selValue.ToLower().EndsWith("namurstate"))
                            {
                                if (newValueText != "") namurstate = newValueText; else namurstate = "";
                            }
                            else
                            {
                                // Position of the item among the trend columns. Items that never
                                // became a column give -1, and their value is not stored in the
                                // row.
                                int SetIdx = dtmTrendData.alName.IndexOf(selValue);
                                if (SetIdx > -1)
                                {
                                    // A unit change is only flagged when a unit was already stored
                                    // for the column and the new one differs ignoring case. On the
                                    // first update the stored string is empty, so no change is
                                    // seen. Stored "m" followed by new "ft" marks the change, and
                                    // no row is then written.
                                    string unitCode = dtmTrendData.ColEntry.alUnitString[SetIdx].ToString();
                                    if (unitCode != string.Empty && string.Compare(unitCode, newValueUnit, true) != 0)
                                    {
                                        UnitChanged = true;
                                    }

                                    // The text is parsed into the row value. A column with no
                                    // matching value keeps the preset 0.0.
                                    newData[SetIdx] = DtmMethodsBase.DoubleParse(newValueText);
                                    // Quality per column: Good gives 0. A substituted value ORs 8
                                    // into the preset 1, giving 9. Any other status gives 0x80000
                                    // in simulation and 0x8000 otherwise.
                                    switch (measurementValue.MeasurementValueStatus)
                                    {
                                        case MeasurementValue.Status.Good:
                                            alQuality[SetIdx] = 0;
                                            break;
                                        case MeasurementValue.Status.Uncertain_SubstitutedValue:
                                            alQuality[SetIdx] = (int)alQuality[SetIdx] | 8;
                                            break;
                                        default:
                                            if (Context.ConnectionState == ZALVAREN.EddDtmSuite.Runtime.DtmContext.ConnectionStates.Simulation)
                                                alQuality[SetIdx] = 0x80000;
                                            else
                                                alQuality[SetIdx] = 0x8000;
                                            break;
                                    }
                                    // The latest unit becomes the stored unit for all three unit
                                    // fields. The next call compares against it, which is how a
                                    // unit change between calls is detected.
                                    dtmTrendData.ColEntry.alVisibleUnit[SetIdx] = newValueUnit;
                                    dtmTrendData.ColEntry.alStorageUnit[SetIdx] = newValueUnit;
                                    dtmTrendData.ColEntry.alUnitString[SetIdx] = newValueUnit;

                                    string numberFormat;
                                    // Decimal places are the length of the part after the last '.'
                                    // or ','. For example "12.345" gives 3 and "1,5" gives 1,
                                    // while "12" has no separator and gives 0.
                                    string[] units = newValueText.Split('.', ',');
                                    if (units.Length > 1)
                                        numberFormat = units[units.Length - 1].Length.ToString();
                                    else
                                        numberFormat = "0";

                                    dtmTrendData.ColEntry.alFormatDzp[SetIdx] = numberFormat;
                                    dtmTrendData.alFormat[SetIdx] = DtmMethodsBase.IntParse(numberFormat);
                                }
                            }
                            // The item keeps the last received text and unit, and is blanked when
                            // no value arrived for it.
                            connitem.ValueText = newValueText;
                            connitem.UnitText = newValueUnit;
                        }
                        else
                        {
                            connitem.ValueText = "";
                            connitem.UnitText = "";
                        }
                    }

                    // A batch in which any column's unit changed adds no row, so one row never
                    // mixes values in different units.
                    if (!UnitChanged && userVisibility)
                    {
                        // The row is written only when the number of row values matches the number
                        // of column legends built by CreateTrend.
                        if (newData.Count == dtmTrendData.alValueName.Count)
                        {
                            // Milliseconds are stripped from the timestamp, so 10:15:30.742 is
                            // stored as 10:15:30.000.
                            today = today.AddMilliseconds(-today.Millisecond);

                            try
                            {
                                // Values and qualities are converted into typed arrays together
                                // with the three state texts, and added as one row.
                                dtmTrendData.AddData(today, (double[])newData.ToArray(typeof(double)), (int[])alQuality.ToArray(typeof(int)), vegastate, namurstate, detailedstate);
                            }
                            catch (Exception)
                            {
                            }

                            // The min and max values are updated from the last row held in the
                            // trend data.
                            dtmTrendData.addLastValueToMinMaxValue();
                            // Marks that the file now holds recorded data.
                            _emptyFile = false;
                            AddNewData();
                        }
                    }
                }
            }
        }
    }
}
