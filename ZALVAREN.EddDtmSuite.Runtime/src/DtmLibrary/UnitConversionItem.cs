namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// One row of the unit conversion table: the unit's class and how a value in it relates to the
    /// class base (UnitList.conv0: base * Factor; conv1: base * Factor + Offset; conv2: Offset +
    /// Numerator / base). The empty row (class 0) marks a code without conversion data.
    /// </summary>
    public class UnitConversionItem
    {
        public UnitConversionItem()
        {
            this.Conversion = -1;
        }

        public UnitConversionItem(int unitClass, int conversion, double factor, double offset, double numerator)
        {
            this.Class = unitClass;
            this.Conversion = conversion;
            this.Factor = factor;
            this.Offset = offset;
            this.Numerator = numerator;
        }

        public int Class { get; private set; }

        public int Conversion { get; private set; }

        public double Factor { get; private set; }

        public double Offset { get; private set; }

        public double Numerator { get; private set; }
    }
}
