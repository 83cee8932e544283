/*
 * A data item that holds a raw byte array value, null at first, and shows it as hex text through
 * ByteArray.BytesToHex.
 */
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    [DebuggerDisplay("VvoDataItemByteArray, Id={Id}, VvoStatus={VvoStatus}")]
    public class VvoDataItemByteArray : VvoDataItem
    {
        public VvoDataItemByteArray(string id) : base(id)
        {
            Value = null;
        }

        public byte[] Value { get; set; }

        public override string ToString()
        {
            return ByteArray.BytesToHex(Value);
        }
    }
}
