using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Interfaces
{
    using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;

    /// <summary>
    /// A DataSystem proxy interface.
    /// </summary>
    public interface IDataSystemProxy
    {
        /// <summary>
        /// Add backup data.
        /// </summary>
        /// <param name="serialNumber">The serialNumber.</param>
        /// <param name="body">The body.</param>
        /// <returns>An asynchronous result.</returns>
        Task<InsertState> AddBackupAsync(long serialNumber, byte[] body);

        /// <summary>
        /// Gets backup information.
        /// </summary>
        /// <param name="serialNumber">The serialNumber.</param>
        /// <returns>An asynchronous result.</returns>
        Task<IEnumerable<BackupInfo>> GetBackupListAsync(long serialNumber);

        /// <summary>
        /// Gets pdf export of backup.
        /// </summary>
        /// <param name="serialNumber">The serialNumber.</param>
        /// <param name="exportTime">The exportTime.</param>
        /// <returns>An asynchronous result.</returns>
        Task<byte[]> GetBackupAsPdfAsync(long serialNumber, DateTime exportTime, string timeZoneId, string cultureName, string languageCode);

        /// <summary>
        /// Gets a backup.
        /// </summary>
        /// <param name="serialNumber">The serialNumber.</param>
        /// <param name="exportTime">The exportTime.</param>
        /// <returns>An asynchronous result.</returns>
        Task<string> GetBackupAsync(long serialNumber, DateTime exportTime);

        /// <summary>
        /// Gets a compatible backup.
        /// </summary>
        /// <param name="dtmId">The dtmId.</param>
        /// <param name="deviceType">The deviceType.</param>
        /// <param name="searchText">The searchText.</param>
        /// <returns>An asynchronous result.</returns>
        Task<IEnumerable<BackupInfo>> GetCompatibleBackupListAsync(int dtmId, string deviceType, string searchText);

        /// <summary>
        /// Import data part to server.
        /// </summary>
        /// <param name="hash">The hash.</param>
        /// <param name="part">The part.</param>
        /// <param name="filename">The filename.</param>
        /// <param name="size">The size.</param>
        /// <param name="body">The body.</param>
        /// <returns>An asynchronous result.</returns>
        Task<InsertInfoResponse> ImportDataPartAsync(string hash, int part, string filename, long size, byte[] body);

        /// <summary>
        /// Updates a backup description.
        /// </summary>
        /// <param name="serialNumber">The serialNumber.</param>
        /// <param name="exportTime">The exportTime.</param>
        /// <param name="body">The body.</param>
        /// <returns>An asynchronous result.</returns>
        Task<bool> UpdateBackupDescriptionAsync(long serialNumber, DateTime exportTime, UpdateBackupDescriptionRequest body);
    }
}
