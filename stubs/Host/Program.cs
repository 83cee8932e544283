// Stands in for the Android head (MainActivity): starts the app with no screen, prints the page on top, runs until standard input closes.
using System;
using System.Linq;
using System.Threading;
using JalvaVio.App.Host.Headless;
using Xamarin.Forms;

namespace JalvaVio.App.Host
{
    public static partial class Program
    {
        public static int Main(string[] args)
        {
            HeadlessForms.Init();
            HeadlessForms.TopPageChanged += page =>
            {
                // The content pages shown beside the top one (the tablet's menu in the split view).
                var beside = HeadlessForms.ShownPages.Where(p => p != page && !(p is NavigationPage) && !(p is FlyoutPage))
                    .Select(p => $" beside {p.GetType().FullName} \"{p.Title}\"");
                Console.WriteLine($"top: {page?.GetType().FullName} \"{page?.Title}\"{string.Concat(beside)}");
            };
            // Nobody answers a dialog here: it is printed, and it stays open.
            MessagingCenter.Subscribe<Page, Xamarin.Forms.Internals.AlertArguments>(typeof(Program), Page.AlertSignalName,
                (page, alert) => Console.WriteLine($"alert: \"{alert.Title}\" \"{alert.Message}\""));
            HeadlessForms.Run(() => StartApp());

            var input = new Thread(() =>
            {
                while (Console.In.ReadLine() != null)
                {
                }

                HeadlessForms.Quit();
            }) { IsBackground = true };
            input.Start();
            HeadlessForms.WaitForQuit();

            // As when the activity goes away, the app is sent to sleep.
            HeadlessForms.Run(() => Application.Current?.SendSleep());
            HeadlessForms.Drain();
            return 0;
        }

        // Creates and starts the app (Start/); left out until the parts it needs compile.
        static partial void StartApp();
    }
}
