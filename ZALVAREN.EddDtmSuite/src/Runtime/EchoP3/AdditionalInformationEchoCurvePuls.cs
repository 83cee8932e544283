using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
    /// <summary>
    /// Additional curve information. Its length comes from its own header, which lets older and
    /// newer layouts share one reader.
    /// </summary>
    public class AdditionalInformationEchoCurvePuls : EchoDataItem
    {
        public float MinAdjustment;
        public float MaxAdjustment;
        public float VesselHeight;
        public int LevelEchoId;
        public int LevelEchoStatus;
        public float FocusRangeStart;
        public float FocusRangeEnd;
        public float Distance;
        public int DistanceStatus;
        public float AddRange;

        public AdditionalInformationEchoCurvePuls(CurveTypes curveType) : base(curveType)
        {

        }

        public override bool Read(byte[] data, ref int idx)
        {
            // The fixed fields take 30 bytes starting at idx, so idx + 29 must be a valid index
            // before anything is read.
            if (idx + 29 >= data.Length)
            {
                return false;
            }
            Version = data[idx++]; //AIECD Version (U8)
            int idxLast;
            byte headerLen = data[idx++];  //HeaderLength (U8)
            // The header length counts the bytes after the length byte, so idxLast marks the start
            // of the next item.
            idxLast = idx + headerLen;
            MinAdjustment = ByteArray.BytesToFloatVVO3(data, idx); //Adjustment Limit (Float)
            idx = idx + 4;
            MaxAdjustment = ByteArray.BytesToFloatVVO3(data, idx); //Filter Range (Float)
            idx = idx + 4;
            VesselHeight = ByteArray.BytesToFloatVVO3(data, idx); //Vessel Height (Float)
            idx = idx + 4;
            LevelEchoId = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2, false); //Level Id (U16)
            idx = idx + 2;
            LevelEchoStatus = data[idx];  //Level Status (U8)
            idx = idx + 1;

            FocusRangeStart = ByteArray.BytesToFloatVVO3(data, idx); //Focus Range Start (float)
            idx = idx + 4;
            FocusRangeEnd = ByteArray.BytesToFloatVVO3(data, idx); //Focus Range End (float)
            idx = idx + 4;
            Distance = ByteArray.BytesToFloatVVO3(data, idx);  //Distance (Float)
            idx = idx + 4;
            DistanceStatus = data[idx];   //Distance Status (U8)
            idx = idx + 1;

            // AddRange is read only when the header reaches 4 more bytes. Otherwise it defaults to
            // 1.0.
            if (idx + 4 <= idxLast)
            {
                AddRange = ByteArray.BytesToFloatVVO3(data, idx); //Add Range (Float)
                idx = idx + 4;
            }
            else
            {
                AddRange = 1.0f;
            }

            // Skips any trailing fields, whatever the version.
            idx = idxLast;
            return true;
        }
    }
}
