/*
 * Event arguments carrying one device motion reading as pitch, roll and yaw, with no units or
 * ranges set here.
 */
using System;

namespace Zalvaren.App.Core.CrossPlatformPlugins.DataObjects
{
    public class DeviceMotionEventArgs : EventArgs
    {
        public DeviceMotionData DeviceMotionData { get; set; }
    }

    public class DeviceMotionData
    {
        public double Pitch { get; set; }
        public double Roll { get; set; }
        public double Yaw { get; set; }
    }
}
