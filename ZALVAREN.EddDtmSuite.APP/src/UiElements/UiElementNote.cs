namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A note text below a row.
    /// </summary>
    public class UiElementNote : UiElement
    {
    }
}
