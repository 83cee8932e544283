// Stands in for NGraphics (not served): colours, pens, brushes and fonts its callers use.
using System;
using System.Globalization;

namespace NGraphics
{
    public struct Color
    {
        public double Red;
        public double Green;
        public double Blue;
        public double Alpha;

        public Color(double red, double green, double blue, double alpha = 1.0)
        {
            Red = red;
            Green = green;
            Blue = blue;
            Alpha = alpha;
        }

        // "#RGB", "#RRGGBB" or "#AARRGGBB".
        public Color(string colorString)
        {
            var hex = (colorString ?? throw new ArgumentNullException(nameof(colorString))).Trim().TrimStart('#');
            if (hex.Length == 3)
                hex = string.Concat(hex[0], hex[0], hex[1], hex[1], hex[2], hex[2]);
            if (hex.Length == 6)
                hex = "FF" + hex;
            if (hex.Length != 8)
                throw new FormatException("Not a colour: " + colorString);
            var argb = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            Alpha = (argb >> 24) / 255.0;
            Red = ((argb >> 16) & 0xFF) / 255.0;
            Green = ((argb >> 8) & 0xFF) / 255.0;
            Blue = (argb & 0xFF) / 255.0;
        }

        public static Color FromRGB(double red, double green, double blue, double alpha = 1.0) => new Color(red, green, blue, alpha);

        public override string ToString() => FormattableString.Invariant($"Color({Red:0.###}, {Green:0.###}, {Blue:0.###}, {Alpha:0.###})");
    }

    public static class Colors
    {
        public static readonly Color Clear = new Color(0, 0, 0, 0);
        public static readonly Color Black = new Color(0, 0, 0);
        public static readonly Color White = new Color(1, 1, 1);
        public static readonly Color Gray = new Color(0.5, 0.5, 0.5);
        public static readonly Color LightGray = new Color(0.75, 0.75, 0.75);
        public static readonly Color DarkGray = new Color(0.25, 0.25, 0.25);
        public static readonly Color Red = new Color(1, 0, 0);
        public static readonly Color Green = new Color(0, 1, 0);
        public static readonly Color Blue = new Color(0, 0, 1);
        public static readonly Color Yellow = new Color(1, 1, 0);
        public static readonly Color Orange = new Color(1, 0.647, 0);
    }

    public class Pen
    {
        public Pen()
            : this(Colors.Black)
        {
        }

        public Pen(Color color, double width = 1.0)
        {
            Color = color;
            Width = width;
        }

        public Color Color { get; set; }

        public double Width { get; set; }
    }

    public static class Pens
    {
        public static Pen White => new Pen(Colors.White);
    }

    public abstract class Brush
    {
    }

    public class SolidBrush : Brush
    {
        public SolidBrush()
            : this(Colors.Black)
        {
        }

        public SolidBrush(Color color) => Color = color;

        public Color Color { get; set; }
    }

    public static class Brushes
    {
        public static SolidBrush White => new SolidBrush(Colors.White);

        public static SolidBrush Black => new SolidBrush(Colors.Black);

        public static SolidBrush LightGray => new SolidBrush(Colors.LightGray);
    }

    public class Font
    {
        public Font()
            : this("Helvetica", 16)
        {
        }

        public Font(string family, double size)
        {
            Family = family;
            Size = size;
        }

        public string Family { get; set; }

        public double Size { get; set; }
    }

    public enum TextAlignment
    {
        Left,
        Center,
        Right
    }
}
