using Xamarin.Forms;

namespace JalvaVio.App
{
    /// <summary>
    /// The tablet's empty detail pane, shown beside the menu until a menu row opens a page.
    /// </summary>
    public class StartView : ContentPage
    {
        public StartView()
        {
            SetDynamicResource(StyleProperty, "ContentPageStyle");
        }
    }
}
