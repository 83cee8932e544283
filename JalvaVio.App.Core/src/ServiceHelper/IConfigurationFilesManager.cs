/*
 * Contract for downloading, listing and deleting configuration files together with their stored
 * ConfigurationInfo records.
 */
using System.Collections.Generic;

namespace JalvaVio.App.Core.ServiceHelper
{
    public interface IConfigurationFilesManager
    {
        ConfigurationInfo SaveConfigurationFileAndInfos(string url);
        void DeleteConfigurationFileAndInfos(string fileName);
        void DeleteAllConfigurationFileAndInfos();
        List<ConfigurationInfo> GetAllConfigurationInfos();
    }
}
