using System.Collections.Generic;
using System.Linq;
using System.Threading;
using JalvaVio.App.Host.Headless;
using NormeBex.View.View.SET;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;

namespace NormeBex.View.Tests
{
    [Collection("App")]
    public class SettingsAndLoginTests
    {
        [Theory]
        [InlineData("ShowLicensesGrid", nameof(LicensePage))]
        [InlineData("ShowCloudSynchronisationGrid", nameof(CloudSynchronisationPage))]
        [InlineData("ShowServiceLoginGrid", nameof(ServiceLoginPage))]
        public void Settings_row_opens_its_page(string row, string pageName)
        {
            var menu = TestApp.MainMenu;
            try
            {
                HeadlessForms.Run(() => ((IMenuItemController)menu.ToolbarItems.Single()).Activate());
                HeadlessForms.Drain();
                var settings = HeadlessForms.Run(() => TestApp.Navigation.NavigationStack.Last());
                Assert.IsType<SettingsView>(settings);

                TestApp.Tap(HeadlessForms.Run(() => settings.FindByName<Grid>(row)));

                Assert.Equal(pageName, HeadlessForms.Run(() => TestApp.Navigation.NavigationStack.Last().GetType().Name));
            }
            finally
            {
                TestApp.PopToMenu();
            }
        }

        [Fact]
        public void Login_with_an_empty_password_is_refused_with_the_error_message()
        {
            var menu = TestApp.MainMenu;
            var alerts = new List<AlertArguments>();
            var subscriber = new object();
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (_, alert) =>
            {
                lock (alerts)
                {
                    alerts.Add(alert);
                }
            });
            try
            {
                var login = HeadlessForms.Run(() =>
                {
                    var page = new LoginView();
                    TestApp.Navigation.PushAsync(page, false);
                    return page;
                });
                HeadlessForms.Drain();

                HeadlessForms.Run(() =>
                {
                    login.FindByName<Entry>("EntryEmail").Text = "someone@example.com";
                    login.FindByName<Entry>("EntryPassword").Text = string.Empty;
                    ((IButtonController)login.FindByName<Button>("LoginButton")).SendClicked();
                });

                for (var i = 0; i < 300 && alerts.Count == 0; i++)
                {
                    Thread.Sleep(100);
                    HeadlessForms.Drain();
                }

                var localizer = Ioc.Current.GetInstance<ILocalizationManager>();
                var refused = Assert.Single(alerts);
                Assert.Equal(localizer.GetRessource("Kopf_sId_171018_22"), refused.Title);
                Assert.Equal(localizer.GetRessource("Kopf_sId_171018_23"), refused.Message);
            }
            finally
            {
                MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName);
                TestApp.PopToMenu();
            }
        }
    }
}
