using System.Linq;
using JalvaVio.App.Host.Headless;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Zalvaren.App.SerialNumberSearch.View.View;

namespace Zalvaren.App.SerialNumberSearch.View.Tests
{
    [Collection(SearchApp.Name)]
    public class SerialNumberSearchTests
    {
        private readonly LocalService _service = SearchApp.Start();
        private AlertArguments _alert;

        private SerialNumberSearchView Open()
        {
            return HeadlessForms.Run(() =>
            {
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

            SearchApp.Until(() => _alert != null);
            Assert.Equal((SearchApp.Text("AuthorC_sId_171018_112"), SearchApp.Text("AuthorC_sId_171018_111")), (_alert.Title, _alert.Message));
            Assert.Empty(_service.Requests);
            Assert.IsType<SerialNumberHistoryView>(HeadlessForms.Run(() => view.FindByName<StackLayout>("ContentSection").Children.Single()));
        }

        [Fact]
        public void A_search_lists_the_items_found_and_a_tapped_item_opens_its_detail()
        {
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
            Assert.Equal(new[] { "/api/SerialNumbers/12345678?languageCode=en&countryCode=US", "/api/SerialNumbers/12345678/features" },
                         _service.Requests.ToArray());
            var list = view.SerialNumberSearchResults.SearchResultList;
            Assert.Equal(new[] { "KEG 10", "SWING 61" }, HeadlessForms.Run(() => list.ItemsSource.Cast<Contracts.Models.SerialNumberInfo>().Select(i => i.ProductName).ToArray()));

            HeadlessForms.Run(() => ((IListViewController)list).NotifyRowTapped(1, null));

            SearchApp.Until(() => HeadlessForms.TopPage is SerialNumberDetailView);
            var detail = (SerialNumberDetailView)HeadlessForms.TopPage;
            Assert.Equal("SWING 61", detail.Title);
            var content = detail.SerialNumberDetailContent;
            Assert.Equal("Manual", HeadlessForms.Run(() => content.FindByName<ListView>("DocumentsList").ItemsSource.Cast<Contracts.Models.FlatDocument>().Single().DocumentName));
            // The SIL feature of this SWING makes the proof test assistant available.
            Assert.True(HeadlessForms.Run(() => content.FindByName<StackLayout>("ProofTestEntry").IsVisible));
        }
    }
}
