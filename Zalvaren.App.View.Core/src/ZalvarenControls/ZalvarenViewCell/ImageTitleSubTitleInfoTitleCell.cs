/*
 * Builds a list row like the two-line image cell but with a third line: a 25x25 image bound to
 * imageSource beside a zero-spacing column of a bold title, a detail subtitle and an info title.
 * Each string argument is a binding path resolved against the cell's BindingContext, so any item
 * that exposes matching properties can fill the cell. colorSource sets only the title's text
 * color. colorSourceBackground sets the background of the outer grid that fills the row.
 */
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell
{
    public class ImageTitleSubTitleInfoTitleCell : ViewCell
    {
		public ImageTitleSubTitleInfoTitleCell (string imageSource, string titleSource, string colorSource, string colorSourceBackground, string subTitleSource, string infoTitleSource)
        {
            StackLayout main = new StackLayout { Orientation = StackOrientation.Horizontal };
            // Because this stack is horizontal, the icon sits beside the three text lines.
            StackLayout cellWrapper = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 10, 10, 10)
            };

            // Vertical centering keeps the icon level with the middle of the taller three-line
            // text block, and the right padding of 10 separates it from the text.
            StackLayout icon = new StackLayout
            {
                Padding = new Thickness(0, 0, 10, 0),
                VerticalOptions = LayoutOptions.Center
            };
            Image image = new Image { HeightRequest = 25, WidthRequest = 25 };

            image.SetBinding(Image.SourceProperty, imageSource);
            icon.Children.Add(image);

            StackLayout nameWrapper = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Spacing = 0
            };
            Label title = new Label { Style = ZalvarenLabelStyles.TableCellBoldStyle };
            title.SetBinding(Label.TextProperty, titleSource);
            title.SetBinding(Label.TextColorProperty, colorSource);
            Label subTitle = new Label { Style = ZalvarenLabelStyles.TableCellDetailStyle };
            subTitle.SetBinding(Label.TextProperty, subTitleSource);
            // The third label uses the info-title style, which is the only layout difference from
            // the phone-number cell.
            Label infoTitle = new Label { Style = ZalvarenLabelStyles.TableCellInfoTitleStyle };
            infoTitle.SetBinding(Label.TextProperty, infoTitleSource);

            nameWrapper.Children.Add(title);
            nameWrapper.Children.Add(subTitle);
            // The order of the children sets the reading order from top to bottom: title,
            // subtitle, then info title.
            nameWrapper.Children.Add(infoTitle);

            cellWrapper.Children.Add(icon);
            cellWrapper.Children.Add(nameWrapper);

            main.Children.Add(cellWrapper);

            // Create Grid
            var grid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition {Height = new GridLength (1, GridUnitType.Auto)}
                },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition {Width = new GridLength (1, GridUnitType.Star)}
                }
            };
            grid.SetBinding(Grid.BackgroundColorProperty, colorSourceBackground);
            grid.Children.Add(main);
            Grid.SetColumn(main, 0);

            View = grid;
        }
	}
}
