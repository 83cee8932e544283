using System;
using System.Globalization;
using Newtonsoft.Json;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.EchoP3;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    /// <summary>
    /// Keeps the echo data an echo curve read brought in the device data, where the device
    /// documentation takes it from: each as "time#data" in the variable of its name, when the
    /// device description has that variable.
    /// </summary>
    public static class EchoDataSerializer
    {
        private static void Store(InstanceVariables devData, string name, DateTime timeUtc, object data)
        {
            InstanceVariable variable = devData?.GetVariable(name);
            if (variable == null || data == null)
                return;
            variable.SetOnlineValue(timeUtc.ToOADate().ToString(CultureInfo.InvariantCulture) + "#" + JsonConvert.SerializeObject(data));
            variable.Status = InstanceVariables.InstanceDataStatusTypes.IstwertOk;
        }

        private static string Data(InstanceVariables devData, string name)
        {
            string value = devData?.GetVariable(name)?.ValueStr;
            int separator = value?.IndexOf('#') ?? -1;
            return separator < 0 ? null : value.Substring(separator + 1);
        }

        /// <summary>
        /// The echoes of a P2 device, their distances scaled by the unit factor.
        /// </summary>
        public static void SaveToDeviceDataP2(DateTime timeUtc, EchoDataP2[] echos, InstanceVariables devData, float unitFactor)
        {
            Store(devData, "EchoData", timeUtc, echos);
            devData?.GetVariable("EchoDataUnitFactor")?.SetOnlineValue((double)unitFactor);
        }

        /// <summary>
        /// A curve of a P2 device, with the end of the false signal memory.
        /// </summary>
        public static void SaveToDeviceDataP2(DateTime timeUtc, CurveDataP2 curve, InstanceVariables devData, double falseSignalMemoryEnd)
        {
            if (curve == null)
                return;
            Store(devData, "EchoCurve" + curve.IdCurve, timeUtc, curve.Curve);
            devData?.GetVariable("FalseSignalMemoryEndDocu")?.SetOnlineValue(falseSignalMemoryEnd);
        }

        /// <summary>
        /// The stored echo values count as read from the device.
        /// </summary>
        public static void SetDynValuesP2(InstanceVariables devData)
        {
            foreach (InstanceVariable variable in devData.Variables)
            {
                if (variable.ID.StartsWith("EchoData") && variable.Status == InstanceVariables.InstanceDataStatusTypes.Online)
                    variable.Status = InstanceVariables.InstanceDataStatusTypes.IstwertOk;
            }
        }

        public static void SerializeP3DataPuls(DtmContext context, InstanceVariables devData, ResponseDataReaderPuls reader)
        {
            Store(devData, "EchoCurveP3", DateTime.UtcNow, reader);
        }

        public static void SerializeP3DataFlex(DtmContext context, InstanceVariables devData, ResponseDataReaderFlex reader)
        {
            Store(devData, "EchoCurveP3", DateTime.UtcNow, reader);
        }

        public static void SerializeP3DataFmcw(DtmContext context, InstanceVariables devData, ResponseDataReaderFmcw reader)
        {
            Store(devData, "EchoCurveP3", DateTime.UtcNow, reader);
        }

        public static void SerializeEchoCurveFmcw(CurveDataP3.CurveTypesP3 type, CurveDataFmcw curve, InstanceVariables devData, string name)
        {
            Store(devData, name, DateTime.UtcNow, curve);
        }

        /// <summary>
        /// The curve stored under the name, null when there is none.
        /// </summary>
        public static CurveDataFmcw DeserializeEchoCurveFmcw(EchoDataItem.CurveTypes type, InstanceVariables devData, string name)
        {
            string data = Data(devData, name);
            if (string.IsNullOrEmpty(data))
                return null;
            CurveDataFmcw curve = new CurveDataFmcw(type);
            JsonConvert.PopulateObject(data, curve);
            return curve;
        }
    }
}
