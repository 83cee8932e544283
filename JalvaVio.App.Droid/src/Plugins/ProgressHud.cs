/*
 * Shows and hides an AndHUD progress overlay on the current activity, with success and error
 * variants that use a black mask and a display timeout.
 */
using AndroidHUD;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Plugin.CurrentActivity;

namespace JalvaVio.App.Droid.Plugins
{
    public class ProgressHud : IProgressHud
    {
        public void Dismiss()
        {
            AndHUD.Shared.Dismiss(CrossCurrentActivity.Current.Activity);
        }

        public void Show(string status, int progress = -1)
        {
            AndHUD.Shared.Show(CrossCurrentActivity.Current.Activity, status, progress);
        }

        public void ShowSuccess(string status = "", long timeoutMs = 1000)
        {
            // Milliseconds become ticks, e.g. the default 1000 ms times 10,000 ticks per
            // millisecond gives 10,000,000 ticks, one second.
            AndHUD.Shared.ShowSuccessWithStatus(CrossCurrentActivity.Current.Activity, status, MaskType.Black, new System.TimeSpan(timeoutMs * System.TimeSpan.TicksPerMillisecond));
        }

        public void ShowError(string status = "", long timeoutMs = 1000)
        {
            AndHUD.Shared.ShowErrorWithStatus(CrossCurrentActivity.Current.Activity, status, MaskType.Black, new System.TimeSpan(timeoutMs * System.TimeSpan.TicksPerMillisecond));
        }
    }
}
