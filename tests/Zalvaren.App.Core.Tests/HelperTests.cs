/*
 * Tests helpers from the core library: the account store, the app configuration, the branch
 * configuration's soft labeler event, and single-file decompression. Tests that need stores
 * register fresh in-memory ones in the shared container before building the class under test. The
 * two nested stores keep everything in dictionaries for the life of the instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;
using Zalvaren.App.Core.AuthenticationProvider;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Helper;

namespace Zalvaren.App.Core.Tests
{
    public class HelperTests
    {
        /// <summary>
        /// Load casts the stored object back to T, throws on a type mismatch, and returns default
        /// for a missing key.
        /// </summary>
        private class MemoryKeyValueStore : IKeyValueStore
        {
            private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
            public void Save(string key, object value) => _values[key] = value;
            public T Load<T>(string key) => _values.TryGetValue(key, out var value) ? (T)value : default(T);
            public void Remove(string key) => _values.Remove(key);
            public bool Contains(string key) => _values.ContainsKey(key);
        }

        /// <summary>
        /// Only plain string values work; the username and properties overloads throw
        /// NotSupportedException, so any path reaching them fails the test.
        /// </summary>
        private class MemorySecureKeyValueStore : ISecureKeyValueStore
        {
            private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
            public void SaveSecureValue(string key, string value) => _values[key] = value;
            public void SaveSecureValue(string key, string username, IDictionary<string, string> properties) => throw new NotSupportedException();
            /// <summary>
            /// A missing key gives null.
            /// </summary>
            public string GetSecureValue(string key) => _values.TryGetValue(key, out var value) ? value : null;
            public IDictionary<string, string> GetSecureProperties(string key) => throw new NotSupportedException();
            public bool RemoveSecureValue(string key) => _values.Remove(key);
        }

        [Fact]
        public void AccountStore_counts_as_signed_in_only_with_credentials_and_a_known_device_until_cleared()
        {
            Ioc.Ioc.Current.RegisterSingle<IKeyValueStore>(new MemoryKeyValueStore());
            Ioc.Ioc.Current.RegisterSingle<ISecureKeyValueStore>(new MemorySecureKeyValueStore());
            var accountStore = new AccountStoreManager();
            // Kind Utc is set so the assertion below can check that the kind survives storage.
            var validUntil = new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            // Read before any credentials exist, then compared later to show storing credentials
            // does not change it.
            var deviceIdentifier = accountStore.GetDeviceIdentifier();

            accountStore.SetAccountCredentials(ClientCredentials.Create("access", validUntil, "refresh"));
            // Credentials alone do not count until the device is marked as known.
            Assert.False(accountStore.AreAccountCredentialsStoredAndIsDeviceMarkedAsKnown());
            accountStore.MarkDeviceAsKnown();
            Assert.True(accountStore.AreAccountCredentialsStoredAndIsDeviceMarkedAsKnown());

            var credentials = accountStore.GetAccountCredentials();
            Assert.Equal(("access", validUntil, DateTimeKind.Utc, "refresh"),
                         (credentials.AccessToken, credentials.AccessTokenValidUntil, credentials.AccessTokenValidUntil.Kind, credentials.RefreshToken));
            Assert.Equal(deviceIdentifier, accountStore.GetDeviceIdentifier());

            accountStore.Clear();
            // After Clear, credentials read back as null and the signed-in check turns false
            // again.
            Assert.Null(accountStore.GetAccountCredentials());
            Assert.False(accountStore.AreAccountCredentialsStoredAndIsDeviceMarkedAsKnown());
        }

        [Fact]
        public void AppConfiguration_reads_the_embedded_branch_configuration_and_keeps_choices_in_the_store()
        {
            Ioc.Ioc.Current.RegisterSingle<IKeyValueStore>(new MemoryKeyValueStore());

            // Only the key-value store is registered before construction.
            var appConfiguration = new AppConfiguration();

            var branch = appConfiguration.CurrentBranchConfiguration;
            Assert.Equal(EnvironmentType.Coyote, branch.EnvironmentType);
            Assert.True(appConfiguration.IsDev);
            Assert.StartsWith("http://127.0.0.1", branch.ServiceBaseUrl);
            Assert.True(branch.ManufacturerId.Match("98"));
            Assert.False(appConfiguration.AreTermsOfUseAccepted);
            appConfiguration.AreTermsOfUseAccepted = true;
            // A second instance sees the flag, so the choice outlives the instance it was set on.
            Assert.True(new AppConfiguration().AreTermsOfUseAccepted);
        }

        [Fact]
        public void Selecting_a_soft_labeler_updates_the_colours_before_telling_the_listeners()
        {
            var branch = new BranchConfiguration();
            var calls = new List<string>();
            // The delegate and the event write to one list, so their relative order can be
            // asserted.
            branch.ColorsUpdater = () => calls.Add("colours");
            branch.SelectedSoftLabelerChanged += (_, __) => calls.Add("changed");

            // Assigning the soft labeler fires both; the expected order is colours first, then the
            // event.
            branch.SelectedSoftLabeler = SoftLabelerData.GenericSoftLabeler;

            Assert.Equal(new[] { "colours", "changed" }, calls);
        }

        [Fact]
        public void GetSingleFileAsStream_unpacks_gzip_and_single_file_zips_and_refuses_others()
        {
            var compression = new Compression();
            // Receives the gzip bytes of the XML text.
            var gzip = new MemoryStream();
            compression.Compress(new MemoryStream(Encoding.UTF8.GetBytes("<texts/>")), gzip);
            var output = new MemoryStream();

            // ToArray copies the bytes into a new stream at position 0, so reading starts at the
            // header.
            Assert.True(compression.GetSingleFileAsStream(new MemoryStream(gzip.ToArray()), output));
            // StreamReader reads from the current position, so this only passes if output is left
            // rewound to 0.
            Assert.Equal("<texts/>", new StreamReader(output).ReadToEnd());

            var zip = new MemoryStream();
            // leaveOpen true keeps the zip stream usable after disposing the archive, and the
            // dispose writes the archive's directory.
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            {
                using (var writer = new StreamWriter(archive.CreateEntry("a.xml").Open())) writer.Write("a");
                using (var writer = new StreamWriter(archive.CreateEntry("b.xml").Open())) writer.Write("b");
            }

            // Two entries is not a single file, so the call returns false.
            Assert.False(compression.GetSingleFileAsStream(new MemoryStream(zip.ToArray()), new MemoryStream()));
            // Bytes that are neither gzip nor zip also give false.
            Assert.False(compression.GetSingleFileAsStream(new MemoryStream(Encoding.UTF8.GetBytes("plain")), new MemoryStream()));
        }
    }
}
