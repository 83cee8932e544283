// Stands in for the Android head (MainActivity): starts the app with no screen, prints the page on top, runs until standard input closes.
using System;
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
            HeadlessForms.TopPageChanged += page => Console.WriteLine($"top: {page?.GetType().FullName} \"{page?.Title}\"");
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
