namespace Zalvaren.App.Core.Enums
{
    /// <summary>
    /// Values 0 to 13 are inactive states and 100 and above are running states, so a check of value
    /// &gt;= 100 means running. Values 10 to 13 record which step failed on the last run. New
    /// values must stay within their band.
    /// </summary>
    public enum KeyItemSyncState
    {
        /// <summary>
        /// Sync service is not active at the moment
        /// </summary>
        Inactive = 0,

        /// <summary>
        /// Sync service did not run because the process was cancelled due to unknown errors
        /// </summary>
        InactiveWithUnknownErrorOnLastRun = 10,

        /// <summary>
        /// Sync service did not run because the process was cancelled because the service did not detect that the run was even neccessary 
        /// </summary>
        InactiveWithErrorOnLastIsRequiredRun = 11,

        /// <summary>
        /// Sync service did not run because the process was cancelled because the service could not get the key items online
        /// </summary>
        InactiveWithErrorOnLastGetKeyItemsRun = 12,

        /// <summary>
        /// Sync service did not run because the process was cancelled because the service could not set the key items online
        /// </summary>
        InactiveWithErrorOnLastSetKeyItemsRun = 13,

        /// <summary>
        /// Sync service is running at the moment and no process is cancelled at the moment
        /// </summary>
        Running = 100,

        /// <summary>
        /// Sync service is running re running is actually required and no process is cancelled at the moment
        /// </summary>
        RunningIsRequired = 101,

        /// <summary>
        /// Sync service is running the get key items process
        /// </summary>
        RunningGetKeyItems = 102,

        /// <summary>
        /// Sync service is running the set key items process
        /// </summary>
        RunningSetKeyItems = 103,
    }
}
