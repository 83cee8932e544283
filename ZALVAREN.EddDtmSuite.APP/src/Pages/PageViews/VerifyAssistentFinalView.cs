namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Shows the last page of the verification assistant in its plainest form: the elements of its page, as the generic page shows them.
    /// </summary>
    public class VerifyAssistentFinalView : GenericPageView
    {
        public VerifyAssistentFinalView(IPageViewModel model, ISplitViewController parametrizationViewController)
            : base(model, parametrizationViewController)
        {
        }
    }
}
