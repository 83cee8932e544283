/*
 * Wraps a device identifier string. IsEqual compares identifiers by ordinal string equality and is
 * false for null, and ToString returns the identifier, which may be null.
 */
namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public class BtAddress
    {
        public BtAddress() { }
        public BtAddress(string id)
        {
            DeviceId = id;
        }
        public string DeviceId { get; set; }

        public bool IsEqual(BtAddress compareAddress)
        {
            if (compareAddress == null)
                return false;
            return DeviceId == compareAddress.DeviceId;
        }

        public override string ToString()
        {
            return DeviceId;
        }
    }
}
