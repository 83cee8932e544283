/*
 * Base type for the records in an echo response: each record holds its curve type and a version
 * byte. ReadNextType reads the 2-byte type code at idx without moving idx. The base Read consumes
 * nothing and returns true, and derived types override it.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
    public class EchoDataItem
    {
        /// <summary>
        /// Values are distinct powers of two; ReadNextType casts any code, so values outside this
        /// list can occur.
        /// </summary>
        public enum CurveTypes
        {
            undefined = 0,
            RawEchoCurve = 1,
            PullUpFilteredCurve = 2,
            DetectionCurve = 4,
            EchoList = 8,
            FalseSignalCurve = 16,
            AddCurveData = 64,
            OverfillingDetectionData = 128,
            Baseline = 256,
            DifferenceBaseline = 512,
            DetectionCurveInfo = 1024,
            SilFunctionTestCurve = 2048
        };

        private CurveTypes curveType;
        public byte Version;
        public CurveTypes CurveType
        {
            get
            {
                return curveType;
            }
        }

        public EchoDataItem(CurveTypes curveType)
        {
            this.curveType = curveType;
        }


        public static CurveTypes ReadNextType(byte[] data, int idx)
        {
            return (CurveTypes)ByteArray.BytesToLongVVO3(data, idx, 2, false);
        }

        public virtual bool Read(byte[] data, ref int idx)
        {
            return true;
        }
    }
}
