namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Which part of a date and time the picker popup edits.
    /// </summary>
    public enum DateTimeViewMode
    {
        Date,
        Time,
    }
}
