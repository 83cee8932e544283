/*
 * Holds one calibration or curve point as an X/Y pair with an IsActive flag. The two-argument
 * constructor marks the point active, and every member can be read and written.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public class LinearizationPoint
	{

		protected double xValue;

		protected double yValue;

		protected bool isActiveValue;

		public LinearizationPoint(double X, double Y)
		{
			this.X = X;
			this.Y = Y;
			IsActive = true;
		}

		public LinearizationPoint(double X, double Y, bool IsActive)
		{
			this.X = X;
			this.Y = Y;
			this.IsActive = IsActive;
		}

		public double X
		{
			get
			{
				return xValue;
			}
			set
			{
				xValue = value;
			}
		}

		public double Y
		{
			get
			{
				return yValue;
			}
			set
			{
				yValue = value;
			}
		}

		public bool IsActive
		{
			get
			{
				return isActiveValue;
			}
			set
			{
				isActiveValue = value;
			}
		}
	}
}
