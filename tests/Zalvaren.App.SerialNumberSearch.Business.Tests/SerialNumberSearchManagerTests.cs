/*
 * Runs the serial number search manager over the real serial number repository and a local HTTP
 * service. The tests check how a service answer becomes a search result, which result type each
 * failure yields and what ends up in the search history. The constructor registers the repository,
 * an in-memory key value store and a file manager in the global Ioc container. This happens before
 * the manager is built, since the manager itself takes only a localizer and a logger. The tests
 * then just queue answers and call SearchSerialNumberAsync. The local ILocalize fixes language
 * "de" and region "DE", which show up in the request query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Repository.Proxy.NormeBexService;
using Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces;
using Zalvaren.App.Repository.Proxy.Tests;
using Zalvaren.App.SerialNumberSearch.Contracts.Enums;
using Zalvaren.App.View.Core.Helpers;

namespace Zalvaren.App.SerialNumberSearch.Business.Tests
{
    public class SerialNumberSearchManagerTests : IDisposable
    {
        private readonly LocalService _service = new LocalService();
        private readonly SerialNumberSearchManager _manager;

        public SerialNumberSearchManagerTests()
        {
            var loggerFactory = new LoggerFactory();
            // The repository gets its proxy factory from this instance's service, so the requests
            // it makes are recorded in _service.
            var repository = new SerialNumberRepository(loggerFactory.GetLogger<SerialNumberRepository>(), _service.CreateProxyFactory());
            var store = new KeyValueStore();
            // Registered as factories returning this instance's objects into Ioc.Current, the
            // process-wide container every test shares.
            Ioc.Current.RegisterSingle<ISerialNumberRepository>(() => repository);
            Ioc.Current.RegisterSingle<IKeyValueStore>(() => store);
            // Every call on this file manager throws NotSupportedException, so a search that
            // touched files would fail the test.
            Ioc.Current.RegisterSingle<IFileManager>(() => DispatchProxy.Create<IFileManager, Unused>());
            _manager = new SerialNumberSearchManager(new Localize(), loggerFactory.GetLogger<SerialNumberSearchManager>());
        }

        public void Dispose() => _service.Dispose();

        [Fact]
        public async Task Search_MapsTheServiceAnswerIntoTheResult_AndRemembersIt()
        {
            // Each unusual field feeds an assertion below: HasSilReplacementFile true, an empty
            // FeatureModelCode, and two languages (42 de, 43 en) for the one Manual document.
            _service.Answer((200, @"{""Item"":{""SerialNumber"":12345678,""SerialNumberInfos"":[{""ProductName"":""SWING 61"",""ProductId"":7,
                ""HasSilReplacementFile"":true,""Certificates"":[{""CertificateId"":""c1"",""CertificateType"":""Test Cert."",""CertificateLanguageIso"":""de""}],
                ""ProductFeatures"":{""ProductFeatureTitle"":""Features"",""Features"":[{""FeatureTitle"":""Output"",""FeatureModelCode"":"""",""FeatureValue"":""4-20 mA""}]},
                ""TestData"":{""OrderId"":9,""SoftwareVersion"":""1.2""},
                ""Documents"":[{""DocumentType"":""BA"",""Documents"":[{""DocumentName"":""Manual"",""DocumentLanguages"":[
                    {""DocumentId"":""42"",""DocumentLanguageIso"":""de"",""FileType"":""pdf""},{""DocumentId"":""43"",""DocumentLanguageIso"":""en"",""FileType"":""pdf""}]}]}]}]}}"));

            // The term is passed as a string; the request path shows it sent as 12345678 with
            // languageCode=de and countryCode=DE.
            var result = await _manager.SearchSerialNumberAsync("12345678");

            Assert.Equal("/api/SerialNumbers/12345678?languageCode=de&countryCode=DE", _service.Requests.Single().PathAndQuery);
            Assert.Equal(ResultTypeEnum.Success, result.ResultType);
            Assert.Equal("12345678", result.SerialNumberModel.SerialNumber);
            var info = result.SerialNumberModel.SerialNumberInfos.Single();
            // ProductType is not in the answer; the manager derives it, here Swing. The software
            // version is taken from TestData.
            Assert.Equal((ProductTypeEnum.Swing, 7, "1.2"), (info.ProductType, info.ProductId, info.TestData.SoftwareVersion));
            Assert.Equal("Test Cert.", info.Certificates.Single().CertificateType);
            // An empty FeatureModelCode gives a feature whose code is hidden.
            Assert.False(info.ProductFeatures.Features.Single().IsFeatureCodeVisible);
            Assert.Equal("43", info.Documents.Single().Documents.Single().DocumentLanguages[1].DocumentId);
            // One flat entry per document with its languages, then the SIL replacement file.
            Assert.Equal(new[] { ("BA", 2), ("SIL", 1) }, info.FlatDocuments.Select(d => (d.DocumentType, d.FlatDocumentDetails.Count)));
            // A successful search leaves exactly one history item, holding the entered number and
            // the product name.
            Assert.Equal(("12345678", "SWING 61"), _manager.GetHistoryItems().Select(h => (h.SerialNumber, h.ProductName)).Single());
        }

        [Fact]
        public async Task Search_ForAnUnknownNumber_OrWhenTheServiceFails_GivesNoModelAndNoHistory()
        {
            // Only two answers are queued: the empty result for "1" and the 500 for "2". "no
            // number" gets none because it never reaches the service.
            _service.Answer((200, @"{""Item"":{""SerialNumber"":1,""SerialNumberInfos"":[]}}"), (500, ""));

            var notFound = await _manager.SearchSerialNumberAsync("1");
            var failed = await _manager.SearchSerialNumberAsync("2");
            var invalid = await _manager.SearchSerialNumberAsync("no number");

            // An empty SerialNumberInfos list maps to ServerNotReachable, a 500 to ServerError and
            // a non-numeric term to UndefinedError; none of them yields a model.
            Assert.Equal((ResultTypeEnum.ServerNotReachable, null), (notFound.ResultType, notFound.SerialNumberModel));
            Assert.Equal((ResultTypeEnum.ServerError, null), (failed.ResultType, failed.SerialNumberModel));
            Assert.Equal(ResultTypeEnum.UndefinedError, invalid.ResultType);
            // Two requests for three searches confirms that the non-numeric term was rejected
            // before any call.
            Assert.Equal(2, _service.Requests.Count);
            // None of the three outcomes adds to the history.
            Assert.Empty(_manager.GetHistoryItems());
        }

        /// <summary>
        /// Only the two current-culture getters return values; the others throw
        /// NotSupportedException, so an unexpected use shows up as a test failure.
        /// </summary>
        private class Localize : ILocalize
        {
            public string GetCurrentTwoLetterIsoLanguageName() => "de";
            public string GetCurrentTwoLetterIsoRegionName() => "DE";
            public string GetSupportedCurrentTwoLetterIsoLanguageName() => throw new NotSupportedException();
            public string GetSupportedTermsOfUseTwoLetterIsoLanguageName() => throw new NotSupportedException();
            public string GetSupportedDataProtectionNotesTwoLetterIsoLanguageName() => throw new NotSupportedException();
            public string ConvertToDeviceLongDateFormat(DateTime inputDateTime) => throw new NotSupportedException();
            public string ConvertToDeviceTimeFormat(DateTime inputDateTime) => throw new NotSupportedException();
        }

        /// <summary>
        /// Dictionary-backed store. Load returns default for a missing key, and the cast to T
        /// throws if the saved value has another type.
        /// </summary>
        private class KeyValueStore : IKeyValueStore
        {
            private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
            public void Save(string key, object value) => _values[key] = value;
            public T Load<T>(string key) => _values.TryGetValue(key, out var value) ? (T)value : default;
            public void Remove(string key) => _values.Remove(key);
            public bool Contains(string key) => _values.ContainsKey(key);
        }

        /// <summary>The search touches no file.</summary>
        public class Unused : DispatchProxy
        {
            /// <summary>
            /// Every method called through the proxy lands here and throws.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args) => throw new NotSupportedException();
        }
    }
}
