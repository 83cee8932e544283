/*
 * Shows event details bound to the shared diagnostics view model.
 */
using NormeBex.View.ViewModel.DIG;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.SerialNumberSearch.View.View;
using ZALVAREN.APP.ServiceInterface;
using JalvaVio.App.View.Core;
using Xamarin.Forms;

namespace NormeBex.View.View.DIG.Phone
{
  public partial class DiagnostisEventDetailPagePhone : ContentPage
  {
    public DiagnosticsViewModel ViewModel { get; set; }

    public DiagnostisEventDetailPagePhone(DiagnosticsViewModel diagnosticsViewModel)
    {
      ViewModel = diagnosticsViewModel;
      BindingContext = diagnosticsViewModel;

      InitializeComponent();

      // The status bar needs both ViewModel and the XAML-created RlRoot, so it is added after
      // InitializeComponent.
      SlStatusBarContainer.Children.Add(ViewModel.GenerateStatusBarView(this, RlRoot));
    }
  }
}
