using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Sizes and colours shared by the device screens. The font sizes are those of the option rows
    /// and labels in Zalvaren.App.View.Core; the safe area insets stay 0 unless the platform sets them.
    /// </summary>
    public static class AppConstants
    {
        public static double AeraInsetTop { get; set; }

        public static double AeraInsetBottom { get; set; }

        public const double ParameterNameFontSize = 16;

        public const double ParameterValueFontSize = 14;

        public const double SmallTextFontSize = 14;

        public const double HorizontalParameterPagePadding = 16;

        public const double NavigationBarHeight = 44;

        public const double ProgressViewHeight = 4;

        /// <summary>Button texts shorter than this are padded with spaces on both sides.</summary>
        public const int MinimunButtonTextLength = 10;

        public static Color ForegroundColor => ZalvarenColors.DefaultForegroundColor;

        public static Color DisabledForegroundColor => ZalvarenColors.TextLightGreyColor;

        public static Color InfoTextColor => ZalvarenColors.TextGreyColor;

        public static Color LightGrayBackgroundColor => ZalvarenColors.LightGrayColor;

        public static Color NavigationBarBackgroundColor => ZalvarenColors.TopBarBackgroundColor;

        public static Color ProgressBackgroundColor => ZalvarenColors.LightGrayColor;

        public static Color ProgressForeColor => ZalvarenColors.CompanyColor;

        /// <summary>The icon in front of a menu row; the size is not known from the callers.</summary>
        public static Style MenuIconStyle => new Style(typeof(Image))
        {
            Setters =
            {
                new Setter { Property = VisualElement.WidthRequestProperty, Value = 24.0 },
                new Setter { Property = VisualElement.HeightRequestProperty, Value = 24.0 },
                new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
            }
        };
    }
}
