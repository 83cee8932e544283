namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    /// <summary>
    /// Values are fixed numeric unit codes, not ordinals, so keep them unchanged.
    /// </summary>
    public enum FlowUnit
    {
        LpS = 24,
        CMpH = 19,      // m³/h
        CFpS = 26,
        GpM = 16,
        MGpD = 23, // million gallons per day
    }
}
