/*
 * XAML markup extension that returns JalvaVioPagePadding.Default, so markup gets the
 * idiom-dependent thickness.
 */
using System;
using Zalvaren.App.Core.Constants;
using Xamarin.Forms.Xaml;

namespace JalvaVio.App.Core.Extensions
{
    public class DefaultPagePadding:IMarkupExtension
    {
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return JalvaVioPagePadding.Default;
        }
    }
}
