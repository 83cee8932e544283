/*
 * XAML markup extension that resolves the localization manager from the Ioc container on each use
 * and returns the untranslated resource for Key instead of a translated one.
 */
using System;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Xamarin.Forms.Xaml;

namespace Zalvaren.App.Core.Extensions
{
    public class DoNotLocalizeExtension : IMarkupExtension
    {
        public string Key { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            ILocalizationManager localizationManager = Ioc.Ioc.Current.GetInstance<ILocalizationManager>();

            return localizationManager.GetUntranslatedRessource(Key);
        }
    }
}
