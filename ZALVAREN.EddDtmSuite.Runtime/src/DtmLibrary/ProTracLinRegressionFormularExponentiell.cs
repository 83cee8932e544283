/*
 * Fits density = slope * ln(x) + intercept, where density comes from each active point's Y through
 * GetValueInDensity. It returns the curve sampled across the graphic X range, with Y mapped back
 * by GetValueInUnit. Subclasses change only those two conversions; here both pass values through.
 * With one or two points it instead uses x = scale * exp(exponent * density), taking the exponent
 * from thickness and absorption coefficient or from the two points. The absolute correlation
 * coefficient of ln(x) against density sets CorrelationStatus.
 */
using System;
using System.Collections;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public class ProTracLinRegressionFormularExponentiell : ProTracLinRegressionFormularBase
	{
		private double AbsorbtionCoeffValue;

		private double ThicknessValue;

		/// <summary>
		/// NaN until GetRegressionCurve has seen at least one active point. After that it is 1.0
		/// unless a correlation could be computed.
		/// </summary>
		private double CorrelationCoeffValue = double.NaN;

		public ProTracLinRegressionFormularExponentiell(double Thickness, double AbsorbtionCoeff)
		{
			this.AbsorbtionCoeff = AbsorbtionCoeff;
			this.Thickness = Thickness;
		}

		public double AbsorbtionCoeff
		{
			get
			{
				return AbsorbtionCoeffValue;
			}
			set
			{
				AbsorbtionCoeffValue = value;
			}
		}

		public double Thickness
		{
			get
			{
				return ThicknessValue;
			}
			set
			{
				ThicknessValue = value;
			}
		}

		public double CorrelationCoeff
		{
			get
			{
				return CorrelationCoeffValue;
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
					// The range fields start at 0 and only grow here, so the range always includes
					// 0.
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
				double correlation = 1.0;
				double logX = 0.0;
				double density = 0.0;
				double sumLogX = 0.0;
				double sumDensity = 0.0;
				double sumLogXDensity = 0.0;
				double sumLogX2 = 0.0;
				double sumDensity2 = 0.0;
				int count = xs.Length;
				double n = count;
				for (int j = 0; j < count; j++)
				{
					// An X near zero has no logarithm, so the point is left out of the sums and n
					// is lowered. The point still counts in xs.Length below.
					if (Math.Abs(xs[j] - 0.0) < ProTracLinRegressionFormularBase.compareThreshold)
					{
						n -= 1.0;
					}
					else
					{
						logX = Math.Log(xs[j]);
						density = GetValueInDensity(ys[j]);
						sumLogX += logX;
						sumDensity += density;
						sumLogXDensity += logX * density;
						sumLogX2 += logX * logX;
						sumDensity2 += density * density;
					}
				}
				CorrelationCoeffValue = 1.0;
				if (n > 0.0)
				{
					double covariance = sumLogXDensity - 1.0 / n * sumLogX * sumDensity;
					// A zero deviation, where all X or all densities are equal, leaves the
					// coefficient at 1.0.
					double deviation = Math.Sqrt((sumLogX2 - 1.0 / n * sumLogX * sumLogX) * (sumDensity2 - 1.0 / n * sumDensity * sumDensity));
					if (deviation != 0.0)
					{
						correlation = Math.Abs(covariance / deviation);
						CorrelationCoeffValue = Math.Round(correlation, 6);
					}
				}
				// The branch goes by the count of active points, not by n.
				if (xs.Length > 2)
				{
					double fitCovariance = sumLogXDensity - 1.0 / n * sumLogX * sumDensity;
					double variance = sumLogX2 - 1.0 / n * sumLogX * sumLogX;
					double slope = fitCovariance / variance;
					double intercept = 1.0 / n * sumDensity - slope * (1.0 / n * sumLogX);
					// The 128 samples step up from MinXGraphic. For example, a range of 0 to 1000
					// gives a step of 7.8125 and a last X of 992.1875.
					double step = (MaxXGraphic - MinXGraphic) / (double)ProTracLinRegressionFormularBase.RegressionPoints;
					for (int k = 0; k < ProTracLinRegressionFormularBase.RegressionPoints; k++)
					{
						double curveX = MinXGraphic + (double)k * step;
						double curveDensity = slope * Math.Log(curveX) + intercept;
						double valueInUnit = GetValueInUnit(curveDensity);
						arrayList.Add(new LinearizationPoint(curveX, valueInUnit));
					}
				}
				else if (xs.Length == 2 || xs.Length == 1)
				{
					double exponent;
					double scale;
					double expValue;
					double pointX;
					double pointY;
					double pointDensity;
					if (xs.Length == 1)
					{
						// A single point takes its exponent as absorption coefficient times
						// thickness times 100, negated.
						exponent = -(AbsorbtionCoeff * Thickness * 100.0);
					}
					else
					{
						// Two points give the exponent that puts the exponential through both of
						// them.
						double logRatio = Math.Log(xs[1] / xs[0]);
						double densityDiff = GetValueInDensity(ys[1]) - GetValueInDensity(ys[0]);
						exponent = logRatio / densityDiff;
					}
					double firstX = xs[0];
					expValue = Math.Exp(exponent * GetValueInDensity(ys[0]));
					scale = firstX / expValue;
					// An infinite scale cannot be inverted, so a flat line at the first point's Y
					// spans the graphic range instead.
					if (double.IsInfinity(scale))
					{
						arrayList.Add(new LinearizationPoint(MinXGraphic, ys[0]));
						arrayList.Add(new LinearizationPoint(MaxXGraphic, ys[0]));
					}
					else
					{
						double pointStep = (MaxXGraphic - MinXGraphic) / (double)ProTracLinRegressionFormularBase.RegressionPoints;
						for (int l = 0; l < ProTracLinRegressionFormularBase.RegressionPoints; l++)
						{
							pointX = MinXGraphic + (double)l * pointStep;
							pointDensity = Math.Log(pointX / scale) / exponent;
							pointY = GetValueInUnit(pointDensity);
							arrayList.Add(new LinearizationPoint(pointX, pointY));
						}
					}
				}
				// Any active point gives ok. Only with more than two points does |r| below 0.9
				// give warning and below 0.8 give error; for example, 0.85 is a warning and 0.75
				// an error.
				CorrelationStatusValue = ProTracLinRegressionFormularBase.CorrelationStatusEnum.ok;
				if (correlation < 0.9 && xs.Length > 2)
				{
					CorrelationStatusValue = ProTracLinRegressionFormularBase.CorrelationStatusEnum.warning;
					if (correlation < 0.8)
					{
						CorrelationStatusValue = ProTracLinRegressionFormularBase.CorrelationStatusEnum.error;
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
