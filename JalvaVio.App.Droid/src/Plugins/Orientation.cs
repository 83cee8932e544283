/*
 * Tracks device orientation on Android by combining the latest azimuth from the orientation sensor
 * with a portrait flag from the configuration. StartOrientationListener must run first: it marks
 * the listener active, subscribes to sensor updates and seeds the stored orientation. Sensor
 * callbacks only overwrite the stored azimuth, while NotifyConfigurationChanged recomputes the
 * orientation and raises OrientationChanged when it differs from the stored one.
 */
using System;
using Android.Hardware;
using Android.Runtime;
using Android.Views;
using Framework.Common.Logging.Contract;
using Plugin.CurrentActivity;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.CrossPlatformPlugins.DataObjects;
using Zalvaren.App.Core.CrossPlatformPlugins.Enums;
using AndroidOrientation = Android.Content.Res.Orientation;

namespace JalvaVio.App.Droid.Plugins
{
    /// <summary>
    /// Keeps the latest orientation sensor value. OrientationChanged is raised only from
    /// NotifyConfigurationChanged; sensor updates alone never raise it.
    /// </summary>
    public class Orientation : Java.Lang.Object, IOrientation, ISensorEventListener
    {
        private readonly SensorManager _sensorManager;

        /// <summary>
        /// Set by StartOrientationListener and never cleared here, so once started, notifications
        /// stay enabled.
        /// </summary>
        private bool _isActive;

        /// <summary>
        /// Last orientation stored by StartOrientationListener or NotifyConfigurationChanged; it is
        /// the base that the change check compares against.
        /// </summary>
        private OrientationEnum _orientation;

        /// <summary>
        /// Latest azimuth in degrees from OnSensorChanged; stays 0 until the first sensor event
        /// arrives.
        /// </summary>
        private float _orientationValue;

        public Orientation()
        {
            // Needs a current activity when constructed; without one this line throws.
            _sensorManager =
                    (SensorManager)CrossCurrentActivity.Current.Activity.GetSystemService(Android.Content.Context
                            .SensorService);
        }

        public event EventHandler OrientationChanged;

        /// <summary>
        /// With an activity, computes from the latest azimuth and the current configuration without
        /// storing the result, so it does not affect change detection.
        /// </summary>
        public OrientationEnum GetOrientation()
        {
            var currentActivity = CrossCurrentActivity.Current.Activity;
            if (currentActivity != null)
            {
                var config = currentActivity.Resources.Configuration;
              
                return MatchOrientation(_orientationValue,
                        config.Orientation == AndroidOrientation.Portrait);
            }

            // With no activity, the last computed value is returned.
            return _orientation;
        }

        public void StartOrientationListener()
        {
            _isActive = true;
            var orientationSensor = _sensorManager.GetDefaultSensor(SensorType.Orientation);
            // SensorDelay.Ui asks for updates at a rate suited to the user interface.
            _sensorManager?.RegisterListener(this, orientationSensor, SensorDelay.Ui);
            // Seeds _orientation so the first NotifyConfigurationChanged compares against the
            // state at start.
            _orientation = GetOrientation();
        }

        public void NotifyConfigurationChanged(bool isPortrait)
        {
            // Raised only after StartOrientationListener and only when the computed value differs
            // from the previous one.
            if (_isActive && OrientationChanged != null)
            {
                var currentOrientation = _orientation;
                _orientation = MatchOrientation(_orientationValue, isPortrait);
                var eventHandler = OrientationChanged;
                if (currentOrientation != _orientation)
                {
                    eventHandler(this,
                            new OrientationEventArgs { Orienation = _orientation });
                }
            }
        }

        /// <summary>
        /// Accuracy changes are ignored; only the values in OnSensorChanged matter.
        /// </summary>
        public void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy)
        {
            
        }

        public void OnSensorChanged(SensorEvent e)
        {
            // For the orientation sensor, Values[0] is the azimuth in degrees, 0 to 360.
            _orientationValue = e.Values[0];
        }

        /// <summary>
        /// With the portrait flag, an azimuth from 45 up to but not including 225 gives Landscape1,
        /// for example 90, while 30 or 225 gives Landscape2; without the flag the result is
        /// Portrait for any value.
        /// </summary>
        private static OrientationEnum MatchOrientation(float orientation, bool isPortrait)
        {
            if (isPortrait)
            {
                if (orientation >= 45 && orientation < 225)
                {
                    return OrientationEnum.Landscape1;
                }
                return OrientationEnum.Landscape2;
            }
            else
            {
                if (orientation > 100)
                {
                    return OrientationEnum.Portrait;
                }
                return OrientationEnum.Portrait;
            }
        }
    }
}
