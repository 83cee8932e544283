namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Shows a page of event, output or trend lists in its plainest form: the elements of its page, as the generic page shows them.
    /// </summary>
    public class GenericListPage : GenericPageView
    {
        public GenericListPage(IPageViewModel model, ISplitViewController parametrizationViewController)
            : base(model, parametrizationViewController)
        {
        }
    }
}
