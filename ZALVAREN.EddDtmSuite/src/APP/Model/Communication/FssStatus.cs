namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    /// <summary>
    /// State of the false signal storage of a P3 device while a transfer is prepared: still
    /// preparing, or ready to be read or written.
    /// </summary>
    public enum FssStatus
    {
        fssReady = 0,
        fssRead = 1,
        fssWrite = 2
    }
}
