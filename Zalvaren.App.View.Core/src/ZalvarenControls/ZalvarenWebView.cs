/*
 * Subclasses WebView without adding members, so it behaves like WebView.
 */
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls
{
    public class ZalvarenWebView : WebView
    {
        public ZalvarenWebView()
        {
        }
    }
}
