/*
 * Content page subclass that adds no behaviour of its own to ContentPage.
 */
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls
{
    public class PortraitPage : ContentPage
    {
        public PortraitPage()
        {
        }
    }
}
