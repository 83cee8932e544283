/*
 * Shorter overloads that fill in defaults and hand over to the full evaluation: Parameter's passes
 * a null parameter list, ElementProperty's an empty block type, block 0 and no parameter list.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// Shorter forms of the property evaluation that the device model (ZALVAREN.EddDtmSuite) calls.
    /// </summary>
    public partial class Parameter
    {
        public object GetPropertyValue(string name, DtmContext context, InstanceVariables deviceData, TextProvider dictionary, string blockType, int blockNo)
        {
            return GetPropertyValue(name, context, deviceData, dictionary, blockType, blockNo, null);
        }
    }

    public partial class ElementProperty
    {
        public object GetValue(DtmContext context, InstanceVariables deviceData, TextProvider dictionary)
        {
            // Virtual dispatch picks the subclass: a constant ignores these defaults, and a method
            // property passes block 0 into its DtmMethodArgument.
            return GetValue(context, deviceData, dictionary, "", 0, null);
        }
    }
}
