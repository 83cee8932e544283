/*
 * Sets up the Xamarin.Forms application and its navigation shell. Bootstrap fills the Ioc
 * container once, and it must run before the constructor, because the constructor resolves
 * MainMenuPage, which Bootstrap registers. The constructor then builds one of two layouts by
 * device idiom. Tablets get a split flyout with a menu pane and a detail pane inside an outer
 * navigation page, and phones get a single navigation stack. In both cases it stores the
 * navigation references on the menu page's MainNavigation and installs the PageChangedAction
 * callback that turns page requests into navigation. Sleep and resume are passed on to the active
 * scan page, and resume also triggers synchronisation.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JalvaVio.App.Core;
using ModelLibrary;
using Zalvaren.App.Core;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Logging;
using Zalvaren.App.Repository.Proxy;
using Zalvaren.App.SerialNumberSearch.Business;
using Zalvaren.App.SerialNumberSearch.View.ViewModel;
using Zalvaren.App.View.Core;
using Zalvaren.App.View.Core.Helpers;
using Zalvaren.App.View.Core.Styles;
using JalvaVio.App.Core.Parametrization;
using JalvaVio.App.View.Core;
using ZALVAREN.APP.ServiceInterface.KeyRingStorage;
using NormeBex.Business;
using NormeBex.View;
using NormeBex.View.View.MENU;
using NormeBex.View.ViewModel.ALH;
using Zalvaren.App.Configurator.View.ViewModel;
using NormeBex.View.ViewModel.DIG;
using NormeBex.View.ViewModel.MENU;
using NormeBex.View.ViewModel.SET;
using ZALVAREN.EddDtmSuite.APP;
using ZALVAREN.EddDtmSuite.APP.Model.Interfaces;
using ZALVAREN.EddDtmSuite.APP.Model;
using Zalvaren.App.Configurator.View.View;
using Zalvaren.App.Configurator.Business;
using Xamarin.Forms;

namespace JalvaVio.App
{
    public partial class App : Application
    {
        /// <summary>
        /// Static, so it guards Bootstrap across every App instance; a second call returns before
        /// registering anything again.
        /// </summary>
        private static bool _isBootstraped;
        private readonly MainMenuPage _mainMenuPage;

        public App()
        {
            InitializeComponent();

            // This is the singleton that both IMainNavigation registrations read from, so the
            // MainNavigation properties set below are what other code gets when it resolves the
            // navigation service.
            _mainMenuPage = Ioc.Current.GetInstance<MainMenuPage>();
            ILocalizationManager locManager = Ioc.Current.GetInstance<ILocalizationManager>();

            // Tablets show the menu and the content side by side, and phones show one page at a
            // time.
            if (Xamarin.Forms.Device.Idiom == TargetIdiom.Tablet)
            {
#pragma warning disable RCS1018 // Add braces (when expression spans over multiple lines).
                var detailsPage = new FlyoutPage
                {
                    Title = locManager.GetRessource("KopfL_sId_180410_112451"),
                };

                // The outer NavigationPage already draws a bar, so hiding this one avoids two
                // stacked bars.
                NavigationPage.SetHasNavigationBar(detailsPage, false);
                NavigationPage.SetBackButtonTitle(detailsPage, locManager.GetRessource("5349"));

                var mainMenuNavigationPage = new NavigationPage(_mainMenuPage)
                {
                    Title = "Title",
                    BarTextColor = ZalvarenColors.TextWhiteColor
                };

                // Each navigation page shares the menu page's binding context, so the context's
                // BarBackgroundColor property colours every bar at once; the same pairing is
                // repeated for each page below.
                mainMenuNavigationPage.BindingContext = _mainMenuPage.BindingContext;
                mainMenuNavigationPage.SetBinding(NavigationPage.BarBackgroundColorProperty, "BarBackgroundColor");

                detailsPage.Flyout = mainMenuNavigationPage;

                var startPage = new NavigationPage(new StartView())
                {
                    BarTextColor = ZalvarenColors.TextWhiteColor
                };

                startPage.BindingContext = _mainMenuPage.BindingContext;
                startPage.SetBinding(NavigationPage.BarBackgroundColorProperty, "BarBackgroundColor");

                detailsPage.Detail = startPage;
                // Split keeps the menu pane visible next to the detail pane instead of sliding it
                // in.
                detailsPage.FlyoutLayoutBehavior = FlyoutLayoutBehavior.Split;

                // Wrapping the flyout in a NavigationPage gives a root stack that can push pages
                // over both panes.
                MainPage = new NavigationPage(detailsPage)
                {
                    BarTextColor = ZalvarenColors.TextWhiteColor
                };

                MainPage.BindingContext = _mainMenuPage.BindingContext;
                MainPage.SetBinding(NavigationPage.BarBackgroundColorProperty, "BarBackgroundColor");

                // The root stack covers the whole screen, the menu stack holds the flyout pane and
                // the detail stack holds the right pane; they are three separate stacks here.
                _mainMenuPage.MainNavigation.RootNavigation = MainPage.Navigation;
                _mainMenuPage.MainNavigation.MenuNavigation = mainMenuNavigationPage.Navigation;
                _mainMenuPage.MainNavigation.DetailNavigation = detailsPage.Detail.Navigation;
                _mainMenuPage.MainNavigation.MainNavigationPage = MainPage as NavigationPage;
                
                // On tablets a request replaces the detail pane's content rather than pushing onto
                // it. Example: the stack is [StartView, A] and X is requested; inserting X before
                // the first page gives [X, StartView, A], and PopToRootAsync leaves [X].
                _mainMenuPage.PageChangedAction = page =>
                {
                    // The callback changes navigation stacks, so its body runs through the
                    // main-thread helper.
                    ThreadHelper.BeginInvokeOnMainThread(() =>
                    {
                        if (page != null)
                        {
                            // for the configurator wizzard it is not possible to have it as a popup because we have to navigate
                            // to another wizzard after the end of this wizzard
                            if(page is ConfiguratorView)
                            {
                                // The detail pane is reset to StartView, and the configurator is
                                // pushed on the root stack so it covers both panes and later pages
                                // can be pushed after it.
                                _mainMenuPage.MainNavigation.DetailNavigation.InsertPageBefore(new StartView(), _mainMenuPage.MainNavigation.DetailNavigation.NavigationStack.First());
                                _mainMenuPage.MainNavigation.DetailNavigation.PopToRootAsync(false);

                                _mainMenuPage.MainNavigation.RootNavigation.PushAsync(page);
                            }
                            else
                            {
                                _mainMenuPage.MainNavigation.DetailNavigation.InsertPageBefore(page, _mainMenuPage.MainNavigation.DetailNavigation.NavigationStack.First());
                                _mainMenuPage.MainNavigation.DetailNavigation.PopToRootAsync(false);
                            }
                        }
                        else
                        {
                            // A null page means go back to the start view, using the same
                            // insert-then-pop-to-root reset.
                            _mainMenuPage.MainNavigation.DetailNavigation.InsertPageBefore(new StartView(), _mainMenuPage.MainNavigation.DetailNavigation.NavigationStack.First());
                            _mainMenuPage.MainNavigation.DetailNavigation.PopToRootAsync(false);
                        }
                    });
                };
#pragma warning restore RCS1018 // Add braces (when expression spans over multiple lines).
            }
            else
            {
                // On phones there is one stack, so root, menu and detail navigation all point at
                // it.
                var navigationPage = new NavigationPage(_mainMenuPage)
                {
                    Title = locManager.GetRessource("KopfL_sId_180410_112451"),
                    BarTextColor = ZalvarenColors.TextWhiteColor
                };

                navigationPage.BindingContext = _mainMenuPage.BindingContext;
                navigationPage.SetBinding(NavigationPage.BarBackgroundColorProperty, "BarBackgroundColor");

                MainPage = navigationPage;

                _mainMenuPage.MainNavigation.RootNavigation = MainPage.Navigation;
                _mainMenuPage.MainNavigation.MenuNavigation = MainPage.Navigation;
                _mainMenuPage.MainNavigation.DetailNavigation = MainPage.Navigation;
                _mainMenuPage.MainNavigation.MainNavigationPage = MainPage as NavigationPage;

                // for smartphones only
                _mainMenuPage.PageChangedAction = page =>
                {
                    // now a push is a real push, while in tablet version a push is like creating a new popup
                    var animated = Device.RuntimePlatform == "iOS";

                    // On this layout a page is pushed, and a null page pops the top page instead.
                    if (page != null)
                    {
                        // for the device scan page we have a special handling since its behavior of self-pushing and poping
                        if (page is DeviceScanPageBase)
                        {
                            // A scan page is pushed only if no DeviceScanPageBase is already on
                            // the stack, so repeated requests do not stack duplicates. A null
                            // NavigationStack skips the push.
                            if (_mainMenuPage.MainNavigation.DetailNavigation.NavigationStack != null &&
                                !_mainMenuPage.MainNavigation.DetailNavigation.NavigationStack.Any(p => p is DeviceScanPageBase))
                            {
                                // bug on android (https://github.com/xamarin/Xamarin.Forms/issues/9088)
                                if (page.Parent != null)
                                    page.Parent = null;

                                _mainMenuPage.MainNavigation.DetailNavigation.PushAsync(page, animated);
                            }
                        }
                        else
                        {
                            _mainMenuPage.MainNavigation.DetailNavigation.PushAsync(page, animated);
                        }
                    }
                    else
                    {
                        // Pops exactly one page; the menu page at the root remains.
                        _mainMenuPage.MainNavigation.DetailNavigation.PopAsync(animated);
                    }
                };
            }

            // Only in the AppCenter environment does a repeating timer run the service-recording
            // retention check. The first run comes one day after start, and returning true keeps
            // the timer firing daily while the app is running.
            if (Ioc.Current.GetInstance<IAppConfiguration>().CurrentBranchConfiguration.EnvironmentType == EnvironmentType.AppCenter)
            {
                Xamarin.Forms.Device.StartTimer(TimeSpan.FromDays(1), () =>
                {
                    // The check runs on a task-pool task, so the timer callback returns at once.
                    Task.Factory.StartNew(() =>
                    {
                        Ioc.Current.GetInstance<IDocumentationService>().CheckServiceRecordingsRetention();
                    });

                    return true;
                });
            }
        }

        /// <summary>
        /// The setup modules run first and the app's own pages and view models are registered after
        /// them. The flag at the end makes later calls return early.
        /// </summary>
        public static void Bootstrap()
        {
            if (_isBootstraped == true)
                return;

            BootstrapZalvarenAppCore.Setup(Ioc.Current);
            BootstrapZalvarenAppViewCore.Setup(Ioc.Current);
            BootstrapJalvaVioCore.Setup(Ioc.Current);
            BootstrapSerialNumberBusiness.Setup(Ioc.Current);
            BootstrapJalvaVioBusiness.Setup(Ioc.Current);
            BootstrapModelLibrary.Setup(Ioc.Current);
            BootstrapXFormsAppAusSuite.Setup();
            BootstrapZalvarenAppRepositoryProxy.Setup(Ioc.Current);
            BootstrapJalvaVioView.Setup(Ioc.Current);
            BootstrapConfigurator.Setup(Ioc.Current);
            
            // MainMenuPage is registered as a single instance, and both navigation interfaces are
            // factories over its MainNavigation, so all three resolve to state that the
            // constructor fills.
            Ioc.Current.RegisterSingle<MainMenuPage>();
            Ioc.Current.RegisterSingle<IMainNavigation>(() =>
            {
                return Ioc.Current.GetInstance<MainMenuPage>().MainNavigation;
            });
            // Some pages read the same navigation under the app core's interface.
            Ioc.Current.RegisterSingle<JalvaVio.App.Core.ServiceHelper.IMainNavigation>(() => Ioc.Current.GetInstance<MainMenuPage>().MainNavigation);

            // These view models are registered with Register rather than RegisterSingle.
            Ioc.Current.Register<AlignmentHelpAdjustmentViewModel>();
            Ioc.Current.Register<AlignmentHelpSettingsCameraViewModel>();
            Ioc.Current.Register<AlignmentHelpSettingsManualViewModel>();
            Ioc.Current.Register<DiagnosticsViewModel>();
            Ioc.Current.Register<ContactViewModel>();
            Ioc.Current.Register<PrivateLabelerContactViewModel>();
            Ioc.Current.Register<KeyRingStorageKeyImporterViewModel>();
            Ioc.Current.Register<MainMenuViewModel>();
            Ioc.Current.Register<NfcSensorActivationViewModel>();
            Ioc.Current.Register<KeySyncDetailViewModel>();
            Ioc.Current.Register<KeySyncListViewModel>();
            Ioc.Current.Register<NormeBex.View.ViewModel.SET.AccountDetailsViewModel>();
            Ioc.Current.Register<NormeBex.View.ViewModel.SET.AccountViewModel>();
            Ioc.Current.Register<CloudSynchronisationViewModel>();
            Ioc.Current.Register<RegisterAccountViewModel>();
            Ioc.Current.Register<ResetPasswordViewModel>();
            Ioc.Current.Register<ServiceLoginViewModel>();
            Ioc.Current.Register<SettingsViewModel>();
            Ioc.Current.Register<ValidateAccountViewModel>();
            // Two ValidateAccountViewModel types from different namespaces are registered side by
            // side, so each is named by its full type where they clash.
            Ioc.Current.Register<Zalvaren.App.View.Core.Shared.ViewModel.ValidateAccountViewModel>();
            Ioc.Current.Register<SerialNumberDetailViewModel>();
            Ioc.Current.Register<SerialNumberSearchViewModel>();
            Ioc.Current.Register<ConfiguratorViewModel>();
            Ioc.Current.Register<ServiceRequestViewModel>();

            Ioc.Current.Register<IKeyRingStorage, KeyRingStorageManager>();
            
            // In dev configurations a marker line is logged so each app start can be found in the
            // event log.
            if (Ioc.Current.GetInstance<IAppConfiguration>().IsDev)
                Ioc.Current.GetInstance<IAppEventLogger>().Log("App Start --------------------------------");

            // The flag is set only after every step has finished; if a step throws, the next call
            // runs the whole sequence again.
            _isBootstraped = true;
        }

        // this is required so that the device can be disconnected from the view
        protected override void OnSleep()
        {
            base.OnSleep();

            // The scan page is told first so it can disconnect the device. The null-conditional
            // skips this when no scan page is set.
            _mainMenuPage.DeviceScanPageBase?.OnSleep();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Lets the scan page restore what it released on sleep.
            _mainMenuPage.DeviceScanPageBase?.OnResume();

            // Runs on every resume, after the scan page has resumed.
            MyZalvarenCommunication.SynchroniseMyZalvaren();
        }
    }
}
