/*
 * Page base classes. One sets a named placeholder as the navigation title icon. The other makes a
 * PopupLayout its whole content and sends popup requests through it. ShowPopup gets the view and a
 * position kind from PopupViewFactory, then calls the matching PopupLayout method.
 */
using System;
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public class ContentPageNoIcon : ContentPage
    {
        public ContentPageNoIcon()
        {
            NavigationPage.SetTitleIcon(this, "NullImage.png");
        }
    }

    public class ContentPageWithPopup : ContentPageNoIcon
    {
        private PopupLayout popup;

        protected PopupLayout Popup
        {
            get
            {
                return popup;
            }
        }

        public ContentPageWithPopup()
        {
            popup = new PopupLayout();

            this.Content = popup;
        }

        public async Task ClosePopup()
        {
            await Popup.DismissPopup();
        }

        public async Task ShowPopup(Object bindingContext, PopupViewFactory.PopupViewType popupType)
        {
            var factory = new PopupViewFactory();

            // Passes the layout's current size. The three checks below are separate, so any other
            // position kind creates the view but shows nothing.
            var view = factory.CreatePopupView(popupType, bindingContext, this.popup.Width, this.popup.Height);
            var popupPosition = factory.GetPopupPosition(popupType);

            if (popupPosition == PopupViewFactory.PopupViewPosition.center)
            {
                await Popup.ShowPopupAtCenter(view);
            }
            if (popupPosition == PopupViewFactory.PopupViewPosition.centerWithKeyboard)
            {
                await Popup.ShowPopupAtCenterWithKeyboard(view);
            }
            if (popupPosition == PopupViewFactory.PopupViewPosition.top)
            {
                await Popup.ShowPopupAtTop(view, 0);
            }
        }
    }
}
