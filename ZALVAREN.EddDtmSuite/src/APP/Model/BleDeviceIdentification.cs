/*
 * Declares a subtype of DeviceIdentification that adds no members of its own.
 */
namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public class BleDeviceIdentification : DeviceIdentification
    {
    }
}
