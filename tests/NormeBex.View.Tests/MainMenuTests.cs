/*
 * Starts the app once for the test run on the headless Forms host and tests its main menu.
 * TestApp's lazy start points JALVAVIO_DATA at a fresh temp folder, starts the cloud service in
 * this process on a free local port, records and answers dialogs, and then bootstraps the app with
 * the service's URLs and the terms of use accepted. The first use of MainMenu pays for all of
 * this. Tests select menu rows, inspect the detail navigation, and in finally put back the account
 * store, the branch environment, the soft labeler and the stack. All the tests share the "App"
 * collection, so xUnit runs them one after another against the same app.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using JalvaVio.App.Host.Headless;
using JalvaVio.App.Host.Start;
using NormeBex.Contracts.MENU.Enums;
using NormeBex.View.View.ALH;
using NormeBex.View.View.MENU;
using NormeBex.View.View.SET;
using NormeBex.View.ViewModel.MENU;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Zalvaren.App.Configurator.View.View;
using Zalvaren.App.Core.AuthenticationProvider;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.SerialNumberSearch.View.View;
using Zalvaren.App.View.Core.ZalvarenControls;
using Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell;
using MenuItem = NormeBex.Contracts.MENU.Models.MenuItem;

namespace NormeBex.View.Tests
{
    /// <summary>
    /// xUnit does not run test classes marked [Collection("App")] in parallel with each other,
    /// which the single app started below requires.
    /// </summary>
    [CollectionDefinition("App")]
    public class AppCollection
    {
    }

    /// <summary>
    /// The app as the host starts it (phone idiom), in the edition whose menu has every row, with the cloud service
    /// replacement running in this process on a free port; the app's files and the service's data are the run's own.
    /// </summary>
    internal static class TestApp
    {
        /// <summary>
        /// Locked both where the handler adds to it and where AlertCount reads it.
        /// </summary>
        private static readonly List<AlertArguments> ShownAlerts = new List<AlertArguments>();

        /// <summary>
        /// Lazy's default mode runs this start at most once, on the first read of MainMenu.
        /// </summary>
        private static readonly Lazy<MainMenuPage> Started = new Lazy<MainMenuPage>(() =>
        {
            // The "N" format gives 32 hex digits, so each run gets its own folder.
            var folder = Path.Combine(Path.GetTempPath(), "NormeBex.View.Tests", Guid.NewGuid().ToString("N"));
            // Settings.DataFolder reads this variable on every access, so the app's files land
            // under the run's "app" folder.
            Environment.SetEnvironmentVariable("JALVAVIO_DATA", Path.Combine(folder, "app"));
            ServiceData = Path.Combine(folder, "service");
            // Port 0 lets the system choose a free port; the real address is read from Urls after
            // the start, and Single expects exactly one.
            var service = JalvaVio.CloudService.Program.Create("http://127.0.0.1:0", ServiceData);
            service.StartAsync().GetAwaiter().GetResult();
            ServiceUrl = service.Urls.Single();
            HeadlessForms.Init();
            // Dialogs are recorded and answered, as a user closes them.
            MessagingCenter.Subscribe<Page, AlertArguments>(ShownAlerts, Page.AlertSignalName, (_, alert) =>
            {
                lock (ShownAlerts)
                {
                    ShownAlerts.Add(alert);
                }

                if (AnswerAlerts)
                    alert.SetResult(alert.Accept != null);
            });
            HeadlessForms.Run(() =>
            {
                // Bootstrap comes first so the configuration can be fetched from Ioc, and the
                // service URLs are set before Start uses them.
                AppStart.Bootstrap();
                var appConfiguration = Ioc.Current.GetInstance<IAppConfiguration>();
                appConfiguration.CurrentBranchConfiguration.ServiceBaseUrl = ServiceUrl;
                appConfiguration.CurrentBranchConfiguration.WebConfiguratorBaseUrl = ServiceUrl + "/configurator/";
                appConfiguration.CurrentBranchConfiguration.OidcConfiguration.Authority = ServiceUrl + "/identity";
                appConfiguration.AreTermsOfUseAccepted = true;
                AppStart.Start();
            });
            HeadlessForms.Drain();
            // The main menu page is taken from Ioc after the start has drained.
            return Ioc.Current.GetInstance<MainMenuPage>();
        });

        public static MainMenuPage MainMenu => Started.Value;

        public static string ServiceUrl { get; private set; }

        /// <summary>
        /// Whether dialogs are answered as a user closes them; a test that answers them itself turns this off.
        /// </summary>
        public static bool AnswerAlerts { get; set; } = true;

        /// <summary>
        /// The service's data folder: what the app sent it.
        /// </summary>
        public static string ServiceData { get; private set; }

        /// <summary>
        /// The number of alerts shown since the start, read under the same lock the handler uses.
        /// </summary>
        public static int AlertCount
        {
            get
            {
                lock (ShownAlerts)
                {
                    return ShownAlerts.Count;
                }
            }
        }

        public static Page Top => HeadlessForms.TopPage;

        /// <summary>
        /// Opens the menu row's page.
        /// </summary>
        public static Page Open(NavigationType row)
        {
            var page = MainMenu;
            // Single throws if the menu has no row for this target, or more than one.
            var item = HeadlessForms.Run(() => Rows(page)).Single(r => r.TargetType == row);
            // Selecting the row navigates; the drain lets the page be pushed before Top is read.
            HeadlessForms.Run(() => MenuList(page).SelectedItem = item);
            HeadlessForms.Drain();
            return Top;
        }

        /// <summary>
        /// Waits, letting the main thread work, until the condition holds there.
        /// </summary>
        public static void Until(Func<bool> condition)
        {
            // Fails with "timed out" after 20 seconds and checks again every 20 ms. The condition
            // runs on the UI side.
            var end = DateTime.Now.AddSeconds(20);
            while (!HeadlessForms.Run(condition))
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(20);
            }

            HeadlessForms.Drain();
        }

        /// <summary>
        /// First throws when the tree has no element of that type.
        /// </summary>
        public static T Find<T>(Element root) => HeadlessForms.Run(() => All<T>(root).First());

        /// <summary>
        /// Filters the same depth-first walk, root first, to elements of type T.
        /// </summary>
        public static IEnumerable<T> All<T>(Element root) =>
            new[] { root }.OfType<T>().Concat(((IElementController)root).LogicalChildren.SelectMany(All<T>));

        public static void Click(Button button)
        {
            HeadlessForms.Run(() => ((IButtonController)button).SendClicked());
            HeadlessForms.Drain();
        }

        public static void TapRow(ListView list, int row)
        {
            // Taps the row by its index in the whole list, with no section given.
            HeadlessForms.Run(() => ((IListViewController)list).NotifyRowTapped(row, null));
            HeadlessForms.Drain();
        }

        public static INavigation Navigation => MainMenu.MainNavigation.DetailNavigation;

        /// <summary>
        /// The menu page's content is a ContentView whose content is the menu list; the cast throws
        /// if the layout differs.
        /// </summary>
        public static BaseListView<MenuItem, NoCustomDataTemplate> MenuList(MainMenuPage page) =>
            (BaseListView<MenuItem, NoCustomDataTemplate>)((ContentView)page.Content).Content;

        /// <summary>
        /// Section headers are left out, so rows are only the selectable entries.
        /// </summary>
        public static MenuItem[] Rows(MainMenuPage page) =>
            MenuList(page).ItemsSource.Cast<MenuItem>().Where(i => i.DataTemplateType != DataTemplateType.Section).ToArray();

        /// <summary>
        /// Back to the main menu alone on the stack, no page shown over it.
        /// </summary>
        public static void PopToMenu()
        {
            HeadlessForms.Run(async () =>
            {
                // Clearing the selection lets a later test select the same row again and have it
                // open.
                MenuList(MainMenu).SelectedItem = null;
                // Modal pages are popped one at a time without animation, and then the detail
                // stack is popped to its root.
                while (Navigation.ModalStack.Count > 0)
                {
                    await Navigation.PopModalAsync(false);
                }

                await Navigation.PopToRootAsync(false);
            });
            HeadlessForms.Drain();
        }

        /// <summary>
        /// The PDF page on top shows the named file, a PDF; its close label takes it away.
        /// </summary>
        public static void ReadAndClosePdf(string fileName)
        {
            // Waits until the last modal page is a NavigationPage showing a PDF page; the as cast
            // gives null while it is not.
            Until(() => (Application.Current.MainPage.Navigation.ModalStack.LastOrDefault() as NavigationPage)?.CurrentPage is PdfDisplayPage);
            var pdf = HeadlessForms.Run(() => (PdfDisplayPage)((NavigationPage)Application.Current.MainPage.Navigation.ModalStack.Last()).CurrentPage);
            var file = ((PdfDisplayViewModel)pdf.BindingContext).FileUri;
            Assert.Equal(fileName, Path.GetFileName(file));
            // "%PDF-" is the header every PDF file starts with.
            Assert.StartsWith("%PDF-", File.ReadAllText(file));

            Tap(HeadlessForms.Run(() => pdf.FindByName<Xamarin.Forms.View>("CloseButton")));
            // After the tap, the PDF page must no longer be among the shown pages.
            Assert.DoesNotContain(pdf, HeadlessForms.ShownPages);
        }

        /// <summary>
        /// Signs out as the account page does: both account stores cleared.
        /// </summary>
        public static void SignOut()
        {
            HeadlessForms.Run(() =>
            {
                var accountStore = Ioc.Current.GetInstance<IAccountStoreManager>();
                // Firing the account change after clearing makes the menu reload as a guest's.
                accountStore.Clear();
                accountStore.FireAccountChangedEvent();
            });
            HeadlessForms.Drain();
        }

        public static void Tap(Xamarin.Forms.View view)
        {
            var recognizer = view.GestureRecognizers.OfType<TapGestureRecognizer>().Single();
            // SendTapped is looked up with public and non-public instance flags and is given the
            // view as its argument.
            var sendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            HeadlessForms.Run(() => sendTapped.Invoke(recognizer, new object[] { view }));
            HeadlessForms.Drain();
        }
    }

    [Collection("App")]
    public class MainMenuTests
    {
        [Fact]
        public void Menu_lists_the_guest_rows_and_after_sign_in_the_account_row()
        {
            var page = TestApp.MainMenu;
            var accountStore = Ioc.Current.GetInstance<IAccountStoreManager>();

            // The phone idiom (the host's default) shows the alignment help row too.
            var rows = HeadlessForms.Run(() => TestApp.Rows(page));
            var guestRows = rows.Select(r => r.TargetType).ToArray();
            // The exact guest rows, in menu order.
            Assert.Equal(new[]
            {
                NavigationType.WelcomeGuest, NavigationType.Diagnostics, NavigationType.AlignmentHelp, NavigationType.NfcSensorActivation,
                NavigationType.Configurator, NavigationType.SerialNumber, NavigationType.Contact
            }, guestRows);
            // The shipped text tables are empty: each text shows as its id.
            Assert.Equal("?KopfL_sId_180410_112102?", rows.Single(r => r.TargetType == NavigationType.Diagnostics).Title);

            try
            {
                HeadlessForms.Run(() =>
                {
                    // Credentials valid for one hour, an e-mail and a known device, followed by
                    // the change event, make the menu reload with the signed-in welcome row.
                    accountStore.SetAccountCredentials(ClientCredentials.Create("token", DateTime.Now.AddHours(1), "refresh"));
                    accountStore.SetAccountEmail("someone@example.com");
                    accountStore.MarkDeviceAsKnown();
                    accountStore.FireAccountChangedEvent();
                });
                HeadlessForms.Drain();

                // The signed-in welcome row comes first and shows the account's e-mail as its
                // subtitle.
                var welcome = HeadlessForms.Run(() => TestApp.Rows(page)).First();
                Assert.Equal(NavigationType.WelcomeLoggedIn, welcome.TargetType);
                Assert.Equal("someone@example.com", welcome.SubTitle);
            }
            finally
            {
                HeadlessForms.Run(() =>
                {
                    // Clearing the account store and firing the change event puts the guest menu
                    // back for later tests.
                    accountStore.Clear();
                    accountStore.FireAccountChangedEvent();
                });
                HeadlessForms.Drain();
            }
        }

        [Fact]
        public void In_the_soft_labeler_edition_the_contact_row_shows_the_selected_labelers_data()
        {
            var page = TestApp.MainMenu;
            var branch = Ioc.Current.GetInstance<IAppConfiguration>().CurrentBranchConfiguration;
            var contact = HeadlessForms.Run(() => TestApp.Rows(page)).Single(r => r.TargetType == NavigationType.Contact);
            try
            {
                branch.EnvironmentType = EnvironmentType.SoftLabeler;
                // Two labelers with different data, so each pass checks that the page shows the
                // labeler selected now and not the earlier one.
                foreach (var code in new[] { "1", "2" })
                {
                    var labeler = new SoftLabelerData { IdentifierCode = code, ContactPhone = "+00 " + code, ContactEmail = code + "@labeler.example", WebSiteUrl = "https://" + code + ".labeler.example" };
                    HeadlessForms.Run(() => branch.SelectedSoftLabeler = labeler);
                    // PopToMenu at the end of each pass clears the selection, so selecting the
                    // same row again opens the page again.
                    HeadlessForms.Run(() => TestApp.MenuList(page).SelectedItem = contact);
                    HeadlessForms.Drain();

                    var viewModel = (PrivateLabelerContactViewModel)HeadlessForms.Run(() => Assert.IsType<PrivateLabelerContactPage>(TestApp.Navigation.NavigationStack.Last()).BindingContext);
                    // Waits for three entries, which must be the phone, the e-mail and the web
                    // site, in that order.
                    TestApp.Until(() => viewModel.MenuItems.Count == 3);
                    Assert.Equal(new[] { labeler.ContactPhone, labeler.ContactEmail, labeler.WebSiteUrl }, HeadlessForms.Run(() => viewModel.MenuItems.Select(i => i.Title).ToArray()));
                    TestApp.PopToMenu();
                }
            }
            finally
            {
                // Puts back the branch's environment type and clears the labeler for later tests.
                branch.EnvironmentType = EnvironmentType.Coyote;
                HeadlessForms.Run(() => branch.SelectedSoftLabeler = null);
                TestApp.PopToMenu();
            }
        }

        [Fact]
        public void Rows_that_a_reload_of_the_menu_replaced_no_longer_follow_the_soft_labeler()
        {
            var page = TestApp.MainMenu;
            var branch = Ioc.Current.GetInstance<IAppConfiguration>().CurrentBranchConfiguration;
            var accountStore = Ioc.Current.GetInstance<IAccountStoreManager>();
            // The rows and their glyph colours before the reload, kept to compare afterwards.
            var replaced = HeadlessForms.Run(() => TestApp.Rows(page));
            var colours = replaced.Select(r => r.GlyphColor).ToArray();
            try
            {
                // An account change reloads the menu: new rows take the place of the old ones.
                HeadlessForms.Run(() => accountStore.FireAccountChangedEvent());
                HeadlessForms.Drain();
                // The reload replaced the rows, so the first old row is no longer among them.
                Assert.DoesNotContain(replaced[0], HeadlessForms.Run(() => TestApp.Rows(page)));

                // A soft labeler's colour, which the rows shown take.
                branch.EnvironmentType = EnvironmentType.SoftLabeler;
                HeadlessForms.Run(() => branch.SelectedSoftLabeler = new SoftLabelerData { IdentifierCode = "1", VisualElementsColor = "#123456" });
                // The new first row takes the labeler's colour, while the replaced rows keep the
                // colours they had.
                Assert.Equal(Color.FromHex("#123456"), HeadlessForms.Run(() => TestApp.Rows(page)[0].GlyphColor));
                Assert.Equal(colours, replaced.Select(r => r.GlyphColor));
            }
            finally
            {
                // Puts back the environment and the labeler, and reloads the menu so its rows stop
                // following the labeler.
                branch.EnvironmentType = EnvironmentType.Coyote;
                HeadlessForms.Run(() =>
                {
                    branch.SelectedSoftLabeler = null;
                    accountStore.FireAccountChangedEvent();
                });
                HeadlessForms.Drain();
            }
        }

        /// <summary>
        /// Each row with the name of the page type it must open. Contact is given as text, and null
        /// means the page is checked by identity instead.
        /// </summary>
        [Theory]
        [InlineData(NavigationType.WelcomeGuest, nameof(LoginView))]
        [InlineData(NavigationType.AlignmentHelp, nameof(AlignmentHelpSettingsView))]
        [InlineData(NavigationType.NfcSensorActivation, nameof(NfcSensorActivationPage))]
        [InlineData(NavigationType.Configurator, nameof(ConfiguratorView))]
        [InlineData(NavigationType.SerialNumber, nameof(SerialNumberSearchView))]
        [InlineData(NavigationType.Contact, "ContactPage")]
        [InlineData(NavigationType.Diagnostics, null)]
        public void Each_row_opens_its_page(NavigationType row, string pageName)
        {
            var page = TestApp.MainMenu;
            var item = HeadlessForms.Run(() => TestApp.Rows(page)).Single(r => r.TargetType == row);

            try
            {
                HeadlessForms.Run(() => TestApp.MenuList(page).SelectedItem = item);
                HeadlessForms.Drain();

                // The opened page is the last one on the detail navigation stack.
                var top = HeadlessForms.Run(() => TestApp.Navigation.NavigationStack.Last());
                if (pageName != null)
                {
                    Assert.Equal(pageName, top.GetType().Name);
                }
                else
                {
                    // The diagnostics row opens the device scan page of the parametrization.
                    Assert.Same(page.DeviceScanPageBase.DeviceScanPage, top);
                }
            }
            finally
            {
                // In finally, so the next case starts from the menu even after a failed assertion.
                TestApp.PopToMenu();
            }
        }

        [Fact]
        public void Nfc_sensor_activation_shows_the_serial_number_and_device_name_of_the_tag_read_and_fails_on_a_tag_without_one()
        {
            // The tag that the host's reader stand-in reads: "<device name> <serial number>".
            var activation = ReadTag("NORMEBEX 21 43210987");
            // Only labels that are shown are read: Shown skips hidden views together with
            // everything inside them.
            var texts = HeadlessForms.Run(() => Shown(activation).OfType<Label>().Select(l => l.Text).ToArray());
            Assert.True(((NfcSensorActivationViewModel)activation.BindingContext).IsSuccess);
            Assert.Contains("43210987", texts);
            Assert.Contains("NORMEBEX 21", texts);

            // A tag without the device-name-and-serial-number form ends without success and with
            // no device name.
            var failed = (NfcSensorActivationViewModel)ReadTag("blank tag").BindingContext;
            Assert.False(failed.IsSuccess);
            Assert.Null(failed.DeviceName);
        }

        // Opens the NFC sensor activation row with the tag given to the host's reader, until the page shows its result, and back.
        private static NfcSensorActivationPage ReadTag(string tag)
        {
            var page = TestApp.MainMenu;
            var item = HeadlessForms.Run(() => TestApp.Rows(page)).Single(r => r.TargetType == NavigationType.NfcSensorActivation);
            // Set before the row is selected, so the reader sees this tag when the page opens.
            Environment.SetEnvironmentVariable("JALVAVIO_NFC_TAG", tag);
            try
            {
                HeadlessForms.Run(() => TestApp.MenuList(page).SelectedItem = item);
                var activation = HeadlessForms.Run(() => (NfcSensorActivationPage)TestApp.Navigation.NavigationStack.Last());
                // Waits until the page shows its result view, then returns the page, whose view
                // model the caller still reads after the pop.
                TestApp.Until(() => ((NfcSensorActivationViewModel)activation.BindingContext).ResultViewIsVisible);
                return activation;
            }
            finally
            {
                // Cleared and popped in finally, so a timeout in the wait still leaves no tag set
                // and the menu on top.
                Environment.SetEnvironmentVariable("JALVAVIO_NFC_TAG", null);
                TestApp.PopToMenu();
            }
        }

        // The views of an element that are visible, with all the views around them.
        private static System.Collections.Generic.IEnumerable<Element> Shown(Element element) =>
            element is VisualElement visual && !visual.IsVisible ? Enumerable.Empty<Element>()
                : new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Shown));
    }
}
