/*
 * Shows serial number search results for the device under diagnosis. It reuses a result the shared
 * view model already holds, or else starts a search. The search callback is posted to the main
 * thread, where it either renders the results or shows a localized alert for aborted, failed or
 * empty searches. A single hit is shown inline as a detail view; otherwise the hits are listed,
 * and tapping one pushes a detail page.
 */
using System;
using System.Linq;
using NormeBex.View.ViewModel.DIG;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.SerialNumberSearch.View.View;
using ZALVAREN.APP.ServiceInterface;
using JalvaVio.App.View.Core;
using Xamarin.Forms;
using Zalvaren.App.SerialNumberSearch.Contracts.DataObjects;
using Zalvaren.App.SerialNumberSearch.Contracts.Enums;
using Zalvaren.App.SerialNumberSearch.Contracts.Models;

namespace NormeBex.View.View.DIG.Phone
{
  public partial class DiagnosticsSerialNumberSearchPagePhone : ContentPage
  {

    public DiagnosticsSerialNumberSearchPagePhone(DiagnosticsViewModel diagnosticsViewModel)
    {
      InitializeComponent();
      var localizer = Ioc.Current.GetInstance<ILocalizationManager>();

      ViewModel = diagnosticsViewModel;
      // Set here and in OnAppearing, cleared in OnDisappearing, so the flag is true only while
      // this page is shown.
      ViewModel.ShowSerialSearch = true;

      BindingContext = ViewModel;

      // A result kept in the view model from an earlier visit is shown without searching again.
      if(ViewModel.SearchSerialNumberResult != null)
      {
        ShowResults();
      }
      else
      {
        // The callback may arrive off the UI thread, so all result handling is posted to the main
        // thread.
        ViewModel.SearchSerialNumber(result =>
        {
         
          ThreadHelper.BeginInvokeOnMainThread(() =>
          {
            switch(result.ResultType)
            {
              case ResultTypeEnum.DataFound:
                ShowResults();
                break;
              case ResultTypeEnum.Aborted:
                DisplayAlert(localizer.GetRessource("Kopf_sId_171018_112"), localizer.GetRessource("Kopf_sId_171018_224"), "OK");
                break;
              case ResultTypeEnum.RequestFailed:
                DisplayAlert(localizer.GetRessource("Staff_sId_160316_080434"), localizer.GetRessource("Kopf_sId_171018_113"), "OK");
                break;
              // An empty result shows the same alert as a failed request.
              case ResultTypeEnum.ResultEmpty:
                DisplayAlert(localizer.GetRessource("Staff_sId_160316_080434"), localizer.GetRessource("Kopf_sId_171018_113"), "OK");
                break;
            }
          });
        });
      }

      SlStatusBarContainer.Children.Add(ViewModel.GenerateStatusBarView(this, RlRoot));
    }

    public DiagnosticsViewModel ViewModel { get; set; }

    public SerialNumberResultListView SerialNumberSearchResults { get; set; }


    protected override void OnAppearing()
    {
      base.OnAppearing();
      ViewModel.ShowSerialSearch = true;
    }

    protected override void OnDisappearing()
    {
      base.OnDisappearing();
      ViewModel.ShowSerialSearch = false;
    }

    /// <summary>
    /// Items that are not SerialNumberInfo are ignored. The list is disabled while the detail page
    /// is pushed, so repeated taps do nothing, and it is enabled again once the push completes.
    /// </summary>
    private async void ShowDetailResult(object selectedItem)
    {
      var item = selectedItem as SerialNumberInfo;

      if (item != null)
      {
        SerialNumberSearchResults.SearchResultList.IsEnabled = false;
        var detailView = new SerialNumberDetailView(item, ViewModel.SearchSerialNumberResult.SerialNumberFeatureInfos, ViewModel.DiagnosticsDeviceInformation.SerialNumber);
        await Navigation.PushAsync(detailView);
        SerialNumberSearchResults.SearchResultList.IsEnabled = true;
      }
    }

    private void ShowResults()
    {
      // Only exactly one hit is embedded directly. Zero or several hits build the list view, and
      // its taps go through ShowDetailResult.
      if(ViewModel.SearchSerialNumberResult.SerialNumberInfos.Count==1)
      {
        ContentSection.Children.Add(new SerialNumberDetailContentView(ViewModel.SearchSerialNumberResult.SerialNumberInfos.First(), ViewModel.SearchSerialNumberResult.SerialNumberFeatureInfos, ViewModel.DiagnosticsDeviceInformation.SerialNumber, this));
      }
      else
      {
        SerialNumberSearchResults = new SerialNumberResultListView();

        SerialNumberSearchResults.SearchResultList.ItemTapped += (o, e) => ShowDetailResult(e.Item);

        ContentSection.Children.Add(SerialNumberSearchResults);
      }
    }
  }
}
