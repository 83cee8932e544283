/*
 * Reads a device identification string into a device type number, a bus type, a measuring type and
 * an S-version flag, and rebuilds a SubId string from those parts on every read. The string
 * constructor decodes by length: five characters hold a measuring digit, a bus digit and a
 * three-digit device number; six characters are matched by prefix or whole value; seven characters
 * starting with 1000 mean a point device. TypePictureNameKey, FamilyName and IsSVersion read the
 * rebuilt SubId, not the input, so an empty SubId gives them empty or false results.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmLib.EnvironmentSpecificContext;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public class ZalvarenSubDeviceId
    {
        /// <summary>
        /// Only the members handled in SubId's bus switch produce a SubId; any other declared
        /// value, such as hartax or the Plics members, makes SubId empty.
        /// </summary>
        public enum BusTypes
        {
            undefined = -1,
            hart4L = 0,   
            hart2L1 = 2,
            hart2L2 = 3,
            vbus = 4,
            pb = 5,
            ff = 6,
            modbus = 7,
            bluetooth = 8,
            sdi = 9,    // Neu: SDI bus
            hartax = 10,
            PlicsHost = 11,
            PlicsSlave = 12,
            PlicsExt = 13,
            // bus types the documentation names that no code yields
            HartWireless = 20, Loc = 21, Profibus3G = 22, ProfibusFF = 23, Analog = 24, SidePro = 25, PBus2 = 26, Profinet = 27,
        }
        /// <summary>
        /// Aliases share the value of the member they name, so a switch case for barAbs also
        /// matches Pressure. SubId encodes only the members in its first switch; Ble, for example,
        /// leaves SubId empty.
        /// </summary>
        public enum MeasuringTypes
        {
            undefined = -1,
            puls = 0,
            son = 1,
            barRel = 2,
            barAbs = 3,
            flex = 4,
            cap = 5,
            proTrac = 9,
            barDif = 10,
            fmcw = 11,
            fmcwV2 = 12,    //#177
            Met6xx = 160,
            Prad6x = 170,
            USB = 240,
            Ble = 260,
            point = 1000,
            iotTerminal = 163,
            pulsBias = 13,
            mpress = 14,
            pgh = 15,
            radarTopp = 16,
            laser = 17,
            vib = 18,
            bar = 19,
            mbar = 20,
            // names the documentation reads; tilt, conductive and flow get values no code yields
            Pressure = barAbs, HydrostaticPressure = barRel, DifferentialPressure = barDif, Diff = barDif, Capacitive = cap, Point = point, Tilt = 1001, Conductive = 1002, Flow = 1003, FlexRadar = flex
        }
        /// <summary>
        /// Fields that no constructor branch sets keep their defaults: a null device number,
        /// busType hart4L and measType puls, since both enums give value 0 to those members.
        /// </summary>
        private string deviceTypeNo;
        private bool sVersion;
        private BusTypes busType;
        private MeasuringTypes measType;
        /// <summary>
        /// busType and measType are parsed with int.Parse, which throws on non-numeric text, and
        /// then cast, so a number with no declared member is stored unchanged. The S-version flag
        /// is kept only when measType is son; for every other type it stays false.
        /// </summary>
        public ZalvarenSubDeviceId(string deviceTypeNo, string busType, string measType, bool sVersion)
        {
            this.deviceTypeNo = deviceTypeNo;
            this.busType = (BusTypes)int.Parse(busType);
            this.measType = (MeasuringTypes)int.Parse(measType);
            if (this.measType == MeasuringTypes.son)
            {
                this.sVersion = sVersion;
            }
        }
        /// <summary>
        /// Leaves sVersion false, so SubId writes bus digit 1 for the HART bus types.
        /// </summary>
        public ZalvarenSubDeviceId(string deviceTypeNo, string busType, string measType)
        {
            this.deviceTypeNo = deviceTypeNo;
            this.busType = (BusTypes)int.Parse(busType);
            this.measType = (MeasuringTypes)int.Parse(measType);
        }
        public ZalvarenSubDeviceId(string subDeviceType)
        {
            // Trimming first makes the length tests below ignore surrounding spaces.
            subDeviceType = subDeviceType.Trim();
            //P2 User/Device,P3 HW/Device
            if (subDeviceType.Length == 5)
            {
                // The last three characters are the device number with leading zeros removed, so
                // "21062" gives "62". All zeros give an empty string here, unlike in the
                // six-character branch.
                this.deviceTypeNo = subDeviceType.Substring(2).TrimStart(new Char[] { '0' });

                // Bus digits 0 and 1 both map to hart2L2; the difference survives only in the
                // sVersion flag set below. A digit with no case leaves busType at its default,
                // hart4L.
                switch (subDeviceType.Substring(1, 1))
                {
                    case "0":
                        // The whole string 90000 is the one case where bus digit 0 maps to
                        // bluetooth.
                        if (subDeviceType == "90000")
                        {
                            this.busType = BusTypes.bluetooth;
                        }
                        else
                        {
                            this.busType = BusTypes.hart2L2;
                        }
                        break;
                    case "1":
                        this.busType = BusTypes.hart2L2;
                        break;
                    case "2":
                        this.busType = BusTypes.pb;
                        break;
                    case "3":
                        this.busType = BusTypes.vbus;
                        break;
                    case "4":
                        this.busType = BusTypes.ff;
                        break;
                    case "5":
                        this.busType = BusTypes.modbus;
                        break;
                    case "7":
                        this.busType = BusTypes.sdi;
                        break;
                    default:
                        break;
                }
                // A measuring digit with no case, such as 0, leaves measType at its default, puls.
                switch (subDeviceType.Substring(0, 1))
                {
                    case "1":
                        // Measuring digit 1 is split further by the three-digit device number: 164
                        // and 169 give fmcw, 110 to 139 give fmcwV2, and the rest give puls. For
                        // example, "11164" is fmcw on hart2L2.
                        int devNr = int.Parse(subDeviceType.Substring(2, 3));
                        if (devNr == 169 || devNr == 164)
                        {
                            this.measType = MeasuringTypes.fmcw;
                        }
                        else if (devNr >= 110 && devNr <= 139)
                        {
                            this.measType = MeasuringTypes.fmcwV2;
                        }
                        else
                        {
                            this.measType = MeasuringTypes.puls;
                        }
                        break;
                    case "2":
                        this.measType = MeasuringTypes.son;
                        break;
                    case "3":
                        this.measType = MeasuringTypes.flex;
                        break;
                    case "4":
                        this.measType = MeasuringTypes.barRel;
                        break;
                    case "5":
                        this.measType = MeasuringTypes.barAbs;
                        break;
                    case "6":
                        this.measType = MeasuringTypes.cap;
                        break;
                    case "7":
                        this.measType = MeasuringTypes.proTrac;
                        break;
                    case "8":
                        this.measType = MeasuringTypes.barDif;
                        break;
                    case "9":
                        this.measType = MeasuringTypes.undefined;  //FreeMeasurand
                        break;
                    default:
                        break;
                }
                // For measuring digit 1 or 2 with bus digit 0, SubId later writes 0 instead of 1
                // for the HART bus. So "20062" rebuilds as "20062" and "21062" as "21062".
                if (subDeviceType.Substring(1, 1) == "0" && (subDeviceType.Substring(0, 1) == "2" || subDeviceType.Substring(0, 1) == "1"))
                {
                    sVersion = true;
                }
            }
            //P3 User/Device
            if (subDeviceType.Length == 6)
            {
                // The measuring-type tests are separate ifs on disjoint prefixes or values, so at
                // most one applies; a six-character id that matches none keeps measType puls.
                if (subDeviceType.StartsWith("160") || subDeviceType.StartsWith("161") || subDeviceType.StartsWith("162") || subDeviceType.StartsWith("180"))
                {   //180 = GetMe
                    this.measType = MeasuringTypes.Met6xx;
                }
                if (subDeviceType.StartsWith("170"))
                {
                    this.measType = MeasuringTypes.Prad6x;
                }
                if (subDeviceType == "240000")
                {
                    this.measType = MeasuringTypes.USB;
                }
                if (subDeviceType == "260000")
                {
                    this.measType = MeasuringTypes.Ble;
                }
                if (subDeviceType == "163011")
                {
                    this.measType = MeasuringTypes.iotTerminal;
                }

                // Every six-character id other than 163011, or one that
                // DtmMethodsBase.IsPlicsMobile2 accepts, gets busType undefined. SubId encodes
                // that as no bus digit.
                if (DtmMethodsBase.IsPlicsMobile2(subDeviceType))
                {
                    this.busType = BusTypes.bluetooth;
                }
                else if (subDeviceType == "163011")
                {
                    this.busType = BusTypes.bluetooth;
                }
                else
                {
                    this.busType = BusTypes.undefined;
                }
                // Example: "160624" gives "624". "161391" gives "1391", whose four digits make
                // SubId choose prefix "16". "240000" gives "0".
                this.deviceTypeNo = subDeviceType.Substring(2).TrimStart(new Char[] { '0' });
                // Keeps the device number non-empty, so SubId pads it to "000" and does not fail;
                // "240000" rebuilds as "240"+"000".
                if (this.deviceTypeNo == "")
                {
                    this.deviceTypeNo = "0";
                }
            }
            //Generic Point
            if (subDeviceType.Length == 7 && subDeviceType.StartsWith("1000"))
            {
                // The number after the first three characters loses its leading zeros, so
                // "1000020" gives "20", and SubId rebuilds "1000"+"020".
                this.measType = MeasuringTypes.point;
                this.busType = BusTypes.bluetooth;
                this.deviceTypeNo = subDeviceType.Substring(3).TrimStart(new Char[] { '0' });
            }
        }
        /// <summary>
        /// The setters let a caller change any part afterward; SubId and the names built on it
        /// follow, because they are computed on every read.
        /// </summary>
        public string DeviceTypeNo { get => deviceTypeNo; set => deviceTypeNo = value; }
        public BusTypes BusType { get => busType; set => busType = value; }
        /// <summary>Firmware variant of the device; 0 is the standard firmware.</summary>
        public int FwType { get; set; }
        public MeasuringTypes MeasType { get => measType; set => measType = value; }
        /// <summary>
        /// Concatenates a measuring prefix, a bus digit and the device number, padded with zeros to
        /// three digits (four-digit numbers are kept as they are). If any segment has no case, the
        /// result is empty. Examples: son on hart2L2 without sVersion with device 62 gives
        /// "2"+"1"+"062" = "21062"; iotTerminal on bluetooth with device 3011 gives "16"+""+"3011"
        /// = "163011".
        /// </summary>
        public string SubId
        {
            get
            {
                string retVal = "";
                Boolean error = false;

                switch (measType)
                {
                    case MeasuringTypes.puls:
                    case MeasuringTypes.fmcw:
                    case MeasuringTypes.fmcwV2:
                        retVal = "1";
                        break;
                    case MeasuringTypes.son:
                        retVal = "2";
                        break;
                    case MeasuringTypes.barRel:
                    case MeasuringTypes.barAbs:
                        retVal = "5";
                        break;
                    case MeasuringTypes.barDif:
                        retVal = "8";
                        break;
                    case MeasuringTypes.flex:
                        retVal = "3";
                        break;
                    case MeasuringTypes.cap:
                        retVal = "6";
                        break;
                    case MeasuringTypes.proTrac:
                        retVal = "7";
                        break;
                    case MeasuringTypes.Met6xx:
                        // The short prefix 16 keeps four-digit numbers at six characters: 1391
                        // yields 161391, while 624 with prefix 160 yields 160624.
                        if (deviceTypeNo.Length == 4)
                        {
                            retVal = "16";
                        }
                        else
                        {
                            retVal = "160";
                        }
                        break;
                    case MeasuringTypes.Prad6x:
                        retVal = "170";
                        break;
                    case MeasuringTypes.USB:
                        retVal = "240";
                        break;
                    case MeasuringTypes.point:
                        retVal = "1000";
                        break;
                    case MeasuringTypes.iotTerminal:
                        retVal = "16";
                        break;
                    default:
                        error = true;
                        break;
                }
                switch (busType)
                {
                    // The three HART bus types encode alike: 0 with sVersion and 1 without.
                    case BusTypes.hart4L:
                        if (sVersion)
                        {
                            retVal += "0";
                        }
                        else
                        {
                            retVal += "1";  //HART 2-Draht
                        }
                        break;
                    case BusTypes.hart2L1:
                        if (sVersion)
                        {
                            retVal += "0";
                        }
                        else
                        {
                            retVal += "1";  //HART 2-Draht
                        }
                        break;
                    case BusTypes.hart2L2:
                        if (sVersion)
                        {
                            retVal += "0";
                        }
                        else
                        {
                            retVal += "1";  //HART 2-Draht
                        }
                        break;
                    case BusTypes.vbus:
                        retVal += "3";
                        break;
                    case BusTypes.pb:
                        retVal += "2";
                        break;
                    case BusTypes.ff:
                        retVal += "4";
                        break;
                    case BusTypes.modbus:
                        retVal += "5";
                        break;
                    case BusTypes.sdi:
                        retVal += "7"; // SDI-Bus
                        break;
                    // No bus digit is added for undefined and bluetooth, which keeps six- and
                    // seven-character ids at their input length.
                    case BusTypes.undefined:
                    case BusTypes.bluetooth:
                        break;
                    default:
                        error = true;
                        break;
                }
                // A device number of length zero or above four is an error.
                switch (deviceTypeNo.Length)
                {
                    case 1:
                        retVal += "00" + deviceTypeNo;
                        break;
                    case 2:
                        retVal += "0" + deviceTypeNo;
                        break;
                    case 3:
                        retVal += deviceTypeNo;
                        break;
                    case 4:
                        retVal += deviceTypeNo;
                        break;
                    default:
                        error = true;
                        break;
                }
                // The error is applied only after all three segments are built, so a partly built
                // string is never returned.
                if (error)
                {
                    retVal = "";
                }
                return retVal;
            }
        }
        /// <summary>
        /// Reads the rebuilt SubId, not the sVersion field: the result is true when SubId has five
        /// characters and the second is 0. So 20062 gives true and 21062 gives false.
        /// </summary>
        public bool IsSVersion()
        {
            bool retVal = false;
            if (SubId.Length == 5 && SubId.Substring(1, 1) == "0")
            {
                retVal = true;
            }
            return retVal;
        }
        public bool IsHartDevice()
        {
            if (this.BusType == BusTypes.hart2L1 || this.BusType == BusTypes.hart2L2 || this.BusType == BusTypes.hart4L)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Chooses a key by SubId length. Five characters go by measuring type, while six and seven
        /// characters must match an exact value. Any other length, or a value not listed, returns
        /// empty.
        /// </summary>
        public string TypePictureNameKey
        {
            get
            {
                string retVal = "";
                string subId = this.SubId;
                if (subId.Length == 5)
                {
                    // puls, fmcw and fmcwV2 ids are told apart further by the two
                    // P3PulsFlexFunctions checks, in that order; the first match wins.
                    if (this.measType == MeasuringTypes.puls || this.measType == MeasuringTypes.fmcw || this.measType == MeasuringTypes.fmcwV2)
                    {
                        P3PulsFlexFunctions func = new P3PulsFlexFunctions();
                        if (func.IsWL61(subId))
                        {
                            retVal = "PSWL";
                        }
                        else if (func.IsWLS61(subId))
                        {
                            retVal = "PSWLS";
                        }
                        else
                        {
                            retVal = "PS";
                        }
                    }
                    else if (this.measType == MeasuringTypes.son)
                    {
                        retVal = "SN";
                    }
                    else if (this.measType == MeasuringTypes.barRel || this.measType == MeasuringTypes.barAbs || this.measType == MeasuringTypes.barDif)
                    {
                        if (P3Functions.IsBar1x(subId))
                        {
                            retVal = "BR10";
                        }
                        else
                        {
                            retVal = "BR";
                        }
                    }
                    else if (this.measType == MeasuringTypes.flex)
                    {
                        retVal = "FX";
                    }
                    else if (this.measType == MeasuringTypes.cap)
                    {
                        retVal = "CL";
                    }
                    else if (this.measType == MeasuringTypes.proTrac)
                    {
                        retVal = "PT";
                    }
                }
                if (subId.Length == 6)
                {
                    switch (subId)
                    {
                        case "160624":
                        case "160625":
                        case "160693":
                        case "160662":
                        case "160391":
                        case "161391":
                        case "160761":
                        case "160762":
                        case "160763":
                            retVal = "MET";
                            break;
                        case "170610":
                        case "170611":
                        case "170612":
                        case "170620":
                        case "170621":
                            retVal = "PR";
                            break;
                        case "240000":
                            retVal = "COMM";
                            break;
                        default:
                            break;
                    }
                }
                if (subId.Length == 7)
                {
                    if (subId == "1000020")
                    {
                        retVal = "PO";
                    }
                }
                return retVal;
            }
        }
        /// <summary>
        /// Five-character ids get a family by measuring type plus a generation suffix, while six-
        /// and seven-character ids come from exact lists. Other lengths return empty.
        /// </summary>
        public string FamilyName
        {
            get
            {
                string retVal = "";
                string subId = this.SubId;
                if (subId.Length == 5)
                {
                    switch (this.measType)
                    {
                        case MeasuringTypes.puls:
                            retVal = "Puls";
                            break;
                        case MeasuringTypes.fmcw:
                            retVal = "Fmcw";
                            break;
                        case MeasuringTypes.fmcwV2:
                            retVal = "Fmcw-v2";
                            break;
                        case MeasuringTypes.son:
                            retVal = "Son";
                            break;
                        case MeasuringTypes.barRel:
                        case MeasuringTypes.barAbs:
                        case MeasuringTypes.barDif:
                            if (P3Functions.IsBar1x(subId))
                            {
                                retVal = "Bar1x";
                            }
                            else
                            {
                                retVal = "Bar";
                            }
                            break;
                        case MeasuringTypes.flex:
                            retVal = "Flex";
                            break;
                        case MeasuringTypes.cap:
                            retVal = "Cal";
                            break;
                        case MeasuringTypes.proTrac:
                            retVal = "PROTRAC";
                            break;
                        case MeasuringTypes.point:
                            retVal = "Point";
                            break;
                        default:
                            break;
                    }
                    // G2 goes to device numbers below 100, to exactly 150, or to any proTrac; all
                    // others get G3. So 21062 gives SonG2 and 11164 gives FmcwG3. A measuring type
                    // with no case above gets the suffix alone.
                    if (int.Parse(this.deviceTypeNo) < 100 || int.Parse(this.deviceTypeNo) == 150 || this.measType == MeasuringTypes.proTrac)
                    {
                        retVal = retVal + "G2";
                    }
                    else
                    {
                        retVal = retVal + "G3";
                    }
                }
                // This list has more values than the one in TypePictureNameKey; 162140, for
                // example, has a family but an empty picture key.
                if (subId.Length == 6)
                {
                    switch (subId)
                    {
                        case "160624":
                        case "160625":
                        case "160693":
                        case "160662":
                        case "160391":
                        case "161391":
                            retVal = "MET6xxG1";
                            break;
                        case "162140":
                        case "162160":
                        case "162340":
                        case "162360":
                        case "162840":
                        case "162860":
                            retVal = "MET-v2G1";
                            break;
                        case "170610":
                        case "170611":
                        case "170612":
                        case "170620":
                        case "170621":
                            retVal = "Prad6xxG1";
                            break;
                        case "160761":
                        case "160762":
                            retVal = "PLICSMOBILEG1";
                            break;
                        case "160763":
                            retVal = "PLICSMOBILE2G1";
                            break;
                        case "160770":
                            retVal = "MODBUSG1";
                            break;
                        case "160820":
                            retVal = "DISG1";
                            break;
                        case "240000":
                            retVal = "USBG1";
                            break;
                        case "163011":      //IOT Terminal
                            retVal = "IOT-TERMINALG1";
                            break;
                        default:
                            break;
                    }
                }
                if (subId.Length == 7)
                {
                    if (subId == "1000020")
                    {
                        retVal = "PointG3";
                    }
                }
                return retVal;
            }
        }
        public string BusTypeName
        {
            get
            {
                // undefined, sdi and every other member not listed fall through to VVO.
                switch (this.busType)
                {
                    case BusTypes.hart4L:
                        return "HART";
                    case BusTypes.hart2L1:
                        return "HART";
                    case BusTypes.hart2L2:
                        return "HART";
                    case BusTypes.vbus:
                        return "VBUS";
                    case BusTypes.pb:
                        return "PROFIBUS";
                    case BusTypes.ff:
                        return "FF";
                    case BusTypes.modbus:
                        return "Modbus";
                    case BusTypes.bluetooth:
                        return "Bluetooth";
                    default:
                        return "VVO";
                }
            }
        }
        /// <summary>
        /// For the first group of types the device number decides: 110 and anything above 150 give
        /// P3, and any other value up to 150 gives P2. So 62 gives P2 and 150 gives P2. A null or
        /// empty number returns empty, as does any measuring type without a case.
        /// </summary>
        public string Plattform
        {
            get
            {
                string retVal = "";
                switch (this.measType)
                {
                    case MeasuringTypes.puls:
                    case MeasuringTypes.son:
                    case MeasuringTypes.barRel:
                    case MeasuringTypes.barAbs:
                    case MeasuringTypes.flex:
                    case MeasuringTypes.cap:
                    case MeasuringTypes.barDif:
                        if ((deviceTypeNo != null) && (deviceTypeNo != ""))
                        {
                            if (int.Parse(deviceTypeNo) == 110)
                            {
                                retVal = "P3";
                            }
                            else if (int.Parse(deviceTypeNo) <= 150)
                            {
                                retVal = "P2";
                            }
                            else
                            {
                                retVal = "P3";
                            }
                        }
                        break;
                    case MeasuringTypes.fmcw:
                    case MeasuringTypes.fmcwV2:
                    case MeasuringTypes.iotTerminal:
                    case MeasuringTypes.point:
                        retVal = "P3";
                        break;
                    case MeasuringTypes.proTrac:
                        retVal = "P2";
                        break;
                    default:
                        break;
                }
                return retVal;
            }
        }
    }
}
