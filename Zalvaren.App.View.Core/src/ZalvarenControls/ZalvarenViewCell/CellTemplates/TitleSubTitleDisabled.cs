/*
 * Builds a cell from two styled labels in a padded stack, with all text and colors bound to paths
 * on the row's BindingContext.
 */
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell.CellTemplates
{
    /// <summary>
    /// A title and subtitle row that cannot be selected. Every argument is a binding path on the
    /// row's BindingContext.
    /// </summary>
    public class TitleSubTitleDisabled : ViewCell
    {
        public TitleSubTitleDisabled(string titleSource, string colorSource, string colorSourceBackground, string subTitleSource)
        {
            // An opacity of 0.5 dims the whole row, including both labels and the bound
            // background.
            var wrapper = new StackLayout
            {
                Padding = new Thickness(10, 10, 10, 10),
                Spacing = 0,
                Opacity = 0.5
            };
            wrapper.SetBinding(StackLayout.BackgroundColorProperty, colorSourceBackground);

            var title = new Label { Style = ZalvarenLabelStyles.TableCellBoldStyle };
            title.SetBinding(Label.TextProperty, titleSource);
            // Only the title's color is bound; the subtitle keeps the color of its style.
            title.SetBinding(Label.TextColorProperty, colorSource);
            var subTitle = new Label { Style = ZalvarenLabelStyles.TableCellDetailStyle };
            subTitle.SetBinding(Label.TextProperty, subTitleSource);

            wrapper.Children.Add(title);
            wrapper.Children.Add(subTitle);

            // The cell is disabled so that it cannot be selected; the opacity only changes how it
            // looks.
            IsEnabled = false;
            View = wrapper;
        }
    }
}
