namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Result codes of authentication; values are fixed and every non-zero value means
    /// authentication did not succeed.
    /// </summary>
    public enum AuthenticationResult
    {
        /// <summary>
        /// Authentication was successful.
        /// </summary>
        Success = 0,

        /// <summary>
        /// Authentication failed because the Sensors busy.
        /// </summary>
        Busy = 1,

        /// <summary>
        /// Authentication failed because the transmitted Pin was wrong.
        /// </summary>
        WrongPin = 2,

        /// <summary>
        /// For this measurement device, no authentication is available.
        /// </summary>
        NoAuthenticationAvailable = 3,

        /// <summary>
        /// The error code authentication sequence error is generated if VVOAuthenticateUser (single) is executed prior to VVOAuthenticateUser (query).
        /// </summary>
        AuthenticationSequenceError = 4,
    }
}
