/*
 * Reports device tilt from the accelerometer. Start registers this object for accelerometer
 * updates at UI rate and Stop unregisters it, while OnSensorChanged turns each reading into pitch
 * and roll for DeviceMotionValuesChanged.
 */
using System;
using Android.App;
using Android.Content;
using Android.Hardware;
using Plugin.CurrentActivity;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.CrossPlatformPlugins.DataObjects;

namespace JalvaVio.App.Droid.Plugins
{
    public class DeviceMotion : Java.Lang.Object, IDeviceMotion, ISensorEventListener
    {
        private readonly SensorManager? _sensorManager;

        public DeviceMotion()
        {
            _sensorManager =
                (SensorManager?)CrossCurrentActivity.Current.Activity.GetSystemService(
                    Context.SensorService);
        }

        public bool IsActive { get; private set; }

        public void Start()
        {
            // IsActive is set before registration and regardless of whether it succeeds.
            IsActive = true;
            var defaultSensor = _sensorManager?.GetDefaultSensor(SensorType.Accelerometer);
            _sensorManager?.RegisterListener(this, defaultSensor, SensorDelay.Ui);
        }

        public void Stop()
        {
            _sensorManager?.UnregisterListener(this);
            IsActive = false;
        }

        public event EventHandler? DeviceMotionValuesChanged;

        public void OnAccuracyChanged(Sensor? sensor, SensorStatus accuracy)
        {
        }

        public void OnSensorChanged(SensorEvent e)
        {
            if (DeviceMotionValuesChanged is { })
            {
                // Axes 0 and 1 are swapped, angles are in radians and yaw is always 0. Example: a
                // reading of (0, 0, 9.81) gives pitch 0 and roll 0, and a reading of (9.81, 0, 0)
                // gives pitch 0 and roll atan2(9.81, 0) = π/2.
                float x = e.Values[1];
                float y = e.Values[0];
                var z = e.Values[2];

                DeviceMotionValuesChanged(this, new DeviceMotionEventArgs
                {
                    DeviceMotionData = new DeviceMotionData
                    {
                        Yaw = 0d,
                        Pitch = Math.Atan2(-x, Math.Sqrt(y * y + z * z)) * -1,
                        Roll = Math.Atan2(y, z)
                    }
                });
            }
        }
    }
}
