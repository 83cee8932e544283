/*
 * Builds a proof-test wizard step whose XAML layout binds to a shared ProofTestAssistantViewModel
 * and whose three yes/no controls forward taps to that view model's commands.
 */
using System;
using Zalvaren.App.SerialNumberSearch.View.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvaren.App.SerialNumberSearch.View.View.ProofTestAssistantPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestSequenceType1 : ContentView, IProofTestWizardAdditionalActions
    {
        private ProofTestAssistantViewModel _viewModel;

        public Action OnAppearing { get; set; }

        public TestSequenceType1(ProofTestAssistantViewModel viewModel)
        {
            // Must run first, because RootGrid and the yes/no controls are only created by the
            // XAML load.
            this.InitializeComponent();

            this._viewModel = viewModel;
            // Only RootGrid gets the view model, so bindings inside it resolve against it.
            this.RootGrid.BindingContext = this._viewModel;

            // Each tap executes the command with no parameter, so the view model decides the
            // yes/no value.
            this.OutputSignalAfterRestartCorrespondsToLevelYesNo.GestureRecognizers.Add(new TapGestureRecognizer { Command = this._viewModel.OutputSignalAfterRestartCorrespondsToLevelCommand });
            this.DeviceSuppliesCurrentThreeStagesYesNo.GestureRecognizers.Add(new TapGestureRecognizer { Command = this._viewModel.DeviceSuppliesCurrentThreeStagesCommand });
            this.OutputSignalChangesStateYesNo.GestureRecognizers.Add(new TapGestureRecognizer { Command = this._viewModel.OutputSignalChangesStateCommand });
        }
    }
}
