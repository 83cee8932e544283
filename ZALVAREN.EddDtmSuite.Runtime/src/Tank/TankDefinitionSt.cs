/*
 * Models a standing cylinder with shaped ends below and above, and derives its linearisation curve
 * numerically. Initialize validates first and, only when valid, gives the inner diameter to both
 * ends, initializes them and adds their heights to the central height to get hTotal. GetVolume
 * adds up circular slices whose radius comes from the bottom end, the cylinder or the top end,
 * depending on the slice height. Calculate calls Initialize, samples GetVolume at 33 heights
 * between the fading-out heights, then scales the results to percent.
 */
using System;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    /// <summary>
    /// A standing cylinder with an end at the bottom and at the top, filled from the bottom tip.
    /// </summary>
    [XmlInclude(typeof(TankEndCone))]
    [XmlInclude(typeof(TankEndDin6608))]
    [XmlInclude(typeof(TankEndFlat))]
    [XmlInclude(typeof(TankEndKloepper))]
    [XmlInclude(typeof(TankEndKorbbogen))]
    [XmlInclude(typeof(TankEndRounded))]
    [XmlInclude(typeof(TankEndSlope))]
    [XmlInclude(typeof(TankEndSpheric))]
    public class TankDefinitionSt : TankDefinitionBase
    {
        /// <summary>
        /// Public fields, so XmlSerializer writes them as elements; the XmlInclude list above lets
        /// it store each concrete end type.
        /// </summary>
        public TankEnd bottom;
        public TankEnd top;

        public TankDefinitionSt()
        {
            this.InnerDia = 1000.0;
            this.CentralHeight = 1000.0;
            this.tankType = TankTypes.TankCylSt;
            this.bottom = new TankEndKloepper();
            this.top = new TankEndKloepper();
        }

        [XmlAttribute]
        public double InnerDia { get; set; }

        [XmlAttribute]
        public double CentralHeight { get; set; }

        /// <summary>Height of an optional part above the top end (0: none).</summary>
        [XmlAttribute]
        public double OptionHeight { get; set; }

        public override void Initialize()
        {
            this.Validate();
            if (this.valid)
            {
                // Each end gets the vessel's inner diameter before its Initialize, since the end's
                // height and profile are computed from it.
                this.bottom.InnerDia = this.InnerDia;
                this.bottom.Initialize();
                this.top.InnerDia = this.InnerDia;
                this.top.Initialize();
                // When validation fails, hTotal and wTotal keep their previous values, which are 0
                // for a new object.
                this.hTotal = this.bottom.Height + this.CentralHeight + this.top.Height;
                this.wTotal = this.InnerDia;
            }
        }

        /// <summary>
        /// Volume up to height he above the bottom tip, summed over 5000 horizontal slices.
        /// </summary>
        public double GetVolume(double he)
        {
            const int steps = 5000;
            double total = this.bottom.Height + this.CentralHeight + this.top.Height;
            double step = total / steps;
            double volume = 0.0;
            for (int i = 0; i < steps; i++)
            {
                // Midpoint rule: slice i is centred at (i + 0.5) * step. For example, a total of
                // 2000 gives a step of 0.4 and a first centre of 0.2.
                double y = (i + 0.5) * step;
                // Centres only rise, so the first centre above he ends the sum; that slice is
                // dropped even if it is partly below he.
                if (y > he)
                {
                    break;
                }
                double r;
                if (y < this.bottom.Height)
                {
                    // The bottom end's profile runs from the joint downward, so the distance from
                    // the joint is bottom.Height - y.
                    r = this.bottom.GetRadius(this.bottom.Height - y);
                }
                else if (y > this.bottom.Height + this.CentralHeight)
                {
                    r = this.top.GetRadius(y - this.bottom.Height - this.CentralHeight);
                }
                else
                {
                    r = this.InnerDia / 2;
                }
                // The last counted slice adds only its thickness below he, capped at step.
                // Example: step 0.4, centre 10.2 and he 10.3 give 10.3 - 10.0 = 0.3.
                volume += Math.PI * r * r * Math.Min(step, he - (y - step / 2));
            }
            return volume;
        }

        /// <summary>
        /// 33 points over the span between the fading-out heights, in percent of span and volume.
        /// </summary>
        public override bool Calculate()
        {
            this.Initialize();
            // For example, hTotal 2400 with AbglHe_0 200 and AbglHe_100 100 gives a span of 2100,
            // so point i sits 200 + 2100 * i / 32 above the tip.
            double span = this.hTotal - this.abglHe_100 - this.abglHe_0;
            // The volume below the bottom band is subtracted so that yp starts at 0 at height
            // AbglHe_0.
            double baseVolume = this.GetVolume(this.abglHe_0);
            double volume = 0.0;
            this.xp[0] = 0.0;
            this.yp[0] = 0.0;
            for (int i = 1; i <= 32; i++)
            {
                double he = this.abglHe_0 + span * i / 32;
                // After the loop, volume holds the value at i = 32, the top of the span, which
                // becomes vol_100.
                volume = this.GetVolume(he) - baseVolume;
                this.xp[i] = he - this.abglHe_0;
                this.yp[i] = volume;
            }
            this.vol_0 = 0.0;
            this.vol_100 = volume;
            // Scaling happens only when the span holds volume; otherwise the points stay in
            // absolute height and volume units.
            if (volume > 0)
            {
                for (int i = 1; i <= 32; i++)
                {
                    this.yp[i] = this.yp[i] / volume * 100;
                    this.xp[i] = this.xp[i] / span * 100;
                }
                // Set exactly to 100 so that rounding in the divisions cannot move the last point
                // off the corner.
                this.xp[32] = 100.0;
                this.yp[32] = 100.0;
            }
            // np is 33 and the result is true on every path, whether the points were scaled or
            // not.
            this.np = 33;
            return true;
        }

        public override bool Validate()
        {
            bool rc = true;
            // Clearing first keeps only the messages of the latest run. rc collects every failure
            // instead of stopping at the first, so all messages are reported.
            this.validationResult.Clear();
            if (this.InnerDia <= 0)
            {
                rc = false;
                this.validationResult.Add(new ErrorMessage("InnerDia", "Jonas_sId_151013_103202"));
            }
            if (this.CentralHeight < 0)
            {
                rc = false;
                this.validationResult.Add(new ErrorMessage("CentralHeight", "Jonas_sId_151013_103202"));
            }
            if (this.abglHe_0 < 0 || this.abglHe_100 < 0)
            {
                rc = false;
                this.validationResult.Add(new ErrorMessage("AbglHe_0", "Jonas_sId_151013_105158"));
            }
            // The &= operator still evaluates both end validations after an earlier failure, so
            // each end adds its own messages.
            rc &= this.top.Validate(this.validationResult);
            rc &= this.bottom.Validate(this.validationResult);
            this.valid = rc;
            return rc;
        }

        /// <summary>
        /// Rescales only the cylinder dimensions; for example, a factor of 0.001 turns InnerDia
        /// 1000 into 1. End dimensions and fading-out heights stay unchanged.
        /// </summary>
        public override void ChangeValues(double dFactor)
        {
            this.InnerDia *= dFactor;
            this.CentralHeight *= dFactor;
        }
    }
}
