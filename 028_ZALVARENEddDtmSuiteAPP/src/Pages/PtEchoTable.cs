using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// The stored false signal points, one row per point: number, distance and amplitude.
    /// </summary>
    public class PtEchoTable : IGridTableDataServer
    {
        public List<(double Distance, double Amplitude)> Points { get; } = new List<(double, double)>();

        public string[] GetDataRow(int rowNo)
        {
            if (rowNo < 0 || rowNo >= Points.Count)
                return null;
            return new[] { (rowNo + 1).ToString(), Points[rowNo].Distance.ToString("0.000"), Points[rowNo].Amplitude.ToString("0.0") };
        }
    }
}
