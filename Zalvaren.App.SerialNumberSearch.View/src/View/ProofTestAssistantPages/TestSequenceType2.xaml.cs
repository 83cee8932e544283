/*
 * Shows one proof test wizard page: it binds its root grid to the shared view model and runs that
 * view model's output-signal command when the yes/no element is tapped.
 */
using Zalvaren.App.SerialNumberSearch.View.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvaren.App.SerialNumberSearch.View.View.ProofTestAssistantPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestSequenceType2 : ContentView, IProofTestWizardAdditionalActions
    {

        ProofTestAssistantViewModel _viewModel;

        public TestSequenceType2(ProofTestAssistantViewModel viewModel)
        {
            InitializeComponent();

            _viewModel = viewModel;
            RootGrid.BindingContext = _viewModel;

            // The command is read once here, so replacing it on the view model later will not
            // change what a tap runs.
            OutputSignalChangesStateYesNo.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = _viewModel.OutputSignalChangesStateCommand,
            });
        }

        public Action OnAppearing { get; set; }
    }
}
