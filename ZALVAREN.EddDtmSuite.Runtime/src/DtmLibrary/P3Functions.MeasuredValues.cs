using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Family checks, the measured value list and the simulation helpers the device model
    /// (ZALVAREN.EddDtmSuite) calls. The device type ids are those of the app's demo devices.
    /// </summary>
    public partial class P3Functions
    {
        /// <summary>PULS of the fourth generation (type number 260), on any bus.</summary>
        public static bool IsPuls4x(string subDevTypeId)
        {
            return subDevTypeId != null && subDevTypeId.Length == 5 && subDevTypeId.StartsWith("1") && subDevTypeId.EndsWith("260");
        }

        public static bool IsPuls42(string subDevTypeId)
        {
            return subDevTypeId == "10142";
        }

        /// <summary>PULS Air (battery radar with its own Bluetooth), type number 112.</summary>
        public static bool IsAura(string subDevTypeId)
        {
            return subDevTypeId == "10112";
        }

        /// <summary>Profinet devices carry bus digit 8 in their five-digit type id.</summary>
        public static bool IsProfinet(string subDevTypeId)
        {
            return subDevTypeId != null && subDevTypeId.Length == 5 && subDevTypeId[1] == '8';
        }

        public bool IsProfinetDevice(string subDevTypeId)
        {
            return IsProfinet(subDevTypeId);
        }

        /// <summary>
        /// The measured values of the device: its dynamic parameters, labelled from the dictionary.
        /// </summary>
        public virtual MvItemInfoList MeasValueList(DtmMethodArgument arg)
        {
            if (arg?.ParameterList?.Items == null)
                return null;
            MvItemInfoList list = new MvItemInfoList("MeasuredValues", "");
            foreach (Parameter parameter in arg.ParameterList.Items)
            {
                if (!(bool)parameter.GetPropertyValue("Dynamic", false) || arg.Variables.GetVariable(parameter.Name) == null)
                    continue;
                string labelId = parameter.GetPropertyValue("LabelId", "") as string;
                string label = string.IsNullOrEmpty(labelId) || arg.Dictionary == null ? parameter.Name : arg.Dictionary.Text(labelId);
                list.Items.Add(new MvItemInfoList(parameter.Name, label));
            }
            return list;
        }

        #region simulation

        private const string SimulationSelection = "Simulation_MeasuredValueSelection";

        /// <summary>
        /// The enable parameters of the simulations the device offers, in selection order.
        /// </summary>
        public virtual IEnumerable<string> GetParNameSimulationEnableValues(DtmMethodArgument arg)
        {
            return arg.Variables.Variables.Cast<InstanceVariable>()
                .Select(v => v.ID)
                .Where(id => id.StartsWith("Simulation") && id.EndsWith("Enable"))
                .ToList();
        }

        /// <summary>
        /// Selects the simulation whose enable parameter is given.
        /// </summary>
        public virtual void GetSimulationMeasuredValueSelection(DtmMethodArgument arg, string enableParameter)
        {
            int index = GetParNameSimulationEnableValues(arg).ToList().IndexOf(enableParameter);
            if (index >= 0)
                arg.Variables.GetVariable(SimulationSelection)?.SetOnlineValue(index);
        }

        /// <summary>
        /// After a new selection, the value shown is the one of the selected simulation.
        /// </summary>
        public virtual void PostEditSimulationMeasuredValueSelection(DtmMethodArgument arg)
        {
            InstanceVariable value = arg.Variables.GetVariable("Simulation_Value");
            if (value != null)
                value.ValueDbl = 0d;
        }

        /// <summary>
        /// The name of the simulation transaction of the selected simulation (its enable parameter).
        /// </summary>
        public virtual string GetSimulationParName(DtmMethodArgument arg)
        {
            List<string> names = GetParNameSimulationEnableValues(arg).ToList();
            int index = arg.Variables.GetVariable(SimulationSelection)?.ValueInt ?? 0;
            return index >= 0 && index < names.Count ? names[index] : null;
        }

        public virtual double GetSimulationMeasuredValue(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("Simulation_Value")?.ValueDbl ?? 0d;
        }

        public virtual int GetDefaultSimulation(DtmMethodArgument arg)
        {
            return 0;
        }

        /// <summary>
        /// The enable parameter of the simulation that runs, else that of the selected one.
        /// </summary>
        public virtual string GetActiveSimulationName(DtmMethodArgument arg)
        {
            return GetParNameSimulationEnableValues(arg).FirstOrDefault(n => arg.Variables.GetVariable(n)?.ValueInt == 1)
                   ?? GetSimulationParName(arg);
        }

        #endregion
    }
}
