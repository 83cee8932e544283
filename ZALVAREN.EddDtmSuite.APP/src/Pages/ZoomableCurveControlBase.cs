/*
 * Turns touch events into pan, pinch-zoom and tap actions on a curve view, writing offsets and
 * scale factors into a shared view model and calling its SendViewAreaChanged after each change.
 * One finger pans along whichever axes a subclass enables through ZoomOnXAxie and ZoomOnYAxie. Two
 * fingers pinch, setting a temporary scale that TouchesEnded multiplies into the committed scale
 * and then resets to 1. A one-point touch that ends without a pinch and moved at most 5 units on
 * each axis goes to Clicked. The flags isTouchActive, isScaling and isMoved carry one gesture
 * across the Began, Moved and Ended calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NGraphics;
using ZALVAREN.EddDtmSuite.APP.CustomRenderer;
using JalvaVio.App.Core;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
	public abstract class ZoomableCurveControlBase : NControlView2
	{
		protected IZoomableCurveControlViewModel zoomVm { get; private set; }

		/// <summary>
		/// Both flags are false in the base constructor and gate panning and zooming per axis; with
		/// neither set, the control only reports clicks.
		/// </summary>
		protected bool ZoomOnXAxie;
        protected bool ZoomOnYAxie;
        /// <summary>
        /// touchBegan holds the gesture's first point, used for click detection; touchLast holds
        /// the previous point, so each move pans by an increment.
        /// </summary>
        double touchBeganX1 = 0;
        double touchBeganY1 = 0;
        double touchLastX1 = 0;
        double touchLastY1 = 0;
        /// <summary>
        /// Pinch-start snapshots: the zoom offset is recomputed from these each move, not
        /// accumulated, so rounding errors don't build up.
        /// </summary>
        double zoomDist = 0;
        double OffsetXScaling = 0;
		double OffsetYScaling = 0;
		
		bool isScaling = false;
		bool isMoved = false;
		bool isTouchActive = false;

        /// <summary>
        /// Pinch centre as a fraction of the control's size, from 0 to 1.
        /// </summary>
        double relativeZoomCenterX = 0;
        double relativeZoomCenterY = 0;

		public ZoomableCurveControlBase(IZoomableCurveControlViewModel vm)
        {
			ZoomOnXAxie = false;
			ZoomOnYAxie = false;
			
            BackgroundColor = Xamarin.Forms.Color.FromRgba(255, 255, 255, 1);

			zoomVm = vm;
        }

		public virtual void Update()
        {
            try
            {
				Invalidate();
            }
            catch (ObjectDisposedException) { }
        }

		/// <summary>
		/// For example, px 50 on a width of 200 gives 0.25; an unsized control treats every point
		/// as the centre.
		/// </summary>
		virtual protected double GetRelativePositionX(double px)
        {
			if (Width > 0)
				return px / Width;
			else
				return 0.5;
        }

        virtual protected double GetRelativePositionY(double py)
        {
			if (Height > 0)
				return py / Height;
			else
				return 0.5;
        }

        public override bool TouchesBegan(IEnumerable<Point> points)
        {
            // Only a fresh gesture resets the flags; a finger joining an active gesture keeps the
            // original start point and the isMoved state.
            if (!isTouchActive)
            {
                isScaling = false;
                isMoved = false;
            }
            
            var pointTouch = points?.ToArray();
            if (pointTouch != null)
            {
				//Pan/Moving mode
                if (pointTouch.Length == 1)
                {
                    if (!isTouchActive)
                    {
						//save old touch point
						touchBeganX1 = pointTouch[0].X;
						touchBeganY1 = pointTouch[0].Y;
                        touchLastX1 = touchBeganX1;
                        touchLastY1 = touchBeganY1;
					}
                }

				//Zooming mode
				if (pointTouch.Length == 2)
                {
					// At touch start the first finger stands in for the zoom centre; TouchesMoved
					// replaces it with the midpoint of both fingers.
					relativeZoomCenterX = GetRelativePositionX(pointTouch[0].X);
                    relativeZoomCenterY = GetRelativePositionY(pointTouch[0].Y);

					zoomDist = pointTouch[0].DistanceTo(pointTouch[1]);
					OffsetXScaling = zoomVm.OffsetX;
					OffsetYScaling = zoomVm.OffsetY;
					isScaling = true;
				}
            }
			
            isTouchActive = true;
            return true;
        }


		public override bool TouchesMoved(IEnumerable<Point> points)
        {
            var pointTouch = points?.ToArray();
            if (pointTouch != null)
            {
                if (pointTouch.Length == 2)
                {
					// A pinch that TouchesBegan never saw with two points sets its baseline here,
					// so this event zooms nothing.
					if (!isScaling)
					{
						//reset distance calculation
						zoomDist = pointTouch[0].DistanceTo(pointTouch[1]);
						OffsetXScaling = zoomVm.OffsetX;
						OffsetYScaling = zoomVm.OffsetY;
					
						isScaling = true;
					}
                    else
                    {
                        var newDist = pointTouch[0].DistanceTo(pointTouch[1]);
                        var newZoomCenterX = (pointTouch[0].X + pointTouch[1].X) / 2;
						var newZoomCenterY = (pointTouch[0].Y + pointTouch[1].Y) / 2;
						
						relativeZoomCenterX = GetRelativePositionX(newZoomCenterX);
                        relativeZoomCenterY = GetRelativePositionY(newZoomCenterY);
					
                        var zoomAreaCenterX = zoomVm.GraphWidth / 2;
						var zoomAreaCenterY = zoomVm.GraphHeight / 2;
						
						if (ZoomOnXAxie)
                        {
							// The scale is relative to the pinch-start distance: fingers 100 apart
							// spreading to 150 give 1.5.
							zoomVm.ZoomScaleXTemp = newDist / zoomDist;
							// Example: GraphWidth 400 (centre 200), start offset 0, scale 2. A
							// centre at r 0.5 gives -400+200-100+100 = -200; at r 0 it gives
							// -200+200 = 0.
							zoomVm.OffsetX = (OffsetXScaling - zoomAreaCenterX) * zoomVm.ZoomScaleXTemp + zoomAreaCenterX +
                                            zoomAreaCenterX * (1 - zoomVm.ZoomScaleXTemp) * relativeZoomCenterX +
											zoomAreaCenterX * (zoomVm.ZoomScaleXTemp - 1) * (1 - relativeZoomCenterX);
						}

                        if (ZoomOnYAxie)
                        {
							zoomVm.ZoomScaleYTemp = newDist / zoomDist;
							// Same form as X, but the relative terms are swapped because screen Y
							// grows downward.
							zoomVm.OffsetY = (OffsetYScaling - zoomAreaCenterY) * zoomVm.ZoomScaleYTemp + zoomAreaCenterY +
                                            zoomAreaCenterY * (1 - zoomVm.ZoomScaleYTemp) * (1 - relativeZoomCenterY) +
											zoomAreaCenterY * (zoomVm.ZoomScaleYTemp - 1) * relativeZoomCenterY;
						}

						zoomVm.SendViewAreaChanged();
					}
                }
                //Single touch -> panning mode
                else if (pointTouch.Length == 1)
                {
                    // Once a pinch has started, one-finger moves are ignored until the gesture
                    // ends, because only TouchesEnded clears isScaling.
                    if (!isScaling)
                    {
                        //Panning/Moving on X axis allowed?
                        if (ZoomOnXAxie)
                        {
                            zoomVm.OffsetX += pointTouch[0].X - touchLastX1;
                        }

                        //Panning/Moving on Y axis allowed?
                        if (ZoomOnYAxie)
                        {
							// Y is reversed from screen direction: a finger moving up 10 units
							// raises OffsetY by 10.
							zoomVm.OffsetY += touchLastY1 - pointTouch[0].Y;
                        }
                        
                        //Store new positions
                        touchLastX1 = pointTouch[0].X;
                        touchLastY1 = pointTouch[0].Y;

						zoomVm.SendViewAreaChanged();
                        
						//To detect if moving point(s) is/are used as click after TouchEnded
						if (!isMoved)
                        {
                            // Once set, isMoved stays true for the rest of the gesture, so moving
                            // back to the start point still cancels the click.
                            isMoved = Math.Abs(pointTouch[0].X - touchBeganX1) > 5 || Math.Abs(pointTouch[0].Y - touchBeganY1) > 5;
                        }

					}
                }
            }

            return true;
        }

        public override bool TouchesCancelled(IEnumerable<Point> points)
        {
            // Only isTouchActive is cleared here; isScaling and isMoved are reset at the next
            // fresh TouchesBegan.
            isTouchActive = false;
            return true;
        }

        public override bool TouchesEnded(IEnumerable<Point> points)
        {
            var pointTouch = points?.ToArray();
			
            if (isScaling)
            {
				isScaling = false;
				if (ZoomOnXAxie)
				{
					// Commits the pinch: a committed scale of 2 with a temporary 1.5 becomes 3,
					// and the temporary factors return to the neutral 1.
					zoomVm.ZoomScaleX *= zoomVm.ZoomScaleXTemp;
				}
				if (ZoomOnYAxie)
				{
                    zoomVm.ZoomScaleY *= zoomVm.ZoomScaleYTemp;
                }
				//Set back to default
                zoomVm.ZoomScaleXTemp = 1;
                zoomVm.ZoomScaleYTemp = 1;
                
				zoomVm.SendViewAreaChanged();
            }
            else
            {
                // A null point list ends the gesture without a click.
                if (pointTouch != null)
                {
                    // No movement was done while panning/moving?
                    //-->Click
                    if (pointTouch.Length == 1)
                    {
                        if (!isMoved)
                        {
                            Clicked(pointTouch[0]);
                        }
                    }
                }
            }
            // This is cleared here and in TouchesCancelled.
            isTouchActive = false;
            return true;
        }

        /// <summary>
        /// Does nothing by default; subclasses override it to react to a tap at a point in control
        /// coordinates.
        /// </summary>
        virtual public void Clicked(Point point)
		{
			
		}
    }
}
