/*
 * Wraps the Pin that IKeyRingStorage.ReadDefaultUserAuthorization returns for one serial number.
 */
namespace ZALVAREN.APP.ServiceInterface
{
    public class DefaultUserAuthorization
    {
        public string Pin { get; set; }
    }
}
