/*
 * Holds the data of a row that pairs a glyph with a title and a subtitle: the glyph as a string
 * code with its own Color, plus two texts. Every setter hands its backing field by reference to
 * BaseListItem's SetProperty, so all four properties change the same way.
 */
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell.CellTemplates
{
    /// <summary>
    /// Row shown by GlyphTitleSubTitleInfoTitleCell.
    /// </summary>
    public class GlyphTitleSubTitleListItem : BaseListItem
    {
        private string _glyphCode;
        private Color _glyphColor;
        private string _title;
        private string _subTitle;

        public string GlyphCode
        {
            get => _glyphCode;
            set => SetProperty(ref _glyphCode, value);
        }

        public Color GlyphColor
        {
            get => _glyphColor;
            set => SetProperty(ref _glyphColor, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string SubTitle
        {
            get => _subTitle;
            set => SetProperty(ref _subTitle, value);
        }
    }
}
