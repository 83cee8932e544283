namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Additional detail for a failed authentication; Without means no reason was given.
    /// </summary>
    public enum AuthenticationResultReason
    {
        /// <summary>
        /// The reason is not presented.
        /// </summary>
        Without = 0,

        /// <summary>
        /// The transmitted Pin was not correct.
        /// </summary>
        WrongPin = 1,

        /// <summary>
        /// The transmitted Pin was not secure enough.
        /// </summary>
        UnsecurePin = 2,

        /// <summary>
        /// The Pin exchange was rejected because the measurement device is in the attempt lockdown.
        /// </summary>
        EvaluationDuringWaitTime = 3,
    }
}
