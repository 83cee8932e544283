/*
 * Configures an Android WebView for a Xamarin.Forms web view renderer. Once a page's content
 * becomes visible, it runs a stored script and shows the view. After each history update, it
 * copies the native back/forward availability onto the Forms element. TLS errors on URLs whose
 * host ends in one fixed domain suffix are cancelled, and all other TLS errors go to the base
 * handling.
 */
using Android.Webkit;
using Java.Lang;
using Xamarin.Forms.Platform.Android;

namespace JalvaVio.App.Droid.ZalvarenRenderer
{
    public class JavascriptFormsWebViewClient : FormsWebViewClient
    {
        private readonly string _javascript;
        private readonly ZalvarenWebViewRenderer _renderer;

        public JavascriptFormsWebViewClient(ZalvarenWebViewRenderer renderer, string javascript) : base(renderer)
        {
            this._renderer = renderer;
            this._javascript = javascript;
        }

        /// <summary>
        /// Returning false lets the WebView load every navigation itself instead of passing it
        /// elsewhere.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            return false;
        }

        public override void OnPageCommitVisible(WebView view, string url)
        {
            base.OnPageCommitVisible(view, url);
            if (view == null) return;
            view.Settings.SetSupportMultipleWindows(false);

            // On KitKat and later the script is evaluated in the page; older versions pass the
            // same string to LoadUrl.
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Kitkat)
            {
                view.EvaluateJavascript(_javascript, null);
            }
            else
            {
                view.LoadUrl(_javascript);
            }

            view.Visibility = Android.Views.ViewStates.Visible;
        }

        public override void DoUpdateVisitedHistory(WebView view, string url, bool isReload)
        {
            base.DoUpdateVisitedHistory(view, url, isReload);
            _renderer.Element.CanGoBack = _renderer.Control.CanGoBack();
            _renderer.Element.CanGoForward = _renderer.Control.CanGoForward();
        }

        /// <summary>
        /// A matching host cancels the load; a null handler or any other host falls through to the
        /// base handling.
        /// </summary>
        public override void OnReceivedSslError(WebView view, SslErrorHandler handler, Android.Net.Http.SslError error)
        {
            if (handler != null && IsDeviceHost(error?.Url))
            {
                handler.Cancel();
                return;
            }
            base.OnReceivedSslError(view, handler, error);
        }

        private static bool IsDeviceHost(string url)
        {
            if (string.IsNullOrEmpty(url)) return false;
            var host = Android.Net.Uri.Parse(url)?.Host;
            return !string.IsNullOrEmpty(host)
                && host.EndsWith(".devices.example", System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
