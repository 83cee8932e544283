using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    /// <summary>
    /// A vessel whose linearisation curve follows from its geometry. AbglHe_0 and AbglHe_100 are
    /// the fading-out heights at the bottom and the top; Calculate fills the 33 curve points.
    /// </summary>
    public abstract class TankDefinitionBase : LinCurveDefinition
    {
        public enum TankTypes
        {
            TankUndefined, TankCylSt, TankCylLy, TankSphere, TankUserDef, TankFormula, TankIsco, TankMcert
        }

        protected TankTypes tankType = TankTypes.TankUndefined;
        protected bool valid;
        protected double hTotal;
        protected double wTotal;
        protected double volTotal;
        protected double abglHe_0;
        protected double abglHe_100;
        protected string unit = "";
        protected List<ErrorMessage> validationResult = new List<ErrorMessage>();

        [XmlAttribute]
        public TankTypes TankType
        {
            get { return this.tankType; }
            set { this.tankType = value; }
        }

        [XmlIgnore]
        public bool Valid
        {
            get { return this.valid; }
        }

        [XmlIgnore]
        public double HTotal
        {
            get { return this.hTotal; }
        }

        [XmlIgnore]
        public double WTotal
        {
            get { return this.wTotal; }
        }

        /// <summary>Volume of the whole vessel, fading-out ranges included.</summary>
        [XmlIgnore]
        public double VolTotal
        {
            get { return this.volTotal; }
        }

        [XmlAttribute]
        public double AbglHe_0
        {
            get { return this.abglHe_0; }
            set { this.abglHe_0 = value; }
        }

        [XmlAttribute]
        public double AbglHe_100
        {
            get { return this.abglHe_100; }
            set { this.abglHe_100 = value; }
        }

        /// <summary>Name of the height unit of the dimensions ("mm", "m", ...).</summary>
        [XmlAttribute]
        public string Unit
        {
            get { return this.unit; }
            set { this.unit = value; }
        }

        /// <summary>
        /// True while the curve is relative to the adjustment; false when the grayed bands
        /// (AbglHeGrayed_0, AbglHeGrayed_100) give the heights outside the adjustment.
        /// </summary>
        [XmlIgnore]
        public bool IsAdjustmentRelativeLinCurve { get; set; } = true;

        [XmlIgnore]
        public double AbglHeGrayed_0 { get; set; }

        [XmlIgnore]
        public double AbglHeGrayed_100 { get; set; }

        [XmlIgnore]
        public List<ErrorMessage> ValidationResult
        {
            get { return this.validationResult; }
        }

        /// <summary>A lying cylinder whose axis is inclined.</summary>
        [XmlIgnore]
        public bool IsHorizontalTankWithInclination
        {
            get { return this is TankDefinitionLy && ((TankDefinitionLy) this).Angle != 0; }
        }

        public abstract void Initialize();

        public abstract bool Calculate();

        public abstract bool Validate();

        public abstract void ChangeValues(double dFactor);

        public virtual ArrayList GetBytesForLinearizationDocu(DtmMethodArgument arg, float fadingOutH1, float fadingOutH2, int unitCode, float sensorPosition)
        {
            return new ArrayList();
        }

        /// <summary>
        /// Area of the part of a circle of radius r that lies below depth h, measured from its
        /// lowest point: 0 for h &lt;= 0, the whole circle for h &gt;= 2r.
        /// </summary>
        public static double GetCircleArea(double r, double h)
        {
            if (r <= 0 || h <= 0)
            {
                return 0.0;
            }
            if (h >= 2 * r)
            {
                return Math.PI * r * r;
            }
            double d = r - h;
            return r * r * Math.Acos(d / r) - d * Math.Sqrt(r * r - d * d);
        }

        /// <summary>
        /// The vessel the linearisation assistant's variables describe: type 2 a lying cylinder,
        /// 3 a sphere, 4 segments, anything else a standing cylinder. The fading-out heights are
        /// taken only when withFadingOut is set. Null when a variable is missing.
        /// </summary>
        public static TankDefinitionBase GetTankFromVariables(InstanceVariables variables, bool withFadingOut, DtmContext context)
        {
            InstanceVariable vesselType = variables.GetVariable("LinAssist_VesselType");
            if (vesselType == null)
            {
                return null;
            }
            TankDefinitionBase tank;
            switch (vesselType.ValueInt)
            {
                case 2:
                    TankDefinitionLy ly = new TankDefinitionLy();
                    ly.InnerDia = Value(variables, "LinAssist_VesselSizeInnerDiameter");
                    ly.CentralHeight = Value(variables, "LinAssist_VesselSizeCylindricalPart");
                    ly.Angle = Value(variables, "LinAssist_VesselSizeInclinationAngle");
                    ly.top = TankEnd.FromVariables(variables, "LinAssist_Upper");
                    ly.bottom = TankEnd.FromVariables(variables, "LinAssist_Lower");
                    tank = ly;
                    break;
                case 3:
                    TankDefinitionSphere sphere = new TankDefinitionSphere();
                    sphere.InnerDia = Value(variables, "LinAssist_VesselSizeInnerDiameter");
                    tank = sphere;
                    break;
                case 4:
                    InstanceVariable segments = variables.GetVariable("LinAssist_Segments");
                    tank = segments == null ? null : DeSerialize(segments.ValueStr) as TankDefinitionSegment;
                    if (tank == null)
                    {
                        tank = new TankDefinitionSegment();
                    }
                    break;
                default:
                    TankDefinitionSt st = new TankDefinitionSt();
                    st.InnerDia = Value(variables, "LinAssist_VesselSizeInnerDiameter");
                    st.CentralHeight = Value(variables, "LinAssist_VesselSizeCylindricalPart");
                    st.top = TankEnd.FromVariables(variables, "LinAssist_Upper");
                    st.bottom = TankEnd.FromVariables(variables, "LinAssist_Lower");
                    tank = st;
                    break;
            }
            if (withFadingOut)
            {
                // H1 is the range faded out at the top (above 100 %), H2 the one at the bottom.
                tank.AbglHe_100 = Value(variables, "LinAssist_FadingOutH1");
                tank.AbglHe_0 = Value(variables, "LinAssist_FadingOutH2");
            }
            InstanceVariable unitVariable = variables.GetVariable("LinAssist_VesselTypeUnit");
            if (unitVariable != null)
            {
                tank.Unit = new UnitList(context == null ? "HART" : context.TypeData.UnitTableSelection).Unit(unitVariable.ValueInt);
            }
            tank.Initialize();
            return tank;
        }

        internal static double Value(InstanceVariables variables, string name)
        {
            InstanceVariable variable = variables.GetVariable(name);
            return variable == null ? 0.0 : variable.ValueDbl;
        }
    }
}
