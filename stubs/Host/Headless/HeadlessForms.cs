// Stands in for Forms.Init of the Android head: sets up Xamarin.Forms with no screen, for the host and for tests.
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalvaVio.App.Host.Headless
{
    public static class HeadlessForms
    {
        static readonly object Gate = new object();
        static readonly ManualResetEventSlim QuitRequested = new ManualResetEventSlim();
        static MainThread _mainThread;
        static HeadlessScreen _screen;

        // The page on top of the started application (the innermost shown page), and its changes (raised on the main thread).
        public static Page TopPage => _screen?.TopPage;

        public static event Action<Page> TopPageChanged;

        // Raised on the main thread when a page is first shown, before it appears: the host's renderers hand it what the
        // Android head's renderers set on it.
        public static event Action<Page> PageRendered;

        // Every page shown, outermost first (a split flyout page shows its menu and its detail).
        public static System.Collections.Generic.IReadOnlyList<Page> ShownPages => _screen?.ShownPages ?? Array.Empty<Page>();

        // Safe to call more than once; each call takes the idiom again from JALVAVIO_IDIOM=Phone|Tablet (Phone by default).
        public static void Init()
        {
            lock (Gate)
            {
                if (_mainThread == null)
                {
                    _mainThread = new MainThread();
                    Device.PlatformServices = new HeadlessPlatformServices(_mainThread);
                    Device.Info = new HeadlessDeviceInfo();
                    DependencyService.Register<ISystemResourcesProvider, HeadlessSystemResources>();
                }

                Device.SetIdiom(Xamarin.Essentials.DeviceInfo.Idiom == Xamarin.Essentials.DeviceIdiom.Tablet ? TargetIdiom.Tablet : TargetIdiom.Phone);
            }
        }

        // Runs the action on the main thread and waits for it, as the Android head's UI work runs.
        public static void Run(Action action) => Run(() =>
        {
            action();
            return Task.CompletedTask;
        });

        public static T Run<T>(Func<T> func)
        {
            T result = default;
            Run(() =>
            {
                result = func();
                return Task.CompletedTask;
            });
            return result;
        }

        // Runs the asynchronous work on the main thread (its awaits come back there) and waits until it ends.
        public static void Run(Func<Task> func)
        {
            var task = RunAsync(func);
            if (_mainThread.IsCurrent && !task.IsCompleted)
                throw new InvalidOperationException("On the main thread, await RunAsync instead of waiting in Run.");
            task.GetAwaiter().GetResult();
        }

        public static Task RunAsync(Func<Task> func)
        {
            Init();
            if (_mainThread.IsCurrent)
                return func();
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            _mainThread.Post(async () =>
            {
                try
                {
                    await func();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task;
        }

        // Waits until the main thread has no queued work left (work queued by that work included, up to 1000 rounds),
        // and throws what queued work threw.
        public static void Drain()
        {
            if (_mainThread != null && _mainThread.IsCurrent)
                throw new InvalidOperationException("Drain waits for the main thread: call it from another thread.");
            for (var round = 0; round < 1000 && Run(() => _mainThread.Pending) > 0; round++)
            {
            }

            var errors = _mainThread.TakeErrors();
            if (errors.Length > 0)
                throw new AggregateException(errors);
        }

        // Does what the Android head does with a loaded application: starts it and shows its main page
        // (Appearing/Disappearing follow the shown pages from then on). Call it on the main thread, e.g. inside Run.
        public static void Start(Application app)
        {
            if (_mainThread == null || !_mainThread.IsCurrent)
                throw new InvalidOperationException("Start runs on the main thread: call it inside HeadlessForms.Run.");
            _screen = new HeadlessScreen(app);
            _screen.TopPageChanged += page => TopPageChanged?.Invoke(page);
            _screen.PageRendered += page => PageRendered?.Invoke(page);
            app.SendStart();
            _screen.Update();
        }

        public static void Quit() => QuitRequested.Set();

        public static void WaitForQuit() => QuitRequested.Wait();
    }
}
