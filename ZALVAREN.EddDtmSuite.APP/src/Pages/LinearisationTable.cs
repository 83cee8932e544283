/*
 * Renders a linearisation chart as an NGraphics image and holds the data it draws.
 * LinTabControlViewModel carries the axis ranges, axis texts, blank-out bounds, selected index and
 * two point lists; LinTabControlDraw reads them on each redraw, where Update invalidates the view
 * and Draw calls CreateGraphic to build a fresh Graphic. CreateGraphic maps data values to pixels
 * inside a plot rectangle framed by font-derived margins. It layers background, blank-out bands,
 * grid, curve, a white margin mask, axes and the selection marker in that order, and asks
 * DrawAxieAndGridIntern for each axis with its ticks and grid lines. Margins and font are rescaled
 * whenever the drawing rectangle implies a new whole resolution factor.
 */
using NGraphics;
using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.APP.CustomRenderer;
using Xamarin.Forms;
using Point = NGraphics.Point;
using Size = NGraphics.Size;
using Rectangle = NGraphics.Rectangle;
using Brush = NGraphics.Brush;
using Rect = NGraphics.Rect;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
	public class LinTabControlDraw : NControlView2
	{
		bool IsIosDevice;
		bool IsPhone;
		NGraphics.Color kosColor;
		NGraphics.Color gridColor;
		NGraphics.Color curveColor;
		Pen kosPen;
		Pen gridPen;
		Pen curvePen;
		Brush kosBrush;
		Brush gridBrush;
		Brush curveBrush;

		const double fontSizePts = 12;

		/// <summary>
		/// Font size in drawing units, fontSizePts times resolutionDeviceFactor as set by
		/// CalcSizes; it also drives all four margins.
		/// </summary>
		double fontHeight;
		NGraphics.Font fnt = new NGraphics.Font();

		LinTabControlViewModel vm;

		double spaceLeft;
		double spaceRight;
		double spaceTop;
		double spaceBottom;
		double textLEngthToWidthFactor;
		/// <summary>
		/// Rounded ratio of the drawing rectangle's height to heightPixel; starts at 1 and also
		/// scales tick lengths and point markers.
		/// </summary>
		int resolutionDeviceFactor;

		double widthPixel;
		double heightPixel;

		bool showAxisLabels = true;

		public LinTabControlDraw(LinTabControlViewModel vm)
		{
			this.vm = vm;

			IsIosDevice = Xamarin.Forms.Device.RuntimePlatform == "iOS";
			IsPhone = !(Device.Idiom == TargetIdiom.Tablet || Device.Idiom == TargetIdiom.Desktop);
			
			// Copied once here, so later changes to vm.ShowAxisLabels do not reach an existing
			// control.
			showAxisLabels = vm.ShowAxisLabels;
			
			BackgroundColor = Xamarin.Forms.Color.FromRgba(255, 255, 255, 1);

			kosColor = NGraphics.Colors.Black;
			gridColor = NGraphics.Colors.LightGray;
			curveColor = NGraphics.Colors.Red;
			kosPen = new NGraphics.Pen(kosColor, 1);
			gridPen = new NGraphics.Pen(gridColor, 1);
			curvePen = new NGraphics.Pen(curveColor, 1);


			kosBrush = new SolidBrush(kosColor);
			gridBrush = new SolidBrush(gridColor);
			curveBrush = new SolidBrush(curveColor);

			resolutionDeviceFactor = 1;

			fontHeight = fontSizePts;
			fnt = new NGraphics.Font("ArialMT", fontHeight);
			CalcSizes(resolutionDeviceFactor);
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			// Non-positive sizes are skipped so heightPixel keeps the last real height, which
			// CreateGraphic divides by.
			if (height > 0 && width > 0)
			{
				widthPixel = width;
				heightPixel = height;
				Update();
			}

		}

		/// <summary>
		/// Only invalidates; drawing happens in Draw on the next render pass, reading the view
		/// model afresh.
		/// </summary>
		public virtual void Update() { Invalidate(); }

		public override void Draw(NGraphics.ICanvas icanvas, NGraphics.Rect rect)
		{
			var bild = CreateGraphic(rect);
			bild.Draw(icanvas);
		}
		/// <summary>
		/// With factor 1: fontHeight 12, left 60, right 12*3+15 = 51, top 34, bottom 39; with
		/// factor 2 the font becomes 24 but margins 120, 87, 58, 63, since the added constants do
		/// not scale.
		/// </summary>
		void CalcSizes(double vmResolutionDeviceFactor)
		{
			fontHeight = fontSizePts * vmResolutionDeviceFactor;
			fnt.Size = fontHeight;
			textLEngthToWidthFactor = fontHeight;

			spaceLeft = 5 * textLEngthToWidthFactor;

			spaceRight = fontHeight * 3 + 15;
			spaceTop = fontHeight * 2 + 10;
			spaceBottom = fontHeight * 2 + 15;
		}
		/// <summary>
		/// Create a NGraphics image
		/// </summary>
		/// <param name="rect">Pixel size </param>
		public NGraphics.Graphic CreateGraphic(NGraphics.Rect rect)
		{
			// Adding 0.5 before the cast rounds to nearest: rect height 400 with heightPixel 260
			// gives (int)(1.54+0.5) = 2.
			int actResolutionDeviceFactor = (int)(rect.Height / heightPixel + 0.5); // Rundung
			if (resolutionDeviceFactor != actResolutionDeviceFactor)
			{
				CalcSizes(actResolutionDeviceFactor);
				resolutionDeviceFactor = actResolutionDeviceFactor;
			}

			double graphHeight = rect.Height;
			double graphWidth = rect.Width;

			double AxieLeftStartXPos = spaceLeft;
			double AxieRightEndXPos = graphWidth - spaceRight;
			double AxieTopStartYPos = spaceTop;
			double AxieBottomEndYPos = graphHeight - spaceBottom;

			double CurveWidth = AxieRightEndXPos - AxieLeftStartXPos;
			double CurveHeight = AxieBottomEndYPos - AxieTopStartYPos;

			// For a 200-wide view at factor 1 the width 200-51-60 = 89 is raised to 100, so the
			// plot then runs past the right margin.
			if (CurveWidth < 100)
				CurveWidth = 100;
			if (CurveHeight < 100)
				CurveHeight = 100;

			double posStartX = vm.StartX;
			double posEndX = vm.EndX;
			double posStartY = vm.StartY;
			double posEndY = vm.EndY;
			String textX = vm.TextX;
			String textY = vm.TextY;
			bool drawGrid = vm.DrawGrid;
			System.Collections.ObjectModel.ObservableCollection<NGraphics.Point> regressionCurve = vm.RegressionCurve;
			System.Collections.ObjectModel.ObservableCollection<NGraphics.Point> linearizationPoints = vm.LinearizationPoints;


			NGraphics.Rect graphRect = new NGraphics.Rect(AxieLeftStartXPos, AxieTopStartYPos, CurveWidth, CurveHeight);

			var graph = new NGraphics.Graphic(new NGraphics.Size(graphWidth, graphHeight), rect);

			NGraphics.Group curveGroup = new NGraphics.Group();

			List<PathOp> ops = new List<PathOp>();

			bool firstPoint = true;

			double X;
			double Y;

			//For markup lines
			Group axeGrid = new Group();
			graph.Children.Add(new Rectangle(new NGraphics.Rect(0, 0, graphWidth, graphHeight), Pens.White, Brushes.White));

			// Units-to-pixels scales: StartX 0, EndX 20 over a 200-wide plot gives 10, so x = 5
			// lands 50 units right of the plot's left edge.
			double resolutionWidthFactor = CurveWidth / (posEndX - posStartX);
			double resolutionHeightFactor = CurveHeight / (posEndY - posStartY);

			// Each band fills from the view's edge to the mapped bound, or from it onward, in
			// BlankOutRangeColor; the margin mask drawn later covers the parts outside the plot.
			if (vm.LeftBlankOutRange != null)
			{
				NGraphics.Color color = new NGraphics.Color(vm.BlankOutRangeColor);
				Pen pen = new Pen(color);
				SolidBrush brush = new SolidBrush(color);

				double d = AxieLeftStartXPos + ((double)vm.LeftBlankOutRange - posStartX) * resolutionWidthFactor;
				graph.Children.Add(new Rectangle(new NGraphics.Rect(0, 0, d, graphHeight), pen, brush));
			}
			if (vm.RightBlankOutRange != null)
			{
				NGraphics.Color color = new NGraphics.Color(vm.BlankOutRangeColor);
				Pen pen = new Pen(color);
				SolidBrush brush = new SolidBrush(color);

				double d = AxieLeftStartXPos + ((double)vm.RightBlankOutRange - posStartX) * resolutionWidthFactor;
				graph.Children.Add(new Rectangle(new NGraphics.Rect(d, 0, graphWidth, graphHeight), pen, brush));
			}

			// Grid groups go straight onto the graph so the curve draws over them, while the axes
			// collect in axeGrid and are added after the mask so the mask cannot hide their
			// labels.
			axeGrid.Children.Add(DrawAxieAndGrid(posStartX, posEndX, graphRect, AxieTypes.X, textX, out Group gridg));
			graph.Children.Add(gridg);

			axeGrid.Children.Add(DrawAxieAndGrid(posStartY, posEndY, graphRect, AxieTypes.Y, textY, out gridg));
			graph.Children.Add(gridg);

			//for curve

			firstPoint = true;
			Point firstPoint2 = new Point();
			bool startPointPending = false;
			// Points are mapped relative to the plot's top-left corner, with Y flipped so StartY
			// sits at the bottom; the group transform shifts them into place.
			foreach (Point point in regressionCurve)
			{
				if (double.IsInfinity(point.X) || Double.IsInfinity(point.Y))
					continue;

				X = (point.X - posStartX) * resolutionWidthFactor;
				Y = CurveHeight - (point.Y - posStartY) * resolutionHeightFactor;
				// The first point, and any point left of the plot, is only remembered; the last
				// such point becomes the MoveTo once a visible point arrives, so the line enters
				// from the left edge. With fewer than two usable points the path stays empty.
				if (firstPoint || X < 0)
				{
					firstPoint2.X = X;
					firstPoint2.Y = Y;
					startPointPending = true;
					firstPoint = false;
					continue;
				}
				if (Double.IsInfinity(point.X) || Double.IsInfinity(point.Y))
					break;
				if (startPointPending)
				{
					startPointPending = false;
					ops.Add(new MoveTo(firstPoint2));
				}
				ops.Add(new LineTo(X, Y));
				// The first segment reaching past the right edge is still drawn, then the loop
				// stops and later points are ignored whatever their X.
				if (X > CurveWidth)
					break;
			}

			curveGroup.Children.Add(new Path(ops, curvePen));
			ops.Clear();

			// A 5-unit tolerance beyond each edge keeps markers on the border partly visible; the
			// first point past the right tolerance ends the loop.
			foreach (Point point in linearizationPoints)
			{
				if (double.IsInfinity(point.X) || Double.IsInfinity(point.Y))
					continue;
				X = (point.X - posStartX) * resolutionWidthFactor;
				Y = CurveHeight - (point.Y - posStartY) * resolutionHeightFactor;
				if (X > CurveWidth + 5)
					break;
				if (X < -5)
					continue;
				// Side 5*factor, offset 2*factor, so at factor 1 a point at (50, 80) gives the
				// square from (48, 78) to (53, 83).
				curveGroup.Children.Add(new Rectangle(new NGraphics.Rect(X - 2 * resolutionDeviceFactor, Y - 2 * resolutionDeviceFactor, 5 * resolutionDeviceFactor, 5 * resolutionDeviceFactor), curvePen, curveBrush));
			}

			curveGroup.Transform = Transform.Translate(AxieLeftStartXPos, AxieTopStartYPos);
			graph.Children.Add(curveGroup);

			// White rectangles over the four margins hide curve segments and bands outside the
			// plot; the fifth has no brush and only draws the light gray frame.
			Group mask = new Group();
			mask.Children.Add(new Rectangle(new NGraphics.Rect(0, 0, AxieLeftStartXPos, graphHeight), Pens.White, Brushes.White));
			mask.Children.Add(new Rectangle(new NGraphics.Rect(AxieRightEndXPos, 0, graphWidth - AxieRightEndXPos, graphHeight), Pens.White, Brushes.White));
			mask.Children.Add(new Rectangle(new NGraphics.Rect(AxieLeftStartXPos, 0, AxieRightEndXPos - AxieLeftStartXPos, AxieTopStartYPos), Pens.White, Brushes.White));
			mask.Children.Add(new Rectangle(new NGraphics.Rect(AxieLeftStartXPos, AxieBottomEndYPos, AxieRightEndXPos - AxieLeftStartXPos, graphHeight - AxieBottomEndYPos), Pens.White, Brushes.White));
			mask.Children.Add(new Rectangle(new NGraphics.Rect(AxieLeftStartXPos, AxieTopStartYPos, CurveWidth, CurveHeight), gridPen, null));
			graph.Children.Add(mask);
			graph.Children.Add(axeGrid);

			//Marker
			if (vm.SelectedPoint != null)
			{
				// SelectedPoint indexes RegressionCurve, not LinearizationPoints; an index at or
				// past its count draws no marker.
				int pos = (int)vm.SelectedPoint;
				if (pos < regressionCurve.Count)
				{
					Point selectedPoint = regressionCurve[pos];
					ops = new List<PathOp>();

					NGraphics.Color Ecolor = new NGraphics.Color("#0000FF");
					Pen Epen = new Pen(Ecolor, 1);
					SolidBrush Ebrush = new SolidBrush(Ecolor);

					// The marker goes straight onto the graph, not into curveGroup, so the margins
					// are added to the coordinates here.
					X = AxieLeftStartXPos + (selectedPoint.X - posStartX) * resolutionWidthFactor;
					Y = AxieTopStartYPos + CurveHeight - (selectedPoint.Y - posStartY) * resolutionHeightFactor;

					ops.Add(new MoveTo(X, 0));
					ops.Add(new LineTo(X, graphHeight - spaceBottom / 2));
					graph.Children.Add(new Path(ops, Epen, Ebrush));

					graph.Children.Add(new Ellipse(new NGraphics.Point(X - 5 , Y - 5), new Size(10), curvePen, curveBrush));
				}
			}

			return graph;
		}

		enum AxieTypes { X, Y,Y2};

		Group DrawAxie(double graphStartValue, double graphEndValue, Rect GraphRect, AxieTypes AxieType, string AxieText)
		{
			return DrawAxieAndGridIntern(graphStartValue, graphEndValue, GraphRect, AxieType, AxieText, false, out Group grid);
		}
		Group DrawAxieAndGrid(double graphStartValue, double graphEndValue, Rect GraphRect, AxieTypes AxieType, string AxieText, out Group Grid)
		{
			return DrawAxieAndGridIntern(graphStartValue, graphEndValue, GraphRect, AxieType, AxieText, true, out Grid);
		}
		/// <summary>
		/// Returns axis line, arrowhead, ticks and labels in one group and puts grid lines in Grid,
		/// which stays empty when WithGrid is false.
		/// </summary>
		Group DrawAxieAndGridIntern(double graphStartValue, double graphEndValue, Rect GraphRect, AxieTypes AxieType, string AxieText, bool WithGrid, out Group Grid)
		{
			Group ergebnis = new Group();
			Grid = new Group();

			// Y and Y2 both use the plot height as the axis length.
			double GraphLength = AxieType == AxieTypes.X ? GraphRect.Width : GraphRect.Height;

			int intStep1 = 1;
			String stringformat = "0";
			// CalcStep receives the value span, the axis length and 1.5 font heights as minimum
			// spacing, and returns the tick step and label format.
			double stepX = CurveControlHelper.CalcStep(graphEndValue - graphStartValue, GraphLength, fontHeight * 1.5, out stringformat);
			int scaleFactor = 1;
			// Finds a power of ten making the step an integer of at least 1: step 0.5 gives
			// scaleFactor 10 and intStep1 5. A non-positive step leaves both at 1.
			if (stepX > 0)
			{
				intStep1 = (int)(stepX * scaleFactor);
				while (intStep1 < 1)
				{
					scaleFactor = scaleFactor * 10;
					intStep1 = (int)(stepX * scaleFactor);
				}
			}
			// Rounds the first tick up to a step multiple in scaled units: start 0.13 gives
			// ceiling 2, remainder 2, start 5, first tick 0.5; start -0.73 gives -7, remainder -2,
			// start -5, first tick -0.5.
			double graphStartValueGlobale = Math.Ceiling(graphStartValue * scaleFactor);
			double start = graphStartValueGlobale;
			int val = (int)start % intStep1;
			if (val > 0) start = start + intStep1 - (int)start % intStep1;
			else if (val < 0) start = start - (int)start % intStep1;
			start = start / scaleFactor;
			List<PathOp> ops = new List<PathOp>();
			List<PathOp> gridOps = new List<PathOp>();

			// Arrowhead length and half-width in drawing units; unlike the ticks they do not scale
			// with the factor.
			int lineLength = 15;
			int pointLength = 5;


			switch (AxieType)
			{
				case AxieTypes.X:
					// With tick labels on, the axis text is rotated -90 degrees into the right
					// margin; with them off it sits right-aligned below the axis end.
					if (AxieText != null)
					{
						if(showAxisLabels)
							ergebnis.Children.Add(new NGraphics.Text(AxieText, default, fnt, NGraphics.TextAlignment.Left, kosPen, kosBrush) { 
								Transform = Transform.Translate(GraphRect.Right + 10 * resolutionDeviceFactor + fontHeight, GraphRect.Bottom + spaceBottom) * Transform.Rotate(-90) });
						else
							ergebnis.Children.Add(new NGraphics.Text(AxieText, default, fnt, NGraphics.TextAlignment.Right, kosPen, kosBrush) { Transform = Transform.Translate(GraphRect.Right + 10 * resolutionDeviceFactor + fontHeight, GraphRect.Bottom + fontHeight + 10 * resolutionDeviceFactor) });
					}
					// Axis along the bottom, then a closed triangle at the right end (down, out to
					// the tip, up, back), filled by kosBrush via the shared Path.
					ops.Add(new MoveTo(GraphRect.Left, GraphRect.Bottom));
					ops.Add(new LineTo(GraphRect.Right, GraphRect.Bottom));
					ops.Add(new LineTo(GraphRect.Right, GraphRect.Bottom + pointLength));
					ops.Add(new LineTo(GraphRect.Right + lineLength, GraphRect.Bottom));
					ops.Add(new LineTo(GraphRect.Right, GraphRect.Bottom - pointLength));
					ops.Add(new LineTo(GraphRect.Right, GraphRect.Bottom));

					break;
				case AxieTypes.Y:
					if (AxieText != null)
						ergebnis.Children.Add(new NGraphics.Text(AxieText, default, fnt, NGraphics.TextAlignment.Right, kosPen, kosBrush) {
							Transform = Transform.Translate(GraphRect.Left - 10 * resolutionDeviceFactor, GraphRect.Top - 10 * resolutionDeviceFactor) });

					ops.Add(new MoveTo(GraphRect.Left, GraphRect.Bottom));
					ops.Add(new LineTo(GraphRect.Left, GraphRect.Top));
					ops.Add(new LineTo(GraphRect.Left + pointLength, GraphRect.Top));
					ops.Add(new LineTo(GraphRect.Left, GraphRect.Top - lineLength));
					ops.Add(new LineTo(GraphRect.Left - pointLength, GraphRect.Top));
					ops.Add(new LineTo(GraphRect.Left, GraphRect.Top));

					break;

				case AxieTypes.Y2:
					if (AxieText != null && showAxisLabels)
						ergebnis.Children.Add(new NGraphics.Text(AxieText, default, fnt, NGraphics.TextAlignment.Left, kosPen, kosBrush)
						{
							Transform = Transform.Translate(GraphRect.Right + 10 * resolutionDeviceFactor, GraphRect.Top - 10 * resolutionDeviceFactor)
						});

					ops.Add(new MoveTo(GraphRect.Right, GraphRect.Bottom));
					ops.Add(new LineTo(GraphRect.Right, GraphRect.Top));
					break;
			}

			//for markup lines
			while (start <= graphEndValue)
			{
				// Offset of the tick along the axis: range 0..20 over 200 units puts tick 5 at 50.
				float GraphPos = (float)((start - graphStartValue) / ((graphEndValue - graphStartValue) / GraphLength));

				switch (AxieType)
				{
					case AxieTypes.X:
						// Ticks and numbers appear only when labels are shown; grid lines are
						// collected in every case.
						if (showAxisLabels)
						{
							ops.Add(new MoveTo(GraphRect.Left + GraphPos, GraphRect.Bottom));
							ops.Add(new LineTo(GraphRect.Left + GraphPos, GraphRect.Bottom + 5 * resolutionDeviceFactor));

							ergebnis.Children.Add(new NGraphics.Text(start.ToString(stringformat), default, fnt, NGraphics.TextAlignment.Center, kosPen, kosBrush) {
								Transform = Transform.Translate(GraphRect.Left + GraphPos, GraphRect.Bottom + 1.5 * fontHeight + 10) * Transform.Rotate(-30)
							});
						}
						gridOps.Add(new MoveTo(GraphRect.Left + GraphPos, GraphRect.Top));
						gridOps.Add(new LineTo(GraphRect.Left + GraphPos, GraphRect.Bottom));
						break;
					case AxieTypes.Y:
						if (showAxisLabels)
						{
							ops.Add(new MoveTo(GraphRect.Left, GraphRect.Bottom - GraphPos));
							ops.Add(new LineTo(GraphRect.Left - 5 * resolutionDeviceFactor, GraphRect.Bottom - GraphPos));

							ergebnis.Children.Add(new NGraphics.Text(start.ToString(stringformat), default, fnt, NGraphics.TextAlignment.Right, kosPen, kosBrush) { Transform = Transform.Translate(GraphRect.Left - 10, GraphRect.Bottom - GraphPos + fontHeight / 2) });
						}
						gridOps.Add(new MoveTo(GraphRect.Left, GraphRect.Bottom - GraphPos));
						gridOps.Add(new LineTo(GraphRect.Right, GraphRect.Bottom - GraphPos));
						break;

					case AxieTypes.Y2:
						if (showAxisLabels)
						{
							ops.Add(new MoveTo(GraphRect.Right, GraphRect.Bottom - GraphPos));
							ops.Add(new LineTo(GraphRect.Right + 5 * resolutionDeviceFactor, GraphRect.Bottom - GraphPos));

							ergebnis.Children.Add(new NGraphics.Text(start.ToString(stringformat), default, fnt, NGraphics.TextAlignment.Left, kosPen, kosBrush)
							{
								Transform = Transform.Translate(GraphRect.Right + 10, GraphRect.Bottom - GraphPos + fontHeight / 2)
							});
						}
						gridOps.Add(new MoveTo(GraphRect.Left, GraphRect.Bottom - GraphPos));
						gridOps.Add(new LineTo(GraphRect.Right, GraphRect.Bottom - GraphPos));
						break;
				}
				// Stepping uses the unrounded stepX, so ticks keep stepX spacing from the rounded
				// first tick.
				start = start + stepX;
			}
			ergebnis.Children.Add(new Path(ops, kosPen, kosBrush));

			if (WithGrid)
			{
				Grid.Children.Add(new Path(gridOps, gridPen, gridBrush));
			}
			ops.Clear();
			gridOps.Clear();

			return ergebnis;

		}
	}
	public class LinTabControlViewModel
	{
		public System.Action ViewAreaChanged = null;
		public void SendViewAreaChanged()
		{ if (ViewAreaChanged != null) ViewAreaChanged(); }
		public LinTabControlViewModel()
		{
			RegressionCurve = new System.Collections.ObjectModel.ObservableCollection<NGraphics.Point>();
			LinearizationPoints = new System.Collections.ObjectModel.ObservableCollection<NGraphics.Point>();

			ShowAxisLabels = true;
		}

		public double StartX { get; set; }
		public double EndX { get; set; }
		public double StartY { get; set; }
		public double EndY { get; set; }

		public string TextX { get; set; }
		public string TextY { get; set; }
		public bool DrawGrid { get; set; }
		public bool IsHighResolutionDevice { get; set; }
		/// <summary>
		/// Both lists are created once in the constructor and only cleared and refilled through the
		/// methods below, so a drawing control keeps seeing the same instances.
		/// </summary>
		public System.Collections.ObjectModel.ObservableCollection<NGraphics.Point> RegressionCurve { get; private set; }
		public System.Collections.ObjectModel.ObservableCollection<NGraphics.Point> LinearizationPoints { get; private set; }

		/// <summary>
		/// Read only when a LinTabControlDraw is constructed; the bounds, colour and index below
		/// are read on every redraw.
		/// </summary>
		public bool ShowAxisLabels { get; internal set; }
		public double? LeftBlankOutRange { get; internal set; }
		public double? RightBlankOutRange { get; internal set; }
		public string BlankOutRangeColor { get; internal set; }
		public int? SelectedPoint { get; internal set; }

		public void RegressionCurveClear()
		{
			RegressionCurve.Clear();
		}

		public void RegressionCurveAdd(double X, double Y)
		{
			RegressionCurve.Add(new NGraphics.Point(X, Y));
		}

		public void LinearizationPointsClear()
		{
			LinearizationPoints.Clear();
		}

		public void LinearizationPointsAdd(double X, double Y)
		{
			LinearizationPoints.Add(new NGraphics.Point(X, Y));
		}


	}
}
