/*
 * Gives the app one place for backup operations by passing each call to a ParameterBackup built
 * from a Configuration. Most failures become logged empty lists, null, false or
 * InsertState.Unknown instead of exceptions. The constructor starts with a default Configuration.
 * LoadConfiguration replaces it with one carrying the current UI language and the given policies,
 * then builds a new ParameterBackup, so later calls use the new settings. PDF exports are written
 * to files in the app cache and returned as a path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Logging;
using Zalvaren.App.Core.Localization;
using Xamarin.Essentials;
using TimeZoneConverter;

namespace BackupStorage
{
    public class BackupServer
	{
		private readonly IAppEventLogger _logger;
		private Configuration _config;
		private ParameterBackup _parameterBackup;
		private readonly object _loadLock = new object();

		public BackupServer()
		{
			_logger = Ioc.Current.GetInstance<IAppEventLogger>();
            _config = new Configuration();
			_parameterBackup = new ParameterBackup(_config);
		}

		/// <summary>
		/// The language comes from the localization service as a two-letter name and is parsed,
		/// ignoring case, into LanguageCode; a name with no matching member falls back to en.
		/// </summary>
		public void LoadConfiguration(List<WebPolicy> policies)
		{
            var lang = Ioc.Current.GetInstance<ILocalize>().GetSupportedCurrentTwoLetterIsoLanguageName();
			if (!Enum.TryParse(lang, true, out Enums.LanguageCode languageCode))
			{
				languageCode = Enums.LanguageCode.en;
			}
			_config = new Configuration()
			{
				Language = languageCode,
				Policies = policies
			};
			// Account changes can reload on two threads at once; the backup database is opened, and
			// copied aside, by one at a time.
			lock (_loadLock)
			{
				_parameterBackup = new ParameterBackup(_config);
			}
		}

		/// <summary>
		/// Unlike the other methods, exceptions from the local list are not caught here and reach
		/// the caller.
		/// </summary>
		public List<Dtos.ExtendedBackupInfo> GetLocalBackupList()
		{
			return _parameterBackup.GetLocalBackupList();
		}

		public async Task<List<Dtos.ExtendedBackupInfo>> GetBackupListAsync(long serialNumber)
		{
			try
			{
				//backups
				var backupList = await _parameterBackup.GetBackupList(serialNumber).ConfigureAwait(false);

				// A null list from ParameterBackup becomes an empty one, and errors do the same
				// after logging, so this method never returns null.
				return backupList ?? new List<Dtos.ExtendedBackupInfo>();
			}
			catch (Exception e)
			{
				_logger.Log($"Error getting backups list for device with SN {serialNumber}", nameof(BackupServer), e);
				return new List<Dtos.ExtendedBackupInfo>();
			}
		}

		/// <summary>
		/// Overload for backups compatible with a DTM id and device type, filtered by searchText;
		/// it returns an empty list on null or error.
		/// </summary>
		public async Task<List<Dtos.ExtendedBackupInfo>> GetBackupListAsync(int dtmId, string deviceType, string searchText)
		{
			try
			{
				//backups
				var backupList = await _parameterBackup.GetCompatibleBackupList(dtmId, deviceType, searchText).ConfigureAwait(false);

				return backupList ?? new List<Dtos.ExtendedBackupInfo>();
			}
			catch (Exception e)
			{
				_logger.Log($"Error getting backups list for DTM id {dtmId}, device type {deviceType}, search text {searchText}", nameof(BackupServer), e);
				return new List<Dtos.ExtendedBackupInfo>();
			}
		}

		public async Task<string> GetBackupDataAsync(long serialNumber, DateTime date)
		{
			try
			{
				var backupData = await _parameterBackup.GetBackupAsync(serialNumber, date).ConfigureAwait(false);

				// Returns only the XML of the backup, or null when no backup came back or an error
				// was logged.
				return backupData?.Xml;
			}
			catch (Exception e)
			{
				_logger.Log($"Error getting backup data for device with SN {serialNumber}, backup date {date}", nameof(BackupServer), e);
				return null;
			}
		}

		/// <summary>
		/// Returns the path of the written PDF, or null when the download reports false or anything
		/// throws; exceptions in this method are not logged.
		/// </summary>
		public async Task<string> GetBackupAsPdf(long serialNumber, DateTime exportTimeUtc)
		{
			try
			{
				// The name joins the UTC year, month, day, hour, minute and second with
				// underscores, without zero padding and with a trailing underscore, after the
				// serial number. The same backup therefore maps to the same cache file on every
				// export.
				string exportTimeStr = $"{exportTimeUtc.Year}_{exportTimeUtc.Month}_{exportTimeUtc.Day}_{exportTimeUtc.Hour}_{exportTimeUtc.Minute}_{exportTimeUtc.Second}_";
				string filePath = Path.Combine(FileSystem.CacheDirectory, $"{serialNumber}_{exportTimeStr}.pdf");

				// Delete old
				if(File.Exists(filePath))
				{
					// Removes an existing file for the same backup first, because
					// FileMode.CreateNew throws when the file already exists.
					File.Delete(filePath);
				}
				bool state = false;
				using (var fs = new FileStream(filePath, FileMode.CreateNew, FileAccess.ReadWrite))
				{
                    var cultureName = Ioc.Current.GetInstance<ILocalize>().GetSupportedCurrentTwoLetterIsoLanguageName();
                    // The local time zone id is converted from IANA to Windows form before it is
                    // sent, and the UI language is passed as the culture name.
                    state = await _parameterBackup.GetBackupAsPdf(serialNumber, exportTimeUtc, TimeZoneConverter.TZConvert.IanaToWindows(TimeZoneInfo.Local.Id), cultureName, fs);
			
					fs.Close();
				}

                // On false, the partly written file stays in the cache until the next export of
                // the same backup deletes it.
                if(state)
				{
					return filePath;
				}

				return null;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// The XML is parsed before the try block, so malformed XML throws to the caller instead of
		/// returning Unknown. IDs of InstanceVariable nodes marked St='defaultData' are only
		/// logged; the backup still carries the full XML.
		/// </summary>
		public async Task<Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models.InsertState> InsertBackup(long serialNumber, string serialnumberAscii, string xml, DateTime dateTime, int changeCounter, string deviceType, int dtmId, string deviceTag, string documentType, string description)
		{
            _logger.Log($"Inserting backup for device with SN {serialNumber}, backup date {dateTime}, DTM id {dtmId}", nameof(BackupServer));

            var backupSource = new XmlDocument();
			backupSource.LoadXml(xml);

			var defaultDataNodes = backupSource.SelectNodes("/InstanceVariables/Variables/InstanceVariable[@St='defaultData']")
				.Cast<XmlNode>()
				.Select(n => n.Attributes["ID"].Value)
				.ToArray();
			if (defaultDataNodes?.Length > 0)
			{
				_logger.Log("Not loaded parameters (St=defaultData): " + string.Join(", ", defaultDataNodes), nameof(BackupServer));
			}


            try
			{
                // BackupId is set to -1 and CreationUser to an empty string; the remaining fields
                // come from the parameters.
                Dtos.Backup backup = new Dtos.Backup()
				{
					Info = new Dtos.ExtendedBackupInfo()
					{
						BackupId = -1,
						SerialNumber = serialNumber,
						SerialNumberAscii = serialnumberAscii,
						ExportTime = dateTime,
						CreationUser = string.Empty,
						DeviceType = deviceType,
						DeviceTag = deviceTag,
						DtmId = dtmId,
						Description = description
					},
					Xml = xml,
					DocumentType = documentType
				};

				return await _parameterBackup.AddBackup(backup).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				_logger.Log("Error inserting backup", nameof(BackupServer), e);
				return Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models.InsertState.Unknown;
			}
		}

		public bool DeleteLocalBackup(long serialNumber, DateTime date)
		{
			try
			{
				// Returns ParameterBackup's result, or false after logging if it throws.
				return _parameterBackup.DeleteLocalBackup(serialNumber, date);
			}
			catch (Exception e)
			{
				_logger.Log($"Error deleting backup for device with SN {serialNumber}, backup date {date}", nameof(BackupServer), e);
				return false;
			}
		}

		#region uploader
		/// <summary>
		/// Both defaults are passed unchanged to ParameterBackup, which decides what -1 and a null
		/// export time select.
		/// </summary>
		public async Task SyncLocalBackupsToServerAsync(long serialNumber = -1, DateTime? exportTime = null)
		{
			await _parameterBackup?.SyncLocalBackupsToServerAsync(serialNumber, exportTime);
		}
		#endregion
	}
}
