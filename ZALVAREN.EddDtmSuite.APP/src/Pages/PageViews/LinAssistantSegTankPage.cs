namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Shows the segmented tank page of the linearisation assistant in its plainest form: the elements of its page, as the generic page shows them.
    /// </summary>
    public class LinAssistantSegTankPage : GenericPageView
    {
        public LinAssistantSegTankPage(IPageViewModel model, ISplitViewController parametrizationViewController)
            : base(model, parametrizationViewController)
        {
        }
    }
}
