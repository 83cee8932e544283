/*
 * Wraps the Psk string that IKeyRingStorage.ReadTcpAuthentication returns for one serial number.
 */
namespace ZALVAREN.APP.ServiceInterface
{
    public class TcpAuthentication
    {
        public string Psk { get; set; }
    }
}
