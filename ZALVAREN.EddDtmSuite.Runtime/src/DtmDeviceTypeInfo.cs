/*
 * Bundles three device-description definitions in one object; each property stays null until a
 * caller assigns it.
 */
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class DtmDeviceTypeInfo
    {
        public VvoDeviceTypeInfo Vvo { get; set; }
        public Parameters ParameterDef { get; set; }
        public Transactions TransactionDef { get; set; }
    }
}
