namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// The culture-independent number parsing of DtmMethodsBase, called on the text.
    /// </summary>
    public static class StringParseExtensions
    {
        public static int IntParse(this string value)
        {
            return DtmMethodsBase.IntParse(value);
        }

        public static double DoubleParse(this string value)
        {
            return DtmMethodsBase.DoubleParse(value);
        }
    }
}
