using NormeBex.Contracts.ALH.Enums;

namespace NormeBex.Contracts.ALH.Intefaces
{
    /// <summary>
    /// Works out the mounting angle from two heights and two distances of the installation
    /// position.
    /// </summary>
    public interface IAlignmentHelpManager
    {
        /// <summary>
        /// Calculates the angle for the alignmenet help.
        /// This method assumes and distance and height are greater than 0.
        /// </summary>
        /// <param name="unit">The used unit: meter or feet</param>
        /// <param name="heigthLarge">The larger height of the installation position.</param>
        /// <param name="heigthSmall">The smaller height of the installation position.</param>
        /// <param name="distanceLarge">The large distance of the installation position.</param>
        /// <param name="distanceSmall">The small distance of the installation position</param>
        /// <returns></returns>
        decimal CalculateAngle(UnitEnum unit, int heigthLarge, int heigthSmall, int distanceLarge, int distanceSmall);
    }
}
