using System;
using Xamarin.Forms.Xaml;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;

namespace Zalvaren.App.Core.Extensions
{
    /// <summary>
    /// Each ProvideValue call pulls ILocalizationManager from the container, so the container must
    /// be registered before any XAML that uses these extensions loads.
    /// The key may stand without its name, as in {extensions:Localize id}.
    /// </summary>
    [Xamarin.Forms.ContentProperty(nameof(Key))]
    public class LocalizeExtension : IMarkupExtension
    {
        public string Key { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var lang = Ioc.Ioc.Current.GetInstance<ILocalizationManager>();

            return lang.GetRessource(Key);
        }
    }

    public class LocalizeToUpperExtension : IMarkupExtension
    {
        public string Key { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var lang = Ioc.Ioc.Current.GetInstance<ILocalizationManager>();

            // ToUpper uses the current culture's casing rules.
            return lang.GetRessource(Key).ToUpper();
        }
    }

    public class LocalizeWithBulletCharacterExtension : IMarkupExtension
    {
        public string Key { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var lang = Ioc.Ioc.Current.GetInstance<ILocalizationManager>();

            // Adds a literal "- " before the translated text, so the resource itself should not
            // carry a bullet.
            return "- " + lang.GetRessource(Key);
        }
    }

    public class LocalizeToDoExtension : IMarkupExtension
    {
        public string Key { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var lang = Ioc.Ioc.Current.GetInstance<ILocalizationManager>();

            return lang.GetRessourceToDo(Key);
        }
    }

}
