/*
 * Displays a XAML-defined wizard step whose bindings read from the proof-test view model supplied
 * by the caller.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zalvaren.App.SerialNumberSearch.View.ViewModel;


namespace Zalvaren.App.SerialNumberSearch.View.View.ProofTestAssistantPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SecurityAdviceWizardPage : ContentView
    {

        public SecurityAdviceWizardPage(ProofTestAssistantViewModel viewModel)
        {
            InitializeComponent();
            // XAML bindings resolve against this view model once it becomes the context.
            BindingContext = viewModel;
        }
    }
}
