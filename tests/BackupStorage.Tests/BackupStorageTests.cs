/*
 * Runs the backup and documentation storage against a headless setup built once per test run. The
 * static constructor points the data folder at a fresh temp folder and fills Ioc with do-nothing
 * proxies and one fake data system repository before any test body runs. The backup tests write
 * through one BackupServer and read through another, so what they check has gone through the
 * database file. The upload tests go through DocumentationServer into the fake repository, which
 * keeps every byte and part count it gets for the assertions afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using BackupStorage.Enums;
using DataSystemWebConnector.Helper;
using Framework.Http.Contract;
using Zalvaren.App.Core.AuthenticationProvider;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Logging;
using Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;

namespace BackupStorage.Tests
{
    // One class, so the tests share the data folder and Ioc and do not run side by side.
    public class BackupStorageTests
    {
        /// <summary>
        /// The Guid gives every run its own folder, so no database or fetched file from an earlier
        /// run is found.
        /// </summary>
        static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "backupstorage-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Static and shared, so the repository that the code under test resolves from Ioc is the
        /// same object the upload test later inspects.
        /// </summary>
        static readonly DataSystemRepository Server = new DataSystemRepository();

        static BackupStorageTests()
        {
            // Settings.DataFolder reads this variable on every access, so all later folder lookups
            // go to the temp folder.
            Environment.SetEnvironmentVariable("JALVAVIO_DATA", DataFolder);
            BootstrapLogging.Register(Ioc.Current);
            // Each of these registrations answers every call with a default value, as NothingProxy
            // shows.
            Ioc.Current.RegisterSingle(Nothing<IAppEventLogger>());
            Ioc.Current.RegisterSingle(Nothing<IExternalCloudServices>());
            Ioc.Current.RegisterSingle(Nothing<ILocalize>());
            // Read only when the cloud policies are given, or by a login.
            Ioc.Current.RegisterSingle(Nothing<IAppConfiguration>());
            Ioc.Current.RegisterSingle(Nothing<IKeyValueStore>());
            Ioc.Current.RegisterSingle(Nothing<IAccountStoreManager>());
            Ioc.Current.RegisterSingle(Nothing<IAuthenticationProvider>());
            Ioc.Current.RegisterSingle(Nothing<ICompression>());
            // Registered as the interface, so uploads reach this fake and not a network service.
            Ioc.Current.RegisterSingle<IDataSystemRepository>(Server);
        }

        [Fact]
        public async Task InsertedBackupIsReadBackWithStateAndTime()
        {
            // The time has milliseconds (891), so the read-back equality also checks that
            // milliseconds are kept.
            var exportTime = new DateTime(2026, 3, 4, 5, 6, 7, 891);
            const string xml = "<InstanceVariables><Variables><InstanceVariable ID=\"Tag\" St=\"deviceData\" /></Variables></InstanceVariables>";

            var state = await new BackupServer().InsertBackup(4711, "4711", xml, exportTime, 3, "VSE001", 42, "Tank 1", "Backup", "before service");
            Assert.Equal(InsertState.Success, state);

            // A new server opens the same database file.
            var server = new BackupServer();
            // The data folder is shared by all tests, so the backup is picked by its serial number
            // and must appear exactly once.
            var info = Assert.Single(server.GetLocalBackupList(), b => b.SerialNumber == 4711);
            Assert.Equal(exportTime, info.ExportTime);
            Assert.Equal(BackupState.LocalAvailable, info.BackupState);
            Assert.Equal("Tank 1", info.DeviceTag);
            Assert.Equal(BackupState.LocalAvailable, Assert.Single(await server.GetBackupListAsync(4711)).BackupState);
            // The stored payload must come back as the identical XML string.
            Assert.Equal(xml, await server.GetBackupDataAsync(4711, exportTime));
        }

        [Fact]
        public async Task MissingBackupGivesNoDataAndIsNotDeleted()
        {
            var server = new BackupServer();
            // Serial 815 is never inserted by any test here, so all three lookups are on a backup
            // that does not exist.
            Assert.Null(await server.GetBackupDataAsync(815, new DateTime(2026, 1, 1)));
            Assert.Empty(await server.GetBackupListAsync(815));
            // false means nothing was deleted.
            Assert.False(server.DeleteLocalBackup(815, new DateTime(2026, 1, 1)));
        }

        [Fact]
        public async Task FetchedFilesAreImportedWholeAndRemoved()
        {
            var source = Directory.CreateDirectory(Path.Combine(DataFolder, "recording")).FullName;
            // 450000 random bytes barely compress, so the compressed file still needs more than
            // one 200000-byte part; seed 7 keeps the content the same on every run.
            var content = new byte[450000];
            new Random(7).NextBytes(content);
            File.WriteAllBytes(Path.Combine(source, "trend.csv"), content);

            var documentation = new DocumentationServer();
            documentation.LoadConfiguration(new List<WebPolicy> { WebPolicy.VDSWeb });
            await documentation.FetchFilesAsync(source);
            Assert.True(await documentation.SyncDocumentsToServer());

            // Sent in parts of 200000 bytes, compressed; the server puts them together.
            Assert.Equal("trend.csv", Server.FileName);
            Assert.True(Server.Parts > 1);
            // Received holds the part bodies concatenated in arrival order, which is the whole
            // compressed file.
            using (var received = new MemoryStream(Server.Received.ToArray()))
            using (var unpacked = new MemoryStream())
            {
                StreamCompression.Decompress(received, unpacked);
                Assert.Equal(content, unpacked.ToArray());
            }
            // After a successful sync, no fetched copy is left in the import folder.
            Assert.Empty(Directory.GetFiles(Path.Combine(DataFolder, "files", "DataSystemWebConnector", "ImportExport")));
        }

        [Fact]
        public async Task DocumentRefusedByTheServerEndsTheUploadAsFatal()
        {
            var documentation = new DocumentationServer();
            documentation.LoadConfiguration(new List<WebPolicy> { WebPolicy.VDSWeb });

            // Run apart, so an upload that never ends fails the test instead of holding it.
            var send = Task.Run(() => documentation.SendDocumentToServerAsync("refused.csv", new MemoryStream(new byte[] { 1, 2, 3 })));
            // WhenAny returns whichever task ends first; if the upload is still running after 30
            // seconds, the delay task is returned and the assertion fails.
            Assert.Same(send, await Task.WhenAny(send, Task.Delay(TimeSpan.FromSeconds(30))));
            // The fake repository fails this file name with an HttpUnsuccessfulResponseException
            // carrying status 500.
            Assert.Equal(InsertState.Fatal, await send);
        }

        /// <summary>
        /// DispatchProxy.Create builds an object implementing T whose every call is routed to
        /// NothingProxy.Invoke.
        /// </summary>
        static T Nothing<T>() where T : class => DispatchProxy.Create<T, NothingProxy>();

        // Answers every call with the default value of its return type.
        public class NothingProxy : DispatchProxy
        {
            /// <summary>
            /// For a value return type, a boxed default comes back, e.g. false for bool or 0 for
            /// int; void and reference return types get null.
            /// </summary>
            protected override object Invoke(MethodInfo method, object[] args) =>
                method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }

        // Answers with status 500.
        public class RefusalProxy : NothingProxy
        {
            /// <summary>
            /// A property getter reaches Invoke as its accessor method, so the StatusCode property
            /// reads 500; every other member falls back to a default.
            /// </summary>
            protected override object Invoke(MethodInfo method, object[] args) =>
                method.Name == "get_StatusCode" ? 500 : base.Invoke(method, args);
        }

        // Takes an import in parts, as the data system does, asking for the next part until all bytes are in.
        class DataSystemRepository : IDataSystemRepository
        {
            /// <summary>
            /// These three fields carry over from one call to the next and from one test to the
            /// next, since the repository is static.
            /// </summary>
            public readonly List<byte> Received = new List<byte>();
            public string FileName;
            public int Parts;

            /// <summary>
            /// The folder is created on every read, so callers always get an existing path.
            /// </summary>
            public string FileTransfersLocalFolder => Directory.CreateDirectory(Path.Combine(DataFolder, "transfers")).FullName;
            public string ServiceRecordingsFolder => null;

            /// <summary>
            /// Part numbers must arrive in order from 0. For a size of 450000 and 200000-byte
            /// bodies, parts 0 and 1 get NextPart 1 and then 2, and part 2 brings the count to
            /// 450000 and gets Success.
            /// </summary>
            public Task<InsertInfoResponse> ImportDataPartAsync(string hash, int part, string filename, long size, byte[] body)
            {
                // The refusal is returned as a faulted task, not thrown, so it only surfaces when
                // the caller awaits.
                if (filename == "refused.csv")
                    return Task.FromException<InsertInfoResponse>(new HttpUnsuccessfulResponseException(DispatchProxy.Create<IHttpResponse, RefusalProxy>()));
                // A part out of order makes the assertion throw inside the upload call.
                Assert.Equal(Parts, part);
                Parts++;
                FileName = filename;
                Received.AddRange(body);
                return Task.FromResult(Received.Count < size
                    ? new InsertInfoResponse { NextPart = part + 1 }
                    : new InsertInfoResponse { InsertInfo = new InsertInfo { State = InsertState.Success } });
            }

            /// <summary>
            /// Calls to these members fail with NotSupportedException.
            /// </summary>
            public Task<string> GetBackupAsync(long serialNumber, DateTime exportTime) => throw new NotSupportedException();
            public Task<byte[]> GetBackupAsPdfAsync(long serialNumber, DateTime exportTime, string timeZoneId, string cultureName, string languageCode) => throw new NotSupportedException();
            public Task<IEnumerable<BackupInfo>> GetCompatibleBackupListAsync(int dtmId, string deviceType, string searchText) => throw new NotSupportedException();
            public Task<IEnumerable<BackupInfo>> GetBackupListAsync(long serialNumber) => throw new NotSupportedException();
            public Task<InsertState> AddBackupAsync(long serialNumber, byte[] body) => throw new NotSupportedException();
            public Task<bool> UpdateBackupDescriptionAsync(long serialNumber, DateTime exportTime, string description) => throw new NotSupportedException();
        }
    }
}
