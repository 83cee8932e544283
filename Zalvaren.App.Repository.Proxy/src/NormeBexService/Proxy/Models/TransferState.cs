namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
    /// <summary>
    /// A TransferState.
    /// </summary>
    public enum TransferState
    {
        /// <summary>
        /// An enum constant representing the undefined option.
        /// </summary>
        Undefined,

        /// <summary>
        /// An enum constant representing the ok option.
        /// </summary>
        Ok,

        /// <summary>
        /// An enum constant representing the no content option.
        /// </summary>
        /// <remarks>Device does not know the serial number.</remarks>
        NoContent,

        /// <summary>
        /// An enum constant representing the transfer required option.
        /// </summary>
        /// <remarks>Serial number is known, but device doesn't know the file/data.</remarks>
        TransferRequired,

        /// <summary>
        /// An enum constant representing the transfer not required option.
        /// </summary>
        /// <remarks>Device knows the file/data (i.e. name, version).</remarks>
        TransferNotRequired,

        /// <summary>
        /// An enum constant representing the partial content option.
        /// </summary>
        /// <remarks>Device knows at least one file/data of this serial number. However additional files/data can be transferred.</remarks>
        PartialContent,

        /// <summary>
        /// An enum constant representing the waiting option.
        /// </summary>
        /// <remarks>Data exchange is performed, but is not finished yet (Asynchronous operation)</remarks>
        Waiting,

        /// <summary>
        /// An enum constant representing the accepted option.
        /// </summary>
        /// <remarks>Transfer has been accepted.</remarks>
        Accepted,

        /// <summary>
        /// An enum constant representing the error option.
        /// </summary>
        /// <remarks>An Error has occurred</remarks>
        Error,

        /// <summary>
        /// An enum constant representing the error invalid data option.
        /// </summary>
        ErrorInvalidData,

        /// <summary>
        /// An enum constant representing the error login option.
        /// </summary>
        ErrorLogin,

        /// <summary>
        /// An enum constant representing the error network option.
        /// </summary>
        ErrorNetwork,

        /// <summary>
        /// Names the backup and import clients use for the states above: a second 401 after
        /// login is Forbidden, another HTTP error Unexpected, no answer at all Failed.
        /// </summary>
        Unknown = Undefined,
        Success = Ok,
        Succeeded = Ok,
        Forbidden = ErrorLogin,
        Unexpected = Error,
        Failed = ErrorNetwork,

        /// <summary>
        /// The service no longer knows the upload session.
        /// </summary>
        InvalidSession
    }
}
