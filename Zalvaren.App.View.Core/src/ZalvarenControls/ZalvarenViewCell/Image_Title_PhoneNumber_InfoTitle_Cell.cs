/*
 * Builds a three-line list row whose last line uses the phone-number label style. Otherwise it has
 * the same structure as the info-title cell: a 25x25 image beside a zero-spacing column of title,
 * subtitle and a third label. Each string argument is a binding path on the cell's BindingContext,
 * so infoTitleSource names the property that holds the number text. The title's text color follows
 * colorSource, and the background of the wrapping grid follows colorSourceBackground.
 */
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell
{
    public class Image_Title_PhoneNumber_InfoTitle_Cell : ViewCell
    {
		public Image_Title_PhoneNumber_InfoTitle_Cell (string imageSource, string titleSource, string colorSource, string colorSourceBackground, string subTitleSource, string infoTitleSource)
        {
            StackLayout main = new StackLayout { Orientation = StackOrientation.Horizontal };
            // Padding of 10 on every side keeps the icon and text away from the row edges, and the
            // icon stack adds 10 more on its right only.
            StackLayout cellWrapper = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 10, 10, 10)
            };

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
            // Despite its name, this label shows the value bound through infoTitleSource, and only
            // its style marks it as a phone number.
            Label infoTitle = new Label { Style = ZalvarenLabelStyles.TableCellPhoneNumberStyle };
            infoTitle.SetBinding(Label.TextProperty, infoTitleSource);

            nameWrapper.Children.Add(title);
            nameWrapper.Children.Add(subTitle);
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
            // The background is bound on the grid rather than on main, so it covers the full cell
            // width that the single star column stretches to.
            grid.SetBinding(Grid.BackgroundColorProperty, colorSourceBackground);
            grid.Children.Add(main);
            Grid.SetColumn(main, 0);

            View = grid;
        }

        
	}
}
