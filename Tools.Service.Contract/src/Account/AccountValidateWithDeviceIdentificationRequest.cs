/*
 * Sign-in request body with credentials and the signing-in device's identity, which
 * MyZalvarenServiceConnector.BuildAccountValidateWithDeviceIdentificationRequest copies unchanged
 * from its arguments.
 */
using Tools.Service.Contract.Account.Enums;

namespace Tools.Service.Contract.Account
{
    public class AccountValidateWithDeviceIdentificationRequest
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string DeviceIdentifier { get; set; }
        public string DeviceName { get; set; }
        public DeviceType DeviceType { get; set; }
    }
}
