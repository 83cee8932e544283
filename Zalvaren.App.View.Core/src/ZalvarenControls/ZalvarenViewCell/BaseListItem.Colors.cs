/*
 * Declares two Color fields, visible to every partial part of BaseListItem.
 */
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell
{
    public partial class BaseListItem
    {
        private Color _color;
        private Color _colorBackground;
    }
}
