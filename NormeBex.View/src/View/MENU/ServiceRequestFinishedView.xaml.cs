/*
 * Builds, entirely in code, the confirmation page shown once a service request is finished. The
 * page hides the system navigation bar and puts its own NavigationBarView above a stack of an
 * image, localized texts and the hotline number. The bar's back action first removes the most
 * recent ServiceRequestPage from the navigation stack and then pops this page, so the user skips
 * past the request form. Tapping the hotline label calls Dial, which picks a dialer by platform
 * and shows a localized error if dialing throws.
 */
using Xamarin.Forms;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using JalvaVio.App.View.Core;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Extensions;
using Zalvaren.App.Core.CrossPlatformPlugins;
using CyraRen;
using ZALVAREN.EddDtmSuite.APP;
using Zalvaren.App.Core.Helper;
using ZALVAREN.EddDtmSuite.APP.Model;
using System.Linq;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.View.Core.ZalvarenControls;
using Zalvaren.App.View.Core.Styles;

namespace NormeBex.View.View.MENU
{
	public class ServiceRequestFinishedView : ZalvarenContentPage
	{
        private readonly ILocalizationManager _localizer;
		
        /// <summary>
        /// Used only by Dial to report a failed dial.
        /// </summary>
        private readonly IProgressHud _progressHud;
		
        /// <summary>
        /// Shown as the label text and passed to Dial on tap; when it is null or blank, tapping
        /// does nothing.
        /// </summary>
        private readonly string _serviceHotline;
		
        public ServiceRequestFinishedView (string serviceHotline)
		{
            PlatformSpecificHelper.SetIOSUseSafeArea(this);
			_serviceHotline = serviceHotline;
			_localizer = Ioc.Current.GetInstance<ILocalizationManager>();
			_progressHud = Ioc.Current.GetInstance<IProgressHud>();
			// The custom bar added as the first child of stkMain takes the place of the system bar
			// hidden here.
			NavigationPage.SetHasNavigationBar(this, false);
			// The second argument is null on Android and a localized string on other platforms;
			// the flag after the three nulls is true only on tablets.
			var navigationBar = new NavigationBarView(_localizer.GetRessource("DevB_sId_220628_081304"), 
													   (Device.RuntimePlatform == Device.Android ? null : _localizer.GetRessource("5349")),
                                                   	   () =>
                                                   	   {
                                                   	   	// The navigation stack is changed inside this
                                                   	   	// action, so the work is marshalled onto the main
                                                   	   	// thread.
                                                   	   	ThreadHelper.BeginInvokeOnMainThread(async () =>
                                                   	   	{
                                                   	   			// For the stack [Menu, ServiceRequestPage, this],
                                                   	   			// the removal leaves [Menu, this] and the pop leaves
                                                   	   			// [Menu]. LastOrDefault picks the most recent
                                                   	   			// request page if several are on the stack; if none
                                                   	   			// is found, only this page is popped.
                                                   	   			var serviceRequestView = Navigation.NavigationStack.LastOrDefault(p => p is ServiceRequestPage);
                                                   	   			if(serviceRequestView != null)
                                                   	   			{
                                                   	   				Navigation.RemovePage(serviceRequestView);
                                                   	   			}
		                                                        await Navigation.PopAsync();
		                                                	});
                                                   	   },
                                                    null,
                                                    null,
                                                   null,
                                                   (Device.Idiom == TargetIdiom.Tablet),
                                                   double.NaN)
				{
					HeightRequest = AppConstants.NavigationBarHeight,
					MinimumHeightRequest = AppConstants.NavigationBarHeight,
					IsBackNavEnabled = true,
					IsShareVisible = false
				};

			navigationBar.HorizontalOptions = LayoutOptions.FillAndExpand;

			// The page takes the bar's color, so any page area not covered by stkMain matches the
			// bar.
			BackgroundColor = navigationBar.BackgroundColor;

			var lbl = new Label
			{
				Text = _serviceHotline,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				Style=ZalvarenLabelStyles.TableCellPhoneNumberStyle
			};

			lbl.GestureRecognizers.Add(new TapGestureRecognizer()
			{
				Command = new Command(() => Dial(_serviceHotline))
			});

			// The fixed top padding of 250 pushes the confirmation block down by the same amount
			// on every screen size.
			var stkConfirmation = new StackLayout
			{
                Orientation = StackOrientation.Vertical,
                BackgroundColor = ZalvarenColors.DefaultBackgroundColor,
				Padding = new Thickness()
				{
					Top = 250,
					Left = 10,
					Right = 10
				},
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children =
				{
					new Image()
					{
						Source = DtmPicturesLib.GetImage("Misc.betriebsbereit_color.png"),
						WidthRequest = 50
					},
					new Label
					{
						Text=_localizer.GetRessource("DevA_sId_230113_151726"),
						HorizontalOptions = LayoutOptions.CenterAndExpand,
						HorizontalTextAlignment = TextAlignment.Center,
                        TextColor=ZalvarenColors.DefaultForegroundColor,
                        Style=ZalvarenLabelStyles.DescriptionLargeBoldStyle
					},
					new Label
					{
						Text=_localizer.GetRessource("DevA_sId_230113_151906"),
						HorizontalOptions = LayoutOptions.CenterAndExpand,
						HorizontalTextAlignment = TextAlignment.Center,
                        Style=ZalvarenLabelStyles.DescriptionMicroStyle
					},
					new Label
					{
						Text=_localizer.GetRessource("DevA_sId_230113_152000"),
						Margin = new Thickness
						{
							Top = 50
						},
						HorizontalOptions = LayoutOptions.CenterAndExpand,
						HorizontalTextAlignment = TextAlignment.Center,
                        Style=ZalvarenLabelStyles.DescriptionStyle
					},
					new Label
					{
						Text=_localizer.GetRessource("DevA_sId_230113_152204"),
						HorizontalOptions = LayoutOptions.CenterAndExpand,
						HorizontalTextAlignment = TextAlignment.Center,
                        Style=ZalvarenLabelStyles.DescriptionMicroStyle
					},
					lbl
				}
			};

			var stkMain = new StackLayout
			{
                Orientation = StackOrientation.Vertical,
				Children = { navigationBar, stkConfirmation }
			};

			Content = stkMain;
		}

		public void Dial(string number)
		{
			// A null, empty or whitespace number returns silently, without showing any error.
			if (string.IsNullOrWhiteSpace(number))
				return;

			try
			{
				// On Android the dialer is resolved from the container each time this runs; every
				// other platform uses the Xamarin.Essentials PhoneDialer.
				if (DeviceInfo.Platform == DevicePlatform.Android)
				{
                    Ioc.Current.GetInstance<IPlatformSpecifics>().PhoneDialer_Open(number);
				}
				else
				{
					PhoneDialer.Open(number);
				}
			}
			catch
			{
				// The bare catch handles any exception from either dialer and shows the localized
				// message, passing 3000 as the display duration.
				_progressHud.ShowError(_localizer.GetRessource("DevC_sId_171018_187"), 3000);
			}
		}
	}
}
