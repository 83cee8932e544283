/*
 * Checks CalculateAngle in both units; the expected values fit atan(distance / height) in degrees,
 * e.g. atan(100 / 173) ≈ 30.03° and atan(12 / 12) = 45°.
 */
using NormeBex.Business.ALH;
using NormeBex.Contracts.ALH.Enums;

namespace NormeBex.Business.Tests
{
    public class AlignmentHelpManagerTests
    {
        [Theory]
        [InlineData(UnitEnum.Metric, 1, 73, 1, 0, 30.03)]   // 173 cm high, 100 cm away
        [InlineData(UnitEnum.Imperial, 1, 0, 0, 12, 45.0)]  // 1 ft high, 12 in away
        [InlineData(UnitEnum.Metric, 0, 0, 5, 0, 0.0)]      // no height: no angle
        public void The_angle_is_worked_out_from_the_heights_and_distances_in_the_chosen_unit(UnitEnum unit, int heightLarge, int heightSmall, int distanceLarge, int distanceSmall, double degrees)
        {
            var angle = new AlignmentHelpManager().CalculateAngle(unit, heightLarge, heightSmall, distanceLarge, distanceSmall);

            // The third argument compares to two decimal places, so 30.03 matches any result that
            // rounds to it.
            Assert.Equal(degrees, (double)angle, 2);
        }
    }
}
