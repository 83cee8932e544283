/*
 * Status codes for the level and interface echoes and distances in the curve information classes.
 * Both enums share the values 0 to 3 and add aliases Ok and NotSignificant for 0 and 1.
 */
namespace ZALVAREN.APP.ServiceInterface
{
    public enum EchoStatus
    {
        VisibleAndValid = 0,
        InvisibleAndValid = 1,
        Invalid = 2,
        Unknown = 3,
        water = 4,
        Ok = VisibleAndValid,
        NotSignificant = InvisibleAndValid
    }

    public enum DistanceStatus
    {
        NonLimitedAndValid = 0,
        LimitedAndValid = 1,
        Invalid = 2,
        Unknown = 3,
        isZero = 4,
        NotAvailable = 5,
        Ok = NonLimitedAndValid,
        NotSignificant = LimitedAndValid
    }
}
