using System;
using System.IO;
using System.Linq;
using JalvaVio.App.Host.Headless;
using JalvaVio.App.Host.Start;
using NormeBex.Contracts.MENU.Enums;
using Zalvaren.App.Configurator.View.View;
using NormeBex.View.View.MENU;
using Xamarin.Forms;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell;
using MenuItem = NormeBex.Contracts.MENU.Models.MenuItem;

namespace JalvaVio.App.Tests
{
    [CollectionDefinition("Application")]
    public class ApplicationCollection
    {
    }

    [Collection("Application")]
    public class AppTests
    {
        // Starts a new app on the idiom as the host does; every app builds its navigation around the one main menu page.
        internal static (App App, MainMenuPage Menu) Start(string idiom)
        {
            // The tests' settings stay out of the host's data folder.
            Environment.SetEnvironmentVariable("JALVAVIO_DATA", Path.Combine(Path.GetTempPath(), "JalvaVio.App.Tests"));
            Environment.SetEnvironmentVariable("JALVAVIO_IDIOM", idiom);
            HeadlessForms.Init();
            var app = HeadlessForms.Run(() =>
            {
                AppStart.Bootstrap();
                Ioc.Current.GetInstance<IAppConfiguration>().AreTermsOfUseAccepted = true;
                return AppStart.Start();
            });
            HeadlessForms.Drain();
            return (app, Ioc.Current.GetInstance<MainMenuPage>());
        }

        internal static void Select(MainMenuPage menu, NavigationType row)
        {
            HeadlessForms.Run(() =>
            {
                var list = (BaseListView<MenuItem, NoCustomDataTemplate>)((ContentView)menu.Content).Content;
                // The tablet keeps its selection; the row is selected anew.
                list.SelectedItem = null;
                list.SelectedItem = list.ItemsSource.Cast<MenuItem>().First(i => i.TargetType == row);
            });
            HeadlessForms.Drain();
        }

        private static void Change(MainMenuPage menu, Page page)
        {
            HeadlessForms.Run(() => menu.PageChangedAction(page));
            HeadlessForms.Drain();
        }

        [Fact]
        public void Phone_stacks_every_page_on_the_one_navigation_page()
        {
            var (app, menu) = Start("Phone");
            var main = Assert.IsType<NavigationPage>(app.MainPage);

            Assert.Same(menu, main.RootPage);
            Assert.Same(menu, HeadlessForms.TopPage);
            Assert.Same(main.Navigation, menu.MainNavigation.RootNavigation);
            Assert.Same(main.Navigation, menu.MainNavigation.MenuNavigation);
            Assert.Same(main.Navigation, menu.MainNavigation.DetailNavigation);
            Assert.Same(main, menu.MainNavigation.MainNavigationPage);

            // A menu row pushes its page; the scan page is pushed once only; a null page goes back one page.
            Select(menu, NavigationType.Diagnostics);
            var scanPage = menu.DeviceScanPageBase.DeviceScanPage;
            Assert.Equal(new Page[] { menu, scanPage }, main.Navigation.NavigationStack);
            Change(menu, scanPage);
            Assert.Equal(new Page[] { menu, scanPage }, main.Navigation.NavigationStack);
            Change(menu, null);
            Assert.Same(menu, HeadlessForms.TopPage);
        }

        [Fact]
        public void Tablet_shows_menu_and_detail_side_by_side_and_replaces_the_detail()
        {
            var (app, menu) = Start("Tablet");
            var main = Assert.IsType<NavigationPage>(app.MainPage);
            var flyout = Assert.IsType<FlyoutPage>(main.RootPage);
            var menuStack = Assert.IsType<NavigationPage>(flyout.Flyout);
            var detail = Assert.IsType<NavigationPage>(flyout.Detail);

            Assert.Equal(FlyoutLayoutBehavior.Split, flyout.FlyoutLayoutBehavior);
            Assert.Same(menu, menuStack.RootPage);
            Assert.IsType<StartView>(detail.RootPage);
            Assert.Contains(menu, HeadlessForms.ShownPages);
            Assert.Same(main.Navigation, menu.MainNavigation.RootNavigation);
            Assert.Same(menuStack.Navigation, menu.MainNavigation.MenuNavigation);
            Assert.Same(detail.Navigation, menu.MainNavigation.DetailNavigation);

            // A menu row's page becomes the detail's only page.
            Select(menu, NavigationType.Diagnostics);
            Assert.Same(menu.DeviceScanPageBase.DeviceScanPage, Assert.Single(detail.Navigation.NavigationStack));
            Assert.Contains(menu, HeadlessForms.ShownPages);

            // The configurator covers menu and detail, over a fresh start view.
            var configurator = HeadlessForms.Run(() => new ConfiguratorView());
            Change(menu, configurator);
            Assert.Same(configurator, main.CurrentPage);
            Assert.IsType<StartView>(Assert.Single(detail.Navigation.NavigationStack));

            // A null page resets the detail to a start view.
            HeadlessForms.Run(() => main.PopAsync(false));
            Change(menu, menu.DeviceScanPageBase.DeviceScanPage);
            Change(menu, null);
            Assert.IsType<StartView>(Assert.Single(detail.Navigation.NavigationStack));
        }

        [Fact]
        public void Sleep_and_resume_run_without_a_scan_page()
        {
            var (app, menu) = Start("Phone");
            menu.DeviceScanPageBase = null;

            HeadlessForms.Run(() => app.SendSleep());
            HeadlessForms.Run(() => app.SendResume());
            HeadlessForms.Drain();

            Assert.Same(menu, HeadlessForms.TopPage);
        }
    }
}
