/*
 * Combines a height and a distance, each given as a large and a small unit part, and returns in
 * degrees the angle whose tangent is distance divided by height.
 */
using System;
using NormeBex.Contracts.ALH.Intefaces;
using NormeBex.Contracts.ALH.Enums;

namespace NormeBex.Business.ALH
{
    public class AlignmentHelpManager : IAlignmentHelpManager
    {
        public decimal CalculateAngle(UnitEnum unit, int heigthLarge, int heigthSmall, int distanceLarge, int distanceSmall)
        {
            double height = 0;
            double distance = 0;
            // Centimeter totals are large times 100 plus small. Inch totals are large times 12
            // plus small. Any other unit leaves both totals at 0, so the result is 0.
            if (unit == UnitEnum.Centimeter)
            {
                height = heigthLarge * 100 + heigthSmall;
                distance = distanceLarge * 100 + distanceSmall;
            }
            else if (unit == UnitEnum.Inch)
            {
                double heigthRecalculated = (heigthLarge * 12);
                double distanceRecalculated = (distanceLarge * 12);
                height = heigthRecalculated + heigthSmall;
                distance = distanceRecalculated + distanceSmall;
            }

            if (height > 0 && distance > 0)
            {
                // Example: height 1 and 0 with distance 1 and 0 in centimeters gives 100 and 100,
                // and atan(1) turns into 45 degrees.
                return new decimal(Math.Atan(distance / height) * 180/Math.PI);
            }

            return new decimal(0);
        }
    }
}
