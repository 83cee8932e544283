/*
 * Converts numeric values between integer unit codes using two static tables of conversion items,
 * each carrying a class, a conversion kind and its constants. getItem maps a code either straight
 * to a position in the main table or, past an offset, to the extension table. ConvertUnit undoes
 * the source item's formula to reach a base value for the class, then applies the target item's
 * formula. A density-aware overload bridges class 2 and the pressure class through unit 45 and
 * UnitList.unitPressurePascal. The class queries share the same lookup, and unknown codes make
 * conversions return the input unchanged and class queries return false.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Every member is static and nothing in this class writes to the tables after initialisation,
    /// so the same item objects are shared by every caller.
    /// </summary>
    public class UnitConversionTable
    {
        #region constants

        /// <summary>
        /// The array position is the unit code itself, so inserting or removing an entry shifts
        /// every later code onto the wrong item; entries built with no arguments only hold
        /// positions. For conv0 items the value in the item's own unit is the base value times
        /// Factor. For example, position 8 has factor 1000.0 and position 7 has factor 1.0, so a
        /// base value of 2 reads 2000 in code 8 and 2 in code 7.
        /// </summary>
        private static UnitConversionItem[] ItemsHART = new UnitConversionItem[]
        {
            new UnitConversionItem(),
            new UnitConversionItem(UnitList.unitClaPressure,        UnitList.conv0, 402.18,            0,      0),
            new UnitConversionItem(UnitList.unitClaPressure,        UnitList.conv0, 29.53,             0,      0),
            new UnitConversionItem(UnitList.unitClaPressure,        UnitList.conv0, 33.515,            0,      0),
            new UnitConversionItem(UnitList.unitClaPressure,        UnitList.conv0, 10197.0,           0,      0),
            new UnitConversionItem(UnitList.unitClaPressure,        UnitList.conv0, 750.1,             0,      0),
            new UnitConversionItem(UnitList.unitClaPressure,        UnitList.conv0, 14.504,            0,      0),
            new UnitConversionItem(UnitList.unitClaPressure,        UnitList.conv0, 1.0,               0,      0),
            new UnitConversionItem(UnitList.unitClaPressure,        UnitList.conv0, 1000.0,            0,      0),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(UnitList.unitClaPressure,        UnitList.conv0, 100000.0,          0,      0),
            new UnitConversionItem(UnitList.unitClaPressure,        UnitList.conv0, 100.0,             0,      0),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(9,                               UnitList.conv0, 2.118880002,       0,      0),
            new UnitConversionItem(9,                               UnitList.conv0, 15.85032306,       0,      0),
            new UnitConversionItem(9,                               UnitList.conv0, 60.0,              0,      0),
            new UnitConversionItem(9,                               UnitList.conv0, 13.1981549,        0,      0),
            new UnitConversionItem(9,                               UnitList.conv0, 3.6,               0,      0),
            new UnitConversionItem(4,                               UnitList.conv0, 3.2808399,         0,      0),
            new UnitConversionItem(4,                               UnitList.conv0, 1.0,               0,      0),
            new UnitConversionItem(9,                               UnitList.conv0, 0.264172051,       0,      0),
            new UnitConversionItem(9,                               UnitList.conv0, 0.02282446532,     0,      0),
            new UnitConversionItem(9,                               UnitList.conv0, 1.0,               0,      0),
            new UnitConversionItem(9,                               UnitList.conv0, 0.0864,            0,      0),
            new UnitConversionItem(9,                               UnitList.conv0, 0.035314667,       0,      0),
            new UnitConversionItem(9,                               UnitList.conv0, 3051.187205,       0,      0),
            new UnitConversionItem(9,                               UnitList.conv0, 0.001,             0,      0),
            new UnitConversionItem(9,                               UnitList.conv0, 86.4,              0,      0),
            new UnitConversionItem(9,                               UnitList.conv0, 791.8892939,       0,      0),
            new UnitConversionItem(9,                               UnitList.conv0, 19005.34305,       0,      0),
            new UnitConversionItem(UnitList.unitClaTemperature,     UnitList.conv0, 1.0,               0,      0),
            new UnitConversionItem(UnitList.unitClaTemperature,     UnitList.conv1, 1.8,               32.0,   0),
            new UnitConversionItem(),
            new UnitConversionItem(UnitList.unitClaTemperature,     UnitList.conv1, 1.0,               273.16, 0),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(14,                              UnitList.conv0, 264.172107,        0,      0),
            new UnitConversionItem(14,                              UnitList.conv0, 1000.0,            0,      0),
            new UnitConversionItem(),
            new UnitConversionItem(14,                              UnitList.conv0, 1.0,               0,      0),
            new UnitConversionItem(2,                               UnitList.conv0, 3.2808399,         0,      0),
            new UnitConversionItem(2,                               UnitList.conv0, 1.0,               0,      0),
            new UnitConversionItem(14,                              UnitList.conv0, 6.28981077,        0,      0),
            new UnitConversionItem(2,                               UnitList.conv0, 39.3700787,        0,      0),
            new UnitConversionItem(2,                               UnitList.conv0, 100.0,             0,      0),
            new UnitConversionItem(2,                               UnitList.conv0, 1000.0,            0,      0),
            new UnitConversionItem(7,                               UnitList.conv0, 0.016666667,       0,      0),
            new UnitConversionItem(7,                               UnitList.conv0, 1.0,               0,      0),
            new UnitConversionItem(7,                               UnitList.conv0, 0.000277778,       0,      0),
            new UnitConversionItem(7,                               UnitList.conv0, 1.15741e-05,       0,      0),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(6,                               UnitList.conv0, 1.0,               0,      0),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(5,                               UnitList.conv0, 1.0,               0,      0),
            new UnitConversionItem(5,                               UnitList.conv0, 0.001,             0,      0),
            new UnitConversionItem(5,                               UnitList.conv0, 1e-06,             0,      0),
            new UnitConversionItem(5,                               UnitList.conv0, 0.002204623,       0,      0),
            new UnitConversionItem(5,                               UnitList.conv0, 1.10231e-06,       0,      0),
            new UnitConversionItem(5,                               UnitList.conv0, 9.84207e-07,       0,      0),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(10,                              UnitList.conv0, 1.0,               0,      0),
            new UnitConversionItem(10,                              UnitList.conv0, 60.0,              0,      0),
            new UnitConversionItem(10,                              UnitList.conv0, 3600.0,            0,      0),
            new UnitConversionItem(10,                              UnitList.conv0, 0.001,             0,      0),
            new UnitConversionItem(10,                              UnitList.conv0, 0.06,              0,      0),
            new UnitConversionItem(10,                              UnitList.conv0, 3.6,               0,      0),
            new UnitConversionItem(10,                              UnitList.conv0, 86.4,              0,      0),
            new UnitConversionItem(10,                              UnitList.conv0, 6e-05,             0,      0),
            new UnitConversionItem(10,                              UnitList.conv0, 0.0036,            0,      0),
            new UnitConversionItem(10,                              UnitList.conv0, 0.0864,            0,      0),
            new UnitConversionItem(10,                              UnitList.conv0, 0.002204623,       0,      0),
            new UnitConversionItem(10,                              UnitList.conv0, 0.132277357,       0,      0),
            new UnitConversionItem(10,                              UnitList.conv0, 7.936641432,       0,      0),
            new UnitConversionItem(10,                              UnitList.conv0, 190.4793944,       0,      0),
            new UnitConversionItem(10,                              UnitList.conv0, 6.61387e-05,       0,      0),
            new UnitConversionItem(10,                              UnitList.conv0, 0.003968321,       0,      0),
            new UnitConversionItem(10,                              UnitList.conv0, 0.095239697,       0,      0),
            new UnitConversionItem(10,                              UnitList.conv0, 0.003543144,       0,      0),
            new UnitConversionItem(10,                              UnitList.conv0, 0.085035444,       0,      0),
            new UnitConversionItem(),
            new UnitConversionItem(1,                               UnitList.conv0, 1.0,               0,      0),
            new UnitConversionItem(1,                               UnitList.conv0, 1.0,               0,      0),
            new UnitConversionItem(1,                               UnitList.conv0, 1000.0,            0,      0),
            new UnitConversionItem(1,                               UnitList.conv0, 8.345404488,       0,      0),
            new UnitConversionItem(1,                               UnitList.conv0, 62.42796056,       0,      0),
            new UnitConversionItem(1,                               UnitList.conv0, 1.0,               0,      0),
            new UnitConversionItem(1,                               UnitList.conv0, 1.0,               0,      0),
            new UnitConversionItem(1,                               UnitList.conv0, 1000.0,            0,      0),
            new UnitConversionItem(1,                               UnitList.conv0, 0.036127292,       0,      0),
            new UnitConversionItem(1,                               UnitList.conv0, 0.842777467,       0,      0),
            new UnitConversionItem(1,                               UnitList.conv1, 200.0,             -200.0, 0),
            new UnitConversionItem(11,                              UnitList.conv2, 0,                 261.3,  -261.3),
            new UnitConversionItem(1,                               UnitList.conv2, 0,                 145.0,  -145.0),
            new UnitConversionItem(1,                               UnitList.conv2, 0,                 -130.0, 140.0),
            new UnitConversionItem(1,                               UnitList.conv2, 0,                 -131.5, 141.5),
            new UnitConversionItem(3,                               UnitList.conv0, 1.0,               0,      0),
            new UnitConversionItem(3,                               UnitList.conv0, 1.0,               0,      0),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(14,                              UnitList.conv0, 35.31466688,       0,      0),
            new UnitConversionItem(14,                              UnitList.conv0, 61023.7439,        0,      0),
            new UnitConversionItem(4,                               UnitList.conv0, 39.3700787,        0,      0),
            new UnitConversionItem(4,                               UnitList.conv0, 2362.204722,       0,      0),
            new UnitConversionItem(4,                               UnitList.conv0, 196.850394,        0,      0),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(4,                               UnitList.conv0, 3600.0,            0,      0),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(5,                               UnitList.conv0, 0.035273962,       0,      0),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(9,                               UnitList.conv0, 127.1328001,       0,      0),
            new UnitConversionItem(9,                               UnitList.conv0, 0.06,              0,      0),
            new UnitConversionItem(9,                               UnitList.conv0, 0.006289,          0,      0),
            new UnitConversionItem(9,                               UnitList.conv0, 0.377388,          0,      0),
            new UnitConversionItem(9,                               UnitList.conv0, 22.643319,         0,      0),
            new UnitConversionItem(9,                               UnitList.conv0, 543.4396506,       0,      0),
            new UnitConversionItem(9,                               UnitList.conv0, 951.0193885,       0,      0),
            new UnitConversionItem(9,                               UnitList.conv0, 0.2199692483,      0,      0),
            new UnitConversionItem(9,                               UnitList.conv0, 3600.0,            0,      0),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(11,                              UnitList.conv2, 0,                 260.0,  -260.0),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(14,                              UnitList.conv0, 0.000264172,       0,      0),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(9,                               UnitList.conv0, 22824.46532,       0,      0),
            new UnitConversionItem(14,                              UnitList.conv0, 10.0,              0,      0),
            new UnitConversionItem(UnitList.unitClaPressure,        UnitList.conv0, 0.1,               0,      0),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(12,                              UnitList.conv0, 0.671962,          0,      0),
            new UnitConversionItem(12,                              UnitList.conv0, 1.0,               0,      0),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem()
        };

        /// <summary>
        /// Codes from UnitList.unitExtOffsetHart upward index this table after subtracting that
        /// offset. The first extension code is at offset 0 and the populated items sit at offsets
        /// 3, 4, 7 and 8, so the same position rules as the main table apply.
        /// </summary>
        private static UnitConversionItem[] ItemsExtension = new UnitConversionItem[]
        {
            new UnitConversionItem(),
            new UnitConversionItem(),
            new UnitConversionItem(),

            new UnitConversionItem(4, UnitList.conv0, 3600.0, 0, 0),
            new UnitConversionItem(4, UnitList.conv0, 11811.023640000001, 0, 0),
            new UnitConversionItem(),
            new UnitConversionItem(),

            new UnitConversionItem(4, UnitList.conv0, 1.0, 0, 0),
            new UnitConversionItem(4, UnitList.conv0, 0.304799999536704, 0, 0),
        };

        #endregion constants

        #region implementation

        /// <summary>
        /// Returns the conversion item for a code, or null when the code falls in neither table.
        /// Callers treat null as an unknown unit, never as an error.
        /// </summary>
        private static UnitConversionItem getItem(int unitNo)
        {
            // The main table is checked first, so any code below its length resolves there even if
            // the extension range were placed to overlap it.
            if(unitNo >= 0 && unitNo < ItemsHART.Length)
                return ItemsHART[unitNo];
            // The code is checked against both ends of the extension range before the subtraction,
            // so the computed index stays between 0 and ItemsExtension.Length - 1.
            if(unitNo >= UnitList.unitExtOffsetHart && unitNo < UnitList.unitExtOffsetHart + ItemsExtension.Length)
                return ItemsExtension[unitNo-UnitList.unitExtOffsetHart];
            // This covers negative codes, the gap between the two tables and codes past the end of
            // the extension table.
            return null;
        }

        /// <summary>
        /// Converts a temperature difference rather than a reading, so only the scale factor
        /// matters and offsets are ignored. Code 33 is the table item with factor 1.8, and every
        /// other temperature item has factor 1.0. For example, a difference of 18 in code 33
        /// becomes 10 in any other code, and 10 going to code 33 becomes 18.
        /// </summary>
        public static double ConvertTemperatureDifferenceUnit(double valIn, int unitFrom, int unitTo)
        {
            // Codes other than 33 leave the value unchanged, including unknown codes and codes
            // outside the temperature class.
            double valOut = valIn;
            // This first step brings the value from code 33 down to the factor-1.0 scale.
            if (unitFrom == 33)
            {
                valOut = valIn / 1.8;
            }
            // Both checks can apply: from 33 to 33 divides and multiplies by 1.8 and returns the
            // input, apart from floating-point rounding.
            if (unitTo == 33)
            {
                 valOut = valOut * 1.8;
            }
            return valOut;
        }

        /// <summary>
        /// Converts in two stages through a base value for the class. The first switch inverts the
        /// source item's formula and the second applies the target item's formula. No class
        /// comparison is made here, so two codes from different classes still give a number. For
        /// example, 29.008 from code 6 (factor 14.504) to code 8 (factor 1000.0) gives 29.008 /
        /// 14.504 = 2, then 2 * 1000 = 2000.
        /// </summary>
        public static double ConvertUnit(double valIn, int unitFrom, int unitTo)
        {
            UnitConversionItem itemFrom = getItem(unitFrom);
            UnitConversionItem itemTo = getItem(unitTo);

            // An unknown code on either side returns the input untouched rather than throwing, so
            // callers cannot tell a failed lookup from a conversion with ratio 1.
            if(itemFrom == null || itemTo == null)
                return valIn;

            double val = valIn;
            // A Conversion value that matches none of the cases leaves val equal to the input for
            // this stage.
            switch(itemFrom.Conversion)
            {
                case(UnitList.conv0):
                    // A zero factor skips the division, so the input passes through as the base
                    // value instead of producing infinity.
                    if (itemFrom.Factor != 0) val = valIn / itemFrom.Factor;
                    break;
                case(UnitList.conv1):
                    // This inverts value = base * Factor + Offset. For code 33 (factor 1.8, offset
                    // 32), an input of 212 gives (212 - 32) / 1.8 = 100.
                    if(itemFrom.Factor != 0) val = (valIn - itemFrom.Offset) / itemFrom.Factor;
                    break;
                case(UnitList.conv2):
                    // This inverts a reciprocal formula, value = Offset + Numerator / base. When
                    // the input equals Offset, the division is skipped and the raw input is
                    // carried forward as the base value.
                    if((valIn - itemFrom.Offset) != 0) 
                        val = itemFrom.Numerator / (valIn - itemFrom.Offset);
                    break;
            }
            // This stage starts from the base value left by the first switch, not from the input.
            switch(itemTo.Conversion)
            {
                case(UnitList.conv0):
                    // A zero Factor on the target side yields 0, because nothing guards this
                    // multiplication.
                    val = val * itemTo.Factor;
                    break;
                case(UnitList.conv1):
                    // Continuing the code 33 example in the other direction: a base value of 100
                    // gives 100 * 1.8 + 32 = 212.
                    val = val * itemTo.Factor + itemTo.Offset;
                    break;
                case(UnitList.conv2):
                    // This mirrors the inverse step, so going from and to the same conv2 item
                    // returns Offset + Numerator / (Numerator / (v - Offset)) = v. A zero base
                    // value has no reciprocal and is mapped to 0.0.
                    if(val != 0)
                        val = itemTo.Offset + itemTo.Numerator / val;
                    else
                        val = 0.0;
                    break;
            }
            return val;
        }

        /// <summary>
        /// Same as ConvertUnit, but it can cross between class 2 and the pressure class by scaling
        /// with density. Every other pair of classes goes to the plain overload and ignores
        /// density. Unknown codes still return the input unchanged.
        /// </summary>
        public static double ConvertUnit(double valIn, int unitFrom, int unitTo, double density)
        {
            UnitConversionItem itemFrom = getItem(unitFrom);
            UnitConversionItem itemTo = getItem(unitTo);

            if(itemFrom == null || itemTo == null)
                return valIn;

            // Any density below 0.001, including zero or a negative value, is raised to 0.001.
            // This keeps the divisions below finite, but a zero density then acts as 0.001.
            if(density < 0.001) density = 0.001;

            // Class 2 is the source class for the density path. Code 45 is its factor-1.0 item and
            // serves as the fixed unit for the product.
            if(itemFrom.Class == 2)
            {
                // The value is first brought to code 45, then multiplied by density, 1000.0 and
                // 9.80665 to give a value in UnitList.unitPressurePascal, which is then converted
                // to the target. For example, 2 in code 45 with density 1 gives 2 * 1 * 1000 *
                // 9.80665 = 19613.3.
                if(itemTo.Class == UnitList.unitClaPressure)
                    return ConvertUnit(ConvertUnit(valIn, unitFrom, 45) * density * 1000.0 * 9.80665, UnitList.unitPressurePascal, unitTo);
                // From class 2 to any class other than pressure, the value goes through the plain
                // conversion without density.
                return ConvertUnit(valIn, unitFrom, unitTo);
            }
            // This is the reverse of the class 2 path, entered only when the source is a pressure
            // code.
            if(itemFrom.Class == UnitList.unitClaPressure)
            {
                // The pressure is brought to UnitList.unitPressurePascal, divided by density,
                // 1000.0 and 9.80665, read as code 45, and converted to the target. For example,
                // 19613.3 with density 1 gives 2 in code 45. With density left at 0.001 the same
                // input gives 2000.
                if(itemTo.Class == 2)
                    return ConvertUnit(ConvertUnit(valIn, unitFrom, UnitList.unitPressurePascal) / density / 1000.0 / 9.80665, 45, unitTo);
                return ConvertUnit(valIn, unitFrom, unitTo);
            }
            // Reached when the source is neither class 2 nor pressure, so density plays no part
            // even if the target is one of those classes.
            return ConvertUnit(valIn, unitFrom, unitTo);
        }

        /// <summary>
        /// This is true only for codes whose table item carries UnitList.unitClaPressure. Unknown
        /// codes give false.
        /// </summary>
        public static bool IsPressureUnit(int unitCodeHART)
        {
            UnitConversionItem item = getItem(unitCodeHART);
            if(item == null) return false;
            return (item.Class == UnitList.unitClaPressure);
        }

        /// <summary>
        /// This is true only for items of UnitList.unitClaTemperature, which in the main table are
        /// the codes 32, 33 and 35.
        /// </summary>
        public static bool IsTemperatureUnit(int unitCodeHART)
        {
            UnitConversionItem item = getItem(unitCodeHART);
            if(item == null) return false;
            return (item.Class == UnitList.unitClaTemperature);
        }

        /// <summary>
        /// This compares the class of the two items. If either code is unknown, the result is false
        /// even when both codes are equal.
        /// </summary>
        public static bool IsSameClass(int unitCodeHART1, int unitCodeHART2)
        {
            UnitConversionItem item1 = getItem(unitCodeHART1);
            UnitConversionItem item2 = getItem(unitCodeHART2);
            // Checking for null first makes two unknown codes compare as different rather than
            // matching on a missing item.
            if(item1 == null || item2 == null) return false;
            return (item1.Class == item2.Class);
        }

        #endregion implementation
    }
}
