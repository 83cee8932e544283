using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    /// <summary>
    /// One end of a cylindrical vessel. Its profile gives the radius of the cross-section at a
    /// distance from the joint with the cylinder (0) out to the end's tip (Height). FlangeHeightH1
    /// is a cylindrical rim before the shaped part.
    /// </summary>
    public abstract class TankEnd
    {
        public enum CapType
        {
            BT_FLACH, BT_ELLIPTISCH, BT_SPHAERISCH, BT_KUGELIG, BT_KONISCH, BT_HALBKUGEL, BT_BLANK,
            Dflach = BT_FLACH, Dkloepper = BT_KUGELIG, Dkorb = BT_SPHAERISCH, D6608 = BT_ELLIPTISCH, Dkegel = BT_KONISCH, Dkugel = BT_HALBKUGEL, DSchraeg = BT_BLANK,
            Rounded = BT_ELLIPTISCH, Rounded_C = BT_KUGELIG, Rounded_KB = BT_SPHAERISCH, Flat = BT_FLACH, Spherical = BT_HALBKUGEL, Cone = BT_KONISCH, ConvexCone = BT_BLANK
        }

        protected double innerDia = 1000.0;
        protected double height;

        /// <summary>Series number stored in the device's linearisation documentation.</summary>
        [XmlAttribute]
        public int Series { get; set; }

        [XmlAttribute]
        public double InnerDia
        {
            get { return this.innerDia; }
            set { this.innerDia = value; }
        }

        /// <summary>Sphere radius of a spherical end, or length of a cone or elliptical end.</summary>
        [XmlAttribute]
        public double SphereConeL { get; set; }

        [XmlAttribute]
        public double FlangeHeightH1 { get; set; }

        [XmlAttribute]
        public double WallThk { get; set; }

        /// <summary>Small diameter of a cone end.</summary>
        [XmlAttribute]
        public double ConeD { get; set; }

        [XmlIgnore]
        public double Height
        {
            get { return this.height; }
        }

        [XmlIgnore]
        public abstract CapType Bodentyp { get; }

        /// <summary>Height of the shaped part beyond the flange.</summary>
        protected abstract double ShapeHeight();

        /// <summary>Radius of the shaped part at distance x (0..ShapeHeight) from its base.</summary>
        protected abstract double ShapeRadius(double x);

        public virtual void Initialize()
        {
            this.height = this.FlangeHeightH1 + this.ShapeHeight();
        }

        /// <summary>Radius at distance x from the joint; 0 beyond the tip.</summary>
        public double GetRadius(double x)
        {
            if (x <= this.FlangeHeightH1)
            {
                return this.innerDia / 2;
            }
            if (x > this.height)
            {
                return 0.0;
            }
            return Math.Max(0.0, this.ShapeRadius(x - this.FlangeHeightH1));
        }

        /// <summary>Area of a cross-section circle of radius r filled up to depth h.</summary>
        public double GetArea(double r, double h)
        {
            return TankDefinitionBase.GetCircleArea(r, h);
        }

        public virtual bool Validate(List<ErrorMessage> validationResult)
        {
            if (this.FlangeHeightH1 < 0 || this.WallThk < 0)
            {
                validationResult.Add(new ErrorMessage("FlangeHeightH1", "Jonas_sId_151013_105158"));
                return false;
            }
            return true;
        }

        /// <summary>Series byte, then SphereConeL, FlangeHeightH1, WallThk and ConeD as floats.</summary>
        public void Store(ArrayList bytes)
        {
            bytes.Add((byte) this.Series);
            ByteArray.FloatToBytesVVO3((float) this.SphereConeL, bytes);
            ByteArray.FloatToBytesVVO3((float) this.FlangeHeightH1, bytes);
            ByteArray.FloatToBytesVVO3((float) this.WallThk, bytes);
            ByteArray.FloatToBytesVVO3((float) this.ConeD, bytes);
        }

        /// <summary>
        /// The end the series number names: 0 flat, 1 Kloepper, 2 Korbbogen, 3 DIN 6608,
        /// 4 cone, 5 spherical, 6 elliptical (rounded), 7 slope.
        /// </summary>
        public static TankEnd Create(int series)
        {
            TankEnd end;
            switch (series)
            {
                case 1: end = new TankEndKloepper(); break;
                case 2: end = new TankEndKorbbogen(); break;
                case 3: end = new TankEndDin6608(); break;
                case 4: end = new TankEndCone(); break;
                case 5: end = new TankEndSpheric(); break;
                case 6: end = new TankEndRounded(); break;
                case 7: end = new TankEndSlope(); break;
                default: end = new TankEndFlat(); break;
            }
            end.Series = series;
            return end;
        }

        internal static TankEnd FromVariables(InstanceVariables variables, string prefix)
        {
            TankEnd end = Create((int) TankDefinitionBase.Value(variables, prefix + "EndSeries"));
            end.SphereConeL = TankDefinitionBase.Value(variables, prefix + "SphereConeL");
            end.FlangeHeightH1 = TankDefinitionBase.Value(variables, prefix + "FlangeHeightH1");
            end.WallThk = TankDefinitionBase.Value(variables, prefix + "EndWallThk");
            end.ConeD = TankDefinitionBase.Value(variables, prefix + "ConeD");
            return end;
        }
    }

    public class TankEndFlat : TankEnd
    {
        public override CapType Bodentyp { get { return CapType.BT_FLACH; } }

        protected override double ShapeHeight() { return 0.0; }

        protected override double ShapeRadius(double x) { return this.innerDia / 2; }
    }

    /// <summary>
    /// A torispherical (dished) end, one of the rounded ends: crown radius CrownFactor * D, knuckle radius KnuckleFactor * D.
    /// </summary>
    public abstract class TankEndTorispherical : TankEndRounded
    {
        protected abstract double CrownFactor { get; }

        protected abstract double KnuckleFactor { get; }

        public override CapType Bodentyp { get { return CapType.BT_KUGELIG; } }

        private double Offset()
        {
            double rc = this.CrownFactor * this.innerDia;
            double rk = this.KnuckleFactor * this.innerDia;
            double a = this.innerDia / 2 - rk;
            return Math.Sqrt((rc - rk) * (rc - rk) - a * a);
        }

        protected override double ShapeHeight()
        {
            return this.CrownFactor * this.innerDia - this.Offset();
        }

        protected override double ShapeRadius(double x)
        {
            double rc = this.CrownFactor * this.innerDia;
            double rk = this.KnuckleFactor * this.innerDia;
            double c = this.Offset();
            double xt = c * rk / (rc - rk);
            if (x <= xt)
            {
                return this.innerDia / 2 - rk + Math.Sqrt(Math.Max(0.0, rk * rk - x * x));
            }
            return Math.Sqrt(Math.Max(0.0, rc * rc - (x + c) * (x + c)));
        }
    }

    /// <summary>Kloepper end (DIN 28011): crown radius D, knuckle radius 0.1 D.</summary>
    public class TankEndKloepper : TankEndTorispherical
    {
        protected override double CrownFactor { get { return 1.0; } }

        protected override double KnuckleFactor { get { return 0.1; } }
    }

    /// <summary>Korbbogen end (DIN 28013): crown radius 0.8 D, knuckle radius 0.154 D.</summary>
    public class TankEndKorbbogen : TankEndTorispherical
    {
        public override CapType Bodentyp { get { return CapType.BT_SPHAERISCH; } }

        protected override double CrownFactor { get { return 0.8; } }

        protected override double KnuckleFactor { get { return 0.154; } }
    }

    /// <summary>Dished end of a DIN 6608 tank: crown radius D, knuckle radius 0.1 D.</summary>
    public class TankEndDin6608 : TankEndTorispherical
    {
        public override CapType Bodentyp { get { return CapType.BT_ELLIPTISCH; } }

        protected override double CrownFactor { get { return 1.0; } }

        protected override double KnuckleFactor { get { return 0.1; } }
    }

    /// <summary>A cone of length SphereConeL narrowing to the diameter ConeD.</summary>
    public class TankEndCone : TankEnd
    {
        public override CapType Bodentyp { get { return CapType.BT_KONISCH; } }

        [XmlIgnore]
        public double EndDia
        {
            get { return this.ConeD; }
        }

        protected override double ShapeHeight() { return this.SphereConeL; }

        protected override double ShapeRadius(double x)
        {
            double r = this.innerDia / 2;
            return r - (r - this.ConeD / 2) * x / this.SphereConeL;
        }

        public override bool Validate(List<ErrorMessage> validationResult)
        {
            bool rc = base.Validate(validationResult);
            if (this.SphereConeL <= 0 || this.ConeD < 0 || this.ConeD > this.innerDia)
            {
                validationResult.Add(new ErrorMessage("SphereConeL", "Jonas_sId_151013_105158"));
                rc = false;
            }
            return rc;
        }
    }

    /// <summary>A cone to a point, of length SphereConeL.</summary>
    public class TankEndSlope : TankEndCone
    {
        public override CapType Bodentyp { get { return CapType.BT_BLANK; } }

        protected override double ShapeRadius(double x)
        {
            return this.innerDia / 2 * (1 - x / this.SphereConeL);
        }
    }

    /// <summary>A spherical cap of sphere radius R (SphereConeL, at least D/2; a hemisphere when 0).</summary>
    public class TankEndSpheric : TankEnd
    {
        public override CapType Bodentyp { get { return CapType.BT_HALBKUGEL; } }

        [XmlIgnore]
        public double R
        {
            get { return Math.Max(this.SphereConeL, this.innerDia / 2); }
        }

        protected override double ShapeHeight()
        {
            double r = this.innerDia / 2;
            return this.R - Math.Sqrt(this.R * this.R - r * r);
        }

        protected override double ShapeRadius(double x)
        {
            double d = x + this.R - this.ShapeHeight();
            return Math.Sqrt(Math.Max(0.0, this.R * this.R - d * d));
        }
    }

    /// <summary>A semi-ellipsoid of length SphereConeL.</summary>
    public class TankEndRounded : TankEnd
    {
        public override CapType Bodentyp { get { return CapType.BT_ELLIPTISCH; } }

        /// <summary>Height of the cylindrical rim before the shaped part.</summary>
        [XmlIgnore]
        public double H1 { get { return this.FlangeHeightH1; } }

        protected override double ShapeHeight() { return this.SphereConeL; }

        protected override double ShapeRadius(double x)
        {
            double q = x / this.SphereConeL;
            return this.innerDia / 2 * Math.Sqrt(Math.Max(0.0, 1 - q * q));
        }
    }
}
