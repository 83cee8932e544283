/*
 * Drives three repositories of the service proxy against a local HTTP service whose answers each
 * test queues as a status and body per expected call, in call order. Each test builds its
 * repository with a proxy factory from that service, makes the calls and then checks two things:
 * the request the repository sent, read back by index (method, path with query, body, content
 * type), and how the repository turned each answer into a result or an exception. xUnit builds the
 * class anew for each test, so every test gets its own service, which Dispose shuts down
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Framework.Http.Contract;
using Newtonsoft.Json.Linq;
using Zalvaren.App.Repository.Proxy.NormeBexService;
using Zalvaren.App.Repository.Proxy.NormeBexService.ServiceRequestProxy;

namespace Zalvaren.App.Repository.Proxy.Tests
{
    public class ProxyTests : IDisposable
    {
        /// <summary>
        /// One service per test instance, so queued answers and recorded requests never carry over
        /// from one test to the next.
        /// </summary>
        private readonly LocalService _service = new LocalService();
        private readonly LoggerFactory _loggerFactory = new LoggerFactory();

        public void Dispose() => _service.Dispose();

        [Fact]
        public async Task SerialNumberSearch_AsksForTheNumberInTheUserLanguage_AndMapsTheAnswer()
        {
            // Two answers are consumed in call order. The first carries one product with a
            // document tree. The second has an empty SerialNumberInfos list, which the repository
            // turns into null, as the last assertion shows.
            _service.Answer((200, @"{""Item"":{""SerialNumber"":12345678,""SerialNumberInfos"":[{""ProductName"":""SWING 61"",""ProductId"":7,
                                  ""Documents"":[{""DocumentType"":""BA"",""Documents"":[{""DocumentName"":""Manual"",
                                  ""DocumentLanguages"":[{""DocumentId"":""42"",""DocumentLanguageIso"":""de"",""FileType"":""pdf""}]}]}]}]}}"),
                            (200, @"{""Item"":{""SerialNumber"":87654321,""SerialNumberInfos"":[]}}"));
            var repository = new SerialNumberRepository(_loggerFactory.GetLogger<SerialNumberRepository>(), _service.CreateProxyFactory());

            var found = await repository.GetSerialNumberInformationAsync(12345678, "de", "DE");
            var notFound = await repository.GetSerialNumberInformationAsync(87654321, "de", "DE");

            // Only the first request is checked; the language and country arguments travel as the
            // query parameters languageCode and countryCode.
            Assert.Equal(("GET", "/api/SerialNumbers/12345678?languageCode=de&countryCode=DE"),
                         (_service.Requests[0].Method, _service.Requests[0].PathAndQuery));
            Assert.Equal(12345678, found.SerialNumber);
            var info = found.SerialNumberInfos.Single();
            Assert.Equal(("SWING 61", 7), (info.ProductName, info.ProductId));
            Assert.Equal("42", info.Documents.Single().Documents.Single().DocumentLanguages.Single().DocumentId);
            Assert.Null(notFound);
        }

        [Fact]
        public async Task RegisterAccount_PostsTheAccount_AndARefusalReachesTheCaller()
        {
            // The first registration gets 200 with an empty body and returns normally; the second
            // gets 400 and must surface as HttpUnsuccessfulResponseException carrying that status.
            _service.Answer((200, ""), (400, @"{""Message"":""exists""}"));
            var repository = new AccountRepository(_service.CreateProxyFactory(), _loggerFactory.GetLogger<AccountRepository>());
            // A local function, so the same call can run once awaited and once inside
            // Assert.ThrowsAsync. The arguments are positional: 49 is the value that lands in
            // Address.CountryId and "Phone" in Device.DeviceName, as the body checks show.
            Task Register() => repository.RegisterAccountAsync(1, "jane@example.com", "Dr.", "", "Jane", "Doe", 2, 3, "Town", 4,
                                                               "Org", "secret", "0123", "12345", "Main St 1", "BW", 49,
                                                               Guid.Empty, "Phone", "Europe/Berlin");

            await Register();
            var exception = await Assert.ThrowsAsync<HttpUnsuccessfulResponseException>(Register);

            Assert.Equal(("POST", "/api/Accounts/register"), (_service.Requests[0].Method, _service.Requests[0].PathAndQuery));
            // The flat argument list goes out as nested JSON with Account, Address and Device
            // sections.
            var body = JObject.Parse(_service.Requests[0].Body);
            Assert.Equal("jane@example.com", (string)body["Account"]["Email"]);
            Assert.Equal(49, (int)body["Address"]["CountryId"]);
            Assert.Equal("Phone", (string)body["Device"]["DeviceName"]);
            Assert.Equal(400, exception.StatusCode);
        }

        [Fact]
        public async Task AnonymousServiceRequest_PostsFieldsAndAttachmentsAsOneForm()
        {
            // The 200 is for the first call; the 500 is consumed by the second call at the end of
            // the test.
            _service.Answer((200, ""), (500, ""));
            var repository = new ServiceRequestRepository(_loggerFactory.GetLogger<ServiceRequestRepository>(), _service.CreateProxyFactory());

            await repository.CreateServiceRequestUnauthorizedAsync(
                new ServiceRequestRequest { CustomerMailAddress = "jane@example.com", Message = "Level reads 0", CountryCode = "DE", LanguageCode = "de" },
                new List<Attachment> { new Attachment { FileName = "log.txt", FileContent = Encoding.UTF8.GetBytes("line 1") } });

            // Single holds at this point because only the first call has run, so fields and the
            // attachment went out as one request.
            var request = _service.Requests.Single();
            Assert.Equal(("POST", "/api/ServiceRequests/anonymous"), (request.Method, request.PathAndQuery));
            Assert.StartsWith("multipart/form-data", request.ContentType);
            // Each set property becomes a form part named after it, with the value after the blank
            // line; unset properties such as SerialNumber are left out of the form.
            Assert.Contains("name=Message\r\n\r\nLevel reads 0", request.Body);
            // The attachment is a part named Attachments that carries its file name.
            Assert.Contains("name=Attachments; filename=log.txt", request.Body);
            Assert.DoesNotContain("name=SerialNumber", request.Body);

            // A refused request reaches the caller, which then keeps the form open.
            await Assert.ThrowsAsync<System.Net.Http.HttpRequestException>(() => repository.CreateServiceRequestUnauthorizedAsync(
                new ServiceRequestRequest { Message = "Level reads 0" }, new List<Attachment>()));
        }
    }
}
