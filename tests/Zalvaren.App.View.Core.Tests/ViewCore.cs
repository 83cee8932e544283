using JalvaVio.App.Host.Headless;
using Zalvaren.App.Core;
using Zalvaren.App.Core.Ioc;

namespace Zalvaren.App.View.Core.Tests
{
    /// <summary>
    /// Starts the headless Forms and registers what this part's styles read, as the app's
    /// bootstrap does.
    /// </summary>
    internal static class ViewCore
    {
        private static readonly object Gate = new object();
        private static bool _started;

        public static void Start()
        {
            lock (Gate)
            {
                if (_started)
                {
                    return;
                }

                HeadlessForms.Init();
                BootstrapZalvarenAppCore.Setup(Ioc.Current);
                BootstrapZalvarenAppViewCore.Setup(Ioc.Current);
                _started = true;
            }
        }
    }
}
