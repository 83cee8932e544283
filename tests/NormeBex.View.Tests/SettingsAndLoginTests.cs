using System.Collections.Generic;
using System.Linq;
using System.Threading;
using JalvaVio.App.Host.Headless;
using NormeBex.View.View.MENU;
using NormeBex.View.View.SET;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Zalvaren.App.Core.Helper.Interfaces;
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

        [Theory]
        [InlineData("ShowTermsOfUseGrid", "TermsOfUseV_1_0_EN.pdf")]
        [InlineData("ShowDataProtectionNotesGrid", "DataProtectionNotes_EN.pdf")]
        public void Terms_of_use_and_data_protection_rows_open_their_shipped_file(string row, string fileName)
        {
            var menu = TestApp.MainMenu;
            try
            {
                HeadlessForms.Run(() => ((IMenuItemController)menu.ToolbarItems.Single()).Activate());
                HeadlessForms.Drain();
                var settings = HeadlessForms.Run(() => TestApp.Navigation.NavigationStack.Last());

                TestApp.Tap(HeadlessForms.Run(() => settings.FindByName<Grid>(row)));

                TestApp.ReadAndClosePdf(fileName);
            }
            finally
            {
                TestApp.PopToMenu();
            }
        }

        [Fact]
        public void Declined_terms_of_use_open_for_reading_and_ask_again_until_accepted()
        {
            var appConfiguration = Ioc.Current.GetInstance<IAppConfiguration>();
            var alerts = new List<AlertArguments>();
            var subscriber = new object();
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (_, alert) => alerts.Add(alert));
            var finished = false;
            try
            {
                appConfiguration.AreTermsOfUseAccepted = false;
                HeadlessForms.Run(() => TestApp.MainMenu.Navigation.PushModalAsync(new AcceptTermsOfUsePage(() => finished = true), false));
                HeadlessForms.Drain();

                HeadlessForms.Run(() => Assert.Single(alerts).SetResult(false));
                HeadlessForms.Drain();
                TestApp.ReadAndClosePdf("TermsOfUseV_1_0_EN.pdf");
                TestApp.Until(() => alerts.Count == 2);
                Assert.False(finished);

                HeadlessForms.Run(() => alerts.Last().SetResult(true));
                TestApp.Until(() => finished);
                Assert.Equal(2, alerts.Count);
                Assert.True(finished);
                Assert.True(appConfiguration.AreTermsOfUseAccepted);
            }
            finally
            {
                MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName);
                appConfiguration.AreTermsOfUseAccepted = true;
                HeadlessForms.Run(() => TestApp.MainMenu.Navigation.PopModalAsync(false));
                HeadlessForms.Drain();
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
