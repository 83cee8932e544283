/*
 * Resolves the page's view model from the IoC container, initializes its dialog service with this
 * page, and makes it the page's binding context.
 */
using NormeBex.View.ViewModel.SET;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NormeBex.View.View.SET
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class ServiceLoginPage : ContentPage
  {
    private readonly ServiceLoginViewModel _viewModel;

    public ServiceLoginPage ()
    {
      InitializeComponent ();

      _viewModel = Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<ServiceLoginViewModel> ();
      // This runs before BindingContext is assigned, so the dialog service is already initialized
      // when the XAML bindings first evaluate.
      _viewModel.DialogService.Initialize (this);

      BindingContext = _viewModel;
    }
  }
}
