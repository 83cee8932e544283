/*
 * Prepares transaction layouts and the device data store from the device description's parameter
 * list. UpdateTransactionContentLen fixes the array lengths of transaction contents, taking ASCII
 * string lengths from the parameters' FormatInfo. LoadDevData creates one instance variable per
 * parameter that is neither already present nor bound to a block, fills it with its default, and
 * resets the change counters if anything was added.
 */
namespace ZALVAREN.EddDtmSuite.Runtime
{
    using System;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
    using ZALVAREN.EddDtmSuite.Runtime.Text;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    public class VariableHandling
    {
        public VariableHandling()
        {
        }

        /// <summary>
        /// The named list and message transactions get a fixed length on their first content only,
        /// and the loop then skips their remaining contents.
        /// </summary>
        public static void UpdateTransactionContentLen(Transactions transactionList, Parameters parameterList)
        {
            foreach (Transaction transaction in transactionList.Items)
            {
                string name = transaction.Name;
                if ((name == "FbList") || (name == "MbList") || (name == "AbAlarmSelection"))
                {
                    transaction.Content[0].ArrayLength = 0x20;
                    continue;
                }
                if ((name == "HartMessageRead") || (name == "HartMessageWrite"))
                {
                    transaction.Content[0].ArrayLength = 0x18;
                    continue;
                }
                foreach (TransactionContent content in transaction.Content)
                {
                    if (content.DataType == VvoTransaction.VVODataTypes.ASCII)
                    {
                        Parameter parameter = parameterList.Items.GetItemByName(content.ParameterName);
                        // Only ASCII contents whose length is still 0 and whose parameter exists
                        // are sized, to FormatInfo plus one (0x13 is used when FormatInfo is
                        // absent); e.g. FormatInfo 8 gives 9. Lengths already set are kept.
                        if ((parameter != null) && (content.ArrayLength == 0))
                        {
                            content.ArrayLength = ((int) parameter.GetPropertyValue("FormatInfo", 0x13)) + 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// devData is passed by ref so that a store created here reaches the caller. Parameters
        /// already present by name are skipped, so calling again adds only new ones.
        /// </summary>
        public static void LoadDevData(Parameters parList, bool initNew, DtmContext context, ref InstanceVariables devData, TextProvider dictionary)
        {
            bool variablesAdded = false;
            if (devData == null)
            {
                devData = new InstanceVariables(true);
            }
            foreach (Parameter parameter in parList.Items)
            {
                if (devData.GetVariable(parameter.Name) != null)
                {
                    continue;
                }
                try
                {
                    // A parameter without a BlockType property reads as "none" and is loaded;
                    // block-bound parameters are skipped here.
                    if (((string) parameter.GetPropertyValue("BlockType", null, null, null, "", 0, "none")) != "none")
                    {
                        continue;
                    }
                    string defaultValue = "";
                    ElementProperty defaultProperty = parameter.PropertyList.GetItemByName("Default");
                    if (defaultProperty != null)
                    {
                        defaultValue = (string) defaultProperty.GetValue(context, devData, dictionary, "", 0, null);
                    }
                    ElementProperty arrayProperty = parameter.PropertyList.GetItemByName("Array");
                    InstanceVariable variable = null;
                    if (arrayProperty != null)
                    {
                        // The length comes from the Array property's value as text. Elements are
                        // named by the parameter name plus an index, e.g. SensLinTabX0 up to
                        // SensLinTabX(n-1).
                        int arrayLength = int.Parse(arrayProperty.GetValue(context, devData, dictionary, "", 0, null).ToString());
                        variable = new InstanceVariableArray(parameter.Name, InstanceVariables.InstanceDataTypes.Ascii);
                        variable.ValueStr = defaultValue;
                        ((InstanceVariableArray) variable).InitVariableArray(arrayLength);
                        if ((parameter.Name == "LinTabX") || (parameter.Name == "LinTabY"))
                        {
                            ((InstanceVariableArray) variable).Variables[parameter.Name + "1"].ValueDbl = 100.0;
                        }
                        if ((parameter.Name == "SensLinTabX") || (parameter.Name == "SensLinTabY"))
                        {
                            ((InstanceVariableArray) variable).Variables[parameter.Name + "0"].ValueDbl = -10000.0;
                            // Element 0 gets -10000.0 and every further element gets 10000.0, so a
                            // length of 3 gives -10000, 10000, 10000.
                            for (int index = 1; index < arrayLength; index++)
                            {
                                ((InstanceVariableArray) variable).Variables[parameter.Name + index.ToString()].ValueDbl = 10000.0;
                            }
                        }
                    }
                    else
                    {
                        variable = new InstanceVariable(parameter.Name, InstanceVariables.InstanceDataTypes.Ascii);
                        variable.ValueStr = defaultValue;
                    }
                    // IDs starting with an underscore go to a hidden collection that is created on
                    // first use and holds each ID once; all other variables go to Variables.
                    if (variable.ID.StartsWith("_"))
                    {
                        if (devData.HiddenVariables == null)
                        {
                            devData.HiddenVariables = new InstanceVariableCollection();
                        }
                        if (devData.HiddenVariables.GetItemByID(variable.ID) == null)
                        {
                            devData.HiddenVariables.Add(variable);
                        }
                    }
                    else
                    {
                        devData.Variables.Add(variable);
                    }
                    variablesAdded = true;
                }
                catch (Exception exception)
                {
                    // A failure on one parameter is reported through OnError and the loop goes on;
                    // variablesAdded is set only after a successful add.
                    context.OnError("Error while adding Parameter " + parameter.Name + "\n" + exception.Message);
                }
            }
            if (variablesAdded)
            {
                // Counters are reset only when at least one variable was added in this call.
                DtmMethodsBase.ResetChangeCounters(new DtmMethodArgument(devData, context, dictionary));
            }
        }
    }
}
