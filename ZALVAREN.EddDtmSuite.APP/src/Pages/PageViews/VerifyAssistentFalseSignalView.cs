namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Shows the false signal page of the verification assistant in its plainest form: the elements of its page, as the generic page shows them.
    /// </summary>
    public class VerifyAssistentFalseSignalView : GenericPageView
    {
        public VerifyAssistentFalseSignalView(IPageViewModel model, ISplitViewController parametrizationViewController)
            : base(model, parametrizationViewController)
        {
        }
    }
}
