namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Shows the false signal suppression page in its plainest form: the elements of its page, as the generic page shows them.
    /// </summary>
    public class FalseSignalSuppressionPage : GenericPageView
    {
        public FalseSignalSuppressionPage(IPageViewModel model, ISplitViewController parametrizationViewController)
            : base(model, parametrizationViewController)
        {
        }
    }
}
