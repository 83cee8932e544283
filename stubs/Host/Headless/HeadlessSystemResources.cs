// Stands in for the Android system resources of Xamarin.Forms: the Device.Styles text styles.
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalvaVio.App.Host.Headless
{
    sealed class HeadlessSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            resources[Device.Styles.TitleStyleKey] = LabelStyle(NamedSize.Title);
            resources[Device.Styles.SubtitleStyleKey] = LabelStyle(NamedSize.Subtitle);
            resources[Device.Styles.BodyStyleKey] = LabelStyle(NamedSize.Body);
            resources[Device.Styles.CaptionStyleKey] = LabelStyle(NamedSize.Caption);
            resources[Device.Styles.ListItemTextStyleKey] = LabelStyle(NamedSize.Medium);
            resources[Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(NamedSize.Small);
            return resources;
        }

        static Style LabelStyle(NamedSize size) => new Style(typeof(Label))
        {
            Setters = { new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(size, typeof(Label)) } }
        };
    }
}
