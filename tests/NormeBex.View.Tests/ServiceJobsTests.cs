/*
 * Headless tests of three jobs the main menu opens against the service replacement: serial number
 * search, the configurator and the contact page. Each test reads its outcome from files. These are
 * PDFs written to the app data directory, a configuration entry from IConfiguratorManager, or the
 * folder the service writes for a service request. Each ends by returning to the main menu in its
 * finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using JalvaVio.App.Host.Headless;
using NormeBex.Contracts.MENU.Enums;
using NormeBex.Contracts.MENU.Models;
using Xamarin.Forms;
using Zalvaren.App.Configurator.Contracts.Interfaces;
using Zalvaren.App.Configurator.View.View;
using Zalvaren.App.Configurator.View.ViewModel;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.SerialNumberSearch.Contracts.Models;
using Zalvaren.App.SerialNumberSearch.View.View;
using Zalvaren.App.View.Core.ZalvarenControls.Form;
using Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell;

namespace NormeBex.View.Tests
{
    /// <summary>
    /// The jobs that run against the cloud service, from the main menu, with the service replacement answering.
    /// </summary>
    [Collection("App")]
    public class ServiceJobsTests
    {
        [Fact]
        public void Serial_number_search_shows_the_delivered_items_their_documents_and_the_proof_test_where_it_applies()
        {
            try
            {
                var view = (SerialNumberSearchView)TestApp.Open(NavigationType.SerialNumber);
                // Sets the term and runs the search command on the UI thread, then waits for
                // loading to end. It returns the single child of ContentSection, whose type shows
                // which result view was chosen.
                Xamarin.Forms.View Search(string term)
                {
                    HeadlessForms.Run(() =>
                    {
                        view.ViewModel.SearchSerialNumberString = term;
                        view.ViewModel.SearchSerialNumberCommand.Execute(null);
                    });
                    TestApp.Until(() => !view.ViewModel.IsLoading);
                    return HeadlessForms.Run(() => view.FindByName<StackLayout>("ContentSection").Children.Single());
                }

                // One delivered item: its detail at once, with the proof test, as its features hold SIL.
                var detail = Assert.IsType<SerialNumberDetailContentView>(Search("40718263"));
                Assert.True(HeadlessForms.Run(() => detail.FindByName<StackLayout>("ProofTestEntry").IsVisible));
                // Opens the first document row, then the first row on the document details page,
                // and waits for a page whose type name is PdfDisplayPage.
                TestApp.TapRow(detail.FindByName<ListView>("DocumentsList"), 0);
                TestApp.TapRow(((SerialNumberDocumentDetailsPage)TestApp.Top).FindByName<ListView>("DocumentsList"), 0);
                TestApp.Until(() => TestApp.Top.GetType().Name == "PdfDisplayPage");
                // "%PDF" is the header every PDF file starts with.
                Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "40718263_1001.pdf")));
                TestApp.PopToMenu();

                // Two delivered items are listed; an unknown number is told apart by a dialog.
                view = (SerialNumberSearchView)TestApp.Open(NavigationType.SerialNumber);
                Assert.IsType<SerialNumberResultListView>(Search("52093417"));
                Assert.Equal(2, HeadlessForms.Run(() => view.SerialNumberSearchResults.SearchResultList.ItemsSource.Cast<SerialNumberInfo>().Count()));
                // The unknown number is shown by a dialog, so the test waits for the alert count
                // to rise above its earlier value.
                var alerts = TestApp.AlertCount;
                Search("99999999");
                TestApp.Until(() => TestApp.AlertCount > alerts);
            }
            finally
            {
                TestApp.PopToMenu();
            }
        }

        [Fact]
        public void A_configuration_sheet_linked_on_the_configurator_page_is_saved_and_listed()
        {
            try
            {
                var view = (ConfiguratorView)TestApp.Open(NavigationType.Configurator);
                var viewModel = (ConfiguratorViewModel)view.BindingContext;
                // The URL starts as about:blank and is replaced once the configurator address is
                // known.
                TestApp.Until(() => viewModel.ConfiguratorUrl != "about:blank");
                // The page the web view shows, and the first sheet it links to.
                var page = new HttpClient().GetStringAsync(viewModel.ConfiguratorUrl).GetAwaiter().GetResult();
                // Takes the first href ending in "pdf" and resolves it against the page's URL to
                // an absolute address.
                var sheet = new Uri(new Uri(viewModel.ConfiguratorUrl), Regex.Match(page, "href=\"([^\"]+pdf)\"").Groups[1].Value).AbsoluteUri;

                var tapped = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = sheet }, sheet);
                HeadlessForms.Run(() => ((IWebViewController)view.FindByName<WebView>("ConfiguratorWebView")).SendNavigating(tapped));

                // A cancelled navigation shows that the app took over the link instead of letting
                // the web view open it.
                Assert.True(tapped.Cancel);
                var manager = Ioc.Current.GetInstance<IConfiguratorManager>();
                TestApp.Until(() => manager.GetAllConfigurationInfos().Count > 0);
                var saved = manager.GetAllConfigurationInfos().First();
                // The saved entry's ElectronicalId is the file name in the tapped link.
                Assert.EndsWith($"/{saved.ElectronicalId}.pdf", sheet);
                Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, saved.FileName)));
            }
            finally
            {
                TestApp.PopToMenu();
            }
        }

        [Fact]
        public void The_contact_page_lists_the_services_contacts_and_sends_a_service_request_with_its_attachments()
        {
            try
            {
                var list = TestApp.Find<BaseListView<ContactItem, ContactItemType>>(TestApp.Open(NavigationType.Contact));
                ContactItem[] Rows() => ((System.Collections.IEnumerable)list.ItemsSource).Cast<ContactItem>().ToArray();
                TestApp.Until(() => Rows().Length > 1);
                // Rows with a subtitle are taken as the ones carrying a phone number; their keys
                // must include the service, hotline and company phone entries.
                var phones = HeadlessForms.Run(Rows).Where(r => !string.IsNullOrEmpty(r.SubTitle)).Select(r => r.CustomListItemKey).ToArray();
                Assert.Contains(ContactItemType.Service, phones);
                Assert.Contains(ContactItemType.Hotline, phones);
                Assert.Contains(ContactItemType.CompanyPhone, phones);

                // Selecting the CROHotline row opens the service request page.
                HeadlessForms.Run(() => list.SelectedItem = Rows().Single(r => r.CustomListItemKey == ContactItemType.CROHotline));
                TestApp.Until(() => TestApp.Top.GetType().Name == "ServiceRequestPage");
                var form = TestApp.Top;
                HeadlessForms.Run(() =>
                {
                    TestApp.Find<MailInputControl>(form).Control.Text = "pat@example.com";
                    TestApp.Find<TextAreaInputControl>(form).Control.Text = "Reads 0 % with a full tank";
                    var files = TestApp.Find<MediaPickerControl>(form).Files;
                    files.Add(new MediaPickerControl.MediaPickerResult(Encoding.UTF8.GetBytes("photo"), "tank.jpg"));
                    files.Add(new MediaPickerControl.MediaPickerResult(Encoding.UTF8.GetBytes("10:02 0 %"), "levels.csv"));
                });
                var alerts = TestApp.AlertCount;
                // The last button on the form sends the request.
                TestApp.Click(HeadlessForms.Run(() => TestApp.All<Button>(form).Last()));

                // Once the app tells the request is sent, the service holds it.
                TestApp.Until(() => TestApp.AlertCount > alerts);
                // Single assumes the service holds exactly one request folder.
                var held = Directory.GetDirectories(Path.Combine(TestApp.ServiceData, "ServiceRequests")).Single();
                // Sorted so the check does not depend on the order the files were written.
                Assert.Equal(new[] { "levels.csv", "tank.jpg" }, Directory.GetFiles(Path.Combine(held, "Attachments")).Select(Path.GetFileName).OrderBy(n => n));
                using var request = JsonDocument.Parse(File.ReadAllText(Path.Combine(held, "request.json")));
                Assert.Equal("Reads 0 % with a full tank", request.RootElement.GetProperty("Fields").GetProperty("Message").GetString());
            }
            finally
            {
                TestApp.PopToMenu();
            }
        }
    }
}
