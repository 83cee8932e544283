namespace ZALVAREN.APP.ServiceInterface
{
    /// <summary>
    /// Success is 0, so an unassigned ServiceResult reads as Success.
    /// </summary>
    public enum ServiceResult
    {
        Success = 0,
        Failure = 1,
        // Names the device model uses for the same results.
        Ok = Success,
        OK = Success,
        Okay = Success,
        Fail = Failure,
        Error = Failure,
        /// <summary>
        /// No connection to the device could be used for the request.
        /// </summary>
        DeviceCommunicationNotPossible = 2
    }
}
