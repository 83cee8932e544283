namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    /// <summary>
    /// define which side shure be pritned
    /// </summary>
    public enum PrintSelection
    {
        /// <summary>
        /// Default is the zero value, chosen when nothing else is set.
        /// </summary>
        Default,
        /// <summary>
        /// The standard printout; the same as Default.
        /// </summary>
        Standard = Default,
        DataSystem,
        DataForStatistics
    }
}
