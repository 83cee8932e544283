/*
 * Feeds accelerometer readings to the core as pitch and roll angles. Start registers this object
 * with the system sensor manager at UI rate, and Stop unregisters it. IsActive records which of
 * the two was called last. While registered, each sensor event becomes a DeviceMotionData raised
 * through DeviceMotionValuesChanged.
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
        private readonly SensorManager _sensorManager;

        public DeviceMotion()
        {
            _sensorManager = (SensorManager)CrossCurrentActivity.Current.Activity.GetSystemService(Context.SensorService);
        }


        public bool IsActive { get; private set; }

        public void Start()
        {
            IsActive = true;
            var sensor = _sensorManager.GetDefaultSensor(SensorType.Accelerometer);
            _sensorManager?.RegisterListener(this, sensor, SensorDelay.Ui);

        }

        public void Stop()
        {
            _sensorManager?.UnregisterListener(this);
            IsActive = false;
        }

        public event EventHandler DeviceMotionValuesChanged;

        public void OnAccuracyChanged(Sensor sensor, [Android.Runtime.GeneratedEnum] SensorStatus accuracy)
        {

        }

        public void OnSensorChanged(SensorEvent e)
        {
            // Computed only while someone is subscribed. Yaw stays 0. Pitch is the negated
            // atan2(-Values[1], √(Values[0]²+Values[2]²)) and Roll is atan2(Values[0], Values[2]),
            // both in radians, so Values (0, 9.81, 0) give Pitch π/2 and Roll 0.
            if (DeviceMotionValuesChanged != null)
            {
                var yaw = e.Values[1];
                var pitch = e.Values[0];
                var roll = e.Values[2];
                DeviceMotionValuesChanged(this, new DeviceMotionEventArgs
                {
                    DeviceMotionData = new DeviceMotionData
                    {
                        Yaw = 0.0,
                        Pitch = Math.Atan2(-yaw, Math.Sqrt((pitch * pitch)+(roll * roll))) * -1,
                        Roll = Math.Atan2(pitch, roll)
                    }
                });
            }
        }

    }
}
