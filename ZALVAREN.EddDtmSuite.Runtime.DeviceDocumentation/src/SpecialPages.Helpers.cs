/*
 * Builds XML documentation content for device pages that are not produced generically, and keeps
 * the pictures for those pages up to date. GenerateEventOverviewPlicsMobile2 adds a last-update
 * parameter, then a five-column table of parameter-change events sorted newest first. AddImage
 * gets picture data from the PictureGenerator delegate and stores it in Images under a unique
 * name. AddLedRangeParameters writes the parameters of one LED colour range and then hangs its
 * page element under the parent held in PageState. labelsList, enumList and the counters are
 * static, so all SpecialPages instances share them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using DtmLibrary = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using Documentation = ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.Documentation;    // for compilation because two assemblies containing classes with the same name
using Contracts = ZALVAREN.Documentation.Contracts;
using DeviceDescription = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using SkiaSharp;
using Variables = ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    /// <summary>
    /// This class contains special functions for pages which doesn't seem to be interpretable in a generic way
    /// </summary>
    public partial class SpecialPages
    {
        /// <summary>
        /// Shared lookup state handed to every Plicsmobile2Functions label and value call, in every
        /// instance and every call.
        /// </summary>
        private static DeviceDescription.EventListLabels labelsList = new DeviceDescription.EventListLabels();
        private static DtmLibrary.SelectionLists enumList = new DtmLibrary.SelectionLists();
        private static int Id = 0;
        /// <summary>
        /// Suffix for the table parameter names, shared by all instances and never reset. The
        /// post-increment means the first table is named ErrorOverview0, the next ErrorOverview1,
        /// and so on.
        /// </summary>
        private static int iErrorOverviewCounter = 0;

        private LocalTimeEvents.UtcToLocalTimeEvent SetUtcToLocalTime = null;

        public SpecialPages(){}

        #region Generator für causes (=status group X) Ausgabe

        /// <summary>
        /// Only EventHistoryParameterItem entries become rows; entries of any other type in evh add
        /// nothing to the table. The rows are sorted by EventDateTime, newest first, before any XML
        /// rows are written.
        /// </summary>
        protected void GenerateEventOverviewPlicsMobile2(DeviceDescription.EventHistory evh, string tableHeadline,
            SXmlElement parentPage)
        {
            // A LastUpdate of 0 is shown as "--" rather than formatted as a time.
            if (evh.LastUpdate != 0)
                AddParameter("lastUpdate", dictionary.Text("nora_sId_340"), evh.LastUpdateString, parentPage);
            else
                AddParameter("lastUpdate", dictionary.Text("nora_sId_340"), "--", parentPage);

            SXmlElement tableParameter = new SXmlElement("Parameter");
            // Gives each generated table parameter a unique name, so several overview tables can
            // sit on the same page.
            Documentation.AddAttribute("Name", "ErrorOverview" + iErrorOverviewCounter++, tableParameter);
            Documentation.AddAttribute("Text", tableHeadline, tableParameter);
            Documentation.AddAttribute("Visible", "True", tableParameter);
            Documentation.AddAttribute("Synchronized", "True", tableParameter);

            // The table and its columns are built empty first, filled after sorting, and attached
            // to the page only at the end.
            SXmlElement table = new SXmlElement("Table");
            Documentation.AddAttribute("Name", "EchoDataTable", table);
            Documentation.AddAttribute("Visible", "True", table);

            SXmlElement dateTimeColumn = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "DateTime", dateTimeColumn);
            Documentation.AddAttribute("Text", dictionary.Text("tim_sId_137"), dateTimeColumn);

            SXmlElement moduleColumn = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "EventType", moduleColumn);
            Documentation.AddAttribute("Text", dictionary.Text("ben_sId_901"), moduleColumn);

            SXmlElement parameterColumn = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "EventDescr", parameterColumn);
            Documentation.AddAttribute("Text", dictionary.Text("Ben_sId_160830_150757"), parameterColumn);

            SXmlElement valueColumn = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "StatusExt", valueColumn);
            Documentation.AddAttribute("Text", dictionary.Text("Ben_sId_160824_160431"), valueColumn);

            SXmlElement oldValueColumn = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "StatusExtOld", oldValueColumn);
            Documentation.AddAttribute("Text", dictionary.Text("Ben_sId_160229_155202"), oldValueColumn);

            // Created once per call and reused for every event, so each label and value lookup
            // runs in the same context.
            Plicsmobile2Functions func = new Plicsmobile2Functions();
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, 0, paramList);

            DeviceDescription.Transactions trans = new DeviceDescription.Transactions();
            UnitList unitList = new UnitList(3);

            // Einträge in den Sortierten Tabellen anhängen
            ArrayList dateTimeList = new ArrayList();
            ArrayList moduleList = new ArrayList();
            ArrayList parameterLabelList = new ArrayList();
            ArrayList valueList = new ArrayList();
            ArrayList oldValueList = new ArrayList(); // älterer Wert bei einer Änderung
            ArrayList userNameList = new ArrayList();
            // Parallel lists: position i refers to the same event in every list. EventDateTimeList
            // holds the DateTime sort keys, and the other lists hold display strings.
            ArrayList EventDateTimeList = new ArrayList();

            for (int i = 0; i < evh.Count; i++)
            {
                String status1 = "OK";

                if (evh[i] is DeviceDescription.EventHistoryParameterItem)
                {
                    DeviceDescription.EventHistoryParameterItem item = (evh[i] as DeviceDescription.EventHistoryParameterItem);
                    status1 = dictionary.Text("tim_sId_30");

                    String busText = dictionary.Text("tim_sId_487");
                    String busCode = "";

                    // Maps the bus id to a localized source text. Several ids share one text, and
                    // any id not listed leaves the column empty.
                    switch (item.BusId)
                    {
                        case 1:
                        case 6:
                            busCode = dictionary.Text("Ben_sId_160629_081810");
                            break;
                        case 2:
                        case 3:
                        case 4:
                        case 10:
                            busCode = dictionary.Text("tim_sId_483");
                            break;
                        case 5:
                            busCode = dictionary.Text("tim_sId_485");
                            break;
                        case 11:
                            busCode = dictionary.Text("tim_sId_486");
                            break;
                        default:
                            busCode = "";
                            break;
                    }

                    // The label, new value and old value all come from Plicsmobile2Functions,
                    // using the shared static label and selection lists.
                    string parameterLabel = func.GetEventListParameterLabel(arg, item.Index, 
                        item.Vvo2Index, trans, labelsList);
                    string valueText = func.GetEventListParameterValue(arg, item, 
                        trans, labelsList, enumList, unitList);
                    string oldValueText = func.GetEventListParameterOldValue(arg, item, 
                        trans, labelsList, enumList, unitList);

                    // Insertion sort, newest first. The default position is the end, and the loop
                    // stops at the first stored time older than the new one. Example: stored
                    // [10:00, 08:00] and new 09:00 gives index 1, so the list becomes [10:00,
                    // 09:00, 08:00]. An equal time goes after the existing ones, so ties keep
                    // their input order.
                    int index = EventDateTimeList.Count;

                    for (int eventIndex = 0; eventIndex < EventDateTimeList.Count; eventIndex++)
                    {
                        if ((DateTime)EventDateTimeList[eventIndex] < item.EventDateTime)
                        {
                            index = eventIndex;
                            break;
                        }
                    }


                    // Every list is inserted at the same index; skipping one would shift its rows
                    // against the others.
                    EventDateTimeList.Insert(index, item.EventDateTime);
                    dateTimeList.Insert(index, item.EventDateTimeString);

                    moduleList.Insert(index, busCode);
                    parameterLabelList.Insert(index, parameterLabel);
                    valueList.Insert(index, valueText);
                    oldValueList.Insert(index, oldValueText);
                    userNameList.Insert(index, item.UserName);

                }
            }

            // Tabelle mit sortierten Einträgen füllen
            for (int i = 0; i < EventDateTimeList.Count; i++)
            {
                // Rows are numbered from 1. Names such as DateTime1 or EventType1 combine the
                // column name and row number, and Text carries the bare row number.
                SXmlElement dateTimeData = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "DateTime" + (i + 1).ToString(), dateTimeData);
                Documentation.AddAttribute("Text", (i + 1).ToString(), dateTimeData);
                Documentation.AddAttribute("Value", (string)dateTimeList[i], dateTimeData);
                dateTimeColumn.AddElement(dateTimeData);

                SXmlElement moduleData = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "EventType" + (i + 1).ToString(), moduleData);
                Documentation.AddAttribute("Text", (i + 1).ToString(), moduleData);
                Documentation.AddAttribute("Value", (string)moduleList[i], moduleData);
                moduleColumn.AddElement(moduleData);

                SXmlElement parameterData = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "EventDescr" + (i + 1).ToString(), parameterData);
                Documentation.AddAttribute("Text", (i + 1).ToString(), parameterData);
                Documentation.AddAttribute("Value", (string)parameterLabelList[i], parameterData);
                parameterColumn.AddElement(parameterData);

                SXmlElement valueData = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "StatusExt" + (i + 1).ToString(), valueData);
                Documentation.AddAttribute("Text", (i + 1).ToString(), valueData);
                Documentation.AddAttribute("Value", (string)valueList[i], valueData);
                valueColumn.AddElement(valueData);

                SXmlElement oldValueData = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "StatusExtOld" + (i + 1).ToString(), oldValueData);
                Documentation.AddAttribute("Text", (i + 1).ToString(), oldValueData);
                Documentation.AddAttribute("Value", (string)oldValueList[i], oldValueData);
                oldValueColumn.AddElement(oldValueData);                
            }

            // Columns are appended in the order they appear in the table. The parameter is added
            // to the page last, after all rows are filled.
            table.AddElement(dateTimeColumn);
            table.AddElement(moduleColumn);
            table.AddElement(parameterColumn);
            table.AddElement(valueColumn);
            table.AddElement(oldValueColumn);
            tableParameter.AddElement(table);
            parentPage.AddElement(tableParameter);
        }
        #endregion

        /// <summary>
        /// Passed to the AddParameter overload that takes an Indent; the values run from 0 to 2.
        /// </summary>
        private enum Indent
        {
            Left = 0,
            Standard = 1,
            Right = 2
        }

        /// <summary>
        /// Concatenates its three parts. Example: ("LedRangeColourRange", 2, "_UpperValue") gives
        /// "LedRangeColourRange2_UpperValue".
        /// </summary>
        internal static string BuildKey(string prefix, int idx, string postfix)
        {
            return string.Format("{0}{1}{2}", prefix, idx, postfix);
        }

        /// <summary>
        /// Determines if a picture named <paramref name="imageName">imageName</paramref>
        /// already exists. If not, it will be generated and appended to Images.
        /// If so, the old picture will be replaced with a new one.
        /// </summary>
        /// <param name="imageName">name of the image</param>
        /// <param name="pictureType">Der Bildtyp bestimmt, welche Steuers. die Bildquelle bestimmt und welches Bild generiert wird.</param>
        /// <param name="arg">Für die Referenzierung von Gerät und INT-Wert. </param>
        private static void AddImage(string imageName, Contracts.Enums.PictureType pictureType, object arg, double scalingFactor)
        {
            // If no PictureGenerator is set, the null-conditional gives null and nothing is added.
            // The result is a string, and an empty one is skipped as well.
            var pictureAsBytes = PictureGenerator?.Invoke(pictureType, arg);
            if (!string.IsNullOrEmpty(pictureAsBytes))
            {
                var image = new Contracts.Picture
                {
                    PictureAsBytes = pictureAsBytes,
                    ScalingFactor = scalingFactor
                };
                if (image != null)
                {
                    image.Name = imageName;
                    image.Text = imageName + ".png";
                    // Find returns the first entry with the same name, and only that one is
                    // removed. The new picture is then appended, so a replaced picture moves to
                    // the end of Images.
                    Contracts.Picture imageExist = Images.Find(delegate(Contracts.Picture im) { return im.Name == imageName; });
                    if (imageExist != null)
                    {
                        // exists => replace
                        Images.Remove(imageExist);
                    }
                    // new image
                    Images.Add(image);
                }
            }
        }

        /// <summary>
        /// Writes the parameters for LED range idx into sxeSelPage: the caller-supplied upper value
        /// text, the colour selection, the RGB text when visible, and blink. The colour selection
        /// is output under a ColourSelectionCurrentOutputRange key but read from the
        /// LedRangeColourRange variable. Sync state is looked up with parameter.blockNo.
        /// </summary>
        private void AddLedRangeParameters(int idx, string value, SXmlElement sxeSelPage,
            P3PulsFaFunctions func, DtmMethodArgument arg, ref PageState parameter)
        {
            //---------------------------------------
            // Upper Value
            AddParameter(BuildKey("LedRangeColourRange", idx, "_UpperValue"), dictionary.Text("LenaK_sId_200707_090234"), 
                value, VariablesAccess.IsSyncronized(BuildKey("LedRangeColourRange", idx, "_UpperValue"), parameter.blockNo), true, sxeSelPage);

            //---------------------------------------
            // ColourSelection
            AddParameter(BuildKey("ColourSelectionCurrentOutputRange", idx, "_ColourSelection"), dictionary.Text("LenaK_sId_180515_084638"), 
                VariablesAccess.GetValue(BuildKey("LedRangeColourRange", idx, "_ColourSelection"), parameter.blockNo), 
                VariablesAccess.IsSyncronized(BuildKey("LedRangeColourRange", idx, "_ColourSelection"), parameter.blockNo), true, sxeSelPage);

            //---------------------------------------
            // RGB 
            if (func.ColourSelectionRangeXVisible(arg, idx))
            {
                 // Only written when ColourSelectionRangeXVisible reports the range's custom
                 // colour as visible. The red, green and blue values are joined with colons, e.g.
                 // "255:128:0" when those are their value strings.
                 string sRgb =arg.Variables.GetVariable(BuildKey("LedRangeCustomerColourRange", idx, "_Red")).ValueStr;
                 sRgb += ":" + arg.Variables.GetVariable(BuildKey("LedRangeCustomerColourRange", idx, "_Green")).ValueStr;
                 sRgb += ":" + arg.Variables.GetVariable(BuildKey("LedRangeCustomerColourRange", idx, "_Blue")).ValueStr;

                 // Reuses the colour selection text id as its label, so both rows show the same
                 // caption.
                 AddParameter(string.Format("ColourRgbValueCurrentOutputRange{0}_RGB", idx), arg.Dictionary.Text("LenaK_sId_180515_084638"), sRgb, sxeSelPage);
            }

            //---------------------------------------
            // Blink
            AddParameter(BuildKey("LedRangeBlinkRange", idx, "_Blink"),
                sxeSelPage, parameter.blockNo, Indent.Standard);

            // Attaches the page only after all its child parameters are added;
            // parameter.parentElement must be set by the caller.
            parameter.parentElement.AddElement(sxeSelPage);
        }

        /// <summary>
        /// Carries the page context between helpers. blockNo goes to VariablesAccess, where a
        /// negative number reads a variable without a block, and a number of 0 or more resolves the
        /// block type from the parameter definition.
        /// </summary>
        private struct PageState
        {
            public SpecialPages Owner;
            public int blockNo;
            public SXmlElement parentElement;

        }
    }
}
