/*
 * Wizard page view that fills its TypeChoice container with option views built from the view
 * model's test type list, passing no glyph converter.
 */
using Zalvaren.App.SerialNumberSearch.View.ViewModel;
using Zalvaren.App.View.Core.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvaren.App.SerialNumberSearch.View.View.ProofTestAssistantPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestTypeWizardPage : ContentView
    {
        public TestTypeWizardPage(ProofTestAssistantViewModel viewModel)
        {
            InitializeComponent();
            // Must follow InitializeComponent, which assigns the XAML-named TypeChoice field;
            // before that call it is still null.
            this.TypeChoice.Children.Add(OptionViewFactory.CreateOptions(viewModel.TestTypeList, (OptionGlyphConverter)null));
        }
    }
}
