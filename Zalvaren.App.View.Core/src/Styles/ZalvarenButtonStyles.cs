using Xamarin.Essentials;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.Styles
{
    /// <summary>
    /// class holding all specific button styles.
    /// </summary>
    public static class ZalvarenButtonStyles
    {
        /// <summary>
        /// Gets the Zalvaren standard Button Yellow style.
        /// </summary>
        public static Style ButtonYellow => new Style(typeof(Button))
        {
            Setters =
            {
                new Setter { Property = Button.BackgroundColorProperty, Value = ZalvarenColors.ZalvarenYellowColor },
                new Setter { Property = Button.TextColorProperty, Value = ZalvarenColors.TextDarkColor },
                new Setter { Property = Button.FontAttributesProperty, Value = FontAttributes.Bold },
            }
        };

        /// <summary>
        /// Gets the diagnostics Button active button style.
        /// </summary>
        public static Style ButtonDiagnosticsActive => new Style(typeof(Button))
        {
            Setters =
            {
                new Setter { Property = Button.BackgroundColorProperty, Value = ZalvarenColors.SelectedLightGreyColor },
                new Setter { Property = Button.TextColorProperty, Value = ZalvarenColors.ParametrizationTextColor },
                new Setter { Property = Button.FontAttributesProperty, Value = FontAttributes.Bold },
            }
        };

        /// <summary>
        /// Gets the diagnostics Button inactive button style.
        /// </summary>
        public static Style ButtonDiagnosticsInactive => new Style(typeof(Button))
        {
            Setters =
            {
                new Setter { Property = Button.BackgroundColorProperty, Value = ZalvarenColors.DiagnosticsButtonInActiveColor },
                new Setter { Property = Button.TextColorProperty, Value = ZalvarenColors.ParametrizationTextColor },
                new Setter { Property = Button.FontAttributesProperty, Value = FontAttributes.Bold },
            }
        };

        /// <summary>
        /// Gets the Zalvaren standard Button Red style.
        /// </summary>
        public static Style ButtonRed => new Style(typeof(Button))
        {
            Setters =
            {
                new Setter { Property = Button.BackgroundColorProperty, Value = ZalvarenColors.TextRedColor },
                new Setter { Property = Button.TextColorProperty, Value = ZalvarenColors.TextWhiteColor },
                new Setter { Property = Button.FontAttributesProperty, Value = FontAttributes.Bold },
            }
        };

        /// <summary>
        /// Gets the ButtonActionStyle.
        /// </summary>
        public static Style ButtonActionStyle => new Style(typeof(Button))
        {
            Setters =
            {
                new Setter { Property = Button.BackgroundColorProperty, Value = ZalvarenColors.TransparentColor },
                new Setter { Property = Button.TextColorProperty, Value = ZalvarenColors.ActionButtonColor },
            }
        };

        /// <summary>
        /// Gets the ButtonActionSmallStyle.
        /// </summary>
        public static Style ButtonActionSmallStyle => new Style(typeof(Button))
        {
            BasedOn = ButtonActionStyle,
            Setters =
            {
                new Setter { Property = Button.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Button)) },
            }
        };

        /// <summary>
        /// Gets the ButtonActionRedStyle.
        /// </summary>
        public static Style ButtonActionRedStyle => new Style(typeof(Button))
        {
            BasedOn = ButtonActionStyle,
            Setters =
            {
                new Setter { Property = Button.TextColorProperty, Value = ZalvarenColors.TextRedColor },
            }
        };
    }
}
