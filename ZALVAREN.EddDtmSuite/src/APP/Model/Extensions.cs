/*
 * Adds a DateTime check that accepts the second time within plus or minus tolerance_ms of the
 * first, bounds included; BackupItem equality uses it with 300 ms.
 */
using System;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public static class Extensions
    {
        public static bool IsEqualWithTolerance(this DateTime dateTime1, DateTime dateTime2, int tolerance_ms)
        {
            DateTime startRange = dateTime1.AddMilliseconds(-tolerance_ms);
            DateTime endRange = dateTime1.AddMilliseconds(tolerance_ms);
            return ((dateTime2 >= startRange) && (dateTime2 <= endRange));
        }
    }
}
