/*
 * Camera tab of the alignment help. It takes its view model and the dialog and localization
 * services from the container and binds the view model to the page. Taps on the light and
 * camera-switch controls set view model flags. The tabbed host calls StartCapturing and
 * StopCapturing to turn capture on and off. The take-angle button opens the adjustment page with
 * the measured angle, or shows a localized error when the angle is negative.
 */
using System;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.Services;
using JalvaVio.App.View.Core;
using NormeBex.View.ViewModel.ALH;
using Xamarin.Forms;

namespace NormeBex.View.View.ALH
{
    public partial class AlignmentHelpSettingsCameraView : ContentPage
    {
        private readonly IDialogService _dialogService;
        private readonly ILocalizationManager _localizer;

        public AlignmentHelpSettingsCameraViewModel ViewModel { get; set; }

        public AlignmentHelpSettingsCameraView()
        {
            InitializeComponent();
            // The view model has to be assigned before it becomes the BindingContext below, or the
            // page would bind to null.
            ViewModel = Ioc.Current.GetInstance<AlignmentHelpSettingsCameraViewModel>();
            _dialogService = Ioc.Current.GetInstance<IDialogService>();
            _localizer = Ioc.Current.GetInstance<ILocalizationManager>();
            BindingContext = ViewModel;

            // Each tap handler here keeps TorchOn equal to IsLightOn and sets IsLightOff to the
            // opposite value, so the two light flags never both read true.
            LightOn.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(x =>
                {
                    ViewModel.TorchOn = false;
                    ViewModel.IsLightOff = true;
                    ViewModel.IsLightOn = false;
                }),
            });

            LightOff.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(x =>
                {
                    ViewModel.TorchOn = true;
                    ViewModel.IsLightOff = false;
                    ViewModel.IsLightOn = true;
                }),
                NumberOfTapsRequired = 1
            });

            SwitchCamera.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(x =>
                {
                    // Switching camera also forces the light-off state, so the newly selected
                    // camera always starts with the torch off.
                    ViewModel.FaceFront = !ViewModel.FaceFront;
                    ViewModel.TorchOn = false;
                    ViewModel.IsLightOff = true;
                    ViewModel.IsLightOn = false;
                }),
                NumberOfTapsRequired = 1
            });
        }

        public void StartCapturing()
        {
            // In the tabbed host, this is only called once camera permission has been granted, so
            // the flag is set before the camera is turned on.
            ViewModel.CameraPermissionsGranted = true;
            ViewModel.CameraOn = true;
            ViewModel.StartCapturing();
        }

        public void StopCapturing()
        {
            ViewModel.CameraOn = false;
            ViewModel.StopCapturing();
        }
        private void TakeAngleButton_OnClicked(object sender, EventArgs e)
        {
            // Any angle of 0 or above, such as 0.0 or 12.5, opens the adjustment page, while a
            // negative value like -1 shows the error instead.
            if (ViewModel.Angle >= 0d)
            {
                Navigation.PushAsync(new AlignmentHelpAdjustmentView(ViewModel.Angle));
            }
            else
            {
                // The error dialog is dispatched to the main thread, and its OK callback does
                // nothing.
                ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    _dialogService.ShowError(_localizer.GetRessource("Kopf_sId_171018_121"),
                        _localizer.GetRessource("Kopf_sId_171018_120"), "OK", () => { });
                });
            }
        }
    }
}
