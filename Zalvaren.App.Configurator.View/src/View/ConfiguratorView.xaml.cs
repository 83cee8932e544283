/*
 * Hosts the configurator web site in ConfiguratorWebView, with its URL and loading state held by
 * ConfiguratorViewModel. Three icon-only toolbar buttons step back and forward through the web
 * history when possible, or push a new ConfiguratorFilesView. That page's callback pops it and
 * points the view model at the configurator URL for the chosen electronic id. OnAppearing starts
 * loading the site while the view model reports no initialized URL. Navigation events toggle
 * IsLoading and intercept URLs ending in "pdf": they are cancelled and handed to the view model to
 * be saved.
 */
using System;
using System.Threading.Tasks;
using Zalvaren.App.Configurator.Contracts.Interfaces;
using Zalvaren.App.Configurator.View.ViewModel;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.Services;
using JalvaVio.App.Core;
using JalvaVio.App.Core.ServiceHelper;
using Tools.Service.Contract.Account;
using NormeBex.Contracts.SET.Interfaces;
using Xamarin.Forms;

namespace Zalvaren.App.Configurator.View.View
{
    public partial class ConfiguratorView
    {
        /// <summary>
        /// Supplies the base configurator URL, which already carries the language and country code.
        /// </summary>
        private readonly IConfiguratorManager _configuratorManager;

        private readonly ConfiguratorViewModel _viewModel;

        public ConfiguratorView()
        {
            InitializeComponent();
            _viewModel = Ioc.Current.GetInstance<ConfiguratorViewModel>();
            BindingContext = _viewModel;
            _configuratorManager = Ioc.Current.GetInstance<IConfiguratorManager>();
            // Empty text, so only the icon shows; a tap with no history behind does nothing.
            ToolbarItem previousPage = new ToolbarItem("", ImageManager.Back, () =>
                                                                              {
                                                                                  if (ConfiguratorWebView.CanGoBack)
                                                                                  {
                                                                                      ConfiguratorWebView.GoBack();
                                                                                  }
                                                                              });

            ToolbarItem nextPage = new ToolbarItem("", ImageManager.Forward, () =>
                                                                             {
                                                                                 if (ConfiguratorWebView.CanGoForward)
                                                                                 {
                                                                                     ConfiguratorWebView.GoForward();
                                                                                 }
                                                                             });

            // Each tap builds a new files page, whose view model loads the saved entries.
            ToolbarItem savedConfigurations = new ToolbarItem("", ImageManager.Verlauf, () =>
                                                                                         {
                                                                                             var page =
                                                                                                 new
                                                                                                     ConfiguratorFilesView()
                                                                                                         .SetOnOpenOnConfiguratorAction
                                                                                                         (
                                                                                                          eId =>
                                                                                                          {
                                                                                                              // Pops the files page, which was pushed on top of
                                                                                                              // this one; the pop is not awaited.
                                                                                                              Navigation
                                                                                                                  .PopAsync(
                                                                                                                            true);
                                                                                                              // Loading is flagged before the URL changes, so the
                                                                                                              // indicator shows while the web view starts on the
                                                                                                              // new address.
                                                                                                              _viewModel
                                                                                                                  .IsLoading
                                                                                                                  =
                                                                                                                  true;
                                                                                                              // For an id "ABC" the URL becomes the base URL
                                                                                                              // followed by
                                                                                                              // "/Product/ConfigureElectronicId?electronicId=ABC".
                                                                                                              _viewModel
                                                                                                                  .ConfiguratorUrl
                                                                                                                  =
                                                                                                                  _configuratorManager
                                                                                                                      .ConfiguratorBaseUrlWithLanguageCountryCode
                                                                                                                  +
                                                                                                                  "/Product/ConfigureElectronicId?electronicId=" +
                                                                                                                  eId;
                                                                                          });
                                                                                             // Pushed without awaiting.
                                                                                             Navigation
                                                                                                 .PushAsync(page);
                                                                                         });

            // The order of adding sets the toolbar order: back, forward, saved configurations.
            ToolbarItems.Add(previousPage);
            ToolbarItems.Add(nextPage);
            ToolbarItems.Add(savedConfigurations);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Returning to this page from the files page also runs this, so the load is skipped
            // once the view model reports the URL as initialized.
            if (!_viewModel.IsConfiguratorUrlInitialized)
            {
                // Started without awaiting, so OnAppearing returns before the site is loaded.
                _viewModel.LoadConfiguratorWebSiteAsync().ConfigureAwait(false);
            }
        }

        private void WebView_OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            // Set on every navigation start and cleared in WebView_OnNavigated.
            _viewModel.IsLoading = true;
            // EndsWith here is case-sensitive, so ".../file.pdf" matches but ".../file.PDF" does
            // not; any URL whose last three characters are "pdf" matches.
            if (e.Url.EndsWith("pdf"))
            {
                // The web view does not navigate to the PDF; instead the view model is given the
                // URL and this page to save the file and its infos.
                e.Cancel = true;
                _viewModel.SaveConfigurationFileAndInfosAsync(e.Url, this);
            }
        }

        private void WebView_OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            // Clears the loading flag set in WebView_OnNavigating.
            _viewModel.IsLoading = false;
        }
    }
}
