namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Shows the serial number check page of the verification assistant in its plainest form: the elements of its page, as the generic page shows them.
    /// </summary>
    public class VerifyAssistentCheckSerialnumberView : GenericPageView
    {
        public VerifyAssistentCheckSerialnumberView(IPageViewModel model, ISplitViewController parametrizationViewController)
            : base(model, parametrizationViewController)
        {
        }
    }
}
