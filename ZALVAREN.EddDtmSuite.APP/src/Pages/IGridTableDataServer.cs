namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Serves the rows of a table view one by one; null ends the table.
    /// </summary>
    public interface IGridTableDataServer
    {
        string[] GetDataRow(int rowNo);
    }
}
