namespace Zalvaren.App.SerialNumberSearch.Contracts.Enums
{
    /// <summary>
    /// Product line of a looked-up device, taken from its product name.
    /// </summary>
    public enum ProductTypeEnum
    {
        Unknown,
        Swing,
        Keg,
        Soe
    }
}
