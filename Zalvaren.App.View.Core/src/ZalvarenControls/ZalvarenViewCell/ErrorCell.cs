/*
 * Builds a disabled list cell that shows a bold title above a detail line. The text, the text
 * colour and the background are all bound through property paths that are passed in as strings and
 * resolve against the row's binding context.
 */
using Xamarin.Forms;
using Zalvaren.App.View.Core.Styles;

namespace Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell
{
    public class ErrorCell : ViewCell
    {
        public ErrorCell(string titleSource, string subTitleSource, string colorSource, string colorSourceBackground)
        {
            var frame = new StackLayout
            {
                Padding = new Thickness(10, 10, 10, 10),
            };
            // The argument is a binding path on the row item, not a colour value. It is set on the
            // padded outer layout, so the colour also fills the padding.
            frame.SetBinding(StackLayout.BackgroundColorProperty, colorSourceBackground);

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
            // The title and subtitle share one colour path, so both lines always change colour
            // together.
            title.SetBinding(Label.TextColorProperty, colorSource);
            subTitle.SetBinding(Label.TextProperty, subTitleSource);
            subTitle.SetBinding(Label.TextColorProperty, colorSource);

            stack.Children.Add(title);
            stack.Children.Add(subTitle);
            frame.Children.Add(stack);
            // Disabling the cell stops it from responding to taps, so an error row cannot be
            // selected.
            IsEnabled = false;
            View = frame;
        }
    }
}
