/*
 * Declares the contract for storing configuration files with their info records: it exposes a
 * language-country code and a base URL that includes it, saves from a URL and returns the new
 * record, deletes one record by file name or all of them, and lists every record.
 */
using System.Collections.Generic;
using Zalvaren.App.Configurator.Contracts.Models;

namespace Zalvaren.App.Configurator.Contracts.Interfaces
{
    public interface IConfiguratorManager
    {
        string ConfiguratorLanguageCountryCode { get; }
        string ConfiguratorBaseUrlWithLanguageCountryCode { get; }

        ConfigurationInfoDto SaveConfigurationFileAndInfos(string url);
        void DeleteConfigurationFileAndInfos(string fileName);
        void DeleteAllConfigurationFileAndInfos();
        List<ConfigurationInfoDto> GetAllConfigurationInfos();
    }
}
