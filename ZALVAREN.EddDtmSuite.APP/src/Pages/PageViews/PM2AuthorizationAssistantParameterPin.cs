namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Shows the PIN page of the PLICSMOBILE authorization assistant in its plainest form: the elements of its page, as the generic page shows them.
    /// </summary>
    public class PM2AuthorizationAssistantParameterPin : GenericPageView
    {
        public PM2AuthorizationAssistantParameterPin(IPageViewModel model, ISplitViewController parametrizationViewController)
            : base(model, parametrizationViewController)
        {
        }
    }
}
