/*
 * Describes tank sections as a height plus shape-specific widths, in four shapes: box, pyramid,
 * cylinder and cone. Each subclass answers the same calls over its own fields: top and bottom
 * dimensions, largest width, validation, setting a width from a parsed text key, and scaling. The
 * base class holds the shared heights and writes every shape as one fixed-layout byte record.
 * Scaling goes through the base ChangeValues, which scales the shared lengths and then hands off
 * to the subclass.
 */
using System;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Xml.Serialization;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
	/// <summary>
	/// Holds the shared state of one section: a shape tag, the height, and H0, H100, Habs, Npts and
	/// InRange, which this code only stores, XML-serializes and scales.
	/// </summary>
	public abstract class TankSegment
	{
		private TankSegmentType shape = TankSegmentType.box;
		private double height = 0;
		private string name = "";
		private double h0, h100;
		private int npts;
		private double habs;
		private bool inRange;

		public TankSegment()
		{
		}
		/// <summary>
		/// Return the widths along x and y at the top or bottom face through the ref parameters;
		/// round shapes give their diameter for both.
		/// </summary>
		public abstract void GetTopDimensions(ref double x, ref double y);
		public abstract void GetBottomDimensions(ref double x, ref double y);
		/// <summary>
		/// The numeric values (box 0, pyramid 1, cylinder 2, cone 3) are written as the first byte
		/// by Store, so reordering the members changes stored records.
		/// </summary>
		public enum TankSegmentType
		{
			box,
			pyramid,
			cylinder,
			cone
		}
		/// <summary>
		/// Keys used by SetProperty: Height2 sets Height, and each shape maps the four width keys
		/// onto its own fields.
		/// </summary>
		public enum Properties
		{
			Height2,
			XTop,
			YTop,
			XBottom,
			YBottom
		}
		[XmlAttribute()]
		public string Name
		{
			set { name = value; }
			get { return name; }
		}
		[XmlAttribute()]
		public TankSegmentType Shape
		{
			set { shape = value; }
			get { return shape; }
		}
		[XmlAttribute()]
		public double Height
		{
			set { height = value; }
			get { return height; }
		}
		[XmlAttribute()]
		public double Habs
		{
			set { habs = value; }
			get { return habs; }
		}
		[XmlAttribute()]
		public double H0
		{
			set { h0 = value; }
			get { return h0; }
		}
		[XmlAttribute()]
		public double H100
		{
			set { h100 = value; }
			get { return h100; }
		}
		[XmlAttribute()]
		public int Npts
		{
			set { npts = value; }
			get { return npts; }
		}
		[XmlAttribute()]
		public bool InRange
		{
			set { inRange = value; }
			get { return inRange; }
		}
		public abstract bool SetProperty(Properties p, string propVal);
		public abstract double MaxWidth();
		/// <summary>
		/// Scales every length by dFactor; for example, factor 2 turns Height 100 into 200. Npts
		/// and InRange are left alone because they are a count and a flag.
		/// </summary>
		public void ChangeValues(double dFactor)
		{
			H0 *= dFactor;
			H100 *= dFactor;
			Height *= dFactor;
			Habs *= dFactor;
			ChangeSegmentSpecificValues(dFactor);
		}
		public abstract bool Validate();
		/// <summary>
		/// Appends one shape byte and five floats: Height, then four width slots in the order X
		/// top, Y top, X bottom, Y bottom. Slots a shape does not use get zero.
		/// </summary>
		public void Store(ArrayList bytes)
		{
			TankSegment ts = this;
			bytes.Add((byte)shape);
			ByteArray.FloatToBytesVVO3(((float)(Height)), bytes);
			// A box writes its single X and Y into the top slots and zeros into the bottom slots.
			if (this is TankSegmentBox)
			{
				TankSegmentBox b = (TankSegmentBox)this;
				ByteArray.FloatToBytesVVO3(((float)(b.XWidth)), bytes);
				ByteArray.FloatToBytesVVO3(((float)(b.YWidth)), bytes);
				ByteArray.FloatToBytesVVO3(0, bytes);
				ByteArray.FloatToBytesVVO3(0, bytes);
			}
			// A cone puts each diameter in the X slot of its end and leaves the Y slots zero.
			if (this is TankSegmentCone)
			{
				TankSegmentCone tp = (TankSegmentCone)this;
				ByteArray.FloatToBytesVVO3(((float)(tp.DiameterTop)), bytes);
				ByteArray.FloatToBytesVVO3(0, bytes);
				ByteArray.FloatToBytesVVO3(((float)(tp.DiameterBottom)), bytes);
				ByteArray.FloatToBytesVVO3(0, bytes);
			}
			if (this is TankSegmentCylinder)
			{
				ByteArray.FloatToBytesVVO3(((float)(((TankSegmentCylinder)ts).Diameter)), bytes);
				ByteArray.FloatToBytesVVO3(0, bytes);
				ByteArray.FloatToBytesVVO3(0, bytes);
				ByteArray.FloatToBytesVVO3(0, bytes);
			}
			if (this is TankSegmentPyramid)
			{
				TankSegmentPyramid cs = (TankSegmentPyramid)this;
				ByteArray.FloatToBytesVVO3(((float)(cs.XWidthTop)), bytes);
				ByteArray.FloatToBytesVVO3(((float)(cs.YWidthTop)), bytes);
				ByteArray.FloatToBytesVVO3(((float)(cs.XWidthBottom)), bytes);
				ByteArray.FloatToBytesVVO3(((float)(cs.YWidthBottom)), bytes);
			}
		}

		/// <summary>
		/// Called last by ChangeValues to scale the widths that each shape owns.
		/// </summary>
		public abstract void ChangeSegmentSpecificValues(double dFactor);
	}

	/// <summary>
	/// A rectangular section with the same widths at top and bottom.
	/// </summary>
	public class TankSegmentBox : TankSegment
	{
		public TankSegmentBox()
		{
			Shape = TankSegmentType.box;
		}

		public TankSegmentBox(double h, double x, double y)
		{
			Height = h;
			xWidth = x;
			yWidth = y;
			Shape = TankSegmentType.box;
		}
		private double xWidth;

		private double yWidth;
		[XmlAttribute()]
		public double XWidth
		{
			set { xWidth = value; }
			get { return xWidth; }
		}
		[XmlAttribute()]
		public double YWidth
		{
			set { yWidth = value; }
			get { return yWidth; }
		}

		public override bool Validate()
		{
			return (yWidth > 0 && xWidth > 0 && Height > 0);
		}

		public override void GetTopDimensions(ref double x, ref double y)
		{
			x = xWidth;
			y = yWidth;
		}
		public override void GetBottomDimensions(ref double x, ref double y)
		{
			x = xWidth;
			y = yWidth;
		}
		/// <summary>
		/// Parses propVal first; if parsing throws, the method returns false and changes nothing.
		/// Top and bottom keys set the same width here, so the last one set wins.
		/// </summary>
		public override bool SetProperty(Properties p, string propVal)
		{
			double val;
			try
			{
				val = DtmMethodsBase.DoubleParse(propVal);
			}
			catch
			{
				return false;
			}
			switch (p)
			{
				case Properties.Height2:
					Height = val;
					break;
				case Properties.XBottom:
					xWidth = val;
					break;
				case Properties.YBottom:
					yWidth = val;
					break;
				case Properties.XTop:
					xWidth = val;
					break;
				case Properties.YTop:
					yWidth = val;
					break;
			}
			return true;
		}
		public override double MaxWidth()
		{
			return (Math.Max(xWidth, yWidth));
		}
		public override void ChangeSegmentSpecificValues(double dFactor)
		{
			XWidth *= dFactor;
			YWidth *= dFactor;
		}
	}

	/// <summary>
	/// A section whose rectangular cross-section changes from the bottom widths to the top widths;
	/// the height and all four widths must be positive to validate.
	/// </summary>
	public class TankSegmentPyramid : TankSegment
	{

		public TankSegmentPyramid()
		{
			Shape = TankSegmentType.pyramid;
		}

		public TankSegmentPyramid(double h, double xTop, double yTop, double xBottom, double yBottom)
		{
			Height = h;
			xWidthTop = xTop;
			yWidthTop = yTop;
			xWidthBottom = xBottom;
			yWidthBottom = yBottom;
			Shape = TankSegmentType.pyramid;
		}
		private double xWidthTop;

		private double yWidthTop;

		private double xWidthBottom;

		private double yWidthBottom;
		[XmlAttribute()]
		public double XWidthTop
		{
			set { xWidthTop = value; }
			get { return xWidthTop; }
		}
		[XmlAttribute()]
		public double YWidthTop
		{
			set { yWidthTop = value; }
			get { return yWidthTop; }
		}
		[XmlAttribute()]
		public double XWidthBottom
		{
			set { xWidthBottom = value; }
			get { return xWidthBottom; }
		}
		[XmlAttribute()]
		public double YWidthBottom
		{
			set { yWidthBottom = value; }
			get { return yWidthBottom; }
		}

		public override bool Validate()
		{
			bool ok = true;
			if (Height <= 0)
			{
				ok = false;
			}
			if (xWidthBottom <= 0 || yWidthBottom <= 0)
			{
				ok = false;
			}
			if (xWidthTop <= 0 || yWidthTop <= 0)
			{
				ok = false;
			}
			return ok;
		}

		public override void GetTopDimensions(ref double x, ref double y)
		{
			x = xWidthTop;
			y = yWidthTop;
		}
		public override void GetBottomDimensions(ref double x, ref double y)
		{
			x = xWidthBottom;
			y = yWidthBottom;
		}
		public override bool SetProperty(Properties p, string propVal)
		{
			double val;
			try
			{
				val = DtmMethodsBase.DoubleParse(propVal);
			}
			catch
			{
				return false;
			}
			switch (p)
			{
				case Properties.Height2:
					Height = val;
					break;
				case Properties.XBottom:
					xWidthBottom = val;
					break;
				case Properties.YBottom:
					yWidthBottom = val;
					break;
				case Properties.XTop:
					xWidthTop = val;
					break;
				case Properties.YTop:
					yWidthTop = val;
					break;
			}
			return true;
		}
		public override double MaxWidth()
		{
			// Returns the largest of the four widths; for example, top 2×3 and bottom 4×1 gives 4.
			return (Math.Max(Math.Max(xWidthTop, yWidthTop), Math.Max(xWidthBottom, yWidthBottom)));
		}
		public override void ChangeSegmentSpecificValues(double dFactor)
		{
			XWidthTop *= dFactor;
			YWidthTop *= dFactor;
			XWidthBottom *= dFactor;
			YWidthBottom *= dFactor;
		}
	}

	/// <summary>
	/// A round section; all four width keys and both dimension getters use the one diameter.
	/// </summary>
	public class TankSegmentCylinder : TankSegment
	{

		public TankSegmentCylinder()
		{
			Shape = TankSegmentType.cylinder;
		}

		public TankSegmentCylinder(double h, double dia)
		{
			Height = h;
			diameter = dia;
			Shape = TankSegmentType.cylinder;
		}

		public override bool Validate()
		{
			// A zero diameter passes; only the height must be strictly positive.
			return (diameter >= 0 && Height > 0);
		}
		private double diameter;
		[XmlAttribute()]
		public double Diameter
		{
			set { diameter = value; }
			get { return diameter; }
		}

		public override void GetTopDimensions(ref double x, ref double y)
		{
			x = diameter;
			y = diameter;
		}
		public override void GetBottomDimensions(ref double x, ref double y)
		{
			x = diameter;
			y = diameter;
		}
		public override bool SetProperty(Properties p, string propVal)
		{
			double val;
			try
			{
				val = DtmMethodsBase.DoubleParse(propVal);
			}
			catch
			{
				return false;
			}
			switch (p)
			{
				case Properties.Height2:
					Height = val;
					break;
				case Properties.XBottom:
					diameter = val;
					break;
				case Properties.YBottom:
					diameter = val;
					break;
				case Properties.XTop:
					diameter = val;
					break;
				case Properties.YTop:
					diameter = val;
					break;
			}
			return true;
		}
		public override double MaxWidth()
		{
			return (diameter);
		}
		public override void ChangeSegmentSpecificValues(double dFactor)
		{
			Diameter *= dFactor;
		}
	}

	/// <summary>
	/// A round section that tapers between a top diameter and a bottom diameter.
	/// </summary>
	public class TankSegmentCone : TankSegment
	{

		public TankSegmentCone()
		{
			Shape = TankSegmentType.cone;
		}

		public TankSegmentCone(double h, double diaTop, double diaBottom)
		{
			Height = h;
			diameterTop = diaTop;
			diameterBottom = diaBottom;
			Shape = TankSegmentType.cone;
		}
		private double diameterTop;

		private double diameterBottom;
		[XmlAttribute()]
		public double DiameterTop
		{
			set { diameterTop = value; }
			get { return diameterTop; }
		}
		[XmlAttribute()]
		public double DiameterBottom
		{
			set { diameterBottom = value; }
			get { return diameterBottom; }
		}

		public override bool Validate()
		{
			// One diameter may be zero, as for a pointed end, but not both. For example, top 0 and
			// bottom 200 with height 100 passes, while both 0 fails.
			return ((diameterTop >= 0 && diameterBottom > 0 || diameterTop > 0 && diameterBottom >= 0) && Height > 0);
		}

		public override void GetTopDimensions(ref double x, ref double y)
		{
			x = diameterTop;
			y = diameterTop;
		}
		public override void GetBottomDimensions(ref double x, ref double y)
		{
			x = diameterBottom;
			y = diameterBottom;
		}
		public override bool SetProperty(Properties p, string propVal)
		{
			double val;
			try
			{
				val = DtmMethodsBase.DoubleParse(propVal);
			}
			catch
			{
				return false;
			}
			switch (p)
			{
				case Properties.Height2:
					Height = val;
					break;
				// The X and Y keys both set the single diameter of that end.
				case Properties.XBottom:
					diameterBottom = val;
					break;
				case Properties.YBottom:
					diameterBottom = val;
					break;
				case Properties.XTop:
					diameterTop = val;
					break;
				case Properties.YTop:
					diameterTop = val;
					break;
			}
			return true;
		}
		public override double MaxWidth()
		{
			return (Math.Max(diameterTop, diameterBottom));
		}
		public override void ChangeSegmentSpecificValues(double dFactor)
		{
			DiameterTop *= dFactor;
			DiameterBottom *= dFactor;
		}
	}
}
