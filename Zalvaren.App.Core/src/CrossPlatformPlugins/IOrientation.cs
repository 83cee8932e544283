/*
 * Declares an orientation source: StartOrientationListener begins tracking, GetOrientation reads
 * the current value, OrientationChanged signals changes and NotifyConfigurationChanged passes in a
 * portrait flag.
 */
using System;

using Zalvaren.App.Core.CrossPlatformPlugins.Enums;

namespace Zalvaren.App.Core.CrossPlatformPlugins
{
    public interface IOrientation
    {
        event EventHandler OrientationChanged;

        OrientationEnum GetOrientation();
    
        void StartOrientationListener();

        void NotifyConfigurationChanged(
            bool isPortrait);
    }
}
