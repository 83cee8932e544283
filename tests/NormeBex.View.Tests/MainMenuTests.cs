using System;
using System.Linq;
using System.Reflection;
using JalvaVio.App.Host.Headless;
using JalvaVio.App.Host.Start;
using NormeBex.Contracts.MENU.Enums;
using NormeBex.View.View.ALH;
using NormeBex.View.View.MENU;
using NormeBex.View.View.SET;
using Xamarin.Forms;
using Zalvaren.App.Configurator.View.View;
using Zalvaren.App.Core.AuthenticationProvider;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.SerialNumberSearch.View.View;
using Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell;
using MenuItem = NormeBex.Contracts.MENU.Models.MenuItem;

namespace NormeBex.View.Tests
{
    [CollectionDefinition("App")]
    public class AppCollection
    {
    }

    /// <summary>
    /// The app as the host starts it (phone idiom), in the edition whose menu has every row.
    /// </summary>
    internal static class TestApp
    {
        private static readonly Lazy<MainMenuPage> Started = new Lazy<MainMenuPage>(() =>
        {
            HeadlessForms.Init();
            HeadlessForms.Run(() =>
            {
                AppStart.Bootstrap();
                var appConfiguration = Ioc.Current.GetInstance<IAppConfiguration>();
                appConfiguration.CurrentBranchConfiguration.EnvironmentType = EnvironmentType.Coyote;
                appConfiguration.AreTermsOfUseAccepted = true;
                AppStart.Start();
            });
            HeadlessForms.Drain();
            return Ioc.Current.GetInstance<MainMenuPage>();
        });

        public static MainMenuPage MainMenu => Started.Value;

        public static INavigation Navigation => MainMenu.MainNavigation.DetailNavigation;

        public static BaseListView<MenuItem, NoCustomDataTemplate> MenuList(MainMenuPage page) =>
            (BaseListView<MenuItem, NoCustomDataTemplate>)((ContentView)page.Content).Content;

        public static MenuItem[] Rows(MainMenuPage page) =>
            MenuList(page).ItemsSource.Cast<MenuItem>().Where(i => i.DataTemplateType != DataTemplateType.Section).ToArray();

        /// <summary>
        /// Back to the main menu alone on the stack.
        /// </summary>
        public static void PopToMenu()
        {
            HeadlessForms.Run(() =>
            {
                MenuList(MainMenu).SelectedItem = null;
                return Navigation.PopToRootAsync(false);
            });
            HeadlessForms.Drain();
        }

        public static void Tap(Xamarin.Forms.View view)
        {
            var recognizer = view.GestureRecognizers.OfType<TapGestureRecognizer>().Single();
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
            var guestRows = HeadlessForms.Run(() => TestApp.Rows(page)).Select(r => r.TargetType).ToArray();
            Assert.Equal(new[]
            {
                NavigationType.WelcomeGuest, NavigationType.Diagnostics, NavigationType.AlignmentHelp, NavigationType.NfcSensorActivation,
                NavigationType.Configurator, NavigationType.SerialNumber, NavigationType.Contact
            }, guestRows);

            try
            {
                HeadlessForms.Run(() =>
                {
                    accountStore.SetAccountCredentials(ClientCredentials.Create("token", DateTime.Now.AddHours(1), "refresh"));
                    accountStore.SetAccountEmail("someone@example.com");
                    accountStore.MarkDeviceAsKnown();
                    accountStore.FireAccountChangedEvent();
                });
                HeadlessForms.Drain();

                var welcome = HeadlessForms.Run(() => TestApp.Rows(page)).First();
                Assert.Equal(NavigationType.WelcomeLoggedIn, welcome.TargetType);
                Assert.Equal("someone@example.com", welcome.SubTitle);
            }
            finally
            {
                HeadlessForms.Run(() =>
                {
                    accountStore.Clear();
                    accountStore.FireAccountChangedEvent();
                });
                HeadlessForms.Drain();
            }
        }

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
                TestApp.PopToMenu();
            }
        }

        [Fact]
        public void Nfc_sensor_activation_shows_the_serial_number_and_device_name_of_the_tag_read()
        {
            var page = TestApp.MainMenu;
            var item = HeadlessForms.Run(() => TestApp.Rows(page)).Single(r => r.TargetType == NavigationType.NfcSensorActivation);
            // The tag that the host's reader stand-in reads: "<device name> <serial number>".
            Environment.SetEnvironmentVariable("JALVAVIO_NFC_TAG", "NORMEBEX 21 43210987");
            try
            {
                HeadlessForms.Run(() => TestApp.MenuList(page).SelectedItem = item);
                var activation = HeadlessForms.Run(() => (NfcSensorActivationPage)TestApp.Navigation.NavigationStack.Last());
                var texts = new string[0];
                for (var i = 0; i < 100 && !texts.Contains("43210987"); i++)
                {
                    System.Threading.Thread.Sleep(50);
                    HeadlessForms.Drain();
                    texts = HeadlessForms.Run(() => Shown(activation).OfType<Label>().Select(l => l.Text).ToArray());
                }

                Assert.Contains("43210987", texts);
                Assert.Contains("NORMEBEX 21", texts);
            }
            finally
            {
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
