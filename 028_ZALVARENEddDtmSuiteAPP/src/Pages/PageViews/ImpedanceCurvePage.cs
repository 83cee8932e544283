namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Shows the impedance curve page in its plainest form: the elements of its page, as the generic page shows them.
    /// </summary>
    public class ImpedanceCurvePage : GenericPageView
    {
        public ImpedanceCurvePage(IPageViewModel model, ISplitViewController parametrizationViewController)
            : base(model, parametrizationViewController)
        {
        }
    }
}
