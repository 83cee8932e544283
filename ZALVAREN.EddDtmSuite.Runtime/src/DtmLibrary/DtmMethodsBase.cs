using System;
using System.Globalization;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Base of the method classes of each device family: the methods a device description names
    /// (by reflection through FunctionCall) and the defaults a family does not override.
    /// </summary>
    public partial class DtmMethodsBase : IFunctionCall
    {
        /// <summary>Block type codes of the block groups.</summary>
        public const string Kz_Ab = "AB";
        public const string Kz_Eb = "EB";
        public const string Kz_Fb = "FB";
        public const string Kz_Lt = "LT";
        public const string Kz_Mb = "MB";
        public const string Kz_Pb = "PB";
        public const string Kz_Tb = "TB";
        public const string Kz_Cb = "CB";

        public enum StatusIconId { unvisible, ok, warning, error, maintenance, temporarilyInvalid }

        public DtmMethodsBase()
        {
        }

        /// <summary>
        /// Parses a real value written with a decimal point or comma, independent of the culture.
        /// An empty text is 0; any other text that is no number throws FormatException.
        /// </summary>
        public static double DoubleParse(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return 0.0;
            }
            return double.Parse(value.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets every existing change counter variable (named by GetChangeCounterList) back to -1.
        /// </summary>
        public static void ResetChangeCounters(DtmMethodArgument arg)
        {
            foreach (string name in new DtmMethodsBase().GetChangeCounterList(arg).Split(','))
            {
                InstanceVariable variable = arg.Variables.GetVariable(name.Trim());
                if (variable != null)
                {
                    variable.ValueInt = -1;
                }
            }
        }

        /// <summary>
        /// Calls the public method of this class named name: one taking the argument, or one
        /// taking nothing. defaultReturn when there is no such method, it throws or it gives null.
        /// </summary>
        public object InvokeFunction(string name, object dtmMethodArgument, object defaultReturn)
        {
            if (string.IsNullOrEmpty(name))
            {
                return defaultReturn;
            }
            foreach (System.Reflection.MethodInfo method in this.GetType().GetMethods())
            {
                if (method.Name != name)
                {
                    continue;
                }
                System.Reflection.ParameterInfo[] parameters = method.GetParameters();
                object[] values;
                if (parameters.Length == 1 && parameters[0].ParameterType.IsInstanceOfType(dtmMethodArgument))
                {
                    values = new[] { dtmMethodArgument };
                }
                else if (parameters.Length == 0)
                {
                    values = new object[0];
                }
                else
                {
                    continue;
                }
                try
                {
                    return method.Invoke(method.IsStatic ? null : this, values) ?? defaultReturn;
                }
                catch (System.Reflection.TargetInvocationException)
                {
                    return defaultReturn;
                }
            }
            return defaultReturn;
        }

        public virtual string GetChangeCounterList(DtmMethodArgument arg)
        {
            return "ChangeCounter";
        }
    }
}
