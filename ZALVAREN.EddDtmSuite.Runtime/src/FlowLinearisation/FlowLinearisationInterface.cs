/*
 * Declares the contract for a flow linearisation calculation and the codes its dimension check can
 * return. An implementation checks its dimensions and reports the result as a DimensionErrorCode,
 * has an Init step, returns the discharge for a given height, and builds a two-dimensional float
 * table.
 */
namespace FlowLinearisation
{
    public enum DimensionErrorCode
    {
        /// <summary>
        /// Members have no explicit values, so noError is 0 and also the enum's default. The rest
        /// count up by declaration order, so reordering or inserting members changes their numbers.
        /// </summary>
        noError,
        maxHeightLowerAsMinHeight,
        minHeightToLow,
        maxHeightToHigh,
        throatDiameterToLow,
        heightToLengthRatioToLow,
        approachDiameterHigherThanThroatDiameter,
        throatDiameterToThroatLengthRation,
        throatToApproachRatioToHigh,
        throatBedWidthToLow,
        maxHeightToThroatBedWithRatioToHigh,
        maxHeightToThroatLengthRatioToHeigh,
        weirToWatersurfaceHeightToweirHeigtRatioToLarge,
        weirToWatersurfaceHeightToweirLengthRatioToLarge,
        NotchAngelLessThan20,
        NotchAngelAbove100,
        maxHeightToPlateHeightRatioToHigh,
        plateNotchWidthToLow,
        plateHeightToNotchToSmall,
        approachWidthToPlateNotchWidthRatioToLow,
        approachIsSmallerThanPlateNotchWith,
    }

    public interface FlowLinearisationInterface
    {
        DimensionErrorCode CheckFlumeDimensions();

        void Init();

        double GetDischargeValueForHeight(double height);

        float[,] CalcLinearisationTable();
    }

}
