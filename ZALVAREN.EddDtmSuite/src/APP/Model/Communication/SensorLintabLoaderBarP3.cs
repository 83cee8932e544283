/*
 * Reads the sensor linearization table through LintabLoaderP3's paired loop, with an x limit of
 * 10000 instead of 100 and names under the SensorLinearizationPoints prefix. Pair number n maps to
 * SensorLinearizationPoints plus nAnd(n+1)_ and a postfix, while pair 33 is named alone as
 * SensorLinearizationPoints33_. The X items take FirstInputPostfix and SecondInputPostfix and the
 * Y items the two Out postfixes, using the strings set in the constructor.
 */
using ModelLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    class SensorLintabLoaderBarP3 : LintabLoaderP3
    {

        string FirstInputPostfix { get; set; }
        string FirstOutPostfix { get; set; }
        string SecondInputPostfix { get; set; }
        string SecondOutPostfix { get; set; }
        string NamePrefix { get; set; }
        public SensorLintabLoaderBarP3()
        {
            FirstInputPostfix = "FirstInputValue";
            SecondInputPostfix = "SecondOutputValue";
            FirstOutPostfix = "FirstOutputValue";
            SecondOutPostfix = "SecondInputValue";
            NamePrefix = "SensorLinearizationPoints";
            // With this limit, reading goes on until an x value of 10000 or more, or pair 33.
            MaxValue = 10000.0f;
        }

        protected override VvoDataItemFloat CreatePointX(int no, int subno)
        {
            if (no == 33)
                // last point
                return new VvoDataItemFloat(string.Format("{2}{0}_{1}", no, subno == 0 ? FirstInputPostfix : SecondInputPostfix, NamePrefix));
            else
                return new VvoDataItemFloat(string.Format("{3}{0}And{1}_{2}", no, no + 1, subno == 0 ? FirstInputPostfix : SecondInputPostfix, NamePrefix));
        }

        protected override VvoDataItemFloat CreatePointY(int no, int subno)
        {
            if (no == 33)
                // last point
                return new VvoDataItemFloat(string.Format("{2}{0}_{1}", no, subno == 0? FirstOutPostfix : SecondOutPostfix, NamePrefix));
            else
                return new VvoDataItemFloat(string.Format("{3}{0}And{1}_{2}", no, no+1, subno == 0 ? FirstOutPostfix : SecondOutPostfix, NamePrefix));
        }
    }
}
