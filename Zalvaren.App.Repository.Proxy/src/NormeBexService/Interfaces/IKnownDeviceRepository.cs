/*
 * Validates a device by identifier and name, and requests confirmation for an identifier.
 */
using System.Threading.Tasks;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces
{
    public interface IKnownDeviceRepository
    {
        Task ValidateKnownDeviceAsync(string deviceIdentifier, string deviceName);
        Task SendKnownDeviceConfirmationAsync(string deviceIdentifier);
    }
}
