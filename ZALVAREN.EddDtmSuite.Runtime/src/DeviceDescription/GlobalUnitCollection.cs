/*
 * A collection of GlobalUnit entries, adding nothing to CollectionBase.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    public class GlobalUnitCollection : CollectionBase<GlobalUnit>
    {
    }
}
