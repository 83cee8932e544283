using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// The coloured operating-state ranges of the display and the relay colours, as the device
    /// documentation shows them. The last range's variables are named ...RangeEnd.
    /// </summary>
    public partial class MetV2Functions
    {
        private static string RangeName(string prefix, int range, int ranges, string suffix)
        {
            return prefix + (range >= ranges ? "End" : range.ToString()) + suffix;
        }

        public string GetUpperRangeValueName(int range, int ranges)
        {
            return RangeName("ColourSelectionUpperValueRange", range, ranges, "");
        }

        public string GetColorSelectionRangeName(int range, int ranges)
        {
            return RangeName("ColourSelectionRange", range, ranges, "");
        }

        public string GetColourRgbValueRangeName(int range, int ranges)
        {
            return RangeName("ColourRgbValueRange", range, ranges, "");
        }

        public string GetBlinkRangeName(int range, int ranges)
        {
            return RangeName("ColourBlinkRange", range, ranges, "");
        }

        /// <summary>
        /// One component ("red", "green" or "blue") of a range's colour: the range's own value when
        /// its colour selection is 0, else the preset colour of the selection; 0 when unknown.
        /// </summary>
        public int GetRangeColour(DtmMethodArgument arg, int range, string component, int ranges)
        {
            int index = component == "red" ? 0 : component == "green" ? 1 : 2;
            InstanceVariable selection = arg.Variables.GetVariable(GetColorSelectionRangeName(range, ranges));
            if (selection == null)
            {
                return 0;
            }
            if (selection.ValueInt == 0)
            {
                InstanceVariable own = arg.Variables.GetVariable(GetColourRgbValueRangeName(range, ranges) + (index == 0 ? "_Red" : index == 1 ? "_Green" : "_Blue"));
                return own == null ? 0 : own.ValueInt;
            }
            int[] preset = selection.ValueInt < RangeColourPresets.Length ? RangeColourPresets[selection.ValueInt] : null;
            return preset == null ? 0 : preset[index];
        }

        /// <summary>Red, green, blue of the preset colours by selection value; 0 is the user's own colour.</summary>
        private static readonly int[][] RangeColourPresets =
        {
            null, new[] { 0, 255, 0 }, new[] { 255, 255, 0 }, new[] { 255, 0, 0 }, new[] { 0, 0, 255 },
            new[] { 255, 255, 255 }, new[] { 255, 0, 255 }, new[] { 0, 255, 255 }, new[] { 255, 128, 0 }
        };

        /// <summary>The function block whose value colours the display (ColourBaseBlockNo).</summary>
        private static int ColourBaseBlock(DtmMethodArgument arg)
        {
            InstanceVariable block = arg.Variables.GetVariable("ColourBaseBlockNo");
            return block == null ? 1 : block.ValueInt;
        }

        private static double FbValue(DtmMethodArgument arg, string name)
        {
            InstanceVariable variable = arg.Variables.GetVariable(name, "FB", ColourBaseBlock(arg));
            return variable == null ? 0.0 : variable.ValueDbl;
        }

        /// <summary>Start of the coloured ranges: the scaling minimum of the colouring function block.</summary>
        public double DisplayOperatingStateRangeMin(DtmMethodArgument arg)
        {
            return FbValue(arg, "FbScalingMin");
        }

        /// <summary>End of the coloured ranges: the scaling maximum of the colouring function block.</summary>
        public double DisplayOperatingStateRangeMax(DtmMethodArgument arg)
        {
            return FbValue(arg, "FbScalingMax");
        }

        /// <summary>The scaling unit of the colouring function block.</summary>
        public string DisplayOperatingStateUnit(DtmMethodArgument arg)
        {
            InstanceVariable unit = arg.Variables.GetVariable("FbScalingUnitSel", "FB", ColourBaseBlock(arg));
            return unit == null ? "" : DtmMethodsBase.UnitString(unit.ValueInt, "VVO2");
        }

        /// <summary>The relay colours are shown when the device has a relay.</summary>
        public bool ColourBaseRelayVisible(DtmMethodArgument arg)
        {
            for (int relay = 1; relay <= 6; relay++)
            {
                if (RelayExists(arg, relay))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool RelayExists(DtmMethodArgument arg, int relay)
        {
            return arg.Variables.GetVariable("AbRelaisModeSel", "AB", relay) != null;
        }

        public bool ColourBaseRelay1Visible(DtmMethodArgument arg) { return RelayExists(arg, 1); }

        public bool ColourBaseRelay2Visible(DtmMethodArgument arg) { return RelayExists(arg, 2); }

        public bool ColourBaseRelay3Visible(DtmMethodArgument arg) { return RelayExists(arg, 3); }

        public bool ColourBaseRelay4Visible(DtmMethodArgument arg) { return RelayExists(arg, 4); }

        public bool ColourBaseRelay5Visible(DtmMethodArgument arg) { return RelayExists(arg, 5); }

        public bool ColourBaseRelay6Visible(DtmMethodArgument arg) { return RelayExists(arg, 6); }
    }
}
