/*
 * Writes the FMCW variant of the paired table through LintabWriterP3's loop, overriding only how
 * items are named and where validity goes. Level values are the x and volume values the y.
 * Position 0 uses the First postfix and position 1 the Second postfix, so index 0 at position 1
 * writes LinarizationPoints1And2_SecondLevelValue.
 */
using ModelLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    /// <summary>
    /// The FMCW writer names points from 1 instead of 0, so pair index n is written under the names
    /// n+1 and n+2; the 33rd point (index 32) stands alone, as LintabLoaderP3Fmcw reads it.
    /// </summary>
    class LintabWriterP3Fmcw : LintabWriterP3
    {
        string FirstInputPostfix { get; set; }
        string FirstOutPostfix { get; set; }
        string SecondInputPostfix { get; set; }
        string SecondOutPostfix { get; set; }
        string NamePrefix { get; set; }

        public LintabWriterP3Fmcw()
        {
            NamePrefix = "LinarizationPoints";
            FirstInputPostfix = "FirstLevelValue";
            SecondInputPostfix = "SecondLevelValue";
            FirstOutPostfix = "FirstVolumeValue";
            SecondOutPostfix = "SecondVolumeValue";
            MaxValue = 100.0f;
        }

        protected override VvoDataItemFloat CreatePointX(int no, int subno)
        {
            // Index 32 is the largest the base loop passes, so names never go beyond 33.
            if (no == 32)
                // last point
                return new VvoDataItemFloat(string.Format("{2}{0}_{1}", (no + 1), subno == 0 ? FirstInputPostfix : SecondInputPostfix, NamePrefix));
            else
                return new VvoDataItemFloat(string.Format("{3}{0}And{1}_{2}", (no + 1), (no + 1) + 1, subno == 0 ? FirstInputPostfix : SecondInputPostfix, NamePrefix));
        }

        protected override VvoDataItemFloat CreatePointY(int no, int subno)
        {
            if (no == 32)
                // last point
                return new VvoDataItemFloat(string.Format("{2}{0}_{1}", (no + 1), subno == 0 ? FirstOutPostfix : SecondOutPostfix, NamePrefix));
            else
                return new VvoDataItemFloat(string.Format("{3}{0}And{1}_{2}", (no + 1), (no + 1) + 1, subno == 0 ? FirstOutPostfix : SecondOutPostfix, NamePrefix));
        }
        /// <summary>
        /// Unlike the base version, the validity value passed in is written as given, to one item
        /// per pair; index 4, for example, writes LinarizationPoints5And6_PointValidity.
        /// </summary>
        protected override VvoDataItemInt CreatePointValid(int no, int subno, int validity)
        {
            if (no == 32)
                // last point
                return new VvoDataItemInt(string.Format("{1}{0}_PointValidity", (no + 1), NamePrefix)) { Value = validity };
            else
                return new VvoDataItemInt(string.Format("{2}{0}And{1}_PointValidity", (no + 1), (no + 1) + 1, NamePrefix)) { Value = validity };
        }
    }
}
