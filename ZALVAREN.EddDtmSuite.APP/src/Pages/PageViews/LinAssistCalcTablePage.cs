namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Shows the calculated table of the vessel calculation as the tank tables are shown: its
    /// points, their curve and the buttons that edit them.
    /// </summary>
    public class LinAssistCalcTablePage : LinAssistentTankTablePage
    {
        public LinAssistCalcTablePage(IPageViewModel model, ISplitViewController parametrizationViewController)
            : base(model, parametrizationViewController)
        {
        }
    }
}
