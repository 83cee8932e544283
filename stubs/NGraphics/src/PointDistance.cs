// Stands in for NGraphics (not served): the distance between two points that its callers use.
using System;

namespace NGraphics
{
    public static class PointDistance
    {
        public static double DistanceTo(this Point point, Point other)
        {
            var dx = other.X - point.X;
            var dy = other.Y - point.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
