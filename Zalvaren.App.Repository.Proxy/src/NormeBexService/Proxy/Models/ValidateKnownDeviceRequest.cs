/*
 * Request body for validating a known device: its identifier and name as strings, plus an integer
 * device type.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
    [ExcludeFromCodeCoverage]
    public class ValidateKnownDeviceRequest
    {
        public string DeviceIdentifier { get; set; }
        public string DeviceName { get; set; }
        public int DeviceType { get; set; }
    }
}
