/*
 * Gives the configurator its configuration file operations: saves and deletes go straight to a
 * files manager, and stored configuration infos become list-item DTOs. The constructor resolves
 * its services from the global container, so they must be registered before the first resolve. The
 * language-country code and the web configurator URL are fixed once, at construction, and because
 * the manager is registered as one shared instance, a later language change is not picked up.
 */
using System.Collections.Generic;
using System.Linq;
using JalvaVio.App.Core;
using JalvaVio.App.Core.ServiceHelper;
using Zalvaren.App.Configurator.Contracts.Interfaces;
using Zalvaren.App.Configurator.Contracts.Models;
using Zalvaren.App.Core.Extensions;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;

namespace Zalvaren.App.Configurator.Business
{
    public class ConfiguratorManager : IConfiguratorManager
    {
        private readonly IConfigurationFilesManager _configurationFilesManager;
        private readonly ILocalize _localizer;

        public string ConfiguratorLanguageCountryCode { get; }
        public string ConfiguratorBaseUrlWithLanguageCountryCode { get; }

        public ConfiguratorManager()
        {
            _configurationFilesManager = Ioc.Current.GetInstance<IConfigurationFilesManager>();
            _localizer = Ioc.Current.GetInstance<ILocalize>();

            var appConfiguration = Ioc.Current.GetInstance<IAppConfiguration>();

            var languageCode = _localizer.GetCurrentTwoLetterIsoLanguageName();

            var supportedLanguageCode = new List<string>
            {
                "en",
                "de",
                "es",
                "fr",
                "it",
                "nl"
            };

            // Any language outside the six listed codes falls back to English, so "pt" becomes
            // "en".
            if (!supportedLanguageCode.Contains(languageCode))
                languageCode = "en";//Falback en

            // The country part is always "de": "fr" gives "fr-de", and a fallback gives "en-de".
            this.ConfiguratorLanguageCountryCode = $"{languageCode}-{"de"}";

            // The code is appended directly to the base URL with no separator added, so any
            // separator has to come from the base URL itself.
            this.ConfiguratorBaseUrlWithLanguageCountryCode = appConfiguration.CurrentBranchConfiguration.WebConfiguratorBaseUrl + this.ConfiguratorLanguageCountryCode;
        }

        public ConfigurationInfoDto SaveConfigurationFileAndInfos(string url)
        {
            // The files manager's result is mapped to the DTO type before it is returned.
            return _configurationFilesManager.SaveConfigurationFileAndInfos(url).Map<ConfigurationInfo, ConfigurationInfoDto>();
        }

        public void DeleteConfigurationFileAndInfos(string fileName)
        {
            _configurationFilesManager.DeleteConfigurationFileAndInfos(fileName);
        }

        public void DeleteAllConfigurationFileAndInfos()
        {
            _configurationFilesManager.DeleteAllConfigurationFileAndInfos();
        }

        public List<ConfigurationInfoDto> GetAllConfigurationInfos()
        {
            var result = _configurationFilesManager.GetAllConfigurationInfos();
            var resultList = new List<ConfigurationInfoDto>();
            // An empty set of infos gives an empty list.
            foreach (var configurationInfo in result)
            {
                resultList.Add(
                    new ConfigurationInfoDto
                    {
                        FileName = configurationInfo.FileName,
                        ElectronicalId=configurationInfo.ElectronicalId,
                        CreationDate = configurationInfo.CreationDate,
                        Title = configurationInfo.FileName,
                        SubTitle =
                            _localizer.ConvertToDeviceLongDateFormat(configurationInfo.CreationDate) + " " +
                            _localizer.ConvertToDeviceTimeFormat(configurationInfo.CreationDate),
                        IconSource = ImageManager.PDF
                    }.InitAsImageTitleSubTitleListItem<ConfigurationInfoDto>());
            }

            return resultList;
        }
    }
}
