namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Shows the PIN page of the unlock assistant in its plainest form: the elements of its page, as the generic page shows them.
    /// </summary>
    public class UnlockAssistentPinView : GenericPageView
    {
        public UnlockAssistentPinView(IPageViewModel model, ISplitViewController parametrizationViewController)
            : base(model, parametrizationViewController)
        {
        }
    }
}
