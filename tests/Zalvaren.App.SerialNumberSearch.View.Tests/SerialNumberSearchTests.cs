/*
 * Drives the serial number search screen in the headless host against SearchApp's local service.
 * It covers an empty search, a search that lists results and opens a detail page, and cancelling
 * one of two overlapping document downloads in the detail view model. Open subscribes to the
 * "Xamarin.SendAlert" message that page alerts send, so any alert lands in _alert, and then starts
 * an Application around a new search view. Screen reads and commands go through HeadlessForms.Run,
 * and SearchApp.Until waits for asynchronous outcomes. The download test uses its own manager,
 * whose downloads are pending tasks the test completes by hand.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JalvaVio.App.Host.Headless;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Zalvaren.App.SerialNumberSearch.Contracts.DataObjects;
using Zalvaren.App.SerialNumberSearch.Contracts.Interfaces;
using Zalvaren.App.SerialNumberSearch.Contracts.Models;
using Zalvaren.App.SerialNumberSearch.View.View;
using Zalvaren.App.SerialNumberSearch.View.ViewModel;

namespace Zalvaren.App.SerialNumberSearch.View.Tests
{
    [Collection(SearchApp.Name)]
    public class SerialNumberSearchTests
    {
        /// <summary>
        /// Each test instance calls Start, which clears the shared request list before the test
        /// runs.
        /// </summary>
        private readonly LocalService _service = SearchApp.Start();
        private AlertArguments _alert;

        private SerialNumberSearchView Open()
        {
            return HeadlessForms.Run(() =>
            {
                // Subscribed with the test instance as subscriber; only the last alert received is
                // kept.
                MessagingCenter.Subscribe<Page, AlertArguments>(this, "Xamarin.SendAlert", (page, alert) => _alert = alert);
                var view = new SerialNumberSearchView();
                var app = new Application { MainPage = new NavigationPage(view) };
                HeadlessForms.Start(app);
                return view;
            });
        }

        [Fact]
        public void An_empty_search_tells_the_search_term_is_invalid_and_asks_the_service_nothing()
        {
            var view = Open();

            HeadlessForms.Run(() => view.ViewModel.SearchSerialNumberCommand.Execute(null));

            // The alert comes asynchronously, so the test waits for it before checking the title
            // and message texts.
            SearchApp.Until(() => _alert != null);
            Assert.Equal((SearchApp.Text("AuthorC_sId_171018_112"), SearchApp.Text("AuthorC_sId_171018_111")), (_alert.Title, _alert.Message));
            Assert.Empty(_service.Requests);
            // The history view is still the only content, so the empty search changed nothing on
            // screen.
            Assert.IsType<SerialNumberHistoryView>(HeadlessForms.Run(() => view.FindByName<StackLayout>("ContentSection").Children.Single()));
        }

        [Fact]
        public void A_search_lists_the_items_found_and_a_tapped_item_opens_its_detail()
        {
            // Two bodies for the two requests the search makes in order: first the serial number
            // lookup, then the features of that number. The second product carries the one
            // document the detail shows.
            _service.Answer(@"{""Item"":{""SerialNumber"":12345678,""SerialNumberInfos"":[
                    {""ProductName"":""KEG 10"",""ProductId"":3,""Certificates"":[],""Documents"":[]},
                    {""ProductName"":""SWING 61"",""ProductId"":7,""OrderCode"":""SW61-AB"",""Certificates"":[],
                     ""Documents"":[{""DocumentType"":""BA"",""Documents"":[{""DocumentName"":""Manual"",""DocumentLanguages"":[{""DocumentId"":""42"",""DocumentLanguageIso"":""en"",""FileType"":""pdf""}]}]}]}]}}",
                            @"{""List"":[{""FeatureId"":1,""FeatureLabel"":""SIL"",""FeatureValue"":""1""}]}");
            var view = Open();

            HeadlessForms.Run(() =>
            {
                view.ViewModel.SearchSerialNumberString = "12345678";
                view.ViewModel.SearchSerialNumberCommand.Execute(null);
            });

            SearchApp.Until(() => view.FindByName<StackLayout>("ContentSection").Children.SingleOrDefault() is SerialNumberResultListView);
            // The features request follows the lookup; both go to the same serial number.
            Assert.Equal(new[] { "/api/SerialNumbers/12345678?languageCode=en&countryCode=US", "/api/SerialNumbers/12345678/features" },
                         _service.Requests.ToArray());
            var list = view.SerialNumberSearchResults.SearchResultList;
            Assert.Equal(new[] { "KEG 10", "SWING 61" }, HeadlessForms.Run(() => list.ItemsSource.Cast<Contracts.Models.SerialNumberInfo>().Select(i => i.ProductName).ToArray()));

            // Tapping row 1 picks the second item, SWING 61.
            HeadlessForms.Run(() => ((IListViewController)list).NotifyRowTapped(1, null));

            SearchApp.Until(() => HeadlessForms.TopPage is SerialNumberDetailView);
            var detail = (SerialNumberDetailView)HeadlessForms.TopPage;
            Assert.Equal("SWING 61", detail.Title);
            var content = detail.SerialNumberDetailContent;
            Assert.Equal("Manual", HeadlessForms.Run(() => content.FindByName<ListView>("DocumentsList").ItemsSource.Cast<Contracts.Models.FlatDocument>().Single().DocumentName));
            // The SIL feature of this SWING makes the proof test assistant available.
            Assert.True(HeadlessForms.Run(() => content.FindByName<StackLayout>("ProofTestEntry").IsVisible));
        }

        [Fact]
        public async Task Cancel_stops_the_newer_of_two_overlapping_downloads()
        {
            var downloads = new Downloads();
            // The view model gets the hand-made manager directly, so downloads never reach the
            // service.
            var viewModel = new SerialNumberDetailViewModel(downloads) { IsDownloading = true };
            string first = "", second = "";
            var a = viewModel.DownloadDocumentAsync("BA", "Manual", "1", "12345678", 7, path => first = path);
            var b = viewModel.DownloadDocumentAsync("BA", "Manual", "2", "12345678", 7, path => second = path);
            // Waits up to 5 seconds until both downloads have asked the manager for their file.
            Assert.True(SpinWait.SpinUntil(() => downloads.Files.Count == 2, 5000));

            // Completing the first download hands its path to the first callback, which receives
            // "/data/1.pdf".
            downloads.Files["1"].SetResult(new Uri("file:///data/1.pdf"));
            await a;
            // Cancel while the second download is still pending: its callback receives null,
            // turning second from "" into null, and b still completes.
            viewModel.DownloadCancelCommand.Execute(null);
            await b;

            Assert.Equal(("/data/1.pdf", null), (first, second));
        }

        /// <summary>
        /// Each document id gets one pending TaskCompletionSource, created on first request and
        /// completed only by the test; every other member throws.
        /// </summary>
        private class Downloads : ISerialNumberSearchManager
        {
            public ConcurrentDictionary<string, TaskCompletionSource<Uri>> Files { get; } = new ConcurrentDictionary<string, TaskCompletionSource<Uri>>();
            public Task<Uri> DownloadDocumentAsync(string documentType, string documentName, string documentId, string serialNumber, int? productId) =>
                Files.GetOrAdd(documentId, _ => new TaskCompletionSource<Uri>()).Task;
            public Task<Uri> DownloadCertificateAsync(Tools.Service.Contract.SerialNumber.ToolsSerialNumberCertificate certificateItem, string serialNumber) => throw new NotSupportedException();
            public Task<SerialNumberSearchResult> SearchSerialNumberAsync(string serialNumber) => throw new NotSupportedException();
            public Task<List<SerialNumberFeatureInformation>> GetSerialNumberFeatureInformationAsync(string serialNumber) => throw new NotSupportedException();
            public List<HistoryModel> GetHistoryItems() => throw new NotSupportedException();
        }
    }
}
