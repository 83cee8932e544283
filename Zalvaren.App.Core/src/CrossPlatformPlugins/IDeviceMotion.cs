/*
 * Declares a motion sensor that callers start and stop, and that raises an event when its values
 * change.
 */
using System;
namespace Zalvaren.App.Core.CrossPlatformPlugins
{
    public interface IDeviceMotion
    {
        bool IsActive { get; }

        void Start();

        void Stop();

        event EventHandler DeviceMotionValuesChanged;
    }
}
