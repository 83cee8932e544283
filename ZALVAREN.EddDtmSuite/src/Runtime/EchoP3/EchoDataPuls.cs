/*
 * Parses an echo list record: a version byte and a 16-bit echo count, then that many fixed 34-byte
 * entries, each read by Echo.Read, which advances the shared index.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
    public class EchoDataPuls : EchoDataItem
    {
        public int EchoCount;

        public class Echo
        {
            public ushort Id;
            public float Distance;
            public float Start;
            public float Length;
            public float Amplitude;
            public float FalseEchoProb;
            public float SignalReliability;
            public float Mobility;
            public float LevelEchoProbability;

            /// <summary>
            /// Needs 34 bytes from idx, a 16-bit id and eight floats, so idx + 33 must be a valid
            /// index; on false, idx is unchanged.
            /// </summary>
            internal bool Read(byte[] data, ref int idx)
            {
                if (idx < 0 || idx + 33 >= data.Length)
                {
                    return false;
                }
                Id = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2, false); // Id (U16)
                idx = idx + 2;
                Distance = ByteArray.BytesToFloatVVO3(data, idx); // Distance (Float)
                idx = idx + 4;
                Start = ByteArray.BytesToFloatVVO3(data, idx); // Start (Float)
                idx = idx + 4;
                Length = ByteArray.BytesToFloatVVO3(data, idx); // Length (Float)
                idx = idx + 4;
                Amplitude = ByteArray.BytesToFloatVVO3(data, idx); // Amplitude (Float)
                idx = idx + 4;
                FalseEchoProb = ByteArray.BytesToFloatVVO3(data, idx); // FalseEchoProb (Float)
                idx = idx + 4;
                SignalReliability = ByteArray.BytesToFloatVVO3(data, idx); // SignalReliability (Float)
                idx = idx + 4;
                Mobility = ByteArray.BytesToFloatVVO3(data, idx); // Mobility (Float)
                idx = idx + 4;
                LevelEchoProbability = ByteArray.BytesToFloatVVO3(data, idx); // LevelEchoProbability (Float)
                idx = idx + 4;

                return true;
            }
        }

        public Echo[] Items;

        public EchoDataPuls(CurveTypes curveType) : base(curveType)
        {
            // Starts empty, so Items is not null before the first Read.
            Items = new Echo[0];
        }

        public override bool Read(byte[] data, ref int idx)
        {
            // Needs the version byte and the 2-byte count, 3 bytes from idx.
            if (idx < 0 || idx + 2 >= data.Length)
            {
                return false;
            }
            Version = data[idx++]; // Version(U8)
            EchoCount = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2, false); // EntryCount(U16)
            idx = idx + 2;
            // A count of 0 gives an empty array and returns true. If an entry is too short, Read
            // returns false; Items then holds the entries read so far and null after them, with
            // idx just past the last whole entry.
            Items = new Echo[EchoCount];
            for (int i = 0; i < Items.Length; i++)
            {
                Echo echo = new Echo();
                if (!echo.Read(data, ref idx))
                {
                    return false;
                }
                Items[i] = echo;
            }
            return true;
        }
    }
}
