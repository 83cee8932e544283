/*
 * Builds a list row whose content comes entirely from data binding: each string argument is a
 * property path on the cell's BindingContext, not a literal value. A 25x25 image bound to
 * imageSource sits to the left of a column holding a bold title and a detail subtitle. The title's
 * text and color come from titleSource and colorSource, and the row's background comes from
 * colorSourceBackground. The views nest as grid, then main, then the padded cellWrapper, which
 * holds the icon and text stacks.
 */
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell
{
    public class ImageTitleSubTitleCell : ViewCell
    {
		public ImageTitleSubTitleCell (string imageSource, string titleSource, string colorSource, string colorSourceBackground, string subTitleSource)
        {
            StackLayout main = new StackLayout { Orientation = StackOrientation.Horizontal };
            // Horizontal orientation puts the icon beside the title block.
            StackLayout cellWrapper = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 10, 10, 10)
            };

            // The right padding of 10 is the gap between the icon and the text column, added to
            // cellWrapper's padding of 10 on every side.
            StackLayout icon = new StackLayout
            {
                Padding = new Thickness(0, 0, 10, 0),
                VerticalOptions = LayoutOptions.Center
            };
            Image image = new Image { HeightRequest = 25, WidthRequest = 25};

            image.SetBinding(Image.SourceProperty, imageSource);
            icon.Children.Add(image);



            // Spacing 0 stacks the labels with no gap between them, and centering lines the text
            // block up with the icon.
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

            nameWrapper.Children.Add(title);
            nameWrapper.Children.Add(subTitle);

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
            // Only the grid gets the background binding, so the color covers the full row width
            // that its single star column gives to main.
            grid.SetBinding(Grid.BackgroundColorProperty, colorSourceBackground);
            grid.Children.Add(main);
            Grid.SetColumn(main, 0);

            View = grid;
        }
	}
}
