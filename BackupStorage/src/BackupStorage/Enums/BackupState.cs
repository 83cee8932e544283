namespace BackupStorage.Enums
{
    /// <summary>
    /// Where a parameter backup is held. None is both "not found" and, as a query filter, "any
    /// state". The lower-case names are the ones the backup list of the app reads.
    /// </summary>
    public enum BackupState
    {
        None = 0,
        LocalAvailable = 1,
        AtServerAvailable = 2,
        Synchronised = 3,

        onLocalhost = LocalAvailable,
        onServer = AtServerAvailable,
        onServerAndOnLocalhost = Synchronised
    }
}
