/*
 * Draws a scaled schematic of the assigned tank definition as a custom view. When layout gives the
 * view a positive size, OnSizeAllocated stores it and invalidates, and each Draw call then
 * rebuilds the whole picture through CreateGraphic. CreateGraphic rescales fonts and margins to
 * the ratio between canvas and layout height, picks one scale that fits the tank into the space
 * inside the margins, and builds shapes for spheres, standing or tilted cylinders and stacked
 * segments. It also records the tank's top and bottom on screen, which it uses for the optional 0%
 * and 100% adjustment lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZALVAREN.EddDtmSuite.APP.CustomRenderer;
using ZALVAREN.EddDtmSuite.Runtime.Tank;

namespace ZALVAREN.EddDtmSuite.APP
{
    internal partial class TankImageGenerator : NControlView2
    {
        public TankImageGenerator()
        {
            // The platform check sets the starting font size here and the border pen width in
            // CreateGraphic.
            IsIosDevice = Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS;
            BackgroundColor = Xamarin.Forms.Color.FromRgba(200, 200, 200, 1);
            // Starts at 1 because the font size and margins below are given at ratio 1;
            // CreateGraphic later rescales them from this value.
            resolutionDeviceFactor = 1;

            // iOS starts at 8 and other platforms at 4; for example, textLengthToWidthFactor then
            // becomes 8 / 1.8 ≈ 4.44 on iOS.
            fontHeight = IsIosDevice ? 8 : 4;
            textLengthToWidthFactor = fontHeight / 1.8;
            fnt = new NGraphics.Font("ArialMT", fontHeight);
            // Margins around the drawing. CreateGraphic multiplies them by the device ratio, just
            // like the font height.
            spaceLeft = 10;
            spaceRight = 10;
            spaceTop = 5;
            spaceBottom = 5;
        }

        #region properties

        /// <summary>
        /// The tank to draw. If it is null or not Valid, CreateGraphic returns an empty graphic.
        /// </summary>
        public TankDefinitionBase TankDef { get; set; }
        /// <summary>
        /// Either the index of a segment as a string, such as "0" for the first segment, which that
        /// segment is filled orange for, or "adjustment" to draw the 0% and 100% lines.
        /// </summary>
        public string Highlight { get; set; }

        #endregion

        #region member

        private double fontHeight;
        private NGraphics.Font fnt = new NGraphics.Font();
        private double spaceLeft;
        private double spaceRight;
        private double spaceTop;
        private double spaceBottom;
        private double textLengthToWidthFactor;
        /// <summary>
        /// The ratio last applied to the font height, margins and text factor, so that the next
        /// change can rescale them relative to it.
        /// </summary>
        private double resolutionDeviceFactor;
        private bool IsIosDevice;
        private double widthPixel;
        /// <summary>
        /// Layout height from OnSizeAllocated. CreateGraphic divides the canvas height by it to get
        /// the device ratio.
        /// </summary>
        private double heightPixel;

        #endregion

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Layout can report zero or negative sizes. These are ignored so that the stored size
            // stays usable as a divisor.
            if (height <= 0 || width <= 0) return;

            widthPixel = width;
            heightPixel = height;
            Update();
        }

        /// <summary>
        /// Only requests a redraw; the picture itself is built in Draw.
        /// </summary>
        public virtual void Update()
        {
            Invalidate();
        }

        /// <summary>
        /// The graphic is rebuilt from TankDef and Highlight on every draw, so changing those
        /// properties takes effect at the next invalidate.
        /// </summary>
        public override void Draw(NGraphics.ICanvas icanvas, NGraphics.Rect rect)
        {
            var graphic = CreateGraphic(rect);
            graphic.Draw(icanvas);
        }

        public NGraphics.Graphic CreateGraphic(NGraphics.Rect rect)
        {
            var colborder = NGraphics.Colors.Black;
            var collevel = NGraphics.Colors.Orange;
            var penborder = new NGraphics.Pen(colborder, IsIosDevice ? 1 : 2);
            var lstPath = new List<NGraphics.PathOp>();
            var brushLevel = new NGraphics.SolidBrush(collevel);
            var brushDefault = new NGraphics.SolidBrush(NGraphics.Colors.White);
            var brush = brushDefault;

            // Canvas height over layout height, plus 0.5. For example, a 600-high canvas at layout
            // height 300 gives 2.5.
            var resolutionDevice = rect.Height / heightPixel + 0.5;

            // Each value is multiplied by new ratio over old ratio, so it always equals its
            // starting value times the current ratio. For example, a font height of 4 at ratio 2.5
            // becomes 10; a later ratio of 2 gives 10 * 2 / 2.5 = 8, which is 4 * 2.
            if (resolutionDeviceFactor != resolutionDevice)
            {
                fontHeight = (fontHeight * resolutionDevice) / resolutionDeviceFactor;
                spaceLeft = (spaceLeft * resolutionDevice) / resolutionDeviceFactor;
                spaceRight = (spaceRight * resolutionDevice) / resolutionDeviceFactor;
                spaceTop = (spaceTop * resolutionDevice) / resolutionDeviceFactor;
                spaceBottom = (spaceBottom * resolutionDevice) / resolutionDeviceFactor;
                textLengthToWidthFactor = (textLengthToWidthFactor * resolutionDevice) / resolutionDeviceFactor;
                fnt.Size = fontHeight;
                resolutionDeviceFactor = resolutionDevice;
            }

            // wTotal holds the canvas height and hTotal the canvas width. From these, hh is the
            // usable width and ww the usable height inside the margins.
            var wTotal = rect.Height;
            var hTotal = rect.Width;
            var xsp = spaceLeft;
            var xep = hTotal - spaceRight;
            var ysp = spaceTop;
            var yep = wTotal - spaceBottom;
            var hx = xep - xsp;
            var wx = yep - ysp;
            var hh = hx;
            var ww = wx;
            var scale = 1.0;
            // The graphic has the canvas size and is what is returned, even when the tank can't be
            // drawn.
            var g = new NGraphics.Graphic(new NGraphics.Size(hTotal, wTotal), rect);

            var tank = TankDef;
            if (tank == null || !tank.Valid)
            {
                return g;
            }

            #region calc. scale

            // A tilted cylinder needs vertical room for its diameter plus the projected length of
            // its central part. Scale is the smaller of 0.9 of the usable height over that size
            // and 0.8 of the usable width over WTotal.
            if (tank is TankDefinitionLy)
            {
                var angle180 = (tank as TankDefinitionLy).Angle;
                var diameter180 = (tank as TankDefinitionLy).InnerDia;
                diameter180 += (tank as TankDefinitionLy).CentralHeight * Math.Sin((tank as TankDefinitionLy).Angle * Math.PI/180.0);
                // A zero size would make the scale infinite, so an empty graphic is returned
                // instead.
                if (diameter180 == 0) return g;
                scale = (ww * 0.9) / diameter180;
                scale = Math.Min(scale, (hh * 0.8) / tank.WTotal);
            }
            else
            {
                if (tank.HTotal == 0) return g;
                if (tank is TankDefinitionSegment)
                {
                    scale = (ww * 0.9) / tank.HTotal;
                    scale = Math.Min(scale, (hh * 0.4) / tank.WTotal);
                }
                else
                {
                    // Example: with usable width 180, usable height 390, HTotal 1000 and WTotal
                    // 500, scale = min(390 * 0.8 / 1000, 180 * 0.8 / 500) = min(0.312, 0.288) =
                    // 0.288.
                    scale = (ww * 0.8) / tank.HTotal;
                    scale = Math.Min(scale, (hh * 0.8) / tank.WTotal);
                }
            }

            #endregion

            // xm is the vertical center of the usable area. yStart and yEnd collect the drawn top
            // and bottom of the tank, which the adjustment lines use.
            var xm = ww / 2;
            var yStart = 0.0;
            var yEnd = 0.0;

            var gtank = new NGraphics.Group();
            if (tank is TankDefinitionSphere)
            {
                // The sphere is centered in the usable area, and its top and bottom are xm ∓ d/2.
                var d = (tank as TankDefinitionSphere).InnerDia * scale;
                var sphere = new NGraphics.Ellipse(new NGraphics.Point(hh / 2 - d / 2, ww / 2 - d / 2), new NGraphics.Size(d), penborder, NGraphics.Brushes.White);
                gtank.Children.Add(sphere);
                yStart = xm - d / 2;
                yEnd = xm + d / 2;
            }

            if (tank is TankDefinitionSt || tank is TankDefinitionLy)
            {
                TankEnd ctop;
                TankEnd cbottom;
                double dc;
                double centralHeight;
                if (tank is TankDefinitionSt)
                {
                    dc = (tank as TankDefinitionSt).InnerDia * scale;
                    ctop = (tank as TankDefinitionSt).top;
                    cbottom = (tank as TankDefinitionSt).bottom;
                    centralHeight = (tank as TankDefinitionSt).CentralHeight * scale;
                }
                else
                {
                    dc = (tank as TankDefinitionLy).InnerDia * scale;
                    ctop = (tank as TankDefinitionLy).top;
                    cbottom = (tank as TankDefinitionLy).bottom;
                    centralHeight = (tank as TankDefinitionLy).CentralHeight * scale;
                }

                // getCap gets heightCapTop by ref. Its value after the call sets the tank's top
                // edge when the tank is standing.
                var heightCapTop = 0.0;        
                var gTop = getCap(ctop, ref heightCapTop, scale, penborder, lstPath);
                // The parts are built around the origin. The top cap sits half the central height
                // above it, and the central rectangle is centered on it.
                gTop.Transform = NGraphics.Transform.Translate(0, -centralHeight / 2);

                var gcenter = new NGraphics.Group();
                gcenter.Children.Add(new NGraphics.Rectangle(new NGraphics.Rect(-dc / 2, -centralHeight / 2, dc, centralHeight), penborder));

                var heightCapBottom = 0.0;
                var gBottom = getCap(cbottom, ref heightCapBottom, scale, penborder, lstPath);
                // The bottom cap reuses the cap shape, mirrored vertically by Scale(1, -1) and
                // moved half the central height downward.
                gBottom.Transform = NGraphics.Transform.Translate(0, centralHeight / 2) * NGraphics.Transform.Scale(1, -1);

                var gall = new NGraphics.Group();
                gall.Children.Add(gTop);
                gall.Children.Add(gcenter);
                gall.Children.Add(gBottom);

                if (tank is TankDefinitionLy)
                {
                    double angle = (float)(tank as TankDefinitionLy).Angle;
                    // The whole tank is turned by 90 degrees plus its angle around the center of
                    // the drawing. At angle 0 it lies horizontally.
                    gall.Transform = NGraphics.Transform.Translate(hh / 2, xm) * NGraphics.Transform.Rotate(90 + angle);
                    var diameter = dc;
                    // The vertical extent is the diameter plus scale times the central height
                    // times sin(angle). At angle 0 this is just the diameter.
                    diameter += scale * (tank as TankDefinitionLy).CentralHeight * Math.Sin((tank as TankDefinitionLy).Angle * Math.PI / 180.0);
                    yStart = xm - diameter / 2;
                    yEnd = xm + diameter / 2;
                }
                else
                {
                    gall.Transform = NGraphics.Transform.Translate(hh / 2, xm);
                    // The top is the center minus half the central part and the top cap. The
                    // bottom follows from the tank's full height HTotal.
                    yStart = xm - ((centralHeight / 2 + heightCapTop));
                    yEnd = yStart + (tank.HTotal * scale);
                }

                gtank.Children.Add(gall);
            }

            if (tank is TankDefinitionSegment)
            {
                var heightCap = 0.0;
                var yOffset = 0.0;
                int i = 0;
                
                var tSegment = (tank as TankDefinitionSegment);
                // Segment coordinates are cut to whole units. The stack is centered vertically
                // around xm.
                yStart = xm - (int)((tank.HTotal / 2) * scale);
                yEnd = yStart + (int)(tank.HTotal * scale);

                var gsegmentBoxLeft = new NGraphics.Group();
                var gsegmentBoxRight = new NGraphics.Group();
                // Segments are stacked from top to bottom, and each one is moved down by yOffset.
                // The left group draws the X widths and the right group the Y widths. Cylinders
                // and cones look the same in both groups.
                foreach (var item in tSegment.Items)
                {
                    // The item's position in Items is compared with Highlight, so "2" fills the
                    // third segment orange.
                    brush = Highlight == i.ToString() ? brushLevel : brushDefault;

                    if (item is TankSegmentBox)
                    {
                        int w = (int)((item as TankSegmentBox).XWidth * scale);
                        heightCap = (int)(item.Height * scale);
                        gsegmentBoxLeft.Children.Add(new NGraphics.Rectangle(new NGraphics.Point(-w / 2, 0), new NGraphics.Size(w, heightCap), penborder, brush)
                        { Transform = NGraphics.Transform.Translate(0, yOffset) });
                        w = (int)((item as TankSegmentBox).YWidth * scale);
                        heightCap = (int)(item.Height * scale);
                        gsegmentBoxRight.Children.Add(new NGraphics.Rectangle(new NGraphics.Point(-w / 2, 0), new NGraphics.Size(w, heightCap), penborder, brush)
                        { Transform = NGraphics.Transform.Translate(0, yOffset) });
                    }

                    if (item is TankSegmentCylinder)
                    {
                        var d = (int)((item as TankSegmentCylinder).Diameter * scale);
                        heightCap = (int)(item.Height * scale);
                        gsegmentBoxLeft.Children.Add(new NGraphics.Rectangle(new NGraphics.Point(-d / 2, 0), new NGraphics.Size(d, heightCap), penborder, brush)
                        { Transform = NGraphics.Transform.Translate(0, yOffset) });
                        gsegmentBoxRight.Children.Add(new NGraphics.Rectangle(new NGraphics.Point(-d / 2, 0), new NGraphics.Size(d, heightCap), penborder, brush)
                        { Transform = NGraphics.Transform.Translate(0, yOffset) });
                    }

                    if (item is TankSegmentCone)
                    {
                        int lwt = (int)((item as TankSegmentCone).DiameterBottom * scale);
                        int lwb = (int)((item as TankSegmentCone).DiameterTop * scale);
                        heightCap = (int)(item.Height * scale);
                        // The top edge uses DiameterTop and the bottom edge at heightCap uses
                        // DiameterBottom, which gives a closed trapezoid centered on x = 0.
                        lstPath.Add(new NGraphics.MoveTo(-lwb / 2, 0));
                        lstPath.Add(new NGraphics.LineTo(lwb / 2, 0));
                        lstPath.Add(new NGraphics.LineTo(lwt / 2, heightCap));
                        lstPath.Add(new NGraphics.LineTo(-lwt / 2, heightCap));
                        lstPath.Add(new NGraphics.LineTo(-lwb / 2, 0));
                        gsegmentBoxLeft.Children.Add(new NGraphics.Path(lstPath,penborder,brush) { Transform = NGraphics.Transform.Translate(0, yOffset) });
                        gsegmentBoxRight.Children.Add(new NGraphics.Path(lstPath,penborder,brush) { Transform = NGraphics.Transform.Translate(0, yOffset) });
                        // lstPath is shared with getCap and the adjustment lines, so it is emptied
                        // after each shape.
                        lstPath.Clear();
                    }

                    if (item is TankSegmentPyramid)
                    {
                        int lwt = (int)((item as TankSegmentPyramid).XWidthBottom * scale);
                        int lwb = (int)((item as TankSegmentPyramid).XWidthTop * scale);
                        heightCap = (int)(item.Height * scale);
                        lstPath.Add(new NGraphics.MoveTo(-lwb / 2, 0));
                        lstPath.Add(new NGraphics.LineTo(lwb / 2, 0));
                        lstPath.Add(new NGraphics.LineTo(lwt / 2, heightCap));
                        lstPath.Add(new NGraphics.LineTo(-lwt / 2, heightCap));
                        lstPath.Add(new NGraphics.LineTo(-lwb / 2, 0));
                        gsegmentBoxLeft.Children.Add(new NGraphics.Path(lstPath, penborder,brush) { Transform = NGraphics.Transform.Translate(0, yOffset) });
                        lstPath.Clear();
                        
                        lwt = (int)((item as TankSegmentPyramid).YWidthBottom * scale);
                        lwb = (int)((item as TankSegmentPyramid).YWidthTop * scale);
                        heightCap = (int)(item.Height * scale);
                        lstPath.Add(new NGraphics.MoveTo(-lwb / 2, 0));
                        lstPath.Add(new NGraphics.LineTo(lwb / 2, 0));
                        lstPath.Add(new NGraphics.LineTo(lwt / 2, heightCap));
                        lstPath.Add(new NGraphics.LineTo(-lwt / 2, heightCap));
                        lstPath.Add(new NGraphics.LineTo(-lwb / 2, 0));
                        gsegmentBoxRight.Children.Add(new NGraphics.Path(lstPath, penborder, brush) { Transform = NGraphics.Transform.Translate(0, yOffset) });
                        lstPath.Clear();
                    }

                    // The next segment starts below this one's scaled height.
                    yOffset += heightCap;
                    i++;
                }

                // The two views are centered at a quarter and three quarters of the usable width.
                // For example, with a width of 180 they sit at 45 and 135.
                gsegmentBoxLeft.Transform = NGraphics.Transform.Translate(hh / 4, yStart);
                gsegmentBoxRight.Transform = NGraphics.Transform.Translate(hh / 4 + hh / 2, yStart);
                gtank.Children.Add(gsegmentBoxRight);
                gtank.Children.Add(gsegmentBoxLeft); 
            }

            if (Highlight == "adjustment")
            {
                var brushFont = new NGraphics.SolidBrush(NGraphics.Colors.Black);
                var colGrid = NGraphics.Colors.LightGray;
                var penGrid = new NGraphics.Pen(colGrid, 1);
                var penFont = new NGraphics.Font("ArialMT", fontHeight);

                // The 100% line is measured down from the tank's top by AbglHe_100, and the 0%
                // line up from its bottom by AbglHe_0. Both lines run from x = 10 to the usable
                // width minus 10.
                var y = yStart + tank.AbglHe_100 * scale;
                var pstart = new NGraphics.Point(10, y);
                var pend = new NGraphics.Point(hh - 10, y);
                lstPath.Add(new NGraphics.MoveTo(pstart));
                lstPath.Add(new NGraphics.LineTo(pend));
                // The labels are moved left by spaceLeft, so they start at the canvas edge once
                // gtank is offset by the margins.
                gtank.Children.Add(new NGraphics.Text("100%", new NGraphics.Rect(), penFont, NGraphics.TextAlignment.Left, penGrid, brushFont) { Transform = NGraphics.Transform.Translate(-spaceLeft, y) });

                y = yEnd - tank.AbglHe_0 * scale;
                pstart = new NGraphics.Point(10, y);
                pend = new NGraphics.Point(hh - 10, y);
                lstPath.Add(new NGraphics.MoveTo(pstart));
                lstPath.Add(new NGraphics.LineTo(pend));
                // Both line segments go into one path and are added together after the second
                // segment.
                gtank.Children.Add(new NGraphics.Path(lstPath, penGrid));
                lstPath.Clear();
                gtank.Children.Add(new NGraphics.Text("0%", new NGraphics.Rect(), penFont, NGraphics.TextAlignment.Left, penGrid, brushFont) { Transform = NGraphics.Transform.Translate(-spaceLeft, y) });
            }

            // Everything above was placed relative to the usable area, so the margins are added
            // here as a single offset.
            gtank.Transform = NGraphics.Transform.Translate(xsp, ysp);

            g.Children.Add(gtank);

            return g;
        }
    }
}
