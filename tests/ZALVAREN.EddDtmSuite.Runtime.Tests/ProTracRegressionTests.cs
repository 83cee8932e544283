using System;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.Tests
{
    public class ProTracRegressionTests
    {
        /// <summary>
        /// Count rates 1, e and e^2 at densities 1.0, 0.8 and 0.6 lie exactly on density =
        /// -0.2 ln x + 1: the fit is perfect, and at x = 5 the curve gives 1 - 0.2 ln 5 = 0.678112.
        /// The x axis is rounded out to 10, so the 128 curve points are 10/128 apart.
        /// </summary>
        [Fact]
        public void ExponentialFitThroughThreePointsFollowsTheLogLine()
        {
            var formula = new ProTracLinRegressionFormularExponentiell(0.1, 0.08);
            LinearizationPoint[] points = { new LinearizationPoint(1.0, 1.0), new LinearizationPoint(Math.E, 0.8), new LinearizationPoint(Math.E * Math.E, 0.6) };

            LinearizationPoint[] curve = formula.GetRegressionCurve(points);

            Assert.Equal(128, curve.Length);
            Assert.Equal(1.0, formula.CorrelationCoeff, 6);
            Assert.Equal(ProTracLinRegressionFormularBase.CorrelationStatusEnum.ok, formula.CorrelationStatus);
            LinearizationPoint atFive = curve.Single(p => Math.Abs(p.X - 5.0) < 1e-9);
            Assert.Equal(0.678112, atFive.Y, 6);
        }

        /// <summary>
        /// A weigh point at count rate 0 can't be fitted (ln 0), so with no null rate one point is
        /// left, which fits no line: no curve is drawn.
        /// </summary>
        [Fact]
        public void WeighFitWithOnePointLeftBesideAZeroCountRateDrawsNoCurve()
        {
            var formula = new ProTracLinRegressionFormularWeightrac(0.0);
            LinearizationPoint[] points = { new LinearizationPoint(0.0, 0.0), new LinearizationPoint(1000.0, 50.0) };

            Assert.Empty(formula.GetRegressionCurve(points));
        }

        [Fact]
        public void HeavyBaumeConvertsBothWays()
        {
            var formula = new ProTracLinRegressionFormularDegBaumeHt(0.1, 0.08);

            // 145 - 145 / 1.45 = 45, and back 145 / (145 - 45) = 1.45; the poles give 0.
            Assert.Equal(45.0, formula.GetValueInUnit(1.45), 9);
            Assert.Equal(1.45, formula.GetValueInDensity(45.0), 9);
            Assert.Equal(0.0, formula.GetValueInDensity(145.0));
        }
    }
}
