// Stands in for the Xamarin.Forms Android platform services: main-thread queue, timers, named sizes, hashes, no screen.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalvaVio.App.Host.Headless
{
    public sealed class HeadlessPlatformServices : IPlatformServices
    {
        static readonly HttpClient Http = new HttpClient();
        readonly MainThread _mainThread;

        public HeadlessPlatformServices(MainThread mainThread) => _mainThread = mainThread;

        public bool IsInvokeRequired => !_mainThread.IsCurrent;

        // The host stands in for the Android head, so the Forms code takes its Android branches.
        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _mainThread.Post(action);

        public Ticker CreateTicker() => new HeadlessTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var builder = new StringBuilder();
                foreach (var b in md5.ComputeHash(Encoding.UTF8.GetBytes(input)))
                    builder.Append(b.ToString("x2"));
                return builder.ToString();
            }
        }

        // Font sizes of the Android platform (sp).
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Http.GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage();

        // There is no browser to open: the request is only reported.
        public void OpenUriAction(Uri uri) => Console.Error.WriteLine("Open uri: " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _mainThread.Post(() =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    timer.Dispose();
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => HeadlessForms.Quit();

        // Nothing is drawn: a view measures as the size it requests, a label's or button's text at least at an average glyph
        // width of 0.55 em, on lines of 1.2 em that wrap at the width given.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            var (text, em) = view is Label label ? (label.Text, label.FontSize) : view is Button button ? (button.Text, button.FontSize) : (null, 0);
            var textWidth = (text?.Length ?? 0) * em * 0.55;
            var width = Math.Min(textWidth, widthConstraint);
            var height = width > 0 ? Math.Ceiling(textWidth / width) * em * 1.2 : 0;
            return new SizeRequest(new Size(Math.Max(view.WidthRequest, width), Math.Max(view.HeightRequest, height)));
        }
    }
}
