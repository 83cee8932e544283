/*
 * Parses an overfill detection record. It reads the version and header length, a change counter,
 * the overfill limit and flag, scale values, the last updated point and the two byte counts. The
 * compressed payload that follows is decoded with CurveDataPuls.UncompressPuls. idx ends after the
 * payload so the next record can follow.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
    public class OverfillingDetectionData : EchoDataItem
    {
        public byte HeaderLength;
        public float XScale;
        public float XOffset;
        public float YScale;
        public float OverfillLimit;
        public bool Overfilled;
        public ushort LastActualizedPoint;
        protected ushort CompressedBytesCount;
        protected ushort UncompressedBytesCount;
        public ushort ChangeCounter;

        protected byte[] CompressedBytes;
        public short[] Uncompressed;

        public OverfillingDetectionData(CurveTypes curveType) : base(curveType)
        {
        }

        public override bool Read(byte[] data, ref int idx)
        {
            // The version and length bytes plus 25 bytes of header fields make 27 bytes, so idx +
            // 26 must be a valid index.
            if (idx + 26 >= data.Length)
            {
                return false;
            }
            Version = data[idx++]; // Version(U8)
            HeaderLength = data[idx++]; // Header length(U8)
            // With idx 10 on entry and HeaderLength 26, the payload starts at 12 + 26 - 1 = 37,
            // right after the 25 field bytes; a larger HeaderLength skips any extra header bytes.
            int compressedStartIdx = idx + HeaderLength - 1; // HeaderLength incudes version 
            ChangeCounter = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2, false);
            idx = idx + 2;
            OverfillLimit = ByteArray.BytesToFloatVVO3(data, idx);
            idx = idx + 4;
            // Any nonzero byte counts as overfilled.
            Overfilled = data[idx++] != 0;
            XScale = ByteArray.BytesToFloatVVO3(data, idx); // xScale (Float)
            idx = idx + 4;
            XOffset = ByteArray.BytesToFloatVVO3(data, idx); // xOffset (Float)
            idx = idx + 4;
            YScale = ByteArray.BytesToFloatVVO3(data, idx); // yScale (Float)
            idx = idx + 4;
            LastActualizedPoint = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2, false); // Last actualized point (U16)
            idx = idx + 2;
            CompressedBytesCount = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2, false); // Compressed bytes count (U16)
            idx = idx + 2;
            UncompressedBytesCount = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2, false); // Uncompressed bytes count (U16)
            idx = idx + 2;
            // Payloads under 2 bytes have no start value and are rejected, as are payloads that
            // run past the buffer.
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
            short[] uncompressed = CurveDataPuls.UncompressPuls(CompressedBytes, UncompressedBytesCount);
            // Samples take two bytes each; decoded values beyond UncompressedBytesCount / 2 are
            // dropped, and missing ones become 0.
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
            idx = compressedStartIdx + CompressedBytesCount;
            return true;
        }
    }
}
