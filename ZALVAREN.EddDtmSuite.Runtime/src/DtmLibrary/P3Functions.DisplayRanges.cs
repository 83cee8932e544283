using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// The coloured display ranges of the P3 pulse radars (LedRange...) and pressure transmitters
    /// (...CurrentOutputRange...), as the device documentation shows them.
    /// </summary>
    public partial class P3Functions
    {
        /// <summary>Red, green, blue of the preset colours by selection value; 0 is the user's own colour.</summary>
        private static readonly int[][] RangeColourPresets =
        {
            null, new[] { 0, 255, 0 }, new[] { 255, 255, 0 }, new[] { 255, 0, 0 }, new[] { 0, 0, 255 },
            new[] { 255, 255, 255 }, new[] { 255, 0, 255 }, new[] { 0, 255, 255 }, new[] { 255, 128, 0 }
        };

        /// <summary>The first of the variables that exists, null when none does.</summary>
        private static InstanceVariable FirstVariable(DtmMethodArgument arg, params string[] names)
        {
            foreach (string name in names)
            {
                InstanceVariable variable = arg.Variables.GetVariable(name);
                if (variable != null)
                {
                    return variable;
                }
            }
            return null;
        }

        /// <summary>The colours of the states are assigned one by one: the signalisation style is individual (0).</summary>
        public bool ColorAssignmentVisible(DtmMethodArgument arg)
        {
            InstanceVariable style = arg.Variables.GetVariable("GlobalSignalisationStyle_SignalisationStyle");
            return style != null && style.ValueInt == 0;
        }

        /// <summary>The number of display ranges: the stored signalisation style plus one.</summary>
        public int DisplayAreaCount(DtmMethodArgument arg)
        {
            InstanceVariable style = FirstVariable(arg, "LedRangesNumRanges_SignalisationStyle", "GlobalSignalisationStyleCurrentOutput_SignalisationStyle");
            return style == null ? 0 : style.ValueInt + 1;
        }

        public bool DisplayArea1Visible(DtmMethodArgument arg) { return DisplayAreaCount(arg) >= 1; }

        public bool DisplayArea2Visible(DtmMethodArgument arg) { return DisplayAreaCount(arg) >= 2; }

        public bool DisplayArea3Visible(DtmMethodArgument arg) { return DisplayAreaCount(arg) >= 3; }

        public bool DisplayArea4Visible(DtmMethodArgument arg) { return DisplayAreaCount(arg) >= 4; }

        public bool DisplayArea5Visible(DtmMethodArgument arg) { return DisplayAreaCount(arg) >= 5; }

        private static InstanceVariable RangeColourSelection(DtmMethodArgument arg, int range)
        {
            return FirstVariable(arg, "LedRangeColourRange" + range + "_ColourSelection", "ColourSelectionCurrentOutputRange" + range + "_ColourSelection");
        }

        /// <summary>The range's own red, green and blue are shown: its colour selection is 0 (own colour).</summary>
        public bool ColourSelectionRangeXVisible(DtmMethodArgument arg, int range)
        {
            InstanceVariable selection = RangeColourSelection(arg, range);
            return selection != null && selection.ValueInt == 0;
        }

        public bool ColourSelectionRange1Visible(DtmMethodArgument arg) { return ColourSelectionRangeXVisible(arg, 1); }

        public bool ColourSelectionRange2Visible(DtmMethodArgument arg) { return ColourSelectionRangeXVisible(arg, 2); }

        public bool ColourSelectionRange3Visible(DtmMethodArgument arg) { return ColourSelectionRangeXVisible(arg, 3); }

        public bool ColourSelectionRange4Visible(DtmMethodArgument arg) { return ColourSelectionRangeXVisible(arg, 4); }

        public bool ColourSelectionRange5Visible(DtmMethodArgument arg) { return ColourSelectionRangeXVisible(arg, 5); }

        /// <summary>
        /// One component ("red", "green" or "blue") of a range's colour: the preset colour of its
        /// selection, or the range's own value when the selection is 0; 0 when unknown.
        /// </summary>
        public int GetRangeColour(DtmMethodArgument arg, int range, string component)
        {
            int index = component == "red" ? 0 : component == "green" ? 1 : 2;
            InstanceVariable selection = RangeColourSelection(arg, range);
            if (selection == null)
            {
                return 0;
            }
            if (selection.ValueInt == 0)
            {
                string suffix = index == 0 ? "_Red" : index == 1 ? "_Green" : "_Blue";
                InstanceVariable own = FirstVariable(arg, "LedRangeCustomerColourRange" + range + suffix, "ColourRgbValueCurrentOutputRange" + range + suffix);
                return own == null ? 0 : own.ValueInt;
            }
            int[] preset = selection.ValueInt > 0 && selection.ValueInt < RangeColourPresets.Length ? RangeColourPresets[selection.ValueInt] : null;
            return preset == null ? 0 : preset[index];
        }
    }

    /// <summary>The functions of the P3 point level switches.</summary>
    public partial class P3PointFunctions : P3Functions
    {
    }
}
