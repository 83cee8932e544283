/*
 * Event arguments carrying a single orientation value of OrientationEnum.
 */
using System;
using Zalvaren.App.Core.CrossPlatformPlugins.Enums;

namespace Zalvaren.App.Core.CrossPlatformPlugins.DataObjects
{
    public class OrientationEventArgs : EventArgs
    {
        public OrientationEnum Orienation { get; set; }
    }
}
