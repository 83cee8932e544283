/*
 * Shows a wizard step bound to a shared proof-test view model, and makes three controls run that
 * model's commands when tapped.
 */
using System;
using Zalvaren.App.SerialNumberSearch.View.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvaren.App.SerialNumberSearch.View.View.ProofTestAssistantPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeviceSettingsWizardPage : ContentView, IProofTestWizardAdditionalActions
    {
        private ProofTestAssistantViewModel _viewModel;

        public DeviceSettingsWizardPage(ProofTestAssistantViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            // Only bindings inside RootGrid resolve against the view model.
            RootGrid.BindingContext = _viewModel;

            // Each command is read once here, so later replacing a command on the view model
            // doesn't reach these taps.
            OperatingModeChoice.GestureRecognizers.Add(new TapGestureRecognizer { Command = _viewModel.OperatingModeChoiceCommand });
            DensityRangeChoice.GestureRecognizers.Add(new TapGestureRecognizer { Command = _viewModel.DensityRangeChoiceCommand });
            DeviceTagEntry.GestureRecognizers.Add(new TapGestureRecognizer { Command = _viewModel.DeviceTagInputCommand });
        }

        /// <summary>
        /// Stays null until assigned; nothing in this class invokes it.
        /// </summary>
        public Action OnAppearing { get; set; }
    }
}
