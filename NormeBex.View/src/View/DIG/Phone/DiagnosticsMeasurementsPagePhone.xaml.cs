/*
 * Shows measurement values from the DiagnosticsViewModel shared with the other diagnostics pages.
 * The settings image toggles the settings panel, and the refresh image runs the view model's
 * RefreshDiagnosticMeasurementsCommand. When device information and value descriptors are already
 * loaded, it reads the selected values at once; otherwise it loads the initial values on a
 * background task and sets HasSettings afterwards. The button handlers open selection pop-ups on
 * RlRoot, and ShowMeasurement follows whether the page is showing.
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
    public partial class DiagnosticsMeasurementsPagePhone : ContentPage
    {
        public DiagnosticsMeasurementsPagePhone(DiagnosticsViewModel diagnosticsViewModel)
        {
            this.InitializeComponent();
            this.ViewModel = diagnosticsViewModel;
            // Cleared on each construction, so the settings panel starts hidden even if it was
            // left open on the shared view model.
            this.ViewModel.ShowMeasurementSettingsPhone = false;
            this.BindingContext = this.ViewModel;

            var tapSettingsGestureRecognizer = new TapGestureRecognizer { Command = new Command(() => { this.ViewModel.ShowMeasurementSettingsPhone = !this.ViewModel.ShowMeasurementSettingsPhone; }) };

            this.ImgSettings.GestureRecognizers.Add(tapSettingsGestureRecognizer);
            this.ImgRefreshMeasurements.GestureRecognizers.Add(new TapGestureRecognizer { Command = this.ViewModel.RefreshDiagnosticMeasurementsCommand });

            // The initial read is skipped only when both are non-null;
            // ReadSelectedMeasurementValues then runs on the constructing thread.
            if (this.ViewModel.DiagnosticsDeviceInformation != null && this.ViewModel.DiagnosticMeasurementValueDescriptors != null)
            {
                this.ViewModel.HasSettings = true;
                this.ViewModel.ReadSelectedMeasurementValues();
            }
            else
            {
                // On this path HasSettings becomes true only after ReadMainPageInitialValues
                // returns, and it is set on the main thread.
                Task.Run(() =>
                {
                    this.ViewModel.ReadMainPageInitialValues();
                    ThreadHelper.BeginInvokeOnMainThread(() =>
                    {
                        this.ViewModel.HasSettings = true;
                    });
                });
            }

            this.SlStatusBarContainer.Children.Add(this.ViewModel.GenerateStatusBarView(this, this.RlRoot));
        }

        public DiagnosticsViewModel ViewModel { get; set; }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.ViewModel.ShowMeasurement = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Cleared when the page is hidden, so the view model knows measurements are no longer
            // showing.
            this.ViewModel.ShowMeasurement = false;
        }

        /// <summary>
        /// Every pop-up is given RlRoot as the layout to show in; the null arguments here and in
        /// the next handler pass no further values.
        /// </summary>
        void ShowMeasurement1SelectionPopUpButtonPressed(object sender, EventArgs e)
        {
            this.ViewModel.ShowMeasurment1SelectionPopUp(this.RlRoot, null, null);
        }

        void ShowMeasurement2SelectionPopUpButtonPressed(object sender, EventArgs e)
        {
            this.ViewModel.ShowMeasurment2SelectionPopUp(this.RlRoot, null);
        }

        void ShowMeasurement1PeakSelectionPopUpButtonPressed(object sender, EventArgs e)
        {
            this.ViewModel.ShowMeasurment1PeakSelectionPopUp(this.RlRoot);
        }

        void ShowMeasurement2PeakSelectionPopUpButtonPressed(object sender, EventArgs e)
        {
            this.ViewModel.ShowMeasurment2PeakSelectionPopUp(this.RlRoot);
        }

        void ShowRefreshTimerPopUpButtonPressed(object sender, EventArgs e)
        {
            this.ViewModel.ShowRefreshTimerPopUp(this.RlRoot);
        }
    }
}
