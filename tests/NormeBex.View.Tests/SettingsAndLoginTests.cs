/*
 * Drives the settings and login screens of the running headless app through the shared TestApp
 * helpers. Each test starts at the main menu, taps or clicks controls found by name or by
 * position, and then checks the page on top of the navigation stack or the stored account state.
 * UI reads and writes go through HeadlessForms.Run. HeadlessForms.Drain or TestApp.Until then
 * waits for the asynchronous navigation and alerts those calls start. Every test restores what it
 * changed in a finally block (navigation, sign-in, the terms flag, alert answering), because all
 * tests in the collection share one app instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalvaVio.App.Host.Headless;
using NormeBex.Contracts.MENU.Enums;
using NormeBex.View.View.MENU;
using NormeBex.View.View.SET;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.View.Core.ZalvarenControls;

namespace NormeBex.View.Tests
{
    /// <summary>
    /// xUnit does not run tests of one collection in parallel, and these tests need that because
    /// they all move one shared navigation stack.
    /// </summary>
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
                // Single requires exactly one toolbar item on the main menu, and activating it
                // must open the settings page.
                HeadlessForms.Run(() => ((IMenuItemController)menu.ToolbarItems.Single()).Activate());
                // Lets the navigation started by Activate finish before the stack is read.
                HeadlessForms.Drain();
                var settings = HeadlessForms.Run(() => TestApp.Navigation.NavigationStack.Last());
                Assert.IsType<SettingsView>(settings);

                // The row is a Grid looked up by its element name on the settings page, on the UI
                // thread.
                TestApp.Tap(HeadlessForms.Run(() => settings.FindByName<Grid>(row)));

                // Comparing type names lets the InlineData pass page types through nameof.
                Assert.Equal(pageName, HeadlessForms.Run(() => TestApp.Navigation.NavigationStack.Last().GetType().Name));
            }
            finally
            {
                // Runs even after a failed assertion, so the next test starts again from the main
                // menu.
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

                // These rows open a PDF rather than a page, so the check is handed to
                // ReadAndClosePdf with the expected file name.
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
            // Catches every alert the app raises, so the test can answer each one itself through
            // SetResult.
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (_, alert) => alerts.Add(alert));
            var finished = false;
            // Stops TestApp from answering alerts on its own, so both answers below come from the
            // test; finally turns it back on.
            TestApp.AnswerAlerts = false;
            try
            {
                // The page only asks while the terms are not accepted; finally sets the flag back
                // to true.
                appConfiguration.AreTermsOfUseAccepted = false;
                // The page's completion callback sets finished, which tells the test when the flow
                // is over.
                HeadlessForms.Run(() => TestApp.MainMenu.Navigation.PushModalAsync(new AcceptTermsOfUsePage(() => finished = true), false));
                HeadlessForms.Drain();

                // Exactly one alert must be pending here; answering false declines the terms, and
                // the terms PDF opens next.
                HeadlessForms.Run(() => Assert.Single(alerts).SetResult(false));
                HeadlessForms.Drain();
                TestApp.ReadAndClosePdf("TermsOfUseV_1_0_EN.pdf");
                // After the PDF is closed the page asks a second time, and the flow is still not
                // finished.
                TestApp.Until(() => alerts.Count == 2);
                Assert.False(finished);

                // Accepting the second alert ends the flow: there is no third alert, the callback
                // has run, and the acceptance is stored.
                HeadlessForms.Run(() => alerts.Last().SetResult(true));
                TestApp.Until(() => finished);
                Assert.Equal(2, alerts.Count);
                Assert.True(finished);
                Assert.True(appConfiguration.AreTermsOfUseAccepted);
            }
            finally
            {
                // Puts the shared app back as it was: the subscription, automatic alert answering,
                // the accepted flag and the modal stack.
                MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName);
                TestApp.AnswerAlerts = true;
                appConfiguration.AreTermsOfUseAccepted = true;
                HeadlessForms.Run(() => TestApp.MainMenu.Navigation.PopModalAsync(false));
                HeadlessForms.Drain();
            }
        }

        [Fact]
        public void An_account_is_registered_once_can_ask_for_a_password_reset_and_signs_in_with_its_password_only_to_the_menus_welcome()
        {
            // Each run gets a fresh address, so the first registration cannot clash with an
            // account left over from earlier runs; the N format gives 32 hex digits without
            // hyphens.
            var email = $"pat-{Guid.NewGuid():N}@example.com";
            var accountStore = Ioc.Current.GetInstance<JalvaVio.App.Core.ServiceHelper.IAccountStoreManager>();
            try
            {
                var login = (LoginView)TestApp.Open(NavigationType.WelcomeGuest);
                Entry Field(string name) => login.FindByName<Entry>(name);
                // Opens the form from the login page's last button, fills it in, submits it and
                // waits for the alert the submission raises. It does not tell success from
                // refusal; the callers check which page is on top.
                void Register()
                {
                    TestApp.Click(HeadlessForms.Run(() => TestApp.All<Button>(login).Last()));
                    var form = (RegisterAccountView)TestApp.Top;
                    TestApp.Until(() => form.FindByName<Picker>("TimeZoneInfoPicker").SelectedIndex >= 0);
                    // Records the alert count before submitting, so the wait below only reacts to
                    // the alert from this submission.
                    var alerts = TestApp.AlertCount;
                    HeadlessForms.Run(() =>
                    {
                        foreach (var field in TestApp.All<TitleEntryMinMaxValidGrid>(form))
                            field.EntryControl.Text = field.TitleText.StartsWith("Email") ? email : field.TitleText.StartsWith("Password") ? "Tank-2024!" : "Pat";
                        TestApp.Find<Switch>(form).IsToggled = true;
                    });
                    TestApp.Click(HeadlessForms.Run(() => TestApp.All<Button>(form).Last()));
                    TestApp.Until(() => TestApp.AlertCount > alerts);
                }

                void SignIn(string password)
                {
                    HeadlessForms.Run(() =>
                    {
                        Field("EntryEmail").Text = email;
                        Field("EntryPassword").Text = password;
                    });
                    TestApp.Click(login.FindByName<Button>("LoginButton"));
                    // Waits for the loading flag to drop, which marks the end of the sign-in
                    // attempt whether it succeeded or not.
                    TestApp.Until(() => !((NormeBex.View.ViewModel.SET.ValidateAccountViewModel)login.BindingContext).IsLoading);
                }

                // Registered: the login page gets the new account's email back.
                Register();
                TestApp.Until(() => TestApp.Top == login);
                Assert.Equal(email, HeadlessForms.Run(() => Field("EntryEmail").Text));
                // The same email again is refused: the form stays open.
                Register();
                // A refused registration leaves the form on top, so the test pops it by hand
                // before signing in.
                Assert.IsType<RegisterAccountView>(TestApp.Top);
                HeadlessForms.Run(() => login.Navigation.PopAsync(false));
                HeadlessForms.Drain();

                SignIn("wrong");
                // A wrong password must not leave a stored account behind.
                Assert.False(accountStore.IsAccountStored());

                // A known email's reset is asked for, and the reset page closes.
                TestApp.Click(HeadlessForms.Run(() => TestApp.All<Button>(login).ElementAt(1)));
                TestApp.Click(HeadlessForms.Run(() => TestApp.All<Button>(TestApp.Top).Last()));
                TestApp.Until(() => TestApp.Top == login);

                // The password signs the app in for the menu too: back on the menu, its first row welcomes the account.
                SignIn("Tank-2024!");
                // Only the right password stores a valid account, and the menu's first row then
                // turns into the logged-in welcome that shows the email.
                Assert.True(accountStore.IsAccountStoredAndValid());
                TestApp.Until(() => TestApp.Top == TestApp.MainMenu && TestApp.Rows(TestApp.MainMenu)[0].SubTitle == email);
                Assert.Equal(NavigationType.WelcomeLoggedIn, HeadlessForms.Run(() => TestApp.Rows(TestApp.MainMenu)[0].TargetType));
            }
            finally
            {
                // Signs out so that later tests start as a guest.
                TestApp.SignOut();
                TestApp.PopToMenu();
            }
        }

        [Fact]
        public void A_password_reset_request_shows_and_ends_its_loading_state_on_the_main_thread()
        {
            try
            {
                var login = (LoginView)TestApp.Open(NavigationType.WelcomeGuest);
                HeadlessForms.Run(() => login.FindByName<Entry>("EntryEmail").Text = "nobody@example.com");
                TestApp.Click(HeadlessForms.Run(() => TestApp.All<Button>(login).ElementAt(1)));
                var reset = TestApp.Top;
                var model = (NormeBex.View.ViewModel.SET.ResetPasswordViewModel)reset.BindingContext;
                // Each change of the page's loading state: its value, and whether it came on the main thread.
                var changes = new List<(bool Loading, bool OnMainThread)>();
                model.PropertyChanged += (_, e) =>
                {
                    // Only IsLoading changes are recorded. Device.IsInvokeRequired is false on the
                    // main thread, so its negation marks a main-thread change.
                    if (e.PropertyName == nameof(model.IsLoading))
                        lock (changes)
                            changes.Add((model.IsLoading, !Device.IsInvokeRequired));
                };

                TestApp.Click(HeadlessForms.Run(() => TestApp.All<Button>(reset).Last()));
                TestApp.Until(() => { lock (changes) return changes.Count == 2; });

                // Expects exactly two changes, loading on and then off, and both must arrive on
                // the main thread.
                Assert.Equal(new[] { (true, true), (false, true) }, changes);
            }
            finally
            {
                TestApp.PopToMenu();
            }
        }
    }
}
