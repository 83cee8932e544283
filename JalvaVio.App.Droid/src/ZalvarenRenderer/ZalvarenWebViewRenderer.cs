using Android.Content;
using Android.Graphics;
using Android.Webkit;
using ZALVAREN.EddDtmSuite.APP;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Helper.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Views;
using WebView = Android.Webkit.WebView;
// ReSharper disable ArrangeThisQualifier

[assembly: ExportRenderer(typeof(ZalvarenWebView), typeof(ZalvarenWebViewRenderer))]

namespace JalvaVio.App.Droid.ZalvarenRenderer
{
    /// <summary>
    /// Loads a web page with the stored single sign-in key injected as JavaScript through the web
    /// view client.
    /// </summary>
    public class ZalvarenWebViewRenderer : WebViewRenderer
    {
        private readonly IAccountStoreManager _accountStoreManager;

        public ZalvarenWebViewRenderer(Context context) : base(context)
        {
            _accountStoreManager = Ioc.Current.GetInstance<IAccountStoreManager>();
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);
            // In debug builds, web content debugging is turned on for all WebViews in the process,
            // every time an element changes.
#if DEBUG
            WebView.SetWebContentsDebuggingEnabled(true);
#endif
            
            if (e.NewElement != null)
            {
                // The control starts hidden. Showing it again is left to the web view client.
                Control.Visibility = ViewStates.Invisible;

                var instanceKey = _accountStoreManager.GetSingleSignInKey();
                var call = JalvaVio.App.Bridge.Bridge.GetJs(instanceKey);
                
                Control.SetWebViewClient(new JavascriptFormsWebViewClient(this, "javascript: " + call));
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
