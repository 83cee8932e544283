namespace NormeBex.Contracts.ALH.Enums
{
    /// <summary>
    /// Unit of the lengths passed to the alignment angle calculation.
    /// </summary>
    public enum UnitEnum
    {
        Meter,

        Feet
    }
}
