/*
 * Shows the proof test view model's documents in a wizard step and opens a detail page for any
 * document the user taps. The view model passed to the constructor is shared: it is bound to the
 * root grid, stores the tapped document, and is handed on to the detail page along with its serial
 * number and product id.
 */
using Zalvaren.App.Core.Extensions;
using Zalvaren.App.SerialNumberSearch.Contracts.Models;
using Zalvaren.App.SerialNumberSearch.View.ViewModel;
using Zalvaren.App.View.Core.Converters;
using Zalvaren.App.View.Core.Extensions;
using Zalvaren.App.View.Core.Styles;
using Zalvaren.App.View.Core.ZalvarenControls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Zalvaren.App.SerialNumberSearch.View.View.ProofTestAssistantPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformationWizardPage : ContentView
    {
        ProofTestAssistantViewModel _viewModel;

        public InformationWizardPage(ProofTestAssistantViewModel viewModel)
        {
            InitializeComponent();

            _viewModel = viewModel;
            // Bindings inside RootGrid resolve against the shared view model.
            RootGrid.BindingContext = _viewModel;

            InitTabGestures();
        }

        void InitTabGestures()
        {
            DocumentsList.ItemTapped += (_, e) =>
            {
                // Tapped items that are not FlatDocument instances are ignored.
                if (e.Item is FlatDocument tappedItem)
                {
                    // The selection is stored before the detail page is built.
                    _viewModel.SelectedFlatDocument = tappedItem;

                    SerialNumberDocumentDetailsPage serialNumberDocumentDetailsPage = new SerialNumberDocumentDetailsPage(_viewModel, _viewModel.SerialNumber, _viewModel.DeviceToTest.ProductId);
                    _viewModel.ParentPage.Navigation.PushAsync(serialNumberDocumentDetailsPage);
                }
            };
        }
    }
}
