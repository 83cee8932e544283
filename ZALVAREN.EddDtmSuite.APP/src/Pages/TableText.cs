/*
 * Draws one cell of a table: a ContentView around a single centred label with 2 units of padding.
 * Its Text and TextColor pass straight through to that label, and TableHeader reuses the cell with
 * the same label set bold.
 */
using ZALVAREN.EddDtmSuite.APP.Model;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// A cell of a table: its text centred in the cell.
    /// </summary>
    public class TableText : ContentView
    {
        private readonly Label _label;

        public TableText()
        {
            // Tail truncation cuts overlong text at its end so it stays on one line.
            _label = new Label
            {
                FontSize = AppConstants.ParameterValueFontSize,
                TextColor = ZalvarenColors.DefaultForegroundColor,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
            };
            Padding = new Thickness(2);
            Content = _label;
        }

        public string Text
        {
            get => _label.Text;
            set => _label.Text = value;
        }

        public Color TextColor
        {
            get => _label.TextColor;
            set => _label.TextColor = value;
        }
    }

    /// <summary>
    /// A header cell of a table, in bold.
    /// </summary>
    public class TableHeader : TableText
    {
        /// <summary>
        /// The base constructor has already made the label the Content, which this cast relies on.
        /// </summary>
        public TableHeader()
        {
            ((Label)Content).FontAttributes = FontAttributes.Bold;
        }
    }
}
