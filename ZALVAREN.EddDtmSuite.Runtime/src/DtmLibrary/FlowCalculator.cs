using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// The linearisation table of a flow given by a formula Q = K h^Exp over the level h.
    /// </summary>
    public class FlowCalculator
    {
        public enum CalculationResult { Ok, ExpTooSmall, H100TooSmall, KTooSmall, SpanTooSmall, SupresionHeightTooLow, SupresionHeightTooHigh }

        private readonly double k;
        private readonly double exponent;

        public FlowCalculator(double k, double exponent)
        {
            this.k = k;
            this.exponent = exponent;
        }

        /// <summary>The flow at level h.</summary>
        public double FlowValue(double h)
        {
            return h <= 0 ? 0.0 : this.k * Math.Pow(h, this.exponent);
        }

        /// <summary>
        /// 33 points over the level 0 to h100, both in percent of h100 and of the flow at h100. Below
        /// the flow suppression height minHeight the flow is 0.
        /// </summary>
        public CalculationResult CalcLinTable(double h100, double minHeight, out double[] tabX, out double[] tabY)
        {
            tabX = new double[33];
            tabY = new double[33];
            if (this.exponent <= 0)
            {
                return CalculationResult.ExpTooSmall;
            }
            if (this.k <= 0)
            {
                return CalculationResult.KTooSmall;
            }
            if (h100 <= 0)
            {
                return CalculationResult.H100TooSmall;
            }
            if (minHeight < 0)
            {
                return CalculationResult.SupresionHeightTooLow;
            }
            if (minHeight >= h100)
            {
                return CalculationResult.SupresionHeightTooHigh;
            }
            double q100 = this.k * Math.Pow(h100, this.exponent);
            for (int i = 0; i < 33; i++)
            {
                double h = h100 * i / 32;
                tabX[i] = 100.0 * i / 32;
                tabY[i] = h < minHeight ? 0.0 : 100.0 * this.k * Math.Pow(h, this.exponent) / q100;
            }
            return CalculationResult.Ok;
        }
    }
}
