using Xamarin.Essentials;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.Styles
{
    /// <summary>
    /// class holding all specific box view styles.
    /// </summary>
    public static class ZalvarenBoxViewStyles
    {
        /// <summary>
        /// Gets the BoxViewTableCellSeparator.
        /// </summary>
        public static Style BoxViewTableCellSeparator => new Style(typeof(BoxView))
        {
            Setters = 
            {
                new Setter { Property = BoxView.HeightRequestProperty, Value= 0.5 },
                new Setter { Property = BoxView.BackgroundColorProperty, Value = ZalvarenColors.GreyColor }
            }
        };

        /// <summary>
        /// Gets the normal BoxView Spacing style.
        /// </summary>
        public static Style BoxViewSpacingStyle => new Style(typeof(BoxView))
        {
            Setters =
            {
                new Setter { Property = BoxView.HeightRequestProperty, Value = 20 },
                new Setter { Property = BoxView.BackgroundColorProperty, Value = ZalvarenColors.TransparentColor }
            }
        };
    }
}
