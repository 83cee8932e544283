using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// The picture of a page: a static picture of the picture library, or one made by the
    /// page's picture generator from the device data, with overlay layers and texts.
    /// </summary>
    public class UiElementImage : UiElement
    {
        /// <summary>
        /// A text placed on the picture.
        /// </summary>
        public class TextInPicture : UiElement
        {
            private string _text;
            private double _fontSize = AppConstants.SmallTextFontSize;
            private Thickness _padding;

            public string Text
            {
                get => _text;
                set => SetProperty(ref _text, value);
            }

            public double FontSize
            {
                get => _fontSize;
                set => SetProperty(ref _fontSize, value);
            }

            public Thickness Padding
            {
                get => _padding;
                set => SetProperty(ref _padding, value);
            }

            /// <summary>The width the view measured for the text.</summary>
            public double Width { get; set; }
        }

        private string _source;
        private OverlayPictureSource[] _overlaySource;
        private byte[] _imageBytes;
        private double _imageWidth = -1;
        private double _imageHeight = -1;

        public string StaticImageName { get; set; }

        public string PictureGeneratorName { get; set; }

        public bool AssistantMode { get; set; }

        public List<TextInPicture> Texts { get; set; } = new List<TextInPicture>();

        /// <summary>The width the view measured for the status frame.</summary>
        public double FrameWidth { get; set; }

        public string Source
        {
            get => _source;
            set => SetProperty(ref _source, value);
        }

        public OverlayPictureSource[] OverlaySource
        {
            get => _overlaySource;
            set => SetProperty(ref _overlaySource, value);
        }

        public byte[] ImageBytes
        {
            get => _imageBytes;
            set => SetProperty(ref _imageBytes, value);
        }

        public double ImageWidth
        {
            get => _imageWidth;
            set => SetProperty(ref _imageWidth, value);
        }

        public double ImageHeight
        {
            get => _imageHeight;
            set => SetProperty(ref _imageHeight, value);
        }

        /// <summary>
        /// Makes the picture again from the current device data; without a generator the static
        /// picture is shown.
        /// </summary>
        public void UpdateImage()
        {
            var dm = DeviceDataModel.DeviceModel;
            if (string.IsNullOrEmpty(PictureGeneratorName) || dm == null)
            {
                Source = StaticImageName;
                return;
            }

            var name = PagePictureFiles.GetPictureName(PictureGeneratorName, dm.DevData, dm.Context, string.Empty, BlockIndex, AssistantMode,
                out string[] overlayPictures, out PictureLabelInfos overlayLabels);
            Source = string.IsNullOrEmpty(name) ? StaticImageName : name;
            OverlaySource = overlayPictures?.Select(path => new OverlayPictureSource { Path = path }).ToArray();
            Texts = overlayLabels?.Items?.Select(label => new TextInPicture
            {
                Text = label.Text,
                Padding = new Thickness(label.X, label.Y, 0, 0),
            }).ToList() ?? new List<TextInPicture>();
        }
    }
}
