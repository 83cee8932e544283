using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell
{
    /// <summary>
    /// A row of fixed height that shows a label over its value (the Label and Value of the item);
    /// lists size themselves by RowHeight times their rows.
    /// </summary>
    public class ZalvarenViewCellSubDetail : ViewCell
    {
        public const int RowHeight = 60;

        public ZalvarenViewCellSubDetail()
        {
            var label = new Label { Style = ZalvarenLabelStyles.TableCellStyle };
            label.SetBinding(Label.TextProperty, "Label");
            var value = new Label { Style = ZalvarenLabelStyles.TableCellDetailStyle };
            value.SetBinding(Label.TextProperty, "Value");

            View = new StackLayout
            {
                Padding = new Thickness(10, 5),
                HeightRequest = RowHeight,
                Spacing = 2,
                Children = { label, value }
            };
        }
    }
}
