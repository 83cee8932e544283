/*
 * Lists four device orientations with fixed values zero to three.
 */
namespace Zalvaren.App.Core.CrossPlatformPlugins.Enums
{
    public enum OrientationEnum
    {
        Portrait = 0,
        LandscapeRight = 1,
        UpsideDown = 2,
        LandscapeLeft = 3
    }
}
