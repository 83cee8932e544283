/*
 * Keeps flume and weir geometry for a device and moves it between an object and the device's
 * instance variables. McertParameter describes one such parameter by name, label id, unit, short
 * sign and an optional range. McertDataStorage holds the geometry values, lets callers read and
 * write them by name, and packs them into a byte blob. Store writes that blob as hex into the
 * "LinearizationDocu" variable. Read unpacks it from there, or builds the values from separate
 * device variables when that variable is absent.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    #region MetaData ValueGroups

    /// <summary>
    /// Describes one parameter: its name, label id, unit, short sign and optional minimum and
    /// maximum.
    /// </summary>
    public class McertParameter
    {
        public string Name;
        public string LabelId;
        public string Unit;
        public string ShortSign;
        public object RangeMin;
        public object RangeMax;

        /// <summary>
        /// Starts as true and neither constructor changes it.
        /// </summary>
        public bool IsLenghtUnit =true;


        public McertParameter(string name, string labelId, string unit, string shortSign, object min, object max)
        {
            this.ShortSign = shortSign;
            this.Name = name;
            this.LabelId = labelId;
            this.Unit = unit;
            this.RangeMin = min;
            this.RangeMax = max;
        }
        /// <summary>
        /// RangeMin and RangeMax stay null when this constructor is used.
        /// </summary>
        public McertParameter(string name, string labelId, string unit, string shortSign)
        {
            this.ShortSign = shortSign;
            this.Name = name;
            this.LabelId = labelId;
            this.Unit = unit;
        }
    }

    /// <summary>
    /// The XmlAttribute markers make XmlSerializer write each field as an attribute, not as a child
    /// element.
    /// </summary>
    public class McertDataStorage
    {
        [System.Xml.Serialization.XmlAttribute()]
        public int FlumeType;
        [System.Xml.Serialization.XmlAttribute()]
        public float ApproachWidth;
        [System.Xml.Serialization.XmlAttribute()]
        public float ThroatWidth;
        [System.Xml.Serialization.XmlAttribute()]
        public float HumpHeight;
        [System.Xml.Serialization.XmlAttribute()]
        public float ThroatLength;
        [System.Xml.Serialization.XmlAttribute()]
        public float Slope;
        [System.Xml.Serialization.XmlAttribute()]
        public float NotchAngle;
        [System.Xml.Serialization.XmlAttribute()]
        public float CrestWidth;
        [System.Xml.Serialization.XmlAttribute()]
        public float CrestHeight;
        [System.Xml.Serialization.XmlAttribute()]
        public float CrestLength;
        [System.Xml.Serialization.XmlAttribute()]
        public int UnitCode;

        /// <summary>
        /// Maps a case-sensitive field name to its value. Only the nine float geometry fields are
        /// reachable; "FlumeType", "UnitCode" or any other name throws ArgumentException.
        /// </summary>
        public float Get(string name)
        {
            float val = 0;
            switch (name)
            {
                case "ApproachWidth":
                    val = this.ApproachWidth;
                    break;
                case "ThroatWidth":
                    val = this.ThroatWidth;
                    break;
                case "HumpHeight":
                    val = this.HumpHeight;
                    break;
                case "ThroatLength":
                    val = this.ThroatLength;
                    break;
                case "Slope":
                    val = this.Slope;
                    break;
                case "NotchAngle":
                    val = this.NotchAngle;
                    break;
                case "CrestWidth":
                    val = this.CrestWidth;
                    break;
                case "CrestHeight":
                    val = this.CrestHeight;
                    break;
                case "CrestLength":
                    val = this.CrestLength;
                    break;
                default:
                    throw new ArgumentException("Unknown Mcert Variable " + name);
            }
            return val;
        }
        /// <summary>
        /// Mirrors Get. It accepts the same nine names and throws ArgumentException for any other
        /// name, so FlumeType and UnitCode can only be set directly.
        /// </summary>
        public void Set(string name, float val)
        {
            switch (name)
            {
                case "ApproachWidth":
                    this.ApproachWidth = val;
                    break;
                case "ThroatWidth":
                    this.ThroatWidth = val;
                    break;
                case "HumpHeight":
                    this.HumpHeight = val;
                    break;
                case "ThroatLength":
                    this.ThroatLength = val;
                    break;
                case "Slope":
                    this.Slope = val;
                    break;
                case "NotchAngle":
                    this.NotchAngle = val;
                    break;
                case "CrestWidth":
                    this.CrestWidth = val;
                    break;
                case "CrestHeight":
                    this.CrestHeight = val;
                    break;
                case "CrestLength":
                    this.CrestLength = val;
                    break;
                default:
                    throw new ArgumentException("Unknown Mcert Variable " + name);
            }

        }

        /// <summary>
        /// Written as the second blob byte by Store; Read rejects any blob whose second byte
        /// differs.
        /// </summary>
        private static byte mcertRecordVersion = 0x01;

        /// <summary>
        /// Blob layout: a marker byte 1, the version byte, FlumeType and UnitCode as one byte each,
        /// then the nine floats in a fixed order that Read must follow.
        /// </summary>
        public static void Store(DtmMethodArgument arg, McertDataStorage data)
        {
            System.Collections.ArrayList blobContent = new System.Collections.ArrayList();

            blobContent.Add((byte)1);
            blobContent.Add(McertDataStorage.mcertRecordVersion);
            
            // The byte cast keeps only the low 8 bits, so a FlumeType or UnitCode above 255 will
            // not read back as stored.
            blobContent.Add((byte)data.FlumeType);
            blobContent.Add((byte)data.UnitCode);
            ByteArray.FloatToBytesVVO3(data.ApproachWidth, blobContent);
            ByteArray.FloatToBytesVVO3(data.ThroatWidth, blobContent);
            ByteArray.FloatToBytesVVO3(data.HumpHeight, blobContent);
            ByteArray.FloatToBytesVVO3(data.ThroatLength, blobContent);
            ByteArray.FloatToBytesVVO3(data.Slope, blobContent);
            ByteArray.FloatToBytesVVO3(data.NotchAngle, blobContent);
            ByteArray.FloatToBytesVVO3(data.CrestWidth, blobContent);
            ByteArray.FloatToBytesVVO3(data.CrestHeight, blobContent);
            ByteArray.FloatToBytesVVO3(data.CrestLength, blobContent);

             // CopyTo into a byte[] works only if every element in the list is a boxed byte.
             byte[] blobBytes = new byte [blobContent.Count];
             blobContent.CopyTo(blobBytes);

            // If the device has no "LinearizationDocu" variable, nothing is stored and no error is
            // raised.
            InstanceVariable var = arg.Variables.GetVariable("LinearizationDocu");
            if (var != null)
            {
                var.ValueStr = ByteArray.BytesToHex(blobBytes);
                var.SetOfflineChanged();
            }
        }
        /// <summary>
        /// Returns true with data filled in from the hex blob when "LinearizationDocu" exists and
        /// passes every check. The fallback to separate variables runs only when that variable is
        /// missing; a present but empty or invalid blob returns false.
        /// </summary>
        public static bool Read(DtmMethodArgument arg, out McertDataStorage data)
        {
            // Forty bytes: 2 header bytes, 2 bytes for flume type and unit, and 9 floats of 4
            // bytes each.
            const int minimumExpectedLength = 2+2+36;

            // Every false return leaves data null.
            data=null;
            InstanceVariable var = arg.Variables.GetVariable("LinearizationDocu");
            if (var != null)
            {
                string val = var.ValueStr;
                if (val == null)
                    return false;
                if (val == "")
                    return false;

                byte[] bytes = ByteArray.HexToBytes(val);
                if (bytes == null)
                    return false;
                // A shorter blob would let the float reads below run past the end of the array.
                if (bytes.Length < minimumExpectedLength)
                    return false;
                 // The first byte must be the marker 1 and the second the current record version,
                 // matching what Store writes.
                 if (bytes[0] != 1)
                    return false;
                if (bytes[1] != McertDataStorage.mcertRecordVersion)
                    return false;

                data = new McertDataStorage();

               
                // parse couple of other data

               data.FlumeType = bytes[2];
                data.UnitCode = bytes[3];
                // Offsets step by 4: ApproachWidth at 4, ThroatWidth at 8, and so on to
                // CrestLength at 36, ending at 40, the minimum length.
                int pos = 4;
                data.ApproachWidth   = ByteArray.BytesToFloatVVO3(bytes, pos);   pos += 4;
                data.ThroatWidth     = ByteArray.BytesToFloatVVO3(bytes, pos);   pos += 4;
                data.HumpHeight      = ByteArray.BytesToFloatVVO3(bytes, pos);   pos += 4;
                data.ThroatLength    = ByteArray.BytesToFloatVVO3(bytes, pos);   pos += 4;
                data.Slope           = ByteArray.BytesToFloatVVO3(bytes, pos);   pos += 4;
                data.NotchAngle      = ByteArray.BytesToFloatVVO3(bytes, pos);   pos += 4;
                data.CrestWidth      = ByteArray.BytesToFloatVVO3(bytes, pos);   pos += 4;
                data.CrestHeight     = ByteArray.BytesToFloatVVO3(bytes, pos);   pos += 4;
                data.CrestLength     = ByteArray.BytesToFloatVVO3(bytes, pos); pos += 4;

                return true;
            }

            // Fallback: reads the geometry from separate device variables when no blob variable
            // exists.
            var = arg.Variables.GetVariable("FlowOpenChannelType");
            if (var != null)
            {
                data = new McertDataStorage();

                // Only "FlowOpenChannelType" is checked for null. Each other variable looked up
                // here must exist, or the member access throws NullReferenceException.
                data.FlumeType    = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
                data.UnitCode      = arg.Variables.GetVariable("DeviceUnit").ValueInt;
                // Casting ValueDbl from double to float can lose precision.
                data.ApproachWidth = (float)arg.Variables.GetVariable("FlowMcertApproachWidth").ValueDbl;
                data.ThroatWidth = (float)arg.Variables.GetVariable("FlowMcertThroatWidth").ValueDbl;
                data.HumpHeight = (float)arg.Variables.GetVariable("FlowMcertHumpHeight").ValueDbl;
                data.ThroatLength = (float)arg.Variables.GetVariable("FlowMcertThroatLength").ValueDbl;
                data.Slope = (float)arg.Variables.GetVariable("FlowMcertSlope").ValueDbl;
                data.NotchAngle = (float)arg.Variables.GetVariable("FlowMcertNotchAngle").ValueDbl;
                data.CrestWidth = (float)arg.Variables.GetVariable("FlowMcertCrestWidth").ValueDbl;
                data.CrestHeight = (float)arg.Variables.GetVariable("FlowMcertCrestHeight").ValueDbl;
                data.CrestLength = (float)arg.Variables.GetVariable("FlowMcertCrestLength").ValueDbl;

                return true;
            }



            // Reached only when neither "LinearizationDocu" nor "FlowOpenChannelType" exists.
            return false;
        }
    }
    #endregion
}
