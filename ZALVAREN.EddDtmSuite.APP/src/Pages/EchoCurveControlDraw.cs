/*
 * Builds and renders a zoomable echo-curve chart as an NGraphics scene from the values of an
 * EchoCurveControlViewModel. The constructor sets up colors, pens, brushes, the font and the
 * margins, and subscribes to view-model events that call Update. OnSizeAllocated records the view
 * height in pixels. Each Draw then calls CreateGraphic, which derives a device factor from the
 * canvas height and rescales the margins if needed, lays out the plot area and writes its size
 * back to the view model. It then stacks the layers: grid, plot content, legend, white margin
 * mask, test-result mark, distance markers and axes, in that painting order. DrawAxieAndGridIntern
 * builds the tick, label and grid geometry for each axis.
 */
using NGraphics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZALVAREN.APP.ServiceInterface;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Chart view on top of ZoomableCurveControlBase. Every plot element is placed with pixel =
    /// zoomScale * value + offset, measured from the plot's top-left corner. Y pixels are flipped
    /// with graphHeight minus that term, so larger values sit higher. The margins and plot edges
    /// stored in the fields come from the last CreateGraphic call.
    /// </summary>
    public class EchoCurveControlDraw : ZoomableCurveControlBase
    {
        /// <summary>
        /// Source of every value drawn and target of the layout results (GraphWidth, GraphHeight,
        /// GraphLeftSpace, EchoDataRect, ResolutionDeviceFactor) that CreateGraphic writes back.
        /// </summary>
        EchoCurveControlViewModel vm;

        bool IsIosDevice;
        /// <summary>
        /// True on every idiom except tablet; only used to wrap the no-echo-data message one word
        /// per line.
        /// </summary>
        bool IsPhone;

        Pen kosPen, gridPen, sekPen;
        Brush kosBrush, gridBrush;

        Pen curvePen, echoPen, rangePen, falseSignalEndPen, echoDataPen, silFunctionTestPen;
        Brush curveBrush, focusBrush, adjustBrush, rangeBrush, falseSignalEndBrush, echoDataBrush, silFunctionTestBrush, silFunctionTestTransparentBrush;
        Color kosColor, gridColor, curveColor, echoColor, sekColor, focusColor, adjustColor, rangeColor, falseSignalEndColor, echoDataColor, silFunctionTestColor, silFunctionTestTransparentColor;

        /// <summary>
        /// Base font size at device factor 1; CalcSizes multiplies it by the current factor into
        /// fontHeight.
        /// </summary>
        const double fontSizePts = 12;
        double fontHeight;

        /// <summary>
        /// Size of the close cross on the echo-data tip at device factor 1; CreateGraphic
        /// multiplies it by the device factor.
        /// </summary>
        public static double CrossSize = 12;
        Font fnt = new Font();
        /// <summary>
        /// Margins around the plot, all derived from fontHeight in CalcSizes.
        /// textLEngthToWidthFactor is the estimated width of one character and is used to size text
        /// boxes from string lengths.
        /// </summary>
        double spaceLeft, spaceRight, spaceRightWithAxie, spaceTop, spaceTopWithInterfaceMeasurement, spaceTopWithSilFunctionTest, spaceBottom, textLEngthToWidthFactor;
        /// <summary>
        /// View size recorded by OnSizeAllocated; heightPixel is the divisor for the device factor
        /// in CreateGraphic.
        /// </summary>
        double widthPixel, heightPixel;
        /// <summary>
        /// Plot edges in canvas units from the last CreateGraphic. GetRelativePositionX/Y read
        /// them, so before the first draw they are all zero.
        /// </summary>
        double graphLeft, graphRight, graphBottom, graphTop;

        /// <summary>
        /// Colors, pens and brushes are created once and reused by every frame. The view model's
        /// device factor is reset to 1 so the first CalcSizes uses the base font size. The first
        /// CreateGraphic then rescales if the canvas height differs from the view height.
        /// </summary>
        public EchoCurveControlDraw(EchoCurveControlViewModel vm) : base(vm)
        {
            this.vm = vm;
            IsIosDevice = Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS;
            IsPhone = !(Xamarin.Forms.Device.Idiom == Xamarin.Forms.TargetIdiom.Tablet);

            ZoomOnXAxie = true;
            ZoomOnYAxie = true;

            BackgroundColor = Xamarin.Forms.Color.FromRgba(255, 255, 255, 1);

            // Both view-model events trigger a redraw, which rebuilds the whole scene through Draw
            // and CreateGraphic.
            vm.ViewAreaChanged += () => Update();
            vm.NewEchoData += () => Update();

            kosColor = ColorConverter.GetColorRGB(0, 0, 0);
            gridColor = Colors.LightGray;
            curveColor = ColorConverter.GetColorRGB(200, 0, 0);
            echoColor = ColorConverter.GetColorRGB(0, 210, 0);
            sekColor = ColorConverter.GetColorRGB(0, 0, 100);
            focusColor = ColorConverter.GetColorARGB(75, 0, 255, 0);
            adjustColor = ColorConverter.GetColorARGB(64, 160, 160, 160);
            rangeColor = ColorConverter.GetColorRGB(95, 158, 160);
            silFunctionTestColor = ColorConverter.GetColorRGB(218, 165, 32);
            silFunctionTestTransparentColor = ColorConverter.GetColorARGB(32, 218, 165, 32);
            falseSignalEndColor = Colors.Blue;
            echoDataColor = Colors.DarkGray;

            kosPen = new Pen(kosColor, 1);
            gridPen = new Pen(gridColor, 1);
            sekPen = new Pen(sekColor, 1);
            curvePen = new Pen(curveColor, 1);
            echoPen = new Pen(echoColor, 1);
            rangePen = new Pen(rangeColor, 1);
            falseSignalEndPen = new Pen(falseSignalEndColor, 1);
            echoDataPen = new Pen(echoDataColor, 2);
            silFunctionTestPen = new Pen(silFunctionTestColor, 1);

            kosBrush = new SolidBrush(kosColor);
            gridBrush = new SolidBrush(gridColor);
            curveBrush = new SolidBrush(curveColor);
            focusBrush = new SolidBrush(focusColor);
            adjustBrush = new SolidBrush(adjustColor);
            rangeBrush = new SolidBrush(rangeColor);
            falseSignalEndBrush = new SolidBrush(falseSignalEndColor);
            echoDataBrush = new SolidBrush(echoDataColor);
            silFunctionTestBrush = new SolidBrush(silFunctionTestColor);
            silFunctionTestTransparentBrush = new SolidBrush(silFunctionTestTransparentColor);

            vm.ResolutionDeviceFactor = 1;
            fontHeight = fontSizePts;
            // Font is created at the factor-1 size; CalcSizes changes its Size in place whenever
            // the device factor changes.
            fnt = new Font("ArialMT", fontHeight);

            CalcSizes(vm.ResolutionDeviceFactor);
        }

        /// <summary>
        /// A tap is passed unchanged to the view model, which decides from the point whether to
        /// show or hide the echo-data tip.
        /// </summary>
        public override void Clicked(Point point)
        {
            vm.ShowOrHideEchoDataAtDistance(point);
        }

        /// <summary>
        /// Stores the allocated size before redrawing, because CreateGraphic divides the canvas
        /// height by heightPixel to get the device factor.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            widthPixel = width;
            heightPixel = height;
            Update();
        }

        /// <summary>
        /// Rebuilds the full scene on every draw; nothing is cached between frames apart from the
        /// fields CreateGraphic updates.
        /// </summary>
        public override void Draw(ICanvas icanvas, Rect rect)
        {
            var group = CreateGraphic(rect);
            group.Draw(icanvas);
        }

        /// <summary>
        /// Maps a canvas x coordinate to its fraction of the plot width from the last layout.
        /// Example: graphLeft 33.6, graphRight 356.8 and px 195.2 give 161.6 / 323.2 = 0.5. With a
        /// zero-width plot (such as before the first draw), 0.5 is returned instead of dividing by
        /// zero.
        /// </summary>
        protected override Double GetRelativePositionX(Double px)
        {
            if ((graphRight - graphLeft) != 0)
                return (px - graphLeft) / (graphRight - graphLeft);
            else
                return 0.5;
        }
        /// <summary>
        /// Same mapping vertically: 0 at graphTop and 1 at graphBottom, or 0.5 when the two are
        /// equal.
        /// </summary>
        protected override Double GetRelativePositionY(Double py)
        {
            if ((graphBottom - graphTop) != 0)
                return (py - graphTop) / (graphBottom - graphTop);
            else
                return 0.5;
        }

        private void CalcSizes(Double vmResolutionDeviceFactor)
        {
            // The font and the sizes derived from it scale with the device factor.
            // At factor 1: fontHeight 12, character width 9.6 and spaceLeft 33.6.
            fontHeight = fontSizePts * vmResolutionDeviceFactor;
            // The Font object is shared by every Text element, so changing its size here affects
            // all text of the next scene.
            fnt.Size = fontHeight;
            textLEngthToWidthFactor = fontHeight * 0.8;
            spaceLeft = 3.5 * textLEngthToWidthFactor;
            spaceRight = textLEngthToWidthFactor * 4.5 ;
            spaceRightWithAxie = 5 * textLEngthToWidthFactor;
            // At factor 1: spaceTop 34, spaceTopWithInterfaceMeasurement 24,
            // spaceTopWithSilFunctionTest 52, spaceBottom 39, spaceRight 43.2 and
            // spaceRightWithAxie 48.
            spaceTop = fontHeight * 2 + 10;
            spaceTopWithInterfaceMeasurement = 2 * fontHeight;
            spaceTopWithSilFunctionTest = fontHeight * 3.5 + 10;
            spaceBottom = fontHeight * 2 + 15;
        }

        #region draw
        /// <summary>
        /// Builds one complete frame. It lays out the plot area, reads all view-model values into
        /// locals and appends layers to the Graphic in painting order. Later children cover earlier
        /// ones, which is why the white mask comes after the plot content and the axes come last.
        /// </summary>
        public Graphic CreateGraphic(Rect rect)
        {
            // Device factor: canvas height over view height in pixels. For example, a 1200-unit
            // canvas in a 600-pixel view gives 2, so fonts, dashes, markers and text offsets
            // double.
            var dz = rect.Height / heightPixel;
            // Margins are recalculated only when the factor changes. The new factor is stored in
            // the view model so the next frame skips this step, and DrawAxieAndGridIntern reads it
            // from there.
            if (vm.ResolutionDeviceFactor != dz)
            {
                this.CalcSizes(dz);
                vm.ResolutionDeviceFactor = dz;
            }

            double height = rect.Height;
            double width = rect.Width;

            graphLeft = spaceLeft;
            // The right margin widens when a secondary axis may be shown, to fit its labels.
            graphRight = width - (vm.HasSecondaryYAxis ? spaceRightWithAxie : spaceRight);
            graphTop = vm.IsFlex ? spaceTopWithInterfaceMeasurement : spaceTop;

            // Looks for the first visible curve whose numeric id shares a bit with the mask 40959.
            // If that curve has points, the top margin grows to spaceTopWithSilFunctionTest to
            // make room for the test-result row drawn in the margin.
            CurveDescription silFunctionCurveDescription = vm.CurveDescriptions.FirstOrDefault(c => c.CurveItem.IsVisible && ((int)c.CurveItem.Id & 40959) != 0);
            if (silFunctionCurveDescription?.CurvePoints?.Count > 0)
                graphTop = spaceTopWithSilFunctionTest;

            graphBottom = height - spaceBottom;

            double graphWidth = graphRight - graphLeft, graphHeight = graphBottom - graphTop;
            // The plot is never smaller than 100 by 100 units. In a small view, graphWidth and
            // graphHeight can then exceed the distance between the edges; the mask rectangles
            // still use the unclamped edges.
            if (graphWidth < 100) graphWidth = 100;
            if (graphHeight < 100) graphHeight = 100;

            // Publishes the plot size and left margin to the view model before anything is drawn.
            vm.GraphWidth = graphWidth;
            vm.GraphHeight = graphHeight;
            vm.GraphLeftSpace = graphLeft;

            // From here on the method works only on local copies of the view-model values; the two
            // collections are copied with ToList below.
            double offsetX = vm.OffsetX, offsetY = vm.OffsetY, offsetY2 = vm.OffsetY2;
            double focusRangeStart = vm.FocusRangeStart, focusRangeEnd = vm.FocusRangeEnd;
            double focusRange2Start = vm.FocusRange2Start, focusRange2End = vm.FocusRange2End;
            double zoomScaleXDraw = vm.ZoomScaleXDraw, zoomScaleYDraw = vm.ZoomScaleYDraw, zoomScaleY2Draw = vm.ZoomScaleY2Draw;
            double pointX, pointY, pointY2;
            double adjustmentMin = vm.AdjustmentMin, adjustmentMax = vm.AdjustmentMax;

            List<CurveDescription> curveDescriptions = vm.CurveDescriptions.ToList();
            List<EchoArea> echoAreas = vm.EchoAreas.ToList();

            double distance = vm.Distance;
            DistanceStatus distanceStatus = vm.DistanceStatus;
            EchoStatus distanceEchoStatus = vm.DistanceEchoStatus;
            double distance2 = vm.Distance2;
            DistanceStatus distance2Status = vm.Distance2Status;
            EchoStatus distance2EchoStatus = vm.Distance2EchoStatus;

            string distanceUnit = vm.DistanceUnit, yUnit = vm.YUnit, y2Unit = vm.Y2Unit;

            double range = vm.Range;
            bool rangeIsVisible = vm.RangeIsVisible;

            double rangeExtended = vm.RangeExtended;
            bool rangeExtendedIsVisible = vm.RangeExtendedIsVisible;

            double endOfEffectiveFalseSignalSuppression = vm.EndOfEffectiveFalseSignalSuppression;

            bool legendIsVisible = vm.LegendeVisible;
            bool focusRangeVisible = vm.FocusRangeVisible;

            bool hasSecondAxie = vm.HasSecondaryYAxis;
            bool echoDataVisible = vm.EchoDataVisible;
            EchoArea echoAreaVisible = vm.EchoAreaVisible;
            bool noEchoDataVisible = vm.NoEchoDataVisible;
            SilFunctionTestData silFunctionTestDataWithMedium = vm.SilFunctionTestDataWithMedium;
            SilFunctionTestData silFunctionTestDataWithoutMedium = vm.SilFunctionTestDataWithoutMedium;

            String rangeText = vm.RangeText, rangeExtendedText = vm.RangeExtendedText, endOfEffectiveFalseSignalSuppressionText = vm.EndOfEffectiveFalseSignalSuppressionText;
            String distanceText = vm.DistanceText, distance2Text = vm.Distance2Text;
            String echoAreaIdText = vm.EchoAreaIdText, echoAreaDistanceText = vm.EchoAreaDistanceText, echoAreaAmplitudeText = vm.EchoAreaAmplitudeText
                , echoAreaLengthText = vm.EchoAreaLengthText, echoAreaFalseEchoProbabilityText = vm.EchoAreaFalseEchoProbabilityText, echoAreaSignalReliabilityText = vm.EchoAreaSignalReliabilityText
                , echoAreaMobilityText = vm.EchoAreaMobilityText, echoAreaDetectionReliabilityText = vm.EchoAreaDetectionReliabilityText
                , echoAreaLevelEchoProbabilityP2Text = vm.EchoAreaLevelEchoProbabilityP2Text, echoAreaLevelEchoProbabilityP3Text = vm.EchoAreaLevelEchoProbabilityP3Text, echoAreaAmplitudeStcText = vm.EchoAreaAmplitudeStcText
                , echoAreaThreasholdText = vm.EchoAreaThreasholdText
                , noEchoDataText = vm.NoEchoDataText
                , silFunctionTestMaxAdjustmentText = vm.SilFunctionTestMaxAdjustmentText
                ;

            // Decides whether the secondary axis is drawn. It needs at least one visible curve on
            // that axis as well as HasSecondaryYAxis.
            bool curveSecondAxieIsVisible = false;
            foreach (var curveDescription in curveDescriptions)
            {
                if (curveDescription.IsOnSecondYAxie && curveDescription.CurveItem.IsVisible)
                {
                    curveSecondAxieIsVisible = true;
                    break;
                }
            }

            // The scene has the canvas size and uses the drawing rect as its view box.
            Graphic graphic = new Graphic(new Size(width, height), rect);

            // Plot content in plot-local coordinates with the origin at the plot's top-left
            // corner; it is translated by graphLeft and graphTop near the end of the method.
            var group1 = new Group();
            // Scratch list of path operations, shared by most shapes below and cleared after each
            // use so the next shape starts empty.
            var points = new List<PathOp>();
            // One path-operation list per highlighted echo area of the curve being drawn; cleared
            // at the start of every line curve.
            var pointsCollection = new List<List<PathOp>>();
            var areaPoints = new List<PathOp>();
            // True until the first point of a curve has been stored as the starting point.
            bool firstPoint = true;

            Group Axie = new Group();

            Rect graphAxieRect = new NGraphics.Rect(graphLeft, graphTop, graphWidth, graphHeight);

            double graphStartValue, graphEndValue;
            // Visible value range on x is the pixel mapping inverted at 0 and graphWidth. Example:
            // offsetX -50, zoom 10 and width 400 give 5 to 45.
            graphStartValue = -offsetX / zoomScaleXDraw;
            graphEndValue = (-offsetX + graphWidth) / zoomScaleXDraw;
            Axie.Children.Add(DrawAxieAndGrid(graphStartValue, graphEndValue, graphAxieRect, AxieTypes.X, distanceUnit, out Group Grid1));
            // The grid group goes into the scene first, so grid lines lie under every curve and
            // area.
            graphic.Children.Add(Grid1);


            // Same inversion for the primary y axis over graphHeight.
            graphStartValue = -offsetY / zoomScaleYDraw;
            graphEndValue = (-offsetY + graphHeight) / zoomScaleYDraw;
            Axie.Children.Add(DrawAxieAndGrid(graphStartValue, graphEndValue, graphAxieRect, AxieTypes.Y, yUnit, out Group Grid2));
            graphic.Children.Add(Grid2);

            if (hasSecondAxie && curveSecondAxieIsVisible)
            {
                // The secondary axis has its own offset and zoom and is drawn without grid lines.
                graphStartValue = -offsetY2 / zoomScaleY2Draw;
                graphEndValue = (-offsetY2 + graphHeight) / zoomScaleY2Draw;
                Axie.Children.Add(DrawAxie(graphStartValue, graphEndValue, graphAxieRect, AxieTypes.Y2, y2Unit));
            }

            if (focusRangeVisible)
            {
                // A focus range is drawn only when its ends differ by more than 0.0001 and it
                // overlaps the plot. The band is clipped to 0..graphWidth. Example: zoom 10,
                // offset 0, range 5..50 and width 400 give x 50 to 500, clipped to a band from 50
                // to 400.
                if (Math.Abs(focusRangeStart - focusRangeEnd) > 0.0001)
                {
                    pointX = zoomScaleXDraw * focusRangeStart + offsetX;
                    var focusRangeEndPixel = zoomScaleXDraw * focusRangeEnd + offsetX;
                    if (pointX < graphWidth && focusRangeEndPixel >= 0)
                    {
                        if (pointX < 0) pointX = 0;
                        if (focusRangeEndPixel > graphWidth) focusRangeEndPixel = graphWidth;
                        group1.Children.Add(new NGraphics.Rectangle(new NGraphics.Rect(pointX, 0, focusRangeEndPixel - pointX, graphHeight), new Pen(focusColor, 1), focusBrush));
                    }
                }

                // Second focus range, same rules and the same fill.
                if (Math.Abs(focusRange2Start - focusRange2End) > 0.0001)
                {
                    pointX = zoomScaleXDraw * focusRange2Start + offsetX;
                    var focusRange2EndPixel = zoomScaleXDraw * focusRange2End + offsetX;
                    if (pointX < graphWidth && focusRange2EndPixel >= 0)
                    {
                        if (pointX < 0) pointX = 0;
                        if (focusRange2EndPixel > graphWidth) focusRange2EndPixel = graphWidth;
                        group1.Children.Add(new NGraphics.Rectangle(new NGraphics.Rect(pointX, 0, focusRange2EndPixel - pointX, graphHeight), new Pen(focusColor, 1), focusBrush));
                    }
                }
            }

            // Shades the areas outside the adjustment window. Everything left of the lower edge
            // and right of the upper edge gets the translucent gray fill, with a triangle and a
            // percentage label at each edge that lies inside the plot.
            if (vm.IsAdjustmentVisible() && Math.Abs(adjustmentMin - adjustmentMax) > 0.0001)
            {
                double adjustmentStart = adjustmentMin, adjustmentEnd = adjustmentMax;
                bool adjustmentStartvisible = true, adjustmentEndvisible = true;
                // When min is above max, the ends are swapped so the shading still covers the
                // outside. The labels are swapped as well: the left edge reads "100 %" and the
                // right edge reads "0 %".
                if (adjustmentMin > adjustmentMax)
                {
                    adjustmentStart = adjustmentMax;
                    adjustmentEnd = adjustmentMin;
                    adjustmentStartvisible = false;
                }
                pointX = zoomScaleXDraw * adjustmentStart + offsetX;
                // A lower edge left of the plot draws nothing on that side. An edge right of the
                // plot shades the whole width and skips the triangle, since the edge itself is not
                // visible.
                if (pointX >= 0)
                {
                    bool needTriangle = true;
                    if (pointX > graphWidth)
                    {
                        pointX = graphWidth;
                        needTriangle = false;
                    }
                    group1.Children.Add(new NGraphics.Rectangle(new NGraphics.Rect(0, 0, pointX, graphHeight), new Pen(adjustColor, 1), adjustBrush));
                    if (needTriangle)
                    {
                        // Right-angled triangle standing on the plot bottom, 20 units high and 10
                        // wide at factor 1, pointing into the window.
                        points.Add(new MoveTo(pointX, graphHeight));
                        points.Add(new LineTo(pointX, graphHeight - 20 * dz));
                        points.Add(new LineTo(pointX + 10 * dz, graphHeight));
                        points.Add(new ClosePath());

                        var text_ = new Group();
                        group1.Children.Add(new NGraphics.Path(points, kosPen, kosBrush));
                        points.Clear();
                        group1.Children.Add(new NGraphics.Text( adjustmentStartvisible ? "0 %" : "100 %", new Rect(), fnt, TextAlignment.Right, kosPen, kosBrush) { Transform = NGraphics.Transform.Translate(pointX - 2, graphHeight - 3) });
                    }
                }
                // Upper edge: mirror of the lower one. It shades from the edge to the right
                // border, and the triangle points left.
                pointX = zoomScaleXDraw * adjustmentEnd + offsetX;
                if (pointX < graphWidth)
                {
                    bool needTriangle = true;
                    if (pointX < 0)
                    {
                        pointX = 0;
                        needTriangle = false;
                    }
                    group1.Children.Add(new NGraphics.Rectangle(new NGraphics.Rect(pointX, 0, graphWidth - pointX, graphHeight), new Pen(adjustColor, 1), adjustBrush));
                    if (needTriangle)
                    {
                        points.Add(new MoveTo(pointX, graphHeight));
                        points.Add(new LineTo(pointX, graphHeight - 20 * dz));
                        points.Add(new LineTo(pointX - 10 * dz, graphHeight));
                        points.Add(new ClosePath());

                        var text_ = new Group();
                        group1.Children.Add(new NGraphics.Path(points, kosPen, kosBrush));
                        points.Clear();
                        group1.Children.Add(new NGraphics.Text(adjustmentStartvisible ? "100 %" : "0 %", new Rect(), fnt, TextAlignment.Left, kosPen, kosBrush) { Transform = NGraphics.Transform.Translate(pointX + 2 * dz, graphHeight - 3 * dz) });
                    }
                }
            }


            // Range marker: a dashed vertical line, drawn only when the range is non-zero and
            // inside the plot. h steps by 20 while each dash runs from h + 5dz to h + 15dz, so at
            // factor 1 dashes and gaps are both 10 long.
            if (rangeIsVisible && Math.Abs(range) > 0.0001)
            {
                pointX = zoomScaleXDraw * range + offsetX;
                if (pointX >= 0 && pointX < graphWidth)
                {
                    for (int h = 0; h < graphHeight; h += 20)
                    {
                        points.Add(new MoveTo(pointX, h + 5 * dz));
                        points.Add(new LineTo(pointX, h + 15 * dz));
                    }
                    group1.Children.Add(new NGraphics.Path(points, rangePen));
                    points.Clear();
                    // The label is rotated by -90 degrees and placed beside the line near the plot
                    // bottom.
                    group1.Children.Add(new NGraphics.Text(rangeText, new Rect(), fnt, TextAlignment.Left, rangePen, rangeBrush) { Transform = NGraphics.Transform.Translate(pointX - 2 * dz, graphHeight - 23 * dz) * NGraphics.Transform.Rotate(-90) });
                }
            }

            // The extended range is measured from the end of the range. Range 10 and RangeExtended
            // 2 put this line at 12.
            if (rangeExtendedIsVisible && Math.Abs(rangeExtended + range) > 0.0001)
            {
                pointX = zoomScaleXDraw * (rangeExtended + range) + offsetX;
                if (pointX >= 0 && pointX < graphWidth)
                {
                    for (int h = 0; h < graphHeight; h += 20)
                    {
                        points.Add(new MoveTo(pointX, h + 5 * dz));
                        points.Add(new LineTo(pointX, h + 15 * dz));
                    }
                    group1.Children.Add(new NGraphics.Path(points, rangePen));
                    points.Clear();
                    group1.Children.Add(new NGraphics.Text(rangeExtendedText, new Rect(), fnt, TextAlignment.Left, rangePen, rangeBrush) { Transform = NGraphics.Transform.Translate(pointX - 2 * dz, graphHeight - 23 * dz) * NGraphics.Transform.Rotate(-90) });
                }
            }

            // This marker has no visibility flag; any non-zero value inside the plot draws it.
            if (Math.Abs(endOfEffectiveFalseSignalSuppression) > 0.0001)
            {
                pointX = zoomScaleXDraw * endOfEffectiveFalseSignalSuppression + offsetX;
                if (pointX >= 0 && pointX < graphWidth)
                {
                    for (int h = 0; h < graphHeight; h += 20)
                    {
                        points.Add(new MoveTo(pointX, h + 5 * dz));
                        points.Add(new LineTo(pointX, h + 15 * dz));
                    }
                    group1.Children.Add(new NGraphics.Path(points, falseSignalEndPen));
                    points.Clear();
                    group1.Children.Add(new NGraphics.Text(endOfEffectiveFalseSignalSuppressionText, new Rect(), fnt, TextAlignment.Left, falseSignalEndPen, falseSignalEndBrush) { Transform = NGraphics.Transform.Translate(pointX - 2 * dz, graphHeight - 23 * dz) * NGraphics.Transform.Rotate(-90) });
                }
            }

            // draw Sil-Function-Test-Data
            var testDataGroup = new Group();

            // Holds the test data of the current curve. The switch sets it for the two test-data
            // curve ids, and every other curve is skipped by continue.
            SilFunctionTestData silFunctionTestData = null;

            double linePosBegin, linePos, linePosEnd;

            foreach (var curveDescription in curveDescriptions)
            {
                if (curveDescription.CurveItem.IsVisible)
                {
                    switch (curveDescription.CurveItem.Id)
                    {
                        case EchoCurve.EchoCurvesSelection.SilFunctionTestDataWithMedium: { silFunctionTestData = silFunctionTestDataWithMedium; } break;
                        case EchoCurve.EchoCurvesSelection.SilFunctionTestDataWithoutMedium: { silFunctionTestData = silFunctionTestDataWithoutMedium; } break;
                        default: continue;
                    }
                    if (silFunctionTestData != null)
                    {
                        if (silFunctionTestData.MaxAdjustmentVisible)
                        {
                            // The maximum-adjustment line is checked only against the left edge. A
                            // position past the right edge falls into the margin, which the mask
                            // paints over.
                            pointX = zoomScaleXDraw * silFunctionTestData.MaxAdjustment + offsetX;
                            if (pointX >= 0)
                            {
                                for (int h = 0; h < graphHeight; h += 20)
                                {
                                    points.Add(new MoveTo(pointX, h + 5 * dz));
                                    points.Add(new LineTo(pointX, h + 15 * dz));
                                }
                                group1.Children.Add(new NGraphics.Path(points, silFunctionTestPen));
                                points.Clear();
                                // Rotated label at the top of the line, shifted right by about one
                                // font height so it sits beside the dashes.
                                group1.Children.Add(new NGraphics.Text(silFunctionTestMaxAdjustmentText, new Rect(), fnt, TextAlignment.Right, silFunctionTestPen, silFunctionTestBrush) { Transform = NGraphics.Transform.Translate(pointX + fontHeight + 3 * dz, 23 * dz) * NGraphics.Transform.Rotate(-90) });
                            }
                        }

                        // The compare region gets a solid line at each end that lies inside the
                        // plot. An end outside is clamped to 0 or graphWidth - 1 for the band
                        // only. Example: begin -30 and end 120 fill 0..120, with only the line at
                        // 120 drawn.
                        linePosBegin = zoomScaleXDraw * silFunctionTestData.CompareRegionMin + offsetX;
                        linePosEnd = zoomScaleXDraw * silFunctionTestData.CompareRegionMax + offsetX;

                        if (linePosBegin >= 0 && linePosBegin < graphWidth)
                        {
                            points.Add(new MoveTo(linePosBegin, 0));
                            points.Add(new LineTo(linePosBegin, graphHeight));
                            group1.Children.Add(new NGraphics.Path(points, silFunctionTestPen));
                            points.Clear();
                        }
                        else linePosBegin = linePosBegin < 0 ? 0 : graphWidth - 1;

                        if (linePosEnd >= 0 && linePosEnd < graphWidth)
                        {
                            points.Add(new MoveTo(linePosEnd, 0));
                            points.Add(new LineTo(linePosEnd, graphHeight));
                            group1.Children.Add(new NGraphics.Path(points, silFunctionTestPen));
                            points.Clear();
                        }
                        else linePosEnd = linePosEnd < 0 ? 0 : graphWidth - 1;

                        // The translucent band is drawn only for a non-empty region after
                        // clamping; reversed or fully clipped regions get none.
                        if (linePosBegin < linePosEnd)
                        {
                            group1.Children.Add(new NGraphics.Rectangle(new NGraphics.Rect(linePosBegin, 0, linePosEnd - linePosBegin, graphHeight), new NGraphics.Pen(), silFunctionTestTransparentBrush));
                        }

                        // The icon is one font height square. A pass draws a check mark in the
                        // echo color and a fail draws a cross in the curve color, both stroked at
                        // a fifth of the icon size.
                        linePos = fontHeight;
                        if (silFunctionTestData.TestResult)
                        {
                            points.Add(new MoveTo(linePos * 0, linePos * 0.6));
                            points.Add(new LineTo(linePos * 0.26, linePos * 0.86));
                            points.Add(new LineTo(linePos * 1, linePos * 0.12));
                            testDataGroup.Children.Add(new NGraphics.Path(points, new NGraphics.Pen(echoColor, linePos * 0.2)));
                            points.Clear();
                        }
                        else
                        {
                            points.Add(new MoveTo(linePos * 0, linePos * 0));
                            points.Add(new LineTo(linePos * 1, linePos * 1));
                            points.Add(new MoveTo(linePos * 1, linePos * 0));
                            points.Add(new LineTo(linePos * 0, linePos * 1));
                            testDataGroup.Children.Add(new NGraphics.Path(points, new NGraphics.Pen(curveColor, linePos * 0.2)));
                            points.Clear();
                        }
                        // The result text is trimmed and placed 1.5 icon widths to the right,
                        // roughly centered on the icon vertically.
                        testDataGroup.Children.Add(new NGraphics.Text(silFunctionTestData.TestResultText.Trim(), new Rect(), fnt, NGraphics.TextAlignment.Left, kosPen, kosBrush) { Transform = NGraphics.Transform.Translate(linePos * 1.5, linePos / 2 + fontHeight * 0.4) });
                        // Centers the icon horizontally in the left margin. At factor 1: (33.6 -
                        // 12) / 2 = 10.8.
                        testDataGroup.Transform = NGraphics.Transform.Translate((graphLeft - linePos) / 2, 0);
                    }
                }
            }

            // Curves are drawn in reverse list order, so the first curve in the list is added last
            // and is painted over the others.
            var orderedCurveDescriptions = curveDescriptions.ToList();
            orderedCurveDescriptions.Reverse();

            // draw echo curves
            EchoArea activeFreeArea = null;
            // Lowest x that the previous processed point reached. An echo area is opened only if
            // it starts after this value, so an area already passed is not reopened. Its starting
            // value lets an area that began before the first drawn point still match.
            double lastPosition = -1000;
            foreach (var curveDescription in orderedCurveDescriptions)
            {
                if (curveDescription.CurveItem.IsVisible)
                {
                    // Curves meant for a secondary axis are not drawn at all when the view model
                    // has none.
                    if (curveDescription.IsOnSecondYAxie && !hasSecondAxie)
                        continue;
                    // Per-curve state is reset so area tracking and the starting point do not
                    // carry over from the previous curve.
                    activeFreeArea = null;
                    lastPosition = -1000;
                    firstPoint = true;
                    if (curveDescription.CurvePoints.Count > 0)
                    {
                        // Amplitude bars need at least two points, because the x spacing of the
                        // first two points sets the width of every bar.
                        if (curveDescription.CurveItem.Id == EchoCurve.EchoCurvesSelection.EchoAmplitudeBar)
                        {
                            if (curveDescription.CurvePoints.Count > 1)
                            {
                                // draw bars
                                Pen pen = new Pen(ColorConverter.GetColor(curveDescription.CurveItem.TextColor), 1);
                                // Bars are filled with the curve's color at half opacity and
                                // outlined in the full color.
                                SolidBrush brush = new SolidBrush(ColorConverter.GetColorAlpha(curveDescription.CurveItem.TextColor, 0.5));

                                // Example: zoom 10 and points at x 1.0 and 1.5 give bars 5 units
                                // wide, centered on each point with 2.5 on either side.
                                double barWidth = zoomScaleXDraw * (curveDescription.CurvePoints[1].X - curveDescription.CurvePoints[0].X);
                                double barWidth2 = barWidth / 2;
                                foreach (var point in curveDescription.CurvePoints)
                                {
                                    pointX = zoomScaleXDraw * point.X + offsetX;
                                    pointY = graphHeight - (zoomScaleYDraw * point.Y + offsetY);
                                    // Only bars that touch the plot are added. Each runs from its
                                    // value down to 5 units below the plot bottom; the mask hides
                                    // that overhang.
                                    if ((pointX + barWidth2) >= 0 && (pointX - barWidth2) < graphWidth)
                                    {
                                        group1.Children.Add(new NGraphics.Rectangle(new NGraphics.Rect(pointX - barWidth2, pointY, barWidth, graphHeight - pointY + 5), pen, brush));
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Line curves. Points left of the plot keep replacing the starting
                            // point, so the line begins at the last point before the left edge and
                            // enters the plot without a gap.
                            pointsCollection.Clear();
                            Point startPointForTriangle = new Point();
                            bool startPointForTriangle_Initial = true;
                            foreach (var point in curveDescription.CurvePoints)
                            {
                                pointX = zoomScaleXDraw * point.X + offsetX;
                                if (curveDescription.IsOnSecondYAxie)
                                {
                                    // Curves on the secondary axis use that axis's zoom and offset
                                    // for y; x always uses the primary mapping.
                                    pointY = graphHeight - (zoomScaleY2Draw * point.Y + offsetY2);
                                }
                                else
                                {
                                    pointY = graphHeight - (zoomScaleYDraw * point.Y + offsetY);
                                }

                                // The first point and every point left of the plot only update the
                                // stored start. The MoveTo is emitted once, just before the first
                                // LineTo.
                                if (firstPoint || pointX < 0)
                                {
                                    startPointForTriangle.X = pointX;
                                    startPointForTriangle.Y = pointY;
                                    startPointForTriangle_Initial = true;
                                    firstPoint = false;
                                }
                                else
                                {
                                    if (startPointForTriangle_Initial)
                                    {
                                        startPointForTriangle_Initial = false;
                                        points.Add(new MoveTo(startPointForTriangle));
                                    }
                                    points.Add(new LineTo(pointX, pointY));
                                    // Only the two echo-amplitude curves get echo-area highlights.
                                    // These are copies of the curve segments that lie within an
                                    // echo area, later stroked in the echo color.
                                    if ((curveDescription.CurveItem.Id == EchoCurve.EchoCurvesSelection.EchoAmplitude) || (curveDescription.CurveItem.Id == EchoCurve.EchoCurvesSelection.EchoAmplitudeSTCSEK))
                                    {
                                        // An open area keeps collecting points while the point's x
                                        // is within Start + Length. The first point past the end
                                        // closes it, and the same point may then open the next
                                        // area.
                                        if (activeFreeArea != null)
                                        {
                                            if ((activeFreeArea.Start + activeFreeArea.Length) >= point.X)
                                            {
                                                areaPoints.Add(new LineTo(pointX, pointY));
                                            }
                                            else
                                                activeFreeArea = null;
                                        }
                                        if (activeFreeArea == null)
                                        {
                                            foreach (EchoArea actualFreeArea in echoAreas)
                                            {
                                                // Picks the first area that starts after the
                                                // previous point, at or before this point, and still
                                                // covers this point.
                                                if (actualFreeArea.Start > lastPosition && actualFreeArea.Start <= point.X && (actualFreeArea.Start + actualFreeArea.Length) > point.X)
                                                {
                                                    areaPoints = new List<PathOp>();
                                                    // When the area starts left of the curve's entry
                                                    // point, the highlight begins at the entry point so
                                                    // it reaches the left edge. Otherwise it begins at
                                                    // the current point.
                                                    if ((zoomScaleXDraw * actualFreeArea.Start + offsetX) < startPointForTriangle.X)
                                                    {

                                                        areaPoints.Add(new MoveTo(startPointForTriangle.X, startPointForTriangle.Y));
                                                        areaPoints.Add(new LineTo(pointX, pointY));
                                                    }
                                                    else
                                                        areaPoints.Add(new MoveTo(pointX, pointY));
                                                    // The list is added by reference, so later LineTo
                                                    // calls on areaPoints extend this same highlight.
                                                    pointsCollection.Add(areaPoints);

                                                    activeFreeArea = actualFreeArea;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    lastPosition = point.X;
                                    // Drawing stops after the first point right of the plot. That
                                    // point is still included, so the line reaches the right edge.
                                    if (pointX > graphWidth)
                                        break;
                                }
                            }

                            // The line is stroked in the curve's own color at width 1.
                            group1.Children.Add(new NGraphics.Path(points, new NGraphics.Pen(ColorConverter.GetColor(curveDescription.CurveItem.TextColor), 1)));
                            points.Clear();

                            // Each highlight is stroked in the echo color. Small dots mark its
                            // ends, but only where an end lies inside the plot, so a highlight cut
                            // off at an edge shows no dot there.
                            foreach (var areaPointss in pointsCollection)
                            {
                                group1.Children.Add(new NGraphics.Path(areaPointss, echoPen));
                                var areaPointStart = areaPointss[0];
                                var areaPointEnd = areaPointss[areaPointss.Count - 1];
                                if (areaPointStart.EndPoint.X > 0)
                                    group1.Children.Add(new NGraphics.Ellipse(new NGraphics.Rect(areaPointStart.EndPoint.X - 2 * dz, areaPointStart.EndPoint.Y - 2 * dz, 5 * dz, 5 * dz), curvePen, curveBrush));
                                if (areaPointEnd.EndPoint.X < graphWidth)
                                    group1.Children.Add(new NGraphics.Ellipse(new NGraphics.Rect(areaPointEnd.EndPoint.X - 2 * dz, areaPointEnd.EndPoint.Y - 2 * dz, 5 * dz, 5 * dz), curvePen, curveBrush));
                            }
                        }
                    }
                }
            }

            // The legend lists each distinct label of the visible curves once, in list order and
            // in the color of its first curve. Rows are right-aligned against graphRight and
            // spaced 1.5 font heights apart, starting at graphTop.
            if (legendIsVisible)
            {
                Group legend = new Group();
                int legendRowIndex = 0;
                List<String> existLegendItem = new List<String>();
                foreach (var curveDescription in curveDescriptions)
                {
                    if (curveDescription.CurveItem.IsVisible)
                    {
                        if (!existLegendItem.Contains(curveDescription.CurveItem.Label))
                        {
                            existLegendItem.Add(curveDescription.CurveItem.Label);
                            legend.Children.Add(new NGraphics.Text(curveDescription.CurveItem.Label, new Rect(), fnt, TextAlignment.Right, new NGraphics.Pen(ColorConverter.GetColor(curveDescription.CurveItem.TextColor), 1), new NGraphics.SolidBrush(ColorConverter.GetColor(curveDescription.CurveItem.TextColor))) { Transform = NGraphics.Transform.Translate(-3 * dz, fontHeight + 3 * dz + legendRowIndex * fontHeight * 1.5) });
                            legendRowIndex++;
                        }
                    }
                }
                legend.Transform = NGraphics.Transform.Translate(graphRight, graphTop);
                graphic.Children.Add(legend);
            }

            //draw axie and echo curves
            group1.Transform = NGraphics.Transform.Translate(graphLeft, graphTop);
            graphic.Children.Add(group1);

            //draw mask
            Group mask = new Group();
            mask.Children.Add(new NGraphics.Rectangle(new NGraphics.Rect(0, 0, graphLeft, height), Pens.White, Brushes.White));
            mask.Children.Add(new NGraphics.Rectangle(new NGraphics.Rect(graphRight, 0, width - graphRight, height), Pens.White, Brushes.White));
            mask.Children.Add(new NGraphics.Rectangle(new NGraphics.Rect(graphLeft, 0, graphRight - graphLeft, graphTop), Pens.White, Brushes.White));
            mask.Children.Add(new NGraphics.Rectangle(new NGraphics.Rect(graphLeft, graphBottom, graphRight - graphLeft, height - graphBottom), Pens.White, Brushes.White));
            mask.Children.Add(new NGraphics.Rectangle(new NGraphics.Rect(graphLeft, graphTop, graphWidth, graphHeight), gridPen));

            graphic.Children.Add(mask);

            // Added after the mask, so the test mark in the left margin stays visible.
            graphic.Children.Add(testDataGroup);

            // Echo-data tip for the selected echo area. Elements added to group1 here are drawn
            // with it, under the mask. A dashed line marks the echo's distance when it is inside
            // the plot; otherwise the x used to place the tip is limited to 5 units beyond either
            // edge.
            if (echoDataVisible && (echoAreaVisible != null))
            {
                int position = 0;
                pointX = zoomScaleXDraw * echoAreaVisible.Distance + offsetX;
                pointY = graphHeight - (zoomScaleYDraw * echoAreaVisible.Amplitude + offsetY);
                if (pointX >= 0 && pointX < graphWidth)
                {
                    // Dashes 5dz long start every 10 units down the full plot height, in the
                    // thicker echo-data pen.
                    for (int j = 0; j < graphHeight; j += 10)
                    {
                        points.Add(new MoveTo(pointX, j));
                        points.Add(new LineTo(pointX, j + 5 * dz));
                    }
                    group1.Children.Add(new NGraphics.Path(points, echoDataPen));
                    points.Clear();
                }
                else
                {
                    if (pointX < -5)
                        pointX = -5;
                    else if (pointX > graphWidth + 5)
                        pointX = graphWidth + 5;
                }
                if (pointY < -25)
                    pointY = -25;
                else if (pointY > graphHeight + 25)
                    pointY = graphHeight + 25;

                var rowTexts = new List<String>();
                var rowHeaderTexts = new List<String>();
                // Rows of values and rows of headers are built in parallel and must stay the same
                // length and order, since they are paired by index. With P3 sensors, IsFlex shows
                // amplitude and reliability in mV (value / 1000), otherwise three dB values.
                // Mobility is skipped for FMCW.
                if (vm.IsP3Sensor)
                {
                    rowTexts.Add(echoAreaVisible.Id.ToString());
                    rowTexts.Add($"{echoAreaVisible.Distance.ToString("0.000")} {distanceUnit}");
                    rowTexts.Add($"{echoAreaVisible.Length.ToString("0.000")} {distanceUnit}");
                    if (vm.IsFlex)
                    {
                        rowTexts.Add($"{(echoAreaVisible.Amplitude / 1000).ToString("0.0")} mV");
                        rowTexts.Add($"{(echoAreaVisible.SignalReliability / 1000).ToString("0")} mV");
                    }
                    else
                    {
                        rowTexts.Add($"{echoAreaVisible.Amplitude.ToString("0.0")} dB");
                        rowTexts.Add($"{echoAreaVisible.FalseEchoProbability.ToString("0")} dB");
                        rowTexts.Add($"{echoAreaVisible.SignalReliability.ToString("0.0")} dB");
                    }
                    if (!vm.IsFmcw)
                    {
                        rowTexts.Add($"{echoAreaVisible.Mobility.ToString("0.0")} %");
                    }
                    rowTexts.Add($"{echoAreaVisible.LevelEchoProbability.ToString("0.0")} %");

                    rowHeaderTexts.Add(echoAreaIdText);
                    rowHeaderTexts.Add(echoAreaDistanceText);
                    rowHeaderTexts.Add(echoAreaLengthText);
                    rowHeaderTexts.Add(echoAreaAmplitudeText);
                    if (vm.IsFlex)
                    {
                        rowHeaderTexts.Add(echoAreaDetectionReliabilityText);
                    }
                    else
                    {
                        rowHeaderTexts.Add(echoAreaFalseEchoProbabilityText);
                        rowHeaderTexts.Add(echoAreaSignalReliabilityText);
                    }
                    if (!vm.IsFmcw)
                    {
                        rowHeaderTexts.Add(echoAreaMobilityText);
                    }
                    rowHeaderTexts.Add(echoAreaLevelEchoProbabilityP3Text);
                }
                else
                {
                    // Sensors without P3 get two decimals and five fixed rows. The level echo
                    // probability is divided by 10, so 875 is shown as 87.5 %.
                    rowTexts.Add(echoAreaVisible.Id.ToString());
                    rowTexts.Add($"{echoAreaVisible.Distance.ToString("0.00")} {distanceUnit}");
                    rowTexts.Add($"{echoAreaVisible.Length.ToString("0.00")} {distanceUnit}");
                    rowTexts.Add($"{echoAreaVisible.Amplitude.ToString("0")} dB");
                    rowTexts.Add($"{(echoAreaVisible.LevelEchoProbability / 10).ToString("0.0")} %");

                    rowHeaderTexts.Add(echoAreaIdText);
                    rowHeaderTexts.Add(echoAreaDistanceText);
                    rowHeaderTexts.Add(echoAreaLengthText);
                    rowHeaderTexts.Add(echoAreaAmplitudeText);
                    rowHeaderTexts.Add(echoAreaLevelEchoProbabilityP2Text);
                }

                // Box size is estimated from character counts, not measured text. Example at
                // factor 1: an 8-character value and a 10-character header give 76.8 + 96 + 4 =
                // 176.8 wide. Five rows of 14.4 plus 8 give 80 high.
                int maxTextLength = 0;
                foreach (var rowText in rowTexts)
                {
                    if (maxTextLength < rowText.Length)
                        maxTextLength = rowText.Length;
                }
                int maxRowHeaderTextLength = 0;
                foreach (var rowText in rowHeaderTexts)
                {
                    if (maxRowHeaderTextLength < rowText.Length)
                        maxRowHeaderTextLength = rowText.Length;
                }
                double maxTextWidth = maxTextLength * textLEngthToWidthFactor;
                double maxRowHeaderTextWidth = maxRowHeaderTextLength * textLEngthToWidthFactor;

                double rowHeight = fontHeight * 1.2;
                double width1 = 4 * dz + (maxTextWidth + maxRowHeaderTextWidth);
                double height1 = 8 * dz + (rowHeight * rowTexts.Count);

                Group tipWithData = new Group();

                var textDataBorderRect = new Rect(0, 0, width1, height1);
                // Rounded box with 4dz corners holding both columns.
                tipWithData.Children.Add(new NGraphics.Rectangle(textDataBorderRect, new Size(4 * dz, 4 * dz), kosPen, Brushes.LightGray));


                // Close button: a light gray circle 1.8 cross sizes wide, centered on an X of one
                // cross size. It sits on the box's top-right corner, so it overhangs the box.
                var redCrossPen = new Pen(kosColor, 1);
                redCrossPen.Width = 1.5;
                var crossSize = CrossSize * dz;
                var circleSize = CrossSize * dz * 1.8;

                int topLeft = 0;
                var redCross = new Group();

                redCross.Children.Add(new NGraphics.Ellipse(new Point(-crossSize / 2 * 1.8, -crossSize / 2 * 1.8), new Size(circleSize, circleSize), redCrossPen, Brushes.LightGray));
                redCross.Children.Add(new NGraphics.Path(new List<PathOp> { new MoveTo(crossSize / 2, crossSize / 2), new LineTo(-crossSize / 2, -crossSize / 2), new MoveTo(crossSize / 2, -crossSize / 2), new LineTo(-crossSize / 2, crossSize / 2) }, redCrossPen));

                redCross.Transform = NGraphics.Transform.Translate(topLeft + width1, topLeft);
                tipWithData.Children.Add(redCross);

                int rowIndex = 0;
                foreach (var rowText in rowTexts)
                {
                    // Values are centered in the right column and headers in the left one. Row i
                    // has its baseline at 3dz + fontHeight + rowHeight * i.
                    tipWithData.Children.Add(new NGraphics.Text(rowText, new Rect(), fnt, TextAlignment.Center, kosPen, kosBrush) { Transform = NGraphics.Transform.Translate(3 * dz + maxRowHeaderTextWidth + maxTextWidth / 2, 3 * dz + fontHeight + rowHeight * rowIndex) });
                    rowIndex++;
                }

                rowIndex = 0;
                foreach (var rowText in rowHeaderTexts)
                {
                    tipWithData.Children.Add(new NGraphics.Text(rowText, new Rect(), fnt, TextAlignment.Center, kosPen, kosBrush) { Transform = NGraphics.Transform.Translate(3 * dz + maxRowHeaderTextWidth / 2, 3 * dz + fontHeight + rowHeight * rowIndex) });
                    rowIndex++;
                }

                // The box is centered on the echo's x, then kept between the plot's left edge and
                // graphWidth minus the box and cross width. Example: x 100 and width 176.8 give
                // 11.6. The tip is lowered by one cross size so the circle above the box stays in
                // the plot.
                double distanceToTipWidth = pointX - (width1 / 2);
                if (distanceToTipWidth < 0)
                {
                    distanceToTipWidth = 0;
                }
                else if (distanceToTipWidth > (graphWidth - (width1 + crossSize)))
                {
                    distanceToTipWidth = graphWidth - (width1 + crossSize);
                }
                tipWithData.Transform = NGraphics.Transform.Translate(distanceToTipWidth, crossSize);
                group1.Children.Add(tipWithData);

                // Tells the view model where the tip and its button are in view x coordinates
                // (spaceLeft added), with height and width enlarged by the cross size.
                vm.EchoDataRect = new NGraphics.Rect(distanceToTipWidth + spaceLeft, 0, width1 + crossSize, height1 + crossSize);
            }
            if (noEchoDataVisible)
            {
                var noEchodataText = noEchoDataText;
                if (IsPhone)
                {
                    // On phones every word gets its own line. Empty entries are dropped, so
                    // repeated spaces make no blank lines.
                    var noEchodataTextArray = noEchodataText.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    noEchodataText = string.Join("\r\n", noEchodataTextArray);
                }
                // The message is centered in the plot in the curve color.
                group1.Children.Add(new NGraphics.Text(noEchodataText, new NGraphics.Rect(graphWidth / 2, graphHeight / 2, 0, 0), fnt, NGraphics.TextAlignment.Center, curvePen, curveBrush));
            }


            // Distance marker: a downward triangle at the top plot edge, filled when the echo
            // status is water and outlined otherwise. It is drawn only strictly inside the plot.
            if (distanceStatus != DistanceStatus.isZero)
            {
                pointX = (zoomScaleXDraw * distance + offsetX);
                if (pointX > 0 && pointX < graphWidth)
                {
                    points.Add(new MoveTo(-7 * dz, -5 * dz));
                    points.Add(new LineTo(7 * dz, -5 * dz));
                    points.Add(new LineTo(0 * dz, 5 * dz));
                    points.Add(new ClosePath());

                    var posIndicatorGroup = new Group();
                    if (distanceEchoStatus == EchoStatus.water)
                        posIndicatorGroup.Children.Add(new NGraphics.Path(points, kosPen, kosBrush));
                    else
                        posIndicatorGroup.Children.Add(new NGraphics.Path(points, kosPen));
                    points.Clear();

                    var distanceText_ = $"{distanceText}: {distance.ToString("0.000")} {distanceUnit}";
                    // Text width is estimated from its length. The shift keeps the centered label
                    // inside the plot. Example: x 20 and a 20-character label (192 wide) shift it
                    // 76 to the right, centering it at 96.
                    var triangleCenterToTextRight = distanceText_.Length * textLEngthToWidthFactor;
                    var align = TextAlignment.Center;

                    double distanceToTextCenter = 0;
                    if (pointX < (triangleCenterToTextRight / 2))   // active Position less then half textWidth, i.e. a part of the text is displayed out of left border of the display
                    {
                        distanceToTextCenter = triangleCenterToTextRight / 2 - pointX;
                    }
                    else if (pointX > (graphWidth - triangleCenterToTextRight / 2))   // active Position greater then screenwidth - half textWidth, i.e. a part of the text is displayed out of right border of the display
                    {
                        distanceToTextCenter = graphWidth - triangleCenterToTextRight / 2 - pointX;
                    }

                    posIndicatorGroup.Children.Add(new NGraphics.Text(distanceText_,
                        new Rect(), fnt, align, kosPen, kosBrush)
                    { Transform = NGraphics.Transform.Translate(distanceToTextCenter, -10 * dz) });
                    // The group is added to the scene after the mask, so the label in the top
                    // margin is not painted over.
                    posIndicatorGroup.Transform = NGraphics.Transform.Translate(pointX, 0) * NGraphics.Transform.Translate(graphLeft, graphTop);
                    graphic.Children.Add(posIndicatorGroup);
                }
            }

            // The second distance marker exists only for Flex. Its label sits one font height and
            // 3dz higher than the first so both fit. Its width estimate uses half a font height
            // per character.
            if (vm.IsFlex)
            {
                if (distance2Status != DistanceStatus.isZero)
                {
                    pointX = (zoomScaleXDraw * distance2 + offsetX);
                    if (pointX > 0 && pointX < graphWidth)
                    {
                        points.Add(new MoveTo(-7 * dz, -5 * dz));
                        points.Add(new LineTo(7 * dz, -5 * dz));
                        points.Add(new LineTo(0 * dz, 5 * dz));
                        points.Add(new ClosePath());

                        var posIndicatorGroup = new Group();
                        if (distance2EchoStatus == EchoStatus.water)
                            posIndicatorGroup.Children.Add(new NGraphics.Path(points, kosPen, kosBrush));
                        else
                            posIndicatorGroup.Children.Add(new NGraphics.Path(points, kosPen));
                        points.Clear();

                        var distanceText_ = $"{distance2Text}: {distance2.ToString("0.000")} {distanceUnit}";
                        var triangleCenterToTextRight = distanceText_.Length * fontHeight / 2;
                        var align = TextAlignment.Center;

                        double distanceToTextCenter = 0;
                        if (pointX < (triangleCenterToTextRight / 2))   // active Position less then half textWidth, i.e. a part of the text is displayed out of left border of the display
                        {
                            distanceToTextCenter = triangleCenterToTextRight / 2 - pointX;
                        }
                        else if (pointX > (graphWidth - triangleCenterToTextRight / 2))   // active Position greater then screenwidth - half textWidth, i.e. a part of the text is displayed out of right border of the display
                        {
                            distanceToTextCenter = graphWidth - triangleCenterToTextRight / 2 - pointX;
                        }

                        posIndicatorGroup.Children.Add(new NGraphics.Text(distanceText_,
                            new Rect(), fnt, align, kosPen, kosBrush)
                        { Transform = NGraphics.Transform.Translate(distanceToTextCenter, -13 * dz - fontHeight) });
                        posIndicatorGroup.Transform = NGraphics.Transform.Translate(pointX, 0) * NGraphics.Transform.Translate(graphLeft, graphTop);
                        graphic.Children.Add(posIndicatorGroup);
                    }
                }
            }

            // Axes, ticks and labels are added last, over the mask, because they lie in the
            // margins.
            graphic.Children.Add(Axie);
            return graphic;
        }

        /// <summary>
        /// Axis without grid; the grid output is discarded.
        /// </summary>
        Group DrawAxie(double graphStartValue, double graphEndValue, Rect GraphRect, AxieTypes AxieType, string AxieText)
        {
            return DrawAxieAndGridIntern(graphStartValue, graphEndValue, GraphRect, AxieType, AxieText, false, out Group Grid);
        }

        /// <summary>
        /// Axis plus grid. The caller adds the grid group separately so it can be painted before
        /// the curves.
        /// </summary>
        Group DrawAxieAndGrid(double graphStartValue, double graphEndValue, Rect GraphRect, AxieTypes AxieType, string AxieText, out Group Grid)
        {
            return DrawAxieAndGridIntern(graphStartValue, graphEndValue, GraphRect, AxieType, AxieText, true, out Grid);
        }

        /// <summary>
        /// Builds an axis line, ticks and value labels (plus grid lines when WithGrid is set) for
        /// the value range graphStartValue..graphEndValue spread over the rect's width (X) or
        /// height (Y, Y2). Ticks fall on multiples of the step, starting at the first multiple not
        /// below the start value.
        /// </summary>
        Group DrawAxieAndGridIntern(double graphStartValue, double graphEndValue, Rect GraphRect, AxieTypes AxieType, string AxieText, bool WithGrid, out Group Grid)
        {
            Group Axie = new Group();
            Grid = new Group();

            double GrahpHeight = GraphRect.Height;
            double GrahpWidth = GraphRect.Width;

            double maxPixel = AxieType == AxieTypes.X ? GrahpWidth : GrahpHeight;
            int Factor = 1;
            string format = "0";
            // Minimum spacing between ticks in pixels, handed to CurveControlHelper.CalcStep
            // together with the range and the axis length.
            double minPixelDistance = fontHeight * 1.5;

            double step = 0;

            switch (AxieType)
            {
                case AxieTypes.X:
                    {
                        step = CurveControlHelper.CalcStep(graphEndValue - graphStartValue, maxPixel, minPixelDistance, out format);
                        // On the x axis, the widest label (the end value in the returned format)
                        // takes 1.5 character widths per character. If that exceeds the minimum
                        // spacing, the step is recalculated with it so labels do not overlap.
                        var lengthToXAxie = (graphEndValue.ToString(format)).Length * textLEngthToWidthFactor * 1.5;
                        if (lengthToXAxie > minPixelDistance)
                        {
                            step = CurveControlHelper.CalcStep(graphEndValue - graphStartValue, maxPixel, lengthToXAxie, out format);
                        }
                    }
                    break;
                case AxieTypes.Y:
                case AxieTypes.Y2:
                    {
                        step = CurveControlHelper.CalcStep(graphEndValue - graphStartValue, maxPixel, minPixelDistance, out format, 10);
                    }
                    break;
            }

            // factor is the power of ten that brings the step to an integer of at least 1, so the
            // modulo below works on integers. Example: step 0.5 gives factor 10 and Factor 5; step
            // 2 gives factor 1 and Factor 2.
            int factor = 1;
            if (step > 0)
            {
                Factor = (int)(step * factor);
                while (Factor < 1)
                {
                    factor *= 10;
                    Factor = (int)(step * factor);
                }
            }

            double offset;
            double pos;
            int restDiv;
            // Rounds the scaled start up to the next multiple of Factor. Example: start 0.33 and
            // step 0.5 give 3.3 → 4 → 5 → 0.5. C# keeps the sign of the dividend in %, so start
            // -1.7 gives -17, remainder -2, then -15 → -1.5.
            offset = Math.Ceiling(graphStartValue * factor);
            pos = offset;

            restDiv = (int)pos % Factor;
            if (restDiv > 0)
                pos = pos + Factor - (((int)pos) % Factor);
            else if (restDiv < 0)
                pos -= ((int)pos) % Factor;

            pos /= factor;


            List<PathOp> ops = new List<PathOp>();
            List<PathOp> gridOps = new List<PathOp>();

            switch (AxieType)
            {
                case AxieTypes.X:
                    {
                        // The unit label is placed horizontally at the bottom right when it fits
                        // in the right margin less 10 units. Otherwise it is rotated by -90
                        // degrees and stood upright in that margin.
                        if (AxieText != null)
                        {
                            var lengthToXAxie = AxieText.Length * textLEngthToWidthFactor;
                            if (lengthToXAxie < (spaceRight - 10 * vm.ResolutionDeviceFactor))
                            {
                                Axie.Children.Add(new NGraphics.Text(AxieText, new Rect(), fnt, TextAlignment.Right, kosPen, kosBrush) { Transform = NGraphics.Transform.Translate(GraphRect.Right + 10 * vm.ResolutionDeviceFactor + fontHeight, GraphRect.Bottom + fontHeight + 10 * vm.ResolutionDeviceFactor) });
                            }
                            else
                                Axie.Children.Add(new NGraphics.Text(AxieText, new Rect(), fnt, TextAlignment.Left, kosPen, kosBrush) { Transform = NGraphics.Transform.Translate(GraphRect.Right + 10 * vm.ResolutionDeviceFactor + fontHeight, GraphRect.Bottom + spaceBottom) * NGraphics.Transform.Rotate(-90) });
                        }
                        ops.Add(new MoveTo(GraphRect.Left, GraphRect.Bottom));
                        ops.Add(new LineTo(GraphRect.Right, GraphRect.Bottom));
                    }
                    break;
                case AxieTypes.Y:
                    {
                        if (AxieText != null)
                        {
                            {
                                // The y unit label goes right-aligned above the top-left corner;
                                // the Y2 label goes left-aligned above the top-right corner.
                                Axie.Children.Add(new NGraphics.Text(AxieText, new Rect(), fnt, TextAlignment.Right, kosPen, kosBrush) { Transform = NGraphics.Transform.Translate(GraphRect.Left - 10 * vm.ResolutionDeviceFactor, GraphRect.Top - 10 * vm.ResolutionDeviceFactor) });
                            }
                        }
                        ops.Add(new MoveTo(GraphRect.Left, GraphRect.Bottom));
                        ops.Add(new LineTo(GraphRect.Left, GraphRect.Top));
                    }
                    break;
                case AxieTypes.Y2:
                    {
                        if (AxieText != null)
                        {
                            Axie.Children.Add(new NGraphics.Text(AxieText, new Rect(), fnt, TextAlignment.Left, kosPen, kosBrush) { Transform = NGraphics.Transform.Translate(GraphRect.Right + 10 * vm.ResolutionDeviceFactor, GraphRect.Top - 10 * vm.ResolutionDeviceFactor) });
                        }
                        ops.Add(new MoveTo(GraphRect.Right, GraphRect.Bottom));
                        ops.Add(new LineTo(GraphRect.Right, GraphRect.Top));
                    }
                    break;
                default:
                    break;
            }

            // One tick per step up to the end value. posOnAxie converts a value into a pixel
            // offset. Example: range 5..45 over 400 pixels puts value 10 at 50.
            while (pos <= graphEndValue)
            {
                float posOnAxie = (float)((pos - graphStartValue) / ((graphEndValue - graphStartValue) / maxPixel));
                switch (AxieType)
                {
                    case AxieTypes.X:
                        {
                            // X ticks go 5 units down from the bottom edge, with centered labels
                            // below them and vertical grid lines across the plot.
                            ops.Add(new MoveTo(GraphRect.Left + posOnAxie, GraphRect.Bottom));
                            ops.Add(new LineTo(GraphRect.Left + posOnAxie, GraphRect.Bottom + 5 * vm.ResolutionDeviceFactor));

                            {
                                Axie.Children.Add(new NGraphics.Text(pos.ToString(format) , new Rect(), fnt, TextAlignment.Center, kosPen, kosBrush) { Transform = NGraphics.Transform.Translate(GraphRect.Left + posOnAxie, GraphRect.Bottom + fontHeight + 10 * vm.ResolutionDeviceFactor) });
                                gridOps.Add(new MoveTo(GraphRect.Left + posOnAxie, GraphRect.Top));
                                gridOps.Add(new LineTo(GraphRect.Left + posOnAxie, GraphRect.Bottom));
                            }
                        }
                        break;
                    case AxieTypes.Y:
                        {
                            // Y ticks go 5 units left of the left edge. Labels are right-aligned
                            // and lowered half a font height to center on the tick, and grid lines
                            // run across the full width.
                            ops.Add(new MoveTo(GraphRect.Left, GraphRect.Bottom - posOnAxie));
                            ops.Add(new LineTo(GraphRect.Left - 5 * vm.ResolutionDeviceFactor, GraphRect.Bottom - posOnAxie));

                            {
                                Axie.Children.Add(new NGraphics.Text(pos.ToString(format), new Rect(), fnt, TextAlignment.Right, kosPen, kosBrush) { Transform = NGraphics.Transform.Translate(GraphRect.Left - 10 * vm.ResolutionDeviceFactor, GraphRect.Bottom - posOnAxie + fontHeight / 2) });
                                gridOps.Add(new MoveTo(GraphRect.Left, GraphRect.Bottom - posOnAxie));
                                gridOps.Add(new LineTo(GraphRect.Right, GraphRect.Bottom - posOnAxie));
                            }
                        }
                        break;
                    case AxieTypes.Y2:
                        {
                            // Y2 ticks go to the right of the right edge with left-aligned labels.
                            // The grid lines built here are used only when WithGrid is set, which
                            // DrawAxie never does.
                            ops.Add(new MoveTo(GraphRect.Right, GraphRect.Bottom - posOnAxie));
                            ops.Add(new LineTo(GraphRect.Right + 5 * vm.ResolutionDeviceFactor, GraphRect.Bottom - posOnAxie));

                            {
                                Axie.Children.Add(new NGraphics.Text(pos.ToString(format), new Rect(), fnt, TextAlignment.Left, kosPen, kosBrush) { Transform = NGraphics.Transform.Translate(GraphRect.Right + 10 * vm.ResolutionDeviceFactor, GraphRect.Bottom - posOnAxie + fontHeight / 2) });
                                gridOps.Add(new MoveTo(GraphRect.Left, GraphRect.Bottom - posOnAxie));
                                gridOps.Add(new LineTo(GraphRect.Right, GraphRect.Bottom - posOnAxie));
                            }
                        }
                        break;
                    default:
                        break;
                }
                pos += step;
            }
            Axie.Children.Add(new NGraphics.Path(ops, kosPen, kosBrush));
            if (WithGrid)
            {
                // The grid path is added only when requested; without it the Grid output stays an
                // empty group.
                Grid.Children.Add(new NGraphics.Path(gridOps, gridPen, gridBrush));
            }

            ops.Clear();
            gridOps.Clear();

            return Axie;
        }
        #endregion draw
        /// <summary>
        /// Which edge an axis is drawn on: X along the bottom, Y on the left, Y2 on the right.
        /// </summary>
        enum AxieTypes
        {
            X,
            Y,
            Y2
        }
    }
}
