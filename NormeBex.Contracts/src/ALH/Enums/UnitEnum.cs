namespace NormeBex.Contracts.ALH.Enums
{
    /// <summary>
    /// Unit of the lengths passed to the alignment angle calculation.
    /// </summary>
    public enum UnitEnum
    {
        Meter,

        Feet,

        // The same two units under the names the manager and the settings view use.
        Metric = Meter,
        Centimeter = Meter,
        Imperial = Feet,
        Inch = Feet
    }
}
