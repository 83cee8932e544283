namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Shows the table page of the linearisation assistant in its plainest form: the elements of its page, as the generic page shows them.
    /// </summary>
    public class LinAssistCalcTablePage : GenericPageView
    {
        public LinAssistCalcTablePage(IPageViewModel model, ISplitViewController parametrizationViewController)
            : base(model, parametrizationViewController)
        {
        }
    }
}
