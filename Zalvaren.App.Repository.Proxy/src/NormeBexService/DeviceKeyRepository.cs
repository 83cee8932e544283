/*
 * Wraps the device key sync calls of the NormeBex service: asking whether a sync is needed,
 * fetching key sync items and sending key items. Every operation builds a fresh proxy through the
 * factory, so each request carries the sign-in state current at that call rather than at
 * construction. Each method unwraps the Item of the proxy's response, and any failure is logged
 * and rethrown unchanged.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Framework.Common.Logging.Contract;
using Tools.Service.Contract.KeySync;
using Tools.Service.Contract.KeySync.Dtos;
using Zalvaren.App.Repository.Proxy.NormeBexService.DeviceKeysProxy;
using Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces;

namespace Zalvaren.App.Repository.Proxy.NormeBexService
{
    public class DeviceKeyRepository : IDeviceKeyRepository
    {
        private readonly IProxyFactory _proxyFactory;
        private readonly ILogger<DeviceKeyRepository> _logger;

        public DeviceKeyRepository(ILogger<DeviceKeyRepository> logger, IProxyFactory proxyFactory)
        {
            _proxyFactory = proxyFactory;
            _logger = logger;
        }

        /// <summary>
        /// A new proxy for each call, so the key sync manager, built at the start, sends the
        /// sign-in that holds at the call.
        /// </summary>
        private IDeviceKeysProxy _deviceKeysProxy => _proxyFactory.GetDeviceKeysProxy();

        public async Task<IsKeySyncRequiredResponse> GetIsKeySyncRequiredAsync(int version, string hash)
        {
            try
            {
                // The response is dereferenced directly here, while the other two methods return
                // null for a null response.
                var response = await _deviceKeysProxy.GetIsKeySyncRequiredAsync(version, hash).ConfigureAwait(false);
                return response.Item;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Exception occurred while check if key sync is required");
                // A bare throw keeps the original exception and stack trace, so callers still see
                // the proxy's failure after it has been logged.
                throw;
            }
        }

        public async Task<GetKeySyncItemsResponse> GetKeySyncItemsAsync(List<KeySyncItemDto> keySyncItemList)
        {
            try
            {
                // The list is passed as is inside the request object; a null or empty list goes to
                // the service unchanged.
                var response = await _deviceKeysProxy.GetKeySyncItemsAsync(new GetKeySyncItemsRequest
                {
                    KeySyncItems = keySyncItemList
                }).ConfigureAwait(false);

                return response?.Item;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Exception occurred while get key sync item");
                throw;
            }
        }

        public async Task<SetKeySyncItemsResponse> SetKeySyncItemsAsync(List<KeyItemDto> keySyncItemList)
        {
            try
            {
                var response = await _deviceKeysProxy.SetKeySyncItemsAsync(new SetKeySyncItemsRequest
                {
                    KeyItems = keySyncItemList
                }).ConfigureAwait(false);

                return response?.Item;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Exception occurred while setting key sync items");
                throw;
            }
        }
    }
}
