/*
 * Tracks device orientation by combining the reading of the Android orientation sensor with the
 * portrait flag of the current configuration. OnSensorChanged only caches the latest first sensor
 * value. GetOrientation and NotifyConfigurationChanged both classify that cached value through
 * MatchOrientation. StartOrientationListener must run first, because NotifyConfigurationChanged
 * does nothing until it has set the active flag. OrientationChanged is raised only when the newly
 * classified value differs from the one stored last.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Hardware;
using Plugin.CurrentActivity;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.CrossPlatformPlugins.DataObjects;
using Zalvaren.App.Core.CrossPlatformPlugins.Enums;

namespace JalvaVio.App.Droid.Plugins
{
    public class Orientation : Java.Lang.Object, IOrientation, ISensorEventListener
    {
        private readonly SensorManager _sensorManager;
        private bool _isActive;
        private OrientationEnum _orientation;
        private float _orientationValue;

        public Orientation()
        {
            _sensorManager = (SensorManager)CrossCurrentActivity.Current.Activity.GetSystemService(Context.SensorService);
        }

        public event EventHandler OrientationChanged;

        public OrientationEnum GetOrientation()
        {
            var currentActivity = CrossCurrentActivity.Current.Activity;
            if (currentActivity != null)
            {
                var configuration = currentActivity.Resources.Configuration;
                return MatchOrientation(_orientationValue, configuration.Orientation == Android.Content.Res.Orientation.Portrait);
            }

            // Without a current activity, the value stored by the last start or configuration
            // change is returned.
            return _orientation;
        }

        public void StartOrientationListener()
        {
            _isActive = true;
            var sensor = _sensorManager.GetDefaultSensor(SensorType.Orientation);
            _sensorManager?.RegisterListener(this, sensor, SensorDelay.Ui);
            _orientation = GetOrientation();
        }

        public void NotifyConfigurationChanged(bool isPortrait)
        {
            if (_isActive && OrientationChanged != null)
            {
                var lastOrienation = _orientation;
                _orientation = MatchOrientation(_orientationValue, isPortrait);
                var orientationChanged = OrientationChanged;
                if (lastOrienation != _orientation)
                {
                    orientationChanged(this, new OrientationEventArgs { Orienation = _orientation });
                }
            }
        }

        public void OnAccuracyChanged(Sensor sensor, [Android.Runtime.GeneratedEnum] SensorStatus accuracy)
        {
        }

        public void OnSensorChanged(SensorEvent e)
        {
            _orientationValue = e.Values[0];
        }


        /// <summary>
        /// In portrait, a reading from 45 up to but not including 225 is Portrait, and anything
        /// else, such as 30 or 250, is PortraitUpsideDown; outside portrait the result is
        /// Landscape.
        /// </summary>
        private static OrientationEnum MatchOrientation(float orientation, bool isPortrait)
        {
            if (isPortrait)
            {
                if (orientation >= 45 && orientation < 225)
                    return OrientationEnum.Portrait;

                return OrientationEnum.PortraitUpsideDown;
            }

            if (orientation > 100)
                return OrientationEnum.Landscape;

            return OrientationEnum.Landscape;
        }
    }
}
