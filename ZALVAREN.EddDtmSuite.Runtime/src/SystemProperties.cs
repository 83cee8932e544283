namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class SystemProperties
    {
        /// <summary>
        /// Gets the number decimal separator of the current culture.
        /// </summary>
        public static string NumberDecimalSeparator()
        {
            // Read from CurrentCulture at each call, for example "," under a German culture and
            // "." under English.
            return System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        }
    }
}
