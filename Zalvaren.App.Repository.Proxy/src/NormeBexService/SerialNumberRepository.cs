/*
 * Exposes serial-number lookups by delegating to the serial-number and document proxies obtained
 * once from the proxy factory. Each method awaits its proxy, unwraps the item or list from the
 * returned envelope, and logs any exception before rethrowing it unchanged. Only the information
 * lookup turns an empty answer into null; the other methods hand back the unwrapped value
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Framework.Common.Logging.Contract;
using Framework.Http.Contract;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Interfaces;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;
using ILogger = Framework.Common.Logging.Contract.ILogger;

namespace Zalvaren.App.Repository.Proxy.NormeBexService
{
    public class SerialNumberRepository : Interfaces.ISerialNumberRepository
    {
        private readonly ISerialNumbersProxy _serialNumbersProxy;
        private readonly ILogger<SerialNumberRepository> _logger;
        private readonly IDocumentsProxy _documentsProxy;

        /// <summary>
        /// Both proxies are fetched once here and reused by every call on this instance.
        /// </summary>
        public SerialNumberRepository(ILogger<SerialNumberRepository> logger, IProxyFactory proxyFactory)
        {
            _logger = logger;
            _serialNumbersProxy = proxyFactory.GetSerialNumbersProxy();
            _documentsProxy = proxyFactory.GetDocumentsProxy();
        }

        public async Task<SerialNumberResponse> GetSerialNumberInformationAsync(int serialNumber, string languageCode,
             string countryCode)
        {
            try
            {
                var response =
                    await _serialNumbersProxy.GetSerialNumberInfoAsync(serialNumber, languageCode, countryCode).ConfigureAwait(false);
                // Returns null when the response is null, when SerialNumberInfos is null, or when
                // it is empty. Example: a response whose SerialNumberInfos holds no entries fails
                // Any and yields null, while one with an entry returns the whole Item.
                if (response?.Item.SerialNumberInfos == null || !response.Item.SerialNumberInfos.Any())
                {
                    return null;
                }

                return response.Item;
            }
            catch (HttpUnsuccessfulResponseException ex)
            {
                // The HTTP-specific catch must stay before the general one, because C# rejects a
                // catch that a preceding catch already covers.
                _logger.Error(ex, "Http exception occurred while searching serial number");
                // A bare throw rethrows with the original stack trace, so callers see the proxy's
                // exception after it is logged.
                throw;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Unexpected exception occurred while searching serial number");
                throw;
            }
        }

        public async Task<List<SerialNumberFeatureInformation>> GetSerialNumberFeaturesAsync(int serialNumber)
        {
            try
            {
                var response = await _serialNumbersProxy.GetAllFeaturesAsync(serialNumber).ConfigureAwait(false);
                // ToList copies the envelope's list into a new List, matching the interface's
                // return type.
                return response.List.ToList();
            }
            catch (Exception e)
            {
                _logger.Error(e, "Exception occurred while getting serial number features");
                throw;
            }
        }

        public async Task<FileResponse> GetSerialNumberDocumentAsync(int documentId)
        {
            try
            {
                var response = await _documentsProxy.GetDocumentByIdAsync(documentId).ConfigureAwait(false);
                // This lookup goes through the documents proxy and takes only the document id.
                return response.Item;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Exception occurred while getting serial number document");
                throw;
            }
        }

        public async Task<string> GetSerialNumberDtmFileAsync(int serialNumber)
        {
            try
            {
                var response = await _serialNumbersProxy.GetSerialNumberDtmFileAsync(serialNumber).ConfigureAwait(false);
                // Only the Content of the returned file item is passed back, as a string.
                return response.Item.Content;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Exception occurred while getting serial number DTM file");
                throw;
            }
        }

        public async Task<byte[]> GetSerialNumberSilReplacementFileAsync(int serialNumber, int? productId)
        {
            try
            {
                // productId may be null; it is handed to the proxy unchanged, and only the content
                // bytes of the returned item leave this method.
                var response = await _serialNumbersProxy.GetSilReplacementFileAsync(serialNumber, productId).ConfigureAwait(false);
                return response.Item.Content;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Exception occurred while getting serial number SIL replacement file");
                throw;
            }
        }

        public async Task<FileResponse> GetSerialNumberCertificateAsync(int serialNumber, Guid certificateId,
            string languageCode, string countryCode)
        {
            try
            {
                // The certificate is picked by the GUID together with the serial number, and the
                // whole file item is returned rather than its content.
                var response = await _serialNumbersProxy.GetSerialNumberCertificateAsync(serialNumber, certificateId, languageCode, countryCode).ConfigureAwait(false);
                return response.Item;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Exception occurred while getting serial number certificate");
                throw;
            }
        }
    }
}
