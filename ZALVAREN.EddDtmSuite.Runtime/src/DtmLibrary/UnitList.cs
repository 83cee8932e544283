using System;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// The unit codes of a unit table (HART codes, or the PROFIBUS PA / FOUNDATION fieldbus codes)
    /// with their names, and the mapping of each code to its HART code, which UnitConversionTable
    /// converts with.
    /// </summary>
    public class UnitList
    {
        /// <summary>Conversion kinds of UnitConversionItem.</summary>
        public const int conv0 = 0;
        public const int conv1 = 1;
        public const int conv2 = 2;

        /// <summary>Unit classes beside the numbered ones of the conversion table.</summary>
        public const int unitClaPressure = 15;
        public const int unitClaTemperature = 16;

        /// <summary>Codes from here on are the manufacturer's extension of the HART table.</summary>
        public const int unitExtOffsetHart = 256;

        /// <summary>HART code of pascal.</summary>
        public const int unitPressurePascal = 11;

        public enum Table { HART, PB_FF, HartV1, PaV1 }

        public enum ProductType { PT_DEFAULT }

        public enum UnitListPhysicalQuantity { Undefined, Length, Pressure, Volume, Flow, Temperature, Mass }

        public enum HartUnitCodes { Meter = 45, Millimeter = 49, Centimeter = 48, Feet = 44, Inch = 47, Percent = 57, Bar = 7, None = 251 }

        /// <summary>Codes some Puls and Flex devices use outside the HART table.</summary>
        public enum PulsFlexNonStandardUnitCodes { inH2O = 1, OriginalApplicationUnit_m = 252, inh2o68f = 253 }

        /// <summary>HART code, PB/FF code, name.</summary>
        private static readonly object[,] units =
        {
            { 1, 1146, "inH2O" }, { 2, 1156, "inHg" }, { 3, 1154, "ftH2O" }, { 4, 1150, "mmH2O" }, { 5, 1158, "mmHg" },
            { 6, 1141, "psi" }, { 7, 1137, "bar" }, { 8, 1138, "mbar" }, { 9, 1144, "g/cm²" }, { 10, 1145, "kg/cm²" },
            { 11, 1130, "Pa" }, { 12, 1133, "kPa" }, { 13, 1139, "torr" }, { 14, 1140, "atm" }, { 237, 1132, "MPa" },
            { 15, 1357, "ft³/min" }, { 16, 1363, "gal/min" }, { 17, 1352, "l/min" }, { 19, 1349, "m³/h" }, { 22, 1362, "gal/s" },
            { 24, 1351, "l/s" }, { 26, 1356, "ft³/s" }, { 28, 1347, "m³/s" }, { 29, 1350, "m³/d" }, { 130, 1358, "ft³/h" },
            { 131, 1348, "m³/min" }, { 136, 1364, "gal/h" }, { 138, 1353, "l/h" },
            { 32, 1001, "°C" }, { 33, 1002, "°F" }, { 35, 1000, "K" },
            { 36, 1243, "mV" }, { 38, 1077, "Hz" }, { 39, 1211, "mA" }, { 58, 1240, "V" },
            { 40, 1048, "gal" }, { 41, 1038, "l" }, { 42, 1049, "impgal" }, { 43, 1034, "m³" }, { 46, 1051, "bbl" }, { 112, 1043, "ft³" },
            { 44, 1018, "ft" }, { 45, 1010, "m" }, { 47, 1019, "in" }, { 48, 1012, "cm" }, { 49, 1013, "mm" },
            { 50, 1058, "min" }, { 51, 1054, "s" }, { 52, 1059, "h" }, { 53, 1060, "d" },
            { 57, 1342, "%" }, { 60, 1089, "g" }, { 61, 1088, "kg" }, { 62, 1092, "t" }, { 63, 1094, "lb" },
            { 70, 1318, "g/s" }, { 71, 1319, "g/min" }, { 72, 1320, "g/h" }, { 73, 1322, "kg/s" }, { 74, 1323, "kg/min" }, { 75, 1324, "kg/h" },
            { 91, 1100, "g/cm³" }, { 92, 1097, "kg/m³" }, { 96, 1103, "kg/l" }, { 97, 1105, "g/l" },
            { 20, 1067, "ft/s" }, { 21, 1061, "m/s" }, { 251, 1997, "" }
        };

        private readonly bool hartTable;
        private readonly Dictionary<int, string> userDefinedUnits = new Dictionary<int, string>();

        public UnitList(string tableSelection)
        {
            this.hartTable = !IsFieldbusTable(tableSelection);
        }

        public UnitList(Table table)
        {
            this.hartTable = table == Table.HART || table == Table.HartV1;
        }

        public UnitList(ProductType productType)
        {
            this.hartTable = true;
        }

        /// <summary>A list of HART codes whose names are given in the column nameIndex.</summary>
        public UnitList(int nameIndex)
        {
            this.hartTable = true;
        }

        public UnitList(int nameIndex, string deviceTypeId)
        {
            this.hartTable = true;
        }

        /// <summary>Number of units the table knows.</summary>
        public int Length
        {
            get { return units.GetLength(0); }
        }

        /// <summary>Gives the code, which the table does not know or names otherwise, a name of the device's choice.</summary>
        public void SetUserDefinedUnit(int code, string name)
        {
            this.userDefinedUnits[code] = name;
        }

        /// <summary>Name of a code of this table; "" for an unknown code.</summary>
        public string Unit(int code)
        {
            string userDefined;
            if (this.userDefinedUnits.TryGetValue(code, out userDefined))
            {
                return userDefined;
            }
            int row = this.Row(code);
            return row < 0 ? "" : (string) units[row, 2];
        }

        /// <summary>Code of this table for a unit name; -1 when unknown.</summary>
        public int UnitNo(string name)
        {
            for (int row = 0; row < units.GetLength(0); row++)
            {
                if ((string) units[row, 2] == name)
                {
                    return (int) units[row, this.hartTable ? 0 : 1];
                }
            }
            return -1;
        }

        /// <summary>Code of this table for a HART code; -1 when unknown.</summary>
        public int UnitNo(int hartCode)
        {
            int row = Row(hartCode, 0);
            return row < 0 ? -1 : (int) units[row, this.hartTable ? 0 : 1];
        }

        /// <summary>HART code of a code of this table; an unknown code is given back unchanged.</summary>
        public int GetHartUnit(int code)
        {
            int row = this.Row(code);
            return row < 0 ? code : (int) units[row, 0];
        }

        public double ConvertUnit(double value, int unitFrom, int unitTo)
        {
            return UnitConversionTable.ConvertUnit(value, this.GetHartUnit(unitFrom), this.GetHartUnit(unitTo));
        }

        /// <summary>Code in the context's unit table for a HART code; unknown codes stay.</summary>
        public static int GetUnitCodeFromHart(int hartCode, DtmContext context)
        {
            return GetUnitCodeFromHart(hartCode, context == null ? "HART" : context.TypeData.UnitTableSelection);
        }

        public static int GetUnitCodeFromHart(int hartCode, string tableSelection)
        {
            if (!IsFieldbusTable(tableSelection))
            {
                return hartCode;
            }
            int row = Row(hartCode, 0);
            return row < 0 ? hartCode : (int) units[row, 1];
        }

        /// <summary>The list with each item's HART code replaced by the context's code.</summary>
        public static SelectionList GetUnitCodeFromHartList(SelectionList list, DtmContext context)
        {
            foreach (SelctionListItem item in list.Items)
            {
                int code;
                if (int.TryParse(item.Name, out code))
                {
                    item.Name = GetUnitCodeFromHart(code, context).ToString();
                }
            }
            return list;
        }

        private static bool IsFieldbusTable(string tableSelection)
        {
            return tableSelection != null && (tableSelection.StartsWith("PB") || tableSelection.StartsWith("PA") || tableSelection.StartsWith("FF"));
        }

        private int Row(int code)
        {
            return Row(code, this.hartTable ? 0 : 1);
        }

        private static int Row(int code, int column)
        {
            for (int row = 0; row < units.GetLength(0); row++)
            {
                if ((int) units[row, column] == code)
                {
                    return row;
                }
            }
            return -1;
        }
    }
}
