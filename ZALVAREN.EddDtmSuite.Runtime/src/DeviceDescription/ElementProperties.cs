using System;
using System.Globalization;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Editor.KnownProperty;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// One named property of a parameter, page or list. The plain property has no value; the
    /// subclasses hold a constant, a method name or a variable reference.
    /// </summary>
    public partial class ElementProperty
    {
        public ElementProperty()
        {
            this.Name = "";
            this.ReturnType = AttributeReturnTypes.tString;
        }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public AttributeReturnTypes ReturnType { get; set; }

        public virtual object GetValue(DtmContext context, InstanceVariables deviceData, TextProvider dictionary, string blockType, int blockNo, Parameters parameterList)
        {
            return null;
        }

        /// <summary>
        /// Text in the form the return type names: tInt gives an int, tDouble an int when the
        /// number is whole (its callers read it as int) and a double otherwise (null when the
        /// text is no number), tBool a bool, anything else the text.
        /// </summary>
        protected object Convert(string value)
        {
            if (value == null)
            {
                return null;
            }
            switch (this.ReturnType)
            {
                case AttributeReturnTypes.tInt:
                case AttributeReturnTypes.tDouble:
                    double number;
                    if (!double.TryParse(value.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    {
                        return null;
                    }
                    return this.ReturnType == AttributeReturnTypes.tDouble && number != Math.Floor(number) ? (object) number : (int) number;
                case AttributeReturnTypes.tBool:
                    return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
                default:
                    return value;
            }
        }
    }

    public class ElementPropertyConst : ElementProperty
    {
        public ElementPropertyConst()
        {
            this.ConstValue = "";
        }

        [XmlAttribute]
        public string ConstValue { get; set; }

        public override object GetValue(DtmContext context, InstanceVariables deviceData, TextProvider dictionary, string blockType, int blockNo, Parameters parameterList)
        {
            return this.Convert(this.ConstValue);
        }
    }

    /// <summary>
    /// A property whose value a DTM method gives; the context's FunctionCall invokes it by name.
    /// </summary>
    public class ElementPropertyMethod : ElementProperty
    {
        public ElementPropertyMethod()
        {
            this.Function = "";
        }

        [XmlAttribute]
        public string Function { get; set; }

        public object GetValue(DtmMethodArgument arg)
        {
            if (arg == null || arg.Context == null || arg.Context.FunctionCall == null)
            {
                return null;
            }
            return arg.Context.FunctionCall.InvokeFunction(this.Function, arg, null);
        }

        public override object GetValue(DtmContext context, InstanceVariables deviceData, TextProvider dictionary, string blockType, int blockNo, Parameters parameterList)
        {
            return this.GetValue(new DtmMethodArgument(deviceData, context, dictionary, blockNo, parameterList));
        }
    }

    /// <summary>
    /// A property whose value is the value of another variable (of the same block).
    /// </summary>
    public class ElementPropertyReference : ElementProperty
    {
        public ElementPropertyReference()
        {
            this.VariableReference = "";
        }

        [XmlAttribute]
        public string VariableReference { get; set; }

        public override object GetValue(DtmContext context, InstanceVariables deviceData, TextProvider dictionary, string blockType, int blockNo, Parameters parameterList)
        {
            if (deviceData == null)
            {
                return null;
            }
            InstanceVariable variable = deviceData.GetVariable(this.VariableReference, blockType, blockNo) ?? deviceData.GetVariable(this.VariableReference);
            return variable == null ? null : this.Convert(variable.ValueStr);
        }
    }

    public class ElementProperties : CollectionBase<ElementProperty>
    {
        /// <summary>
        /// Case-sensitive; null when there is none.
        /// </summary>
        public ElementProperty GetItemByName(string name)
        {
            foreach (ElementProperty property in this)
            {
                if (property.Name == name)
                {
                    return property;
                }
            }
            return null;
        }
    }
}
