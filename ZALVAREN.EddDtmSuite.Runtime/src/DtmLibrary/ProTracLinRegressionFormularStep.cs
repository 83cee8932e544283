/*
 * Turns the active points into a staircase. Each value holds flat until the next point's X, where
 * the curve jumps vertically, and the line runs from the graphic minimum to the graphic maximum.
 */
using System;
using System.Collections;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public class ProTracLinRegressionFormularStep : ProTracLinRegressionFormularBase
	{
		public override LinearizationPoint[] GetRegressionCurve(LinearizationPoint[] points)
		{
			ArrayList arrayList = new ArrayList();
			if (points.Length != 0)
			{
				double previousY = 0.0;
				foreach (LinearizationPoint linearizationPoint in points)
				{
					if (linearizationPoint.IsActive)
					{
						// The first point starts the curve at MinXGraphic, computed at this
						// moment, so only this point's X can lower MinXValue.
						if (arrayList.Count == 0)
						{
							double firstX = linearizationPoint.X;
							if (firstX < MinXValue)
							{
								MinXValue = firstX;
							}
							arrayList.Add(new LinearizationPoint(MinXGraphic, linearizationPoint.Y));
						}
						else
						{
							// Two points at the same X make the vertical jump from the previous
							// level to the new one.
							arrayList.Add(new LinearizationPoint(linearizationPoint.X, previousY));
							arrayList.Add(new LinearizationPoint(linearizationPoint.X, linearizationPoint.Y));
						}
						double currentX = linearizationPoint.X;
						if (currentX > MaxXValue)
						{
							MaxXValue = currentX;
						}
						previousY = linearizationPoint.Y;
						if (linearizationPoint.Y > MaxYValue)
						{
							MaxYValue = linearizationPoint.Y;
						}
						if (linearizationPoint.Y < MinYValue)
						{
							MinYValue = linearizationPoint.Y;
						}
					}
				}
				// MaxXGraphic is read after all points have widened the range. For example, points
				// (2,10) and (5,20) give (0,10), (5,10), (5,20) and (10,20). If there are points
				// but none is active, only (MaxXGraphic, 0) is added.
				arrayList.Add(new LinearizationPoint(MaxXGraphic, previousY));
			}
			LinearizationPoint[] result = new LinearizationPoint[arrayList.Count];
			ArrayList resultList = arrayList;
			object[] target = result;
			resultList.CopyTo(target);
			return result;
		}
	}
}
