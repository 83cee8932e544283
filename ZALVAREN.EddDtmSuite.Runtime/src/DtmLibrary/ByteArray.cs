using System;
using System.Collections;
using System.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Conversions between device bytes and values. VVO2 data are low byte first, VVO3 data high
    /// byte first. Byte strings in variables are kept as hex text ("0A1B...").
    /// </summary>
    public partial class ByteArray
    {
        private byte[] bytes;

        /// <summary>A bit pattern given as hex text; bit 0 is the lowest bit of the first byte.</summary>
        public ByteArray(string hex)
        {
            this.bytes = HexToBytes(hex ?? "");
        }

        /// <summary>The pattern as hex text.</summary>
        public string StringValue
        {
            get { return BytesToHex(this.bytes); }
        }

        public void SetBit(int bitNo, bool value)
        {
            int index = bitNo / 8;
            if (index < 0 || index >= this.bytes.Length)
            {
                return;
            }
            if (value)
            {
                this.bytes[index] |= (byte) (1 << (bitNo % 8));
            }
            else
            {
                this.bytes[index] &= (byte) ~(1 << (bitNo % 8));
            }
        }

        public bool GetBit(int bitNo)
        {
            int index = bitNo / 8;
            return index >= 0 && index < this.bytes.Length && ((this.bytes[index] >> (bitNo % 8)) & 1) == 1;
        }

        public static string BytesToHex(byte[] data)
        {
            return data == null ? "" : BytesToHex(data, data.Length);
        }

        /// <summary>Hex text of the first length bytes.</summary>
        public static string BytesToHex(byte[] data, int length)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < length && i < data.Length; i++)
            {
                text.Append(data[i].ToString("X2"));
            }
            return text.ToString();
        }

        /// <summary>Bytes of hex text; blanks are skipped, an odd last digit is ignored.</summary>
        public static byte[] HexToBytes(string hex)
        {
            hex = (hex ?? "").Replace(" ", "");
            byte[] data = new byte[hex.Length / 2];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            }
            return data;
        }

        public static byte[] AsciiToByteArray(string text)
        {
            return Encoding.Latin1.GetBytes(text ?? "");
        }

        /// <summary>The text's bytes, cut to maxLength and padded with zeros to minLength.</summary>
        public static byte[] AsciiToByteArray(string text, int minLength, int maxLength)
        {
            byte[] data = AsciiToByteArray(text);
            byte[] result = new byte[Math.Min(Math.Max(data.Length, minLength), maxLength)];
            Array.Copy(data, result, Math.Min(data.Length, result.Length));
            return result;
        }

        /// <summary>Text up to the first zero byte.</summary>
        public static string ByteArrayToAscii(byte[] data)
        {
            int length = Array.IndexOf(data, (byte) 0);
            return Encoding.Latin1.GetString(data, 0, length < 0 ? data.Length : length);
        }

        public static sbyte ByteToSByte(byte value)
        {
            return unchecked((sbyte) value);
        }

        public static byte[] Copy(byte[] data, int index)
        {
            return Copy(data, index, data.Length - index);
        }

        public static byte[] Copy(byte[] data, int index, int length)
        {
            byte[] result = new byte[length];
            Array.Copy(data, index, result, 0, length);
            return result;
        }

        public static long BytesToLongVVO2(byte[] data, int index, int length)
        {
            return BytesToLongVVO2(data, index, length, false);
        }

        /// <summary>length bytes from index, low byte first; signed takes the top bit as sign.</summary>
        public static long BytesToLongVVO2(byte[] data, int index, int length, bool signed)
        {
            ulong value = 0;
            for (int i = length - 1; i >= 0; i--)
            {
                value = (value << 8) | data[index + i];
            }
            return Sign(value, length, signed);
        }

        /// <summary>length bytes from index, high byte first; signed takes the top bit as sign.</summary>
        public static long BytesToLongVVO3(byte[] data, int index, int length, bool signed)
        {
            ulong value = 0;
            for (int i = 0; i < length; i++)
            {
                value = (value << 8) | data[index + i];
            }
            return Sign(value, length, signed);
        }

        public static ushort BytesToUInt16VVO3(byte[] data, int index)
        {
            return (ushort) BytesToLongVVO3(data, index, 2, false);
        }

        public static float BytesToFloatVVO2(byte[] data, int index)
        {
            return BitConverter.Int32BitsToSingle((int) BytesToLongVVO2(data, index, 4, false));
        }

        public static float BytesToFloatVVO3(byte[] data, int index)
        {
            return BitConverter.Int32BitsToSingle((int) BytesToLongVVO3(data, index, 4, false));
        }

        /// <summary>Appends the four bytes of value, high byte first.</summary>
        public static void FloatToBytesVVO3(float value, IList data)
        {
            int bits = BitConverter.SingleToInt32Bits(value);
            for (int shift = 24; shift >= 0; shift -= 8)
            {
                data.Add((byte) (bits >> shift));
            }
        }

        /// <summary>The four bytes of value, low byte first.</summary>
        public static byte[] LongToBytesVVO2(long value)
        {
            return new byte[] { (byte) value, (byte) (value >> 8), (byte) (value >> 16), (byte) (value >> 24) };
        }

        private static long Sign(ulong value, int length, bool signed)
        {
            if (signed && length < 8 && (value & (1UL << (8 * length - 1))) != 0)
            {
                return (long) value - (1L << (8 * length));
            }
            return (long) value;
        }
    }
}
