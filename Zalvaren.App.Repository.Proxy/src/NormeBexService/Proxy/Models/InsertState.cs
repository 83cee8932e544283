namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
    using System.ComponentModel;

    /// <summary>
    /// The status of an <code>Import</code> process.
    /// </summary>
    public enum InsertState
    {
        /// <summary>
        /// The none
        /// </summary>
        None = 0,

        /// <summary>
        /// The ok
        /// </summary>
        Ok = 1,

        /// <summary>
        /// The file size incorrect
        /// </summary>
        FileSize = 2,

        /// <summary>
        /// The file name incorrect
        /// </summary>
        FileName = 3,

        /// <summary>
        /// The abort
        /// </summary>
        [Description("Only the last file can be transferred.")]
        Abort = 4,

        /// <summary>
        /// The false serial number
        /// </summary>
        FalseSerialNumber = 5,

        /// <summary>
        /// The false device type
        /// </summary>
        FalseDeviceType = 6,

        /// <summary>
        /// The unknown file type
        /// </summary>
        [Description("The file type is unknown.")]
        UnknownFileType = 7,

        /// <summary>
        /// The device locked
        /// </summary>
        DeviceLocked = 8,

        /// <summary>
        /// The database is full
        /// </summary>
        DatabaseIsFull = 9,

        /// <summary>
        /// The database connection
        /// </summary>
        DatabaseConnection = 10,

        /// <summary>
        /// The unknown error
        /// </summary>
        UnknownError = 11,

        /// <summary>
        /// The implausible data
        /// </summary>
        ImplausibleData = 12,

        /// <summary>
        /// The default data
        /// </summary>
        DefaultData = 13,

        /// <summary>
        /// Names the backup, import and backup assistant callers use for the states above.
        /// </summary>
        Undefined = None,
        Unknown = None,
        Success = Ok,
        Succeeded = Ok,
        success = Ok,
        Inserted = Ok,
        BackupSuccessfullCreated = Ok,

        /// <summary>
        /// Failures reported by the backup and import callers.
        /// </summary>
        Failed = 14,
        FailedOnInsert = 15,
        InvalidData = 16,
        Fatal = 17,
        ProxyError = 18,
        FileNameNotDefinedError = 19,

        /// <summary>
        /// Service answers to a file import that a retry will not change.
        /// </summary>
        SessionAlreadyExists = 20,
        PolicyLimitExceeded = 21,
        InsertLimitExceeded = 22
    }
}
