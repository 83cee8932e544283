/*
 * Draws a tank shape to a PNG and returns it as a stream, using SkiaSharp. The caller sets
 * TankDefinition, directly or through SetTankDefinition, and may set Highlight, then calls Render.
 * Render sizes the picture from the maximum size and the tank's height-to-width ratio, then works
 * out a scale from tank units to pixels. It then draws by type: a sphere, a standing or lying
 * vessel with caps drawn by DrawCap, or a stacked vessel shown in two side-by-side views.
 * Optionally it adds 100% and 0% level markers. DrawCap reads _canvas and _scale, which only
 * Render sets, so it can only be used while Render is running.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using SkiaSharp;
using System.IO;

namespace ZALVAREN.EddDtmSuite.APP.PictureGeneration
{
    public class TankPictureGenerator
    {
        /// <summary>
        /// When this is "adjustment", the picture gets extra width for labels and Render draws the
        /// 100% and 0% level markers.
        /// </summary>
        public string Highlight { get; set; }

        public TankDefinitionBase TankDefinition { get; set; }
        /// <summary>
        /// Assigned from each new surface in Render and used by DrawCap. It is only valid while
        /// that surface is alive.
        /// </summary>
        private SKCanvas _canvas;
        private readonly SKPaint _blackPen;
        private readonly SKPaint _blackFont;
        private readonly SKPaint _grayDottedPen;
        /// <summary>
        /// Pixels per tank unit, set in Render before any drawing and read by DrawCap.
        /// </summary>
        private float _scale;
        private float _fontHeight;
        private float _spaceLeft;
        private float _spaceRight;
        private float _spaceTop;
        private float _spaceBottom;
        private float _pictureMaxWidth;
        private float _pictureMaxHeight;


        // Konstruktor
        public TankPictureGenerator(int maxWidth, int maxHeight)
        {
            _pictureMaxWidth = maxWidth;
            _pictureMaxHeight = maxHeight;
            _fontHeight = 10;

            _blackPen = new SKPaint()
            {
                IsAntialias = true,
                Color = SKColors.Black,
                IsStroke = true,
            };

            _blackFont = new SKPaint()
            {
                TextSize = _fontHeight,
                IsAntialias = true,
                Color = SKColors.Black,
                IsStroke = false,
            };

            // A dash pattern of 10 pixels drawn, then 10 pixels gap, used for the level marker
            // lines.
            _grayDottedPen = new SKPaint()
            {
                IsAntialias = true,
                Color = SKColors.Gray,
                IsStroke = true,
                PathEffect = SKPathEffect.CreateDash(new float[] { 10, 10 }, 0)
            };

            // Margins in pixels around the drawing area. They are subtracted from the picture size
            // to get the container rectangle.
            _spaceLeft = 10;
            _spaceRight = 10;
            _spaceTop = 5;
            _spaceBottom = 5;
        }
        /// <summary>
        /// Any object that is not a TankDefinitionBase sets the property to null, and Render then
        /// returns null.
        /// </summary>
        public void SetTankDefinition(object tankDefinition)
        {
            TankDefinition = tankDefinition as TankDefinitionBase;
        }
        public Stream Render()
        {
            // Callers must handle a null stream. It is returned here for a missing or invalid
            // definition, and later for a zero extent.
            if (TankDefinition == null || !TankDefinition.Valid)
                return null;

            string label100 = "100%";
            float w100 = _blackFont.MeasureText(label100);
            string label0 = "0%";
            float w0 = _blackFont.MeasureText(label100);

            // Gesamtabmessungen
            float _height;
            float _centralHeight;

            // Maße Tank - zunächst ohne Annotation
            float _scalableTotalH = (float)TankDefinition.HTotal;
            float _scalableTotalW = (float)TankDefinition.WTotal;
            float _abgH100 = (float)TankDefinition.AbglHe_100;
            float _abgH0 = (float)TankDefinition.AbglHe_0;

            // Calculate size of picture on screen and size of scalable container
            float ratio = _scalableTotalH / _scalableTotalW;
            float pictureHeight, pictureWidth;
            // A tall tank fills the maximum height, and the width follows the ratio plus the
            // margins. With max 400x300 and ratio 2, the width is 10+150+10=170. If labels or the
            // ratio push the width past the maximum, the width is clamped and the height
            // recomputed as maxWidth*ratio.
            if (_scalableTotalH > _scalableTotalW)
            {
                pictureHeight = _pictureMaxHeight;
                pictureWidth = _spaceLeft + _pictureMaxHeight / ratio + _spaceRight;
                if (Highlight == "adjustment")
                    pictureWidth = pictureWidth + w100 + 10 + w0 + 10;
                if (pictureWidth > _pictureMaxWidth)
                {
                    pictureWidth = _pictureMaxWidth;
                    pictureHeight = _pictureMaxWidth * ratio;
                }
            }
            else
            {
                // A wide or square tank fills the maximum width. For example, max width 400 with
                // ratio 0.5 gives a height of 200.
                pictureWidth = _pictureMaxWidth;
                pictureHeight = _pictureMaxWidth * ratio;
            }
            float containerLeft = _spaceLeft;
            float containerRight = pictureWidth - _spaceRight;
            float containerTop = _spaceTop;
            float containerBottom = pictureHeight - _spaceBottom;
            float containerWidth = containerRight - containerLeft;
            float containerHeight = containerBottom - containerTop;
            // The size is truncated to whole pixels.
            var _imageInfo = new SKImageInfo((int)pictureWidth, (int)pictureHeight);
            // The surface is disposed when the using block ends. The returned stream comes from an
            // encoded snapshot taken before that.
            using (SKSurface surface = SKSurface.Create(_imageInfo))
            {
                _canvas = surface.Canvas;
                _canvas.Clear(SKColors.White);
                float centerX, centerY;
                float topY;
                float bottomY;

                if (TankDefinition is TankDefinitionLy)
                {
                    // A tilted lying tank spans its diameter plus the vertical rise of its body.
                    // For example, InnerDia 1000, CentralHeight 3000 and Angle 30 give
                    // 1000+3000*0.5=2500.
                    float totalDistance = (float)(TankDefinition as TankDefinitionLy).InnerDia;
                    totalDistance += (float)((TankDefinition as TankDefinitionLy).CentralHeight *
                                 Math.Sin((TankDefinition as TankDefinitionLy).Angle * Math.PI / 180));


                    // A zero extent would divide by zero in the scale below, so nothing is drawn.
                    if (totalDistance == 0)
                        return null;
                    // The tank fills at most 90% of the container height and 80% of its width. The
                    // smaller of the two scales wins, which keeps the proportions.
                    _scale = (containerHeight * 0.9f) / totalDistance;
                    _scale = Math.Min(_scale, (containerWidth * 0.8f) / _scalableTotalW);
                }
                else
                {
                    if (_scalableTotalH == 0)
                        return null;
                    _scale = (containerHeight * 0.9f) / _scalableTotalH;
                    if (TankDefinition is TankDefinitionSegment)
                        _scale = Math.Min(_scale, (containerWidth * 0.4f) / _scalableTotalW);  // Stapelbehälter
                    else
                        _scale = Math.Min(_scale, (containerWidth * 0.8f) / _scalableTotalW);
                }
                // The center is measured in container size only, without adding containerLeft or
                // containerTop.
                centerX = containerWidth / 2;
                centerY = containerHeight / 2;

                // Origins etc for some customisation
                topY = 0;
                bottomY = 0;

                if (TankDefinition is TankDefinitionSphere)
                {
                    _height = (float)(TankDefinition as TankDefinitionSphere).InnerDia * _scale;
                    // A sphere is a single circle whose diameter is the scaled InnerDia, centered
                    // in the container.
                    _canvas.DrawCircle(containerWidth / 2, containerHeight / 2, _height / 2, _blackPen);

                    topY = centerY - _height / 2;
                    bottomY = centerY + _height / 2;
                }
                else if (TankDefinition is TankDefinitionSt || TankDefinition is TankDefinitionLy)
                {
                    TankEnd topCap, bottomCap;
                    SKPoint rectOrigin, topOrigin, topDestination, bottomOrigin, bottomDestination;
                    float rectWidth, rectHeight, capTopHeight, capBottomHeight;

                    if (TankDefinition is TankDefinitionSt)
                    {
                        // A standing vessel is a rectangle, InnerDia wide and CentralHeight tall,
                        // with the top cap drawn from its top-left to top-right corner. The bottom
                        // cap is drawn from bottom-right to bottom-left, so both clockwise arcs
                        // bulge outward.
                        _height = (float)(TankDefinition as TankDefinitionSt).InnerDia * _scale;
                        topCap = (TankDefinition as TankDefinitionSt).top;
                        bottomCap = (TankDefinition as TankDefinitionSt).bottom;
                        _centralHeight = (float)(TankDefinition as TankDefinitionSt).CentralHeight * _scale;
                        capTopHeight = (float)topCap.Height * _scale;
                        capBottomHeight = (float)bottomCap.Height * _scale;

                        rectWidth = _height;
                        rectHeight = _centralHeight;

                        topY = containerTop;
                        // The bottom bound comes from the full tank height, caps included,
                        // measured down from the container top.
                        bottomY = containerTop + (_scalableTotalH * _scale);

                        rectOrigin = new SKPoint((containerWidth - _height) / 2, topY + capTopHeight);
                        topOrigin = new SKPoint(rectOrigin.X, rectOrigin.Y);
                        topDestination = new SKPoint(rectOrigin.X + _height, rectOrigin.Y);

                        bottomOrigin = new SKPoint((containerWidth + _height) / 2, rectOrigin.Y + _centralHeight);
                        bottomDestination = new SKPoint((containerWidth - _height) / 2, bottomOrigin.Y);
                    }
                    else
                    {
                        // A lying vessel is first laid out horizontally: the body is CentralHeight
                        // wide and InnerDia tall. The top cap hangs on the right edge and the
                        // bottom cap on the left edge.
                        _height = (float)(TankDefinition as TankDefinitionLy).InnerDia * _scale;
                        topCap = (TankDefinition as TankDefinitionLy).top;
                        bottomCap = (TankDefinition as TankDefinitionLy).bottom;
                        _centralHeight = (float)(TankDefinition as TankDefinitionLy).CentralHeight * _scale;
                        capTopHeight = (float)topCap.Height * _scale;
                        capBottomHeight = (float)bottomCap.Height * _scale;

                        rectWidth = _centralHeight;
                        rectHeight = _height;

                        topY = centerY - _height / 2;
                        bottomY = topY + (_scalableTotalH * _scale);

                        // Leaves room for the left-hand (bottom) cap and centers the whole scaled
                        // width in the container.
                        rectOrigin = new SKPoint(containerLeft + capBottomHeight + (containerWidth - _scalableTotalW * _scale) / 2, topY);

                        topOrigin = new SKPoint(rectOrigin.X + _centralHeight, rectOrigin.Y);
                        topDestination = new SKPoint(topOrigin.X, topY + _height);
                        bottomOrigin = new SKPoint(rectOrigin.X, topY + _height);
                        bottomDestination = new SKPoint(bottomOrigin.X, rectOrigin.Y);

                        // Rotates the canvas about the center by the tank angle, so the caps and
                        // body drawn next come out tilted.
                        _canvas.RotateDegrees((float)(TankDefinition as TankDefinitionLy).Angle, centerX, centerY);
                        // The marker bounds use the tilted vertical extent in pixels, centered on
                        // centerY. This replaces the horizontal-layout values set above.
                        float totalHeight = _height + (float)(_scale * (TankDefinition as TankDefinitionLy).CentralHeight *
                            Math.Sin((TankDefinition as TankDefinitionLy).Angle * Math.PI / 180));
                        topY = centerY - totalHeight / 2;
                        bottomY = centerY + totalHeight / 2;
                    }

                    // Both caps and the body must be drawn while the rotation is still in effect.
                    DrawCap(topCap, topOrigin, topDestination, _blackPen, false);

                    _canvas.DrawRect(SKRect.Create(rectOrigin, new SKSize(rectWidth, rectHeight)), _blackPen);

                    DrawCap(bottomCap, bottomOrigin, bottomDestination, _blackPen, true);

                    // Rotating back by the same angle about the same pivot restores the canvas, so
                    // the markers are drawn level.
                    if (TankDefinition is TankDefinitionLy)
                        _canvas.RotateDegrees(-(float)(TankDefinition as TankDefinitionLy).Angle, centerX, centerY);
                }

                // Stapelbehälter
                else if (TankDefinition is TankDefinitionSegment)
                {
                    float h = 0;
                    int cap = 0;
                    TankDefinitionSegment tmp = TankDefinition as TankDefinitionSegment;

                    // The stack is centered vertically. textPosY is the top of the segment being
                    // drawn.
                    topY = centerY - ((_scalableTotalH / 2) * _scale);
                    float textPosY = topY;
                    bottomY = topY + (_scalableTotalH * _scale);

                    // These are the horizontal centers of the two views: the left view uses the X
                    // dimensions and the right view uses the Y dimensions. For example, container
                    // width 380 with 10 px margins gives 105 and 275.
                    float leftBorder = _spaceLeft + containerWidth / 4;
                    float rightBorder = containerWidth / 4 + containerWidth / 2 - _spaceRight;

                    // Segments are drawn in list order from the top down. Each one starts where
                    // the one before it ended.
                    foreach (TankSegment tmp2 in tmp.Items)
                    {
                        h = (float)tmp2.Height * _scale;
                        if (tmp2 is TankSegmentBox)
                        {
                            // A box shows its XWidth in the left view and its YWidth in the right
                            // view, both with the same height.
                            float tmpWidth = (float)(tmp2 as TankSegmentBox).XWidth * _scale;
                            _canvas.DrawRect(SKRect.Create(new SKPoint(-tmpWidth / 2 + leftBorder, textPosY), new SKSize(tmpWidth, h)), _blackPen);
                            tmpWidth = (float)(tmp2 as TankSegmentBox).YWidth * _scale;
                            h = (float)tmp2.Height * _scale;
                            _canvas.DrawRect(SKRect.Create(new SKPoint(-tmpWidth / 2 + rightBorder, textPosY), new SKSize(tmpWidth, h)), _blackPen);
                        }
                        else if (tmp2 is TankSegmentCylinder)
                        {
                            // A cylinder looks the same from both sides, so both views get the
                            // same diameter.
                            float tmpWidth = (float)(tmp2 as TankSegmentCylinder).Diameter * _scale;
                            _canvas.DrawRect(SKRect.Create(new SKPoint(-tmpWidth / 2 + leftBorder, textPosY), new SKSize(tmpWidth, h)), _blackPen);
                            _canvas.DrawRect(SKRect.Create(new SKPoint(-tmpWidth / 2 + rightBorder, textPosY), new SKSize(tmpWidth, h)), _blackPen);
                        }
                        else if (tmp2 is TankSegmentCone)
                        {
                            // A cone is drawn as a closed trapezoid: top diameter at textPosY and
                            // bottom diameter at textPosY+h, in both views.
                            float tmpWidthBottom = (float)(tmp2 as TankSegmentCone).DiameterBottom * _scale;
                            float tmpWidthTop = (float)(tmp2 as TankSegmentCone).DiameterTop * _scale;
                            using (SKPath path = new SKPath())
                            {
                                path.MoveTo(-tmpWidthTop / 2 + leftBorder, textPosY);
                                path.LineTo(+tmpWidthTop / 2 + leftBorder, textPosY);
                                path.LineTo(+tmpWidthBottom / 2 + leftBorder, h + textPosY);
                                path.LineTo(-tmpWidthBottom / 2 + leftBorder, h + textPosY);
                                path.LineTo(-tmpWidthTop / 2 + leftBorder, textPosY);
                                _canvas.DrawPath(path, _blackPen);
                            }
                            using (SKPath path = new SKPath())
                            {
                                path.MoveTo(-tmpWidthTop / 2 + rightBorder, textPosY);
                                path.LineTo(+tmpWidthTop / 2 + rightBorder, textPosY);
                                path.LineTo(+tmpWidthBottom / 2 + rightBorder, h + textPosY);
                                path.LineTo(-tmpWidthBottom / 2 + rightBorder, h + textPosY);
                                path.LineTo(-tmpWidthTop / 2 + rightBorder, textPosY);
                                _canvas.DrawPath(path, _blackPen);
                            }
                        }
                        else if (tmp2 is TankSegmentPyramid)
                        {
                            // A pyramid uses its X top and bottom widths in the left view and its
                            // Y widths in the right view.
                            float tmpWidthX = (float)(tmp2 as TankSegmentPyramid).XWidthBottom * _scale;
                            float tmpWidthYMin = (float)(tmp2 as TankSegmentPyramid).XWidthTop * _scale;
                            using (SKPath path = new SKPath())
                            {
                                path.MoveTo(-tmpWidthYMin / 2 + leftBorder, textPosY);
                                path.LineTo(+tmpWidthYMin / 2 + leftBorder, textPosY);
                                path.LineTo(+tmpWidthX / 2 + leftBorder, h + textPosY);
                                path.LineTo(-tmpWidthX / 2 + leftBorder, h + textPosY);
                                path.LineTo(-tmpWidthYMin / 2 + leftBorder, textPosY);
                                _canvas.DrawPath(path, _blackPen);
                            }
                            tmpWidthX = (float)(tmp2 as TankSegmentPyramid).YWidthBottom * _scale;
                            float tmpWidthYMax = (float)(tmp2 as TankSegmentPyramid).YWidthTop * _scale;
                            using (SKPath path = new SKPath())
                            {
                                path.MoveTo(-tmpWidthYMax / 2 + rightBorder, textPosY);
                                path.LineTo(+tmpWidthYMax / 2 + rightBorder, textPosY);
                                path.LineTo(+tmpWidthX / 2 + rightBorder, h + textPosY);
                                path.LineTo(-tmpWidthX / 2 + rightBorder, h + textPosY);
                                path.LineTo(-tmpWidthYMax / 2 + rightBorder, textPosY);
                                _canvas.DrawPath(path, _blackPen);
                            }
                        }
                        // Moves the drawing position down by this segment's scaled height.
                        textPosY += h;
                        cap++;
                    }
                }

                // draw 100% and 0% level markers
                if (Highlight == "adjustment")
                {
                    // The 100% level is measured down from the tank top. For example, topY 5,
                    // AbglHe_100 200 and scale 0.1 give a line at y=25.
                    float level = topY + _abgH100 * _scale;
                    // 100% marker
                    _canvas.DrawText(label100, _spaceLeft, level + (_fontHeight / 2), _blackFont);
                    // The dotted line starts after the label plus a 10 px gap and ends at the
                    // right margin.
                    _canvas.DrawLine(_spaceLeft + w100 + 10, level, containerWidth - _spaceRight, level, _grayDottedPen);

                    // 0% marker
                    level = bottomY - (_abgH0 * _scale);
                    _canvas.DrawText(label0, _spaceLeft, level + (_fontHeight / 2), _blackFont);
                    _canvas.DrawLine(_spaceLeft + w0 + 10, level, containerWidth - _spaceRight, level, _grayDottedPen);
                }

                // The snapshot is encoded as PNG at quality 100 and returned as a stream.
                return surface.Snapshot().Encode(SKEncodedImageFormat.Png, 100).AsStream();
            }
        }
        /// <summary>
        /// Adds one cap as a path from originPoint to destinationPoint, shaped by cap.Bodentyp.
        /// Sizes use _scale and drawing uses _canvas, as set by Render. isBottomCap chooses which
        /// side the cap bulges toward.
        /// </summary>
        private void DrawCap(TankEnd cap, SKPoint originPoint, SKPoint destinationPoint, SKPaint pen, bool isBottomCap)
        {
            float width = (float)cap.InnerDia * _scale;
            float height = (float)cap.Height * _scale;

            using (SKPath path = new SKPath())
            {
                switch (cap.Bodentyp)
                {
                    case TankEnd.CapType.BT_FLACH:      // capshape Flach
                    case TankEnd.CapType.BT_ELLIPTISCH: // capshape elliptisch
                    case TankEnd.CapType.BT_SPHAERISCH: // capshape sphärisch
                    case TankEnd.CapType.BT_KUGELIG:    // capshape Kugel
                        // For a lying tank, the ellipse is turned 90 degrees so that its width
                        // axis runs along the vertical body edge.
                        float angle = 0;
                        if (TankDefinition is TankDefinitionLy)
                            angle = 90;
                        // If the height is zero or the width is 1 pixel or less, the path stays
                        // empty and nothing visible is drawn.
                        if (height > 0 && width > 1)
                        {
                            path.MoveTo(originPoint.X, originPoint.Y);
                            // An elliptical arc with half the width and the full height as radii.
                            // A bottom cap takes the large arc and a top cap the small one.
                            path.ArcTo(width / 2, height,
                                       angle, isBottomCap ? SKPathArcSize.Large : SKPathArcSize.Small, SKPathDirection.Clockwise,
                                       destinationPoint.X, destinationPoint.Y);
                        }
                        break;
                    case TankEnd.CapType.BT_KONISCH: // capshape konisch
                        // The cap must be a TankEndCone here, or the `as` cast yields null and
                        // this line throws.
                        float endWidth = (float)(cap as TankEndCone).EndDia * _scale;
                        if (TankDefinition is TankDefinitionSt)
                        {
                            // A standing bottom cone starts at the right corner and goes down by
                            // its height to the end face. That face is endWidth wide and centered
                            // at originPoint.X-width/2. The path then returns to the left corner.
                            if (isBottomCap)
                            {
                                path.MoveTo(originPoint.X, originPoint.Y);
                                path.LineTo(originPoint.X - width / 2 + endWidth / 2, originPoint.Y + height);
                                path.LineTo(originPoint.X - width / 2 - endWidth / 2, originPoint.Y + height);
                                path.LineTo(destinationPoint.X, destinationPoint.Y);
                            }
                            else
                            {
                                path.MoveTo(originPoint.X, originPoint.Y);
                                path.LineTo(originPoint.X + width / 2 - endWidth / 2, originPoint.Y - height);
                                path.LineTo(originPoint.X + width / 2 + endWidth / 2, originPoint.Y - height);
                                path.LineTo(destinationPoint.X, destinationPoint.Y);
                            }
                        }
                        else
                        {
                            // For a lying tank the cone points sideways. The bottom cap extends
                            // left by its height and the top cap extends right, with the end face
                            // centered on the body axis.
                            if (isBottomCap)
                            {
                                path.MoveTo(originPoint.X, originPoint.Y);
                                path.LineTo(originPoint.X - height, originPoint.Y - width / 2 + endWidth / 2);
                                path.LineTo(originPoint.X - height, originPoint.Y - width / 2 - endWidth / 2);
                                path.LineTo(destinationPoint.X, destinationPoint.Y);
                            }
                            else
                            {
                                path.MoveTo(originPoint.X, originPoint.Y);
                                path.LineTo(originPoint.X + height, originPoint.Y + width / 2 - endWidth / 2);
                                path.LineTo(originPoint.X + height, originPoint.Y + width / 2 + endWidth / 2);
                                path.LineTo(destinationPoint.X, destinationPoint.Y);
                            }
                        }
                        break;
                    case TankEnd.CapType.BT_HALBKUGEL:   // capshape Halbkugel
                        width = (float)(cap as TankEndSpheric).InnerDia * _scale;
                        height = (float)(cap as TankEndSpheric).Height * _scale;

                        float R = (float)((cap as TankEndSpheric).R * _scale);
                        path.MoveTo(originPoint.X, originPoint.Y);
                        // A circular arc of scaled radius R joins the two body corners, using the
                        // small clockwise arc.
                        path.ArcTo(R, R, 0, SKPathArcSize.Small, SKPathDirection.Clockwise, destinationPoint.X, destinationPoint.Y);
                        break;
                    case TankEnd.CapType.BT_BLANK:   // capshape blank
                        // Draws two straight lines from the origin to the destination, dropping by
                        // the cap height on the way.
                        path.MoveTo(originPoint.X, originPoint.Y);
                        path.LineTo(destinationPoint.X, originPoint.Y + height);
                        path.LineTo(destinationPoint.X, destinationPoint.Y);
                        break;
                }
                // The path is stroked even when it is empty, which draws nothing.
                _canvas.DrawPath(path, pen);
            }
        }
    }
}
