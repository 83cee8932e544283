/*
 * WebView subclass whose only addition is a bindable string Uri, defaulting to null with one-way
 * binding, while its constructor adds no setup.
 */
using System;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls
{
    public class ZalvarenLocalPdfView : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(ZalvarenLocalPdfView), null, defaultBindingMode: BindingMode.OneWay);

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }



        public ZalvarenLocalPdfView()
        {

        }
    }
}
