/*
 * Builds a contact menu page in code: a navigation bar above a list bound to the view model's
 * MenuItems, all placed in a view stack. Tapping a row branches on its item type. Salesman,
 * internal-sales and company rows open an action sheet to call or email. Service and hotline rows
 * dial at once. The CRO hotline row pushes a ServiceRequestPage onto root or detail navigation
 * depending on the device idiom. After the switch the list's selection is cleared. Each time the
 * page appears, contact data loading is started on a background task.
 */
using System;
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.APP;
using NormeBex.Contracts.MENU.Enums;
using NormeBex.Contracts.MENU.Models;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.View.Core.Helpers;
using Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zalvaren.App.View.Core.ZalvarenControls;
using JalvaVio.App.View.Core;
using NormeBex.View.ViewModel.MENU;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording;

namespace NormeBex.View.View.MENU
{
    internal sealed class ContactPage :
        ZalvarenContentPage
    {
        private readonly BaseListView<ContactItem, ContactItemType> _contactListView;
        private readonly ILocalizationManager _localizer;
        private readonly ContactViewModel _viewModel;

        /// <summary>
        /// Passed unchanged to ServiceRequestPage. It stays null unless the creator of the page
        /// sets it before a CRO hotline row is tapped.
        /// </summary>
        public string Serialnumber { get; set; }
        
        /// <summary>
        /// Also passed to ServiceRequestPage, and false unless set by the creator.
        /// </summary>
        public bool IsSensorConnected { get; set; } = false;

        public ContactPage()
        {
            // The same view model instance serves as the binding context and as the source of
            // MenuItems, phone numbers, emails and dialing.
            _viewModel = Ioc.Current.GetInstance<ContactViewModel>();
            _localizer = Ioc.Current.GetInstance<ILocalizationManager>();

            PlatformSpecificHelper.SetIOSUseSafeArea(this);

            BindingContext = _viewModel;
            BackgroundColor = ZalvarenColors.TopBarBackgroundColor;
            // The native navigation bar is hidden because NavigationBarView, built just below,
            // takes its place.
            NavigationPage.SetHasNavigationBar(this, false);
            // The second argument is null on Android and a localized string on other platforms.
            // The third is the back action, the sixth asks ServiceRecordingManager to stop for
            // this page, and the final flag is true only on tablets.
            var navigationBarView = new NavigationBarView(_localizer.GetRessource("UserE_sId_220628_081304"),
                                                          Device.RuntimePlatform == Device.Android
                                                              ? null
                                                              : _localizer.GetRessource("5349"),
                                                          () =>
                                                          {
                                                              // PopAsync is queued through the main-thread helper
                                                              // rather than run directly from the bar's callback.
                                                              ThreadHelper.BeginInvokeOnMainThread(async () =>
                                                              {
                                                                  await Navigation.PopAsync();
                                                              });
                                                          },
                                                          null,
                                                          null,
                                                          async () =>
                                                          {
                                                              await ServiceRecordingManager.RequestStopAsync(this);
                                                          },
                                                          Device.Idiom == TargetIdiom.Tablet)
                                    {
                                        HeightRequest = AppConstants.NavigationBarHeight,
                                        MinimumHeightRequest = AppConstants.NavigationBarHeight,
                                        IsBackNavEnabled = true,
                                        IsShareVisible = false,
                                        HorizontalOptions = LayoutOptions.FillAndExpand
                                    };
            
            // The list holds the MenuItems instance read at construction. Assigning a new
            // collection to the view model property later would not reach this list.
            _contactListView = new BaseListView<ContactItem, ContactItemType>(null, async (selectedItem) => { await Selected(selectedItem); })
            {
                HasUnevenRows = true,
                BackgroundColor = ZalvarenColors.DefaultBackgroundColor,
                ItemsSource = _viewModel.MenuItems
            };
            
            var mainLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = ZalvarenColors.DefaultBackgroundColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    navigationBarView,
                    _contactListView
                }
            };

            // The view stack becomes the page content, and the main layout is handed to it through
            // Initialize rather than set as Content directly.
            _viewStack = new ViewStack
            {
                BackgroundColor = ZalvarenColors.DefaultBackgroundColor
            };

            Content = _viewStack;
            _viewStack.Initialize(mainLayout);
        }

        private async Task Selected(ContactItem selectedItem)
        {
            switch (selectedItem.CustomListItemKey)
            {
                // Salesman1 and InternalSales share one path. The inner switch picks the pair, for
                // example InternalSales uses InternalSalesPhone and InternalSalesEmail. The empty
                // defaults are always overwritten, because only these two keys reach the inner
                // switch.
                case ContactItemType.Salesman1:
                case ContactItemType.InternalSales:

                    var phone = string.Empty;
                    var email = string.Empty;

                    switch (selectedItem.CustomListItemKey)
                    {
                        case ContactItemType.Salesman1:
                            phone = _viewModel.AgentPhone;
                            email = _viewModel.AgentEmail;
                            break;
                        case ContactItemType.InternalSales:
                            phone = _viewModel.InternalSalesPhone;
                            email = _viewModel.InternalSalesEmail;
                            break;
                    }

                    ContactSelected(selectedItem.Title, phone, email);
                    break;
                // Service and Hotline dial straight away, with no action sheet.
                case ContactItemType.Service:
                    _viewModel.Dial(_viewModel.ServicePhone);
                    break;
                case ContactItemType.Hotline:
                    _viewModel.Dial(_viewModel.ServiceHotline);
                    break;
                // Both branches pass the same three values. Tablets push onto RootNavigation, and
                // every other idiom pushes onto DetailNavigation.
                case ContactItemType.CROHotline:
                    if (Device.Idiom == TargetIdiom.Tablet)
                    {
                        await Ioc.Current.GetInstance<IMainNavigation>().RootNavigation
                                .PushAsync(new ServiceRequestPage(IsSensorConnected,
                                                                  Serialnumber,
                                                                  _viewModel.ServiceHotline));
                    }
                    else
                    {
                        await Ioc.Current.GetInstance<IMainNavigation>()
                                 .DetailNavigation.PushAsync(new ServiceRequestPage(IsSensorConnected,
                                                                                    Serialnumber,
                                                                                    _viewModel.ServiceHotline));
                    }

                    break;

                // CompanyPhone uses the same call-or-mail sheet as the salesman rows, with the
                // company's phone and email.
                case ContactItemType.CompanyPhone:
                {
                    var companyPhone = _viewModel.CompanyPhone;
                    var companyEmail = _viewModel.CompanyEmail;
                    ContactSelected(selectedItem.Title, companyPhone, companyEmail);
                }

                    break;
            }

            // This runs after every handled type, and also for enum values with no case, which do
            // nothing else.
            _contactListView.SelectedItem = null;
        }

        /// <summary>
        /// Returns as soon as the work is queued on the main thread, so Selected does not wait for
        /// the user's choice.
        /// </summary>
        private void ContactSelected(string name, string phone, string email)
        {
            ThreadHelper.BeginInvokeOnMainThread(async () =>
            {
                // The title formats the contact name into a localized pattern. The cancel label
                // comes from resource "12", there is no destructive button, and the two remaining
                // strings are the options.
                var userInput = await DisplayActionSheet(string.Format(_localizer.GetRessource("UserF_sId_220706_162321"),
                                                                       name),
                                                         _localizer.GetRessource("12"),
                                                         null,
                                                         _localizer.GetRessource("UserE_sId_220628_080059"),
                                                         _localizer.GetRessource("UserF_sId_220706_162241"));

                // The result is matched against the same resource lookups used for the buttons.
                // Cancel or a dismissed sheet matches neither, so nothing happens.
                if (userInput == _localizer.GetRessource("UserE_sId_220628_080059"))
                {
                    _viewModel.Dial(phone);
                }

                if (userInput == _localizer.GetRessource("UserF_sId_220706_162241"))
                {
                    // SendMail is awaited, while Dial above is called without awaiting.
                    await _viewModel.SendMail(email);
                }
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Loading starts on the thread pool and is not awaited, so OnAppearing returns at once
            // and the list can show before the data arrives.
            Task.Run(() => _viewModel.LoadContactDataIfRequired());
        }
    }
}
