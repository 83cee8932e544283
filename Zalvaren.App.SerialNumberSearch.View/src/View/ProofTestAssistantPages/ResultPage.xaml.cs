/*
 * Shows the proof test wizard's result fields bound to the given view model, and turns taps on
 * those fields into that view model's commands. Nothing here sets or calls OnAppearing.
 */
using System;
using Zalvaren.App.SerialNumberSearch.View.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvaren.App.SerialNumberSearch.View.View.ProofTestAssistantPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResultPage : ContentView, IProofTestWizardAdditionalActions
    {
        /// <summary>
        /// Action ausgelöst, wenn die Seite erscheint
        /// </summary>
        public Action OnAppearing { get; set; }
        /// <summary>
        /// This same instance serves as both binding source and command provider.
        /// </summary>
        ProofTestAssistantViewModel _viewModel;

        /// <summary>
        /// Anzeige der Ergebnisse von Wizarddaten
        /// </summary>
        public ResultPage(ProofTestAssistantViewModel viewModel)
        {
            // Must run first, because it creates RootGrid and the named controls used below.
            InitializeComponent();

            _viewModel = viewModel;
            // Only RootGrid's subtree gets the view model as its data context.
            RootGrid.BindingContext = _viewModel;
            // Each recognizer keeps the command object read at this moment, so a command property
            // replaced later would not reach the tap.
            ProofTestSuccessfulYesNo.GestureRecognizers.Add(new TapGestureRecognizer { Command = _viewModel.ProofTestSuccessfulCommand });
            ProofTestLocationEntry.GestureRecognizers.Add(new TapGestureRecognizer { Command = _viewModel.ProofTestLocationCommand });
            UserNameEntry.GestureRecognizers.Add(new TapGestureRecognizer { Command = _viewModel.UserNameCommand });
            MeasuringPointPhotoEntry.GestureRecognizers.Add(new TapGestureRecognizer { Command = _viewModel.MeasuringPointPhotoCommand });
            PhotoRotationButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = _viewModel.RotatePhotoCommand });
        }
    }
}
