// Stands in for NGraphics (not served): the geometry types (Point, Size, Rect, Transform) its callers use.
using System;

namespace NGraphics
{
    public struct Point
    {
        public double X;
        public double Y;

        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public static readonly Point Zero = new Point();

        public override string ToString() => FormattableString.Invariant($"({X}, {Y})");
    }

    public struct Size
    {
        public double Width;
        public double Height;

        public Size(double size)
            : this(size, size)
        {
        }

        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public override string ToString() => FormattableString.Invariant($"{Width}x{Height}");
    }

    public struct Rect
    {
        public double X;
        public double Y;
        public double Width;
        public double Height;

        public Rect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public Rect(Point position, Size size)
            : this(position.X, position.Y, size.Width, size.Height)
        {
        }

        public double Left => X;

        public double Top => Y;

        public double Right => X + Width;

        public double Bottom => Y + Height;

        public Point Position => new Point(X, Y);

        public Size Size => new Size(Width, Height);

        public override string ToString() => FormattableString.Invariant($"[{X}, {Y}, {Width}, {Height}]");
    }

    // An affine transform: x' = A x + C y + E, y' = B x + D y + F.
    public struct Transform
    {
        public double A, B, C, D, E, F;

        public Transform(double a, double b, double c, double d, double e, double f)
        {
            A = a;
            B = b;
            C = c;
            D = d;
            E = e;
            F = f;
        }

        public static readonly Transform Identity = new Transform(1, 0, 0, 1, 0, 0);

        public bool IsIdentity => A == 1 && B == 0 && C == 0 && D == 1 && E == 0 && F == 0;

        public static Transform Translate(double dx, double dy) => new Transform(1, 0, 0, 1, dx, dy);

        public static Transform Scale(double sx, double sy) => new Transform(sx, 0, 0, sy, 0, 0);

        public static Transform Rotate(double angleDegrees)
        {
            var r = angleDegrees * Math.PI / 180;
            var cos = Math.Cos(r);
            var sin = Math.Sin(r);
            return new Transform(cos, sin, -sin, cos, 0, 0);
        }

        // x * y applies y first, then x.
        public static Transform operator *(Transform x, Transform y) => new Transform(
            x.A * y.A + x.C * y.B,
            x.B * y.A + x.D * y.B,
            x.A * y.C + x.C * y.D,
            x.B * y.C + x.D * y.D,
            x.A * y.E + x.C * y.F + x.E,
            x.B * y.E + x.D * y.F + x.F);
    }
}
