/*
 * Draws a gauge as a ring of colored arc regions with leader lines and value labels at the region
 * boundaries and, optionally, a percent tick scale inside the ring. SetArcRegions turns (value,
 * color) pairs into normalized regions and label strings. OnSizeAllocated stores the view size and
 * requests a redraw, and Draw rebuilds the whole picture through CreateGraphic, which asks each
 * nested ArcRegion for its ring geometry. Everything is drawn inside a group translated to the
 * gauge center, so all coordinates are relative to that center.
 */
using System;
using System.Collections.Generic;
using NGraphics;
using ZALVAREN.EddDtmSuite.APP.CustomRenderer;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    class LedColorArcPictureView : NControlView2
    {
        const double fontSizePts = 13;

        string unit;
        string format;
        string startLabel;
        string endLabel;
        List<ArcRegion> regions;
        Font fnt = new Font("ArialMT", fontSizePts);
        /// <summary>
        /// Percent scale labels use three quarters of the normal size, 13 * 0.75 = 9.75 pt.
        /// </summary>
        Font fntPercent = new Font("ArialMT", fontSizePts * 0.75);

        /// <summary>
        /// Index 0 is never filled; entry i holds the upper boundary value of region i - 1, so
        /// labels are read as valueLabel[regionIndex + 1].
        /// </summary>
        string[] valueLabel = null;
        /// <summary>
        /// False while the placeholder range is shown, which suppresses the start, end and percent
        /// labels.
        /// </summary>
        bool isInitialized = false;

        const double relSpan = 0.7;
        /// <summary>
        /// Three degrees of empty ring left between neighbouring regions, half taken from each
        /// side.
        /// </summary>
        const double gapAngle = 3 * Math.PI / 180;
        bool showPercentScale;
        bool percentScaleDiffMeasurement;

        // values are set by hand to fit the three different sizes (plus/plus+/mini)
        static double arcStart => 4 * Math.PI / 5;
        /// <summary>
        /// The arc starts at 144 degrees and spans 252 degrees, ending at 396 (36) degrees. With y
        /// pointing down this runs from lower left, over the top at 270 degrees, to lower right.
        /// </summary>
        static double arcSpan => 7 * Math.PI / 5;

        double widthPixel;
        double heightPixel;

        bool IsIosDevice;

        /// <summary>
        /// Starts with the placeholder range, so the view can draw a plain ring before real regions
        /// arrive.
        /// </summary>
        public LedColorArcPictureView(LedColorPageViewModel vm)
        {
            IsIosDevice = false;

            showPercentScale = vm.ShowPercentScale;
            percentScaleDiffMeasurement = vm.PercentScaleDiffMeasurement;
            SetArcRegions(null, "", "");
        }

        /// <summary>
        /// Non-positive sizes are ignored so the stored height never becomes zero or negative.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if ((height > 0) && (width > 0))
            {
                widthPixel = width;
                heightPixel = height;
                Update();
            }
        }

        /// <summary>
        /// Expects at least two pairs ordered from start to end. Each pair's value is an upper
        /// boundary, and its color fills the region ending there, so the color of the first pair is
        /// not used.
        /// </summary>
        public void SetArcRegions(Tuple<double, Color>[] values, string format, string unit)
        {
            if ((values == null) || (values.Length < 2))
            {
                // Placeholder of one region from 0 to 1, filled with the same color as its
                // outline-free neighbours would be, used when no usable range is given.
                values = new Tuple<double, Color>[2] { new Tuple<double, Color>(0, Color.FromRGB(1, 1, 1)), new Tuple<double, Color>(1, Color.FromRGB(1, 1, 1)) };
                isInitialized = false;
            }
            else
                isInitialized = true;
            this.format = format;
            this.unit = " " + unit;
            // Values are normalized against the span from first to last. For values 0, 50 and 100
            // the range is 100 and the regions become [0, 0.5] and [0.5, 1], with labels "50" and
            // "100" at indices 1 and 2.
            double range = values[values.Length - 1].Item1 - values[0].Item1;
            valueLabel = new string[values.Length];
            regions = new List<ArcRegion>();
            for (int i = 1; i < values.Length; i++)
            {
                var region = new ArcRegion();
                region.NormStartValue = (values[i - 1].Item1 - values[0].Item1) / range;
                region.NormEndValue = (values[i].Item1 - values[0].Item1) / range;
                region.FillColor = values[i].Item2;
                regions.Add(region);
                if (showPercentScale)
                {
                    // In percent mode the unit is left off each label because CreateGraphic draws
                    // it once below the center.
                    valueLabel[i] = values[i].Item1.ToString(format);
                }
                else
                {
                    valueLabel[i] = values[i].Item1.ToString(format) + this.unit;
                }
            }
            if (showPercentScale)
            {
                startLabel = values[0].Item1.ToString(format);
                endLabel = values[values.Length - 1].Item1.ToString(format);
            }
            else
            {
                startLabel = values[0].Item1.ToString(format) + this.unit;
                endLabel = values[values.Length - 1].Item1.ToString(format) + this.unit;
            }
        }

        /// <summary>
        /// Only requests a repaint; the graphic is rebuilt in Draw.
        /// </summary>
        public virtual void Update()
        {
             Invalidate();
        }

        /// <summary>
        /// The graphic is recreated on every draw, so changes from SetArcRegions appear after the
        /// next Update.
        /// </summary>
        public override void Draw(ICanvas icanvas, Rect rect)
        {
            var g = CreateGraphic(rect);
            g.Draw(icanvas);
        }

        public Graphic CreateGraphic(Rect rect)
        {
            // Converts the allocated view height into drawing units. A 300 high rect on a view of
            // height 149 gives 300 / 150 = 2, so one-pixel pens and 15 pixel widths scale with it.
            double pixelScale = rect.Height / (heightPixel+1);
            var pen = new Pen(Colors.Gray, 1.0) { Width = 1 * pixelScale };
            var penBrush = new SolidBrush(Color.FromRGB(0.4, 0.4, 0.4));
            var penP = new Pen(Colors.LightGray, 1.0) { Width = 1.0 * pixelScale};
            var penBrushP = new SolidBrush(Colors.LightGray);

            double H = rect.Height;
            double W = rect.Width;
            double cx = W / 2;
            // The center sits 10 percent below mid-height because the open part of the ring is at
            // the bottom.
            double cy = H / 2 * 1.1;
            double r = H / 2 -10*pixelScale ;
            double arcWidth = 15 * pixelScale;

            var g = new Graphic(new Size(W, H), rect);

            var group = new Group() { Transform = Transform.Translate(cx, cy) };
            foreach (var region in regions)
            {
                var path = new List<PathOp>();
                region.CalculatePoints(r, arcWidth);

                var penP2 = new Pen(Colors.Gray, 1.0) { Width = 1 * pixelScale };
                var bru = new SolidBrush(region.FillColor);
                
                // Each region is a closed ring segment: outer arc forward, a line inward, the
                // inner arc back, and a line out again. The two ArcTo calls use opposite sweep
                // flags so the inner arc runs back the way the outer one came.
                path.Add(new MoveTo(region.ArcPoints[0]));//begin of outer radius Clockwise
                path.Add(new ArcTo(new Size(region.OuterRadius), region.IsLargeArc, !IsIosDevice, region.ArcPoints[1]));//end of outer radius
                path.Add(new LineTo(region.ArcPoints[2]));//connectionline to inner radius
                path.Add(new ArcTo(new Size(region.InnerRadius), region.IsLargeArc, IsIosDevice, region.ArcPoints[3]));//begin of inner radius counter clockwise
                path.Add(new LineTo(region.ArcPoints[0]));//back to first point
                               
                group.Children.Add(new Path(path, penP2, bru));//draw graph
                
            }

            // Label rows are placed top to bottom; y holds the last used row and starts below any
            // real coordinate.
            double y = double.MinValue;
            double textHeigth = 15 * pixelScale;
            double labelGap = 2 * pixelScale;

            // Left-side boundaries are visited from the last region down, which walks from the top
            // of the ring down its left side so y grows.
            for (int i = regions.Count - 1; i >= 0; i--)
            {
                var region = regions[i];
                if (region.IsLeftSide)
                {
                    var path = new List<PathOp>();
                    path.Add(new MoveTo(region.ConnectionPoint));//add connection line left side 
                    // A label keeps its boundary height only when it is more than one text height
                    // below the previous one, otherwise it is pushed one text height down. With a
                    // previous row at -40, a boundary at -30 and a text height of 15, -45 is not
                    // above -40, so the row becomes -25.
                    if (region.ConnectionPoint.Y - textHeigth > y)
                    {
                        y = region.ConnectionPoint.Y;
                    }
                    else
                    {
                        y += textHeigth;
                    }
                    
                    Point p1 = new Point(-W * 0.2, y);
                    path.Add(new LineTo(p1));//connection left side to horizontal line
                    Point p2 = new Point(-W * (showPercentScale ? 0.35 : 0.4), p1.Y);
                    path.Add(new LineTo(p2));//add horizontal line
                    group.Children.Add(new Path(path, pen));//draw 

                    group.Children.Add(new Text(valueLabel[i+1], new Rect(p2.X, p2.Y- labelGap, -50, textHeigth), fnt, TextAlignment.Left, pen, penBrush));//text value

                }
            }

            y = double.MinValue;
            // The last region is skipped because its end is the end of the arc, which gets
            // endLabel instead.
            for (int i = 0; i < regions.Count - 1; i++)
            {
                var region = regions[i];
                if (!region.IsLeftSide)
                {
                    var path = new List<PathOp>();
                    path.Add(new MoveTo(region.ConnectionPoint));//add connection line right side 
                    if (region.ConnectionPoint.Y - textHeigth > y)
                    {
                        y = region.ConnectionPoint.Y;
                    }
                    else
                    {
                        y += textHeigth;
                    }
                    Point p1 = new Point(W * 0.2, y);
                    path.Add(new LineTo(p1));//connection right side to horizontal line

                    group.Children.Add(new Text(valueLabel[i + 1], new Rect(p1.X, p1.Y- labelGap, W * (showPercentScale ? 0.15 : 0.2), textHeigth), fnt, TextAlignment.Right, pen, penBrush));//text value

                    Point p2 = new Point(W * (showPercentScale ? 0.35 : 0.4), p1.Y);
                    path.Add(new LineTo(p2));//add horizontal line
                    group.Children.Add(new Path(path, pen));//draw 
                    
                }
            }

            // Start and end labels sit at the arc's two ends and are shifted down one text height
            // to clear the ring.
            if (isInitialized)//only draw  text label when range is set
            {
                double angle;
                Point pc = ArcRegion.GetArcPoint(r, 0, out angle);
                group.Children.Add(new Text(startLabel, new Rect(pc, new Size(-1 * pixelScale, textHeigth)), fnt, TextAlignment.Right, pen, penBrush) { Transform = Transform.Translate(0, textHeigth) });

                pc = ArcRegion.GetArcPoint(r, 1, out angle);
                group.Children.Add(new Text(endLabel, new Rect(pc, new Size(25 * pixelScale, textHeigth)), fnt, TextAlignment.Left, pen, penBrush) { Transform = Transform.Translate(0, textHeigth) });

                if (showPercentScale){
                    
                    // The unit is centered below the gauge center at 0.7 times the radius.
                    group.Children.Add(new Text(unit, new Rect(-(12 * pixelScale), r * relSpan, 24*pixelScale, textHeigth), fnt, TextAlignment.Center, pen, penBrush));//text value

                    var path1 = new List<PathOp>();

                    // Normal mode has ticks from -10 to 110 percent, mapped as (pp + 10) / 120, so
                    // 0 falls at 1/12 of the arc, 50 at the top and 100 at 11/12. Difference mode
                    // runs -110 to 110 mapped as (pp + 110) / 220, so 0 lands at the top.
                    for (int pp = (percentScaleDiffMeasurement ? -110 : -10); pp <= 110; pp += 10)
                    {
                        // Tick radii step inward from 2 pixels inside the ring's inner edge: 8
                        // pixels for minor ticks, 12 for major ticks and 14 for the label anchor.
                        var pc2 = ArcRegion.GetArcPoint(r - arcWidth - 2 * pixelScale, (double)(pp + (percentScaleDiffMeasurement ? 110 : 10)) / (percentScaleDiffMeasurement ? 220 : 120), out angle);
                        var pc3 = ArcRegion.GetArcPoint(r - arcWidth - 8 * pixelScale, (double)(pp + (percentScaleDiffMeasurement ? 110 : 10)) / (percentScaleDiffMeasurement ? 220 : 120), out angle);
                        var pc4 = ArcRegion.GetArcPoint(r - arcWidth - 12 * pixelScale, (double)(pp + (percentScaleDiffMeasurement ? 110 : 10)) / (percentScaleDiffMeasurement ? 220 : 120), out angle);
                        var pc5 = ArcRegion.GetArcPoint(r - arcWidth - 14 * pixelScale, (double)(pp + (percentScaleDiffMeasurement ? 110 : 10)) / (percentScaleDiffMeasurement ? 220 : 120), out angle);

                        // The first branch labels the lowest major mark, 0 in normal mode or -100
                        // in difference mode, left-aligned. The next labels the middle mark
                        // centered, and the pp == 100 branch labels the highest mark
                        // right-aligned. Every other step gets only a short tick.
                        if (!percentScaleDiffMeasurement && (pp == 0) || (pp == -100))
                        {
                            path1.Add(new MoveTo(pc2));
                            path1.Add(new LineTo(pc4));
                            group.Children.Add(new Text(pp.ToString() +"%", new Rect(pc5, new Size(1*pixelScale, textHeigth)), fntPercent, TextAlignment.Left, penP, penBrushP) );
                        }
                        else
                        if (!percentScaleDiffMeasurement && (pp == 50) || (percentScaleDiffMeasurement && (pp == 0)))
                        {
                            path1.Add(new MoveTo(pc2));
                            path1.Add(new LineTo(pc4));
                            group.Children.Add(new Text(pp.ToString() + "%", new Rect(pc5.X- 12 * pixelScale, pc5.Y+ textHeigth/2, 24 * pixelScale, textHeigth), fntPercent, TextAlignment.Center, penP, penBrushP) );
                        }
                        else if (pp == 100)
                        {
                            path1.Add(new MoveTo(pc2));
                            path1.Add(new LineTo(pc4));
                            group.Children.Add(new Text(pp.ToString() + "%", new Rect(pc5, new Size(-1 * pixelScale, textHeigth)), fntPercent, TextAlignment.Right, penP, penBrushP) );
                        }
                        else
                        {
                            path1.Add(new MoveTo(pc2));
                            path1.Add(new LineTo(pc3));
                        }
                    }
                    group.Children.Add(new Path(path1, penP));//draw percent scale
                }

            }
            // The group carries the center translation, so it is added once after all its children
            // are built.
            g.Children.Add(group);

            return g;
        }


        /// <summary>
        /// Geometry of one ring segment, recomputed by CalculatePoints on every draw from the
        /// current radius and width.
        /// </summary>
        private class ArcRegion
        {
            public double OuterRadius { get; private set; }
            public double InnerRadius { get; private set; }

            public double NormStartValue { get; set; }
            public double NormEndValue { get; set; }

            public Point ConnectionPoint { get; private set; }

            public Point[] ArcPoints { get; private set; }

            public bool IsLargeArc { get; private set; }
            public bool IsLeftSide { get; private set; }

            public Color FillColor { get; set; }

            /// <summary>
            /// A non-positive width is raised to 1, and an inverted range collapses to zero length
            /// at its end value.
            /// </summary>
            internal void CalculatePoints(double arcRadius, double arcWidth)
            {
                if (arcWidth <= 0)
                    arcWidth = 1;
                if (NormStartValue > NormEndValue)
                    NormStartValue = NormEndValue;

                OuterRadius = arcRadius;
                InnerRadius = arcRadius - arcWidth;

                double outAngle;
                double inAngle;

                // The gap offsets move the start forward and the end backward by half the gap
                // each, while the returned angles stay unshifted.
                var startPoint = GetArcPoint(OuterRadius, NormStartValue, out outAngle, -0.5 * gapAngle);
                var endPoint = GetArcPoint(OuterRadius, NormEndValue, out inAngle, +0.5 * gapAngle);
                // Uses the unshifted angles, so a region covering more than 180 degrees is drawn
                // with the large-arc flag.
                IsLargeArc = inAngle - outAngle > Math.PI;
                // A region counts as left when its end lies before the top of the ring at 270
                // degrees, which decides the side of its leader line and label.
                IsLeftSide = inAngle < 4.5 / 3 * Math.PI;

                double a;
                ArcPoints = new Point[4] 
                {
                    startPoint,
                    endPoint,
                    GetArcPoint(InnerRadius, NormEndValue, out a, +0.5 * gapAngle),
                    GetArcPoint(InnerRadius, NormStartValue, out a, -0.5 * gapAngle)
                };

                // The leader line starts on the outer edge exactly at the boundary, without the
                // gap offset.
                ConnectionPoint = GetArcPoint(OuterRadius, NormEndValue, out a);
            }

            /// <summary>
            /// Values outside 0 to 1 are clamped to the arc's ends. The out angle excludes
            /// gapAngle, which only moves the returned point.
            /// </summary>
            internal static Point GetArcPoint(double arcRadius, double value, out double arcAngle, double gapAngle = 0.0)
            {
                if (value < 0)
                    value = 0;
                if (value > 1)
                    value = 1;
                arcAngle = value * arcSpan + arcStart;
                double x = Math.Cos(arcAngle - gapAngle) * arcRadius;
                double y = Math.Sin(arcAngle - gapAngle) * arcRadius;
                return new Point(x, y);
            }
        }
        
    }
}
