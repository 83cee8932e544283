/*
 * Sets up the app once per test process for the view tests. The setup is a headless Xamarin.Forms
 * host, the registrations the app's bootstraps make, in-memory stores in place of the phone's, the
 * loaded texts, and a local HTTP service whose address replaces the configured service base URL.
 * Start runs under a lock and builds everything only on its first call. On every call it clears
 * the recorded requests and returns the one shared LocalService. Text resolves a text key as the
 * screens do, and Until polls a condition on the main thread. LocalService records each request's
 * path and query and answers queued bodies in order with 200, then 404.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JalvaVio.App.Core;
using JalvaVio.App.Host.Headless;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using Zalvaren.App.Core;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Logging;
using Zalvaren.App.Repository.Proxy;
using Zalvaren.App.SerialNumberSearch.Business;
using Zalvaren.App.SerialNumberSearch.View.ViewModel;
using Zalvaren.App.View.Core;

namespace Zalvaren.App.SerialNumberSearch.View.Tests
{
    /// <summary>
    /// Classes marked with this collection name share one xUnit collection and so do not run in
    /// parallel with each other. This matters because they share the static service, Ioc.Current
    /// and the headless host.
    /// </summary>
    [CollectionDefinition(Name)]
    public class SearchApp
    {
        public const string Name = "App";
        /// <summary>
        /// Serializes Start; a non-null _service doubles as the sign that setup has already run.
        /// </summary>
        private static readonly object Gate = new object();
        private static LocalService _service;

        /// <summary>
        /// Registers what the host and App.Bootstrap register for these screens (memory stores for
        /// the phone's), loads the texts and points the service address at a listener on 127.0.0.1.
        /// </summary>
        public static LocalService Start()
        {
            lock (Gate)
            {
                if (_service == null)
                {
                    HeadlessForms.Init();
                    BootstrapLogging.Register(Ioc.Current);
                    DependencyService.RegisterSingleton<ILocalize>(new Localize());
                    // One store backs both the plain and the secure key value store, so a value
                    // saved through either interface can be read through the other.
                    var store = new MemoryStore();
                    Ioc.Current.RegisterSingle<IKeyValueStore>(store);
                    DependencyService.RegisterSingleton<ISecureKeyValueStore>(store);
                    // The bootstraps run after the stores and ILocalize are registered, in this
                    // order.
                    BootstrapZalvarenAppCore.Setup(Ioc.Current);
                    BootstrapZalvarenAppViewCore.Setup(Ioc.Current);
                    BootstrapJalvaVioCore.Setup(Ioc.Current);
                    BootstrapSerialNumberBusiness.Setup(Ioc.Current);
                    BootstrapZalvarenAppRepositoryProxy.Setup(Ioc.Current);
                    Ioc.Current.Register<SerialNumberDetailViewModel>();
                    Ioc.Current.Register<SerialNumberSearchViewModel>();
                    // As the start does: the shipped text tables are empty, so each text shows as "?id?".
                    TextManager.LoadTextDictionary("EN");
                    _service = new LocalService();
                    // Runs after the bootstraps so the configuration instance exists; whatever
                    // reads ServiceBaseUrl after this targets the local listener.
                    Ioc.Current.GetInstance<IAppConfiguration>().CurrentBranchConfiguration.ServiceBaseUrl = _service.BaseUrl;
                }

                // Clearing on every call gives each test an empty request list; answers still
                // queued from an earlier test stay queued.
                _service.Requests.Clear();
                return _service;
            }
        }

        public static string Text(string key) => Ioc.Current.GetInstance<ILocalizationManager>().GetRessource(key);

        /// <summary>
        /// Waits, letting the main thread work, until the condition holds there.
        /// </summary>
        public static void Until(Func<bool> condition)
        {
            // The 20-second limit is checked between polls, and the assertion fails with "timed
            // out" once it passes.
            var end = DateTime.Now.AddSeconds(20);
            // The condition runs through HeadlessForms.Run so it reads screen state on the main
            // thread; the loop sleeps 20 ms between tries.
            while (!HeadlessForms.Run(condition))
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// English and region US, which reach the search request as
        /// languageCode=en&amp;countryCode=US.
        /// </summary>
        private class Localize : ILocalize
        {
            public string GetSupportedCurrentTwoLetterIsoLanguageName() => "en";
            public string GetSupportedTermsOfUseTwoLetterIsoLanguageName() => "en";
            public string GetSupportedDataProtectionNotesTwoLetterIsoLanguageName() => "en";
            public string GetCurrentTwoLetterIsoLanguageName() => "en";
            public string GetCurrentTwoLetterIsoRegionName() => "US";
            public string ConvertToDeviceLongDateFormat(DateTime inputDateTime) => inputDateTime.ToLongDateString();
            public string ConvertToDeviceTimeFormat(DateTime inputDateTime) => inputDateTime.ToShortTimeString();
        }

        /// <summary>
        /// Secure values are plain entries in the same dictionary. The overload taking properties
        /// keeps only the username, and GetSecureProperties returns null for any key.
        /// </summary>
        private class MemoryStore : IKeyValueStore, ISecureKeyValueStore
        {
            private readonly ConcurrentDictionary<string, object> _values = new ConcurrentDictionary<string, object>();
            public void Save(string key, object value) => _values[key] = value;
            public T Load<T>(string key) => _values.TryGetValue(key, out var value) ? (T)value : default;
            public void Remove(string key) => _values.TryRemove(key, out _);
            public bool Contains(string key) => _values.ContainsKey(key);
            public void SaveSecureValue(string key, string value) => Save(key, value);
            public void SaveSecureValue(string key, string username, IDictionary<string, string> properties) => Save(key, username);
            public string GetSecureValue(string key) => Load<string>(key);
            public IDictionary<string, string> GetSecureProperties(string key) => null;
            public bool RemoveSecureValue(string key) => _values.TryRemove(key, out _);
        }
    }

    /// <summary>
    /// A service on 127.0.0.1 that records each request and answers the queued bodies in turn, then 404.
    /// </summary>
    public sealed class LocalService
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly ConcurrentQueue<string> _answers = new ConcurrentQueue<string>();

        public LocalService()
        {
            // Binding to port 0 makes the OS pick a free loopback port, which is released again so
            // HttpListener can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = $"http://127.0.0.1:{port}";
            // HttpListener prefixes must end with a slash.
            _listener.Prefixes.Add(BaseUrl + "/");
            _listener.Start();
            // The serve loop runs on a pool thread and handles one request at a time, as long as
            // the process lives.
            Task.Run(ServeAsync);
        }

        public string BaseUrl { get; }

        public ConcurrentQueue<string> Requests { get; } = new ConcurrentQueue<string>();

        /// <summary>
        /// Bodies are appended, so answers from several calls add up in order.
        /// </summary>
        public void Answer(params string[] bodies)
        {
            foreach (var body in bodies)
            {
                _answers.Enqueue(body);
            }
        }

        private async Task ServeAsync()
        {
            while (true)
            {
                var context = await _listener.GetContextAsync();
                // Only the path and query are recorded, not the method or body.
                Requests.Enqueue(context.Request.Url.PathAndQuery);
                var found = _answers.TryDequeue(out var body);
                // A queued body always goes out with 200; once the queue is empty, the answer is
                // 404 with an empty body.
                context.Response.StatusCode = found ? 200 : 404;
                context.Response.ContentType = "application/json";
                var bytes = Encoding.UTF8.GetBytes(body ?? string.Empty);
                await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }
    }
}
