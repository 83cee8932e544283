/*
 * Builds documentation output for a device's LED display-area configuration. Each method reads
 * device variables through a DtmMethodArgument and adds Parameter and Page elements under the
 * given parent SXmlElement. The two settings methods follow the same sequence. They compute the
 * range count, fill a DisplayAreasSettingsDto with thresholds and five RGB colours, and pass it to
 * the static PictureGenerator delegate and to AddImage. They then add the picture parameter and
 * the signalisation-style parameter, followed by one page per visible display area in order 1 to
 * 5. DisplayAreas adds display and LED colour parameters for block 0 only.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Collections.Generic;
using ZALVAREN.Documentation.Contracts.DataObjects;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    /// <summary>
    /// Special pages to document
    /// </summary>
    public partial class SpecialPages
    {
        /// <summary>
        /// Builds the display-area documentation from variables whose names start with LedRange,
        /// always for block 0. BuildKey and AddLedRangeParameters are local functions declared
        /// after the catch block. C# lets the try block call them. AddLedRangeParameters captures
        /// blockNo and parentElement from this method.
        /// </summary>
        private void DisplayAreasSettingsPuls(string sPageName, SXmlElement parentElement)
        {
            // Block number used by every VariablesAccess and AddParameter call in this method,
            // including the calls made from the local function AddLedRangeParameters.
            int blockNo = 0;
            try
            {

                // One argument object, built from the instance fields devData, context and
                // dictionary, supplies variables, context and dictionary to every functions call
                // below.
                DtmMethodArgument Arg = new DtmMethodArgument(devData, context, dictionary);

                int nNumberOfRanges;
                // The style value is zero-based, so one is added to get a count, and the count is
                // then clamped to at least one. A style of 3 gives 4 ranges and a style of 0 gives
                // 1. A style of -2 gives -1, which the clamp raises to 1.
                int nNumberOfDisplayAreas = Arg.Variables.GetVariable("LedRangesNumRanges_SignalisationStyle").ValueInt + 1;
                nNumberOfRanges = nNumberOfDisplayAreas;
                if (nNumberOfRanges <= 1) { nNumberOfRanges = 1; }

                // The functions object is created directly here. It supplies unit names,
                // per-channel range colours and the visibility of each display area.
                P3PulsFaFunctions functions = new P3PulsFaFunctions();
                UnitList unitList = functions.GetUnitList(Arg);

                

                // The DTO collects the picture input: range count, physical range, unit, decimals,
                // four thresholds and one colour per range.
                DisplayAreasSettingsDto data = new DisplayAreasSettingsDto();

                data.NumberOfRanges = nNumberOfRanges;
                data.RangeMin = Arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl;
                data.RangeMax = Arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl;
                data.Unit = unitList.Unit(Arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);

                // Decimals
                Parameter param = paramList.Items.GetItemByName(BuildKey("LedRangeColourRange", 1, "_UpperValue"));
                // FormatInfo is read with -1 as its fallback, and only a value of zero or more is
                // copied. A missing or negative format therefore leaves Decimals at the DTO's
                // default. The format of range 1's upper-value parameter is used for the whole
                // picture.
                if (param != null)
                {
                    int decimals = (int)param.GetPropertyValue("FormatInfo", -1, "", Arg);
                    if (decimals >= 0) { data.Decimals = decimals; }
                }

                // Five ranges have four borders between them, so only four upper values are read.
                // For example, BuildKey("LedRangeColourRange", 2, "_UpperValue") yields
                // "LedRangeColourRange2_UpperValue".
                data.Threshold1 = Arg.Variables.GetVariable(BuildKey("LedRangeColourRange", 1, "_UpperValue")).ValueDbl;
                data.Threshold2 = Arg.Variables.GetVariable(BuildKey("LedRangeColourRange", 2, "_UpperValue")).ValueDbl;
                data.Threshold3 = Arg.Variables.GetVariable(BuildKey("LedRangeColourRange", 3, "_UpperValue")).ValueDbl;
                data.Threshold4 = Arg.Variables.GetVariable(BuildKey("LedRangeColourRange", 4, "_UpperValue")).ValueDbl;

                // Each channel is requested by its name and narrowed with a byte cast. All five
                // ranges receive colours and UseColor = true, independent of NumberOfRanges.
                data.Range1Color_R = (byte)functions.GetRangeColour(Arg, 1, "red");
                data.Range1Color_G = (byte)functions.GetRangeColour(Arg, 1, "green");
                data.Range1Color_B = (byte)functions.GetRangeColour(Arg, 1, "blue");
                data.Range1UseColor = true;

                data.Range2Color_R = (byte)functions.GetRangeColour(Arg, 2, "red");
                data.Range2Color_G = (byte)functions.GetRangeColour(Arg, 2, "green");
                data.Range2Color_B = (byte)functions.GetRangeColour(Arg, 2, "blue");
                data.Range2UseColor = true;

                data.Range3Color_R = (byte)functions.GetRangeColour(Arg, 3, "red");
                data.Range3Color_G = (byte)functions.GetRangeColour(Arg, 3, "green");
                data.Range3Color_B = (byte)functions.GetRangeColour(Arg, 3, "blue");
                data.Range3UseColor = true;

                data.Range4Color_R = (byte)functions.GetRangeColour(Arg, 4, "red");
                data.Range4Color_G = (byte)functions.GetRangeColour(Arg, 4, "green");
                data.Range4Color_B = (byte)functions.GetRangeColour(Arg, 4, "blue");
                data.Range4UseColor = true;

                data.Range5Color_R = (byte)functions.GetRangeColour(Arg, 5, "red");
                data.Range5Color_G = (byte)functions.GetRangeColour(Arg, 5, "green");
                data.Range5Color_B = (byte)functions.GetRangeColour(Arg, 5, "blue");
                data.Range5UseColor = true;

                // The outline colour is given as a hex colour string for black.
                data.RangesOutlineColor = "#000000";

                // The same picture name is used for the image registered by AddImage and for the
                // Image element below, so the two must match. For a page named "Settings" the name
                // is "SettingsVisualization".
                String pictureName = sPageName + "Visualization";
                // The null-conditional call skips generation when no PictureGenerator delegate is
                // set, and id is then null.
                String id = SpecialPages.PictureGenerator?.Invoke(ZALVAREN.Documentation.Contracts.Enums.PictureType.DisplayAreasSettings, data);
                // form
                AddImage(pictureName, ZALVAREN.Documentation.Contracts.Enums.PictureType.DisplayAreasSettings, data, 0.75);

                // image prameter
                SXmlElement parImage = new SXmlElement("Parameter");
                // The picture is wrapped in a visible, synchronized Parameter element named
                // DisplayAreasPicture. It holds one Image element that refers to the picture by
                // name.
                Documentation.AddAttribute("Name", "DisplayAreasPicture", parImage);
                Documentation.AddAttribute("Visible", true.ToString(), parImage);
                Documentation.AddAttribute("Synchronized", true.ToString(), parImage);

                SXmlElement elmImage = new SXmlElement("Image");
                Documentation.AddAttribute("Name", pictureName, elmImage);

                parImage.AddElement(elmImage);
                // The picture parameter is appended before the style parameter and the range
                // pages, which fixes their order inside parentElement.
                parentElement.AddElement(parImage);

                // The style parameter, whose value decides the range count, follows directly after
                // the picture.
                AddParameter("LedRangesNumRanges_SignalisationStyle", parentElement, blockNo, Indent.Standard);
                string level2Value;
                string dev2unit;
                // Fallback text shown as the upper value of the last visible range, which has no
                // following range whose border it could show.
                level2Value = VariablesAccess.GetValue("Level_AdjustmentData_MinPhysicalValue", blockNo);
                // Unit text appended after each shown upper value; it is read the same way as
                // data.Unit.
                dev2unit = unitList.Unit(Arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);

                
                // Each display area gets a Page element only when the functions object reports it
                // visible. The page is attached to parentElement inside AddLedRangeParameters, so
                // pages appear in order 1 to 5.
                if (functions.DisplayArea1Visible(Arg))
                {
                    //Range 1
                    SXmlElement elmPageSource1 = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), elmPageSource1);
                    Documentation.AddAttribute("PageName", "ColourSelection1", elmPageSource1);
                    Documentation.AddAttribute("Label", dictionary.Text("DevA_sId_200616_125419"), elmPageSource1);

                    // A range shows its own upper value only if the next range is visible;
                    // otherwise it shows the fallback. For example, if areas 1 and 2 are visible
                    // and area 3 is hidden, page 1 shows range 1's upper value and page 2 shows
                    // the fallback. Each value is followed by a space and the unit.
                    string level2valueColorPulser1 = level2Value;
                    if (functions.DisplayArea2Visible(Arg))
                    {
                        level2valueColorPulser1 = VariablesAccess.GetValue(BuildKey("LedRangeColourRange", 1, "_UpperValue"), blockNo);
                    }
                    level2valueColorPulser1 = level2valueColorPulser1 + ' ' + dev2unit;
                    AddLedRangeParameters(1, level2valueColorPulser1, elmPageSource1, functions, Arg);
                }

                // Same pattern as range 1: range 3's visibility chooses between range 2's own
                // upper value and the fallback.
                if (functions.DisplayArea2Visible(Arg))
                {
                    SXmlElement elmPageSource2 = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), elmPageSource2);
                    Documentation.AddAttribute("PageName", "ColourSelection2", elmPageSource2);
                    Documentation.AddAttribute("Label", dictionary.Text("DevA_sId_200616_134627"), elmPageSource2);


                    string level2valueColorPulser2 = level2Value;
                    if (functions.DisplayArea3Visible(Arg))
                    {
                        level2valueColorPulser2 = VariablesAccess.GetValue(BuildKey("LedRangeColourRange", 2, "_UpperValue"), blockNo);
                    }
                    level2valueColorPulser2 = level2valueColorPulser2 + ' ' + dev2unit;
                    AddLedRangeParameters(2, level2valueColorPulser2, elmPageSource2, functions, Arg);
                }

                // Range 3's shown upper value depends on whether area 4 is visible.
                if (functions.DisplayArea3Visible(Arg))
                {
                    SXmlElement elmPageSource3 = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), elmPageSource3);
                    Documentation.AddAttribute("PageName", "ColourSelection3", elmPageSource3);
                    Documentation.AddAttribute("Label", dictionary.Text("DevA_sId_200616_134811"), elmPageSource3);


                    string level2valueColorPulser3 = level2Value;
                    if (functions.DisplayArea4Visible(Arg))
                    {
                        level2valueColorPulser3 = VariablesAccess.GetValue(BuildKey("LedRangeColourRange", 3, "_UpperValue"), blockNo);
                    }
                    level2valueColorPulser3 = level2valueColorPulser3 + ' ' + dev2unit;
                    AddLedRangeParameters(3, level2valueColorPulser3, elmPageSource3, functions, Arg);
                }

                // Range 4's shown upper value depends on whether area 5 is visible.
                if (functions.DisplayArea4Visible(Arg))
                {
                    SXmlElement elmPageSource4 = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), elmPageSource4);
                    Documentation.AddAttribute("PageName", "ColourSelection4", elmPageSource4);
                    Documentation.AddAttribute("Label", dictionary.Text("DevA_sId_200616_134927"), elmPageSource4);


                    string level2valueColorPulser4 = level2Value;
                    if (functions.DisplayArea5Visible(Arg))
                    {
                        level2valueColorPulser4 = VariablesAccess.GetValue(BuildKey("LedRangeColourRange", 4, "_UpperValue"), blockNo);
                    }
                    level2valueColorPulser4 = level2valueColorPulser4 + ' ' + dev2unit;
                    AddLedRangeParameters(4, level2valueColorPulser4, elmPageSource4, functions, Arg);
                }

                // Range 5 has no following range, so its page always shows the fallback value with
                // the unit.
                if (functions.DisplayArea5Visible(Arg))
                {
                    SXmlElement elmPageSource5 = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), elmPageSource5);
                    Documentation.AddAttribute("PageName", "ColourSelection5", elmPageSource5);
                    Documentation.AddAttribute("Label", dictionary.Text("DevB_sId_201104_113245"), elmPageSource5);

                    string level2valueColorPulser5 = level2Value;
                    level2valueColorPulser5 = level2valueColorPulser5 + ' ' + dev2unit;
                    AddLedRangeParameters(5, level2valueColorPulser5, elmPageSource5, functions, Arg);
                }



            }
            catch (Exception e)
            {
                // Any exception ends the method here. The message is read into a local and nothing
                // is rethrown. Elements already added to parentElement stay there, and no further
                // elements are added.
                string s = e.Message;
            }

            // Joins prefix, index and suffix into a variable or parameter name. For example,
            // ("LedRange", 3, "Blink_Blink") gives "LedRange3Blink_Blink".
            string BuildKey(string prefix, int index, string suffix)
            {
                return prefix + index + suffix;
            }

            // Fills one range page and attaches it to the captured parentElement only after its
            // entries are complete. The upper-value and colour entries pass AddParameters1 a name
            // built from LedRange and a variable key built from LedRangeColourRange. They also
            // pass a label, the text to show, the variable's synchronization state in blockNo, and
            // true. The blink entry is added by its variable name only.
            void AddLedRangeParameters(int index, string upperValue, SXmlElement elmPageSource, P3PulsFaFunctions functions, DtmMethodArgument Arg)
            {
                string upperValueKey = BuildKey("LedRangeColourRange", index, "_UpperValue");
                string colourKey = BuildKey("LedRangeColourRange", index, "_ColourRgbValue");
                AddParameters1(BuildKey("LedRange", index, "_UpperValue"), upperValueKey, dictionary.Text("DevA_sId_200707_090234"), upperValue, VariablesAccess.IsSyncronized(upperValueKey, blockNo), true, elmPageSource, Arg);
                AddParameters1(BuildKey("LedRange", index, "_RangeColour"), colourKey, dictionary.Text("DevA_sId_180515_084638"), VariablesAccess.GetValue(colourKey, blockNo), VariablesAccess.IsSyncronized(colourKey, blockNo), true, elmPageSource, Arg);
                AddParameter(BuildKey("LedRange", index, "Blink_Blink"), elmPageSource, blockNo, Indent.Standard);
                parentElement.AddElement(elmPageSource);
            }
        }

        /// <summary>
        /// Builds the same display-area documentation from the current-output colour selection
        /// variables, for the block given by BlockNo. The range pages are written inline. Each page
        /// can add an RGB entry when that range's colour selection is visible.
        /// </summary>
        private void DisplayAreasSettingsBarMet(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            try
            {
                DtmMethodArgument Arg = new DtmMethodArgument(devData, context, dictionary);

                int nNumberOfRanges;
                // The range count follows the same rule as the Puls method: the style value plus
                // one, with a minimum of 1.
                int nNumberOfDisplayAreas = Arg.Variables.GetVariable("GlobalSignalisationStyleCurrentOutput_SignalisationStyle").ValueInt + 1;
                nNumberOfRanges = nNumberOfDisplayAreas;
                if (nNumberOfRanges <= 1) { nNumberOfRanges = 1; }



                // The functions object is looked up from the context's function namespace and
                // cast. If the result is not a P3Bar1xFunctions, the cast throws and the catch
                // below ends the method before anything is added.
                P3Bar1xFunctions func = (P3Bar1xFunctions)DtmMethodsBase.GetFunctionsByNamespace(Arg.Context.FunctionNameSpace);
                UnitList unitList = func.GetUnitList(Arg);

                DisplayAreasSettingsDto data = new DisplayAreasSettingsDto();

                data.NumberOfRanges = nNumberOfRanges;
                data.RangeMin = Arg.Variables.GetVariable("AdjustmentPhysicalRangeMin").ValueDbl;
                data.RangeMax = Arg.Variables.GetVariable("AdjustmentPhysicalRangeMax").ValueDbl;
                data.Unit = unitList.Unit(Arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
                // PercentScale is set only for devices that IsMetV2 recognizes by their type id. A
                // ColourBaseBlockNo of 3 selects Bar2, and any other value selects Bar1. For other
                // devices the DTO default remains.
                if (P3Functions.IsMetV2(Arg.Context.DeviceTypeId))
                {
                    if (Arg.Variables.GetVariable("ColourBaseBlockNo").ValueInt == 3)
                    {
                        data.PercentScale = DisplayAreasSettingsDto.PercentScaleMode.Bar2;
                    }
                    else
                    {
                        data.PercentScale = DisplayAreasSettingsDto.PercentScaleMode.Bar1;
                    }
                }
                // Decimals
                Parameter param = paramList.Items.GetItemByName("ColourSelectionCurrentOutputRange1_UpperValue");
                if (param != null)
                {
                    int decimals = (int)param.GetPropertyValue("FormatInfo", -1, "", Arg);
                    if (decimals >= 0) { data.Decimals = decimals; }
                }

                // Four thresholds separate the five ranges; the variable names are written out
                // here instead of being built.
                data.Threshold1 = Arg.Variables.GetVariable("ColourSelectionCurrentOutputRange1_UpperValue").ValueDbl;
                data.Threshold2 = Arg.Variables.GetVariable("ColourSelectionCurrentOutputRange2_UpperValue").ValueDbl;
                data.Threshold3 = Arg.Variables.GetVariable("ColourSelectionCurrentOutputRange3_UpperValue").ValueDbl;
                data.Threshold4 = Arg.Variables.GetVariable("ColourSelectionCurrentOutputRange4_UpperValue").ValueDbl;

                // Colours are read per channel for all five ranges and narrowed to bytes,
                // independent of the range count.
                data.Range1Color_R = (byte)func.GetRangeColour(Arg, 1, "red");
                data.Range1Color_G = (byte)func.GetRangeColour(Arg, 1, "green");
                data.Range1Color_B = (byte)func.GetRangeColour(Arg, 1, "blue");
                data.Range1UseColor = true;

                data.Range2Color_R = (byte)func.GetRangeColour(Arg, 2, "red");
                data.Range2Color_G = (byte)func.GetRangeColour(Arg, 2, "green");
                data.Range2Color_B = (byte)func.GetRangeColour(Arg, 2, "blue");
                data.Range2UseColor = true;

                data.Range3Color_R = (byte)func.GetRangeColour(Arg, 3, "red");
                data.Range3Color_G = (byte)func.GetRangeColour(Arg, 3, "green");
                data.Range3Color_B = (byte)func.GetRangeColour(Arg, 3, "blue");
                data.Range3UseColor = true;

                data.Range4Color_R = (byte)func.GetRangeColour(Arg, 4, "red");
                data.Range4Color_G = (byte)func.GetRangeColour(Arg, 4, "green");
                data.Range4Color_B = (byte)func.GetRangeColour(Arg, 4, "blue");
                data.Range4UseColor = true;

                data.Range5Color_R = (byte)func.GetRangeColour(Arg, 5, "red");
                data.Range5Color_G = (byte)func.GetRangeColour(Arg, 5, "green");
                data.Range5Color_B = (byte)func.GetRangeColour(Arg, 5, "blue");
                data.Range5UseColor = true;

                data.RangesOutlineColor = "#000000";

                // Picture generation and the image parameter repeat the Puls steps, so both
                // methods produce the same DisplayAreasPicture structure.
                String pictureName = sPageName + "Visualization";
                string id = SpecialPages.PictureGenerator?.Invoke(ZALVAREN.Documentation.Contracts.Enums.PictureType.DisplayAreasSettings, data);
                // form
                AddImage(pictureName, ZALVAREN.Documentation.Contracts.Enums.PictureType.DisplayAreasSettings, data, 0.75);

                // image prameter
                SXmlElement parImage = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "DisplayAreasPicture", parImage);
                Documentation.AddAttribute("Visible", true.ToString(), parImage);
                Documentation.AddAttribute("Synchronized", true.ToString(), parImage);

                SXmlElement elmImage = new SXmlElement("Image");
                Documentation.AddAttribute("Name", pictureName, elmImage);

                parImage.AddElement(elmImage);
                parentElement.AddElement(parImage);
                // The style parameter is read for BlockNo here, not for block 0.
                AddParameter("GlobalSignalisationStyleCurrentOutput_SignalisationStyle", parentElement, BlockNo, Indent.Standard);
                string level2Value;
                string level3Value;
                string dev2unit;
                // The fallback upper value for the last visible range is the maximum of the
                // physical range.
                level2Value = VariablesAccess.GetValue("AdjustmentPhysicalRangeMax", BlockNo);
                // Holds the "red:green:blue" text for an RGB entry. It is shared by all range
                // pages and overwritten before each use. Channel texts 255, 0 and 128 become
                // "255:0:128".
                level3Value = "";
                dev2unit = unitList.Unit(Arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
                

                // Each range page holds, in order, the upper value (chosen by the next area's
                // visibility), the colour selection, an optional RGB entry and the blink
                // parameter. The page is attached to the parent last.
                if (func.DisplayArea1Visible(Arg))
                {
                    //Range1
                    SXmlElement elmPageSource1 = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), elmPageSource1);
                    Documentation.AddAttribute("PageName", "ColourSelection1", elmPageSource1);
                    Documentation.AddAttribute("Label", dictionary.Text("DevA_sId_200616_125419"), elmPageSource1);

                    string level2valueColorPulser1 = level2Value;
                    if (func.DisplayArea2Visible(Arg))
                    {
                        level2valueColorPulser1 = VariablesAccess.GetValue("ColourSelectionCurrentOutputRange1_UpperValue", BlockNo);
                    }
                    level2valueColorPulser1 = level2valueColorPulser1 + ' ' + dev2unit;
                    // This AddParameter overload takes the variable name, a label, the text to
                    // show, the synchronization state for BlockNo, and true.
                    AddParameter("ColourSelectionCurrentOutputRange1_UpperValue", dictionary.Text("DevA_sId_200707_090234"), level2valueColorPulser1, VariablesAccess.IsSyncronized("ColourSelectionCurrentOutputRange1_UpperValue", BlockNo), true, elmPageSource1);
                    AddParameter("ColourSelectionCurrentOutputRange1_ColourSelection", dictionary.Text("DevA_sId_180515_084638"), VariablesAccess.GetValue("ColourSelectionCurrentOutputRange1_ColourSelection", BlockNo), VariablesAccess.IsSyncronized("ColourSelectionCurrentOutputRange1_ColourSelection", BlockNo), true, elmPageSource1);
                    // The RGB entry is written only when range 1's colour selection is visible;
                    // the three channel values are taken from their ValueStr text.
                    if (func.ColourSelectionRange1Visible(Arg))
                    {
                        level3Value = Arg.Variables.GetVariable("ColourRgbValueCurrentOutputRange1_Red").ValueStr;
                        level3Value = level3Value + ':' + Arg.Variables.GetVariable("ColourRgbValueCurrentOutputRange1_Green").ValueStr;
                        level3Value = level3Value + ':' + Arg.Variables.GetVariable("ColourRgbValueCurrentOutputRange1_Blue").ValueStr;
                        // The label here comes from Arg.Dictionary, while the other entries use
                        // the dictionary field.
                        AddParameter("ColourRgbValueCurrentOutputRange1_RGB", Arg.Dictionary.Text("DevA_sId_180515_084638"), level3Value, elmPageSource1);
                    }
                    AddParameter("LedRange1Blink_Blink", elmPageSource1, BlockNo, Indent.Standard);
                    // The page is appended after its entries, which keeps the pages in order 1 to
                    // 5.
                    parentElement.AddElement(elmPageSource1);
                }

                // Range 2 repeats range 1's steps, with area 3's visibility deciding its shown
                // upper value.
                if (func.DisplayArea2Visible(Arg))
                {
                    SXmlElement elmPageSource2 = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), elmPageSource2);
                    Documentation.AddAttribute("PageName", "ColourSelection2", elmPageSource2);
                    Documentation.AddAttribute("Label", dictionary.Text("DevA_sId_200616_134627"), elmPageSource2);


                    string level2valueColorPulser2 = level2Value;
                    if (func.DisplayArea3Visible(Arg))
                    {
                        level2valueColorPulser2 = VariablesAccess.GetValue("ColourSelectionCurrentOutputRange2_UpperValue", BlockNo);
                    }
                    level2valueColorPulser2 = level2valueColorPulser2 + ' ' + dev2unit;
                    AddParameter("ColourSelectionCurrentOutputRange2_UpperValue", dictionary.Text("DevA_sId_200707_090234"), level2valueColorPulser2, VariablesAccess.IsSyncronized("ColourSelectionCurrentOutputRange2_UpperValue", BlockNo), true, elmPageSource2);
                    AddParameter("ColourSelectionCurrentOutputRange2_ColourSelection", dictionary.Text("DevA_sId_180515_084638"), VariablesAccess.GetValue("ColourSelectionCurrentOutputRange2_ColourSelection", BlockNo), VariablesAccess.IsSyncronized("ColourSelectionCurrentOutputRange2_ColourSelection", BlockNo), true, elmPageSource2);
                    if (func.ColourSelectionRange2Visible(Arg))
                    {
                        level3Value = Arg.Variables.GetVariable("ColourRgbValueCurrentOutputRange2_Red").ValueStr;
                        level3Value = level3Value + ':' + Arg.Variables.GetVariable("ColourRgbValueCurrentOutputRange2_Green").ValueStr;
                        level3Value = level3Value + ':' + Arg.Variables.GetVariable("ColourRgbValueCurrentOutputRange2_Blue").ValueStr;
                        AddParameter("ColourRgbValueCurrentOutputRange2_RGB", Arg.Dictionary.Text("DevA_sId_180515_084638"), level3Value, elmPageSource2);
                    }
                    AddParameter("LedRange2Blink_Blink", elmPageSource2, BlockNo, Indent.Standard);
                    parentElement.AddElement(elmPageSource2);
                }

                // Range 3 uses area 4's visibility for its shown upper value and adds its own
                // optional RGB entry.
                if (func.DisplayArea3Visible(Arg))
                {
                    SXmlElement elmPageSource3 = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), elmPageSource3);
                    Documentation.AddAttribute("PageName", "ColourSelection3", elmPageSource3);
                    Documentation.AddAttribute("Label", dictionary.Text("DevA_sId_200616_134811"), elmPageSource3);


                    string level2valueColorPulser3 = level2Value;
                    if (func.DisplayArea4Visible(Arg))
                    {
                        level2valueColorPulser3 = VariablesAccess.GetValue("ColourSelectionCurrentOutputRange3_UpperValue", BlockNo);
                    }
                    level2valueColorPulser3 = level2valueColorPulser3 + ' ' + dev2unit;
                    AddParameter("ColourSelectionCurrentOutputRange3_UpperValue", dictionary.Text("DevA_sId_200707_090234"), level2valueColorPulser3, VariablesAccess.IsSyncronized("ColourSelectionCurrentOutputRange3_UpperValue", BlockNo), true, elmPageSource3);
                    AddParameter("ColourSelectionCurrentOutputRange3_ColourSelection", dictionary.Text("DevA_sId_180515_084638"), VariablesAccess.GetValue("ColourSelectionCurrentOutputRange3_ColourSelection", BlockNo), VariablesAccess.IsSyncronized("ColourSelectionCurrentOutputRange3_ColourSelection", BlockNo), true, elmPageSource3);
                    if (func.ColourSelectionRange3Visible(Arg))
                    {
                        level3Value = Arg.Variables.GetVariable("ColourRgbValueCurrentOutputRange3_Red").ValueStr;
                        level3Value = level3Value + ':' + Arg.Variables.GetVariable("ColourRgbValueCurrentOutputRange3_Green").ValueStr;
                        level3Value = level3Value + ':' + Arg.Variables.GetVariable("ColourRgbValueCurrentOutputRange3_Blue").ValueStr;
                        AddParameter("ColourRgbValueCurrentOutputRange3_RGB", Arg.Dictionary.Text("DevA_sId_180515_084638"), level3Value, elmPageSource3);
                    }
                    AddParameter("LedRange3Blink_Blink", elmPageSource3, BlockNo, Indent.Standard);
                    parentElement.AddElement(elmPageSource3);
                }

                // Range 4 uses area 5's visibility for its shown upper value.
                if (func.DisplayArea4Visible(Arg))
                {
                    SXmlElement elmPageSource4 = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), elmPageSource4);
                    Documentation.AddAttribute("PageName", "ColourSelection4", elmPageSource4);
                    Documentation.AddAttribute("Label", dictionary.Text("DevA_sId_200616_134927"), elmPageSource4);

                    string level2valueColorPulser4 = level2Value;
                    if (func.DisplayArea5Visible(Arg))
                    {
                        level2valueColorPulser4 = VariablesAccess.GetValue("ColourSelectionCurrentOutputRange4_UpperValue", BlockNo);
                    }
                    level2valueColorPulser4 = level2valueColorPulser4 + ' ' + dev2unit;
                    AddParameter("ColourSelectionCurrentOutputRange4_UpperValue", dictionary.Text("DevA_sId_200707_090234"), level2valueColorPulser4, VariablesAccess.IsSyncronized("ColourSelectionCurrentOutputRange4_UpperValue", BlockNo), true, elmPageSource4);
                    AddParameter("ColourSelectionCurrentOutputRange4_ColourSelection", dictionary.Text("DevA_sId_180515_084638"), VariablesAccess.GetValue("ColourSelectionCurrentOutputRange4_ColourSelection", BlockNo), VariablesAccess.IsSyncronized("ColourSelectionCurrentOutputRange4_ColourSelection", BlockNo), true, elmPageSource4);
                    if (func.ColourSelectionRange4Visible(Arg))
                    {
                        level3Value = Arg.Variables.GetVariable("ColourRgbValueCurrentOutputRange4_Red").ValueStr;
                        level3Value = level3Value + ':' + Arg.Variables.GetVariable("ColourRgbValueCurrentOutputRange4_Green").ValueStr;
                        level3Value = level3Value + ':' + Arg.Variables.GetVariable("ColourRgbValueCurrentOutputRange4_Blue").ValueStr;
                        AddParameter("ColourRgbValueCurrentOutputRange4_RGB", Arg.Dictionary.Text("DevA_sId_180515_084638"), level3Value, elmPageSource4);
                    }
                    AddParameter("LedRange4Blink_Blink", elmPageSource4, BlockNo, Indent.Standard);
                    parentElement.AddElement(elmPageSource4);
                }

                // Range 5 has no following range, so it always shows the physical-range maximum
                // with the unit.
                if (func.DisplayArea5Visible(Arg))
                {
                    SXmlElement elmPageSource5 = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", true.ToString(), elmPageSource5);
                    Documentation.AddAttribute("PageName", "ColourSelection5", elmPageSource5);
                    Documentation.AddAttribute("Label", dictionary.Text("DevB_sId_201104_113245"), elmPageSource5);

                    string level2valueColorPulser5 = level2Value;
                    level2valueColorPulser5 = level2valueColorPulser5 + ' ' + dev2unit;
                    AddParameter("ColourSelectionCurrentOutputRange5_UpperValue", dictionary.Text("DevA_sId_200707_090234"), level2valueColorPulser5, VariablesAccess.IsSyncronized("ColourSelectionCurrentOutputRange5_UpperValue", BlockNo), true, elmPageSource5);
                    AddParameter("ColourSelectionCurrentOutputRange5_ColourSelection", dictionary.Text("DevA_sId_180515_084638"), VariablesAccess.GetValue("ColourSelectionCurrentOutputRange5_ColourSelection", BlockNo), VariablesAccess.IsSyncronized("ColourSelectionCurrentOutputRange5_ColourSelection", BlockNo), true, elmPageSource5);
                    if (func.ColourSelectionRange5Visible(Arg))
                    {
                        level3Value = Arg.Variables.GetVariable("ColourRgbValueCurrentOutputRange5_Red").ValueStr;
                        level3Value = level3Value + ':' + Arg.Variables.GetVariable("ColourRgbValueCurrentOutputRange5_Green").ValueStr;
                        level3Value = level3Value + ':' + Arg.Variables.GetVariable("ColourRgbValueCurrentOutputRange5_Blue").ValueStr;
                        AddParameter("ColourRgbValueCurrentOutputRange5_RGB", Arg.Dictionary.Text("DevA_sId_180515_084638"), level3Value, elmPageSource5);
                    }
                    AddParameter("LedRange5Blink_Blink", elmPageSource5, BlockNo, Indent.Standard);
                    parentElement.AddElement(elmPageSource5);
                }
            }
            catch (Exception e)
            {
                // An exception ends the method without being rethrown. Entries and pages added
                // before it stay in parentElement.
                string e_mess = e.Message;
            }
        }

        /// <summary>
        /// Documents general display and LED colour parameters, always for block 0, with no picture
        /// and no range pages.
        /// </summary>
        private void DisplayAreas(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            try
            {
                DtmMethodArgument Arg = new DtmMethodArgument(devData, context, dictionary);
                // Same namespace lookup and cast as in DisplayAreasSettingsBarMet. A failed cast
                // ends the method through the catch before any parameter is added.
                P3Bar1xFunctions func = (P3Bar1xFunctions)DtmMethodsBase.GetFunctionsByNamespace(Arg.Context.FunctionNameSpace);
                bool bDisplayVisible = func.DisplayVisible(Arg);

                // The illumination, language and picture-selection parameters are written only
                // when the functions object reports a display.
                if (bDisplayVisible)
                {
                    AddParameter("DisplayIllumination2L_Selection", parentElement, 0, Indent.Standard);
                    AddParameter("DisplayConfig_Language", parentElement, 0, Indent.Standard);
                    AddParameter("DisplayConfig_PictureSelection", parentElement, 0, Indent.Standard);
                }
                
                
                // The device-state colour assignment is always written. The three LED channel
                // adjustment parameters follow only when ColorAdjustmentStateVisible returns true.
                AddParameter("ColorAssignmentStates_DeviceState", parentElement, 0, Indent.Standard);
                if (func.ColorAdjustmentStateVisible(Arg))
                {
                    AddParameter("LedColourAdjustmentState_Red", parentElement, 0, Indent.Standard);
                    AddParameter("LedColourAdjustmentState_Green", parentElement, 0, Indent.Standard);
                    AddParameter("LedColourAdjustmentState_Blue", parentElement, 0, Indent.Standard);
                }
            }
            catch (Exception e)
            {
                // An exception ends the method without being rethrown; parameters added before it
                // remain.
                string e_mess = e.Message;
            }
        }
    }
}
