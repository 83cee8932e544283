/*
 * Parses one compressed curve record from a byte buffer at a moving index and expands its samples.
 * Read takes a header of scales, offsets and byte counts and copies the compressed payload that
 * HeaderLength locates. It passes the payload to UncompressPuls, which OverfillingDetectionData
 * also uses. The decoded values are fitted to UncompressedBytesCount / 2 samples, and idx ends
 * after the payload so the next record can follow.
 */
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
    public class CurveDataPuls : EchoDataItem
    {
        public byte HeaderLength;
        public float XScale;
        public float XOffset;
        public float YScale;
        public float YOffset;
        protected ushort CompressedBytesCount;
        protected ushort UncompressedBytesCount;
        public float ReferenceEchoPosition;
        public ushort ChangeCounter;
        public float ReferenzechoPositionMax;

        protected byte[] CompressedBytes;
        /// <summary>
        /// Assigned only by a Read that returns true.
        /// </summary>
        public short[] Uncompressed;

        public CurveDataPuls(CurveTypes curveType) : base(curveType)
        {
        }

        /// <summary>
        /// Returns false when the buffer is too short for the header, the version 2 fields or the
        /// payload; idx is then left partway through the record.
        /// </summary>
        public override bool Read(byte[] data, ref int idx)
        {
            // 26 bytes must lie from idx on: the version and length bytes plus the 24-byte header
            // of version 1.
            if (idx + 25 >= data.Length)
            {
                return false;
            }
            Version = data[idx++]; // Version(U8)
            HeaderLength = data[idx++]; // Header length(U8)
            // The payload starts HeaderLength bytes after the length byte. For example, idx 10 on
            // entry and HeaderLength 25 give 12 + 25 - 1 = 36, right after the 24 version 1 field
            // bytes.
            int compressedStartIdx = idx + HeaderLength - 1; // HeaderLength incudes version 
            XScale = ByteArray.BytesToFloatVVO3(data, idx); // xScale (Float)
            idx = idx + 4;
            XOffset = ByteArray.BytesToFloatVVO3(data, idx); // xOffset (Float)
            idx = idx + 4;
            YScale = ByteArray.BytesToFloatVVO3(data, idx); // yScale (Float)
            idx = idx + 4;
            YOffset = ByteArray.BytesToFloatVVO3(data, idx); // yOffset (Float)
            idx = idx + 4;
            CompressedBytesCount = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2, false); // Compressed bytes count (U16)
            idx = idx + 2;
            UncompressedBytesCount = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2, false); // Uncompressed bytes count (U16)
            idx = idx + 2;
            ReferenceEchoPosition = ByteArray.BytesToFloatVVO3(data, idx); // ReferenzechoPosition (Float)
            idx = idx + 4;
            // Version 2 and later add a change counter and a second reference position, 6 more
            // bytes that must be present; older versions set the counter to 0 and leave
            // ReferenzechoPositionMax as it was.
            if (Version >= 2)
            {
                if (idx + 5 >= data.Length)
                {
                    return false;
                }
                ChangeCounter = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2, false);
                idx = idx + 2;
                ReferenzechoPositionMax = ByteArray.BytesToFloatVVO3(data, idx); // ReferenzechoPosition max (Float)
                idx = idx + 4;
            }
            else
            {
                ChangeCounter = 0;
            }
            // A payload shorter than the 2-byte start value, or one that runs past the buffer,
            // returns false before decoding.
            if (CompressedBytesCount < 2)
            {
                return false;
            }
            CompressedBytes = new byte[CompressedBytesCount];
            for (int i = 0; i < CompressedBytesCount; i++)
            {
                if (i + compressedStartIdx >= data.Length)
                {
                    return false;
                }
                CompressedBytes[i] = data[i + compressedStartIdx]; // copy compressed bytes
            }
            short[] uncompressed = UncompressPuls(CompressedBytes, UncompressedBytesCount);
            // The count is in bytes and each sample takes two, so 1000 bytes give 500 samples;
            // decoded values beyond that are dropped, and missing ones become 0.
            int uncompressedLen = UncompressedBytesCount / 2;
            Uncompressed = new short[uncompressedLen];
            for (int i = 0; i < uncompressedLen; i++)
            {
                if (i < uncompressed.Length)
                {
                    Uncompressed[i] = uncompressed[i];
                }
                else
                {
                    Uncompressed[i] = 0;
                }
            }
            // idx moves past the payload, not past the parsed fields, so any extra header bytes
            // are skipped.
            idx = compressedStartIdx + CompressedBytesCount;
            return true;
        }

        private enum DecompressState { fstPfx, scndPfx, sign, pdiff, ndiff }

        /// <summary>
        /// Decodes a start value followed by variable-length differences, reading bits from bit 16
        /// on with the high bit of each byte first. Each code is a prefix, a sign bit and magnitude
        /// bits. Prefix 0 has 2 bits for 0..3, prefix 10 has 4 bits plus 4 for 4..19, and prefix 11
        /// has 10 bits plus 20 for 20..1043. The result holds the start value plus one value per
        /// complete code, capped at uncompressedBytesCount entries.
        /// </summary>
        internal static short[] UncompressPuls(byte[] cCurve, ushort uncompressedBytesCount)
        {
            short rval = (short)ByteArray.BytesToLongVVO3(cCurve, 0, 2, true);
            short num = 0;
            short numAdd = 0;
            ArrayList fs2 = new ArrayList();

            fs2.Add(rval);

            // byte to bits
            bool[] bits = new bool[cCurve.Length * 8];
            byte[] masks = { 128, 64, 32, 16, 8, 4, 2, 1 };
            bool bit = false;
            for (int i = 0; i < cCurve.Length; i++)
            {
                byte curByte = cCurve[i];
                for (int j = 0; j < 8; j++)
                {
                    bit = (curByte & masks[j]) != 0;
                    bits[i * 8 + j] = bit;
                }
            }

            // decompress bits
            DecompressState ind = DecompressState.fstPfx;
            short lent = 0;
            // A code cut off by the end of the data adds no value.
            for (int i = 16; i < bits.Length; i++)
            {
                switch (ind)
                {
                    case DecompressState.fstPfx:
                        num = 0;
                        if (bits[i])
                        {
                            ind = DecompressState.scndPfx;
                            break;
                        }
                        else
                        {
                            ind = DecompressState.sign;
                            lent = 1;
                            numAdd = 0;
                            break;
                        }
                    case DecompressState.scndPfx:
                        if (bits[i])
                        {
                            lent = 9;
                            numAdd = 20;
                        }
                        else
                        {
                            lent = 3;
                            numAdd = 4;
                        }
                        ind = DecompressState.sign;
                        break;
                    case DecompressState.sign:
                        if (bits[i])
                        {
                            ind = DecompressState.ndiff;
                        }
                        else
                        {
                            ind = DecompressState.pdiff;
                        }
                        break;
                    case DecompressState.pdiff:
                        if (bits[i])
                        {
                            num |= (short)(1 << lent);
                        }
                        lent--;
                        if (lent >= 0)
                        {
                            break;
                        }
                        else
                        {
                            ind = DecompressState.fstPfx;
                            // Bits 0 0 1 0 are prefix 0, a positive sign and magnitude 10, so 2 is
                            // added to the running value; the short cast wraps sums outside
                            // -32768..32767.
                            rval = (short)(rval + num + numAdd);
                            fs2.Add(rval);
                            break;
                        }
                    case DecompressState.ndiff:
                        // Negative magnitudes use inverted bits and an offset of one: bits 0 1 1 1
                        // give num 0 and subtract 1, while bits 0 1 0 0 give num 3 and subtract 4.
                        if (!bits[i])
                        {
                            num |= (short)(1 << lent);
                        }
                        lent--;
                        if (lent < 0)
                        {
                            ind = DecompressState.fstPfx;
                            rval = (short)(rval - num - 1 - numAdd);
                            fs2.Add(rval);
                        }
                        break;
                }
            }

            short[] result;
            if (fs2.Count > uncompressedBytesCount)
            {
                result = new short[uncompressedBytesCount];
                fs2.CopyTo(0, result, 0, uncompressedBytesCount);
            }
            else
            {
                result = new short[fs2.Count];
                fs2.CopyTo(result);
            }
            return result;
        }
    }
}
