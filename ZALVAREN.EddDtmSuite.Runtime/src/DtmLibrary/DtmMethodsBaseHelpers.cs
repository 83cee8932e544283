using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Helpers the method classes share: the device's fieldbus, version and approvals, parsing,
    /// block numbering and the common unit and selection lists.
    /// </summary>
    public partial class DtmMethodsBase
    {
        /// <summary>A point of a linearisation table.</summary>
        public struct LtPts
        {
            public int x;
            public int y;

            public LtPts(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        #region device family

        /// <summary>
        /// A new instance of the method class of a device family, named by the context's
        /// FunctionNameSpace ("P3Bar" gives P3BarFunctions, "Plics" PlicsMethods); null when unknown.
        /// </summary>
        public static DtmMethodsBase GetFunctionsByNamespace(string functionNameSpace)
        {
            if (string.IsNullOrEmpty(functionNameSpace))
            {
                return null;
            }
            Type cached;
            lock (FunctionTypes)
            {
                if (FunctionTypes.TryGetValue(functionNameSpace, out cached))
                {
                    return (DtmMethodsBase) Activator.CreateInstance(cached);
                }
            }
            Type found = null;
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (System.Reflection.ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (Type type in types)
                {
                    if ((type.Name == functionNameSpace + "Functions" || type.Name == functionNameSpace + "Methods") &&
                        typeof(DtmMethodsBase).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                    {
                        found = type;
                    }
                }
            }
            if (found == null)
            {
                return null;
            }
            lock (FunctionTypes)
            {
                FunctionTypes[functionNameSpace] = found;
            }
            return (DtmMethodsBase) Activator.CreateInstance(found);
        }

        private static readonly Dictionary<string, Type> FunctionTypes = new Dictionary<string, Type>();

        /// <summary>The device model number: the last three digits of the device type id ("160840" gives "840").</summary>
        protected static string ModelNumber(DtmMethodArgument arg)
        {
            string id = arg.Context.DeviceTypeId ?? "";
            return id.Length >= 3 ? id.Substring(id.Length - 3) : id;
        }

        public bool IsMet8xx(DtmMethodArgument arg)
        {
            return ModelNumber(arg).StartsWith("8");
        }

        public bool IsMet86x(DtmMethodArgument arg)
        {
            return ModelNumber(arg).StartsWith("86");
        }

        /// <summary>The device is a plicsmobile of either generation.</summary>
        public bool IsPlicsMobile(DtmMethodArgument arg)
        {
            return SubDeviceId(arg).FamilyName.StartsWith("PLICSMOBILE");
        }

        /// <summary>
        /// The code of the PLICSMOBILE2G1 family (ZalvarenSubDeviceId.FamilyName), compared as it
        /// is: ZalvarenSubDeviceId's constructor asks this of every six-digit code.
        /// </summary>
        public static bool IsPlicsMobile2(string subDeviceType)
        {
            return subDeviceType?.Trim() == "160763";
        }

        #endregion

        #region fieldbus, version, approvals

        protected static ZalvarenSubDeviceId SubDeviceId(DtmMethodArgument arg)
        {
            return new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
        }

        public bool IsHart(DtmMethodArgument arg)
        {
            return SubDeviceId(arg).IsHartDevice();
        }

        public bool IsPa(DtmMethodArgument arg)
        {
            return SubDeviceId(arg).BusType == ZalvarenSubDeviceId.BusTypes.pb;
        }

        public bool IsFf(DtmMethodArgument arg)
        {
            return SubDeviceId(arg).BusType == ZalvarenSubDeviceId.BusTypes.ff;
        }

        public bool IsModbus(DtmMethodArgument arg)
        {
            return SubDeviceId(arg).BusType == ZalvarenSubDeviceId.BusTypes.modbus;
        }

        public bool IsConnectedViaHart(DtmMethodArgument arg)
        {
            return arg.Context.ConnectedViaFieldbus == DtmContext.FieldbusProtocols.HART;
        }

        public bool IsOnline(DtmMethodArgument arg)
        {
            return arg.Context.CommunicationPossible;
        }

        /// <summary>True when the device has the SIL approval (variable ApprovalSil set).</summary>
        public bool IsSIL(DtmMethodArgument arg)
        {
            InstanceVariable sil = arg.Variables.GetVariable("ApprovalSil");
            return sil != null ? sil.ValueInt != 0 : arg.Context.TypeData.ApprovalSil;
        }

        public bool IsNotSIL(DtmMethodArgument arg)
        {
            return !this.IsSIL(arg);
        }

        /// <summary>True when the output block abNo has the overfill protection (WHG) approval.</summary>
        public bool IsWhgAB(int abNo, InstanceVariables variables)
        {
            InstanceVariable whg = variables.GetVariable("AbApprovalWhg", Kz_Ab, abNo);
            return whg != null && whg.ValueInt != 0;
        }

        public bool IsZalvarenService(DtmMethodArgument arg)
        {
            return arg.Context.DtmUser != DtmContext.DtmUsers.Kunde;
        }

        /// <summary>
        /// True when the device's firmware version letter (first letter of FirmwareVersionAscii)
        /// is the given letter or a later one.
        /// </summary>
        public bool IsCompatibleVersion(string version, InstanceVariables variables)
        {
            InstanceVariable firmware = variables.GetVariable("FirmwareVersionAscii");
            if (firmware == null || firmware.ValueStr.Length == 0 || string.IsNullOrEmpty(version))
            {
                return false;
            }
            return char.ToUpperInvariant(firmware.ValueStr[0]) >= char.ToUpperInvariant(version[0]);
        }

        /// <summary>The composite version that firmware version letter stands for: A is 1.0.0, B 2.0.0, ...</summary>
        public DeviceVersionInfo CompatibleVersion(string deviceTypeId, string version)
        {
            return new DeviceVersionInfo((byte) (char.ToUpperInvariant(version[0]) - 'A' + 1), 0, 0);
        }

        #endregion

        #region parsing and formatting

        /// <summary>Whole number of a text; 0 when it is no number.</summary>
        public static int IntParse(string value)
        {
            double result;
            if (double.TryParse((value ?? "").Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                return (int) result;
            }
            return 0;
        }

        /// <summary>A real value in single precision, culture-independent like DoubleParse.</summary>
        public static float FloatParse(string value)
        {
            return (float) DoubleParse(value);
        }

        /// <summary>A whole number of a text written without culture; throws when it is none.</summary>
        public static long LongParse(string value)
        {
            return long.Parse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        /// <summary>The text with every character a file name may not hold replaced by '_'.</summary>
        public static string NormalizeForFileName(string text)
        {
            char[] invalid = System.IO.Path.GetInvalidFileNameChars().Concat(new[] { '<', '>', ':', '"', '/', '\\', '|', '?', '*' }).ToArray();
            return new string((text ?? "").Select(c => invalid.Contains(c) ? '_' : c).ToArray());
        }

        /// <summary>The normalized text, or the normalized fallback when the text is empty.</summary>
        public static string NormalizeForFileName(string text, string fallback)
        {
            string normalized = NormalizeForFileName((text ?? "").Trim());
            return normalized.Length > 0 ? normalized : NormalizeForFileName((fallback ?? "").Trim());
        }

        /// <summary>The HART unit code is a length (same class as metre).</summary>
        public static bool IsHartDistanceUnit(int hartUnit)
        {
            return UnitConversionTable.IsSameClass(hartUnit, 45);
        }

        public static bool IsHartPressureUnit(int hartUnit)
        {
            return UnitConversionTable.IsPressureUnit(hartUnit);
        }

        /// <summary>Like DoubleParse, but an empty text also throws.</summary>
        public static double DoubleParseWithException(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new FormatException("no value");
            }
            return DoubleParse(value);
        }

        /// <summary>The value with format decimal places.</summary>
        public static string GetFormatedValue(double value, int format)
        {
            return value.ToString("F" + Math.Max(0, format).ToString(), CultureInfo.CurrentCulture);
        }

        #endregion

        #region variables

        /// <summary>
        /// The value of a description property for block blockNo: a method property is called
        /// with the argument, any other evaluated; a missing property or a null value gives defaultValue.
        /// </summary>
        public object ResolveFunction(ElementProperty property, int blockNo, DtmMethodArgument arg, object defaultValue)
        {
            if (property == null)
            {
                return defaultValue;
            }
            object value;
            if (property is ElementPropertyMethod)
            {
                int savedBlockNo = arg.BlockNo;
                arg.BlockNo = blockNo;
                value = ((ElementPropertyMethod) property).GetValue(arg);
                arg.BlockNo = savedBlockNo;
            }
            else
            {
                value = property.GetValue(arg.Context, arg.Variables, arg.Dictionary, "", blockNo, arg.ParameterList);
            }
            return value ?? defaultValue;
        }

        /// <summary>Sets a variable offline to the value, when it exists.</summary>
        public static void ChangeVariable(string name, string value, DtmMethodArgument arg, Parameters parameterList)
        {
            InstanceVariable variable = arg.Variables.GetVariable(name);
            if (variable != null)
            {
                variable.SetOfflineValue(value);
            }
        }

        /// <summary>
        /// The formatted value of the variable in the given data (import data or device data); "" when missing.
        /// </summary>
        public string getImportValue(string name, InstanceVariables variables, DtmMethodArgument arg)
        {
            InstanceVariable variable = variables == null ? null : variables.GetVariable(name);
            return variable == null ? "" : variable.ValueStr;
        }

        /// <summary>
        /// Adds the change state of one variable: modified when it was changed offline, invalid when
        /// its value is not loaded or not valid.
        /// </summary>
        public void GetChangedStatusForVariable(ref bool modified, ref bool invalid, InstanceVariable variable)
        {
            if (variable == null)
            {
                return;
            }
            if (variable.Modified != 0 || variable.Status == InstanceVariables.InstanceDataStatusTypes.validModified)
            {
                modified = true;
            }
            if (variable.Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
            {
                modified = true;
                invalid = true;
            }
        }

        #endregion

        #region blocks

        /// <summary>
        /// Block number of the item itemNo of a block type. The blocks of a type are numbered from 1
        /// in the order of their items, so the block number is the item number.
        /// </summary>
        public int BlockNoFromItemNo(int itemNo, string blockType, string subType, string deviceTypeId)
        {
            return itemNo;
        }

        public int ItemNoFromBlockNo(int blockNo, string blockType, string deviceTypeId)
        {
            return blockNo;
        }

        /// <summary>
        /// True when block blockNo of the block type exists and, with a source block given, is fed by it.
        /// </summary>
        public bool BlockArrayNodeFilter(int blockNo, string blockType, string subType, InstanceVariables variables, int sourceBlock, DtmContext context)
        {
            Group group = variables.Groups[blockType];
            if (group == null || group.Blocks.GetItemByName(blockNo.ToString()) == null)
            {
                return false;
            }
            InstanceVariable source = variables.GetVariable(blockType.Substring(0, 1) + blockType.Substring(1).ToLowerInvariant() + "SourceBlock", blockType, blockNo);
            return source == null || sourceBlock <= 0 || source.ValueInt == sourceBlock;
        }

        /// <summary>The EB block feeding the current FB block.</summary>
        public int EbNofromFbBlockNo(DtmMethodArgument arg)
        {
            InstanceVariable source = arg.Variables.GetVariable("FbSourceBlock", Kz_Fb, arg.BlockNo);
            return source == null ? 0 : source.ValueInt;
        }

        /// <summary>The first FB block fed by the current EB block; 0 when none.</summary>
        public int FbNofromEbNodeBlockNo(DtmMethodArgument arg)
        {
            Group group = arg.Variables.Groups[Kz_Fb];
            if (group != null)
            {
                foreach (Block block in group.Blocks)
                {
                    InstanceVariable source = block.Variables.GetItemByID("FbSourceBlock");
                    if (source != null && source.ValueInt == arg.BlockNo)
                    {
                        return int.Parse(block.Name);
                    }
                }
            }
            return 0;
        }

        /// <summary>True when the FB block the argument names exists (is an active measurement).</summary>
        public bool IsMstActive(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("FbType", Kz_Fb, arg.BlockNo) != null;
        }

        #endregion

        #region linearisation

        /// <summary>
        /// The predefined flow curve of a linearisation type, in hundredths of percent: 5 a
        /// rectangular weir (Q ~ h^1.5), 6 a V-notch weir (h^2.5), 7 a trapezoidal weir (h^2),
        /// 8 a Venturi flume (h^1.55); 21 points every 5 %. Any other type has no points.
        /// </summary>
        public LtPts[] SpecialLinTable(int linType)
        {
            double exponent;
            switch (linType)
            {
                case 5: exponent = 1.5; break;
                case 6: exponent = 2.5; break;
                case 7: exponent = 2.0; break;
                case 8: exponent = 1.55; break;
                default: return new LtPts[0];
            }
            LtPts[] points = new LtPts[21];
            for (int i = 0; i <= 20; i++)
            {
                double level = i * 5.0;
                points[i] = new LtPts(i * 500, (int) Math.Round(10000.0 * Math.Pow(level / 100.0, exponent)));
            }
            return points;
        }

        #endregion

        #region unit lists

        /// <summary>Decimal places of the scaled value, with 2 as the standard.</summary>
        public int FormatInfoScaling(DtmMethodArgument arg)
        {
            return this.FormatInfoScaling(arg, 2);
        }

        /// <summary>Decimal places of a value in the unit, with 2 as the standard.</summary>
        public int FormatInfo(DtmMethodArgument arg, int unit)
        {
            return this.FormatInfo(arg, unit, 2);
        }

        public UnitList GetUnitList(DtmMethodArgument arg)
        {
            return new UnitList(arg.Context.TypeData.UnitTableSelection);
        }

        /// <summary>Name of a unit code; the table is named by "VVO2" (HART codes) or a unit table selection.</summary>
        public static string UnitString(int unitCode, string table)
        {
            return new UnitList(table == "VVO2" ? "HART" : table).Unit(unitCode);
        }

        /// <summary>
        /// Leaves out the non-SI units (feet, inch, gallons, ...) when the device is limited to SI
        /// units (variable SiUnitsOnly set).
        /// </summary>
        public int[] CheckSiLimited(int[] codes, DtmMethodArgument arg)
        {
            if (!SiLimited(arg))
            {
                return codes;
            }
            UnitList list = this.GetUnitList(arg);
            return codes.Where(code => !NonSiHartUnits.Contains(list.GetHartUnit(code))).ToArray();
        }

        public SelectionList CheckSiLimited(SelectionList list, DtmMethodArgument arg)
        {
            return this.CheckListSiLimited(list, arg);
        }

        public SelectionList CheckListSiLimited(SelectionList list, DtmMethodArgument arg)
        {
            if (!SiLimited(arg) || list == null)
            {
                return list;
            }
            UnitList units = this.GetUnitList(arg);
            foreach (SelctionListItem item in list.Items.ToArray())
            {
                int code;
                if (int.TryParse(item.Name, out code) && NonSiHartUnits.Contains(units.GetHartUnit(code)))
                {
                    list.Items.Remove(item.Name);
                }
            }
            return list;
        }

        private static readonly int[] NonSiHartUnits = { 1, 2, 3, 6, 15, 16, 18, 20, 22, 26, 33, 40, 42, 44, 46, 47, 63, 112, 130, 136 };

        private static bool SiLimited(DtmMethodArgument arg)
        {
            InstanceVariable si = arg.Variables.GetVariable("SiUnitsOnly");
            return si != null && si.ValueInt != 0;
        }

        /// <summary>A list of "no" (0) and "yes" (1).</summary>
        public SelectionList YesNoList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("3")));
            list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("2")));
            return list;
        }

        #endregion
    }
}
