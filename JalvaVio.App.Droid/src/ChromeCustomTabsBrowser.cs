/*
 * Opens an OIDC sign-in URL in an Android Custom Tab and turns the outcome into a BrowserResult.
 * InvokeAsync first subscribes to the static OidcCallbackActivity.Callbacks event, to state
 * changes of the current activity and to the cancellation token, and only then launches the tab.
 * Whichever comes first, the redirect, the tab being closed or the token being cancelled,
 * completes the returned task. Each of these paths also unhooks both event handlers. Only pauses
 * and resumes of the activity captured at construction are watched.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using AndroidX.Browser.CustomTabs;
using IdentityModel.OidcClient.Browser;
using Plugin.CurrentActivity;
using JalvaVio.App.View.Core;

namespace JalvaVio.App.Droid
{
    public class ChromeCustomTabsBrowser : IBrowser
    {
        /// <summary>
        /// Captured once when the object is built, so a later instance of the activity is ignored
        /// by the state handler below.
        /// </summary>
        private readonly Activity _context;
        private readonly CustomTabsActivityManager _manager;
        public ChromeCustomTabsBrowser()
        {
            _context = CrossCurrentActivity.Current.Activity;
            _manager = new CustomTabsActivityManager(_context);

        }

        public Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
        {
            var browserTask = new TaskCompletionSource<BrowserResult>();

            var customTabsIntent = new CustomTabsIntent.Builder(_manager.Session)
            .SetToolbarColor(Color.Argb(255, 52,152,219))
            .SetShowTitle(true)
            .EnableUrlBarHiding()
            .Build();

            // NoHistory keeps the tab's activity off the back stack once the user leaves it.
            customTabsIntent.Intent.AddFlags(ActivityFlags.NoHistory);

            Action<string> callback = null;
            EventHandler<ActivityEventArgs> activityStateChanged = null;
            // Becomes true on the first pause of the captured activity, so a resume before the tab
            // ever covered it is not read as a cancel.
            var tabShown = false;
            // Declared before the handlers so both closures can dispose the registration that is
            // assigned further down.
            CancellationTokenRegistration registration = default;
            callback = url =>
            {
                // TrySetResult lets only the first outcome complete the task; later outcomes are
                // ignored.
                OidcCallbackActivity.Callbacks -= callback;
                CrossCurrentActivity.Current.ActivityStateChanged -= activityStateChanged;
                registration.Dispose();
                browserTask.TrySetResult(new BrowserResult { Response = url });
            };

            // The redirect reaches OidcCallbackActivity before this activity resumes, so resuming
            // without it means the user closed the tab.
            activityStateChanged = (_, e) =>
            {
                if (e.Activity != _context)
                    return;
                if (e.Event == ActivityEvent.Paused)
                    tabShown = true;
                else if (e.Event == ActivityEvent.Resumed && tabShown)
                {
                    OidcCallbackActivity.Callbacks -= callback;
                    CrossCurrentActivity.Current.ActivityStateChanged -= activityStateChanged;
                    registration.Dispose();
                    browserTask.TrySetResult(new BrowserResult { ResultType = BrowserResultType.UserCancel });
                }
            };

            OidcCallbackActivity.Callbacks += callback;
            CrossCurrentActivity.Current.ActivityStateChanged += activityStateChanged;

            registration = cancellationToken.Register(() =>
            {
                OidcCallbackActivity.Callbacks -= callback;
                CrossCurrentActivity.Current.ActivityStateChanged -= activityStateChanged;
                browserTask.TrySetCanceled(cancellationToken);
            });

            // If the user closes the tab without a redirect, the task ends as cancelled by the user.
            customTabsIntent.LaunchUrl(_context, Android.Net.Uri.Parse(options.StartUrl));

            // the system invokes our callback when the redirect URL is called
            return browserTask.Task;
        }
    }
}
