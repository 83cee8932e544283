/*
 * Shows a configurator web page inside the app, building the WebView in code once the view model
 * has loaded a sign-in key and the page address. Back and forward toolbar buttons drive the
 * WebView's history, and navigation events toggle a progress HUD and the view model's loading
 * flag.
 */
using System;
using System.Threading.Tasks;
using NormeBex.View.ViewModel.CONF;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Ioc;
using JalvaVio.App.Core;
using JalvaVio.App.View.Core;
using Xamarin.Forms;

namespace NormeBex.View.View.CONF
{
  public partial class ConfiguratorView : ContentPage
  {
    private readonly ConfiguratorViewModel _viewModel;
    private readonly IProgressHud _progressHud;
    public ConfiguratorView()
    {
      InitializeComponent();
      _viewModel = Ioc.Current.GetInstance<ConfiguratorViewModel>();
      BindingContext = _viewModel;
      _progressHud = Ioc.Current.GetInstance<IProgressHud>();
    }

    protected override void OnAppearing()
    {
      base.OnAppearing();

      // Loading starts only while the configurator address is not yet initialized. The task is not
      // awaited, so OnAppearing returns at once.
      if (!_viewModel.IsConfiguratorUrlInitialized)
      {
        var task = LoadConfigurator();
      }
    }

    private async Task LoadConfigurator()
    {
      // ConfigureAwait(false) lets the rest continue off the UI thread, which is why the WebView
      // and toolbar items are created through BeginInvokeOnMainThread.
      await _viewModel.LoadSingleSingInKey().ConfigureAwait(false);
      _viewModel.LoadConfiguratorWebSite();

      ThreadHelper.BeginInvokeOnMainThread(() =>
      {
        ConfiguratorWebView = new WebView
        {
          Source = _viewModel.ConfiguratorUrl
        };

        ConfiguratorWebView.Navigated += WebView_OnNavigated;
        ConfiguratorWebView.Navigating += WebView_OnNavigating;

        ConfiguratorWebView.HorizontalOptions = LayoutOptions.FillAndExpand;
        ConfiguratorWebView.VerticalOptions = LayoutOptions.FillAndExpand;

        var goBackItem = new ToolbarItem("",
          ImageManager.Back,
          () =>
          {
            if (ConfiguratorWebView.CanGoBack)
            {
              ConfiguratorWebView.GoBack();
            }
          },
          ToolbarItemOrder.Default, 0);

        var goForwarItem = new ToolbarItem("",
          ImageManager.Forward,
          () =>
          {
            if (ConfiguratorWebView.CanGoForward)
            {
              ConfiguratorWebView.GoForward();
            }
          },
          ToolbarItemOrder.Default, 0);

        ToolbarItems.Add(goBackItem);
        ToolbarItems.Add(goForwarItem);

        ContentStackLayout.Children.Add(ConfiguratorWebView);
      });
    }

    public WebView ConfiguratorWebView { get; set; }

    private void WebView_OnNavigating(object sender, WebNavigatingEventArgs e)
    {
      // URLs containing this redirect path show the progress HUD. Any other navigation dismisses
      // the HUD and marks the view model as loading.
      if (e.Url.Contains("api/sitecore/AppRedirect"))
      {
        _progressHud.Show(string.Empty);
      }
      else
      {
        _progressHud.Dismiss();

        _viewModel.IsLoading = true;
        // The timer clears the loading flag after five seconds even if Navigated never fires.
        // Returning false makes it run only once.
        Device.StartTimer(TimeSpan.FromSeconds(5), () =>
        {
          _viewModel.IsLoading = false;

          return false;
        });
      }
    }

    private void WebView_OnNavigated(object sender, WebNavigatedEventArgs e)
    {
      _viewModel.IsLoading = false;
    }
  }
}
