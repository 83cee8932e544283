using System.Threading.Tasks;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Interfaces
{
    using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;

    /// <summary>
    /// A KnownDevices proxy interface.
    /// </summary>
    public interface IKnownDevicesProxy
    {
        /// <summary>
        /// Asynchronous task without return value.
        /// </summary>
        /// <param name="knownDeviceIdentifier">The knownDeviceIdentifier.</param>
        /// <returns>An asynchronous result.</returns>
        Task SendKnownDeviceConfirmationAsync(string knownDeviceIdentifier);

        /// <summary>
        /// Asynchronous task without return value.
        /// </summary>
        /// <param name="body">The body.</param>
        /// <returns>An asynchronous result.</returns>
        Task ValidateKnownDeviceAsync(ValidateKnownDeviceRequest body);
    }
}
