/*
 * Shows the diagnostic event log for a DiagnosticsViewModel shared with the other diagnostics
 * pages. On construction it either binds DiagnosticsEventLogItems that are already loaded, or
 * reads the log on a background task, showing progress in PbProgress and revealing LvMenu only
 * once reading ends. Selecting a row stores the item in the view model and pushes a detail page
 * built on the same view model. Tapping the refresh image reads the log again only when
 * ReadEventLogNew returns true. ShowEvents is kept in step with whether the page is showing.
 */
using System;
using System.Threading.Tasks;
using JalvaVio.App.View.Core;
using NormeBex.Contracts.MENU.Interfaces;
using NormeBex.View.ViewModel.DIG;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.View.Core.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NormeBex.View.View.DIG.Phone
{
    public partial class DiagnosticsEventsPagePhone : ContentPage
    {
        public DiagnosticsEventsPagePhone(DiagnosticsViewModel diagnosticsViewModel)
        {
            this.InitializeComponent();
            this.ViewModel = diagnosticsViewModel;
            this.BindingContext = this.ViewModel;
            // Set here as well as in OnAppearing, so the flag is already true while the log is
            // being read.
            this.ViewModel.ShowEvents = true;
           
            // A null list means the log has not been read for this view model yet; a list that is
            // not null, even an empty one, is bound straight away without reading again.
            if (this.ViewModel.DiagnosticsEventLogItems == null)
            {
                Task.Run(() =>
                {
                    // ReadEventLog blocks this background thread. Its callback value is divided by
                    // 100d to fit the progress bar's 0 to 1 range, so 45 becomes 0.45, and each
                    // update is queued onto the main thread.
                    this.ViewModel.ReadEventLog((i) => ThreadHelper.BeginInvokeOnMainThread(() => PbProgress.Progress = i / 100d));
                    // Queued after ReadEventLog returns, so the list is bound only once the items
                    // exist.
                    ThreadHelper.BeginInvokeOnMainThread(() =>
                    {
                        this.LvMenu.ItemsSource = this.ViewModel.DiagnosticsEventLogItems;
                        this.LvMenu.IsVisible = true;
                    });
                });
            }
            else
            {
                this.LvMenu.ItemsSource = this.ViewModel.DiagnosticsEventLogItems;
                this.LvMenu.IsVisible = true;
            }

            this.LvMenu.ItemSelected += (sender, args) =>
            {
                if (args.SelectedItem is DiagnosticsEventLogItem item)
                {
                    // The detail page receives the whole view model rather than the item, so it
                    // finds the row through SelectedDiagnosticsEventLogItem, which must be set
                    // before the push.
                    this.ViewModel.SelectedDiagnosticsEventLogItem = item;
                    ThreadHelper.BeginInvokeOnMainThread(() =>
                    {
                        this.Navigation.PushAsync(new DiagnostisEventDetailPagePhone(this.ViewModel));
                    });
                }
                // Clearing the selection lets the same row be tapped again. The resulting
                // ItemSelected call carries a null item, which the type check skips.
                this.LvMenu.SelectedItem = null;
            };

            this.ImgRefreshEvents.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(this.RefreshDiagnosticsEventsButtonPressed) });

            var localizer = Ioc.Current.GetInstance<ILocalizationManager>();

            NavigationPage.SetBackButtonTitle(this, localizer.GetRessource("5349"));            

            this.SlStatusBarContainer.Children.Add(this.ViewModel.GenerateStatusBarView(this, this.RlRoot));
        }

        public DiagnosticsViewModel ViewModel { get; set; }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.ViewModel.ShowEvents = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            this.ViewModel.ShowEvents = false;
        }

        void RefreshDiagnosticsEventsButtonPressed()
        {
            Task.Run(() =>
            {
                // Runs on the background thread; when it returns false, the list and progress bar
                // are left as they are.
                if (this.ViewModel.ReadEventLogNew())
                {
                    ThreadHelper.BeginInvokeOnMainThread(() =>
                    {
                        // The reset is queued before the reread, so the old items disappear and
                        // progress starts from zero while loading runs.
                        PbProgress.Progress = 0;
                        this.LvMenu.ItemsSource = null;
                    });

                    this.ViewModel.ReadEventLog((i) => ThreadHelper.BeginInvokeOnMainThread(() => PbProgress.Progress = i / 100d));
                    ThreadHelper.BeginInvokeOnMainThread(() =>
                    {
                        this.LvMenu.ItemsSource = this.ViewModel.DiagnosticsEventLogItems;
                    });
                }
            });
        }
    }
}
