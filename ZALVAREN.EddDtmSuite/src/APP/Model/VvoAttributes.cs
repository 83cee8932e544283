namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Status constants of VVO answers; OK (0) is a request the device served without fault.
    /// </summary>
    public static class VvoAttributes
    {
        public static class StatusValue
        {
            public const int OK = 0;
        }
    }
}
