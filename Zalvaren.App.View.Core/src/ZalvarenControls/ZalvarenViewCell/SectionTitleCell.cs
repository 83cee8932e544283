/*
 * Renders a header-style row holding a single label bound to titleSource, with a transparent
 * background and no image or color bindings.
 */
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;
namespace Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell
{
    public class SectionTitleCell : ViewCell
    {
		public SectionTitleCell (string titleSource)
        {
            StackLayout main = new StackLayout { Orientation = StackOrientation.Horizontal, BackgroundColor = ZalvarenColors.TransparentColor };
            // Top padding of 15 against bottom padding of 5 pushes the title toward the rows
            // beneath it, and end alignment keeps its text at the bottom.
            StackLayout cellWrapper = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(10, 15, 10, 5)
            };

            StackLayout nameWrapper = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
            };
            Label title = new Label { Style = ZalvarenLabelStyles.TableCellDetailStyle, VerticalTextAlignment= TextAlignment.End };
            title.SetBinding(Label.TextProperty, titleSource);

            nameWrapper.Children.Add(title);

            cellWrapper.Children.Add(nameWrapper);

            main.Children.Add(cellWrapper);

            View = main;

            // The header is disabled so that it is not treated as a selectable row.
            IsEnabled = false;
        }
	}
}
