/*
 * Turns raw integer codes into echo and distance status enums.
 */
using ZALVAREN.APP.ServiceInterface;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    static class StatusConvert
    {
        public static EchoStatus ToEchoStatus(int x)
        {
            // Codes outside 0..2 map to Unknown, so 5 or -1 gives Unknown, while 1 casts straight
            // to enum value 1.
            if (x < 0 || x > 2) return EchoStatus.Unknown;
            return (EchoStatus)x;
        }

        public static DistanceStatus ToDistanceStatus(int x)
        {
            if (x < 0 || x > 2) return DistanceStatus.Unknown;
            return (DistanceStatus)x;
        }
    }
}
