using System;
using System.Globalization;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.Variables
{
    /// <summary>
    /// One device variable: its ID, data type, status and value. The value is held as invariant text
    /// and read back in the form asked for.
    /// </summary>
    [XmlInclude(typeof(InstanceVariableArray))]
    public partial class InstanceVariable
    {
        private string valueStr = "";

        public InstanceVariable()
        {
            this.ID = "";
            this.Type = InstanceVariables.InstanceDataTypes.Ascii;
            this.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
        }

        public InstanceVariable(string id, InstanceVariables.InstanceDataTypes type) : this()
        {
            this.ID = id;
            this.Type = type;
        }

        [XmlAttribute]
        public string ID { get; set; }

        [XmlAttribute]
        public InstanceVariables.InstanceDataTypes Type { get; set; }

        /// <summary>The data type under the name some callers use.</summary>
        [XmlIgnore]
        public InstanceVariables.InstanceDataTypes DataType
        {
            get { return this.Type; }
            set { this.Type = value; }
        }

        [XmlAttribute]
        public InstanceVariables.InstanceDataStatusTypes Status { get; set; }

        /// <summary>Block type code of the block holding the variable; "" for a plain variable.</summary>
        [XmlAttribute]
        public string BlockType { get; set; } = "";

        /// <summary>
        /// 1 after an offline change until ResetModified, else 0. A value set as a number (ValueInt,
        /// ValueDbl, ...) is such a change; ValueStr, the value as it is stored, leaves the flag.
        /// </summary>
        [XmlAttribute]
        public int Modified { get; set; }

        /// <summary>The device's status code for the parameter, as it reported it with the value.</summary>
        [XmlAttribute]
        public int ParameterStatus { get; set; }

        public string ValueStr
        {
            get { return this.valueStr; }
            set { this.valueStr = value ?? ""; }
        }

        /// <summary>Whole number of the value; a real value is truncated, text that is no number gives 0.</summary>
        [XmlIgnore]
        public int ValueInt
        {
            get { return (int) this.ValueLong; }
            set { this.valueStr = value.ToString(CultureInfo.InvariantCulture); this.Modified = 1; }
        }

        [XmlIgnore]
        public long ValueLong
        {
            get
            {
                long l;
                if (long.TryParse(this.valueStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
                {
                    return l;
                }
                double d = this.ValueDbl;
                return double.IsNaN(d) ? 0 : (long) d;
            }
            set { this.valueStr = value.ToString(CultureInfo.InvariantCulture); this.Modified = 1; }
        }

        /// <summary>Real value; accepts a decimal point or comma, text that is no number gives 0.</summary>
        [XmlIgnore]
        public double ValueDbl
        {
            get
            {
                double d;
                if (double.TryParse(this.valueStr.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                {
                    return d;
                }
                bool b;
                if (bool.TryParse(this.valueStr, out b))
                {
                    return b ? 1 : 0;
                }
                return 0.0;
            }
            set { this.valueStr = value.ToString("R", CultureInfo.InvariantCulture); this.Modified = 1; }
        }

        [XmlIgnore]
        public float ValueFloat
        {
            get { return (float) this.ValueDbl; }
            set { this.valueStr = value.ToString("R", CultureInfo.InvariantCulture); this.Modified = 1; }
        }

        [XmlIgnore]
        public bool ValueBool
        {
            get { return this.ValueDbl != 0.0; }
            set { this.ValueInt = value ? 1 : 0; }
        }

        /// <summary>A value read from the device: stored, loaded and not modified.</summary>
        public void SetOnlineValue(object value)
        {
            this.SetValue(value);
            this.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            this.Modified = 0;
        }

        /// <summary>A value changed offline: stored and marked modified.</summary>
        public void SetOfflineValue(object value)
        {
            this.SetValue(value);
            this.SetOfflineChanged();
        }

        public void SetOfflineChanged()
        {
            this.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            this.Modified = 1;
        }

        public void ResetModified()
        {
            this.Modified = 0;
        }

        private void SetValue(object value)
        {
            if (value is bool)
            {
                this.ValueBool = (bool) value;
            }
            else if (value is double || value is float)
            {
                this.ValueDbl = Convert.ToDouble(value);
            }
            else
            {
                this.valueStr = value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        public virtual InstanceVariable Clone()
        {
            return (InstanceVariable) this.MemberwiseClone();
        }

        public override string ToString()
        {
            return this.valueStr;
        }
    }
}
