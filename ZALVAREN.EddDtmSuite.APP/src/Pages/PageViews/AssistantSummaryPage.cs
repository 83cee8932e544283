namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Shows the summary page of an assistant in its plainest form: the elements of its page, as the generic page shows them.
    /// </summary>
    public class AssistantSummaryPage : GenericPageView
    {
        public AssistantSummaryPage(IPageViewModel model, ISplitViewController parametrizationViewController)
            : base(model, parametrizationViewController)
        {
        }
    }
}
