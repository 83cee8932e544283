/*
 * Receives the OIDC redirect through an exported activity whose intent filter matches VIEW intents
 * with the app's custom scheme. It hands the full URL to Callbacks subscribers, finishes itself
 * and brings MainActivity back.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;

namespace JalvaVio.App.Droid
{
    [Activity(Label = "OidcCallbackActivity", Exported = true)]
    [IntentFilter(new[] { Intent.ActionView },
    Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
    DataScheme = "com.zalvaren.normebex")]
    public class OidcCallbackActivity : Activity
    {
        // Static, so the browser task can subscribe before this activity exists; the event is null
        // when nobody listens.
        public static event Action<string> Callbacks;

        public OidcCallbackActivity()
        {
            Log.Debug(nameof(OidcCallbackActivity), "constructing OidcCallbackActivity");
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Callbacks?.Invoke(Intent.DataString);
            Finish();
            StartActivity(typeof(MainActivity));
        }
    }
}
