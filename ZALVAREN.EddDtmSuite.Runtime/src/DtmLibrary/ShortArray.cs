/*
 * Holds 16-bit values and converts them to and from a hex string with four digits per value.
 */
using System;
using System.Globalization;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Definition eines Short-Array-Parameters
    /// </summary>
    public class ShortArray
    {
        private short[] data;

        /// <summary>
        /// Parameterloser Konstruktor
        /// </summary>
        public ShortArray()
        {
            this.data = new short[0];
        }

        /// <summary>
        /// Konstruktor mit einer Wertangabe
        /// </summary>
        /// <param name="data"></param>
        public ShortArray(short[] data)
        {
            // Keeps the given array reference; it is not copied.
            this.data = data;
        }

        /// <summary>
        /// Konstruktor mit einer Wertangabe
        /// </summary>
        /// <param name="hex"></param>
        public ShortArray(String hex)
        {
            this.StringValue = hex;
        }

        /// <summary>
        /// Property für den Stringwert
        /// </summary>
        public String StringValue
        {
            get { return ShortToHex(this.data); }
            set { this.data = HexToShort(value); }
        }

        public static String ShortToHex(short[] data)
        {
            String result = String.Empty;
            for (int i = 0; i < data.Length; i++)
            {
                // X4 writes exactly four digits for a short, so -1 becomes "FFFF".
                result += String.Format("{0:X4}", data[i]);
            }

            return result;
        }

        public static short[] HexToShort(String hex)
        {
            // Leftover characters after the last full group of four are ignored: "00FF12" yields
            // one value, 255. Null input throws, and "" yields an empty array.
            int length = hex.Length / 4;
            short[] data = new short[length];
            for (int i = 0; i < length; i++)
            {
                // Each group is parsed as an Int32 and then cast, so "FFFF" gives 65535 and
                // becomes -1. Leading spaces inside a group are accepted.
                data[i] = (short)Int32.Parse(hex.Substring(i * 4, 4),
                    NumberStyles.HexNumber | NumberStyles.AllowLeadingWhite, NumberFormatInfo.InvariantInfo);
            }

            return data;
        }


     }

}
