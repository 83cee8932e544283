namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Shows the other parameter page of the verification assistant in its plainest form: the elements of its page, as the generic page shows them.
    /// </summary>
    public class VerifyAssistentNonSilParameterView : GenericPageView
    {
        public VerifyAssistentNonSilParameterView(IPageViewModel model, ISplitViewController parametrizationViewController)
            : base(model, parametrizationViewController)
        {
        }
    }
}
