using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// What a service recording of a device holds, each in a file of its own.
    /// </summary>
    public enum ServiceRecordingElement
    {
        Backup,
        EventLog,
        PeakIndicators,
        PeakIndicatorsAndComparisonEcho,
        Trend,
        Echo,
        EchoCurveV2,
        ImpedanceCurve
    }

    public partial class DtmMethodsBase
    {
        /// <summary>
        /// The elements a service recording of this device holds: backup and trend always, the
        /// event log and peak indicators on P3 devices, the echo curve where the device has one.
        /// </summary>
        public virtual ServiceRecordingElement[] ServiceRecordingGetElements(DtmMethodArgument arg)
        {
            List<ServiceRecordingElement> elements = new List<ServiceRecordingElement> { ServiceRecordingElement.Backup, ServiceRecordingElement.Trend };
            bool p3 = arg.Context.Plattform == "P3";
            if (p3)
            {
                elements.Add(ServiceRecordingElement.EventLog);
                elements.Add(ServiceRecordingElement.PeakIndicators);
            }
            if (EchoCurveAvailable(arg.Context.DeviceTypeId))
            {
                elements.Add(ServiceRecordingElement.Echo);
                if (p3)
                    elements.Add(ServiceRecordingElement.EchoCurveV2);
            }
            return elements.ToArray();
        }

        /// <summary>
        /// The file extension of an element's file.
        /// </summary>
        public virtual string ServiceRecordingGetFileExtension(DtmMethodArgument arg, ServiceRecordingElement element)
        {
            switch (element)
            {
                case ServiceRecordingElement.Backup: return "bak";
                case ServiceRecordingElement.EventLog: return "evl";
                case ServiceRecordingElement.PeakIndicators: return "pki";
                case ServiceRecordingElement.PeakIndicatorsAndComparisonEcho: return "pkc";
                case ServiceRecordingElement.Trend: return "trd";
                case ServiceRecordingElement.Echo: return "ech";
                case ServiceRecordingElement.EchoCurveV2: return "ec2";
                default: return "imp";
            }
        }
    }
}
