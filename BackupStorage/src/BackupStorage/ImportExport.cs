/*
 * Moves data files to the server through a local staging folder under the app data directory.
 * FetchFilesAsync copies files from a source folder into staging. ImportFilesToServerAsync sends
 * each staged file through SendFileToServerAsync and deletes it once the server gives a final
 * answer. SendFileToServerAsync can also be called directly, and it writes content that should be
 * retried into staging. A single-slot semaphore stops fetch and bulk import from running at the
 * same time, and nothing is sent unless the configuration held the VDSWeb policy when the instance
 * was built.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zalvaren.App.Logging;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Constants;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;
using Xamarin.Essentials;

namespace BackupStorage
{
    public class ImportExport
    {
        private readonly Configuration _config;
        private readonly IAppEventLogger _logger;
        private readonly string _dbPath;

        private readonly string _importPath;
        /// <summary>
        /// Set at construction; later changes to the configuration's policy list are not seen.
        /// </summary>
        private readonly bool _vdsPolicyAvailable = false;

        /// <summary>
        /// With a count of 1 it acts as a mutex across awaits. SendFileToServerAsync takes no lock
        /// itself, which lets ImportFilesToServerAsync call it while holding this one.
        /// </summary>
        private readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);


        public ImportExport(Configuration config)
        {
            this._config = config;
            this._logger = Ioc.Current.GetInstance<IAppEventLogger>();

            this._vdsPolicyAvailable = config.Policies.Contains(WebPolicy.VDSWeb);

            // Both folders are created up front so the fetch and import paths can assume they
            // exist.
            this._dbPath = Path.Combine(FileSystem.AppDataDirectory, "DataSystemWebConnector");
            if (!Directory.Exists(_dbPath))
            {
                Directory.CreateDirectory(_dbPath);
            }

            this._importPath = Path.Combine(this._dbPath, "ImportExport");
            if (!Directory.Exists(this._importPath))
            {
                Directory.CreateDirectory(this._importPath);
            }

        }

        /// <summary>
        /// Copies data files into a temporary storage (DataSystemWebConnector/ImportExport)
        /// </summary>
        /// <param name="sourceFolder">folder, where data files are originally stored</param>
        /// <returns></returns>
        public async Task FetchFilesAsync(string sourceFolder)
        {
            await this._lock.WaitAsync();
            try
            {
                
                // Only top-level files are copied; subfolders are ignored.
                foreach (var filename in Directory.EnumerateFiles(sourceFolder))
                {
                                    // Copy the file, overwriting if it already exists.
                                    using (FileStream sourceStream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                    {
                                        // FileShare.ReadWrite on the source lets a file still open
                                        // for writing elsewhere be read. File.Create truncates a
                                        // staged file of the same name, so fetching again replaces
                                        // it.
                                        using (FileStream destinationStream = File.Create(Path.Combine(this._importPath, Path.GetFileName(filename))))
                                        {
                                            await sourceStream.CopyToAsync(destinationStream);
                                        }
                                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Log($"Error on FetchFilesAsync({sourceFolder})", nameof(ImportExport), ex);
                // Files copied before the failure stay in staging.
                throw;
            }
            finally
            {
                this._lock.Release();
            }

        }

        /// <summary>
        /// Syncs files form (DataSystemWebConnector/ImportExport) to server, then deletes the processed files
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ImportFilesToServerAsync()
        {
            var state = false;
            // Without the policy, no file is touched and false is returned.
            if (this._vdsPolicyAvailable)
            {
                this._logger.Log(nameof(ImportFilesToServerAsync), nameof(ImportExport));

                await this._lock.WaitAsync();
                try
                {
                    var di = new DirectoryInfo(this._importPath);
                    // This is a snapshot of the staged files; files staged later wait for the next
                    // run.
                    var fis = di.GetFiles();

                    foreach (var fi in fis)
                    {
                        InsertState syncState;
                        using (var fs = new FileStream(fi.FullName, FileMode.Open, System.IO.FileAccess.Read))
                        {
                            // The file keeps its name, so when SendFileToServerAsync tries to
                            // stage it for retry, it finds the file already staged with content
                            // and does not rewrite it.
                            syncState = await this.SendFileToServerAsync(fi.Name, fs);
                        }

                        // Final server answers will not change on retry, so the file is not kept.
                        if (syncState == InsertState.Success ||
                            syncState == InsertState.SessionAlreadyExists ||
                            syncState == InsertState.PolicyLimitExceeded ||
                            syncState == InsertState.InsertLimitExceeded)
                        {
                            // Any other state, such as Fatal, leaves the file in place for a later
                            // run.
                            fi.Delete();
                        }
                    }

                    fis = di.GetFiles();

                    // The directory is re-read after the deletions. The result is true only when
                    // staging is empty, so a single kept file makes the whole run report false.
                    if (fis.Length == 0)
                    {
                        state = true;
                    }

                }

                catch (Exception ex)
                {
                    _logger.Log("Error on ImportFilesToServerAsync", nameof(ImportExport), ex);
                    // The lock is still released by the finally block.
                    throw;
                }
                finally
                {
                    this._lock.Release();
                }
            }

            return state;
        }

        /// <summary>
        /// Sends a document to the webService as a stream
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="contentStream"></param>
        /// <returns>the resulting insert state</returns>
        public async Task<InsertState> SendFileToServerAsync(string fileName, Stream contentStream)
        {
            // Returned unchanged when the VDSWeb policy is absent; in that case no client is
            // created.
            var state = default(InsertState);
            if (this._vdsPolicyAvailable)
            {
                // Length needs a seekable stream; for a null stream the logged length is empty.
                this._logger.Log($"SendFileToServerAsync ({fileName}) --> Stream Length: {contentStream?.Length}", nameof(ImportExport));

                var client = new BackupClient(_config);
                var (serverState, transferState) = await client.ImportDataPartAsync(fileName, contentStream);

                //If transfer and insert both succeeded, report a success
                if (transferState == TransferState.Success && serverState == InsertState.Success)
                {
                    state = InsertState.Success;
                }
                //If the transfer failed for other exceptional reasons, leave it in the Backup Folder to attempt again later
                else if (transferState != TransferState.Success && transferState != TransferState.InvalidSession && serverState == default(InsertState))
                {
                    this._logger.Log($"SendFileToServerAsync ({fileName}) failed --> insertState:{serverState}, transferState:{transferState}", nameof(ImportExport));

                    state = InsertState.Fatal;
                }
                //Transfer failed otherwise, so attempt again later.
                else
                {
                    // Reached for every other mix, such as InvalidSession or a finished transfer
                    // with a non-success server state. Final server answers are returned but not
                    // staged, since retrying cannot change them.
                    if (serverState != InsertState.SessionAlreadyExists &&
                        serverState != InsertState.PolicyLimitExceeded &&
                        serverState != InsertState.InsertLimitExceeded)

                    {
                        this._logger.Log($"SendFileToServerAsync ({fileName}) failed, transfer will be attempted again later --> insertState:{serverState}, transferState:{transferState}", nameof(ImportExport));

                        //Place File in temporary storage
                        this.AddImportFilesToTempStorage(fileName, contentStream);
                    }

                    // The caller gets the server's own state rather than Fatal.
                    state = serverState;

                }

            }//end if
            return state;
        }

        #region Additional Helper

        /// <summary>
        /// Also returns true when it skips writing.
        /// </summary>
        private bool AddImportFilesToTempStorage(string filename, Stream contentStream)
        {
            var success = true;
            this._logger.Log($"AddImportFilesToTempStorage({filename}, content...)", nameof(ImportExport));

            // Skips when the name is already staged with content or the stream is null or empty. A
            // null stream gives a null length, which does not compare as greater than zero.
            if (!IsImportFileAvailable(filename) && contentStream?.Length > 0)
            {
                try
                {
                    // Recreated in case the folder was removed after construction.
                    if (!Directory.Exists(this._importPath))
                    {
                        Directory.CreateDirectory(this._importPath);
                    }

                    using (var fs = new FileStream(Path.Combine(this._importPath, filename), FileMode.Create, FileAccess.Write))
                    {
                        // Rewinds so the whole content is copied, whatever position earlier reads
                        // left the stream at.
                        contentStream.Seek(0, SeekOrigin.Begin);
                        contentStream.CopyTo(fs);

                        fs.Flush();
                        fs.Close();

                        success = true;
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged but not rethrown, so SendFileToServerAsync still returns
                    // the server state.
                    success = false;
                    _logger.Log($"Error on AddImportFilesToTempStorage({filename})", nameof(ImportExport), ex);
                }
            }

            return success;
        }

        /// <summary>
        /// Checks whether an import-file exists inside the import directory.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        private bool IsImportFileAvailable(string filename)
        {
            var fileFound = false;

            this._logger.Log($"IsImportFileAvailable({filename})", nameof(ImportExport));

            if (Directory.Exists(this._importPath))
            {
                var fi = new FileInfo(Path.Combine(this._importPath, filename));
                // A zero-length file counts as absent, so AddImportFilesToTempStorage overwrites
                // it through FileMode.Create.
                if (fi.Exists && fi.Length > 0)
                {
                    fileFound = true;
                }
            }

            return fileFound;
        }

        #endregion Additional Helper
    }
}
