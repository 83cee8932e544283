/*
 * Shows the test sequence choices held by the view model the page is built with.
 * SetTestSequenceChoice rebuilds the TestSequenceChoice container from TestSequenceList whenever
 * it is called, queued onto the main thread.
 */
using System;
using Zalvaren.App.SerialNumberSearch.View.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvaren.App.SerialNumberSearch.View.View.ProofTestAssistantPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestSequencePage : ContentView, IProofTestWizardAdditionalActions
    {
        public Action OnAppearing { get; set; }

        ProofTestAssistantViewModel _viewModel = null;
        public TestSequencePage(ProofTestAssistantViewModel viewModel)
        {
            InitializeComponent();

            _viewModel = viewModel;
        }

        public void SetTestSequenceChoice()
        {
            JalvaVio.App.View.Core.ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                // Clearing first makes repeated calls replace the options instead of stacking
                // them.
                TestSequenceChoice.Children.Clear();
                TestSequenceChoice.Children.Add(Zalvaren.App.View.Core.Helpers.OptionViewFactory.CreateOptions(_viewModel.TestSequenceList));
                // Makes the view measure its children again so the new option view is sized.
                this.InvalidateLayout();
            });
        }
    }
}
