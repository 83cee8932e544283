namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Shows the vessel calculation pages of the linearisation assistant in its plainest form: the elements of its page, as the generic page shows them.
    /// </summary>
    public class LinAssistantCalcPage : GenericPageView
    {
        public LinAssistantCalcPage(IPageViewModel model, ISplitViewController parametrizationViewController)
            : base(model, parametrizationViewController)
        {
        }
    }
}
