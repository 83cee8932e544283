/*
 * Checks and confirms the app's device as a known device with the NormeBex service through a known
 * devices proxy taken once at construction. Validation turns HTTP 423 Locked into
 * KnownDeviceLockedOutException and 401 Unauthorized into KnownDeviceNotConfirmedException, so
 * callers can tell the two states apart; other failures are rethrown as they are.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Framework.Http.Contract;
using Zalvaren.App.Repository.Proxy.NormeBexService.Exceptions;
using Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Interfaces;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;

namespace Zalvaren.App.Repository.Proxy.NormeBexService
{
    public class KnownDeviceRepository : IKnownDeviceRepository
    {
        private readonly IKnownDevicesProxy _knownDevicesProxy;

        public KnownDeviceRepository(IProxyFactory proxyFactory)
        {
            _knownDevicesProxy = proxyFactory.GetKnownDevicesProxy();
        }

        public async Task ValidateKnownDeviceAsync(string deviceIdentifier, string deviceName)
        {
            try
            {
                await _knownDevicesProxy.ValidateKnownDeviceAsync(new ValidateKnownDeviceRequest
                {
                    DeviceIdentifier = deviceIdentifier,
                    DeviceName = deviceName,
                    DeviceType = 1
                }).ConfigureAwait(false);
            }
            catch (HttpUnsuccessfulResponseException e)
            {
                Console.WriteLine(e);
                // A throw inside this catch is not caught by the general catch below, so other
                // unsuccessful statuses leave without being written to the console twice.
                if (e.StatusCode == (int)HttpStatusCode.Locked)
                {
                    throw new KnownDeviceLockedOutException();
                }
                else if (e.StatusCode == (int)HttpStatusCode.Unauthorized)
                {
                    throw new KnownDeviceNotConfirmedException();
                }
                else
                {
                    throw;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        public async Task SendKnownDeviceConfirmationAsync(string deviceIdentifier)
        {
            try
            {
                await _knownDevicesProxy.SendKnownDeviceConfirmationAsync(deviceIdentifier).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Failures are written to the console and not rethrown, so the method completes
                // even when the confirmation request fails.
                Console.WriteLine(e);
            }
        }
    }
}
