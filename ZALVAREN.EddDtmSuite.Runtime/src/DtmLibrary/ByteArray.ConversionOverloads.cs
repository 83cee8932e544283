using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Forms of the conversions the device model (ZALVAREN.EddDtmSuite) calls.
    /// </summary>
    public partial class ByteArray
    {
        /// <summary>Bytes of hex text, filled up with zeros to minLength and cut at maxLength.</summary>
        public static byte[] HexToBytes(string hex, int minLength, int maxLength)
        {
            byte[] data = HexToBytes(hex);
            byte[] result = new byte[Math.Min(Math.Max(data.Length, minLength), maxLength)];
            Array.Copy(data, result, Math.Min(data.Length, result.Length));
            return result;
        }

        public static float BytesToFloatVVO3(byte[] data)
        {
            return BytesToFloatVVO3(data, 0);
        }

        /// <summary>The four bytes, low byte first, of a whole number given as text.</summary>
        public static byte[] LongToBytesVVO2(string value)
        {
            return LongToBytesVVO2(long.Parse(value.Trim()));
        }
    }
}
