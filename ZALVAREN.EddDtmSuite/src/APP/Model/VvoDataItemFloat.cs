/*
 * Stores one float parameter value beside the shared item data and DownloadOrder ordering of
 * VvoDataItem.
 */
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    [DebuggerDisplay("VvoDataItemFloat, Id={Id}, Value={Value}, VvoStatus={VvoStatus}")]
    public class VvoDataItemFloat : VvoDataItem
    {
        public VvoDataItemFloat(string id) : base(id)
        {
            // A new item starts with 0 until a value is read.
            Value = 0F;
        }

        public float Value { get; set; }

        public override string ToString()
        {
            // Formats in the current culture, so the decimal separator can differ between
            // machines.
            return Value.ToString();
        }
    }
}
