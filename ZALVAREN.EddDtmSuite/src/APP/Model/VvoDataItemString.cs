/*
 * Holds a string value for an identified data item; the value starts empty and ToString returns it
 * as is.
 */
namespace ZALVAREN.EddDtmSuite.APP.Model
{
    [System.Diagnostics.DebuggerDisplay("VvoDataItemString, Id={Id}, Value={Value}, VvoStatus={VvoStatus}")]
    public class VvoDataItemString : VvoDataItem
    {
        public string Value { get; set; }
        public VvoDataItemString(string id) : base(id)
        {
            // Starting empty rather than null keeps ToString from returning null until a caller
            // assigns null to Value.
            Value = "";
        }

        #region member methods in class Object
        public override string ToString()
        {
            return Value;
        }
        #endregion
    }
}
