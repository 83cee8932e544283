/*
 * Shows the visual inspection step of the proof test wizard, binding its layout to the shared
 * assistant view model and turning taps on two yes/no elements into that view model's commands.
 */
namespace Zalvaren.App.SerialNumberSearch.View.View.ProofTestAssistantPages
{
    using System;
    using ViewModel;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisualInspectionPage : IProofTestWizardAdditionalActions
    {
        private ProofTestAssistantViewModel _viewModel;

        public Action OnAppearing { get; set; }

        public VisualInspectionPage(ProofTestAssistantViewModel viewModel)
        {
            // Must run first, because RootGrid and both yes/no elements are created by the loaded
            // XAML.
            this.InitializeComponent();
            this._viewModel = viewModel;
            this.RootGrid.BindingContext = this._viewModel;


            // A tap runs the command with no command parameter.
            this.ConnectionCableAndDeviceUndamagedYesNo.GestureRecognizers.Add(
                   new TapGestureRecognizer()
                   {
                       Command = this._viewModel.ConnectionCableAndDeviceUndamagedCommand
                   }
               );
            this.SealsUndamagedYesNo.GestureRecognizers.Add(
                   new TapGestureRecognizer()
                   {
                       Command = this._viewModel.SealsUndamagedCommand
                   }
               );
        }
    }
}
