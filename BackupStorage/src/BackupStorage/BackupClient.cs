/*
 * Wraps the data-system repository calls for backups and recovers from expired logins: each call
 * catches an HTTP 401, logs in once through the shared Login helper, and repeats itself with the
 * retry flag set. Other failures are mapped to a TransferState instead of being thrown. Backups
 * are compressed JSON, compressed before upload and decompressed after download, and PDFs are
 * decompressed straight into a caller's stream. Large file imports are compressed to a temporary
 * file and sent in fixed-size parts, with the server answering whether more parts are wanted.
 * Login state is static, so all instances share one login time and one semaphore.
 */
using Framework.Common.Logging.Contract;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zalvaren.App.Core.AuthenticationProvider;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Repository.Proxy.NormeBexService;
using Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;
using Framework.Http.Contract;
using Helper = DataSystemWebConnector.Helper;

namespace BackupStorage
{
    public class BackupClient
	{
		/// <summary>
		/// Static, so a successful login by any instance updates the time that every instance's
		/// Login compares against.
		/// </summary>
		static DateTime LastLogin = DateTime.MinValue;
        /// <summary>
        /// Lets one login run at a time across all instances; the else branch of Login polls its
        /// count to wait until a running login has finished.
        /// </summary>
        private static readonly SemaphoreSlim mySemaphore = new SemaphoreSlim(1, 1);

		readonly IAccountStoreManager _accountStoreManager;
		readonly IAuthenticationProvider _authenticationProvider;
        private readonly IDataSystemRepository _dataSystemRepository;
        private readonly ICompression _compression;
        readonly ILogger _logger;
        private readonly Enums.LanguageCode _language;

        /// <summary>
        /// Size in bytes of each upload part in ImportDataPartAsync; only the last part may be
        /// shorter.
        /// </summary>
        static readonly int FilePartSize_Upload = 200000; //200 KB

        /// <summary>
        /// All services come from the IoC container at construction; the configuration supplies
        /// only the language, which is sent with PDF requests.
        /// </summary>
        public BackupClient(Configuration config)
        {
            _accountStoreManager = Ioc.Current.GetInstance<IAccountStoreManager>();
            _authenticationProvider = Ioc.Current.GetInstance<IAuthenticationProvider>();
            _dataSystemRepository = Ioc.Current.GetInstance<IDataSystemRepository>();
            _compression = Ioc.Current.GetInstance<ICompression>();
            _logger = Ioc.Current.GetInstance<ILoggerFactory>().GetLogger<BackupClient>();

            _language = config.Language;
        }

        /// <summary>
        /// Returns whether the caller may retry its request. The stored login time minus the
        /// current UTC time is compared with ten seconds. When it is below, the semaphore is taken,
        /// and a login is tried only if credentials are stored and the device is known; success
        /// records the new login time. Otherwise the method sleeps the thread in 10 ms steps until
        /// no login holds the semaphore, then reports true without logging in.
        /// </summary>
        async Task<bool> Login()
        {
            bool state = false;

            if (LastLogin - DateTime.UtcNow < new TimeSpan(0, 0, 10))
            {
                await mySemaphore.WaitAsync().ConfigureAwait(false);
                if (!_accountStoreManager.AreAccountCredentialsStoredAndIsDeviceMarkedAsKnown())
                {
                    _logger.Error("DataSystemClient - BackupClient - Login(): Benutzername/Passwort leer");

                    state = false;
                }
                else
                {
                    try
                    {
                        // The returned credentials are not used here; only whether LoginAsync
                        // throws decides the result.
                        var credentials = await _authenticationProvider.LoginAsync().ConfigureAwait(false);
                        state = true;
                        LastLogin = DateTime.UtcNow;
                    }
                    catch (Exception e)
                    {
                        _logger.Fatal(e, "DataSystemClient - BackupClient - Login(): Fehler bei myZALVAREN Login");
                        state = false;
                    }
                }
                // Released only after the login attempt has finished, so a caller polling in the
                // else branch continues once that login is done.
                mySemaphore.Release();
            }
            else
            {
                while (mySemaphore.CurrentCount == 0)
                    Thread.Sleep(10);

                state = true;
            }

            return state;
        }

        /// <summary>
        /// The retryed flag limits recovery to one login. A 401 on the first call logs in and
        /// recurses with retryed true, and a 401 on that second call returns Forbidden. If Login
        /// returns false, control falls through to the log line and the call returns Unexpected.
        /// </summary>
        public async Task<(Dtos.Backup, TransferState)> GetBackupAsync(long serialNumber, DateTime exportTime, bool retryed = false)
        {
            try
            {
                var result = await _dataSystemRepository.GetBackupAsync(serialNumber, exportTime).ConfigureAwait(false);
                // The repository returns the backup as a compressed string; it is decompressed to
                // JSON and then deserialized.
                var backup = JsonConvert.DeserializeObject<Dtos.Backup>(Helper.StringCompression.Decompress(result));
                return (backup, TransferState.Succeeded);
            }
            catch (HttpUnsuccessfulResponseException e)
            {
                if (e.StatusCode == 401)
                {
                    if (!retryed)
                    {
                        if (await Login().ConfigureAwait(false))
                            return await GetBackupAsync(serialNumber, exportTime, true).ConfigureAwait(false);
                    }
                    else
                        return (null, TransferState.Forbidden);
                }
                _logger.Error($"DataSystemClient - BackupClient - GetBackupAsync() - Unerwarteter Status! Status:{e.StatusCode}");
                return (null, TransferState.Unexpected);
            }
            catch (Exception e)
            {
                _logger.Fatal(e, "DataSystemClient - BackupClient - GetBackupAsync()");
                return (null, TransferState.Failed);
            }
        }

        /// <summary>
        /// Writes the decompressed PDF into destinationStream and returns true. A false result
        /// covers every failure case, including a 401 on the repeated call and a failed login.
        /// </summary>
        public async Task<bool> GetBackupAsPdfAsync(long serialNumber, DateTime exportTime, string timeZoneId, string cultureName, Stream destinationStream, bool retryed = false)
        {
            try
            {
                var result = await _dataSystemRepository.GetBackupAsPdfAsync(serialNumber, exportTime, timeZoneId, cultureName, _language.ToString()).ConfigureAwait(false);

				// The response bytes are copied into a memory stream and rewound so the
				// decompressor reads from the first byte. The output goes to the caller's stream,
				// which this method neither rewinds nor closes.
				using (var cms = new MemoryStream())
				{
					await cms.WriteAsync(result, 0, result.Length).ConfigureAwait(false);
					await cms.FlushAsync().ConfigureAwait(false);
					cms.Seek(0, SeekOrigin.Begin);

					Helper.StreamCompression.Decompress(cms, destinationStream);
			
					return true;
				}
            }
            catch (HttpUnsuccessfulResponseException e)
            {
                if (e.StatusCode == 401)
                {
                    if (!retryed)
                    {
                        if (await Login().ConfigureAwait(false))
                            return await GetBackupAsPdfAsync(serialNumber, exportTime, timeZoneId, cultureName, destinationStream, true).ConfigureAwait(false);
                    }
                    else
                        return false;
                }
                _logger.Error($"DataSystemClient - BackupClient - GetBackupAsPdfAsync() - Unerwarteter Status! Status:{e.StatusCode}");
				
                return false;
            }
            catch (Exception e)
            {
                _logger.Fatal("DataSystemClient - BackupClient - GetBackupAsPdfAsync" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Uses the same one-login retry on 401 as GetBackupAsync, and the same mapping of entries
        /// as GetBackupListAsync.
        /// </summary>
        public async Task<(List<Dtos.ExtendedBackupInfo>, TransferState)> GetCompatibleBackupListAsync(int dtmId, string deviceType, string searchText, bool retryed = false)
        {
            try
            {
                var result = await _dataSystemRepository.GetCompatibleBackupListAsync(dtmId, deviceType, searchText).ConfigureAwait(false);
                // Copies each server entry into a new ExtendedBackupInfo with BackupState None. A
                // Description that is empty or the text "#NULL" becomes an empty string, so
                // callers see no placeholder text.
                return (result.Select(x => new Dtos.ExtendedBackupInfo()
                {
                    BackupState = Enums.BackupState.None,
                    ChangeCounter = x.ChangeCounter,
                    BackupId = x.BackupId,
                    DeviceTag = x.DeviceTag,
                    DeviceType = x.DeviceType,
                    DtmId = x.DtmId,
                    CreationUser = x.CreationUser,
                    ExportTime = x.ExportTime,
                    SerialNumber = x.SerialNumber,
                    SerialNumberAscii = x.SerialNumberAscii,
                    Description = string.IsNullOrEmpty(x.Description) || x.Description == "#NULL" ? string.Empty : x.Description
                }).ToList(), TransferState.Succeeded);
            }
            catch (HttpUnsuccessfulResponseException e)
            {
                if (e.StatusCode == 401)
                {
                    if (!retryed)
                    {
                        if (await Login().ConfigureAwait(false))
                            return await GetCompatibleBackupListAsync(dtmId, deviceType, searchText, true).ConfigureAwait(false);
                    }
                    else
                        return (null, TransferState.Forbidden);
                }
                _logger.Error($"DataSystemClient - BackupClient - GetCompatibleBackupListAsync() - Unerwarteter Status! Status:{e.StatusCode}");
				
                return (null, TransferState.Unexpected);
            }
            catch (Exception e)
            {
                _logger.Fatal(e, "DataSystemClient - BackupClient - GetCompatibleBackupListAsync()");
				
                return (null, TransferState.Failed);
            }
        }

        /// <summary>
        /// Lists the backups of one device by serial number, with the same one-login retry on 401.
        /// </summary>
        public async Task<(List<Dtos.ExtendedBackupInfo>, TransferState)> GetBackupListAsync(long serialNumber, bool retryed = false)
        {
            try
            {
                var result = await _dataSystemRepository.GetBackupListAsync(serialNumber).ConfigureAwait(false);
                return (result.Select(x => new Dtos.ExtendedBackupInfo()
                {
                    BackupState = Enums.BackupState.None,
                    ChangeCounter = x.ChangeCounter,
                    BackupId = x.BackupId,
                    DeviceTag = x.DeviceTag,
                    DeviceType = x.DeviceType,
                    DtmId = x.DtmId,
                    CreationUser = x.CreationUser,
                    ExportTime = x.ExportTime,
                    SerialNumber = x.SerialNumber,
                    SerialNumberAscii = x.SerialNumberAscii,
                    Description = string.IsNullOrEmpty(x.Description) || x.Description == "#NULL" ? string.Empty : x.Description
                }).ToList(), TransferState.Succeeded);
            }
            catch (HttpUnsuccessfulResponseException e)
            {
                if (e.StatusCode == 401)
                {
                    if (!retryed)
                    {
                        if (await Login().ConfigureAwait(false))
                            return await GetBackupListAsync(serialNumber, true).ConfigureAwait(false);
                    }
                    else
                        return (null, TransferState.Forbidden);
                }
                _logger.Error($"DataSystemClient - BackupClient - GetBackupListAsync() - Unerwarteter Status! Status:{e.StatusCode}");
				
                return (null, TransferState.Unexpected);
            }
            catch (Exception e)
            {
                _logger.Fatal(e, "DataSystemClient - BackupClient - GetBackupListAsync()");
				
                return (null, TransferState.Failed);
            }
        }

		/// <summary>
		/// Returns the server's insert state with a transfer state. The backup is serialized to
		/// JSON, compressed and sent. When the server answers Inserted, the description is sent in
		/// a second call, and a false reply to that call turns the result into Failed. A 401 on the
		/// first try logs in and repeats once; a 401 on the repeat returns Unknown with Forbidden.
		/// </summary>
		public async Task<(Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models.InsertState, TransferState)> AddBackupAsync(Dtos.Backup backup, bool retryed = false)
		{
            try
			{
				// Compress the data
				byte[] body;
				using (var ms = new MemoryStream())
				{
					using (var sw = new StreamWriter(ms))
					{
						sw.Write(JsonConvert.SerializeObject(backup));
						// Flush pushes the writer's buffered text into ms before compression reads
						// it; without it, ms could hold none or only part of the JSON.
						sw.Flush();

						// Compress stream
						using (var cms = new MemoryStream())
						{
							_compression.Compress(ms, cms);
							// Rewinds the compressed stream so the read below fills body from the
							// first compressed byte.
							cms.Position = 0;
							body = new byte[cms.Length];
							await cms.ReadAsync(body, 0, (int)cms.Length);
						}
					}
				}

				var result = await _dataSystemRepository.AddBackupAsync(backup.Info.SerialNumber, body).ConfigureAwait(false);

                if (result == Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models.InsertState.Inserted)
                {
                    if (!await _dataSystemRepository.UpdateBackupDescriptionAsync(backup.Info.SerialNumber, backup.Info.ExportTime, backup.Info.Description).ConfigureAwait(false))
                    {
                        result = Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models.InsertState.Failed;
                    }
                }

				// Writes null under the latest synchronisation date key after each completed
				// insert attempt, whatever its InsertState. The catch blocks do the same for
				// non-401 HTTP errors and for other exceptions.
				Ioc.Current.GetInstance<IKeyValueStore>().Save(Zalvaren.App.Core.Constants.NormeBexConstants.User.LatestMyZalvarenSynchronisationDate, null);

                return (result, TransferState.Succeeded);
            }
            catch (HttpUnsuccessfulResponseException e)
            {
                if (e.StatusCode == 401)
                {
                    if(retryed)
                    {
                        return (InsertState.Unknown, TransferState.Forbidden);
                    }
                    // If Login returns false, control falls to the log line below and the call
                    // returns Unexpected without writing the synchronisation key.
                    if (await Login().ConfigureAwait(false))
                    {
                        return await AddBackupAsync(backup, true).ConfigureAwait(false);
                    }
                }
                else
                {                    
					Ioc.Current.GetInstance<IKeyValueStore>().Save(Zalvaren.App.Core.Constants.NormeBexConstants.User.LatestMyZalvarenSynchronisationDate, null);
                }
                _logger.Error($"DataSystemClient - BackupClient - AddBackupAsync() - Unerwarteter Status! Status: {e.StatusCode}");
				
                return (InsertState.Unknown, TransferState.Unexpected);
            }
            catch (Exception e)
            {
                _logger.Fatal(e, "DataSystemClient - BackupClient - AddBackupAsync()");
				Ioc.Current.GetInstance<IKeyValueStore>().Save(Zalvaren.App.Core.Constants.NormeBexConstants.User.LatestMyZalvarenSynchronisationDate, null);
				
                return (InsertState.Unknown, TransferState.Failed);
            }
		}

        /// <summary>
        /// Uploads a stream in parts and returns the server's insert state plus a transfer state.
        /// The source is hashed with SHA-512 and gzip-compressed to a temporary file named after
        /// the file name and hash. It is then sent part by part with the hash, part index and total
        /// compressed length, so the server can tie the parts together. An empty or null stream is
        /// only logged, and the call returns Unknown for both states.
        /// </summary>
        public async Task<(InsertState, TransferState)> ImportDataPartAsync(string filename, Stream contentStream)
        {
            InsertState insertState = InsertState.Unknown;
            TransferState transferState = TransferState.Unknown;
            try
            {
                bool endOfTransfer = false;
                byte[] data = null;
                bool lastPartTransferOk = true;
                // Bounds re-logins for the whole upload, not per part: each 401 uses one, and the
                // counter is not reset after a successful part.
                int loginCounter = 10;

                // hash vom quell Stream erstellen
                string hash = Helper.Hash.ComputeSha512Hash(contentStream);
				
                if (contentStream?.Length > 0)
                {
                    // Putting the hash in the name gives different contents different temporary
                    // files, even when the file name is the same.
                    string tmpFilename = Path.Combine(_dataSystemRepository.FileTransfersLocalFolder, $"{filename}_{hash}");

                    using (FileStream cfs = new FileStream($"{tmpFilename}.gzip", FileMode.Create))
                    {
                        Helper.StreamCompression.Compress(contentStream, cfs);
                        await cfs.FlushAsync().ConfigureAwait(false);
                        cfs.Close();
                        cfs.Dispose();
                    }

                    using (FileStream fs = new FileStream($"{tmpFilename}.gzip", FileMode.Open))
                    {
                        int part = 0;
                        // size
                        int parts = Convert.ToInt32(Math.Ceiling((decimal)fs.Length / (decimal)FilePartSize_Upload));
                        string size = fs.Length.ToString();

                        while (!endOfTransfer)
                        {
                            // After a 401 the flag is false, so the same data buffer is sent again
                            // instead of reading the next part from the file.
                            if (lastPartTransferOk)
                            {
                                // Every part but the last reads a full 200000 bytes, and the last
                                // reads the remainder. With 450000 bytes, parts 0 and 1 read
                                // 200000 each and part 2 reads 450000 - 2 * 200000 = 50000.
                                int actualReadSize = 0;
                                // aktuelle size
                                if (part < parts - 1)
                                {
                                    actualReadSize = FilePartSize_Upload;
                                }
                                else
                                    actualReadSize = (int)(fs.Length - ((parts - 1) * FilePartSize_Upload));

                                data = new byte[actualReadSize];
                                await fs.ReadAsync(data, 0, actualReadSize).ConfigureAwait(false);
                            }
                            try
                            {
                                var response = await _dataSystemRepository.ImportDataPartAsync(hash, part, filename, fs.Length, data).ConfigureAwait(false);

                                // The server drives the loop. A non-null NextPart means it wants
                                // another part, so the index is advanced by one; the NextPart
                                // value itself is not used for the index. A null NextPart ends the
                                // upload with the insert state taken from the response.
                                if (response.NextPart != null)
                                {
                                    part++;
                                    lastPartTransferOk = true;
                                }
                                else
                                {
                                    endOfTransfer = true;
                                    insertState = response.InsertInfo.State;
                                    transferState = TransferState.Succeeded;
                                }
                            }
                            catch (HttpUnsuccessfulResponseException e)
                            {
                                // A non-401 HTTP error is not retried and ends the loop as
                                // Unexpected.
                                if (e.StatusCode == 401)
                                {
                                    // With loginCounter starting at 10, up to ten 401 replies each
                                    // trigger a login and a resend. The eleventh sets insertState
                                    // to Failed and ends the loop, leaving transferState Unknown.
                                    // The result of Login is not checked here.
                                    if (loginCounter > 0)
                                    {
                                        await Login().ConfigureAwait(false);
                                        lastPartTransferOk = false;
                                    }
                                    else
                                    {
                                        insertState = InsertState.Failed;
                                        endOfTransfer = true;
                                    }
                                    loginCounter--;
                                }
                                else
                                {
                                    _logger.Error($"DataSystemClient - BackupClient - ImportDataPartAsync() - Unerwarteter Status! Status: {e.StatusCode}");
                                    transferState = TransferState.Unexpected;
                                    endOfTransfer = true;
                                }
                            }
                        }
                    }

                    // The temporary file is removed once the loop has ended, whether or not the
                    // server accepted the upload.
                    if (File.Exists($"{tmpFilename}.gzip"))
                    {
                        File.Delete($"{tmpFilename}.gzip");
                    }
                }
                else
                {
                    _logger.Error("DataSystemClient - PostMultipartStreamAsyncInternal: Stream ohne Inhalt!");
                }
            }
            catch (Exception e)
            {
                // Exceptions not handled by the HTTP-status catch, such as file or compression
                // errors, end here with Failed and keep whatever insertState was already set.
                transferState = TransferState.Failed;
                _logger.Fatal(e, "DataSystemClient - BackupClient - PostAsync()");
            }
			
            return (insertState, transferState);
        }
    }
}
