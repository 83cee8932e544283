/*
 * VVO value type codes: signed and unsigned integers, float, characters, byte arrays.
 */
namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public enum VVO3DataTypes
    {
        VS8 = 0,
        VU8 = 1,
        VS16 = 2,
        VU16 = 3,
        VS32 = 4,
        VU32 = 5,
        VFLT32 = 6,
        VCHAR = 7,
        BYTEARRAY = 8
    }
}
