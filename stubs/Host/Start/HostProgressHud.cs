// Stands in for the Android head's ProgressHud (AndHUD): with no screen, the status shown is written to standard error.
using System;
using Zalvaren.App.Core.CrossPlatformPlugins;

namespace JalvaVio.App.Host.Start
{
    public class HostProgressHud : IProgressHud
    {
        public void Dismiss()
        {
        }

        public void Show(string status, int progress = -1) =>
            Console.Error.WriteLine(progress < 0 ? $"hud: {status}" : $"hud: {status} {progress}%");

        public void ShowSuccess(string status = "", long timeoutMs = 1000) => Console.Error.WriteLine("hud success: " + status);

        public void ShowError(string status = "", long timeoutMs = 1000) => Console.Error.WriteLine("hud error: " + status);
    }
}
