using System;
using CyraRen;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// XAML markup for a picture of the app's picture library, named "Folder.file.png".
    /// </summary>
    [ContentProperty(nameof(Source))]
    public class ImageResourceExtension : IMarkupExtension<ImageSource>
    {
        public string Source { get; set; }

        public ImageSource ProvideValue(IServiceProvider serviceProvider) => Source == null ? null : DtmPicturesLib.GetImage(Source);

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
