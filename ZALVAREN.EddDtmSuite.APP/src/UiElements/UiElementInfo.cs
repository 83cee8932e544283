/*
 * Holds the state of a heading row: the glyph text, its colour as a string and the text colour as
 * a Xamarin.Forms Color, each raising a change notice through SetProperty when it is set.
 */
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A heading row with an optional status glyph.
    /// </summary>
    public class UiElementInfo : UiElement
    {
        private string _icon;

        public string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        private string _iconColor;

        public string IconColor
        {
            get => _iconColor;
            set => SetProperty(ref _iconColor, value);
        }

        private Color _textColor;

        public Color TextColor
        {
            get => _textColor;
            set => SetProperty(ref _textColor, value);
        }
    }
}
