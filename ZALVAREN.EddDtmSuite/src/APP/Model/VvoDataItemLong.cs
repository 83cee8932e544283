/*
 * Stores one long parameter value beside the shared item data of VvoDataItem, shown in the
 * debugger and as text.
 */
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    [DebuggerDisplay("VvoDataItemLong, Id={Id}, Value={Value}, VvoStatus={VvoStatus}")]
    public class VvoDataItemLong : VvoDataItem
    {
        public VvoDataItemLong(string id) : base(id)
        {
            // A new item starts with 0 until a value is read.
            Value = 0;
        }

        public long Value { get; set; }
        
        public override string ToString()
        {
            // Formats in the current culture, so negative values use that culture's sign.
            return Value.ToString();
        }
    }
}
