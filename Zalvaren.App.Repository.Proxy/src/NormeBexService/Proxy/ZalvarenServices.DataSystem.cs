/*
 * Wraps the data-system backup endpoints of the remote service. Construction validates the
 * dependencies and sets the service base URL on the URL provider. Each method then fills a
 * relative route with path and query parameters, logs the built URL at verbose level, awaits the
 * HTTP service, and reads the response body as the expected type. Reads use GET, while adding a
 * backup, updating its description and importing a data part use POST with a body. A backup is
 * addressed by serial number, and a single backup additionally by its export time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading.Tasks;
using Framework.Common.Assertion;
using Framework.Http.Contract;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Interfaces;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy
{
    /// <summary>
    /// DataSystem
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DataSystemProxy : IDataSystemProxy
    {
        #region Fields

        /// <summary>
        /// The http service
        /// </summary>
        private readonly IHttpService _httpService;

        /// <summary>
        /// The logger
        /// </summary>
        private readonly Framework.Common.Logging.Contract.ILogger<DataSystemProxy> _logger;

        /// <summary>
        /// The URL provider
        /// </summary>
        private readonly IUrlProvider _urlProvider;
    

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSystemProxy"/> class. 
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="httpService">The HTTP service.</param>
        /// <param name="urlProvider">The URL provider.</param>
        /// <param name="configuration">The configuration.</param>
        public DataSystemProxy(
            Framework.Common.Logging.Contract.ILogger<DataSystemProxy> logger,
            IHttpService httpService,
            IUrlProvider urlProvider,
            INormeBexProxyConfiguration configuration)
        {
            // Each dependency and the non-blank ServiceUrl are checked before any field is
            // assigned or the provider receives the URL.
            Assert.NotNull(nameof(logger), logger);
            Assert.NotNull(nameof(httpService), httpService);
            Assert.NotNull(nameof(urlProvider), urlProvider);
            Assert.NotNull(nameof(configuration), configuration);
            Assert.NotWhiteSpace("ServiceUrl", configuration.ServiceUrl);
            _logger = logger;
            _httpService = httpService;
            _urlProvider = urlProvider;
            // Routes below are relative, and in this class this is the only place the base URL is
            // set on the provider, before any method can run.
            _urlProvider.SetServiceUrl(configuration.ServiceUrl);
        }


        #endregion

        #region Methods

        /// <summary>
        /// Get backup lists
        /// </summary>
        /// <param name="serialNumber">serial number</param>
        public async Task<IEnumerable<BackupInfo>> GetBackupListAsync(long serialNumber)
        {
            // Example: serialNumber 12345 fills the {serialNumber} placeholder of the route; the
            // same route serves AddBackupAsync, which differs only in using POST.
            var url = _urlProvider
                .Create("api/DataSystem/backups/{serialNumber}")
                .AddPathParameter("serialNumber", serialNumber)
                .Build();

            _logger.Verbose("Execute http call: \"GetBackupListAsync\" on url: {Url}", url);

            // Awaited with ConfigureAwait(false), like every call in this class, so continuations
            // do not need the caller's synchronization context.
            var response = await _httpService.GetAsync(url).ConfigureAwait(false);
            // The body is read as a sequence of backup entries; the concrete collection type comes
            // from GetTypedContentAsync.
            return await response.GetTypedContentAsync<IEnumerable<BackupInfo>>().ConfigureAwait(false);
        }

        /// <summary>
        /// Get backup list of compatible devices
        /// </summary>
        /// <param name="dtmId">DTM-Version</param>
        /// <param name="deviceType">Filter to DeviceType</param>
        /// <param name="searchText">Search for serial number of Version</param>
        public async Task<IEnumerable<BackupInfo>> GetCompatibleBackupListAsync(int dtmId, string deviceType, string searchText)
        {
            // All three filters go in the query string, the int dtmId alongside the two strings;
            // how a null deviceType or searchText is rendered is left to the URL provider.
            var url = _urlProvider
                .Create("api/DataSystem/backups/compatible")
                .AddQueryParameter("dtmId", dtmId)
                .AddQueryParameter("deviceType", deviceType)
                .AddQueryParameter("searchText", searchText)
                .Build();

            _logger.Verbose("Execute http call: \"GetCompatibleBackupListAsync\" on url: {Url}", url);

            var response = await _httpService.GetAsync(url).ConfigureAwait(false);
            return await response.GetTypedContentAsync<IEnumerable<BackupInfo>>().ConfigureAwait(false);
        }

        /// <summary>
        /// Get single backup
        /// </summary>
        /// <param name="serialNumber">serial number</param>
        /// <param name="exportTime">exprt time</param>
        public async Task<string> GetBackupAsync(long serialNumber, DateTime exportTime)
        {
            // Both placeholders are filled, and the DateTime exportTime is formatted into the path
            // by the URL provider, the same way as in the pdf and description routes.
            var url = _urlProvider
                .Create("api/DataSystem/backups/{serialNumber}/{exportTime}")
                .AddPathParameter("serialNumber", serialNumber)
                .AddPathParameter("exportTime", exportTime)
                .Build();

            _logger.Verbose("Execute http call: \"GetBackupAsync\" on url: {Url}", url);

            var response = await _httpService.GetAsync(url).ConfigureAwait(false);
            // The single backup comes back as a string rather than as a model or bytes.
            return await response.GetTypedContentAsync<string>().ConfigureAwait(false);
        }

        /// <summary>
        /// Export pdf backup
        /// </summary>
        /// <param name="serialNumber">serial number</param>
        /// <param name="exportTime">export time</param>
        public async Task<byte[]> GetBackupAsPdfAsync(long serialNumber, DateTime exportTime, string timeZoneId, string cultureName, string languageCode)
        {
            // The pdf route extends the single-backup path; time zone, culture and language travel
            // as query parameters, so the backup itself is addressed exactly as in GetBackupAsync.
            var url = _urlProvider
                .Create("api/DataSystem/backups/{serialNumber}/{exportTime}/pdf")
                .AddPathParameter("serialNumber", serialNumber)
                .AddPathParameter("exportTime", exportTime)
                .AddQueryParameter("timeZoneId", timeZoneId)
                .AddQueryParameter("cultureName", cultureName)
                .AddQueryParameter("languageCode", languageCode)                
                .Build();

            _logger.Verbose("Execute http call: \"GetBackupAsPdfAsync\" on url: {Url}", url);

            var response = await _httpService.GetAsync(url).ConfigureAwait(false);
            // The pdf is read as a byte array, in contrast to the string returned for the plain
            // backup.
            return await response.GetTypedContentAsync<byte[]>().ConfigureAwait(false);
        }

        /// <summary>
        /// Add backup
        /// </summary>
        /// <param name="serialNumber">serial number</param>
        /// <param name="body">binary body</param>
        /// <returns>insert state</returns>
        public async Task<InsertState> AddBackupAsync(long serialNumber, byte[] body)
        {
            // Same route as GetBackupListAsync; here the raw bytes are posted as the body and the
            // reply is read as the insert state.
            var url = _urlProvider
                .Create("api/DataSystem/backups/{serialNumber}")
                .AddPathParameter("serialNumber", serialNumber)
                .Build();

            _logger.Verbose("Execute http call: \"AddBackupAsync\" on url: {Url}", url);

            var response = await _httpService.PostAsync(url, body).ConfigureAwait(false);
            return await response.GetTypedContentAsync<InsertState>().ConfigureAwait(false);
        }

        /// <summary>
        /// Update an existing backup description
        /// </summary>
        /// <param name="serialNumber">serial number</param>
        /// <param name="exportTime">export time</param>
        /// <param name="body">request</param>
        public async Task<bool> UpdateBackupDescriptionAsync(long serialNumber, DateTime exportTime, UpdateBackupDescriptionRequest body)
        {
            // The description route appends /description to the serial number and export time
            // path; the update goes out as a POST, not a PUT.
            var url = _urlProvider
                .Create("api/DataSystem/backups/{serialNumber}/{exportTime}/description")
                .AddPathParameter("serialNumber", serialNumber)
                .AddPathParameter("exportTime", exportTime)
                .Build();

            _logger.Verbose("Execute http call: \"UpdateBackupDescriptionAsync\" on url: {Url}", url);

            var response = await _httpService.PostAsync(url, body).ConfigureAwait(false);
            return await response.GetTypedContentAsync<bool>().ConfigureAwait(false);
        }

        /// <summary>
        /// Import data part
        /// </summary>
        /// <param name="hash">file hash</param>
        /// <param name="part">part number</param>
        /// <param name="filename">filename</param>
        /// <param name="size">total file size</param>
        /// <param name="body">binary body</param>
        /// <returns>insert info</returns>
        public async Task<InsertInfoResponse> ImportDataPartAsync(string hash, int part, string filename, long size, byte[] body)
        {
            // Only the import route has no path placeholders: hash, part number, file name and
            // total size go in the query string, and the part's bytes alone form the body.
            var url = _urlProvider
                .Create("api/DataSystem/backups/import")
                .AddQueryParameter("hash", hash)
                .AddQueryParameter("part", part)
                .AddQueryParameter("filename", filename)
                .AddQueryParameter("size", size)
                .Build();

            _logger.Verbose("Execute http call: \"ImportDataPartAsync\" on url: {Url}", url);

            // The reply is read as InsertInfoResponse rather than the InsertState returned by
            // AddBackupAsync.
            var response = await _httpService.PostAsync(url, body).ConfigureAwait(false);
            return await response.GetTypedContentAsync<InsertInfoResponse>().ConfigureAwait(false);
        }
        #endregion
    }
}
