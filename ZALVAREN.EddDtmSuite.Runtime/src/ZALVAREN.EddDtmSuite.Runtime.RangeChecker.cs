/*
 * Validates a new value string for a parameter against its RangeMin and RangeMax properties, and
 * builds the range hint text shown to the user. CheckRanges runs checkRange for the minimum and
 * then the maximum. Each check reads its limit through GetRangeValue and, on failure, stores a
 * dictionary message in errorMessage, which ErrorMessage returns. GetRangeValue resolves a limit
 * from the parameter's property list and converts it between units when it comes from a referenced
 * parameter or when the parameter's unit maps to one of a few HART codes. GetRangeValueText either
 * delegates to a ValidationFunction method or formats the scaled limits.
 */
namespace ZALVAREN.EddDtmSuite.Runtime
{
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
    using ZALVAREN.EddDtmSuite.Runtime.Text;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    public class RangeChecker
    {
        /// <summary>
        /// Context, dictionary, device data and parameter list are held for the checker's lifetime
        /// and passed to every property evaluation.
        /// </summary>
        private DtmContext context;
        private TextProvider dictionary;
        private InstanceVariables deviceData;
        /// <summary>
        /// Cleared at the start of each CheckRanges call and set to the text of the first failing
        /// check, so it stays empty after a success.
        /// </summary>
        private string errorMessage;
        /// <summary>
        /// blockType and blockNo are set only in the constructor ("" and 0), so every property
        /// evaluated through GetRangeValue uses block 0 with an empty block type.
        /// </summary>
        private string blockType;
        private int blockNo;
        private Parameters parList;

        public RangeChecker(DtmContext context, TextProvider dictionary, InstanceVariables deviceData, Parameters parList)
        {
            this.context = context;
            this.deviceData = deviceData;
            this.dictionary = dictionary;
            this.parList = parList;
            this.errorMessage = "";
            this.blockNo = 0;
            this.blockType = "";
        }

        public string ErrorMessage
        {
            get
            {
                return this.errorMessage;
            }
        }

        /// <summary>
        /// Stops at the first failure, so when the minimum check fails the maximum is not
        /// evaluated. Returns true when neither range property exists or when the data type is
        /// neither Int nor Real.
        /// </summary>
        public bool CheckRanges(Parameter parameter, string newValue)
        {
            this.errorMessage = "";
            if (!this.checkRange("RangeMin", parameter, newValue))
            {
                return false;
            }
            if (!this.checkRange("RangeMax", parameter, newValue))
            {
                return false;
            }
            return true;
        }

        private bool checkRange(string check, Parameter parameter, string newValue)
        {
            // A parameter without this range property passes unconditionally, so the default
            // limits of GetRangeValue never apply here.
            if (parameter.PropertyList.GetItemByName(check) != null)
            {
                double rangeValue;
                if (parameter.DtmDataType == InstanceVariables.InstanceDataTypes.Int)
                {
                    // The limit is truncated toward zero before comparing, e.g. a RangeMin of 1.7
                    // becomes 1 and an input of 1 passes. The input is parsed with double.Parse,
                    // so a fractional input such as 2.5 is compared unrounded.
                    rangeValue = (int) this.GetRangeValue(check, parameter);
                    double newValueDbl = 0.0;
                    try
                    {
                        newValueDbl = double.Parse(newValue);
                    }
                    catch
                    {
                        // Unparseable input fails with text 8057 instead of throwing.
                        this.errorMessage = this.dictionary.Text("8057");
                        return false;
                    }
                    // Limits are inclusive: a value equal to the limit passes.
                    if ((check == "RangeMin") && (newValueDbl < rangeValue))
                    {
                        this.errorMessage = this.dictionary.Text("22");
                        return false;
                    }
                    if ((check == "RangeMax") && (newValueDbl > rangeValue))
                    {
                        this.errorMessage = this.dictionary.Text("22");
                        return false;
                    }
                }
                // Real values are parsed through DtmMethodsBase.DoubleParse instead of
                // double.Parse and compared against the untruncated limit.
                if (parameter.DtmDataType == InstanceVariables.InstanceDataTypes.Real)
                {
                    rangeValue = this.GetRangeValue(check, parameter);
                    double newValueReal = 0.0;
                    try
                    {
                        newValueReal = DtmMethodsBase.DoubleParse(newValue);
                    }
                    catch
                    {
                        this.errorMessage = this.dictionary.Text("8057");
                        return false;
                    }
                    if ((check == "RangeMin") && (newValueReal < rangeValue))
                    {
                        this.errorMessage = this.dictionary.Text("22");
                        return false;
                    }
                    if ((check == "RangeMax") && (newValueReal > rangeValue))
                    {
                        this.errorMessage = this.dictionary.Text("22");
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Without the named property the result is the Int32 bound: -2147483648 for RangeMin,
        /// 2147483647 for RangeMax, and 0 for any other name.
        /// </summary>
        public double GetRangeValue(string check, Parameter parameter)
        {
            double rangeValue = 0.0;
            if (check == "RangeMin")
            {
                rangeValue = -2147483648;
            }
            if (check == "RangeMax")
            {
                rangeValue = 2147483647;
            }
            if (parameter.PropertyList.GetItemByName(check) != null)
            {
                ElementProperty property = parameter.PropertyList.GetItemByName(check);
                // The property value is parsed from a string. For a reference property it is taken
                // in the referenced parameter's unit and converted below.
                rangeValue = DtmMethodsBase.DoubleParse((string) property.GetValue(this.context, this.deviceData, this.dictionary, this.blockType, this.blockNo, null));
                if (property is ElementPropertyReference)
                {
                    int sourceUnit;
                    int targetUnit;
                    Parameter referencedParameter = this.parList.Items.GetItemByName(((ElementPropertyReference) property).VariableReference);
                    // Conversion runs only when the referenced parameter has a UnitCode that
                    // differs from this parameter's UnitCode. A missing UnitCode on this parameter
                    // reads as -1 and so also counts as different.
                    if ((sourceUnit = (int) referencedParameter.GetPropertyValue("UnitCode", this.context, this.deviceData, this.dictionary, this.blockType, this.blockNo, -1)) != -1)
                    {
                        if ((targetUnit = (int) parameter.GetPropertyValue("UnitCode", this.context, this.deviceData, this.dictionary, this.blockType, this.blockNo, -1)) != sourceUnit)
                        {
                            // When a Density variable exists and converts to a positive value, it
                            // goes into the four-argument conversion; otherwise the conversion
                            // runs without density.
                            InstanceVariable variable = this.deviceData.GetVariable("Density");
                            if (variable != null)
                            {
                                double density = UnitConversionTable.ConvertUnit(variable.ValueDbl, this.deviceData.GetVariable("DensityUnitSel").ValueInt, 0x60);
                                if (density > 0.0)
                                {
                                    rangeValue = UnitConversionTable.ConvertUnit(rangeValue, sourceUnit, targetUnit, density);
                                }
                                else
                                {
                                    rangeValue = UnitConversionTable.ConvertUnit(rangeValue, sourceUnit, targetUnit);
                                }
                            }
                            else
                            {
                                rangeValue = UnitConversionTable.ConvertUnit(rangeValue, sourceUnit, targetUnit);
                            }
                        }
                    }
                }
                else
                {
                    // For non-reference limits, the parameter's UnitCode is mapped to a HART unit
                    // through the selected unit table. Only the four listed codes trigger a
                    // conversion from code 0x2d; any other code leaves the limit unchanged.
                    UnitList list = new UnitList(this.context.TypeData.UnitTableSelection);
                    int hartUnit = list.GetHartUnit((int) parameter.GetPropertyValue("UnitCode", this.context, this.deviceData, this.dictionary, this.blockType, this.blockNo, -1));
                    switch (hartUnit)
                    {
                        case 0x2c:
                        case 0x2f:
                        case 0x30:
                        case 0x31:
                            rangeValue = UnitConversionTable.ConvertUnit(rangeValue, 0x2d, hartUnit);
                            break;
                    }
                }
            }
            return rangeValue;
        }

        /// <summary>
        /// The blockNo argument feeds the validation argument and the ScalingFactor and Format
        /// lookups, while the limits themselves come from GetRangeValue.
        /// </summary>
        public string GetRangeValueText(Parameter parameter, int blockNo)
        {
            string text = "";
            // A ValidationFunction property takes precedence: the method receives the parameter's
            // current value as ValueToCheck, and its OutParameter becomes the text.
            ElementPropertyMethod validationMethod = parameter.PropertyList.GetItemByName("ValidationFunction") as ElementPropertyMethod;
            if (validationMethod != null)
            {
                DtmMethodArgument argument = new DtmMethodArgument(this.deviceData, this.context, this.dictionary, blockNo, this.parList);
                // A parameter carrying a BlockType constant reads its current value from the
                // block-specific variable.
                ElementPropertyConst blockTypeConst = parameter.PropertyList.GetItemByName("BlockType") as ElementPropertyConst;
                if (blockTypeConst == null)
                {
                    argument.ValueToCheck = this.deviceData.GetVariable(parameter.Name).ValueStr;
                }
                else
                {
                    argument.ValueToCheck = this.deviceData.GetVariable(parameter.Name, blockTypeConst.ConstValue, blockNo).ValueStr;
                }
                validationMethod.GetValue(argument);
                text = argument.OutParameter;
            }
            else
            {
                string minText = "";
                string maxText = "";
                double scalingFactor = 1.0;
                int format = 1;
                ElementProperty property = parameter.PropertyList.GetItemByName("ScalingFactor");
                if (property != null)
                {
                    scalingFactor = DtmMethodsBase.DoubleParse((string) property.GetValue(this.context, this.deviceData, this.dictionary, this.blockType, blockNo, null));
                }
                property = parameter.PropertyList.GetItemByName("Format");
                if (property != null)
                {
                    format = (int) property.GetValue(this.context, this.deviceData, this.dictionary, this.blockType, blockNo, null);
                }
                double minValue = this.GetRangeValue("RangeMin", parameter);
                double maxValue = this.GetRangeValue("RangeMax", parameter);
                // The comparison with 1.0 is exact, and an absent ScalingFactor stays 1.0, so the
                // limits are then printed unscaled and unrounded.
                if (scalingFactor == 1.0)
                {
                    minText = minValue.ToString();
                    maxText = maxValue.ToString();
                }
                else
                {
                    minValue *= scalingFactor;
                    maxValue *= scalingFactor;
                    // Format 1, which is also the default when no Format property exists, rounds
                    // by adding 0.5 and truncating. For example, limits 0 and 100 with scaling 0.1
                    // give 0 and 10, and -2.7 becomes -2.
                    if (format == 1)
                    {
                        int minRounded = (int) (minValue + 0.5);
                        int maxRounded = (int) (maxValue + 0.5);
                        minText = minRounded.ToString();
                        maxText = maxRounded.ToString();
                    }
                    else
                    {
                        minText = minValue.ToString();
                        maxText = maxValue.ToString();
                    }
                }
                // The dictionary text editor_sId_31 receives the limits joined as "min...max",
                // e.g. "0...10".
                text = this.dictionary.Text("editor_sId_31", minText + "..." + maxText);
            }
            return text;
        }
    }
}
