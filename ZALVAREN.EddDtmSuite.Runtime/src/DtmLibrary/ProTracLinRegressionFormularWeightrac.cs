/*
 * Fits y = slope * ln(x) + intercept by least squares directly on the active points' Y values,
 * with no density conversion, and samples the fit at 128 points across the graphic X range. A
 * nonzero null rate counts as an extra point with Y 0, widens the X range, and pins the curve to 0
 * at that X. CorrelationStatus is never set here, so it stays notset.
 */
using System;
using System.Collections;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public class ProTracLinRegressionFormularWeightrac : ProTracLinRegressionFormularBase
	{
		private double WeighCountNullRateValue;

		public ProTracLinRegressionFormularWeightrac(double WeighCountNullRate)
		{
			this.WeighCountNullRate = WeighCountNullRate;
		}

		public double WeighCountNullRate
		{
			get
			{
				return WeighCountNullRateValue;
			}
			set
			{
				WeighCountNullRateValue = value;
			}
		}

		public override LinearizationPoint[] GetRegressionCurve(LinearizationPoint[] points)
		{
			ArrayList arrayList = new ArrayList();
			ArrayList xList = new ArrayList();
			ArrayList yList = new ArrayList();
			foreach (LinearizationPoint linearizationPoint in points)
			{
				if (linearizationPoint.IsActive)
				{
					xList.Add(linearizationPoint.X);
					yList.Add(linearizationPoint.Y);
					if (linearizationPoint.X < MinXValue)
					{
						MinXValue = linearizationPoint.X;
					}
					if (linearizationPoint.X > MaxXValue)
					{
						MaxXValue = linearizationPoint.X;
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
			if (xList.Count > 0)
			{
				double[] xs = (double[])xList.ToArray(typeof(double));
				double[] ys = (double[])yList.ToArray(typeof(double));
				if (WeighCountNullRate < MinXValue)
				{
					MinXValue = WeighCountNullRate;
				}
				if (WeighCountNullRate > MaxXValue)
				{
					MaxXValue = WeighCountNullRate;
				}
				int count = xs.Length;
				double n = count;
				double logX = 0.0;
				double y = 0.0;
				// A null rate within the threshold of zero is treated as absent.
				bool hasNullRate = Math.Abs(WeighCountNullRate - 0.0) >= ProTracLinRegressionFormularBase.compareThreshold;
				if (hasNullRate)
				{
					logX = Math.Log(WeighCountNullRate);
					y = 0.0;
					n += 1.0;
				}
				// The sums start from the null-rate point; when it is absent, they start at 0.
				double sumLogX = logX;
				double sumY = y;
				double sumLogXY = logX * y;
				double sumLogX2 = logX * logX;
				double sumY2 = y * y;
				for (int j = 0; j < count; j++)
				{
					// Points with X near zero have no logarithm, so they are left out of the sums
					// and lower n.
					if (Math.Abs(xs[j] - 0.0) < ProTracLinRegressionFormularBase.compareThreshold)
					{
						n -= 1.0;
					}
					else
					{
						logX = Math.Log(xs[j]);
						y = ys[j];
						sumLogX += logX;
						sumY += y;
						sumLogXY += logX * y;
						sumLogX2 += logX * logX;
						sumY2 += y * y;
					}
				}
				// A fit needs two points, or one point plus the null rate. The count is taken
				// after zero-x points are skipped.
				if (n >= 2.0)
				{
					double covariance = sumLogXY - 1.0 / n * sumLogX * sumY;
					double slope;
					double variance = sumLogX2 - 1.0 / n * sumLogX * sumLogX;
					slope = covariance / variance;
					double intercept = 0.0;
					// With a null rate, the intercept makes the curve cross 0 there. For example,
					// a null rate of 100 and the point (1000, 50) give a slope of 50 / ln 10 ≈
					// 21.7 and an intercept of about -100.
					if (hasNullRate)
					{
						intercept = -slope * Math.Log(WeighCountNullRate);
					}
					else
					{
						intercept = 1.0 / n * sumY - slope * (1.0 / n * sumLogX);
					}
					// The step divides the range into 128 parts, so the last sample lies one step
					// below MaxXGraphic.
					double step = (MaxXGraphic - MinXGraphic) / (double)ProTracLinRegressionFormularBase.RegressionPoints;
					for (int k = 0; k < ProTracLinRegressionFormularBase.RegressionPoints; k++)
					{
						double curveX = MinXGraphic + (double)k * step;
						double curveY = slope * Math.Log(curveX) + intercept;
						arrayList.Add(new LinearizationPoint(curveX, curveY));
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
