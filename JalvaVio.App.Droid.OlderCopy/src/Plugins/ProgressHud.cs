/*
 * Shows progress, success and error overlays over the current activity through AndHUD, each with a
 * black mask.
 */
using Zalvaren.App.Core.CrossPlatformPlugins;
using Android.App;
using System;
using AndroidHUD;
using Plugin.CurrentActivity;

namespace JalvaVio.App.Droid.Plugins
{
    public class ProgressHud : IProgressHud
    {
        public void Dismiss()
        {
            AndHUD.Shared.Dismiss(CrossCurrentActivity.Current.Activity);
        }

        /// <summary>
        /// A progress of -1, the default, is passed as is to AndHUD.
        /// </summary>
        public void Show(string status, int progress = -1)
        {
			AndHUD.Shared.Show(CrossCurrentActivity.Current.Activity, status, progress, MaskType.Black);
		}

		public void ShowSuccess(string status = "", long timeoutMs = 1000)
        {
			// TimeSpan ticks are 100 ns, so 10000 ticks make 1 ms: the default 1000 ms gives
			// 10,000,000 ticks, which is 1 second.
			AndHUD.Shared.ShowSuccessWithStatus(CrossCurrentActivity.Current.Activity, status, MaskType.Black, TimeSpan.FromTicks(10000*timeoutMs));
		}

		public void ShowError(string status = "", long timeoutMs = 1000)
        {
			AndHUD.Shared.ShowErrorWithStatus(CrossCurrentActivity.Current.Activity, status, MaskType.Black, TimeSpan.FromTicks(10000*timeoutMs));
		}
    }
}
