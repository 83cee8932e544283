using System;
using ZALVAREN.EddDtmSuite.Runtime.Tank;

namespace ZALVAREN.EddDtmSuite.Runtime.Tests
{
    public class TankTests
    {
        private const double D = 1000.0;
        private const double Cylinder = Math.PI * 500.0 * 500.0 * 1000.0;

        /// <summary>
        /// A lying cylinder of diameter 1000 and length 1000 with the same end on both sides; full
        /// volume = cylinder + 2 ends, each end worked out by hand (flat 0, hemisphere 2/3 pi r^3,
        /// cone pi r^2 L / 3, half ellipsoid 2/3 pi r^2 L, Kloepper 0.0990 D^3).
        /// </summary>
        [Theory]
        [InlineData(typeof(TankEndFlat), 0.0, 0.0)]
        [InlineData(typeof(TankEndSpheric), 0.0, 2.0 / 3.0 * Math.PI * 500.0 * 500.0 * 500.0)]
        [InlineData(typeof(TankEndCone), 300.0, Math.PI * 500.0 * 500.0 * 300.0 / 3.0)]
        [InlineData(typeof(TankEndSlope), 300.0, Math.PI * 500.0 * 500.0 * 300.0 / 3.0)]
        [InlineData(typeof(TankEndRounded), 250.0, 2.0 / 3.0 * Math.PI * 500.0 * 500.0 * 250.0)]
        [InlineData(typeof(TankEndKloepper), 0.0, 0.0990 * D * D * D)]
        public void LyingTankHoldsCylinderAndBothEnds(Type endType, double length, double endVolume)
        {
            TankDefinitionLy tank = new TankDefinitionLy { InnerDia = D, CentralHeight = 1000.0 };
            tank.bottom = NewEnd(endType, length);
            tank.top = NewEnd(endType, length);

            Assert.True(tank.Calculate());

            double expected = Cylinder + 2 * endVolume;
            Assert.InRange(tank.Vol_100, expected * 0.99, expected * 1.01);
            Assert.Equal(33, tank.Np);
        }

        [Fact]
        public void QuarterHeightOfAFlatEndedLyingTankHoldsTheCircleSegment()
        {
            TankDefinitionLy tank = new TankDefinitionLy { InnerDia = D, CentralHeight = 1000.0 };
            tank.bottom = new TankEndFlat();
            tank.top = new TankEndFlat();

            tank.Calculate();

            // Segment of height 250 in a circle of radius 500: r^2 acos(0.5) - 250 sqrt(500^2 - 250^2).
            double segment = 500.0 * 500.0 * Math.Acos(0.5) - 250.0 * Math.Sqrt(500.0 * 500.0 - 250.0 * 250.0);
            Assert.Equal(25.0, tank.Xp[8], 6);
            Assert.InRange(tank.Yp[8], 100 * segment / (Math.PI * 250000.0) - 0.2, 100 * segment / (Math.PI * 250000.0) + 0.2);
        }

        private static TankEnd NewEnd(Type endType, double length)
        {
            TankEnd end = (TankEnd) Activator.CreateInstance(endType);
            end.SphereConeL = length;
            return end;
        }
    }
}
