/*
 * Button subclass with no added behaviour; it acts exactly like Button.
 */
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls
{
    public class ZalvarenButton : Button
    {
        public ZalvarenButton()
        {
        }
    }
}
