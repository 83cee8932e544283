/*
 * Builds a list cell laid out as a one-row, three-column grid: a glyph in a fixed 60-unit column,
 * a title and detail stack in the middle, and a disclosure indicator in a fixed 30-unit column.
 * Each string argument is a binding path resolved against the row's binding context, so the glyph,
 * the colours and the text all come from the bound item.
 */
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell
{
    public class GlyphTitleSubTitleInfoTitleCell : ViewCell
    {
        public GlyphTitleSubTitleInfoTitleCell(string glyphCode, string glyphColor, string titleSource, string colorSource, string colorSourceBackground, string subTitleSource)
        {
            var glyph = new Label
            {
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness {Top = 10},
                HorizontalTextAlignment = TextAlignment.Center,
                Style = ZalvarenImageStyles.GlyphStyle
            };
            glyph.SetBinding(Label.TextProperty, glyphCode);
            // The glyph colour has its own path and does not depend on the title colour.
            glyph.SetBinding(Label.TextColorProperty, glyphColor);

            var stack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Spacing = 0
            };

            Label title = new Label
            {
                Style = ZalvarenLabelStyles.TableCellBoldStyle
            };
            Label subTitle = new Label
            {
                Style = ZalvarenLabelStyles.TableCellDetailStyle
            };
            title.SetBinding(Label.TextProperty, titleSource);
            title.SetBinding(Label.TextColorProperty, colorSource);
            // Unlike the title, the subtitle gets no colour binding, so it keeps the colour its
            // style gives it.
            subTitle.SetBinding(Label.TextProperty, subTitleSource);

            stack.Children.Add(title);
            stack.Children.Add(subTitle);
           

            var grid = new Grid
            {
                Padding = new Thickness(0, 10),
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition
                    {
                        // A single auto-height row makes the cell as tall as its tallest child.
                        Height = GridLength.Auto
                    },
                },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition
                    {
                        // The star column in the middle takes the width left after the two fixed
                        // columns and the grid's column spacing.
                        Width = new GridLength(60)
                    },
                    new ColumnDefinition
                    {
                        Width = GridLength.Star
                    },
                    new ColumnDefinition
                    {
                        Width = new GridLength(30)
                    }
                },
            };
            // The background is bound on the grid itself, so it also covers the 10-unit top and
            // bottom padding.
            grid.SetBinding(Grid.BackgroundColorProperty, colorSourceBackground);
            var disclosureIndicator = new DisclosureIndicatorLabel();
            // The two numbers are the column and then the row.
            grid.Children.Add(glyph, 0, 0);
            grid.Children.Add(stack, 1, 0);
            grid.Children.Add(disclosureIndicator, 2, 0);

            View = grid;
        }
    }
}
