/*
 * Nests one delegate type, taking and returning a DateTime, in an empty class.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    using System;

    public class LocalTimeEvents
    {
        public delegate DateTime UtcToLocalTimeEvent(DateTime timestamp);
    }
}
