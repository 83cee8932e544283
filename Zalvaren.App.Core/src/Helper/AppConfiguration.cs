using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Zalvaren.App.Core.Constants;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Path = System.IO.Path;

namespace Zalvaren.App.Core.Helper
{
    /// <summary>
    /// Reads branch settings from the embedded AppConfiguration.json once, at construction, and
    /// keeps the terms and sync choices in the key-value store.
    /// </summary>
    public class AppConfiguration : IAppConfiguration
    {
        /// <summary>
        /// This key addresses a value already saved on devices, so renaming it makes the stored
        /// choice read as unset.
        /// </summary>
        private const string TermsOfUseAcceptedKey = "com.zalvaren.tools.terms.of.use.accepted";

        private readonly IKeyValueStore _keyValueStore;

        public AppConfiguration()
        {
            _keyValueStore = Ioc.Ioc.Current.GetInstance<IKeyValueStore>();

            Stream appConfigurationJsonStream;
            try
            {
                // Any failure while locating the resource is reported as FileNotFoundException.
                appConfigurationJsonStream = ResourceLoader.GetEmbeddedResourceStream(typeof(AppConfiguration).GetTypeInfo().Assembly, "AppConfiguration.json");
            }
            catch (Exception)
            {
                throw new FileNotFoundException("Make sure that there is a file called 'AppConfiguration.json' and set up as 'Embedded Resource'!");
            }

            // When no stream is returned, CurrentBranchConfiguration stays null.
            if (appConfigurationJsonStream != null)
            {
                using (var reader = new StreamReader(appConfigurationJsonStream))
                {
                    try
                    {
                        CurrentBranchConfiguration =
                            JsonConvert.DeserializeObject<BranchConfiguration>(reader.ReadToEnd());

                        // The selected soft labeler is set only for the SoftLabelers environment.
                        if (CurrentBranchConfiguration.EnvironmentType == EnvironmentType.SoftLabelers)
                        {
                            var currentSoftLabelerId = Ioc.Ioc.Current.GetInstance<IKeyValueStore>().Load<string>(SoftLabelerData.StorageKey);
                            // With no saved id, the generic soft labeler is used.
                            if (string.IsNullOrEmpty(currentSoftLabelerId)) // first start up of the app with the subscription type
                                CurrentBranchConfiguration.SelectedSoftLabeler = SoftLabelerData.GenericSoftLabeler;
                            else
                            {
                                // return saved sloft labeler
                                CurrentBranchConfiguration.SelectedSoftLabeler = CurrentBranchConfiguration.SoftLabelersData.FirstOrDefault(sl => sl.IdentifierCode == currentSoftLabelerId);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        const string message = "Make sure the file called 'AppConfiguration.json' is set up correctly!";
                        throw new InvalidDataException(message);
                    }
                }
            }
        }

        public BranchConfiguration CurrentBranchConfiguration { get; }

        public bool AreTermsOfUseAccepted
        {
            get => _keyValueStore.Load<bool>(TermsOfUseAcceptedKey);
            set => _keyValueStore.Save(TermsOfUseAcceptedKey, value);
        }

        /// <summary>
        /// The cloud synchronisation page's device data switch, kept by the key ring (on until switched off).
        /// </summary>
        public bool SynchroniseDeviceData
        {
            get => Ioc.Ioc.Current.GetInstance<IKeySyncManager>().ReadIsDeviceDataSyncActive();
            set => Ioc.Ioc.Current.GetInstance<IKeySyncManager>().StoreIsDeviceDataSyncActive(value);
        }

        /// <summary>
        /// True only when BranchId is 0.
        /// </summary>
        public bool IsDev => CurrentBranchConfiguration.BranchId == 0;

        /// <summary>
        /// Gets the terms of use terms, which accords to the device local.
        /// </summary>
        /// <returns>Terms of use text.</returns>
        public async Task<string> GetTermsOfUseFileUriAsync()
        {
            // The language code is upper-cased, so "de" gives the base followed by "DE.pdf".
            var fileName = 
                NormeBexConstants.TermsOfuseBaseUri + Ioc.Ioc.Current.GetInstance<ILocalize>().GetSupportedTermsOfUseTwoLetterIsoLanguageName().ToUpper() + ".pdf";

            var sourceFilePath = string.Empty;

            // On other platforms the folder stays empty and the file is looked up at the package
            // root.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    sourceFilePath = "TermsOfUse";
                    break;

                case Device.Android:
                    sourceFilePath = "Content";
                    break;
            }

            return await CreateTempFileAsync(fileName, sourceFilePath);
        }

        public async Task<string> GetDataProtectionNotesFileUriAsync()
        {
            var fileName =
                NormeBexConstants.DataProtectionNotesBaseUri + Ioc.Ioc.Current.GetInstance<ILocalize>().GetSupportedDataProtectionNotesTwoLetterIsoLanguageName().ToUpper() + ".pdf";
            var sourceFilePath = string.Empty;

            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    sourceFilePath = "DataProtectionNotes";
                    break;

                case Device.Android:
                    sourceFilePath = "Content";
                    break;
            }

            return await CreateTempFileAsync(fileName, sourceFilePath);
        }

        /// <summary>
        /// Returns the cache path; a file already in the cache is reused as is and never refreshed.
        /// </summary>
        private async Task<string> CreateTempFileAsync(string fileName, string sourceFilePath)
        {
            var destinationFilePath = Path.Combine(FileSystem.CacheDirectory, fileName);

            // If the destination file does not exist in the cache folder,
            // open a read stream to the source file and then
            // write the bytes to the destination file, creating it in the cache folder.
            if (!File.Exists(destinationFilePath))
            {
                // Open a read stream to the source file.
                using (var stream = await FileSystem.OpenAppPackageFileAsync(Path.Combine(sourceFilePath, fileName)))
                {
                    // Use a MemoryStream to first copy the file to memory and then write the file.
                    using (var buffer = new MemoryStream())
                    {
                        // The whole source is read before anything is written, so a failed read
                        // leaves no cache file behind.
                        await stream.CopyToAsync(buffer);

                        // Write the bytes to the file to create it in the cache directory.
                        File.WriteAllBytes(destinationFilePath, buffer.ToArray());
                    }
                }
            }

            return destinationFilePath;
        }
    }
}
