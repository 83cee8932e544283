/*
 * Declares what the hosting page offers its parameter pages: showing and closing pages, sub pages,
 * assistants and popups, plus an info message.
 */
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// The page hosting parameter pages: it shows pages, sub pages, assistants and popups.
    /// </summary>
    public interface ISplitViewController
    {
        void ShowAssistant(AssistantManager assistant);

        Task ShowAssistantAsync(string assistantName, string popupTitle = null);

        void CloseAssistant();

        void ShowPage(NavigationItem page);

        void ShowSubPage(NavigationItem page, string backNavigationText);

        void ClosePage();

        /// <summary>
        /// Takes a binding context together with a popup type; the overload below takes a ready
        /// Xamarin.Forms view instead.
        /// </summary>
        Task ShowPopup(object bindingContext, PopupViewFactory.PopupViewType popupType);

        Task ShowPopup(Xamarin.Forms.View popup);

        Task ClosePopup();

        void InfoMessage(string title, string message);
    }
}
