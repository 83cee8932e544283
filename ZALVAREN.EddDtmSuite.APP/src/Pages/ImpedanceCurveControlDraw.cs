/*
 * Renders an impedance curve chart as an NGraphics scene graph inside a zoomable Xamarin.Forms
 * control. The constructor prepares colors, pens, brushes and the font, and subscribes to the view
 * model's data and view-area events so that each one calls Update. OnSizeAllocated records the
 * control size, and Draw builds the whole picture through CreateGraphic on every pass.
 * CreateGraphic derives a resolution factor from the drawing rectangle, lays out the plot area and
 * writes its geometry back into the view model. It then stacks grid lines, curve, switch
 * adjustment areas, an info box, a legend, white margins and finally the axes. Values are mapped
 * with the view model's zoom scales and offsets, and DrawAxieAndGridIntern produces the tick
 * marks, labels and grid lines for each axis.
 */
using NGraphics;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    internal class ImpedanceCurveControlDraw : ZoomableCurveControlBase
    {
        /// <summary>
        /// View model shared with the base class; it supplies zoom scales, offsets, texts and
        /// visibility flags, and receives the layout values written back in CreateGraphic.
        /// </summary>
        private ImpedanceCurveControlViewModel vm;
        /// <summary>
        /// Side length of the close cross on the info box at a resolution factor of 1;
        /// CreateGraphic multiplies it by the factor, so at factor 2 the cross spans 32.
        /// </summary>
        public static double CrossSize = 16f;
        /// <summary>
        /// Set once in the constructor from the runtime platform and the device idiom.
        /// </summary>
        private bool IsIosDevice;
        private bool IsPhone;
        /// <summary>
        /// Selects the orientation that DrawAxieAndGridIntern uses for ticks, labels and grid
        /// lines.
        /// </summary>
        private enum AxieTypes
        {
            X,
            Y,
            Y2
        }
        /// <summary>
        /// The medium and hysteresis variants have an alpha of 63 out of 255, about a quarter
        /// opacity, so the filled areas keep the curve and grid beneath them visible.
        /// </summary>
        private Color kosColor;
        private Color gridColor;
        private Color curveColor;
        private Color adjustColor;
        private Color adjustMediumColor;
        private Color adjustHystereseColor;
        private Color adjust2Color;
        private Color adjust2MediumColor;
        private Color adjust2HystereseColor;
        private Color adjustFreeColor;
        private Color impedanceDataColor;

        /// <summary>
        /// Of these pens only the impedance data pen is 2 wide; all others are 1.
        /// </summary>
        private Pen kosPen;
        private Pen gridPen;
        private Pen curvePen;
        private Pen adjustPen;
        private Pen adjust2Pen;
        private Pen impedanceDataPen;

        /// <summary>
        /// Text brushes use the opaque adjustment colors, while the area brushes use the
        /// translucent ones.
        /// </summary>
        private Brush kosBrush;
        private Brush gridBrush;
        private Brush curveBrush;
        private Brush adjustMediumTextBrush;
        private Brush adjustMediumBrush;
        private Brush adjustHystereseBrush;
        private Brush adjust2MediumTextBrush;
        private Brush adjust2MediumBrush;
        private Brush adjust2HystereseBrush;
        private Brush adjustFreeBrush;
        private Brush impedanceDataBrush;

        /// <summary>
        /// Font size at resolution factor 1; CalcSizes scales it into fontHeight.
        /// </summary>
        private const double fontSizePts = 12f;
        private double fontHeight;
        /// <summary>
        /// Shared font object whose Size is updated in place by CalcSizes, so every Text built
        /// later uses the current scale.
        /// </summary>
        private Font fnt = new Font();
        /// <summary>
        /// Margins around the plot area in drawing units, recomputed by CalcSizes whenever the
        /// resolution factor changes.
        /// </summary>
        private double spaceLeft;
        private double spaceRight;
        private double spaceRightWithAxie;
        private double spaceTop;
        private double spaceBottom;
        //Platz zur Erzeugung Texten auf der x-Achse verwenden als umrechnungsfaktor
        private double textLEngthToWidthFactor;
        /// <summary>
        /// Control size from OnSizeAllocated; heightPixel is the reference against which
        /// CreateGraphic measures the drawing rectangle.
        /// </summary>
        private double widthPixel;
        private double heightPixel;

        /// <summary>
        /// Edges of the plot area in drawing coordinates, set by each CreateGraphic call and read
        /// by GetRelativePositionX and GetRelativePositionY.
        /// </summary>
        private double graphLeft;
        private double graphRight;
        private double graphBottom;
        private double graphTop;
        /// <summary>
        /// The view model is passed to the base class and also kept here; the two event
        /// subscriptions make every new data set or view area change call Update.
        /// </summary>
        public ImpedanceCurveControlDraw(ImpedanceCurveControlViewModel vm) : base(vm)
        {
            this.vm = vm;
            IsIosDevice = Xamarin.Forms.Device.RuntimePlatform == "iOS";
            IsPhone = Xamarin.Forms.Device.Idiom != Xamarin.Forms.TargetIdiom.Tablet;

            ZoomOnXAxie = true;
            ZoomOnYAxie = true;
            BackgroundColor = Xamarin.Forms.Color.FromRgba(255, 255, 255, 1);
            vm.ViewAreaChanged += () => Update();
            vm.NewData += () => Update();

            // Colors given with an alpha value of 63 are the translucent fills; the others are
            // opaque.
            kosColor = ColorConverter.GetColorRGB(0, 0, 0);
            gridColor = Colors.LightGray;
            curveColor = ColorConverter.GetColorRGB(0, 0, 0);
            adjustColor = ColorConverter.GetColorRGB(0, 0, 255);
            adjustMediumColor = ColorConverter.GetColorARGB(63, 0, 0, 139);
            adjustHystereseColor = ColorConverter.GetColorARGB(63, 173, 216, 230);
            adjust2Color = ColorConverter.GetColorRGB(0, 128, 0);
            adjust2MediumColor = ColorConverter.GetColorARGB(63, 0, 100, 0);
            adjust2HystereseColor = ColorConverter.GetColorARGB(63, 144, 238, 144);
            adjustFreeColor = ColorConverter.GetColorRGB(255, 255, 255);
            impedanceDataColor = Colors.DarkGray;


            kosPen = new Pen(kosColor, 1f);
            gridPen = new Pen(gridColor, 1f);
            curvePen = new Pen(curveColor, 1f);
            adjustPen = new Pen(adjustColor, 1f);
            adjust2Pen = new Pen(adjust2Color, 1f);
            impedanceDataPen = new Pen(impedanceDataColor, 2f);

            kosBrush = new SolidBrush(kosColor);
            gridBrush = new SolidBrush(gridColor);
            curveBrush = new SolidBrush(curveColor);
            impedanceDataBrush = new SolidBrush(curveColor);
            adjustMediumTextBrush = new SolidBrush(adjustColor);
            adjustMediumBrush = new SolidBrush(adjustMediumColor);
            adjustHystereseBrush = new SolidBrush(adjustHystereseColor);
            adjust2MediumTextBrush = new SolidBrush(adjust2Color);
            adjust2MediumBrush = new SolidBrush(adjust2MediumColor);
            adjust2HystereseBrush = new SolidBrush(adjust2HystereseColor);
            adjustFreeBrush = new SolidBrush(adjustFreeColor);

            // Starts at factor 1 so CalcSizes yields the base layout: fontHeight 12, spaceLeft 60,
            // spaceRight 46, spaceTop and spaceBottom 34. CreateGraphic replaces the factor once
            // the drawing rectangle differs from the allocated size.
            vm.ResolutionDeviceFactor = 1;
            fontHeight = fontSizePts;
            fnt = new Font("ArialMT", fontHeight);
            CalcSizes(vm.ResolutionDeviceFactor);
        }

        public override void Clicked(Point point)
        {
            vm.ShowOrHideImpedancePointDataAtDistance(point);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height); //must be called
            // CreateGraphic divides the drawing rectangle's height by heightPixel to obtain the
            // resolution factor.
            widthPixel = width;
            heightPixel = height;
            Update();
        }

        /// <summary>
        /// Builds a fresh scene graph for each draw from the current view model state and renders
        /// it onto the canvas.
        /// </summary>
        public override void Draw(ICanvas icanvas, Rect rect)
        {
            Graphic graphics = CreateGraphic(rect);
            graphics.Draw(icanvas);
        }

        /// <summary>
        /// Converts a pixel x in drawing coordinates into a fraction of the plot width, 0 at the
        /// left edge and 1 at the right. With graphLeft 60 and graphRight 460, a px of 160 gives
        /// 0.25; a zero-width plot returns the middle.
        /// </summary>
        protected override double GetRelativePositionX(double px)
        {
            // position 0..1 to values
            if (graphRight - graphLeft != 0)
            {
                return (px - graphLeft) / (graphRight - graphLeft);
            }
            else
            {
                return 0.5f;
            }
        }

        /// <summary>
        /// Same as the x mapping, but the fraction runs from 0 at the top edge to 1 at the bottom,
        /// so it grows opposite to the plotted values.
        /// </summary>
        protected override double GetRelativePositionY(double py)
        {
            // position 0..1 to values
            if (graphBottom - graphTop != 0)
            {
                return (py - graphTop) / (graphBottom - graphTop);
            }
            else
            {
                return 0.5f;
            }
        }

        /// <summary>
        /// Derives font size and margins from the resolution factor. The character width estimate
        /// equals the font height, so a text's width is taken as its character count times
        /// fontHeight. At factor 2 this gives fontHeight 24, spaceLeft 120, spaceRight 82, spaceTop
        /// and spaceBottom 58.
        /// </summary>
        private void CalcSizes(double vmResolutionDeviceFactor)
        {
            fontHeight = fontSizePts * vmResolutionDeviceFactor;
            fnt.Size = fontHeight;
            textLEngthToWidthFactor = (fontHeight);
            //Platz links für Text auf y-Achse
            spaceLeft = 5 * textLEngthToWidthFactor;
            //Platz rechts incl. Legende incl x-Achsenüberhang
            spaceRight = fontHeight * 3 + 10;
            //Platz rechts incl. Legende
            spaceRightWithAxie = 5 * textLEngthToWidthFactor;
            //Platz oben freilassen
            spaceTop = fontHeight * 2 + 10;
            //Platz unten freilassen oder bis einschließlich Text auf x-Achse
            spaceBottom = fontHeight * 2 + 10;
        }

        /// <summary>
        /// Builds the complete chart; the order in which children are added to result is the
        /// drawing order. The white margin rectangles added late hide every part of grid, curve or
        /// fills lying outside the plot, and the axes are drawn over them.
        /// </summary>
        public Graphic CreateGraphic(Rect rect)
        {
            // Ratio of the drawing rectangle to the allocated control size: a rectangle 1200 high
            // against 600 gives 2. Only a change of this ratio runs CalcSizes and is stored in the
            // view model.
            double resolutionDeviceFactor = rect.Height / heightPixel;
            if (vm.ResolutionDeviceFactor != resolutionDeviceFactor)
            {
                CalcSizes(resolutionDeviceFactor);
                vm.ResolutionDeviceFactor = resolutionDeviceFactor;
            }

            double height = rect.Height;
            double width = rect.Width;

            // now calc start-point and end-point
            graphLeft = spaceLeft;
            // The plot area is the rectangle inside the margins; with a width of 500 at factor 1,
            // graphLeft is 60 and graphRight 454.
            graphRight = width - spaceRight;
            graphTop = spaceTop;
            graphBottom = height - spaceBottom;

            // Width and height are clamped to at least 100 for the view model and the scaling
            // below, while graphRight and graphBottom keep their computed values.
            double graphWidth = graphRight - graphLeft;
            double graphHeight = graphBottom - graphTop;

            // and repair empty rects
            if (graphWidth < 100)
                graphWidth = 100;
            if (graphHeight < 100)
                graphHeight = 100;

            // write back for usage at the Zoom-Calc
            vm.GraphWidth = graphWidth;
            vm.GraphHeight = graphHeight;
            vm.GraphLeftSpace = graphLeft;

            // A value v maps to pixel zoomScale * v + offset, measured from the plot's left or
            // bottom edge; every later section uses this mapping.
            var offsetX = vm.OffsetX;
            var offsetY = vm.OffsetY;
            var zoomScaleX = vm.ZoomScaleXDraw;
            var zoomScaleY = vm.ZoomScaleYDraw;
            var yUnit = vm.YUnit;
            var legendevisible = vm.LegendeVisible;

            // now create Graph
            var result = new Graphic(new Size(width, height), rect);
            // Everything in graph uses coordinates relative to the plot's top-left corner; the
            // group is translated into place after all its content is built.
            Group graph = new Group();
            // Reused for the successive paths of the curve, the adjustments and the dashed marker
            // line.
            List<PathOp> pathOps = new List<PathOp>();
            List<List<PathOp>> pathOpsList = new List<List<PathOp>>();
            List<PathOp> pathOpsMarkerVerbindung = new List<PathOp>();
            bool ersterKurvenpunkt = true;
            double x, y;

            // Axes and tick labels are collected here and added to result last, so they stay
            // visible on top of the white margins.
            Group axieGrid = new Group();
            Rect graphRect = new Rect(graphLeft, graphTop, graphWidth, graphHeight);

            // Achsen höchstens bis 100 % darstellen, sonst Zoom anpassen
            double axieStartValue = -offsetX / zoomScaleX;
            // The value at the left edge is -offset/scale and at the right edge (-offset +
            // width)/scale. Values are percent, so an end above 100 rescales the zoom. With offset
            // 0, width 400 and scale 2 the end would be 200, so ZoomScaleX is doubled and the draw
            // scale is read back.
            double axieEndValue = (-offsetX + graphWidth) / zoomScaleX;
            if (axieEndValue > 100)
            {
                vm.ZoomScaleX = vm.ZoomScaleX * axieEndValue / 100;
                zoomScaleX = vm.ZoomScaleXDraw;
                axieEndValue = 100;
            }
            // Only the axis is kept in axieGrid; the vertical grid lines come back through the out
            // parameter and go straight into result, beneath the curve.
            axieGrid.Children.Add(DrawAxieAndGrid(axieStartValue,
                                                  axieEndValue,
                                                  graphRect,
                                                  AxieTypes.X,
                                                  "%",
                                                  out Group xVerticalWebLineElements));
            result.Children.Add(xVerticalWebLineElements);

            // Same range limit for the y axis, measured over the plot height, with the y unit as
            // the axis text.
            axieStartValue = -offsetY / zoomScaleY;
            axieEndValue = (-offsetY + graphHeight) / zoomScaleY;
            if (axieEndValue > 100)
            {
                vm.ZoomScaleY = vm.ZoomScaleY * axieEndValue / 100;
                zoomScaleY = vm.ZoomScaleYDraw;
                axieEndValue = 100;
            }
            axieGrid.Children.Add(DrawAxieAndGrid(axieStartValue,
                                                  axieEndValue,
                                                  graphRect,
                                                  AxieTypes.Y,
                                                  yUnit,
                                                  out Group yHorizontalWebLineElements));
            result.Children.Add(yHorizontalWebLineElements);


            ImpedanceCurveShot curveData = vm.CurveData;
            double maxXValue = -1000f;
            #region Graph

            ersterKurvenpunkt = true;
            // Normalisierte Daten haben wir in diesem Fall nicht, weil verformte Impedanzkurve
            if (curveData != null &&  curveData.ImpedanceCurvePoints.Count > 1)
            {
                // iterate all and draw line
                Point firstPoint = new Point();
                bool firstpoint = true;

                // Every point whose x lies left of the plot replaces the stored start point, so
                // the line begins at the last point outside on the left and enters across the
                // edge; the very first point is always taken this way. A later point left of the
                // edge starts a new subpath. Drawing stops right after the first segment that ends
                // beyond the right edge.
                foreach (var p in curveData.ImpedanceCurvePoints)
                {
                    x = zoomScaleX * p.ValueX + offsetX;
                    // Screen y grows downward, so the mapped value is subtracted from graphHeight;
                    // a value mapping to 0 sits on the bottom edge.
                    y = graphHeight - (zoomScaleY * p.ValueY + offsetY);
                    if (ersterKurvenpunkt || (x < 0))
                    {
                        firstPoint.X = x;
                        firstPoint.Y = y;
                        firstpoint = true;
                        ersterKurvenpunkt = false;
                    }
                    else
                    {
                        if (firstpoint)
                        {
                            firstpoint = false;
                            pathOps.Add(new MoveTo(firstPoint));
                        }
                        pathOps.Add(new LineTo(x, y));
                        maxXValue = p.ValueX;
                        if (x > graphWidth)
                        {
                            break;  // out of the view
                        }
                    }
                }
                graph.Children.Add(new Path(pathOps, curvePen, null));
                pathOps.Clear();
            }

            #endregion  // graph

            #region Impedanzwert Punkt

            if (curveData?.ImpedancePoint != null)
            {
                // The measured impedance point is marked with a small filled circle around its
                // mapped position; at factor 2 its box starts 3 units left of and above the point
                // and is 7 wide and high.
                x = zoomScaleX * curveData.ImpedancePoint.ValueX + offsetX;
                y = graphHeight - (zoomScaleY * curveData.ImpedancePoint.ValueY + offsetY);
                // Kreis als Indikator
                graph.Children.Add(new Ellipse(new Rect(x - 1.5f * resolutionDeviceFactor, y - 1.5f * resolutionDeviceFactor, 3.0f * resolutionDeviceFactor + 1f , 3.0f * resolutionDeviceFactor + 1f), null, impedanceDataBrush));
            }

            #endregion  // Impedanzwert Punkt

            #region Schalter 1 Adjustment

            // Only one adjustment is drawn. When both flags are set, switch 1 wins, and its pens
            // and brushes are picked the same way.
            if (vm.Switch1AdjustmentVisible || vm.Switch2AdjustmentVisible)
            {
                // ACHTUNG 0 an der x-Koordinate muss dem gleichen Umrechnungsschema wie bei dem Graphen unterliegen
                ImpedanceCurveShot.ImpedanceAdjustment switchAdjustment = vm.Switch1AdjustmentVisible ? curveData?.Switch1Adjustment : curveData?.Switch2Adjustment;
                var drawPen = vm.Switch1AdjustmentVisible ? adjustPen : adjust2Pen;
                var drawBrushText = vm.Switch1AdjustmentVisible ? adjustMediumTextBrush : adjust2MediumTextBrush;
                var drawBrushAboveThresholdArea = vm.Switch1AdjustmentVisible ? adjustMediumBrush : adjust2MediumBrush;
                var drawBrushHystereseArea = vm.Switch1AdjustmentVisible ? adjustHystereseBrush : adjust2HystereseBrush;
                if (switchAdjustment != null)
                {
                    // Each corner that falls beyond an edge is clamped to 5 units outside the
                    // plot. Shapes stay bounded, and their outer edges end up under the white
                    // margins.
                    x = zoomScaleX * 0 + offsetX;
                    if (x < 0)
                        x = -5f;
                    if (x > graphWidth)
                        x = graphWidth + 5f;

                    y = graphHeight - (zoomScaleY * 0 + offsetY);
                    if (y < 0)
                        y = -5f;
                    if (y > graphHeight)
                        y = graphHeight + 5f;
                    // First shape: from the origin up to the left threshold at x 0, across to the
                    // right threshold at SwitchPoint1, and down to the baseline. This encloses the
                    // area under the threshold line before the first switch point.
                    pathOps.Add(new MoveTo(x, y));

                    y = graphHeight - (zoomScaleY * switchAdjustment.AmplitudeThresholdLeft + offsetY);
                    //Darzustellende Punkte ausserhalb des x-Bereichs: visuell begrenzen
                    if (y < 0)
                        y = -5f;
                    if (y > graphHeight)
                        y = graphHeight + 5f;
                    pathOps.Add(new LineTo(x, y));

                    x = zoomScaleX * switchAdjustment.SwitchPoint1 + offsetX;
                    //Darzustellende Punkte ausserhalb des x-Bereichs: visuell begrenzen
                    if (x < 0)
                        x = -5f;
                    if (x > graphWidth)
                        x = graphWidth + 5f;

                    y = graphHeight - (zoomScaleY * switchAdjustment.AmplitudeThresholdRight + offsetY);
                    //Darzustellende Punkte ausserhalb des x-Bereichs: visuell begrenzen
                    if (y < 0)
                        y = -5f;
                    if (y > graphHeight)
                        y = graphHeight + 5f;
                    pathOps.Add(new LineTo(x, y));

                    y = graphHeight - (zoomScaleY * 0 + offsetY);
                    //Darzustellende Punkte ausserhalb des x-Bereichs: visuell begrenzen
                    if (y < 0)
                        y = -5f;
                    if (y > graphHeight)
                        y = graphHeight + 5f;
                    pathOps.Add(new LineTo(x, y));
                    // Filled with the translucent medium brush and outlined with the adjustment
                    // pen.
                    graph.Children.Add(new Path(pathOps, drawPen, drawBrushAboveThresholdArea));
                    pathOps.Clear();

                    // Second shape: a box from SwitchPoint1 to SwitchPoint2 whose top edge stays
                    // at the right threshold height, filled with the hysteresis brush.
                    x = zoomScaleX * switchAdjustment.SwitchPoint1 + offsetX;
                    //Darzustellende Punkte ausserhalb des x-Bereichs: visuell begrenzen
                    if (x < 0)
                        x = -5f;
                    if (x > graphWidth)
                        x = graphWidth + 5f;

                    y = graphHeight - (zoomScaleY * 0 + offsetY);
                    //Darzustellende Punkte ausserhalb des x-Bereichs: visuell begrenzen
                    if (y < 0)
                        y = -5f;
                    if (y > graphHeight)
                        y = graphHeight + 5f;
                    pathOps.Add(new MoveTo(x, y));

                    y = graphHeight - (zoomScaleY * switchAdjustment.AmplitudeThresholdRight + offsetY);
                    //Darzustellende Punkte ausserhalb des x-Bereichs: visuell begrenzen
                    if (y < 0)
                        y = -5f;
                    if (y > graphHeight)
                        y = graphHeight + 5f;
                    pathOps.Add(new LineTo(x, y));

                    x = zoomScaleX * switchAdjustment.SwitchPoint2 + offsetX;
                    //Darzustellende Punkte ausserhalb des x-Bereichs: visuell begrenzen
                    if (x < 0)
                        x = -5f;
                    if (x > graphWidth)
                        x = graphWidth + 5f;
                    // y is kept from the right threshold, so this edge is horizontal.
                    pathOps.Add(new LineTo(x, y));

                    y = graphHeight - (zoomScaleY * 0 + offsetY);
                    //Darzustellende Punkte ausserhalb des x-Bereichs: visuell begrenzen
                    if (y < 0)
                        y = -5f;
                    if (y > graphHeight)
                        y = graphHeight + 5f;
                    pathOps.Add(new LineTo(x, y));
                    graph.Children.Add(new Path(pathOps, drawPen, drawBrushHystereseArea));

                    // Texte
                    double xbefore = 0;
                    // x-Koodinate ermitteln
                    double xAfter = zoomScaleX * switchAdjustment.SwitchPoint1 + offsetX;
                    // Region labels are centered between the plot's left edge and SwitchPoint1,
                    // between the two switch points, and between SwitchPoint2 and the right edge,
                    // one and a half font heights above the bottom. Each is drawn only if its
                    // region is wider than the character count of BevoreSwitchPointText times the
                    // width factor. For example, 10 characters at factor 12 need more than 120
                    // units.
                    if (xAfter > xbefore + vm.BevoreSwitchPointText.Length * textLEngthToWidthFactor)
                    {
                        graph.Children.Add(new Text(vm.BevoreSwitchPointText, new Rect(), fnt, TextAlignment.Center, drawPen, drawBrushText)
                        { Transform = Transform.Translate(xbefore + (xAfter - xbefore) / 2f, graphHeight - fontHeight * 1.5f) });
                    }

                    xbefore = xAfter;
                    xAfter = zoomScaleX * switchAdjustment.SwitchPoint2 + offsetX;
                    if (xAfter > xbefore + vm.BevoreSwitchPointText.Length * textLEngthToWidthFactor)
                    {
                        graph.Children.Add(new Text(vm.WithinSwitchPointText, new Rect(), fnt, TextAlignment.Center, drawPen, drawBrushText)
                        { Transform = Transform.Translate(xbefore + (xAfter - xbefore) / 2f, graphHeight - fontHeight * 1.5f) });
                    }

                    xbefore = xAfter;
                    xAfter = graphWidth;
                    if (xAfter > xbefore + vm.BevoreSwitchPointText.Length * textLEngthToWidthFactor)
                    {
                        graph.Children.Add(new Text(vm.AfterSwitchPointText, new Rect(), fnt, TextAlignment.Center, drawPen, drawBrushText)
                        { Transform = Transform.Translate(xbefore + (xAfter - xbefore) / 2f, graphHeight - fontHeight * 1.5f) });
                    }
                }
            }

            #endregion  // Schalter Adjustment

            #region Impedanzdaten

            // The info box needs both the flag and a measured point; it shows the point's values
            // next to a dashed marker line.
            if (vm.ImpedanceDataVisible && curveData?.ImpedancePoint != null)
            {
                int yoffset = 0;
                double dataPointX = zoomScaleX * curveData.ImpedancePoint.ValueX + offsetX;
                double dataPointY = graphHeight - (zoomScaleY * curveData.ImpedancePoint.ValueY + offsetY);

                // Senkrechte zumindest auf die y-Höhe des Graphen
                if (dataPointX >= 0 && dataPointX < graphWidth)
                {
                    // Dashes start every 10 units and are 5 times the factor long, so at factor 2
                    // they touch and form a solid line. When the point lies outside horizontally,
                    // no line is drawn and x is limited to 5 units beyond the edge for placing the
                    // box.
                    for (int y1 = 0; y1 < graphHeight; y1 += 10)
                    {
                        pathOps.Add(new MoveTo(dataPointX, y1));
                        pathOps.Add(new LineTo(dataPointX, y1 + 5 * resolutionDeviceFactor));
                    }
                    graph.Children.Add(new Path(pathOps, impedanceDataPen, null));
                    pathOps.Clear();
                }
                else
                {
                    if (dataPointX < -5f)
                        dataPointX = -5f;
                    else if (dataPointX > graphWidth + 5f)
                        dataPointX = graphWidth + 5f;
                }

                if (dataPointY < -25f)
                    dataPointY = -25f;
                else if (dataPointY > graphHeight + 25f)
                    dataPointY = graphHeight + 25f;

                // Values are divided by 100 because the percent format multiplies by 100: a ValueX
                // of 45.3 becomes 0.453 and prints as 45.3 %.
                List<string> DataTextStrings = new List<string>
                {
                    (curveData.ImpedancePoint.ValueX/100f).ToString("0.0 %"),
                    (curveData.ImpedancePoint.ValueY/100f).ToString("0.00 %")
                };

                List<string> TextStrings = new List<string>
                {
                    vm.FrequenceText,
                    vm.AmplitudeText
                };

                // Column widths come from the longest string in each column.
                int maxLenghtDataText = 0;
                foreach (var iterator in DataTextStrings)
                {
                    if (maxLenghtDataText < iterator.Length)
                        maxLenghtDataText = iterator.Length;
                }

                int maxLenghtText = 0;
                foreach (var iterator in TextStrings)
                {
                    if (maxLenghtText < iterator.Length)
                        maxLenghtText = iterator.Length;
                }


                // At factor 1, values 6 characters long and labels 9 long give widthData 72 and
                // labelWidth 108, so the box is 188 wide. Two rows of 14.4 plus 8 of padding make
                // it 36.8 high.
                double widthData = maxLenghtDataText * textLEngthToWidthFactor;
                double labelWidth = maxLenghtText * textLEngthToWidthFactor;
                double rowHeight = fontHeight * 1.2f;
                double dataWidth = labelWidth + widthData + 8f * resolutionDeviceFactor;
                double dataHeight = (8f * resolutionDeviceFactor + rowHeight * (DataTextStrings.Count));
                Group group = new Group();
                Rect grect = new Rect(0f, 0f, dataWidth, dataHeight);
                // Light gray background with corners rounded by 4 times the factor, outlined with
                // the coordinate pen.
                group.Children.Add(new NGraphics.Rectangle(grect, new Size(4 * resolutionDeviceFactor, 4 * resolutionDeviceFactor), kosPen, Brushes.LightGray));
                
                var roundPen = new Pen(kosColor, 1f);
                roundPen.Width = 2;
                
                // Close marker: a light gray circle with a diameter of 1.8 times crossSize,
                // centered on its group origin, holding an X that is crossSize across. The group
                // is moved to the box's top-right corner.
                double crossSize = CrossSize * resolutionDeviceFactor;
                int x1 = 0;
                Group group1 = new Group();
                group1.Children.Add(new Ellipse(new NGraphics.Point(-(crossSize/2f*1.8f), -(crossSize/2f * 1.8f)), new NGraphics.Size(crossSize*1.8f, crossSize*1.8f), roundPen, Brushes.LightGray));
                group1.Children.Add(new Path(
                    new PathOp[]
                    {
                        new MoveTo(crossSize / 2f, crossSize / 2f),
                        new LineTo(-(crossSize / 2f), -(crossSize / 2f)),
                        new MoveTo(crossSize / 2f, -(crossSize / 2f)),
                        new LineTo(-(crossSize / 2f), crossSize / 2f),
                    },
                    roundPen, null));
                    
                group1.Transform = Transform.Translate(x1 + dataWidth, x1);

                group.Children.Add(group1);

                yoffset = 0;
                // Values are centered in the right column and labels in the left column. Row i has
                // its baseline at 3 times the factor plus fontHeight plus i row heights.
                foreach (var text in DataTextStrings)
                {
                    group.Children.Add(new Text(text.ToString(), new Rect(), fnt, TextAlignment.Center, kosPen, kosBrush)
                    { Transform = Transform.Translate(3 * resolutionDeviceFactor + labelWidth + widthData / 2f, 3 * resolutionDeviceFactor + fontHeight + rowHeight * yoffset) });
                    yoffset++;
                }

                yoffset = 0;
                foreach (var text in TextStrings)
                {
                    group.Children.Add(new Text(text.ToString(), new Rect(), fnt, TextAlignment.Center, kosPen, kosBrush)
                    { Transform = Transform.Translate(3 * resolutionDeviceFactor + labelWidth / 2f, 3 * resolutionDeviceFactor + fontHeight + rowHeight * yoffset) });
                    yoffset++;
                }

                // The box is centered on the marker line and pushed back inside when it would
                // cross the left or right plot edge. With graphWidth 400, box width 188 and the
                // point at 380, it starts at 212.
                double xpos = dataPointX - dataWidth / 2.0f;
                if (xpos < 0)
                {
                    xpos = 0;
                }
                else if (xpos > graphWidth - dataWidth)
                {
                    xpos = graphWidth - dataWidth;
                }
                // Shifting down by crossSize leaves room above the box for the upper part of the
                // circle, whose radius is 0.9 crossSize.
                group.Transform = Transform.Translate(xpos, crossSize); //Wenn der Kreis kleiner wird, hat group einen zu grossen Versatz nach rechts
                
                graph.Children.Add(@group);

                // The box area is written to the view model in control drawing coordinates by
                // adding the margins. It starts at the plot top and is enlarged by crossSize in
                // both directions, so it also covers the circle.
                vm.ImpedanceDataRect = new Rect(xpos + spaceLeft,
                                                0 + spaceTop,
                                                dataWidth + crossSize,
                                                dataHeight + crossSize);
            }
            #endregion  // Impedanzdaten
            // and move it to the right place
            graph.Transform = Transform.Translate(graphLeft, graphTop);
            // The plot content goes above the grid lines but below the legend, the margins and the
            // axes.
            result.Children.Add(graph);

            #region Legende

            //Legende
            if (legendevisible)
            {
                // Position LegendeLeftUp
                Group legend = new Group();
                // Legend rows are right-aligned at 3 times the factor left of the plot's right
                // edge and spaced 1.5 font heights apart; the group is anchored at the plot's
                // top-right corner.
                int yoffset = 0;

                legend.Children.Add(new Text(vm.CurveText, new Rect(), fnt, TextAlignment.Right, curvePen, curveBrush)
                {
                    Transform = Transform.Translate(-3 * resolutionDeviceFactor, fontHeight + 3 * resolutionDeviceFactor + yoffset * fontHeight * 1.5f)
                });
                yoffset++;

                if (vm.Switch1AdjustmentVisible || vm.Switch2AdjustmentVisible)
                {
                    var drawText = vm.Switch1AdjustmentVisible ? vm.Switch1AdjustmentText : vm.Switch2AdjustmentText;
                    var drawPen = vm.Switch1AdjustmentVisible ? adjustPen : adjust2Pen;
                    var drawBrushText = vm.Switch1AdjustmentVisible ? adjustMediumTextBrush : adjust2MediumTextBrush;
                    var drawBrushAboveThresholdArea = vm.Switch1AdjustmentVisible ? adjustMediumBrush : adjust2MediumBrush;
                    var drawBrushHystereseArea = vm.Switch1AdjustmentVisible ? adjustHystereseBrush : adjust2HystereseBrush;
                    var drawBrushAdjustFree = adjustFreeBrush;
                    // Swatches line up in one column left of the longest region label, placed two
                    // font heights plus that label's estimated width in from the right edge.
                    int textLength = System.Math.Max(System.Math.Max(vm.BevoreSwitchPointText.Length, vm.WithinSwitchPointText.Length), vm.AfterSwitchPointText.Length);
                    var textWidth = textLength * textLEngthToWidthFactor;
                    legend.Children.Add(new Text(drawText, new Rect(), fnt, TextAlignment.Right, drawPen, drawBrushText)
                    {
                        Transform = Transform.Translate(-3 * resolutionDeviceFactor, fontHeight + 3 * resolutionDeviceFactor + yoffset * fontHeight * 1.5f)
                    });
                    yoffset++;

                    // Each swatch is filled white first and then with the translucent area brush,
                    // so its color matches an area drawn over the white plot. The square's bottom
                    // lies on the text baseline of its row.
                    legend.Children.Add(new NGraphics.Rectangle(new Point(-3 * resolutionDeviceFactor - textWidth - 2 * fontHeight,
                                                                         3 * resolutionDeviceFactor + yoffset * fontHeight * 1.5f),
                                                                         new Size(fontHeight, fontHeight),
                                                                         null,
                                                                         drawBrushAdjustFree));
                    legend.Children.Add(new NGraphics.Rectangle(new Point(-3 * resolutionDeviceFactor - textWidth - 2 * fontHeight,
                                                                         3 * resolutionDeviceFactor + yoffset * fontHeight * 1.5f),
                                                                         new Size(fontHeight, fontHeight),
                                                                         drawPen,
                                                                         drawBrushAboveThresholdArea));
                    legend.Children.Add(new Text(vm.BevoreSwitchPointText, new Rect(), fnt, TextAlignment.Right, drawPen, drawBrushText)
                    {
                        Transform = Transform.Translate(-3 * resolutionDeviceFactor, fontHeight + 3 * resolutionDeviceFactor + yoffset * fontHeight * 1.5f)
                    });
                    yoffset++;

                    legend.Children.Add(new NGraphics.Rectangle(new Point(-3 * resolutionDeviceFactor - textWidth - 2 * fontHeight,
                                                                         3 * resolutionDeviceFactor + yoffset * fontHeight * 1.5f),
                                                                         new Size(fontHeight, fontHeight),
                                                                         null,
                                                                         drawBrushAdjustFree));
                    legend.Children.Add(new NGraphics.Rectangle(new Point(-3 * resolutionDeviceFactor - textWidth - 2 * fontHeight,
                                                                         3 * resolutionDeviceFactor + yoffset * fontHeight * 1.5f),
                                                                         new Size(fontHeight, fontHeight),
                                                                         drawPen,
                                                                         drawBrushHystereseArea));
                    legend.Children.Add(new Text(vm.WithinSwitchPointText, new Rect(), fnt, TextAlignment.Right, drawPen, drawBrushText)
                    {
                        Transform = Transform.Translate(-3 * resolutionDeviceFactor, fontHeight + 3 * resolutionDeviceFactor + yoffset * fontHeight * 1.5f)
                    });
                    yoffset++;

                    // The last row stands for the area after the second switch point, which has no
                    // fill, so its swatch is white with only the outline.
                    legend.Children.Add(new NGraphics.Rectangle(new Point(-3 * resolutionDeviceFactor - textWidth - 2 * fontHeight,
                                                                         3 * resolutionDeviceFactor + yoffset * fontHeight * 1.5f),
                                                                         new Size(fontHeight, fontHeight),
                                                                         drawPen,
                                                                         drawBrushAdjustFree));
                    legend.Children.Add(new Text(vm.AfterSwitchPointText, new Rect(), fnt, TextAlignment.Right, drawPen, drawBrushText)
                    {
                        Transform = Transform.Translate(-3 * resolutionDeviceFactor, fontHeight + 3 * resolutionDeviceFactor + yoffset * fontHeight * 1.5f)
                    });
                    yoffset++;
                }

                legend.Transform = Transform.Translate(graphRight, graphTop);
                result.Children.Add(legend);
            }

            #endregion  // Legende

            #region Umrandungsgrid
            // zum Schluss noch weisse Felder links, rechts, oben und unten und umrandenden Kasten 
            Group umrandungsGrid = new Group();
            // White strips on the left and right cover the full height, and those above and below
            // span the plot width, hiding anything drawn outside the plot. A frame in the grid
            // color then outlines the plot.
            umrandungsGrid.Children.Add(new NGraphics.Rectangle(new Rect(0f, 0f, graphLeft, height), Pens.White, Brushes.White));
            umrandungsGrid.Children.Add(new NGraphics.Rectangle(new Rect(graphRight, 0f, width - graphRight, height), Pens.White, Brushes.White));


            //clearBrush in weiss durch freie Flaechen
            umrandungsGrid.Children.Add(new NGraphics.Rectangle(new Rect(graphLeft, 0f, graphRight - graphLeft, graphTop), Pens.White, Brushes.White));
            umrandungsGrid.Children.Add(new NGraphics.Rectangle(new Rect(graphLeft, graphBottom, graphRight - graphLeft, height - graphBottom), Pens.White, Brushes.White));
            umrandungsGrid.Children.Add(new NGraphics.Rectangle(new Rect(graphLeft, graphTop, graphWidth, graphHeight), gridPen, null));
            result.Children.Add(umrandungsGrid);
            #endregion  // Umrandungsgrid

            // The axes come last, so ticks and labels lying in the margins are not covered.
            result.Children.Add(axieGrid);

            return result;
        }

        /// <summary>
        /// Returns the axis only; the grid built internally is discarded.
        /// </summary>
        private Group DrawAxie(double graphStartValue, double graphEndValue, Rect GraphRect, AxieTypes AxieType, string AxieText)
        {
            return DrawAxieAndGridIntern(graphStartValue, graphEndValue, GraphRect, AxieType, AxieText, false, out Group grid);
        }

        /// <summary>
        /// Returns the axis group and hands the grid lines out separately, so the caller can layer
        /// them below the curve.
        /// </summary>
        private Group DrawAxieAndGrid(double graphStartValue, double graphEndValue, Rect GraphRect, AxieTypes AxieType, string AxieText, out Group Grid)
        {
            return DrawAxieAndGridIntern(graphStartValue, graphEndValue, GraphRect, AxieType, AxieText, true, out Grid);
        }

        /// <summary>
        /// Draws one axis for the value range graphStartValue to graphEndValue across GraphRect. It
        /// gets a tick step and number format from CurveControlHelper.CalcStep and finds the first
        /// tick at or above the start. It then adds a tick mark, a label and an optional grid line
        /// for each step up to the end.
        /// </summary>
        private Group DrawAxieAndGridIntern(double graphStartValue, double graphEndValue, Rect GraphRect, AxieTypes AxieType, string AxieText, bool WithGrid, out Group Grid)
        {
            Group axie = new Group();
            Grid = new Group();
            // Pixel length of the axis; the value per pixel below is the range divided by this
            // length.
            double pixlen = AxieType == AxieTypes.X ? GraphRect.Width : GraphRect.Height;
            int d = 1;


            var axieFormat = "0";
            var axieTextHeight = fontHeight * 1.5f;
            double step = 0;

            switch (AxieType)
            {
                case AxieTypes.X:
                    // x labels sit side by side. If the widest label (the end value formatted,
                    // times the width factor and 1.5) needs more room than one and a half font
                    // heights, the step is recomputed with that width as the spacing.
                    step = CurveControlHelper.CalcStep(graphEndValue - graphStartValue, pixlen, axieTextHeight, out axieFormat, null);
                    var needed = (graphEndValue.ToString(axieFormat).Length) * textLEngthToWidthFactor * 1.5f;
                    if (needed > axieTextHeight)
                    {
                        step = CurveControlHelper.CalcStep(graphEndValue - graphStartValue, pixlen, needed, out axieFormat, null);
                    }
                    break;

                case AxieTypes.Y:
                    step = CurveControlHelper.CalcStep(graphEndValue - graphStartValue, pixlen, axieTextHeight, out axieFormat, 10);
                    break;
            }

            // transform step in int, add one digit
            int d0 = 1;
            // The step is turned into an integer d by scaling with a power of ten d0 until the
            // result reaches at least 1. A step of 0.25 gives d0 10 and d 2; a step of 5 keeps d0
            // 1 and d 5.
            if (step > 0)
            {
                d = (int)(step * d0);
                while (d < 1)
                {
                    d0 *= 10;
                    d = (int)(step * d0);
                }
            }

            // The start value is scaled by d0, rounded up, and then moved up to the next multiple
            // of d. With d 5, a start of 12.3 becomes 13 and then 15, and a start of -12.3 becomes
            // -12 and then -10.
            double pos = System.Math.Ceiling(graphStartValue * d0);
            double posa = pos;

            var posmod = ((int)posa % d);
            if (posmod > 0)
                posa = posa + d - ((int)posa % d);
            else if (posmod < 0)
                posa -= ((int)posa % d);

            // Scaled back to the value range; ticks then advance by the unscaled step.
            posa = posa / d0;
            var pathOps = new List<PathOp>();
            var pathOpsWeb = new List<PathOp>();
            switch (AxieType)
            {
                case AxieTypes.X:
                    if (AxieText != null)
                    {
                        var w = AxieText.Length * textLEngthToWidthFactor;
                        // The unit text goes horizontally below the right end of the axis if it
                        // fits in the right margin minus 10 times the factor; otherwise it is
                        // rotated by -90 degrees.
                        if (w < spaceRight - 10f * vm.ResolutionDeviceFactor)
                        {// not as rotated text
                            axie.Children.Add(new Text(AxieText, new Rect(), fnt, TextAlignment.Right, kosPen, kosBrush)
                            { Transform = Transform.Translate(GraphRect.Right + 10 * vm.ResolutionDeviceFactor + fontHeight, GraphRect.Bottom + fontHeight + 10 * vm.ResolutionDeviceFactor) });
                        }
                        else
                        {// rotated text
                             axie.Children.Add(new Text(AxieText, new Rect(), fnt, TextAlignment.Left, kosPen, kosBrush)
                            { Transform = Transform.Translate(GraphRect.Right + 10 * vm.ResolutionDeviceFactor + fontHeight, GraphRect.Bottom + spaceBottom) * Transform.Rotate(-90f) });
                        }
                    }
                    pathOps.Add(new MoveTo(GraphRect.Left, GraphRect.Bottom));
                    pathOps.Add(new LineTo(GraphRect.Right, GraphRect.Bottom));
                    break;

                case AxieTypes.Y:
                    if (AxieText != null)
                    {
                        // For y, the unit is right-aligned above the top of the axis.
                        axie.Children.Add(new Text(AxieText, new Rect(), fnt, TextAlignment.Right, kosPen, kosBrush)
                        { Transform = Transform.Translate(GraphRect.Left - 10 * vm.ResolutionDeviceFactor, GraphRect.Top - 10 * vm.ResolutionDeviceFactor) });
                    }
                    pathOps.Add(new MoveTo(GraphRect.Left, GraphRect.Bottom));
                    pathOps.Add(new LineTo(GraphRect.Left, GraphRect.Top));
                    break;
            }

            while (posa <= graphEndValue)
            {
                // A tick's pixel position is its distance from the start divided by the value per
                // pixel; a tick at 15 on a 10 to 60 range over 400 units lies at 40.
                float posOnAxie = (float)((posa - graphStartValue) / ((graphEndValue - graphStartValue) / pixlen));
                switch (AxieType)
                {
                    case AxieTypes.X:
                        // x ticks reach 5 times the factor downward, with the label centered
                        // below; grid lines run the full plot height.
                        pathOps.Add(new MoveTo(GraphRect.Left + posOnAxie, GraphRect.Bottom));
                        pathOps.Add(new LineTo(GraphRect.Left + posOnAxie, GraphRect.Bottom + 5 * vm.ResolutionDeviceFactor));
                        axie.Children.Add(new Text(posa.ToString(axieFormat), new Rect(), fnt, TextAlignment.Center, kosPen, kosBrush)
                        { Transform = Transform.Translate(GraphRect.Left + posOnAxie, GraphRect.Bottom + fontHeight + 10 * vm.ResolutionDeviceFactor) });
                        // Grid-Kurve
                        pathOpsWeb.Add(new MoveTo(GraphRect.Left + posOnAxie, GraphRect.Top));
                        pathOpsWeb.Add(new LineTo(GraphRect.Left + posOnAxie, GraphRect.Bottom));
                        break;

                    case AxieTypes.Y:
                        // y positions count upward from the bottom edge. Ticks point left, and
                        // labels are right-aligned and lowered by half a font height to center
                        // them on the tick. Grid lines span the plot width.
                        pathOps.Add(new MoveTo(GraphRect.Left, GraphRect.Bottom - posOnAxie));
                        pathOps.Add(new LineTo(GraphRect.Left - 5 * vm.ResolutionDeviceFactor, GraphRect.Bottom - posOnAxie));
                        axie.Children.Add(new Text(posa.ToString(axieFormat), new Rect(), fnt, TextAlignment.Right, kosPen, kosBrush)
                        { Transform = Transform.Translate(GraphRect.Left - 10 * vm.ResolutionDeviceFactor, GraphRect.Bottom - posOnAxie + fontHeight / 2f) });
                        // Grid-Kurve
                        pathOpsWeb.Add(new MoveTo(GraphRect.Left, GraphRect.Bottom - posOnAxie));
                        pathOpsWeb.Add(new LineTo(GraphRect.Right, GraphRect.Bottom - posOnAxie));
                        break;
                }

                posa += step;
            }
            // die Achse
            axie.Children.Add(new Path(pathOps, kosPen, kosBrush));
            // The grid path is built only when requested; the axis path is always built.
            if (WithGrid)
            {
                // das Gitter
                Grid.Children.Add(new Path(pathOpsWeb, gridPen, gridBrush));
            }
            pathOps.Clear();
            pathOpsWeb.Clear();
            return axie;
        }
    }
}
