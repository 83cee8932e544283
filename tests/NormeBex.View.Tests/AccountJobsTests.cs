/*
 * Headless UI tests run through TestApp against a replacement of the cloud service. Register and
 * SignIn are internal so other test classes reuse them. The first test follows the welcome row to
 * the account and details pages, then signs out. The second stores two keys, signs in and checks
 * that they reach the service's device key file. It then deletes them locally and checks that a
 * fresh sign-in brings the users back. Each finally block signs out and returns to the menu, so
 * tests in the shared "App" collection start as guests.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using JalvaVio.App.Core.Parametrization;
using JalvaVio.App.Host.Headless;
using NormeBex.Contracts.MENU.Enums;
using NormeBex.View.View.SET;
using NormeBex.View.ViewModel.SET;
using Xamarin.Forms;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;

namespace NormeBex.View.Tests
{
    /// <summary>
    /// The jobs of a signed-in account, from the menu's welcome row and the settings, with the service replacement answering.
    /// </summary>
    [Collection("App")]
    public class AccountJobsTests
    {
        // A new account on the service, as registered from the app.
        internal static string Register()
        {
            // A new GUID in each address keeps every call's registration distinct from accounts
            // the service already holds.
            var email = $"kim-{Guid.NewGuid():N}@example.com";
            // Blocks on the post and checks the raw JSON text for a true Success flag. The country
            // id given here is what the details page is later expected to show as Germany.
            var registered = new HttpClient().PostAsJsonAsync(TestApp.ServiceUrl + "/Account/RegisterAccount", new
            {
                MandatorId = 1001, Email = email, Password = "Level-77", FirstName = "Kim", LastName = "Adler", LanguageId = 1,
                Organization = "Adler Tanks", AddressCountryId = 49, Locality = "Freiburg", PostalCode = "79098", Street = "Am Hafen 3",
                TimeZoneId = "Europe/Berlin"
            }).GetAwaiter().GetResult();
            Assert.Contains("\"Success\":true", registered.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            return email;
        }

        // Signs in on the login page that the menu's guest row opens, back to the menu.
        internal static void SignIn(string email)
        {
            // The guest welcome row opens the login view. The fields are filled inside
            // HeadlessForms.Run so the UI elements are touched on the UI thread.
            var login = (LoginView)TestApp.Open(NavigationType.WelcomeGuest);
            HeadlessForms.Run(() =>
            {
                login.FindByName<Entry>("EntryEmail").Text = email;
                login.FindByName<Entry>("EntryPassword").Text = "Level-77";
            });
            TestApp.Click(login.FindByName<Button>("LoginButton"));
            // Sign-in counts as finished once the first menu row switches to the logged-in welcome
            // target.
            TestApp.Until(() => TestApp.Rows(TestApp.MainMenu)[0].TargetType == NavigationType.WelcomeLoggedIn);
            TestApp.PopToMenu();
        }

        /// <summary>
        /// True when the element and every ancestor are visible, with non-visual ancestors skipped;
        /// reaching a null parent ends the walk as shown. Switches inside a hidden container are
        /// therefore left out.
        /// </summary>
        private static bool Shown(Element element) => element == null || (element is not VisualElement v || v.IsVisible) && Shown(element.Parent);

        [Fact]
        public void The_welcome_row_opens_the_account_page_with_the_services_details_and_signing_out_brings_back_the_guest_row()
        {
            try
            {
                var email = Register();
                SignIn(email);
                var account = (AccountView)TestApp.Open(NavigationType.WelcomeLoggedIn);
                Assert.Contains(email, HeadlessForms.Run(() => TestApp.All<Label>(account).Where(l => l.IsVisible).Select(l => l.Text).ToArray()));

                TestApp.Tap(HeadlessForms.Run(() => account.FindByName<Grid>("AccountDetailsGrid")));
                var details = (AccountDetailsViewModel)TestApp.Top.BindingContext;
                // The details load after the page opens, so the test waits for the Organization
                // row before reading any rows.
                TestApp.Until(() => details.MenuItems.Any(i => i.Title == "Organization"));
                var rows = HeadlessForms.Run(() => details.MenuItems.ToDictionary(i => i.Title, i => i.SubTitle));
                Assert.Equal("Adler Tanks", rows["Organization"]);
                Assert.Equal("Germany", rows["Country"]);
                // Pops without animation, then Drain lets pending UI work finish before the
                // account page is used again.
                HeadlessForms.Run(() => TestApp.Navigation.PopAsync(false));
                HeadlessForms.Drain();

                // Signing out (the last button) clears both account stores.
                TestApp.Click(HeadlessForms.Run(() => TestApp.All<Button>(account).Last(b => b.IsVisible)));
                TestApp.PopToMenu();
                Assert.Equal(NavigationType.WelcomeGuest, HeadlessForms.Run(() => TestApp.Rows(TestApp.MainMenu)[0].TargetType));
                Assert.False(Ioc.Current.GetInstance<JalvaVio.App.Core.ServiceHelper.IAccountStoreManager>().IsAccountStored());
            }
            finally
            {
                // Runs even after a failed assertion, so the next test in the collection does not
                // start signed in.
                TestApp.SignOut();
                TestApp.PopToMenu();
            }
        }

        [Fact]
        public void Keys_of_the_key_ring_reach_the_service_at_sign_in_and_come_back_after_the_key_ring_is_cleared()
        {
            var keyRing = Ioc.Current.GetInstance<KeyRingStorageManager>();
            // Built before the sign-in, as when the settings were looked at first.
            var keySync = Ioc.Current.GetInstance<IKeySyncManager>();
            void SignInAndSync(string email)
            {
                // The date is taken before sign-in. The wait ends only when it has changed and the
                // state is back to Inactive, meaning a sync ran and finished.
                var synced = keySync.LastKeySyncDate;
                SignIn(email);
                TestApp.Until(() => keySync.LastKeySyncDate != synced && keySync.CurrentState == KeyItemSyncState.Inactive);
            }

            try
            {
                // Two keys, as the key importer brings them in.
                keyRing.StoreUserAuthorization("31005001", string.Empty, "service");
                // Both keys have empty PINs and differ only in serial number and user name.
                keyRing.StoreUserAuthorization("31005002", string.Empty, "operator");
                var email = Register();
                SignInAndSync(email);
                // The service file is keyed by account email, and each entry is an array of items
                // with a SerialNumber.
                using (var held = JsonDocument.Parse(File.ReadAllText(Path.Combine(TestApp.ServiceData, "devicekeys.json"))))
                {
                    Assert.Equal(new[] { "31005001", "31005002" },
                        held.RootElement.GetProperty(email).EnumerateArray().Select(k => k.GetProperty("SerialNumber").GetString()).OrderBy(n => n));
                }

                // The cloud synchronisation page shows its two switches, on.
                HeadlessForms.Run(() => ((IMenuItemController)TestApp.MainMenu.ToolbarItems.Single()).Activate());
                HeadlessForms.Drain();
                TestApp.Tap(HeadlessForms.Run(() => TestApp.Top.FindByName<Grid>("ShowCloudSynchronisationGrid")));
                // Shown filters out switches sitting in hidden parts of the page, so only the two
                // visible ones are counted.
                var switches = HeadlessForms.Run(() => TestApp.All<Switch>(TestApp.Top).Where(Shown).Select(s => s.IsToggled).ToArray());
                Assert.Equal(new[] { true, true }, switches);
                TestApp.PopToMenu();

                // Deleting the keys locally and then signing out and in again leaves the service
                // as the only source. The user names found afterwards therefore came back through
                // the sync.
                keyRing.PhysicalDeleteAllKeyItemsAsync().GetAwaiter().GetResult();
                TestApp.SignOut();
                SignInAndSync(email);
                Assert.Equal(new[] { "operator", "service" },
                    keyRing.GetKeyItemsAsync(false).GetAwaiter().GetResult().SelectMany(k => k.UserInfos).Select(u => u.Username).OrderBy(u => u));
            }
            finally
            {
                // Clears the key ring even on failure, so the two serials do not leak into later
                // tests.
                keyRing.PhysicalDeleteAllKeyItemsAsync().GetAwaiter().GetResult();
                TestApp.SignOut();
                TestApp.PopToMenu();
            }
        }
    }
}
