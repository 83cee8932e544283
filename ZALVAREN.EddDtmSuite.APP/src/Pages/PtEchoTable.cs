using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// The false signals of the device, one row per signal: number, distance (its end) and amplitude.
    /// </summary>
    public class PtEchoTable : IGridTableDataServer
    {
        public List<FalseSignalDataElementP3> Signals { get; } = new List<FalseSignalDataElementP3>();

        public string[] GetDataRow(int rowNo)
        {
            if (rowNo < 0 || rowNo >= Signals.Count)
                return null;
            return new[] { (rowNo + 1).ToString(), Signals[rowNo].End.ToString("0.000"), Signals[rowNo].Amplitude.ToString("0.0") };
        }
    }
}
