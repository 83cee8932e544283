namespace ZALVAREN.EddDtmSuite.APP.Search
{
    /// <summary>
    /// What a search result leads to: a page of the menu or a parameter shown on a page.
    /// </summary>
    public enum ItemKind
    {
        Page,
        Parameter,
    }
}
