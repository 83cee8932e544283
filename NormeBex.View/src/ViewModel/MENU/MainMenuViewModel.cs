using System.Collections.ObjectModel;
using JalvaVio.App.Core.Parametrization;
using NormeBex.Contracts.MENU.Models;
using Xamarin.Forms;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.ViewModelBase;
using Zalvaren.App.View.Core.Styles;
using MenuItem = NormeBex.Contracts.MENU.Models.MenuItem;

namespace NormeBex.View.ViewModel.MENU
{
    /// <summary>
    /// The main menu: its rows for the current account and edition, the bar colour of the
    /// navigation stacks, and whether the terms of use or the key importer open at the start.
    /// </summary>
    public class MainMenuViewModel : ViewModelBase
    {
        private readonly IAppConfiguration _appConfiguration;
        private readonly KeyRingStorageManager _keyRingStorage;
        private Color _barBackgroundColor;

        public MainMenuViewModel(IAppConfiguration appConfiguration, KeyRingStorageManager keyRingStorage)
        {
            _appConfiguration = appConfiguration;
            _keyRingStorage = keyRingStorage;
            _barBackgroundColor = ZalvarenColors.TopBarBackgroundColor;
        }

        public ObservableCollection<MenuItem> MenuItems { get; } = new ObservableCollection<MenuItem>();

        public Color BarBackgroundColor
        {
            get => _barBackgroundColor;
            set => SetProperty(ref _barBackgroundColor, value);
        }

        /// <summary>
        /// Refills the rows in place (the list keeps its source) and takes the bar colour again,
        /// which follows the selected soft labeler.
        /// </summary>
        public void ReloadMenuItems()
        {
            foreach (var item in MenuItems)
            {
                item.Release();
            }

            MenuItems.Clear();
            foreach (var item in MenuList.Items)
            {
                MenuItems.Add(item);
            }

            BarBackgroundColor = ZalvarenColors.TopBarBackgroundColor;
        }

        public bool ShowTermsOfUse()
        {
            return !_appConfiguration.AreTermsOfUseAccepted;
        }

        /// <summary>
        /// Keys stored in the key ring of a former version are offered to the key importer.
        /// </summary>
        public bool ShowKeyImporter()
        {
            return _keyRingStorage.CountAllAvailableSensorDataOld() > 0;
        }
    }
}
