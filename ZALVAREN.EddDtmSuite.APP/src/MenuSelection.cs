namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// The entries of the phone dashboard's menu, in the order they are shown.
    /// </summary>
    public enum MenuSelection
    {
        Setup,
        Diagnostic,
        BackupAndRestore,
        Report,
    }
}
