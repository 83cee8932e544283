namespace Zalvaren.App.SerialNumberSearch.Contracts.Enums
{
    /// <summary>
    /// Outcome of a serial number search. The manager sets the first five; the screens read the
    /// same outcomes under the names that follow, which share the values.
    /// </summary>
    public enum ResultTypeEnum
    {
        Success,
        ServerNotReachable,
        ServerError,
        UndefinedError,
        Error,

        Successful = Success,
        hasResult = Success,
        DataFound = Success,
        SuccessWithData = Success,
        Serialnumber = Success,

        hasNoInternet = ServerNotReachable,
        InternetError = ServerNotReachable,
        RequestFailed = ServerNotReachable,

        noResult = ServerError,
        ResultEmpty = ServerError,
        NotPlanned = ServerError,

        invalidSearchTerm = UndefinedError,
        NoResult = UndefinedError,

        Aborted = Error,
        NoData = Error
    }
}
