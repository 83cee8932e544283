namespace ZALVAREN.Documentation.Contracts.DataObjects
{
    /// <summary>
    /// Data of the display areas picture: a gauge from RangeMin to RangeMax split into up to five
    /// coloured ranges at the thresholds.
    /// </summary>
    public class DisplayAreasSettingsDto
    {
        /// <summary>
        /// How the percent scale is labelled. Bar1/ModeA and Bar2/ModeB name the colour base block
        /// the device uses.
        /// </summary>
        public enum PercentScaleMode
        {
            IntegersWithTwoDecimals,
            OnlyIntegers,
            IntegersWithOneDecimal,
            Bar1,
            Bar2,
            ModeA = Bar1,
            ModeB = Bar2
        }

        public double RangeMin { get; set; }

        public double RangeMax { get; set; }

        public string Unit { get; set; }

        public int NumberOfRanges { get; set; } = 1;

        public int Decimals { get; set; } = 2;

        public PercentScaleMode PercentScale { get; set; }

        public double Threshold1 { get; set; }

        public double Threshold2 { get; set; }

        public double Threshold3 { get; set; }

        public double Threshold4 { get; set; }

        public bool Range1UseColor { get; set; }
        public byte Range1Color_R { get; set; }
        public byte Range1Color_G { get; set; }
        public byte Range1Color_B { get; set; }

        public bool Range2UseColor { get; set; }
        public byte Range2Color_R { get; set; }
        public byte Range2Color_G { get; set; }
        public byte Range2Color_B { get; set; }

        public bool Range3UseColor { get; set; }
        public byte Range3Color_R { get; set; }
        public byte Range3Color_G { get; set; }
        public byte Range3Color_B { get; set; }

        public bool Range4UseColor { get; set; }
        public byte Range4Color_R { get; set; }
        public byte Range4Color_G { get; set; }
        public byte Range4Color_B { get; set; }

        public bool Range5UseColor { get; set; }
        public byte Range5Color_R { get; set; }
        public byte Range5Color_G { get; set; }
        public byte Range5Color_B { get; set; }

        /// <summary>
        /// Colours as "#rrggbb"; null takes the picture's default.
        /// </summary>
        public string AeraBackgroundColor { get; set; }

        public string RangesOutlineColor { get; set; }

        public string LabelsColor { get; set; }

        public string ErrorRangeColor { get; set; }

        public string ErrorMessageColor { get; set; }

        /// <summary>
        /// Smallest angle a range is drawn with, in degrees.
        /// </summary>
        public float MinDrawAngle_deg { get; set; }
    }
}
