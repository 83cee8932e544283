/*
 * Entry menu of the phone diagnostics pages. The constructor subscribes to the navigation's
 * PagePopped event and to the sleep and resume events of the view model's Diagnosis. It then loads
 * the initial values on a background task, builds menu entries filtered by device capability and
 * environment, sets the menu height and starts status bar refreshing. Selecting an entry pushes
 * the page for its Index, always passing the same view model. When a DiagnosticsMainPagePhone is
 * popped, the handlers are removed and OnClose stops any refreshing still running.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JalvaVio.App.View.Core;
using NormeBex.Contracts.MENU.Interfaces;
using NormeBex.View.ViewModel.DIG;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.View.Core.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Enums;

namespace NormeBex.View.View.DIG.Phone
{
    public partial class DiagnosticsMainPagePhone : ContentPage
    {
        public DiagnosticsMainPagePhone(DiagnosticsViewModel diagnosticsViewModel)
        {
            this.InitializeComponent();
            var localizer = Ioc.Current.GetInstance<ILocalizationManager>();
            this.ViewModel = diagnosticsViewModel;
            this.BindingContext = this.ViewModel;
            // These three subscriptions are removed only in OnPagePopped.
            Ioc.Current.GetInstance<Zalvaren.App.View.Core.Helpers.IMainNavigation>().PagePopped += OnPagePopped;            
            // Sleep stops status bar refreshing and resume starts it again, so it does not run
            // while the app is asleep.
            diagnosticsViewModel.Diagnosis.OnAppSleep += OnSleep;
            diagnosticsViewModel.Diagnosis.OnAppResume += OnResume;
            
            Task.Run(() =>
            {
                // If DiagnosticsDeviceInformation is still null after this read, no menu is built
                // and status bar refreshing is not started.
                this.ViewModel.ReadMainPageInitialValues();
                if (this.ViewModel.DiagnosticsDeviceInformation != null)
                {
                    // Index is each entry's fixed identity for the selection switch, not its
                    // position. With the echo curve unavailable, the event log entry sits second
                    // in the list but keeps Index 3, so it still opens the events page.
                    var menuItems = new List<DiagnosticsPhoneMenuItem> { new DiagnosticsPhoneMenuItem { Description = localizer.GetRessource("2001"), Enabled = true, Index = 0 },
                                                                       new DiagnosticsPhoneMenuItem { Description = localizer.GetRessource("2807"), Enabled = this.ViewModel.DiagnosticsDeviceInformation.IsEchoCurveAvailable, Index = 1 },
                                                                       new DiagnosticsPhoneMenuItem { Description = localizer.GetRessource("3854"), Enabled = true, Index = 2 },
                                                                       new DiagnosticsPhoneMenuItem { Description = localizer.GetRessource("userA_sId_265"), Enabled = this.ViewModel.DiagnosticsDeviceInformation.IsEventLogAvailable, Index = 3 },
                                                                       new DiagnosticsPhoneMenuItem { Description = localizer.GetRessource("Kopf_sId_171018_146"), Enabled = true, Index = 4 },
                                                                       new DiagnosticsPhoneMenuItem { Description = localizer.GetRessource("UserB_sId_220817_075542"), Enabled = true, Index = 5 }};

                    // Unavailable entries are removed outright, so entries 1 and 3 are present
                    // only when their Enabled flag is true.
                    if (!this.ViewModel.DiagnosticsDeviceInformation.IsEchoCurveAvailable)
                    {
                        menuItems.RemoveAll(x => x.Index == 1);
                    }

                    if (!this.ViewModel.DiagnosticsDeviceInformation.IsEventLogAvailable)
                    {
                        menuItems.RemoveAll(x => x.Index == 3);
                    }

                    // The entry with Index 5 is kept only in the ETStandard environment.
                    if(Ioc.Current.GetInstance<IAppConfiguration>().CurrentBranchConfiguration.EnvironmentType != EnvironmentType.ETStandard)
                    {
                        menuItems.RemoveAll(x => x.Index == 5);
                    }
                    
                    this.ViewModel.DiagnosticsPhoneMenuItems = menuItems;
                    // Each row gets 50 units of height: six entries give 300, and four give 200.
                    this.ViewModel.DiagnosticsPhoneMenuHeight = menuItems.Count * 50;

                    ThreadHelper.BeginInvokeOnMainThread(() =>
                    {
                        // Started only after the menu has been assigned, and only when device
                        // information was read.
                        this.ViewModel.StartAutomaticStatusBarInfoRefreshing();
                    });
                }
            });

            this.LvMenu.ItemSelected += (_, args) =>
            {
                if (args.SelectedItem is DiagnosticsPhoneMenuItem item)
                {
                    switch (item.Index)
                    {
                        case 0:
                            this.Navigation.PushAsync(new DiagnosticsMeasurementsPagePhone(this.ViewModel));
                            break;
                        case 1:
                            this.Navigation.PushAsync(new DiagnosticsEchoCurvePagePhone(this.ViewModel));
                            break;
                        case 2:
                            this.Navigation.PushAsync(new DiagnosticsStatePagePhone(this.ViewModel));
                            break;
                        case 3:
                            this.Navigation.PushAsync(new DiagnosticsEventsPagePhone(this.ViewModel));
                            break;
                        case 4:
                            this.Navigation.PushAsync(new DiagnosticsDeviceInfoPagePhone(this.ViewModel));
                            break;
                        case 5:
                            // Index 5 opens a contact view built by IContactViewHelper from the
                            // device's serial number.
                            this.Navigation.PushAsync(Ioc.Current.GetInstance<IContactViewHelper>().CreateContactView(this.ViewModel.DiagnosticsDeviceInformation.SerialNumber));
                            break;
                        default:
                            break;
                    }
                }
                // Resetting the selection lets the same entry be chosen again; the resulting call
                // with a null item matches no case.
                this.LvMenu.SelectedItem = null;
            };

            NavigationPage.SetBackButtonTitle(this, localizer.GetRessource("5349"));
            
            this.SlStatusBarContainer.Children.Add(this.ViewModel.GenerateStatusBarView(this, this.RlRoot));
        }

        void OnResume()
        {
            this.ViewModel.StartAutomaticStatusBarInfoRefreshing();
        }

        void OnSleep()
        {
            this.ViewModel.StopAutomaticStatusBarInfoRefreshing();
        }

        /// <summary>
        /// PagePopped is raised for any popped page. The type check ignores the child pages pushed
        /// from this menu, but it tests the type, not this particular instance.
        /// </summary>
        void OnPagePopped(Page page)
        {
            if (page is DiagnosticsMainPagePhone)
            {
                Ioc.Current.GetInstance<Zalvaren.App.View.Core.Helpers.IMainNavigation>().PagePopped -= OnPagePopped;
                this.ViewModel.Diagnosis.OnAppSleep -= OnSleep;
                this.ViewModel.Diagnosis.OnAppResume -= OnResume;
                
                OnClose();
            }
        }

        public DiagnosticsViewModel ViewModel { get; set; }

        /// <summary>
        /// Each refresh loop of the shared view model is stopped only while its Is... flag reports
        /// that it is running.
        /// </summary>
        public void OnClose()
        {
            if (this.ViewModel.IsAutomaticEchoCurveRefreshing)
            {
                this.ViewModel.StopAutomaticEchoCurveRefreshing();
            }
            if (this.ViewModel.IsAutomaticStatusBarInfoRefreshing)
            {
                this.ViewModel.StopAutomaticStatusBarInfoRefreshing();
            }
        }
    }
}
