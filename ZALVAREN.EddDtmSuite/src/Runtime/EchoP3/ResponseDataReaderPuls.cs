/*
 * Walks a response buffer of typed records and keeps the last record of each handled type in a
 * public field. Each record begins with a 2-byte type code, and the matching item's Read consumes
 * the rest and advances the shared index. The walk stops at the end of the buffer or after one
 * record when readOneElement is set. It also stops at the first record that fails to parse or at a
 * type it does not handle.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
    public class ResponseDataReaderPuls
    {
        private byte[] responseData;

        /// <summary>
        /// Each field stays null until a record of its type is read, and keeps a value from an
        /// earlier call unless the new buffer replaces it.
        /// </summary>
        public CurveDataPuls RawEchoCurve;
        public CurveDataPuls PullUpFilteredCurve;
        public CurveDataPuls DetectionCurve;
        public CurveDataPuls FalseSignalCurve;
        public EchoDataPuls EchoList;
        public AdditionalInformationEchoCurvePuls AddCurveData;
        public OverfillingDetectionData OverfillingDetection;

        /// <summary>
        /// Reads every record, starting at index 0.
        /// </summary>
        public bool Read(byte[] responseData)
        {
            int idx = 0;
            return Read(responseData, false, ref idx);
        }

        /// <summary>
        /// Returns false as soon as one record fails, with idx inside that record. Otherwise it
        /// returns true, with idx after the last record read.
        /// </summary>
        public bool Read(byte[] responseData, bool readOneElement, ref int idx)
        {
            bool res = true;
            this.responseData = responseData;
            do
            {
                EchoDataItem.CurveTypes ct = EchoDataItem.ReadNextType(responseData, idx);
                // The two bytes passed over here are the type code just read; each item's Read
                // starts at its version byte.
                idx = idx + 2; //skip Version

                switch (ct)
                {
                    case EchoDataItem.CurveTypes.DetectionCurve:
                        DetectionCurve = new CurveDataPuls(ct);
                        if (!DetectionCurve.Read(responseData, ref idx))
                        {
                            return false;
                        }
                        break;
                    case EchoDataItem.CurveTypes.EchoList:
                        EchoList = new EchoDataPuls(ct);
                        if (!EchoList.Read(responseData, ref idx))
                        {
                            return false;
                        }
                        break;
                    case EchoDataItem.CurveTypes.PullUpFilteredCurve:
                        PullUpFilteredCurve = new CurveDataPuls(ct);
                        if (!PullUpFilteredCurve.Read(responseData, ref idx))
                        {
                            return false;
                        }
                        break;
                    case EchoDataItem.CurveTypes.RawEchoCurve:
                        RawEchoCurve = new CurveDataPuls(ct);
                        if (!RawEchoCurve.Read(responseData, ref idx))
                        {
                            return false;
                        }
                        break;
                    case EchoDataItem.CurveTypes.FalseSignalCurve:
                        FalseSignalCurve = new CurveDataPuls(ct);
                        if (!FalseSignalCurve.Read(responseData, ref idx))
                        {
                            return false;
                        }
                        break;
                    case EchoDataItem.CurveTypes.AddCurveData:
                        AddCurveData = new AdditionalInformationEchoCurvePuls(ct);
                        if (!AddCurveData.Read(responseData, ref idx))
                        {
                            return false;
                        }
                        break;
                    case EchoDataItem.CurveTypes.OverfillingDetectionData:
                        OverfillingDetection = new OverfillingDetectionData(ct);
                        if (!OverfillingDetection.Read(responseData, ref idx))
                        {
                            return false;
                        }
                        break;
                    default:
                        // Unhandled codes such as Baseline or DetectionCurveInfo move idx to the
                        // end, so no later record is read, and the call still returns true.
                        idx = responseData.Length; // skip all if all else fails
                        break;
                }
            } while (idx < responseData.Length && !readOneElement);

            return res;
        }
    }
}
