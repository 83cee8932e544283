/*
 * Supplies the shared default page padding constant as the value of a XAML markup extension.
 */
using System;
using Xamarin.Forms.Xaml;
using Zalvaren.App.Core.Constants;

namespace Zalvaren.App.View.Core.Extensions
{
    public class DefaultPagePadding : IMarkupExtension
    {
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return JalvaVioPagePadding.Default;
        }
    }
}
