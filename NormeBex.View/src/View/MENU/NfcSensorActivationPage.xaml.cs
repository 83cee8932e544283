/*
 * Shows an NFC activation screen backed by a view model from the Ioc container, which also serves
 * as the binding context. The page gives the view model two callbacks: one passes device-list
 * navigation on to this page's NavigateToDeviceList, and one checks NFC support and permission.
 * That check can start a permission request on the main thread. Scanning starts when the page
 * appears and is cancelled when it disappears.
 */
using System;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Ioc;
using JalvaVio.App.View.Core;
using NormeBex.View.ViewModel.MENU;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NormeBex.View.View.MENU
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NfcSensorActivationPage : ContentPage
    {
        private readonly NfcSensorActivationViewModel _viewModel;

        public Action NavigateToDeviceList { get; set; }

        public NfcSensorActivationPage()
        {
            InitializeComponent();
            _viewModel = Ioc.Current.GetInstance<NfcSensorActivationViewModel>();
            // The property is read when the lambda runs, so a handler assigned after construction
            // is still used, and a null handler does nothing.
            _viewModel.NavigateToDeviceList = () =>
            {
                NavigateToDeviceList?.Invoke();
            };
            BindingContext = _viewModel;

            _viewModel.CheckPermission = () =>
            {
                var info = Ioc.Current.GetInstance<IInfoService>();

                if (info.HasFeatureNfc)
                {
                    if (info.HasNfcPermissions)
                    {
                        return NfcSensorActivationViewModel.NfcPermissionResult.hasPermission;
                    }

                    var permissionService = Ioc.Current.GetInstance<IPermissionsService>();
                    if (permissionService != null)
                    {
                        // The request runs later, so the caller gets permissionRequested at once
                        // and learns the outcome only through PermissionGranted or
                        // PermissionDenied.
                        ThreadHelper.BeginInvokeOnMainThread(async () =>
                        {
                            if (permissionService.ShouldShowRequestNfcPermissionRationale)
                            {
                                // The alert is awaited, so the request starts only after the user
                                // dismisses it.
                                await DisplayAlert(null, _viewModel.NoNfcPermissionText, Ioc.Current.GetInstance<Zalvaren.App.Core.Localization.ILocalizationManager>().GetRessource("5"));
                            }
                            // The response handler is assigned before RequestNfcPermissions is
                            // called.
                            permissionService.OnRequestNfcPermissionsUserResponse = (response) =>
                            {
                                if (response)
                                {
                                    _viewModel.PermissionGranted();
                                }
                                else
                                {
                                    _viewModel.PermissionDenied();
                                }
                            };
                            permissionService.RequestNfcPermissions();
                        });
                        return NfcSensorActivationViewModel.NfcPermissionResult.permissionRequested;
                    }
                    // Reached only when no permission service could be resolved.
                    return NfcSensorActivationViewModel.NfcPermissionResult.noPermission;
                }
                else
                {
                    return NfcSensorActivationViewModel.NfcPermissionResult.noNfc;
                }
            };
        }

        protected override void OnAppearing()
        {
            _viewModel.InitScan();

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            _viewModel.CancelScan();

            base.OnDisappearing();
        }
    }
}
