// Stand-in for the Plotter charting library (figure, plot, range gauge) used by the sensor documentation pictures: plain SkiaSharp drawing, PNG output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Plotter.Plottables;
using SkiaSharp;
using XColor = Xamarin.Forms.Color;

namespace Plotter
{
    public enum Languages { Default, TraditionalChinese, Japanese, Korean }

    /// <summary>A picture holding either an x/y plot or a range gauge.</summary>
    public class Figure
    {
        public Languages Language { get; set; }
        public RangeGauge RangeGauge { get; } = new RangeGauge();
        public Plot Plot { get; } = new Plot();

        /// <summary>Draws the figure into a width x height bitmap and returns it as PNG, quality 0..100.</summary>
        public Stream Save(int width, int height, int quality)
        {
            using (var bitmap = new SKBitmap(width, height))
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.White);
                if (RangeGauge.IsUsed) RangeGauge.Draw(canvas, width, height);
                else Plot.Draw(canvas, width, height);
                var ms = new MemoryStream();
                using (var data = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, quality))
                    data.SaveTo(ms);
                ms.Position = 0;
                return ms;
            }
        }

        internal static SKColor ToSk(XColor c) => new SKColor((byte)(c.R * 255), (byte)(c.G * 255), (byte)(c.B * 255), (byte)(c.A * 255));
    }

    public class Axis
    {
        public double Min { get; private set; }
        public double Max { get; private set; } = 1;
        public bool ShowValues { get; set; }
        public void Set(double min, double max) { Min = min; Max = max; }
    }

    public class Ticks
    {
        public double FixedSpacing { get; set; }
    }

    public class Axes2
    {
        public Axis Y { get; } = new Axis();
    }

    /// <summary>An x/y plot: axes, labels and the plottables in the order they were added.</summary>
    public class Plot
    {
        private readonly List<Action<SKCanvas, Func<double, double, bool, SKPoint>>> _items = new List<Action<SKCanvas, Func<double, double, bool, SKPoint>>>();
        private string _xLabel, _yLabel, _y2Label, _headline;
        private float _labelSize = 20;
        private string[] _legend;
        private System.Drawing.Color[] _legendColors;

        public Axis XAxis { get; } = new Axis();
        public Axis YAxis { get; } = new Axis();
        public Axes2 Axes2 { get; } = new Axes2();
        public Ticks XTicks { get; } = new Ticks();
        public Ticks YTicks { get; } = new Ticks();
        public Ticks Y2Ticks { get; } = new Ticks();
        public float TextPadding_px { get; set; } = 5;
        public float AxesLabelsMargin_px { get; set; } = 5;

        public void SetAxes(double xMin, double xMax, double yMin, double yMax) { XAxis.Set(xMin, xMax); YAxis.Set(yMin, yMax); }

        public void XLabel(string text, float size) { _xLabel = text; _labelSize = size; }

        /// <summary>
        /// color is ignored in this stub, and size replaces the single label size that all labels,
        /// tick values and the legend share.
        /// </summary>
        public void YLabel(string text, float size, XColor? color = null, bool secondAxis = false)
        {
            if (secondAxis) _y2Label = text; else _yLabel = text;
            _labelSize = size;
        }

        /// <summary>
        /// size and color are ignored in this stub, so the headline is drawn with the shared label
        /// paint, black, at 0.8 times the last label size set.
        /// </summary>
        public void HeadlineLabel(string text, float size, XColor color) { _headline = text; }

        public void DrawArea(double x1, double y1, double x2, double y2, XColor frame, XColor fill)
        {
            _items.Add((c, map) =>
            {
                var r = SKRect.Create(map(x1, y2, false), SKSize.Empty);
                var p2 = map(x2, y1, false);
                r.Right = p2.X; r.Bottom = p2.Y;
                using (var paint = new SKPaint { Color = Figure.ToSk(fill), Style = SKPaintStyle.Fill }) c.DrawRect(r, paint);
                using (var paint = new SKPaint { Color = Figure.ToSk(frame), Style = SKPaintStyle.Stroke }) c.DrawRect(r, paint);
            });
        }

        public void DrawCurve(double[] xs, double[] ys, XColor color, float width = 1, bool secondAxis = false, bool showPoints = false, float pointSize = 0)
        {
            _items.Add((c, map) =>
            {
                using (var paint = new SKPaint { Color = Figure.ToSk(color), StrokeWidth = width, Style = SKPaintStyle.Stroke, IsAntialias = true })
                {
                    int n = Math.Min(xs.Length, ys.Length);
                    for (int i = 1; i < n; i++) c.DrawLine(map(xs[i - 1], ys[i - 1], secondAxis), map(xs[i], ys[i], secondAxis), paint);
                    if (showPoints)
                        for (int i = 0; i < n; i++) c.DrawCircle(map(xs[i], ys[i], secondAxis), pointSize, paint);
                }
            });
        }

        public void DrawLine(double x1, double y1, double x2, double y2, XColor color)
        {
            _items.Add((c, map) =>
            {
                using (var paint = new SKPaint { Color = Figure.ToSk(color), StrokeWidth = 1 }) c.DrawLine(map(x1, y1, false), map(x2, y2, false), paint);
            });
        }

        public void DrawVerticalLine(double x, XColor color, bool dashedline = false)
        {
            _items.Add((c, map) =>
            {
                using (var paint = new SKPaint { Color = Figure.ToSk(color), StrokeWidth = 1, PathEffect = dashedline ? SKPathEffect.CreateDash(new[] { 6f, 4f }, 0) : null })
                    c.DrawLine(map(x, YAxis.Min, false), map(x, YAxis.Max, false), paint);
            });
        }

        public void DrawShape(double x, double y, float size, XColor frame, XColor fill, int shapeType) => AddShape(x, y, false, size, frame, fill, shapeType);

        /// <summary>A shape drawn on the lower frame of the plot at x; y shifts it up in pixels.</summary>
        public void DrawShapeOnFrame(double x, double y, float size, XColor frame, XColor fill, int shapeType) => AddShape(x, y, true, size, frame, fill, shapeType);

        /// <summary>
        /// position is ignored in this stub; the text goes at the middle of the y range, or at its
        /// bottom for the OnFrame variant.
        /// </summary>
        public void DrawText(string text, double x, Text.TextPosition position, float size, SKTextAlign align, XColor color) => AddText(text, x, false, false, size, align, color);

        public void DrawTextOnFrame(string text, double x, Text.TextPosition position, float size, SKTextAlign align, XColor color) => AddText(text, x, true, false, size, align, color);

        public void DrawVerticalText(string text, double x, Text.TextPosition position, float size, SKTextAlign align, XColor color) => AddText(text, x, false, true, size, align, color);

        public void DrawLegend(string[] labels, System.Drawing.Color[] colors, float size) { _legend = labels; _legendColors = colors; _labelSize = size; }

        private void AddShape(double x, double y, bool onFrame, float size, XColor frame, XColor fill, int shapeType)
        {
            _items.Add((c, map) =>
            {
                var pt = onFrame ? new SKPoint(map(x, 0, false).X, map(XAxis.Min, YAxis.Min, false).Y - (float)y) : map(x, y, false);
                float h = size / 2;
                using (var stroke = new SKPaint { Color = Figure.ToSk(frame), Style = SKPaintStyle.Stroke, StrokeWidth = 1 })
                using (var solid = new SKPaint { Color = Figure.ToSk(fill), Style = SKPaintStyle.Fill })
                {
                    switch ((Shape.ShapeType)shapeType)
                    {
                        case Shape.ShapeType.Line:
                            c.DrawLine(pt.X, pt.Y - h, pt.X, pt.Y + h, stroke); break;
                        case Shape.ShapeType.Sq1:
                            c.DrawRect(pt.X - h, pt.Y - h, size, size, stroke); break;
                        case Shape.ShapeType.Sq1Full:
                            c.DrawRect(pt.X - h, pt.Y - h, size, size, solid); c.DrawRect(pt.X - h, pt.Y - h, size, size, stroke); break;
                        case Shape.ShapeType.Triangle1Full:
                            using (var path = new SKPath())
                            {
                                path.MoveTo(pt.X, pt.Y - h); path.LineTo(pt.X + h, pt.Y + h); path.LineTo(pt.X - h, pt.Y + h); path.Close();
                                c.DrawPath(path, solid); c.DrawPath(path, stroke);
                            }
                            break;
                        case Shape.ShapeType.Asterisk:
                            c.DrawLine(pt.X, pt.Y - h, pt.X, pt.Y + h, stroke);
                            goto case Shape.ShapeType.Cross;
                        case Shape.ShapeType.Cross:
                            c.DrawLine(pt.X - h, pt.Y - h, pt.X + h, pt.Y + h, stroke); c.DrawLine(pt.X - h, pt.Y + h, pt.X + h, pt.Y - h, stroke); break;
                    }
                }
            });
        }

        private void AddText(string text, double x, bool onFrame, bool vertical, float size, SKTextAlign align, XColor color)
        {
            _items.Add((c, map) =>
            {
                var pt = map(x, onFrame ? YAxis.Min : (YAxis.Min + YAxis.Max) / 2, false);
                using (var paint = new SKPaint { Color = Figure.ToSk(color), TextSize = size, TextAlign = align, IsAntialias = true })
                {
                    c.Save();
                    if (vertical) c.RotateDegrees(-90, pt.X, pt.Y);
                    var lines = (text ?? string.Empty).Split('\n');
                    for (int i = 0; i < lines.Length; i++)
                        c.DrawText(lines[i], pt.X, pt.Y - (onFrame ? size * (lines.Length - i) : -size * i), paint);
                    c.Restore();
                }
            });
        }

        internal void Draw(SKCanvas canvas, int width, int height)
        {
            float m = _labelSize * 3 + AxesLabelsMargin_px + TextPadding_px;
            var area = new SKRect(m, m, width - m, height - m);
            SKPoint Map(double x, double y, bool second)
            {
                var ya = second ? Axes2.Y : YAxis;
                double fx = XAxis.Max == XAxis.Min ? 0 : (x - XAxis.Min) / (XAxis.Max - XAxis.Min);
                double fy = ya.Max == ya.Min ? 0 : (y - ya.Min) / (ya.Max - ya.Min);
                return new SKPoint(area.Left + (float)(fx * area.Width), area.Bottom - (float)(fy * area.Height));
            }

            canvas.Save();
            canvas.ClipRect(area);
            foreach (var item in _items) item(canvas, Map);
            canvas.Restore();

            using (var frame = new SKPaint { Color = SKColors.Black, Style = SKPaintStyle.Stroke, StrokeWidth = 1 })
            using (var text = new SKPaint { Color = SKColors.Black, TextSize = _labelSize * 0.8f, IsAntialias = true, TextAlign = SKTextAlign.Center })
            {
                canvas.DrawRect(area, frame);
                DrawTicks(canvas, XAxis, XTicks, v => Map(v, YAxis.Min, false), new SKPoint(0, _labelSize), frame, text);
                DrawTicks(canvas, YAxis, YTicks, v => Map(XAxis.Min, v, false), new SKPoint(-_labelSize * 1.5f, 0), frame, text);
                DrawTicks(canvas, Axes2.Y, Y2Ticks, v => new SKPoint(area.Right, Map(XAxis.Min, v, true).Y), new SKPoint(_labelSize * 1.5f, 0), frame, text);
                if (_xLabel != null) canvas.DrawText(_xLabel, area.MidX, area.Bottom + _labelSize * 2.2f, text);
                if (_headline != null) canvas.DrawText(_headline, area.MidX, area.Top - TextPadding_px, text);
                if (_yLabel != null) { canvas.Save(); canvas.RotateDegrees(-90, area.Left - _labelSize * 2.5f, area.MidY); canvas.DrawText(_yLabel, area.Left - _labelSize * 2.5f, area.MidY, text); canvas.Restore(); }
                if (_y2Label != null) { canvas.Save(); canvas.RotateDegrees(90, area.Right + _labelSize * 2.5f, area.MidY); canvas.DrawText(_y2Label, area.Right + _labelSize * 2.5f, area.MidY, text); canvas.Restore(); }
                if (_legend != null)
                {
                    text.TextAlign = SKTextAlign.Left;
                    for (int i = 0; i < _legend.Length; i++)
                    {
                        var lc = _legendColors[i];
                        text.Color = new SKColor(lc.R, lc.G, lc.B);
                        canvas.DrawText(_legend[i] ?? string.Empty, area.Left + TextPadding_px, area.Top + _labelSize * (i + 1), text);
                    }
                }
            }
        }

        private static void DrawTicks(SKCanvas canvas, Axis axis, Ticks ticks, Func<double, SKPoint> map, SKPoint offset, SKPaint line, SKPaint text)
        {
            if (!axis.ShowValues || ticks.FixedSpacing <= 0 || axis.Max <= axis.Min) return;
            for (double v = Math.Ceiling(axis.Min / ticks.FixedSpacing) * ticks.FixedSpacing; v <= axis.Max + 1e-9; v += ticks.FixedSpacing)
            {
                var p = map(v);
                canvas.DrawLine(p.X, p.Y, p.X + Math.Sign(offset.X) * -4, p.Y + Math.Sign(offset.Y) * -4, line);
                canvas.DrawText(Math.Round(v, 3).ToString(), p.X + offset.X, p.Y + offset.Y, text);
            }
        }
    }

    /// <summary>A ring gauge of up to five coloured ranges between RangeMin and RangeMax, split at the thresholds.</summary>
    public class RangeGauge
    {
        public enum PercentScaleMode { OnlyIntegers, IntegersWithOneDecimal, IntegersWithTwoDecimals }

        internal bool IsUsed => RangeMax != RangeMin;

        public double RangeMin { get; set; }
        public double RangeMax { get; set; }
        public string Unit { get; set; }
        public int NumberOfRanges { get; set; } = 1;
        public int Decimals { get; set; }
        public double Threshold1 { get; set; }
        public double Threshold2 { get; set; }
        public double Threshold3 { get; set; }
        public double Threshold4 { get; set; }
        public bool Range1UseColor { get; set; }
        public byte Range1Color_R { get; set; }
        public byte Range1Color_G { get; set; }
        public byte Range1Color_B { get; set; }
        public bool Range2UseColor { get; set; }
        public byte Range2Color_R { get; set; }
        public byte Range2Color_G { get; set; }
        public byte Range2Color_B { get; set; }
        public bool Range3UseColor { get; set; }
        public byte Range3Color_R { get; set; }
        public byte Range3Color_G { get; set; }
        public byte Range3Color_B { get; set; }
        public bool Range4UseColor { get; set; }
        public byte Range4Color_R { get; set; }
        public byte Range4Color_G { get; set; }
        public byte Range4Color_B { get; set; }
        public bool Range5UseColor { get; set; }
        public byte Range5Color_R { get; set; }
        public byte Range5Color_G { get; set; }
        public byte Range5Color_B { get; set; }
        public SKColor AeraBackgroundColor { get; set; } = SKColors.White;
        public float RangeThickness { get; set; } = 40;
        public SKColor RangesOutlineColor { get; set; } = SKColors.DarkGray;
        public float RangesOutlineWidth { get; set; } = 0.5f;
        public SKColor LabelsColor { get; set; } = SKColors.Black;
        public SKColor ErrorRangeColor { get; set; } = SKColors.Red;
        public SKColor ErrorMessageColor { get; set; } = SKColors.Red;
        public float MinDrawAngle_deg { get; set; }
        public float LabelsSize { get; set; } = 30;
        public PercentScaleMode PercentScale { get; set; }

        internal void Draw(SKCanvas canvas, int width, int height)
        {
            canvas.Clear(AeraBackgroundColor);
            var bounds = new[] { RangeMin, Threshold1, Threshold2, Threshold3, Threshold4 }.Take(Math.Max(1, Math.Min(5, NumberOfRanges))).Concat(new[] { RangeMax }).ToArray();
            var colors = new[]
            {
                (Range1UseColor, new SKColor(Range1Color_R, Range1Color_G, Range1Color_B)), (Range2UseColor, new SKColor(Range2Color_R, Range2Color_G, Range2Color_B)),
                (Range3UseColor, new SKColor(Range3Color_R, Range3Color_G, Range3Color_B)), (Range4UseColor, new SKColor(Range4Color_R, Range4Color_G, Range4Color_B)),
                (Range5UseColor, new SKColor(Range5Color_R, Range5Color_G, Range5Color_B)),
            };
            float r = Math.Min(width, height) / 2f - LabelsSize * 2 - RangeThickness / 2;
            var oval = new SKRect(width / 2f - r, height / 2f - r, width / 2f + r, height / 2f + r);
            const float start = 144, sweep = 252;
            double span = RangeMax - RangeMin;
            using (var label = new SKPaint { Color = LabelsColor, TextSize = LabelsSize, IsAntialias = true, TextAlign = SKTextAlign.Center })
            {
                for (int i = 0; i + 1 < bounds.Length; i++)
                {
                    float a0 = start + (float)((bounds[i] - RangeMin) / span * sweep);
                    float a1 = start + (float)((bounds[i + 1] - RangeMin) / span * sweep);
                    bool error = a1 < a0;
                    var color = error ? ErrorRangeColor : colors[i].Item1 ? colors[i].Item2 : SKColors.White;
                    using (var fill = new SKPaint { Color = color, Style = SKPaintStyle.Stroke, StrokeWidth = RangeThickness, IsAntialias = true })
                    using (var outline = new SKPaint { Color = RangesOutlineColor, Style = SKPaintStyle.Stroke, StrokeWidth = RangesOutlineWidth, IsAntialias = true })
                    {
                        float sw = Math.Max(Math.Abs(a1 - a0), MinDrawAngle_deg);
                        canvas.DrawArc(oval, Math.Min(a0, a1), sw, false, fill);
                        canvas.DrawArc(oval, Math.Min(a0, a1), sw, false, outline);
                    }
                    double rad = a0 * Math.PI / 180;
                    float lr = r + RangeThickness / 2 + LabelsSize;
                    canvas.DrawText(bounds[i].ToString("F" + Decimals), width / 2f + lr * (float)Math.Cos(rad), height / 2f + lr * (float)Math.Sin(rad), label);
                }
                double end = start + sweep;
                float er = r + RangeThickness / 2 + LabelsSize;
                canvas.DrawText(RangeMax.ToString("F" + Decimals) + " " + Unit, width / 2f + er * (float)Math.Cos(end * Math.PI / 180), height / 2f + er * (float)Math.Sin(end * Math.PI / 180), label);
            }
        }
    }
}

namespace Plotter.Plottables
{
    public class Shape
    {
        public enum ShapeType { Line, Sq1, Sq1Full, Triangle1Full, Asterisk, Cross }
    }

    public class Text
    {
        public enum TextPosition { Center, AboveCenter }
    }
}
