/*
 * Keeps downloaded configuration files on disk, plus a list of ConfigurationInfo records in the
 * key-value store. Saving loads a file from a URL and records its info (name, current time and an
 * id cut from the name); only after that record succeeds is the file written. Deleting removes the
 * file and its record together. GetAllConfigurationInfos is the only reader: it returns records
 * newest first and never null, and every writer reloads and re-saves the whole list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Helper;
using Xamarin.Forms;
using Zalvaren.App.Core.Constants;

namespace JalvaVio.App.Core.ServiceHelper
{
    public class ConfigurationFilesManager : IConfigurationFilesManager
    {
        private readonly IConfigurationFileLoader _configurationFileLoader;
        private readonly IFileManager _fileManager;
        private readonly IKeyValueStore _keyValueStore;

        public ConfigurationFilesManager()
        {
            _fileManager = DependencyService.Get<IFileManager>();
            _keyValueStore = DependencyService.Get<IKeyValueStore>();
            _configurationFileLoader = DependencyService.Get<IConfigurationFileLoader>();
        }

        public ConfigurationInfo SaveConfigurationFileAndInfos(string url)
        {
            var fileContent = _configurationFileLoader.LoadConfigurationFile(url, out string fileName);

            // Null content, zero-length content or a missing file name returns null, and nothing
            // is stored.
            if (fileContent != null && fileContent.Length > 0 && fileName != null)
            {
                var info = AddConfigurationInfos(fileName);

                // The record is saved before the file. If the name cannot yield an id, no record
                // is added, the file is not written and null is returned.
                if (info != null)
                {
                    _fileManager.SaveFile(fileContent, fileName);
                }

                return info;
            }

            return null;
        }

        public void DeleteConfigurationFileAndInfos(string fileName)
        {
            var infos = GetAllConfigurationInfos();
            // Takes the first record whose name matches exactly; without a match, neither the file
            // nor the list is touched.
            var info = infos.FirstOrDefault(x => x.FileName.Equals(fileName));

            if (info != null)
            {
                _fileManager.RemoveFile(fileName);
                // Saves the reloaded list back in its newest-first order, minus this record.
                infos.Remove(info);
                _keyValueStore.Save(NormeBexConstants.KeyValueStore.ConfigurationInfos, infos);
            }
        }

        public void DeleteAllConfigurationFileAndInfos()
        {
            var infos = GetAllConfigurationInfos();

            foreach (var info in infos)
            {
                _fileManager.RemoveFile(info.FileName);
            }

            _keyValueStore.Remove(NormeBexConstants.KeyValueStore.ConfigurationInfos);
        }

        public List<ConfigurationInfo> GetAllConfigurationInfos()
        {
            var infos = _keyValueStore.Load<List<ConfigurationInfo>>(NormeBexConstants.KeyValueStore.ConfigurationInfos)
                        ?.OrderByDescending(info => info.CreationDate).ToList();

            return infos ?? new List<ConfigurationInfo>();
        }

        private ConfigurationInfo AddConfigurationInfos(string fileName)
        {
            var infos = GetAllConfigurationInfos();
            // Takes the third part from the end of the dash-split name; for example,
            // "a-b-1234-x-y" gives "1234". A name with fewer than three parts makes the index
            // negative, and the resulting exception becomes null.
            var splitFileName = fileName.Split('-');

            String electronicalId; 

            try
            {
                electronicalId = splitFileName[splitFileName.Length - 3];
            }
            catch (Exception)
            {
                return null;
            }

            var info = new ConfigurationInfo
            {
                FileName = fileName,
                CreationDate = DateTime.Now,
                ElectronicalId = electronicalId
            };

            // No duplicate check is made, so saving the same name twice leaves two records.
            infos.Add(info);

            _keyValueStore.Save(NormeBexConstants.KeyValueStore.ConfigurationInfos, infos);

            return info;
        }
    }
}
