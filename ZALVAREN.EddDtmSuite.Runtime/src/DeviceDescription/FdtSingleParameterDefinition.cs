/*
 * Root of a tree of parameter groups. Items starts empty, so groups can be added without a null
 * check.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
    {
    public class FdtSingleParameterDefinition
        {
        public FdtSingleParameterGroupCollection Items;

        public FdtSingleParameterDefinition()
            {
            Items = new FdtSingleParameterGroupCollection();
            }
        }
    }
