/*
 * Popup model for choosing the colour of a colour element. Either a slider picks a hue from the
 * colour map, or red, green and blue are entered directly. GetView loads R, G and B from the
 * element, the slider and the radio commands update them, and OK copies the resulting colour into
 * the element before releasing Run. Run then reports an upload unless the popup was cancelled.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Picks the colour of a colour element, either from the colour map (an index chosen with the
    /// slider) or as red, green and blue values; OK puts the colour into the element.
    /// </summary>
    public class AmColorSelection : ActionManager
    {
        private bool _useColorMap = true;
        private double _sliderValue;

        public AmColorSelection()
        {
            okCommand = new Command(() =>
            {
                // The colour is copied only when all three channels lie in 0 to 255, since R, G
                // and B can also be typed in. The wait is released either way.
                if (UiElement != null && R >= 0 && R <= 255 && G >= 0 && G <= 255 && B >= 0 && B <= 255)
                    UiElement.SelectedColor = SelectedColor;
                waitForOk.Set();
            });
            cancelCommand = new Command(Cancel);
            RadioButtonMapCommand = new Command(() => UseColorMap = true);
            RadioButtonRgbCommand = new Command(() => UseColorMap = false);
        }

        public UiElementColor UiElement { get; set; }
        public string Name => UiElement?.Label;
        public string SubTitle { get; set; }
        public Command RadioButtonMapCommand { get; }
        public Command RadioButtonRgbCommand { get; }
        public string OkButtonText => dm?.Dictionary.Text("5");
        public string CancelButtonText => dm?.Dictionary.Text("12");
        public string BackButtonText => dm?.Dictionary.Text("12");
        public string RedLabelText => "R";
        public string GreenLabelText => "G";
        public string BlueLabelText => "B";
        public string ErrorInformation { get; set; }
        public bool ErrorIsVisible => !string.IsNullOrEmpty(ErrorInformation);
        public bool EditIsVisible => true;
        /// <summary>The colour map holds the 256 hues of the colour wheel.</summary>
        public int MaxColorIndex => 255;
        public int R { get; set; }
        public int G { get; set; }
        public int B { get; set; }
        public Color SelectedColor => Color.FromRgb(R, G, B);

        public bool UseColorMap
        {
            get => _useColorMap;
            set
            {
                _useColorMap = value;
                // UseRgbValues and both opacities are computed from this flag, so bound views are
                // told about them as well.
                foreach (var p in new[] { nameof(UseColorMap), nameof(UseRgbValues), nameof(MapOpacity), nameof(RgbOpacity) })
                    SendPropertyChanged(p);
            }
        }

        public bool UseRgbValues => !UseColorMap;
        /// <summary>
        /// The active mode is drawn at full opacity and the other at 0.3.
        /// </summary>
        public double MapOpacity => UseColorMap ? 1 : 0.3;
        public double RgbOpacity => UseColorMap ? 0.3 : 1;

        public double SliderValue
        {
            get => _sliderValue;
            set
            {
                _sliderValue = value;
                // The slider value becomes a hue from 0 to 1 at full saturation and half
                // lightness, so each index gives a pure colour. For example, 0 gives red (255, 0,
                // 0) and 128 gives hue 0.5, cyan (0, 255, 255).
                var c = Color.FromHsla(value / (MaxColorIndex + 1), 1, 0.5);
                // Xamarin colour channels run from 0 to 1. The cast truncates, so a channel of
                // 0.999 becomes 254.
                R = (int)(c.R * 255); G = (int)(c.G * 255); B = (int)(c.B * 255);
                foreach (var p in new[] { nameof(SliderValue), nameof(R), nameof(G), nameof(B), nameof(SelectedColor) })
                    SendPropertyChanged(p);
            }
        }

        public override PopupViewFactory.PopupViewType GetView(DeviceDataModel dataModel)
        {
            dm = dataModel;
            // Without an element the editor starts from black.
            var c = UiElement?.SelectedColor ?? Color.Black;
            R = (int)(c.R * 255); G = (int)(c.G * 255); B = (int)(c.B * 255);
            return PopupViewFactory.PopupViewType.Color;
        }

        public override Task Run()
        {
            return Task.Run(() =>
            {
                waitForOk.WaitOne();
                // Whether OK actually copied a colour is not taken into account here.
                IsUploadRequired = !isCanceled;
                IsFinished = true;
            });
        }
    }
}
