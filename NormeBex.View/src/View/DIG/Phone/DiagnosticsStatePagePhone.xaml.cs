/*
 * Lists diagnosis value groups that are read in the background, and opens a description page for
 * the group the user picks. Both pages share one view model.
 */
using System.Threading.Tasks;
using NormeBex.View.ViewModel.DIG;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.SerialNumberSearch.View.View;
using ZALVAREN.APP.ServiceInterface;
using JalvaVio.App.View.Core;
using Xamarin.Forms;

namespace NormeBex.View.View.DIG.Phone
{
  public partial class DiagnosticsStatePagePhone : ContentPage
  {
    public DiagnosticsViewModel ViewModel { get; set; }

    public DiagnosticsStatePagePhone(DiagnosticsViewModel diagnosticsViewModel)
    {
      InitializeComponent();

      ViewModel = diagnosticsViewModel;

      BindingContext = ViewModel;

      // The groups are read off the UI thread. The list gets its source and becomes visible only
      // afterwards, on the main thread.
      Task.Run(() =>
      {
        ViewModel.ReadDiagnosisGroups();

        ThreadHelper.BeginInvokeOnMainThread(() =>
        {
          LvMenu.ItemsSource = ViewModel.DiagnosticValueGroups;
          LvMenu.IsVisible = true;
        });
      });

      LvMenu.ItemSelected += (sender, args) =>
      {
        if (args.SelectedItem is DiagnosticValueGroup diag)
        {
          ViewModel.SelectedDiagnosticValueGroup = diag;

          ThreadHelper.BeginInvokeOnMainThread(() =>
          {
            Navigation.PushAsync(new DiagnosticsDescriptionValuePage(ViewModel));
          });
        }

        // Clearing the selection lets the same row be picked again. The selection event this
        // raises carries a null item, which fails the type check and does nothing.
        LvMenu.SelectedItem = null;
      };
      var localizer = Ioc.Current.GetInstance<ILocalizationManager>();
      NavigationPage.SetBackButtonTitle(this, localizer.GetRessource("5349"));
      SlStatusBarContainer.Children.Add(ViewModel.GenerateStatusBarView(this, RlRoot));
    }
  }
}
