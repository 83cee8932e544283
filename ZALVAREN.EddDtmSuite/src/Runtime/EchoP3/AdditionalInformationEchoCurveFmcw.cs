using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
    /// <summary>
    /// FMCW variant of the additional curve information; it adds nothing to the pulse reader, and
    /// its Read override keeps the same byte layout.
    /// </summary>
    public class AdditionalInformationEchoCurveFmcw : AdditionalInformationEchoCurvePuls
    {
        public AdditionalInformationEchoCurveFmcw(EchoDataItem.CurveTypes curveType) : base(curveType)
        {

        }

        public override bool Read(byte[] data, ref int idx)
        {
            // The fixed fields take 30 bytes starting at idx. The check needs idx + 29 to be a
            // valid index, so anything shorter is rejected before any byte is read.
            if (idx + 29 >= data.Length)
            {
                return false;
            }
            Version = data[idx++]; //AIECD Version (U8)
            int idxLast;
            byte headerLen = data[idx++];  //HeaderLength (U8)
            // headerLen counts the bytes after the length byte, so idxLast is where the next item
            // starts, whatever fields this version carries.
            idxLast = idx + headerLen;
            MinAdjustment = ByteArray.BytesToFloatVVO3(data, idx); //Adjustment Limit (Float)
            idx = idx + 4;
            MaxAdjustment = ByteArray.BytesToFloatVVO3(data, idx); //Filter Range (Float)
            idx = idx + 4;
            VesselHeight = ByteArray.BytesToFloatVVO3(data, idx); //Vessel Height (Float)
            idx = idx + 4;
            LevelEchoId = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2, false); ; //Level Id (U16)
            idx = idx + 2;
            LevelEchoStatus = data[idx]; //Level Status (U8)
            idx = idx + 1;

            FocusRangeStart = ByteArray.BytesToFloatVVO3(data, idx); //Focus Range Start (float)
            idx = idx + 4;
            FocusRangeEnd = ByteArray.BytesToFloatVVO3(data, idx); //Focus Range End (float)
            idx = idx + 4;
            Distance = ByteArray.BytesToFloatVVO3(data, idx);  //Distance (Float)
            idx = idx + 4;
            DistanceStatus = data[idx];   //Distance Status (U8)
            idx = idx + 1;

            // AddRange is present only when the header is long enough to hold it. Older headers
            // end after DistanceStatus, and then the default of 1.0 is used.
            if (idx + 4 <= idxLast)
            {
                AddRange = ByteArray.BytesToFloatVVO3(data, idx);  //Add Range (Float)
                idx = idx + 4;
            }
            else
            {
                AddRange = 1.0f;
            }

            // Jumping to idxLast skips any trailing fields that newer versions add, so later items
            // stay aligned.
            idx = idxLast;
            return true;
        }
    }
}
