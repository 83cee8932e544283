using System;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.CrossPlatformPlugins.DataObjects;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.ViewModelBase;
using Zalvaren.App.View.Core.Styles;
using JalvaVio.App.Core;
using Xamarin.Forms;
using DeviceOrientation = Zalvaren.App.Core.CrossPlatformPlugins.Enums.OrientationEnum;

namespace NormeBex.View.ViewModel.ALH
{
    /// <summary>
    /// Viewmodel for Alignment Help Camera Page
    /// </summary>
    public class AlignmentHelpSettingsCameraViewModel : ViewModelBase
    {
        #region Fields

        private readonly IDeviceMotion _deviceMotion;
        private readonly IOrientation _orientation;

        private string _angleAsString;
        private Color _angleTextColor;
        private bool _cameraOn;
        private bool _cameraPermissionsGranted;
        private bool _faceFront;
        private bool _isLightOff;
        private bool _isLightOn;
        private bool _isNotPortrait;
        private bool _torchOn;

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public AlignmentHelpSettingsCameraViewModel()
        {
            // Motion data comes from the Ioc container, while orientation comes from
            // DependencyService.
            _deviceMotion = Ioc.Current.GetInstance<IDeviceMotion>();

            // Shown until the first sensor reading arrives. It uses the same "0.0°" format as
            // HandleSensorChanged.
            AngleAsString = "0.0°";

            // IsLightOff and IsLightOn are kept as opposites so the view can show exactly one of
            // the two light images.
            IsLightOff = true;
            IsLightOn = false;

            _orientation = DependencyService.Get<IOrientation>();
            // The handler is subscribed before the listener starts, and the state is then read
            // once, because the event reports only changes.
            _orientation.OrientationChanged += (sender, args) => UpdateOrientationState();
            _orientation.StartOrientationListener();
            UpdateOrientationState();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the device is in landscape or Portrait mode.
        /// </summary>
        /// <value>
        /// <c>true</c> if the device is not in Portrait mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsNotPortrait
        {
            get => _isNotPortrait;
            set => SetProperty(ref _isNotPortrait, value);
        }

        /// <summary>
        /// Gets the light on image.
        /// </summary>
        /// <value>
        /// The light on image.
        /// </value>
        public ImageSource LightOnImage => ImageManager.LightOn;

        /// <summary>
        /// Gets or sets a value indicating whether [is light on].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is light on]; otherwise, <c>false</c>.
        /// </value>
        public bool IsLightOn
        {
            get => _isLightOn;
            set => SetProperty(ref _isLightOn, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is light off].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is light off]; otherwise, <c>false</c>.
        /// </value>
        public bool IsLightOff
        {
            get => _isLightOff;
            set => SetProperty(ref _isLightOff, value);
        }

        /// <summary>
        /// Gets the light off image.
        /// </summary>
        /// <value>
        /// The light off image.
        /// </value>
        public ImageSource LightOffImage => ImageManager.LightOff;

        /// <summary>
        /// Gets the switch camera image.
        /// </summary>
        /// <value>
        /// The switch camera image.
        /// </value>
        public ImageSource SwitchCameraImage => ImageManager.ChangeCamera;

        /// <summary>
        /// Gets or sets a value indicating whether [face front].
        /// </summary>
        /// <value>
        /// <c>true</c> if [face front]; otherwise, <c>false</c>.
        /// </value>
        public bool FaceFront
        {
            get => _faceFront;
            set => SetProperty(ref _faceFront, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether [camera on].
        /// </summary>
        /// <value>
        /// <c>true</c> if [camera on]; otherwise, <c>false</c>.
        /// </value>
        public bool CameraOn
        {
            get => _cameraOn;
            set => SetProperty(ref _cameraOn, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether [camera permissions granted].
        /// </summary>
        /// <value>
        /// <c>true</c> if [camera permissions granted]; otherwise, <c>false</c>.
        /// </value>
        public bool CameraPermissionsGranted
        {
            get => _cameraPermissionsGranted;
            set => SetProperty(ref _cameraPermissionsGranted, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether [torch on].
        /// </summary>
        /// <value>
        /// <c>true</c> if [torch on]; otherwise, <c>false</c>.
        /// </value>
        public bool TorchOn
        {
            get => _torchOn;
            set => SetProperty(ref _torchOn, value);
        }

        /// <summary>
        /// Gets or sets the angle as string.
        /// </summary>
        /// <value>
        /// The angle as string.
        /// </value>
        public string AngleAsString
        {
            get => _angleAsString;
            set => SetProperty(ref _angleAsString, value);
        }

        /// <summary>
        /// Gets or sets the angle.
        /// </summary>
        /// <value>
        /// The angle.
        /// </value>
        public double Angle { get; set; }

        /// <summary>
        /// Gets or sets the color of the angle text.
        /// </summary>
        /// <value>
        /// The color of the angle text.
        /// </value>
        public Color AngleTextColor
        {
            get => _angleTextColor;
            set => SetProperty(ref _angleTextColor, value);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Starts the capturing.
        /// </summary>
        public void StartCapturing()
        {
            // StartCapturing and StopCapturing are meant to be called in pairs. Each start adds
            // one subscription of HandleSensorChanged.
            _deviceMotion.Start();
            _deviceMotion.DeviceMotionValuesChanged += HandleSensorChanged;
        }

        /// <summary>
        /// Handles the sensor changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void HandleSensorChanged(object sender, EventArgs e)
        {
            // Events whose arguments are not DeviceMotionEventArgs are ignored, and the last shown
            // angle stays as it is.
            if (e is DeviceMotionEventArgs data)
            {
                var pitch = data.DeviceMotionData.Pitch;
                // Pitch arrives in radians and is shown in degrees. For example, 0.5236 rad * 180
                // / π gives 30.0°.
                Angle = pitch * 180 / Math.PI;
                // Zero and positive angles are shown in normal text. Negative tilt is shown in the
                // error color.
                if (Angle >= 0)
                {
                    AngleTextColor = ZalvarenColors.TextBlackColor;
                }
                else
                {
                    AngleTextColor = ZalvarenColors.ErrorColor;
                }

                // Formatted with one decimal and the current culture's separator. For example,
                // -12.345 becomes "-12.3°".
                AngleAsString = Angle.ToString("0.0") + "°";
            }
        }

        /// <summary>
        /// Stops the capturing.
        /// </summary>
        public void StopCapturing()
        {
            // Unsubscribing after the stop means no further updates reach a page that is no longer
            // shown.
            _deviceMotion.Stop();
            _deviceMotion.DeviceMotionValuesChanged -= HandleSensorChanged; 
        }

        /// <summary>
        /// Updates the state of the orientation.
        /// </summary>
        private void UpdateOrientationState()
        {
            // evaluate current orientation
            IsNotPortrait = _orientation.GetOrientation() != DeviceOrientation.Portrait;
        }
        #endregion
    }
}
