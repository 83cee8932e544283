/*
 * Wraps the Pin that IKeyRingStorage.ReadBluetoothAuthentication returns for one serial number.
 */
namespace ZALVAREN.APP.ServiceInterface
{
    public class BluetoothAuthentication
    {
        public string Pin { get; set; }
    }
}
