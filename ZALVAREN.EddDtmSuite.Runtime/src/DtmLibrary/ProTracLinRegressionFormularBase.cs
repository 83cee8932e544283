/*
 * Shared base for the curve formulas. It keeps the data range the formulas widen while fitting and
 * the correlation status they set, and it rounds that range outward to display limits. The base
 * conversions pass values through, its curve is empty, and subclasses override both.
 */
using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public abstract class ProTracLinRegressionFormularBase
	{
		/// <summary>
		/// Number of samples a fitted curve gets across the graphic X range.
		/// </summary>
		protected static int RegressionPoints = 128;

		/// <summary>
		/// Tolerance for treating a value as equal to zero or to a pole.
		/// </summary>
		protected static double compareThreshold = 1E-07;

		protected CorrelationStatusEnum CorrelationStatusValue;

		/// <summary>
		/// The range fields start at 0 and the fits only widen them, so each fitted range contains
		/// 0.
		/// </summary>
		protected double MinXValue;

		protected double MaxXValue;

		protected double MinYValue;

		protected double MaxYValue;

		public enum CorrelationStatusEnum
		{
			notset,
			ok,
			warning,
			error
		}

		public CorrelationStatusEnum CorrelationStatus
		{
			get
			{
				return CorrelationStatusValue;
			}
		}

		public virtual double GetValueInUnit(double valueInDensity)
		{
			return valueInDensity;
		}

		public virtual double GetValueInDensity(double valueInUnit)
		{
			return valueInUnit;
		}

		public virtual LinearizationPoint[] GetRegressionCurve(LinearizationPoint[] points)
		{
			return new LinearizationPoint[0];
		}

		public double MinX
		{
			get
			{
				return MinXValue;
			}
			set
			{
				MinXValue = value;
			}
		}

		public double MaxX
		{
			get
			{
				return MaxXValue;
			}
			set
			{
				MaxXValue = value;
			}
		}

		public double MinY
		{
			get
			{
				return MinYValue;
			}
			set
			{
				MinYValue = value;
			}
		}

		public double MaxY
		{
			get
			{
				return MaxYValue;
			}
			set
			{
				MaxYValue = value;
			}
		}

		/// <summary>
		/// Mirrors the rounding for the lower bound: a MinX of -3 gives -5, while any MinX of 0 or
		/// more is returned as it is.
		/// </summary>
		public double MinXGraphic
		{
			get
			{
				return 0.0 - CalcMaxShowVal(0.0 - MinXValue);
			}
		}

		public double MaxXGraphic
		{
			get
			{
				return CalcMaxShowVal(MaxXValue);
			}
		}

		public double MinYGraphic
		{
			get
			{
				return 0.0 - CalcMaxShowVal(0.0 - MinYValue);
			}
		}

		public double MaxYGraphic
		{
			get
			{
				return CalcMaxShowVal(MaxYValue);
			}
		}

		protected static double CalcMaxShowVal(double dVal)
		{
			return CalcMaxShowVal(dVal, false);
		}

		/// <summary>
		/// Rounds a positive value up to 1, 2, 5 or 10 times its power of ten, using the mantissa
		/// rounded to six places. For example, 150 gives 200, 730 gives 1000, and 100 itself gives
		/// 200. Exponents of -4 or less become 10^-3 with mantissa 1, giving 0.002; with isDegApi
		/// the cutoff is -7 and the result is 0.000002. Zero and negative values are returned
		/// unchanged.
		/// </summary>
		protected static double CalcMaxShowVal(double dVal, bool isDegApi)
		{
			double result = dVal;
			if (dVal > 0.0)
			{
				double logValue = Math.Log10(dVal);
				int exponent = (int)Math.Floor(logValue);
				double mantissa = Math.Round(Math.Pow(10.0, logValue - (double)exponent), 6);
				if (isDegApi)
				{
					if (exponent <= -7)
					{
						exponent = -6;
						mantissa = 1.0;
					}
				}
				else if (exponent <= -4)
				{
					exponent = -3;
					mantissa = 1.0;
				}
				if (mantissa <= 0.95)
				{
					result = Math.Pow(10.0, exponent);
				}
				else if (mantissa <= 1.9)
				{
					result = Math.Pow(10.0, exponent) * 2.0;
				}
				else if (mantissa <= 4.75)
				{
					result = Math.Pow(10.0, exponent) * 5.0;
				}
				else
				{
					result = Math.Pow(10.0, exponent) * 10.0;
				}
			}
			return result;
		}
	}
}
