/*
 * Reads the FMCW variant of the paired linearization table through the base loader's loop,
 * changing only how item names are built; level values are the x and volume values the y. Pair
 * number n maps to names containing nAnd(n+1), for example
 * LinarizationPoints1And2_FirstLevelValue. Pair 33 is named alone, as LinarizationPoints33_...,
 * because the base loop keeps only its first point.
 */
using ModelLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    class LintabLoaderP3Fmcw : LintabLoaderP3
    {
        string FirstInputPostfix { get; set; }
        string FirstOutPostfix { get; set; }
        string SecondInputPostfix { get; set; }
        string SecondOutPostfix { get; set; }
        string NamePrefix { get; set; }
        public LintabLoaderP3Fmcw()
        {
            // Prefix and postfixes combine with the pair number; position 0 picks the First
            // postfix and position 1 the Second postfix.
            NamePrefix = "LinarizationPoints";
            FirstInputPostfix = "FirstLevelValue";
            SecondInputPostfix = "SecondLevelValue";
            FirstOutPostfix = "FirstVolumeValue";
            SecondOutPostfix = "SecondVolumeValue";
            MaxValue = 100.0f;
        }

        protected override VvoDataItemFloat CreatePointX(int no, int subno)
        {
            if(no == 33)
                // last point
                return new VvoDataItemFloat(string.Format("{2}{0}_{1}", no, subno==0 ? FirstInputPostfix : SecondInputPostfix, NamePrefix));
            else
                return new VvoDataItemFloat(string.Format("{3}{0}And{1}_{2}", no, no + 1, subno == 0 ? FirstInputPostfix : SecondInputPostfix, NamePrefix));
        }

        protected override VvoDataItemFloat CreatePointY(int no, int subno)
        {
            if (no == 33)
                // last point
                return new VvoDataItemFloat(string.Format("{2}{0}_{1}", no, subno == 0 ? FirstOutPostfix : SecondOutPostfix, NamePrefix));
            else
                return new VvoDataItemFloat(string.Format("{3}{0}And{1}_{2}", no, no + 1, subno == 0 ? FirstOutPostfix : SecondOutPostfix, NamePrefix));
        }
    }
}
