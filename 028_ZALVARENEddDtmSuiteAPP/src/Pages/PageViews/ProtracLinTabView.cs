namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Shows the linearisation table of a ProTrac device in its plainest form: the elements of its page, as the generic page shows them.
    /// </summary>
    public class ProtracLinTabView : GenericPageView
    {
        public ProtracLinTabView(IPageViewModel model, ISplitViewController parametrizationViewController)
            : base(model, parametrizationViewController)
        {
        }
    }
}
