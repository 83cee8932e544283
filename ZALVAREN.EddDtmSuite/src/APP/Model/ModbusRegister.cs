/*
 * Loads a register description XML once, when the object is built, and turns it into flat lists:
 * one RegisterSet per set and one RegisterValue per register. Each register's display text comes
 * from the device data model, by mapping its register number to an instance variable name. The XML
 * is read as root, then its first child, then that element's first child, whose children are the
 * register pages. Each page's first child holds the sets, and each set holds its registers. The
 * static helpers give the variable names as a list and turn a floating point format id into a byte
 * order for reordering four raw bytes into a float.
 */
using CyraRen;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public class ModbusRegister
    {
        /// <summary>
        /// Root Element from xml file
        /// </summary>
        private XDocument root;

        /// <summary>
        /// Device data model whose DevData is queried on every register value lookup; it is kept
        /// for the object's lifetime.
        /// </summary>
        private DeviceDataModel dm;

        public ModbusRegister(DeviceDataModel deviceDataModel)
        {
            this.dm = deviceDataModel;
            // The whole file is read into a string and parsed here. GetRegisterSets and
            // GetRegisterValues then walk this in-memory tree and never reopen the file.
            using (Stream stream = DtmXmlsLib.GetStreamOfFile("Xml/ModbusRegister.xml"))
            {
                StreamReader streamReader = new StreamReader(stream);
                root = XDocument.Parse(streamReader.ReadToEnd()).Document;
            }
        }

        /// <summary>
        /// Liefert die RegisterSets
        /// </summary>
        /// <returns></returns>
        public IEnumerable<RegisterSet> GetRegisterSets()
        {
            List<RegisterSet> regsets = new List<RegisterSet>();
            // First() throws InvalidOperationException if the root or its first child has no child
            // elements. An empty page list simply yields an empty result.
            var registerpages = root.Elements().First().Elements().First().Elements();

            foreach (var registerpage in registerpages)
            {
                // Only the first child of a page is treated as the set container, so any further
                // children of a page are ignored. Int32.Parse throws FormatException if an id is
                // not an integer, and a missing attribute causes a NullReferenceException.
                foreach (var registerSet in registerpage.Elements().First().Elements())
                {
                    regsets.Add(new RegisterSet()
                    {
                        Id = Int32.Parse(registerSet.Attribute("id").Value),
                        RegisterType = registerpage.Attribute("name").Value,
                        Name = registerSet.Attribute("name").Value
                    });
                }
            }
            return regsets;
        }

        /// <summary>
        /// Liefert die RegisterValues
        /// </summary>
        public IEnumerable<RegisterValue> GetRegisterValues()
        {
            List<RegisterValue> regValues = new List<RegisterValue>();
            var registerpages = root.Elements().First().Elements().First().Elements();

            foreach (var registerpage in registerpages)
            {
                foreach (var registerSet in registerpage.Elements().First().Elements())
                {
                    foreach (var register in registerSet.Elements())
                    {
                        // Area joins the page name and the set id with a space. For example, page
                        // "Input" with set id "3" gives "Input 3". Every register triggers its own
                        // lookup in the device data.
                        var registerValue = new RegisterValue()
                        {
                            Area = registerpage.Attribute("name").Value + " " + registerSet.Attribute("id").Value,
                            Name = register.Attribute("name").Value,
                            Register = register.Attribute("registerNo").Value,
                            Value = GetRegisterValue(register.Attribute("registerNo").Value)
                        };
                        regValues.Add(registerValue);
                    }
                }
            }
            return regValues;
        }

        private string GetRegisterValue(string registerNo)
        {
            // Placeholder returned when the register number is unknown, the variable is not found,
            // or its status is not read.
            string strReturn = "---";

            string regVarName = null;
            // Register numbers are compared as exact strings, so values such as "0200" or "200 "
            // from the XML fall through to the placeholder.
            switch (registerNo)
            {
                case "200": regVarName = "ModbusCommSettings_Address"; break;
                case "201": regVarName = "ModbusCommSettings_Baudrate"; break;
                case "202": regVarName = "ModbusCommSettings_Parity"; break;
                case "203": regVarName = "ModbusCommSettings_StopBits"; break;
                case "206": regVarName = "ModbusMinTurnaroundDelay_MinTurnaroundDelay"; break;
                case "3000": regVarName = "FloatingPointFormat_FloatingPointFormatCode"; break;

                case "100": regVarName = "ModbusRegisterSet3_Status"; break;
                case "104": regVarName = "ModbusRegisterSet3_PvUnit"; break;
                case "106": regVarName = "ModbusRegisterSet3_Pv"; break;
                case "108": regVarName = "ModbusRegisterSet3_SvUnit"; break;
                case "110": regVarName = "ModbusRegisterSet3_Sv"; break;
                case "112": regVarName = "ModbusRegisterSet3_TvUnit"; break;
                case "114": regVarName = "ModbusRegisterSet3_Tv"; break;
                case "116": regVarName = "ModbusRegisterSet3_QvUnit"; break;
                case "118": regVarName = "ModbusRegisterSet3_Qv"; break;

                case "1300": regVarName = "ModbusRegisterSet4_Status"; break;
                case "1302": regVarName = "ModbusRegisterSet4_Pv"; break;
                case "1304": regVarName = "ModbusRegisterSet4_Sv"; break;
                case "1306": regVarName = "ModbusRegisterSet4_Tv"; break;
                case "1308": regVarName = "ModbusRegisterSet4_Qv"; break;

                case "1400": regVarName = "ModbusRegisterSet5_PvStatus"; break;
                case "1402": regVarName = "ModbusRegisterSet5_Pv"; break;
                case "1412": regVarName = "ModbusRegisterSet5_SvStatus"; break;
                case "1414": regVarName = "ModbusRegisterSet5_Sv"; break;
                case "1424": regVarName = "ModbusRegisterSet5_TvStatus"; break;
                case "1426": regVarName = "ModbusRegisterSet5_Tv"; break;
                case "1436": regVarName = "ModbusRegisterSet5_QvStatus"; break;
                case "1438": regVarName = "ModbusRegisterSet5_Qv"; break;

                case "2000": regVarName = "ModbusRegisterSet6_Status"; break;
                case "2002": regVarName = "ModbusRegisterSet6_Pv"; break;
                case "2004": regVarName = "ModbusRegisterSet6_Sv"; break;
                case "2006": regVarName = "ModbusRegisterSet6_Tv"; break;
                case "2008": regVarName = "ModbusRegisterSet6_Qv"; break;

                case "2100": regVarName = "ModbusRegisterSet7_Status"; break;
                case "2102": regVarName = "ModbusRegisterSet7_Pv"; break;
                case "2104": regVarName = "ModbusRegisterSet7_Sv"; break;
                case "2106": regVarName = "ModbusRegisterSet7_Tv"; break;
                case "2108": regVarName = "ModbusRegisterSet7_Qv"; break;

                case "2200": regVarName = "ModbusRegisterSet8_Status"; break;
                case "2202": regVarName = "ModbusRegisterSet8_Pv"; break;
                case "2204": regVarName = "ModbusRegisterSet8_Sv"; break;
                case "2206": regVarName = "ModbusRegisterSet8_Tv"; break;
                case "2208": regVarName = "ModbusRegisterSet8_Qv"; break;
                    
            }

            if (regVarName != null)
            {
                // The register number is only a key into the switch; the value itself comes from
                // the named instance variable in the device data.
                InstanceVariable regvar = dm.DevData.GetVariable(regVarName);
                if (regvar != null)
                {
                    // Only variables whose status is read show their value; every other status
                    // keeps the "---" text.
                    if (regvar.Status == InstanceDataStatusTypes.read)
                    {
                        strReturn = regvar.ValueStr;
                    }
                }
            }

            return strReturn;
        }


        /// <summary>
        /// Lists the same variable names as the switch in GetRegisterValue, in the same order. A
        /// new array is built on every access, so callers may change it without affecting later
        /// reads.
        /// </summary>
        internal static string[] RegisterList
        {
            get
            {
                string[] regList =
                {
                   "ModbusCommSettings_Address",
                   "ModbusCommSettings_Baudrate",
                   "ModbusCommSettings_Parity",
                   "ModbusCommSettings_StopBits",
                   "ModbusMinTurnaroundDelay_MinTurnaroundDelay",
                   "FloatingPointFormat_FloatingPointFormatCode",

                   "ModbusRegisterSet3_Status",
                   "ModbusRegisterSet3_PvUnit",
                   "ModbusRegisterSet3_Pv",
                   "ModbusRegisterSet3_SvUnit",
                   "ModbusRegisterSet3_Sv",
                   "ModbusRegisterSet3_TvUnit",
                   "ModbusRegisterSet3_Tv",
                   "ModbusRegisterSet3_QvUnit",
                   "ModbusRegisterSet3_Qv",

                   "ModbusRegisterSet4_Status",
                   "ModbusRegisterSet4_Pv",
                   "ModbusRegisterSet4_Sv",
                   "ModbusRegisterSet4_Tv",
                   "ModbusRegisterSet4_Qv",

                   "ModbusRegisterSet5_PvStatus",
                   "ModbusRegisterSet5_Pv",
                   "ModbusRegisterSet5_SvStatus",
                   "ModbusRegisterSet5_Sv",
                   "ModbusRegisterSet5_TvStatus",
                   "ModbusRegisterSet5_Tv",
                   "ModbusRegisterSet5_QvStatus",
                   "ModbusRegisterSet5_Qv",


                   "ModbusRegisterSet6_Status",
                   "ModbusRegisterSet6_Pv",
                   "ModbusRegisterSet6_Sv",
                   "ModbusRegisterSet6_Tv",
                   "ModbusRegisterSet6_Qv",

                   "ModbusRegisterSet7_Status",
                   "ModbusRegisterSet7_Pv",
                   "ModbusRegisterSet7_Sv",
                   "ModbusRegisterSet7_Tv",
                   "ModbusRegisterSet7_Qv",

                   "ModbusRegisterSet8_Status",
                   "ModbusRegisterSet8_Pv",
                   "ModbusRegisterSet8_Sv",
                   "ModbusRegisterSet8_Tv",
                   "ModbusRegisterSet8_Qv",
             };

                return regList;
            }
        }


        /// <summary>
        /// Dient zur Konvertierung von 4 Bytes für Float 
        /// in der VÖ Reihenfolge: Byte 3,2,1,0
        /// </summary>
        public static float GetRespDataFloatSpecialByteOrder(byte[] b, string byteOrder)
        {
            // Each letter of byteOrder picks a source byte: 'A' (65) maps to index 0, 'B' to 1,
            // 'C' to 2 and 'D' to 3. For example, "CDAB" with input {b0,b1,b2,b3} gives
            // {b2,b3,b0,b1}. byteOrder needs at least four letters, and b must hold every index
            // they name, otherwise IndexOutOfRangeException is thrown.
            char[] aByteOrder = byteOrder.ToCharArray();
            byte[] dataSwapByteOrder = new byte[4];

            for (int i = 0; i < 4; i++)
            {
                int bytenum = (aByteOrder[i] - 65);
                dataSwapByteOrder[i] = b[bytenum];
            }

            // The reordered four bytes are passed to the library conversion, so the letter order
            // alone decides how the device bytes are arranged.
            return ByteArray.BytesToFloatVVO3(dataSwapByteOrder);
        }

        /// <summary>
        /// Gives the byte order string that GetRespDataFloatSpecialByteOrder expects for a floating
        /// point format code.
        /// </summary>
        public static string FloatingPointFormat(int formatId)
        {
            // Any formatId other than 0 to 3 keeps this default, so an unknown code leaves the
            // bytes in their original order.
            string strByteOrder = "ABCD";
            
            switch (formatId)
            {
                case 0:
                    strByteOrder = "ABCD";
                    break;
                case 1:
                    // Format 1 swaps the two 16-bit halves and keeps the byte order inside each
                    // half.
                    strByteOrder = "CDAB";
                    break;
                case 2:
                    // Format 2 reverses all four bytes.
                    strByteOrder = "DCBA";
                    break;
                case 3:
                    // Format 3 swaps the bytes inside each 16-bit half and keeps the halves in
                    // place.
                    strByteOrder = "BADC";
                    break;
            }

            return strByteOrder;
        }
    }

    /// <summary>
    /// One entry per register set. RegisterType holds the name attribute of the page that contains
    /// the set.
    /// </summary>
    public class RegisterSet
    {
        public string Name { get; set; }
        public int Id { get; set; }
        public string RegisterType { get; set; }
    }

    /// <summary>
    /// One display row per register. Register is the registerNo text as it appears in the XML.
    /// Value is the device variable's text or "---".
    /// </summary>
    public class RegisterValue
    {
        public string Area { get; set; }
        public string Name { get; set; }
        public string Register { get; set; }
        public string Value { get; set; }
    }
}
