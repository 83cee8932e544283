/*
 * Hosts a given PairingView as the content of a navigation page. It sets the title, the default
 * background, iOS safe-area use and a localized back-button title taken from the localization
 * manager resolved through Ioc. The page keeps the view so that CancelPairing can forward to it.
 * The lifecycle overrides only call their base implementations.
 */
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    public class PairingPage : ContentPage
    {
        PairingView pairingView;

        public PairingPage(PairingView pairingView, string title)
        {
            PlatformSpecificHelper.SetIOSUseSafeArea(this);
            this.pairingView = pairingView;
            Title = title;
            Content = pairingView;
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, Ioc.Current.GetInstance<ILocalizationManager>().GetRessource("5349"));
            BackgroundColor = ZalvarenColors.DefaultBackgroundColor;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }

        public void CancelPairing()
        {
            // Does nothing when the page was built with a null view.
            pairingView?.CancelPairing();
        }
    }
}
