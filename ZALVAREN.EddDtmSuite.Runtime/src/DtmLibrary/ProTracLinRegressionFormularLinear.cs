/*
 * Passes the active points through as the curve itself, in their given order, and widens the
 * inherited range so it covers them.
 */
using System;
using System.Collections;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public class ProTracLinRegressionFormularLinear : ProTracLinRegressionFormularBase
	{
		/// <summary>
		/// Each copy is a new point with IsActive true. CorrelationStatus is never set here, so it
		/// stays notset.
		/// </summary>
		public override LinearizationPoint[] GetRegressionCurve(LinearizationPoint[] points)
		{
			ArrayList arrayList = new ArrayList();
			foreach (LinearizationPoint linearizationPoint in points)
			{
				if (linearizationPoint.IsActive)
				{
					arrayList.Add(new LinearizationPoint(linearizationPoint.X, linearizationPoint.Y));
					if (linearizationPoint.X > MaxXValue)
					{
						MaxXValue = linearizationPoint.X;
					}
					if (linearizationPoint.X < MinXValue)
					{
						MinXValue = linearizationPoint.X;
					}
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
			LinearizationPoint[] result = new LinearizationPoint[arrayList.Count];
			ArrayList resultList = arrayList;
			object[] target = result;
			resultList.CopyTo(target);
			return result;
		}
	}
}
