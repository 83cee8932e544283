/*
 * Holds one pop-up list entry: its shown text and whether it is selected.
 */
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls
{
    internal class PopUpListItem
    {
        public string Description { get; set; }

        public bool IsSelected { get; set; }
    }
}
