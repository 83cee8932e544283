/*
 * Builds device-documentation content about display and LED signalling settings for several device
 * families by appending parameter entries, sub-pages and one generated image to a caller-supplied
 * SXmlElement. Most page methods follow the same steps: wrap the class's devData, context and
 * dictionary in a DtmMethodArgument, cast the function library registered for the context's
 * function namespace to a device-specific type, then read variable values to decide which entries
 * to add. Entries appear in the document in the order of the AddParameter calls. A frequent rule
 * is that a colour selection value of 0 brings the red, green and blue entries after it. The page
 * methods swallow any exception, so a failure midway leaves the entries added so far in place.
 * InputChildList resolves one input's address against an XML child list to show its tag, name and
 * serial number.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.Documentation.Contracts.DataObjects;
using ZALVAREN.Documentation.Contracts.Enums;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class SpecialPages
    {
        #region "P3-Bar"
        /// <summary>
        /// Lists the display and LED settings of the three-state bar device. The entries come in
        /// three groups: device state, switching state 1 and operation state. Each group adds its
        /// colour selection entry, then the three colour channel entries only when that selection
        /// reads 0.
        /// </summary>
        private void DisplayBar3L(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // Any exception ends the page quietly, including a failed variable lookup or a
            // function library of another type. Entries already appended to parentElement are
            // kept.
            try
            {
                DtmMethodArgument ma = new DtmMethodArgument(devData, context, dictionary);
                // The cast runs before any entry is added. If the registered library is not a
                // P3Bar1xFunctions, the catch absorbs the cast failure and the page stays empty.
                P3Bar1xFunctions lib = (P3Bar1xFunctions)DtmMethodsBase.GetFunctionsByNamespace(ma.Context.FunctionNameSpace);

                // Only a display type value of exactly 2 adds the three display configuration
                // entries. Any other value skips straight to the dimming value.
                if (ma.Variables.GetVariable("ElectronicsInformationPlicsLight_DisplayType").ValueInt == 2)
                {
                    AddParameter("DisplayConfig_IluminationActivation", parentElement, BlockNo, Indent.Standard);
                    AddParameter("DisplayConfig_Language", parentElement, BlockNo, Indent.Standard);
                    AddParameter("DisplayConfig_PictureSelection", parentElement, BlockNo, Indent.Standard);
                }
                AddParameter("LedDimValue_DimmingValue", parentElement, BlockNo, Indent.Standard);
                AddParameter("GlobalSignalisationStyle_SignalisationStyle", parentElement, BlockNo, Indent.Standard);
                AddParameter("DisplayConfig_PictureSelection", parentElement, BlockNo, Indent.Standard);

                AddParameter("ColorAssignmentStates_DeviceState", parentElement, BlockNo, Indent.Standard);
                // A selection value of 0 adds the three channel entries for the device state. Any
                // other value leaves only the selection entry, followed by its blink entry.
                if (ma.Variables.GetVariable("ColorAssignmentStates_DeviceState").ValueInt == 0)
                {
                    AddParameter("LedColourAdjustmentState_Red", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedColourAdjustmentState_Green", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedColourAdjustmentState_Blue", parentElement, BlockNo, Indent.Standard);
                }
                AddParameter("LedDeviceStateBlink_Blink", parentElement, BlockNo, Indent.Standard);

                AddParameter("ColorAssignmentStates_SwitchingState1", parentElement, BlockNo, Indent.Standard);
                // Applies the same 0 rule to switching state 1. The channel values come from the
                // LedColourAdjustmentSwitchingState variables.
                if (ma.Variables.GetVariable("ColorAssignmentStates_SwitchingState1").ValueInt == 0)
                {
                    AddParameter("LedColourAdjustmentSwitchingState_Red", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedColourAdjustmentSwitchingState_Green", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedColourAdjustmentSwitchingState_Blue", parentElement, BlockNo, Indent.Standard);
                }
                AddParameter("LedSwitchingState1Blink_Blink", parentElement, BlockNo, Indent.Standard);

                AddParameter("ColorAssignmentStates_OperationState", parentElement, BlockNo, Indent.Standard);
                AddParameter("LedOperationStateBlink_Blink", parentElement, BlockNo, Indent.Standard);
                if (ma.Variables.GetVariable("ColorAssignmentStates_OperationState").ValueInt == 0)
                {
                    AddParameter("LedColourAdjustmentOperate_Red", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedColourAdjustmentOperate_Green", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedColourAdjustmentOperate_Blue", parentElement, BlockNo, Indent.Standard);
                }
                AddParameter("LedOperationStateBlink_Blink", parentElement, BlockNo, Indent.Standard);
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }
        }
        #endregion

        #region "P3-Bar2L"
        /// <summary>
        /// Two-line bar variant of the display page. A display type of 2 adds the language and
        /// picture entries. The illumination selection always appears, and only the device-state
        /// colour group follows it.
        /// </summary>
        private void DisplayBar2L(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            try
            {
                DtmMethodArgument ma = new DtmMethodArgument(devData, context, dictionary);
                P3Bar1xFunctions lib = (P3Bar1xFunctions)DtmMethodsBase.GetFunctionsByNamespace(ma.Context.FunctionNameSpace);

                if (ma.Variables.GetVariable("ElectronicsInformationPlicsLight_DisplayType").ValueInt == 2)
                {
                    AddParameter("DisplayConfig_Language", parentElement, BlockNo, Indent.Standard);
                    AddParameter("DisplayConfig_PictureSelection", parentElement, BlockNo, Indent.Standard);
                }
                AddParameter("DisplayIllumination2L_Selection", parentElement, BlockNo, Indent.Standard);
                AddParameter("ColorAssignmentStates_DeviceState", parentElement, BlockNo, Indent.Standard);
                // A device-state selection of 0 adds the three channel entries. Any other value
                // goes straight to the blink entry.
                if (ma.Variables.GetVariable("ColorAssignmentStates_DeviceState").ValueInt == 0)
                {
                    AddParameter("LedColourAdjustmentState_Red", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedColourAdjustmentState_Green", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedColourAdjustmentState_Blue", parentElement, BlockNo, Indent.Standard);
                }
                AddParameter("LedDeviceStateBlink_Blink", parentElement, BlockNo, Indent.Standard);
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }
        }
        #endregion

        #region "P3-Point"
        /// <summary>
        /// Point device variant. The three colour channels are not listed as separate entries. They
        /// are joined into one "R:G:B" text entry, so channel strings 255, 0 and 128 give
        /// "255:0:128".
        /// </summary>
        private void DisplayPoint(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            try
            {
                DtmMethodArgument ma = new DtmMethodArgument(devData, context, dictionary);
                P3PointFunctions lib = (P3PointFunctions)DtmMethodsBase.GetFunctionsByNamespace(ma.Context.FunctionNameSpace);

                AddParameter("LedDimValue_DimmingValue", parentElement, BlockNo, Indent.Standard);
                AddParameter("GlobalSignalisationStyle_SignalisationStyle", parentElement, BlockNo, Indent.Standard);
                // When the library reports colour assignment as hidden, the page ends after the
                // dimming value and signalisation style.
                if (lib.ColorAssignmentVisible(ma))
                {
                    AddParameter("ColorAssignmentStates_SwitchingState1", parentElement, BlockNo, Indent.Standard);
                    if (ma.Variables.GetVariable("ColorAssignmentStates_SwitchingState1").ValueInt == 0)
                    {
                        // Joins the channels' ValueStr texts with colons. The four-argument
                        // AddParameter overload then receives an entry name, a label and this
                        // value text directly.
                        string sRgb = ma.Variables.GetVariable("LedColourAdjustmentSwitchingState_Red").ValueStr;
                        sRgb += ":" + ma.Variables.GetVariable("LedColourAdjustmentSwitchingState_Green").ValueStr;
                        sRgb += ":" + ma.Variables.GetVariable("LedColourAdjustmentSwitchingState_Blue").ValueStr;
                        // The dictionary label gets four leading spaces so it reads as indented
                        // beneath the selection entry above it.
                        AddParameter("LedColourAdjustmentSwitchingState_RGB", "    " + 
                            ma.Dictionary.Text("MillerK_sId_180515_084638"), sRgb, parentElement);
                    }
                    // Blink entries in this page use Indent.Right rather than Indent.Standard.
                    AddParameter("LedSwitchingState1Blink_Blink", parentElement, BlockNo, Indent.Right);

                    AddParameter("ColorAssignmentStates_OperationState", parentElement, BlockNo, Indent.Standard);
                    if (ma.Variables.GetVariable("ColorAssignmentStates_OperationState").ValueInt == 0)
                    {
                        string sRgb = ma.Variables.GetVariable("LedColourAdjustmentOperate_Red").ValueStr;
                        sRgb += ":" + ma.Variables.GetVariable("LedColourAdjustmentOperate_Green").ValueStr;
                        sRgb += ":" + ma.Variables.GetVariable("LedColourAdjustmentOperate_Blue").ValueStr;
                        AddParameter("LedColourAdjustmentOperate_RGB", "    " + 
                            ma.Dictionary.Text("MillerK_sId_180515_084638"), sRgb, parentElement);
                    }
                    AddParameter("LedOperationStateBlink_Blink", parentElement, BlockNo, Indent.Right);

                    AddParameter("ColorAssignmentStates_DeviceState", parentElement, BlockNo, Indent.Standard);
                    if (ma.Variables.GetVariable("ColorAssignmentStates_DeviceState").ValueInt == 0)
                    {
                        string sRgb = ma.Variables.GetVariable("LedColourAdjustmentState_Red").ValueStr;
                        sRgb += ":" + ma.Variables.GetVariable("LedColourAdjustmentState_Green").ValueStr;
                        sRgb += ":" + ma.Variables.GetVariable("LedColourAdjustmentState_Blue").ValueStr;
                        // The device-state RGB entry passes the dictionary label without the
                        // four-space prefix used in the other two groups.
                        AddParameter("LedColourAdjustmentStat_RGB", ma.Dictionary.Text("MillerK_sId_180515_084638"), sRgb, parentElement);
                    }
                    AddParameter("LedDeviceStateBlink_Blink", parentElement, BlockNo, Indent.Right);
                }
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }
        }
        #endregion

        #region "Met-V2"
        /// <summary>
        /// Display settings page for Met-V2 devices. It lists menu language, views, auto change,
        /// base signalisation and the state colour, with channel entries when that colour selection
        /// reads 0. Block number and function block value follow, and a relay and range-end section
        /// appears only when the library reports it visible.
        /// </summary>
        private void DisplayMetV2(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            try
            {
                DtmMethodArgument ma = new DtmMethodArgument(devData, context, dictionary);
                MetV2Functions lib = (MetV2Functions)DtmMethodsBase.GetFunctionsByNamespace(ma.Context.FunctionNameSpace);

                AddParameter("MenuLanguageSel", parentElement, BlockNo, Indent.Standard);
                AddParameter("DisplayViews", parentElement, BlockNo, Indent.Standard);
                AddParameter("DisplayAutoChange", parentElement, BlockNo, Indent.Standard);

                AddParameter("ColourBaseSignalisation", parentElement, BlockNo, Indent.Standard);

                AddParameter("ColourSelectionState", parentElement, BlockNo, Indent.Standard);
                if (ma.Variables.GetVariable("ColourSelectionState").ValueInt == 0)
                {
                    AddParameter("ColourRgbValueState_Red", parentElement, BlockNo, Indent.Standard);
                    AddParameter("ColourRgbValueState_Green", parentElement, BlockNo, Indent.Standard);
                    AddParameter("ColourRgbValueState_Blue", parentElement, BlockNo, Indent.Standard);
                }

                AddParameter("ColourBaseBlockNo", parentElement, BlockNo, Indent.Standard);
                AddParameter("ColourBaseFbValue", parentElement, BlockNo, Indent.Standard);

                if (lib.ColourBaseRelayVisible(ma))
                {
                    // Adds a heading line with a dictionary label and a single-space value, placed
                    // above the relay lines.
                    AddParameter("ColourSelectionRelayLabel", ma.Dictionary.Text("MillerK_sId_180719_152126"), " ", parentElement);
                    // Each relay line needs both conditions: the library reports that relay
                    // visible, and its selection variable equals 1. The value text is dictionary
                    // entry "4347" formatted with the relay number, here "1". Relays 2 to 6 repeat
                    // this with their own numbers.
                    if (lib.ColourBaseRelay1Visible(ma) && ma.Variables.GetVariable("ColourSelectionRelay1").ValueInt == 1) AddParameter("ColourSelectionRelay1", " ", ma.Dictionary.Text("4347", "1"), parentElement);
                    if (lib.ColourBaseRelay2Visible(ma) && ma.Variables.GetVariable("ColourSelectionRelay2").ValueInt == 1) AddParameter("ColourSelectionRelay2", " ", ma.Dictionary.Text("4347", "2"), parentElement);
                    if (lib.ColourBaseRelay3Visible(ma) && ma.Variables.GetVariable("ColourSelectionRelay3").ValueInt == 1) AddParameter("ColourSelectionRelay3", " ", ma.Dictionary.Text("4347", "3"), parentElement);
                    if (lib.ColourBaseRelay4Visible(ma) && ma.Variables.GetVariable("ColourSelectionRelay4").ValueInt == 1) AddParameter("ColourSelectionRelay4", " ", ma.Dictionary.Text("4347", "4"), parentElement);
                    if (lib.ColourBaseRelay5Visible(ma) && ma.Variables.GetVariable("ColourSelectionRelay5").ValueInt == 1) AddParameter("ColourSelectionRelay5", " ", ma.Dictionary.Text("4347", "5"), parentElement);
                    if (lib.ColourBaseRelay6Visible(ma) && ma.Variables.GetVariable("ColourSelectionRelay6").ValueInt == 1) AddParameter("ColourSelectionRelay6", " ", ma.Dictionary.Text("4347", "6"), parentElement);

                    // The range-end colour selection follows the 0 rule too: 0 adds its three
                    // channel entries.
                    AddParameter("ColourSelectionRangeEnd", parentElement, BlockNo, Indent.Standard);
                    if (ma.Variables.GetVariable("ColourSelectionRangeEnd").ValueInt == 0)
                    {
                        AddParameter("ColourRgbValueRangeEnd_Red", parentElement, BlockNo, Indent.Standard);
                        AddParameter("ColourRgbValueRangeEnd_Green", parentElement, BlockNo, Indent.Standard);
                        AddParameter("ColourRgbValueRangeEnd_Blue", parentElement, BlockNo, Indent.Standard);
                    }
                }
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }
        }
        #endregion

        #region "Met-V2 OperatingState"
        /// <summary>
        /// Describes the operating-state colour ranges in two forms. A DisplayAreasSettingsDto with
        /// thresholds and up to five range colours is rendered as a PNG picture. Then come a blank
        /// line, the range count and one sub-page per range with its upper value, colour and blink
        /// settings.
        /// </summary>
        private void DisplayOperatingState(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            try
            {
                // Unlike the other pages, this argument is also given 0 and the class's paramList.
                DtmMethodArgument ma = new DtmMethodArgument(devData, context, dictionary, 0, paramList);
                MetV2Functions lib = (MetV2Functions)DtmMethodsBase.GetFunctionsByNamespace(ma.Context.FunctionNameSpace);

                // The stored count is one less than the number of ranges, so a stored 2 gives
                // ranges = 3.
                int ranges = ma.Variables.GetVariable("ColourSelectionRangeCount").ValueInt + 1;

                DisplayAreasSettingsDto da = new DisplayAreasSettingsDto();
                // PercentScale is set only for Met-V2 device types. Block number 3 selects ModeB
                // and every other value ModeA. Other device types keep the DTO's own default.
                if (P3Functions.IsMetV2(ma.Context.DeviceTypeId))
                {
                    if (ma.Variables.GetVariable("ColourBaseBlockNo").ValueInt == 3)
                    {
                        da.PercentScale = DisplayAreasSettingsDto.PercentScaleMode.ModeB;
                    }
                    else
                    {
                        da.PercentScale = DisplayAreasSettingsDto.PercentScaleMode.ModeA;
                    }
                }
                // NumberOfRanges is raised to at least 1. A stored count of -1 would give ranges =
                // 0 but NumberOfRanges = 1. The colour blocks and the page loop below use the
                // unraised ranges, so with 0 none of them run.
                da.NumberOfRanges = ranges <= 1 ? 1 : ranges;
                da.RangeMin = lib.DisplayOperatingStateRangeMin(ma);
                da.RangeMax = lib.DisplayOperatingStateRangeMax(ma);

                // Writes the computed range maximum into ColourSelectionUpperValueRangeEnd as an
                // online value while the documentation is being built. This runs before the
                // thresholds are read, so any threshold name that resolves to this variable sees
                // the new value.
                ma.Variables.GetVariable("ColourSelectionUpperValueRangeEnd").
                    SetOnlineValue(lib.DisplayOperatingStateRangeMax(ma));

                da.Unit = lib.DisplayOperatingStateUnit(ma);
                // All four thresholds are read whatever the range count is. Each name comes from
                // GetUpperRangeValueName for positions 1 to 4, given the current ranges.
                da.Threshold1 = ma.Variables.GetVariable(lib.GetUpperRangeValueName(1, ranges)).ValueDbl;
                da.Threshold2 = ma.Variables.GetVariable(lib.GetUpperRangeValueName(2, ranges)).ValueDbl;
                da.Threshold3 = ma.Variables.GetVariable(lib.GetUpperRangeValueName(3, ranges)).ValueDbl;
                da.Threshold4 = ma.Variables.GetVariable(lib.GetUpperRangeValueName(4, ranges)).ValueDbl;

                // n is the range position passed to GetRangeColour. Each block below fills range k
                // when ranges is at least k, then advances n, so n equals k inside block k. Ranges
                // beyond five get no colour.
                int n = 1;
                if (ranges >= 1)
                {
                    da.Range1Color_R = (byte)lib.GetRangeColour(ma, n, "red", ranges);
                    da.Range1Color_G = (byte)lib.GetRangeColour(ma, n, "green", ranges);
                    da.Range1Color_B = (byte)lib.GetRangeColour(ma, n, "blue", ranges);
                    da.Range1UseColor = true;
                    n++;
                }
                if (ranges >= 2)
                {
                    da.Range2Color_R = (byte)lib.GetRangeColour(ma, n, "red", ranges);
                    da.Range2Color_G = (byte)lib.GetRangeColour(ma, n, "green", ranges);
                    da.Range2Color_B = (byte)lib.GetRangeColour(ma, n, "blue", ranges);
                    da.Range2UseColor = true;
                    n++;
                }
                if (ranges >= 3)
                {
                    da.Range3Color_R = (byte)lib.GetRangeColour(ma, n, "red", ranges);
                    da.Range3Color_G = (byte)lib.GetRangeColour(ma, n, "green", ranges);
                    da.Range3Color_B = (byte)lib.GetRangeColour(ma, n, "blue", ranges);
                    da.Range3UseColor = true;
                    n++;
                }
                if (ranges >= 4)
                {
                    da.Range4Color_R = (byte)lib.GetRangeColour(ma, n, "red", ranges);
                    da.Range4Color_G = (byte)lib.GetRangeColour(ma, n, "green", ranges);
                    da.Range4Color_B = (byte)lib.GetRangeColour(ma, n, "blue", ranges);
                    da.Range4UseColor = true;
                    n++;
                }
                if (ranges >= 5)
                {
                    da.Range5Color_R = (byte)lib.GetRangeColour(ma, n, "red", ranges);
                    da.Range5Color_G = (byte)lib.GetRangeColour(ma, n, "green", ranges);
                    da.Range5Color_B = (byte)lib.GetRangeColour(ma, n, "blue", ranges);
                    da.Range5UseColor = true;
                }

                // Every range is outlined in black.
                da.RangesOutlineColor = "#000000";

                // The image name joins the page name and "Visualization", so page "Display" gives
                // "DisplayVisualization". The same name is written into the Image child below,
                // which ties the picture entry to the image registered here with factor 0.75.
                string sImageName = sPageName + "Visualization";
                AddImage(sImageName, PictureType.ptDisplayAreasPng, da, 0.75);

                // The picture entry is built by hand, not through AddParameter. Its Visible and
                // Synchronized attributes hold the text "True", which is what bool.ToString
                // returns.
                SXmlElement se = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "DisplayAreasPicture", se);
                Documentation.AddAttribute("Visible", true.ToString(), se);
                Documentation.AddAttribute("Synchronized", true.ToString(), se);
                SXmlElement image = new SXmlElement("Image");
                Documentation.AddAttribute("Name", sImageName, image);
                se.AddElement(image);
                parentElement.AddElement(se);

                // A blank entry with single-space text and value separates the picture from the
                // range list.
                se = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "Leerzeile1", se);
                Documentation.AddAttribute("Text", " ", se);
                Documentation.AddAttribute("Value", " ", se);
                Documentation.AddAttribute("Visible", true.ToString(), se);
                Documentation.AddAttribute("Synchronized", true.ToString(), se);
                parentElement.AddElement(se);

                AddParameter("ColourSelectionRangeCount", parentElement, BlockNo, Indent.Standard);
                string Unit = lib.DisplayOperatingStateUnit(ma);
                // Builds one Page element per range, i running from 1 to ranges. Pages are named
                // "ColourSelection1", "ColourSelection2" and so on, and each is labelled with the
                // dictionary text followed by its number.
                for (int i = 1; i <= ranges; i++)
                {
                    if (ranges >= i)
                    {
                        SXmlElement page = new SXmlElement("Page");
                        Documentation.AddAttribute("GUIVisible", true.ToString(), page);
                        Documentation.AddAttribute("PageName", "ColourSelection" + i.ToString(), page);
                        Documentation.AddAttribute("Label", dictionary.Text("MillerK_sId_180515_084210") + " " + i.ToString(), page);

                        string sText = ma.Dictionary.Text("MillerK_sId_200707_090234");
                        // Range-specific variable names come from the library and depend on both
                        // the position i and the total ranges.
                        string sName = lib.GetUpperRangeValueName(i, ranges);
                        string value = DocumentationUtil.FormattedVariableValue(sName, ma);
                        // The value text is the formatted variable value, a space and the unit, so
                        // "80" with unit "%" gives "80 %".
                        AddParameter(sName, sText, (value + " " + Unit), page);

                        AddParameter(lib.GetColorSelectionRangeName(i, ranges), page, BlockNo, Indent.Standard);
                        // A colour selection of 0 for this range adds one joined "R:G:B" entry.
                        // Its channel variable names are the library's RGB base name plus "_Red",
                        // "_Green" and "_Blue".
                        if (ma.Variables.GetVariable(lib.GetColorSelectionRangeName(i, ranges)).ValueInt == 0)
                        {
                            string sRgb = ma.Variables.GetVariable(lib.GetColourRgbValueRangeName(i, ranges) + "_Red").ValueStr;
                            sRgb += ":" + ma.Variables.GetVariable(lib.GetColourRgbValueRangeName(i, ranges) + "_Green").ValueStr;
                            sRgb += ":" + ma.Variables.GetVariable(lib.GetColourRgbValueRangeName(i, ranges) + "_Blue").ValueStr;
                            AddParameter(lib.GetColourRgbValueRangeName(i, ranges) + "_RGB", 
                                ma.Dictionary.Text("MillerK_sId_180515_084638"), sRgb, page);
                        }
                        AddParameter(lib.GetBlinkRangeName(i, ranges), page, BlockNo, Indent.Standard);

                        // The page is attached to parentElement only after all its entries are
                        // added. An exception while filling it therefore drops that page and every
                        // later one.
                        parentElement.AddElement(page);
                    }
                }
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }
        }
        #endregion

        #region "Puls 42.H"
        /// <summary>
        /// LED page for the Puls 42 device, with the same three-group pattern as the bar page but
        /// using the LedCustomer variables. No display-type condition applies here.
        /// </summary>
        private void DisplayPuls42(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            try
            {
                DtmMethodArgument ma = new DtmMethodArgument(devData, context, dictionary);
                P3PulsFaFunctions lib = (P3PulsFaFunctions)DtmMethodsBase.GetFunctionsByNamespace(ma.Context.FunctionNameSpace);

                AddParameter("LedDimValue_DimmingValue", parentElement, BlockNo, Indent.Standard);
                AddParameter("LedSignalisationStyle_SignalisationStyle", parentElement, BlockNo, Indent.Standard);

                AddParameter("LedCustomerColourSelection_DeviceState", parentElement, BlockNo, Indent.Standard);
                // A device-state colour selection of 0 adds the three customer colour channels.
                // Any other value shows only the selection and its blink entry.
                if (ma.Variables.GetVariable("LedCustomerColourSelection_DeviceState").ValueInt == 0)
                {
                    AddParameter("LedCustomerColourDeviceState_Red", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedCustomerColourDeviceState_Green", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedCustomerColourDeviceState_Blue", parentElement, BlockNo, Indent.Standard);
                }
                AddParameter("LedCustomerBlinkDeviceState_Blink", parentElement, BlockNo, Indent.Standard);

                AddParameter("LedCustomerColourSelection_SwitchingState1", parentElement, BlockNo, Indent.Standard);
                if (ma.Variables.GetVariable("LedCustomerColourSelection_SwitchingState1").ValueInt == 0)
                {
                    AddParameter("LedCustomerColourSwitchingState_Red", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedCustomerColourSwitchingState_Green", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedCustomerColourSwitchingState_Blue", parentElement, BlockNo, Indent.Standard);
                }
                AddParameter("LedCustomerBlinkSwitchingState_Blink", parentElement, BlockNo, Indent.Standard);

                AddParameter("LedCustomerColourSelection_OperationState", parentElement, BlockNo, Indent.Standard);
                if (ma.Variables.GetVariable("LedCustomerColourSelection_OperationState").ValueInt == 0)
                {
                    AddParameter("LedCustomerColourOperate_Red", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedCustomerColourOperate_Green", parentElement, BlockNo, Indent.Standard);
                    AddParameter("LedCustomerColourOperate_Blue", parentElement, BlockNo, Indent.Standard);
                }
                AddParameter("LedCustomerBlinkOperate_Blink", parentElement, BlockNo, Indent.Standard);

            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }
        }
        #endregion

        #region "PlicsMobile2MstPageApp"
        /// <summary>
        /// Lists the function-block entries of each measurement point that the library reports
        /// active. Each point gets a header line and five value-selection entries.
        /// </summary>
        private void PlicsMobile2MstPageApp(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            
            // Sensor indexes 1 to 15 are checked. A sensor above 15 is never listed.
            int sensorCount = 15;
            try
            {
                DtmMethodArgument ma = new DtmMethodArgument(devData, context, dictionary);
                Plicsmobile2Functions lib = (Plicsmobile2Functions)DtmMethodsBase.GetFunctionsByNamespace(ma.Context.FunctionNameSpace);
                int count = 0;
                for (int i = 1; i <= sensorCount; i++)
                {
                    // A separate argument is built for each sensor with the index i as its fourth
                    // value, and IsMstActive is evaluated against it.
                    if (lib.IsMstActive(new DtmMethodArgument(ma.Variables, ma.Context, ma.Dictionary, i)))
                    {
                        // A blank separator is written only between active sensor sections, not
                        // before the first one. count records how many sections have been written.
                        if (count > 0) AddParameter("Mst-Leer", " ", " ", parentElement);
                        // The header text is dictionary entry "7142" formatted with the sensor
                        // number.
                        AddParameter("Mst", ma.Dictionary.Text("7142", (i).ToString()), " ", parentElement);
                        AddParameter("Mst-Leer", " ", " ", parentElement);
                        // The sensor index i goes where the other pages pass BlockNo. The BlockNo
                        // parameter of this method is not used.
                        AddParameter("FbTag", parentElement, i, Indent.Standard);
                        AddParameter("FbValueSelCheck_SensorValue", parentElement, i, Indent.Standard);
                        AddParameter("FbValueSelCheck_Pv", parentElement, i, Indent.Standard);
                        AddParameter("FbValueSelCheck_Sv", parentElement, i, Indent.Standard);
                        AddParameter("FbValueSelCheck_Tv", parentElement, i, Indent.Standard);
                        AddParameter("FbValueSelCheck_Qv", parentElement, i, Indent.Standard);
                        count++;
                    }
                }
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }
        }
        #endregion

        #region "InputChildList"
        /// <summary>
        /// Shows address, tag, name and serial number for one input of a ProTrac application. The
        /// address comes from the input-list variable. The other three come from the matching
        /// element of an XML child list.
        /// </summary>
        private void InputChildList(SXmlElement parentElement, string sChildList, int inputNo, ProTracFunctions.Applications app)
        {
            try
            {
                // Labels are read from dictionary entries and paired with the values gathered
                // below. Values start as single spaces.
                string sAddress = dictionary.Text("40");
                string sTag = dictionary.Text("3922"); 
                string sName = dictionary.Text("31360"); 
                string sSnr = dictionary.Text("1099"); 
                string infoText = dictionary.Text("7645");
                string sActAddress = " ";
                string sActTag = " ";
                string sActName = " ";
                string sActSnr = " ";
                bool modified = false;

                ProTracFunctions lib = new ProTracFunctions();
                string VarName = lib.GetInputListName(app);
                // The variable is first looked up for this inputNo, then by name alone. When
                // neither lookup finds it, the method returns without adding anything.
                InstanceVariable var = devData.GetVariable(VarName, "", 0, inputNo);
                if (var == null)
                {
                    var = devData.GetVariable(VarName);
                }
                if (var == null) return;

                // For a non-empty child list, the text is parsed as XML, and a parse failure
                // returns with no entries added. The variable's integer value then selects the
                // child through GetChildForAddress.
                if (sChildList != null && sChildList != "")
                {
                    XmlDocument xDoc = new XmlDocument();
                    try
                    {
                        xDoc.LoadXml(sChildList);
                    }
                    catch (Exception ex)
                    {
                        return;
                    }
                    XmlElement curChild = ProTracFunctions.GetChildForAddress(var.ValueInt, xDoc);
                    // When no child matches the address, all four values stay single spaces and
                    // modified stays false.
                    if (curChild != null)
                    {
                        sActAddress = var.ValueStr;
                        sActTag = curChild.GetAttribute("tag");
                        sActName = curChild.GetAttribute("name");
                        sActSnr = curChild.GetAttribute("snr");
                        // Only a Modified value of exactly 1 counts as modified.
                        if (var.Modified == 1) modified = true; else modified = false;
                    }
                } 
                else
                {
                    // With a null or empty child list, only the address is shown. Tag, name and
                    // serial become empty strings rather than the single spaces used when no child
                    // matches.
                    sActAddress = var.ValueStr;
                    sActTag = "";
                    sActName = "";
                    sActSnr = "";
                    if (var.Modified == 1) modified = true; else modified = false;
                }

                AddMessage("InfoText", infoText, true, parentElement);
                // The address entry receives !modified, so a modified variable passes false in
                // that position. The other three entries use the plain four-argument overload.
                AddParameter("Address", sAddress, sActAddress, !modified, true, parentElement);
                AddParameter("Tag", sTag, sActTag, parentElement);
                AddParameter("Name", sName, sActName, parentElement);
                AddParameter("Snr", sSnr, sActSnr, parentElement);


            }
            catch
            {
                // Any failure ends the method. Entries already added to parentElement are kept.
                return;
            }
        }
        #endregion

    }
}
