/*
 * Main menu page that lists navigation targets and opens the page behind each one. The constructor
 * resolves its services from Ioc, subscribes to account, connectivity and environment events, and
 * builds a list view. Selecting an item in that list dispatches on its NavigationType, and the
 * resulting page is handed to PageChangedAction for the host to display. On its first appearance
 * the page shows the terms-of-use and key-importer modals in sequence. Diagnostics pages are
 * pushed onto MainNavigation.RootNavigation, and a lost device connection trims that stack back to
 * the dashboard.
 */
using System;
using System.Threading.Tasks;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.Services;
using Zalvaren.App.Logging;
using Zalvaren.App.SerialNumberSearch.View.View;
using Zalvaren.App.View.Core.Helpers;
using Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell;
using NormeBex.Contracts.MENU.Enums;
using JalvaVio.App.Core;
using JalvaVio.App.Core.Parametrization;
using JalvaVio.App.View.Core;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP;
using ZALVAREN.EddDtmSuite.APP.Model;
using NormeBex.View.View.ALH;
using Zalvaren.App.Configurator.View.View;
using NormeBex.View.View.DIG.Phone;
using NormeBex.View.View.DIG.Tablet;
using NormeBex.View.View.SET;
using NormeBex.View.ViewModel.DIG;
using NormeBex.View.ViewModel.MENU;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Enum = System.Enum;
using MenuItem = NormeBex.Contracts.MENU.Models.MenuItem;

namespace NormeBex.View.View.MENU
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenuPage : ContentPage
    {
        #region Member

        private readonly IAccountStoreManager _accountStoreManager;

        private readonly IDialogService _dialogService;

        private readonly IConnectivityManager _connectivityManager;

        private readonly IAppConfiguration _appConfiguration;

        private readonly BaseListView<MenuItem, NoCustomDataTemplate> _menuListView;

        private readonly MainMenuViewModel _viewModel;

        /// <summary>
        /// Set by the list selection callback before it navigates. OnAppearing reads it to decide
        /// whether to clear the selection on tablets.
        /// </summary>
        private NavigationType _currentNavigationType;

        /// <summary>
        ///     ShowInitialPopupsOnce
        /// </summary>
        private bool _showInitialPopupsOnce;

        /// <summary>
        /// Lazily created ConfiguratorView, reused by NavigateTo so every configurator navigation
        /// gets the same instance and its state.
        /// </summary>
        Page _configuratorPage;

        #endregion

        #region Properties

        /// <summary>
        /// Created in the constructor; SetupDiagnostics pushes diagnostics pages onto its
        /// RootNavigation.
        /// </summary>
        public MainNavigation MainNavigation { get; set; }

        /// <summary>
        /// Receives every page chosen from this menu. UpdateAccountState passes null once a login
        /// has completed.
        /// </summary>
        public Action<Page> PageChangedAction { get; set; }

        /// <summary>
        /// Built once by the first SetupDiagnostics call and reused afterwards; its DeviceScanPage
        /// is shown on every later diagnostics selection.
        /// </summary>
        public IParametrizationContainer DeviceScanPageBase { get; set; }

        #endregion

        #region Construction

        /// <summary>
        ///     Default .ctor
        /// </summary>
        public MainMenuPage()
        {
            InitializeComponent();
            Ioc.Current.GetInstance<IAppEventLogger>().Log($"MainMenuPage OS: {Device.RuntimePlatform} {DeviceInfo.VersionString} {Device.Idiom} App Version:{Ioc.Current.GetInstance<IInfoService>().AppVersionName}");
            _viewModel = Ioc.Current.GetInstance<MainMenuViewModel>();
            var localizationManager = Ioc.Current.GetInstance<ILocalizationManager>();
            _dialogService = Ioc.Current.GetInstance<IDialogService>();
            _accountStoreManager = Ioc.Current.GetInstance<IAccountStoreManager>();
            _appConfiguration = Ioc.Current.GetInstance<IAppConfiguration>();

            // Only Production runs the background key and contact sync; only SoftLabeler reloads
            // the menu when the selected labeler changes.
            if (_appConfiguration.CurrentBranchConfiguration.EnvironmentType == EnvironmentType.Production)
            {
                // start first time delayed with timer
                Xamarin.Forms.Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                {
                    // The async work runs on a task that is not awaited, so the timer callback
                    // returns at once and the UI thread is not blocked.
                    Task.Factory.StartNew(async () =>
                    {
                        // Key sync runs first and contact data is reloaded only after it
                        // completes, because the two awaits are sequential.
                        await Ioc.Current.GetInstance<IKeySyncManager>()
                            .SubscribeForKeyRingStorageChanged()
                            .StartDailyKeySyncIfRequiredAsync().ConfigureAwait(false);

                        await Ioc.Current.GetInstance<Zalvaren.App.Core.Helpers.Interfaces.IContactDataManager>()
                            .ReloadContactDataIfRequiredAsync().ConfigureAwait(false);
                    });
                    // Returning false stops the timer, so this sync starts once, one second after
                    // construction.
                    return false;
                });
            }
            else if (_appConfiguration.CurrentBranchConfiguration.EnvironmentType == EnvironmentType.SoftLabeler)
            {
                _appConfiguration.CurrentBranchConfiguration.SelectedSoftLabelerChanged += (_, __) =>
                {
                    _viewModel.ReloadMenuItems();
                };
            }

            // The account event may be raised off the UI thread, so the menu refresh is marshalled
            // to the main thread. Any exception from the refresh dispatch or the sync is swallowed
            // here.
            _accountStoreManager.AccountChanged += () =>
            {
                try
                {
                    ThreadHelper.BeginInvokeOnMainThread(UpdateAccountState);

                    ZALVAREN.EddDtmSuite.APP.Model.MyZalvarenCommunication.SynchroniseMyZalvaren();
                }
                catch (Exception)
                {
                    // irgenwas ist schief gelaufen 
                }
            };

            _connectivityManager = Ioc.Current.GetInstance<IConnectivityManager>();
            // Each time connectivity returns, the same synchronisation is triggered again.
            _connectivityManager.ConnectionEstablished += () =>
            {
                ZALVAREN.EddDtmSuite.APP.Model.MyZalvarenCommunication.SynchroniseMyZalvaren();
            };

            _connectivityManager.ConnectionLost += () =>
            {
            };

            BindingContext = _viewModel;
            MainNavigation = new MainNavigation();


            // The callback receives the tapped item; null selections, such as those caused by
            // clearing SelectedItem, are ignored.
            _menuListView = new BaseListView<MenuItem, NoCustomDataTemplate>(null, (MenuItem selectedItem) =>
            {
                if (selectedItem != null)
                {
                    // Recorded for every non-null selection, including About, which itself does
                    // nothing.
                    _currentNavigationType = selectedItem.TargetType;

                    switch (selectedItem.TargetType)
                    {
                        case NavigationType.SerialNumberSearch:
                            NavigateTo(GetTypeOfNavigation(selectedItem.TargetType));
                            break;
                        case NavigationType.Diagnostics:
                            SetupDiagnostics();
                            break;
                        case NavigationType.About:
                            break;
                        case NavigationType.AlignmentSearch:
                        case NavigationType.Configurator:
                        case NavigationType.Login:
                        case NavigationType.Account:
                        case NavigationType.Contact:
                            NavigateTo(GetTypeOfNavigation(selectedItem.TargetType));
                            break;
                        // Created directly instead of through NavigateTo so its
                        // NavigateToDeviceList callback can be wired into the diagnostics flow.
                        case NavigationType.SensorActivation:
                            NfcSensorActivationPage nfcSensorActivationPage = (NfcSensorActivationPage)Activator.CreateInstance(typeof(NfcSensorActivationPage));
                            nfcSensorActivationPage.NavigateToDeviceList = () => SetupDiagnostics();
                            PageChangedAction?.Invoke(nfcSensorActivationPage);
                            break;
                        default:
                            // A NavigationType without a case here throws instead of being
                            // silently ignored.
                            throw new ArgumentOutOfRangeException();
                    }
                }
            });

            _menuListView.HasUnevenRows = true;
            _menuListView.BackgroundColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.DefaultBackgroundColor;
            // The list shows the view model's collection, so ReloadMenuItems changes what is
            // displayed without rebinding.
            _menuListView.ItemsSource = _viewModel.MenuItems;

            RlContainer.Content = _menuListView;

            ToolbarItems.Add(new ToolbarItem("", ImageManager.ToolBarSettings, OnSettingsTap));

            // Runs once at construction so the menu reflects the stored account before any
            // AccountChanged event. The popup flag is set afterwards, so the first OnAppearing
            // shows the initial modals.
            UpdateAccountState();
            _showInitialPopupsOnce = true;
        }

        #endregion

        #region Overrides

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The dialog service is re-pointed at this page on every appearance. It is reset again
            // after the terms modal closes, because the modal page may have taken it over.
            _dialogService.Initialize(this);

            if (_showInitialPopupsOnce)
            {
                _showInitialPopupsOnce = false;

                // Both decisions are made before any modal opens. When terms are required, the key
                // importer waits until they are accepted and the modal is popped.
                var shallShowTermsOfUsePage = _viewModel.ShowTermsOfUse();
                var showKeyImporter = _viewModel.ShowKeyImporter();
                if (shallShowTermsOfUsePage)
                {
                    ShowTermsOfUse(() =>
                    {
                        _dialogService.Initialize(this);
                        if (showKeyImporter)
                        {
                            ShowKeyImporter(null);
                        }
                    });
                }
                else
                {
                    if (showKeyImporter)
                    {
                        ShowKeyImporter(null);
                    }
                }
            }

            // Phones always clear the selection so the same item can be tapped again. Tablets keep
            // the highlight unless the last target was the Configurator.
            if (Device.Idiom != TargetIdiom.Tablet || _currentNavigationType == NavigationType.Configurator)
            {
                _menuListView.SelectedItem = null;
            }

            // A tag found while another page was active is discarded when the menu reappears.
            var nfcReader = Ioc.Current.GetInstance<INfcReader>();
            if (nfcReader != null && nfcReader.HasFoundTag)
            {
                nfcReader.HasFoundTag = false;
            }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Refreshes the menu after an account change. If the Login item is selected and
        /// credentials are now stored with the device known, PageChangedAction gets null to leave
        /// the login page.
        /// </summary>
        private void UpdateAccountState()
        {
            MenuItem? selectedItemBeforeReset = _menuListView.SelectedItem as MenuItem;
            if (selectedItemBeforeReset is
            {
                TargetType: NavigationType.Login
            })
            {
                // when account is already stored → navigate to main menu
                if (_accountStoreManager.AreAccountCredentialsStoredAndIsDeviceMarkedAsKnown())
                {
                    PageChangedAction?.Invoke(null);
                }
            }

            _viewModel.ReloadMenuItems();
        }

        /// <summary>
        /// Maps a menu target to the page type NavigateTo instantiates. Diagnostics and About have
        /// no page type and return null.
        /// </summary>
        private Type GetTypeOfNavigation(NavigationType nav)
        {
            switch (nav)
            {
                case NavigationType.SerialNumberSearch:
                    return typeof(SerialNumberSearchView);
                case NavigationType.AlignmentSearch:
                    return typeof(AlignmentHelpSettingsView);
                case NavigationType.SensorActivation:
                    return typeof(NfcSensorActivationPage);
                case NavigationType.Configurator:
                    return typeof(ConfiguratorView);
                case NavigationType.Login:
                    return typeof(LoginView);
                case NavigationType.Account:
                    return typeof(AccountView);
                case NavigationType.Contact:
                    // PreProduction and SoftLabeler builds show the private-labeler contact page;
                    // every other environment shows the standard one.
                    if (_appConfiguration.CurrentBranchConfiguration.EnvironmentType == EnvironmentType.PreProduction
                        || _appConfiguration.CurrentBranchConfiguration.EnvironmentType ==EnvironmentType.SoftLabeler)
                    {
                        return typeof(PrivateLabelerContactPage);
                    }

                    return typeof(ContactPage);
                default:
                    return null;
            }
        }

        /// <summary>
        /// On tablets the selection is cleared so no menu item stays highlighted while settings are
        /// open.
        /// </summary>
        private void OnSettingsTap()
        {
            // clear selection if in tablet modus
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                _menuListView.SelectedItem = null;
            }
            // navigate to settings page
            NavigateTo(typeof(SettingsView));
        }

        /// <summary>
        /// </summary>
        /// <param name="targetType"></param>
        private void NavigateTo(Type targetType)
        {
            // Every target type needs a public parameterless constructor because
            // Activator.CreateInstance is used. Only ConfiguratorView is cached; every other type
            // gets a new page on each call.
            Page page;
            if (targetType == typeof(ConfiguratorView))
            {
                page = _configuratorPage ?? (_configuratorPage = (Page)Activator.CreateInstance(targetType));
            }
            else
            {
                page = (Page)Activator.CreateInstance(targetType);
            }
            PageChangedAction?.Invoke(page);
        }

        private void ShowTermsOfUse(Action finished)
        {
            // Accepting the terms clears the stored account and physically deletes all key ring
            // items before the modal is popped. Only then does finished run, so the key importer
            // starts from an empty store.
            var acceptTermsOfUsePage = new AcceptTermsOfUsePage(() =>
            {
                ThreadHelper.BeginInvokeOnMainThread(async () =>
                {
                    _accountStoreManager.Clear();
                    var keyRingStorage = Ioc.Current.GetInstance<KeyRingStorageManager>();
                    await keyRingStorage.PhysicalDeleteAllKeyItemsAsync();

                    await Navigation.PopModalAsync(true);
                    finished?.Invoke();
                });
            });
            // The push is scheduled on the main thread and not awaited, so this method returns
            // before the modal is shown.
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                Navigation.PushModalAsync(acceptTermsOfUsePage, true);
            });
        }

        private void ShowKeyImporter(Action finished)
        {
            // Closing the importer pops its modal and then calls finished. The only shown callers
            // pass null.
            var keyImporter = new KeyRingStorageKeyImporterPage(() =>
            {
                ThreadHelper.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PopModalAsync(true);
                    finished?.Invoke();
                });
            });
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                Navigation.PushModalAsync(keyImporter, true);
            });
        }

        /// <summary>
        /// Shows the device scan page. When a diagnosis is selected there, the callback stores it
        /// on the container and pushes the tablet or phone diagnostics page onto the root
        /// navigation.
        /// </summary>
        private void SetupDiagnostics()
        {
            // The ??= makes the factory and its callback be created only once. The callback can
            // still fire for each new diagnosis, and each one subscribes the disconnect handler.
            DeviceScanPageBase ??= DependencyService.Get<IParametrization>().GetDiagnosticStartPage(diagnosis =>
            {
                DeviceScanPageBase.Diagnosis = diagnosis;

                ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    ContentPage page;
                    if (Device.Idiom == TargetIdiom.Tablet)
                    {
                        page = new DiagnosticsMainPage(new DiagnosticsViewModel(diagnosis));
                    }
                    else
                    {
                        page = new DiagnosticsMainPagePhone(new DiagnosticsViewModel(diagnosis));
                    }

                    MainNavigation.RootNavigation.PushAsync(page);
                });

                // Falls die Verbindung unterbrochen wird und wir uns nicht im Startbildschirm der Diagnose befinden, wird das aktuelle
                // "Extra" Fenster geschlossen (z.B.: Menüseite, Schrauberfenster).
                diagnosis.ConnectionStateChanged += DiagnosisOnConnectionStateChanged;
            });
            // The scan page is shown on every call, whether DeviceScanPageBase was just built or
            // already existed.
            PageChangedAction?.Invoke(DeviceScanPageBase.DeviceScanPage);
        }

        /// <summary>
        /// On disconnect, removes the pages above the first DashBoardBase in the root stack.
        /// Example: for [Menu, Scan, Dashboard, A, B], index is 3 and backCount is 2. The loop
        /// removes A, the second page from the top, and since 4 &gt; 3, PopAsync removes B, leaving
        /// Dashboard on top.
        /// </summary>
        private static void DiagnosisOnConnectionStateChanged(bool connected)
        {
            if (!connected)
            {
                ThreadHelper.BeginInvokeOnMainThread(async () =>
                {
                    INavigation rootNav = Ioc.Current.GetInstance<IMainNavigation>().RootNavigation;

                    var index = 0;
                    var backCount = 0;

                    // If no dashboard is found, index ends equal to the stack count and backCount
                    // stays 0, so nothing is removed or popped.
                    foreach (var page in rootNav.NavigationStack)
                    {
                        index++;

                        if (page is DashBoardBase)
                        {
                            backCount = rootNav.NavigationStack.Count - index;
                            break;
                        }
                    }

                    // Removes pages directly below the top page without animation, so only the
                    // final pop animates.
                    for (var counter = 1; counter < backCount; counter++) rootNav.RemovePage(rootNav.NavigationStack[rootNav.NavigationStack.Count - 2]);

                    if (rootNav.NavigationStack.Count > index)
                    {
                        await rootNav.PopAsync();
                    }
                });
            }
        }

        #endregion
    }
}
