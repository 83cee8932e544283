/*
 * Holds the saved configuration infos that ConfiguratorFilesView lists. It starts with one loading
 * placeholder, which the constructor's reload replaces at once with the manager's infos. Each
 * delete goes through the manager and then rebuilds the list.
 */
using System.Collections.ObjectModel;
using Zalvaren.App.Configurator.Contracts.Interfaces;
using Zalvaren.App.Configurator.Contracts.Models;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.ViewModelBase;

namespace Zalvaren.App.Configurator.View.ViewModel
{
    public class ConfiguratorFilesViewModel : ViewModelBase
    {
        private readonly IConfiguratorManager _configurationManager;

        public ConfiguratorFilesViewModel()
        {
            _configurationManager = Ioc.Current.GetInstance<IConfiguratorManager>();
            // This placeholder is cleared by the reload just below.
            MenuItems = new ObservableCollection<ConfigurationInfoDto>
            {
                new ConfigurationInfoDto().InitAsLoadingListItem<ConfigurationInfoDto>()
            };
            ReloadAllConfigurationInfos();
        }

        public ObservableCollection<ConfigurationInfoDto> MenuItems { get; set; }

        public void DeleteAllConfigurationFiles()
        {
            _configurationManager.DeleteAllConfigurationFileAndInfos();
            ReloadAllConfigurationInfos();
        }

        public void DeleteConfigurationFile(ConfigurationInfoDto item)
        {
            _configurationManager.DeleteConfigurationFileAndInfos(item.FileName);
            ReloadAllConfigurationInfos();
        }

        /// <summary>
        /// Clears and refills the same collection instead of replacing it, so bound lists receive
        /// the change notifications; an empty result leaves the list empty.
        /// </summary>
        private void ReloadAllConfigurationInfos()
        {
            MenuItems.Clear();
            
            foreach (ConfigurationInfoDto info in _configurationManager.GetAllConfigurationInfos())
            {
                MenuItems.Add(info);
            }
        }
    }
}
