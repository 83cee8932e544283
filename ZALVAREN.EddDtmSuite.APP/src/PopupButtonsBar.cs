using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// The Cancel and OK buttons at the bottom of a popup; the buttons are reachable so that a
    /// popup can enable OK only for valid input.
    /// </summary>
    public class PopupButtonsBar : StackLayout
    {
        public Button OkButton { get; set; }

        public Button CancelButton { get; set; }
    }
}
