/*
 * Height units with explicit numeric codes: m is 45 and ft is 44.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    public enum HeightUnit
    {
        m = 45,
        ft = 44,
    }
}
