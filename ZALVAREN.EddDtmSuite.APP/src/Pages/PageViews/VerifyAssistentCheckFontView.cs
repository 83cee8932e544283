namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Shows the font check page of the verification assistant in its plainest form: the elements of its page, as the generic page shows them.
    /// </summary>
    public class VerifyAssistentCheckFontView : GenericPageView
    {
        public VerifyAssistentCheckFontView(IPageViewModel model, ISplitViewController parametrizationViewController)
            : base(model, parametrizationViewController)
        {
        }
    }
}
