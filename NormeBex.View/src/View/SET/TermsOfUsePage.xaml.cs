using NormeBex.View.ViewModel.SET;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NormeBex.View.View.SET
{
    /// <summary>
	/// Page to show terms of use
	/// </summary>
	/// <seealso cref="Xamarin.Forms.ContentPage" />
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsOfUsePage : ContentPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TermsOfUsePage"/> class.
        /// </summary>
        public TermsOfUsePage()
        {
            InitializeComponent();

            // The view model is created directly, not from the container, so each page gets its
            // own instance.
            var viewModel = new TermsOfUseViewModel();
            BindingContext = viewModel;
        }
    }
}
