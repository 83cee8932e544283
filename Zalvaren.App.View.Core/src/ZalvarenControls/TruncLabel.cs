/*
 * Label that by default cuts overlong text at its end with an ellipsis.
 */
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls
{
    public class TruncLabel : Label
    {
        public TruncLabel()
        {
            LineBreakMode = LineBreakMode.TailTruncation;
        }
    }
}
